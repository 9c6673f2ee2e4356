/*
 * Holds the local player's PvP record, the current opponent and the battle report, and drives the
 * PvP flow over TCP requests. Assigning myInfo must come first, because the ticket, league and
 * shop logic all read it and its setter derives the refill, league and shop dates. OnReceiveData
 * builds the opponent (VGPvPInfo) from a ranking entry, or builds a random placeholder, then loads
 * the "Stage" scene. During battle, GetOpponentDefenceChar turns the stored defence data into
 * units, and AddDamageMeter and AddKillReport collect events that CalcDmgStatic totals per unit.
 * Ranking and history are paged lists fetched on demand and throttled by refresh timestamps, while
 * ticket recovery is worked out locally from refillDate.
 */
using GameAsset;
using HFramework;
using HFramework.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace VGameData
{
    /// <summary>
    ///  Game Data Instance
    /// </summary>
    internal class VPvPManager : Singleton<VPvPManager>
    {
        /// <summary>
        /// Defence setup stored as JSON: one grid position per defender, the map index, and the PvP
        /// skill id and level. OnReceiveData parses it from an opponent, GetDefenceInfo parses it
        /// from the player's own record, and SetBattlePosition serializes it back.
        /// </summary>
        public class DefenceInfo
        {
            /// <summary>
            /// Grid positions in defender order; the fallbacks in this file use four entries, all
            /// in column 2.
            /// </summary>
            public List<IntVector2> pos;
            /// <summary>
            /// Map index; OnReceiveData turns it into a map name, so 3 becomes "pvp3".
            /// </summary>
            public int mapRes = 1;
            public int skillId;
            public int skillLv;

            /// <summary>
            /// The position list is stored by reference, so later edits to the caller's list show
            /// up here too.
            /// </summary>
            public DefenceInfo(List<IntVector2> _pos, int mapId, int _skillID, int _skillLv)
            {
                pos = _pos;

                mapRes = mapId;
                skillId = _skillID;
                skillLv = _skillLv;
            }
        }

        /// <summary>
        /// Per-unit battle totals built by CalcDmgStatic: Damage is summed while the unit is
        /// attacker, GainDmg while it is defender, and KillCount comes from the kill reports.
        /// </summary>
        public class VDamageReportNode
        {
            public VDamageReportNode()
            {
            }

            public int Damage { get; set; }
            public int GainDmg { get; set; }
            public int Recovery { get; set; }
            public int KillCount { get; set; }
        }

        /// <summary>
        /// One kill event, stored as attacker and victim unit ids. AddKillReport fills these;
        /// CalcDmgStatic and IsDeadCha read them.
        /// </summary>
        public class VKillReportNode
        {
            public VKillReportNode(long _attackerUID, long _victimUID)
            {
                attacker = _attackerUID;
                victim = _victimUID;
            }

            public long attacker { get; set; }
            public long victim { get; set; }
        }

        /// <summary>
        /// The current opponent. OnReceiveData or StartGetPvPtargetInfo sets it and ClearData
        /// resets it to null. MapResName, MapIndex and the defence accessors dereference it, so
        /// they throw while it is null.
        /// </summary>
        public VGPvPInfo pvpInfo = null;

        /// <summary>
        /// Shop goods. They are parsed lazily from _myPvP.ShopInfo whenever the list is empty, and
        /// UpdateVampStore replaces them wholesale.
        /// </summary>
        private List<VPacketCoinShop> vampCoinShopList = new List<VPacketCoinShop>();
        /// <summary>
        /// Candidate opponents, read by index in StartGetPvPtargetInfo and GetPvPInfo. ClearData
        /// and both RefreshMatchingList overloads empty it.
        /// </summary>
        private List<VGPvPInfo> matchingList = new List<VGPvPInfo>();
        /// <summary>
        /// Backing field for myInfo. SetTicket, AddVampCoin and SetVampCoin write it directly,
        /// which skips the date derivation done in the myInfo setter.
        /// </summary>
        private VPacketUserPvp _myPvP = null;

        /// <summary>
        /// Read from config once, when the singleton is constructed; UpdateTicket reads the
        /// recovery time from config again on each call instead of using ticketRecovTime.
        /// </summary>
        private int maxTicket = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_MAX"));
        private int ticketRecovTime = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_RECOVERY_TIME"));
        /// <summary>
        /// Start of the current ticket recovery period. The default DateTime equals
        /// DateTime.MinValue, and the ticket code treats that value as "no period running".
        /// </summary>
        private DateTime refillDate = new DateTime();
        /// <summary>
        /// Derived in the myInfo setter as the record's InitDate plus PVP_INIT_WEEK times seven
        /// days.
        /// </summary>
        private DateTime leagueInitDate = new DateTime();

        #region #. 상점관련
        /// <summary>
        /// When the next free shop refresh becomes available: the shop refresh timestamp plus
        /// PVP_MARKET_RECOVERY_TIME seconds. AbleFreeRefreshCount compares the current time against
        /// it, and GetVampShopTimeSpan counts down to it.
        /// </summary>
        private DateTime vampCoinRefreshDate = new DateTime();

        // 유저 상점 갱신 구매 횟수
        public int buyCount { get; set; }

        #endregion

        #region #. 랭킹관련
        /// <summary>
        /// Time of the last ranking reload. It feeds the 10-second IsDirty window; its default of
        /// MinValue makes the ranking dirty from the start.
        /// </summary>
        private DateTime refreshDate = new DateTime();
        /// <summary>
        /// Ranking rows gathered page by page through SetRankerInfo.
        /// </summary>
        private List<VPacketPvpRankUser> ranker = new List<VPacketPvpRankUser>();

        #endregion

        #region #. 히스토리 관련
        /// <summary>
        /// Time of the last history reload or failed history request. IsHistoryDirty measures its
        /// 10-second window from here.
        /// </summary>
        private DateTime historyRefreshDate = new DateTime();
        private List<VPacketPvpHistory> history = new List<VPacketPvpHistory>();

        #endregion

        #region #. PvP Data
        public const int MAX_OPPONENT_COUNT = 1;

        // Data Saving Key (Only for PvPReplayInfo)
        public const string SaveKey_NetData = "player_pvpdata_170911a";

        /// <summary>
        /// The setter dereferences the new value, so it must not be null. Example: with
        /// PVP_INIT_WEEK = 1, leagueInitDate lands seven days after the record's InitDate. It also
        /// reloads buyCount from locally saved data.
        /// </summary>
        public VPacketUserPvp myInfo
        {
            get { return _myPvP; }
            set
            {
                _myPvP = value;

                // Server timestamps are converted through NetTimeUtil so they compare against the
                // network clock used elsewhere.
                refillDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(_myPvP.RefillDate));
                leagueInitDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(_myPvP.InitDate));
                leagueInitDate = leagueInitDate.AddDays(ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_WEEK")) * 7);

                // The shop refresh date is first set to the server's stamp and then moved forward
                // by the configured recovery seconds.
                vampCoinRefreshDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(_myPvP.ShopRefreshDate));
                vampCoinRefreshDate = vampCoinRefreshDate.AddSeconds(ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_MARKET_RECOVERY_TIME")));

                // The saved purchase count, default 0, picks the price tier in
                // GetRefreshTicketCost.
                buyCount = ObjectExtend.ToInt(VGSaveData.Get("PvpTicketBuyCnt", 0));
            }
        }

        /// <summary>
        /// This getter has a side effect. When the latest weekly reset is later than the user's
        /// InitDate and the time is outside maintenance, it copies League into RewardType and
        /// returns true. Otherwise it reports whether RewardType is above zero. Example: reset was
        /// this Monday 12:00 and InitDate is from last week, so the reward is claimable.
        /// </summary>
        public bool IsRecvAbleReward
        {
            get
            {
                DateTime userInitDate = NetTimeUtil.TimeFromTimestamp(myInfo.InitDate);
                if (GetInitDate() > userInitDate)
                {
                    if(IsPvpMainternaceTime() == false)
                    {
                        myInfo.RewardType = myInfo.League;
                        return true;
                    }
                }

                return myInfo.RewardType > 0;
            }
        }

        public string MapResName
        {
            get { return pvpInfo.GetPvpMapName(); }
        }

        public int MapIndex
        {
            get { return pvpInfo.GetPvpMapIndex(); }
        }

        /// <summary>
        /// Recomputed from the packet's RefillDate on each read, so it does not reflect the local
        /// advances that UpdateTicket makes to refillDate.
        /// </summary>
        public DateTime RefillDateTIme
        {
            get
            {
                return NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(myInfo.RefillDate)); ;
            }
        }

        /// <summary>
        /// True once at least 10 seconds have passed since the last ranking reload.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                bool isDirty = false;
                if ((NetDateTime.Now - refreshDate).TotalSeconds >= 10)
                {
                    isDirty = true;
                }
                else
                {
                    isDirty = false;
                }
                return isDirty;
            }
        }

        /// <summary>
        /// Gates AddLoadHistoryInfo: history requests go out only 10 or more seconds after
        /// historyRefreshDate.
        /// </summary>
        public bool IsHistoryDirty
        {
            get
            {
                bool isDirty = false;
                if ((NetDateTime.Now - historyRefreshDate).TotalSeconds >= 10)
                {
                    isDirty = true;
                }
                else
                {
                    isDirty = false;
                }
                return isDirty;
            }
        }
        #endregion


        #region #. 매칭 대상자 정보 얻기
        /// <summary>
        /// Picks an opponent by index. Unlike GetPvPInfo there is no bounds check, so an index
        /// outside the list throws.
        /// </summary>
        public void StartGetPvPtargetInfo(int _index)
        {
            pvpInfo = matchingList[_index];
        }
        #endregion

        public VPvPManager()
        {

        }

        /// <summary>
        /// Resets the opponent, the battle reports, the ranking and history caches and the skins.
        /// It also clears rankerInfoLoaded, so a new ranking request can go out even while an
        /// earlier one is still pending. myInfo, the shop list and cacheInfo are kept.
        /// </summary>
        public void ClearData()
        {
            pvpInfo = null;
            matchingList.Clear();
            opponentUnitList.Clear();
            damageResult.Clear();
            dmgStaticResult.Clear();
            killReportList.Clear();

            rankerInfoLoaded = false;
            ranker.Clear();
            history.Clear();

            skinInfoList.Clear();
        }

        /// <summary>
        /// Sends command 1309 with CmdType 2 and three string parameters: game mode, character id
        /// (the literal 0 here) and deck index. It returns whatever SendTcp returns.
        /// </summary>
        public bool NetStartGameMode(int _gameMode, int _deckIndex, Action<NetPackage> _successCall = null, Action<NetPackage> _failCall = null)
        {
            int characterID = 0;
            var param = new ActionParam();

            param["CmdType"] = 2;
            param["StrParam1"] = _gameMode.ToString();
            param["StrParam2"] = characterID.ToString();
            param["StrParam3"] = _deckIndex.ToString();

            return SendAction.SendTcp(1309, param, true, _successCall, _failCall);
        }

        #region #. 매칭리스트 얻기

        /// <summary>
        /// The response goes to VRecvUser.ResLoadUserPvpInfo before successCallback runs; there is
        /// no failure callback.
        /// </summary>
        public void SendRefreshMyPvPInfO(int reqType, Action<NetPackage> successCallback)
        {
            ActionParam param = new ActionParam();
            param["ReqType"] = (int)Protocol.Type.ReqRefeshPvpInfo_Day;
            SendAction.SendTcp(1218, param, true, VRecvUser.ResLoadUserPvpInfo, successCallback, null);
        }

        /// <summary>
        /// This no-argument form builds a random placeholder opponent. The overload below builds
        /// the opponent from a ranking entry and also clears pvpInfo first; both end by moving to
        /// the "Stage" scene.
        /// </summary>
        public void RefreshMatchingList()
        {
            matchingList.Clear();
            OnReceiveData(null);
        }
        public void RefreshMatchingList(VPacketPvpRankUser _userInfo)
        {
            matchingList.Clear();
            pvpInfo = null;
            OnReceiveData(_userInfo);
        }

        /// <summary>
        /// Builds the opponent and then switches scenes. A null user gives four random units at the
        /// default positions. Otherwise it parses the defence setup, units, stat options, equipment
        /// and skins from the entry's JSON fields. The result is stored only at the end, just
        /// before the field is cleared and "Stage" loads.
        /// </summary>
        void OnReceiveData(VPacketPvpRankUser _userInfo)
        {
            // This local hides the field of the same name; the field is written only once the
            // build has finished.
            VGPvPInfo pvpInfo = null;

            if (_userInfo == null)
            {
                pvpInfo = VGPvPInfo.NewPvPInfo(0);
                for (int i = 0; i < 4; ++i)
                {
                    pvpInfo.defenceCharData.Add(TempCreate());
                }
                pvpInfo.pos = new List<IntVector2> { new IntVector2(2, 1), new IntVector2(2, 0), new IntVector2(2, -1), new IntVector2(2, -2) };   // where a user's defenders stand by default
            }
            else
            {
                pvpInfo = VGPvPInfo.NewPvPInfo(_userInfo.uPlayerID, _userInfo.Nickname);
                pvpInfo.lv = _userInfo.Level;
                pvpInfo.rp = _userInfo.Point;
                // If parsing yields null, the fallback is map 1, skill 1 at level 1, and the four
                // default positions.
                DefenceInfo defenceInfo = MathUtils.ParseJson<DefenceInfo>(_userInfo.DefenceInfo);
                if (defenceInfo == null)
                {
                    defenceInfo = new DefenceInfo(new List<IntVector2> { new IntVector2(2, 1), new IntVector2(2, 0), new IntVector2(2, -1), new IntVector2(2, -2) }, 1, 1, 1);

                    defenceInfo.skillId = 1;
                    defenceInfo.skillLv = 1;
                }
                pvpInfo.mapIndex = defenceInfo.mapRes;
                // Example: a map index of 2 gives "pvp2".
                pvpInfo.mapName = "pvp" + pvpInfo.mapIndex;
                pvpInfo.PvPSkillID = defenceInfo.skillId;
                pvpInfo.PvPSkillLv = defenceInfo.skillLv;
                pvpInfo.pos = defenceInfo.pos;
                // Entries that are null, or whose AssetID is not in the character table, are
                // skipped. defenceCharData can therefore be shorter than the server list.
                // jobIDList grows only for kept units, so both lists stay index-aligned for
                // MakePlayerUnit.
                List<VPacketPvpUnitData> unitDataList = MathUtils.ParseJson<List<VPacketPvpUnitData>>(_userInfo.UnitList);
                List<VDataPlayerUnit> unitList = new List<VDataPlayerUnit>();
                List<int> jobIDList = new List<int>();

                for (int i = 0; i < unitDataList.Count; ++i)
                {
                    if (unitDataList[i] == null)
                    {
                        continue;
                    }

                    VDataPlayerUnit unitData = CreateUnitData(unitDataList[i]);
                    if (unitData == null)
                    {
                        continue;
                    }

                    unitList.Add(unitData);

                    // Skill ids are keyed by unit serial, which CreateUnitData also uses as the
                    // unit's uniq id, so MakePlayerUnit can find them again.
                    List<int> skillIDList = MathUtils.ParseJson<List<int>>(unitDataList[i].SkillIdList);
                    pvpInfo.TryAddSkillID(unitDataList[i].UnitSerial, skillIDList);
                    jobIDList.Add(unitDataList[i].JobID);
                }

                pvpInfo.defenceCharData = unitList;
                pvpInfo.jobIDList = jobIDList;

                // Each option is sent to one apply method by groupType; options whose groupType
                // matches none of the branches are ignored.
                List<VPacketStatOptionData> optionDataList = MathUtils.ParseJson<List<VPacketStatOptionData>>(_userInfo.OptionList);
                for (int i = 0; i < optionDataList.Count; ++i)
                {
                    // 전체캐릭터에 적용되는 옵션
                    if (optionDataList[i].groupType == (int)eStat_Group_Type.CharacterAll)
                    {
                        pvpInfo.ApplyAllMember(optionDataList[i].statID, optionDataList[i].statValue);
                    }
                    // 대상캐릭터에 적용되는 옵션
                    else if (optionDataList[i].groupType == (int)eStat_Group_Type.CharacterTarget)
                    {
                        pvpInfo.ApplyTargetCharMember(optionDataList[i].groupID, optionDataList[i].statID, optionDataList[i].statValue);
                    }
                    // 특정 전직 그룹 중 대상에게 적용되는 옵션
                    else if (optionDataList[i].groupType == (int)eStat_Group_Type.SpecificJob)
                    {
                        pvpInfo.ApplyJobMember((int)optionDataList[i].groupID, optionDataList[i].statID, optionDataList[i].statValue);
                    }
                    // 공격, 방어, 회복형 옵션 중 대상에게 적용되는 옵션
                    else if (optionDataList[i].groupType >= (int)eStat_Group_Type.AttackType && optionDataList[i].groupType <= (int)eStat_Group_Type.HealType)
                    {
                        pvpInfo.ApplyClassMember(optionDataList[i].groupType, optionDataList[i].statID, optionDataList[i].statValue);
                    }
                }

                // Equipment is attached by UnitSerial, the same key used for skills.
                List<VPacketPvpEquipData> equipDataList = MathUtils.ParseJson<List<VPacketPvpEquipData>>(_userInfo.EquipList);
                for (int i = 0; i < equipDataList.Count; ++i)
                {
                    pvpInfo.TryAddEquipinfo(equipDataList[i].UnitSerial, equipDataList[i]);
                }

                // Skins are rebuilt as (CharAID, SkinAID) pairs for the skin lookups at the end of
                // this class. A null parse counts as no skins. The placeholder path does not touch
                // this list.
                List<VPacketPvpUnitSkinData> skinInfo = MathUtils.ParseJson<List<VPacketPvpUnitSkinData>>(_userInfo.SkinList);
                if (skinInfo == null)
                    skinInfo = new List<VPacketPvpUnitSkinData>();
                if (skinInfoList == null)
                    skinInfoList = new List<Pair<int, int>>();
                skinInfoList.Clear();
                for (int i = 0; i < skinInfo.Count; ++i)
                    skinInfoList.Add(new Pair<int, int>(skinInfo[i].CharAID, skinInfo[i].SkinAID));
            }

            this.pvpInfo = pvpInfo;

            // Field state is cleared before the scene change so the battle starts from the newly
            // stored opponent.
            VFieldManager.Instance.ClearData();
            GameManager.Instance.MoveScene("Stage");
        }

        /// <summary>
        /// Random placeholder unit. The int Random.Range excludes its upper bound, so with 10
        /// characters the table index falls in 2..9 and the level in 2..9.
        /// </summary>
        VDataPlayerUnit TempCreate()
        {
            int totalCharCount = AssetManager.Instance.character_Info.GetCount();
            int lastPick = UnityEngine.Random.Range(2, totalCharCount);

            T_Character_Info charInfo = AssetManager.Instance.character_Info[lastPick];
            int charAssetID = charInfo.ID;
            T_Character_Job_Info charJobInfo = AssetManager.Instance.character_Job.FindID(charInfo._job_ID);

            int v_level = UnityEngine.Random.Range(2, 10);
            int maxHP = FORMULA.MaxMP_Unit(charJobInfo._base_MP, v_level, charInfo._STR);
            int maxMP = FORMULA.MaxMP_Unit(charJobInfo._base_MP, v_level, charInfo._INT);

            // Gets a fresh uniq id, grade 1, zero experience and four skill levels of 1.
            var _unit = new VDataPlayerUnit()
            {
                m_uniqID = VGenerateID.NewUniqID(eUniqIDType.CHARACTER),
                m_assetID = charAssetID,
                m_humanType = (int)eHuman_Type.None,
                m_level = v_level,
                m_exp = 0,
                m_grade = 1,
                m_hp = maxHP,
                m_mp = maxMP,
                m_cooltime = 0,
                m_createDate = DateTime.Now,
                m_tempBuffer = string.Empty,
                m_skillLevelList = new List<int>{ 1, 1, 1, 1 },
            };

            return _unit;
        }

        /// <summary>
        /// Returns null, with an error log, when the AssetID is not in the character table;
        /// OnReceiveData skips such units. The server's UnitSerial becomes the uniq id, and level,
        /// grade, human type, stat increases and the skill-level JSON are all taken from the
        /// packet.
        /// </summary>
        VDataPlayerUnit CreateUnitData(VPacketPvpUnitData _unitInfo)
        {
            T_Character_Info charInfo = AssetManager.Instance.character_Info.Find((m) => m.ID == _unitInfo.AssetID);
            if (charInfo == null)
            {
                Debug.LogError("PvP Opp user Unit make Error) Invalid Asset ID" + _unitInfo.AssetID);
                return null;
            }
            int charAssetID = charInfo.ID;
            // The job record comes from the character table's job id, not from the packet's JobID.
            T_Character_Job_Info charJobInfo = AssetManager.Instance.character_Job.FindID(charInfo._job_ID);

            int v_level = _unitInfo.Level;
            int maxHP = FORMULA.MaxMP_Unit(charJobInfo._base_MP, v_level, charInfo._STR);
            int maxMP = FORMULA.MaxMP_Unit(charJobInfo._base_MP, v_level, charInfo._INT);
            List<int> skillLevelList = MathUtils.ParseJson<List<int>>(_unitInfo.SkillLvList);
            List<int> skillIDlist = MathUtils.ParseJson<List<int>>(_unitInfo.SkillIdList);

            var _unit = new VDataPlayerUnit()
            {
                m_uniqID = _unitInfo.UnitSerial,
                m_assetID = charAssetID,
                m_humanType = _unitInfo.HumanType,
                m_level = v_level,
                m_exp = 0,
                m_grade = _unitInfo.Grade,
                m_hp = maxHP,
                m_mp = maxMP,
                m_cooltime = 0,
                m_createDate = DateTime.Now,
                m_tempBuffer = string.Empty,
                m_skillLevelList = skillLevelList,
                m_increaseSTR = _unitInfo.IncreaseSTR,
                m_increaseAGI = _unitInfo.IncreaseAGI,
                m_increaseINT = _unitInfo.IncreaseINT
            };

            return _unit;
        }

        /// <summary> 인덱스에 일치하는 Plyaer Unit을 생성한다. </summary>
        VPlayerUnit MakePlayerUnit(int _index)
        {
            // Needs pvpInfo to be set and _index to be within defenceCharData. The buff pack is
            // looked up by index and the option skills by the unit's uniq id.
            VDataPlayerUnit _unitData = pvpInfo.defenceCharData[_index];
            CharacterBuffStatPack charBuffPack = pvpInfo.GetPack(_index);
            List<int> optionSkillIDList = pvpInfo.GetSkillID(_unitData.m_uniqID);
            T_Character_Info characterInfo = AssetManager.Instance.character_Info.FindID(_unitData.m_assetID);
            int jobID = 0;
            // Asset ids 100000 and 100001 take their job from the server-sent jobIDList at the
            // same index. Every other unit uses the job from the character table. If jobIDList is
            // too short, an error is logged and jobID stays 0.
            if (_unitData.m_assetID >= 100000 &&
                _unitData.m_assetID <= 100001)
            {
                if (pvpInfo.jobIDList.Count > _index)
                {
                    jobID = pvpInfo.jobIDList[_index];
                }
                else
                {
                    Debug.LogError("PVP unit load) not found index");
                }
            }
            else
            {
                jobID = characterInfo._job_ID;
            }

            T_Character_Job_Info jobInfo = AssetManager.Instance.character_Job.FindID(jobID);

            VPlayerUnit _unit = VPlayerUnit.Create(_unitData.m_uniqID, _unitData.m_assetID, _unitData.m_grade,
                                                    jobInfo.ID, _unitData.m_humanType, _unitData.m_level,
                                                    _unitData.m_skillLevelList, optionSkillIDList, charBuffPack);

            return _unit;
        }

        /// <summary>
        /// Returns null for an index at or past the end; a negative index still throws.
        /// </summary>
        public VGPvPInfo GetPvPInfo(int index)
        {
            if (index >= matchingList.Count)
            {
                return null;
            }

            return matchingList[index];
        }

        #endregion

        #region #. 상대 유닛 정보 생성
        /// <summary>
        /// Each call to GetOpponentDefenceChar appends a new unit, so asking twice for the same
        /// index adds two entries. ClearData empties the list.
        /// </summary>
        private List<VPlayerUnit> opponentUnitList = new List<VPlayerUnit>();
        public List<VPlayerUnit> OpponentUnitList
        {
            get { return opponentUnitList; }
        }

        /// <summary>
        /// Returns null once _idx reaches the defender count. Otherwise it builds the unit, marks
        /// it as enemy camp and records it in opponentUnitList.
        /// </summary>
        public VPlayerUnit GetOpponentDefenceChar(int _idx)
        {
            if (pvpInfo.defenceCharData.Count <= _idx)
            {
                return null;
            }

            var v_unit = MakePlayerUnit(_idx);
            v_unit.IsEnemyCamp = true;
            opponentUnitList.Add(v_unit);

            return v_unit;
        }

        public int GetDefenceCharCount()
        {
            return pvpInfo.defenceCharData.Count;
        }

        public List<IntVector2> GetDefencePos()
        {
            return pvpInfo.pos;
        }

        #endregion

        #region #. 티켓관련
        public int GetMaxTicket
        {
            get { return maxTicket; }
        }

        /// <summary>
        /// The price depends on how many refreshes have been bought. Example: buyCount 0 uses
        /// PVP_TICKET_COST_DISCOUNT_1, 1 uses DISCOUNT_2, and 2 or more (or a negative count) uses
        /// the full PVP_TICKET_COST.
        /// </summary>
        public int GetRefreshTicketCost
        {
            get
            {
                int cost = 0;

                switch (buyCount)
                {
                    case 0:
                        cost = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_COST_DISCOUNT_1"));
                        break;
                    case 1:
                        cost = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_COST_DISCOUNT_2"));
                        break;
                    default:
                        cost = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_COST"));
                        break;
                }

                return cost;
            }
        }

        /// <summary>
        /// Time left until the next ticket. It is zero when tickets are full, when no recovery
        /// period is running, or when the period has already elapsed. Example: with a 600 s
        /// recovery time and a refill that started 200 s ago, 400 s remain.
        /// </summary>
        public TimeSpan GetTicketUpdateTimeSpan()
        {
            DateTime curUTC = NetDateTime.Now;

            if (myInfo.Ticket < GetMaxTicket)
            {
                if (refillDate == DateTime.MinValue)
                {
                    return new TimeSpan(0);
                }

                var ts = new TimeSpan(0, 0, ticketRecovTime);
                var diff = (curUTC - refillDate);
                if (diff.TotalSeconds >= ticketRecovTime)
                {
                    return new TimeSpan(0, 0, 0);
                }
                return ts - diff;
            }
            else
            {
                return new TimeSpan(0);
            }
        }

        /// <summary>
        /// Counts as full at or above the configured maximum, so a balance above the cap also
        /// reports true.
        /// </summary>
        public bool IsMaxTicket()
        {
            if (myInfo.Ticket >= GetMaxTicket)
            {
                return true;
            }

            return false;
        }

        /// <summary> 서버 보상 수령전에, 내부 티켓 정보를 변경해 준다. </summary>
        public bool UpdateTicket()
        {
            // The result is false only when tickets were added but remain below the maximum; every
            // other path returns true.
            bool _toSaveAll = true;
            if (myInfo.Ticket < maxTicket)
            {
                // No recovery period is running yet, so one starts now.
                if (refillDate == DateTime.MinValue)
                {
                    refillDate = NetDateTime.Now;
                    _toSaveAll = true;
                }
                else
                {
                    // 충전 시간이 되었는지 체크
                    long chargeTime = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_TICKET_RECOVERY_TIME", 0));
                    // Elapsed time since the current recovery period began.
                    TimeSpan timeDiff = (NetDateTime.Now - refillDate);

                    if (timeDiff.TotalSeconds >= chargeTime)
                    {
                        // 티켓 충전갯수 확인
                        long chargeCnt = (long)timeDiff.TotalSeconds / chargeTime;

                        // 총 티켓 갯수 계산 
                        if (chargeCnt > GetMaxTicket)
                        {
                            // chargeCnt is capped at the maximum ticket count before being added,
                            // and negative values are raised to zero.
                            chargeCnt = GetMaxTicket;
                        }
                        else if (chargeCnt < 0)
                        {
                            chargeCnt = 0;
                        }

                        // Example: with a 600 s recovery time, 1500 s elapsed and 2 of 5 tickets,
                        // chargeCnt is 2 and the balance becomes 4.
                        myInfo.Ticket += (int)chargeCnt;
                        // 여전히 티켓이 모자라면 시간 갱신 후, 티켓 충전 다시 시작
                        if (myInfo.Ticket >= GetMaxTicket)
                        {
                            // When tickets reach the cap, the balance is clamped and the clock
                            // restarts now, because leftover time does not carry over once tickets
                            // are full.
                            myInfo.Ticket = GetMaxTicket;
                            refillDate = NetDateTime.Now;
                            _toSaveAll = true;
                        }
                        else
                        {
                            // refillDate moves forward by whole periods only, so partial progress
                            // is kept. In the example above it advances 1200 s, leaving 300 s
                            // counted toward the next ticket.
                            long recoveredTicketTime = chargeCnt * chargeTime;
                            refillDate = refillDate.AddSeconds(recoveredTicketTime);
                            _toSaveAll = false;
                        }
                    }
                }
            }

            return _toSaveAll;
        }
        #endregion

        /// <summary>
        /// Time remaining until the next weekly reset.
        /// </summary>
        public TimeSpan GetLeagueEndTimeSpan()
        {
            return GetNextInitDate() - NetTimeUtil.Now;
        }

        /// <summary>
        /// Becomes negative once the free refresh time has passed.
        /// </summary>
        public TimeSpan GetVampShopTimeSpan()
        {
            return vampCoinRefreshDate - NetTimeUtil.Now;
        }

        /// <summary>
        /// Overwrites the local ticket count and refill start with the server's values.
        /// </summary>
        public void UpdateTicketInfo(VPacketPvpTicket ticket)
        {
            myInfo.Ticket = ticket.Ticket;
            refillDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(ticket.RefillTick));
        }

        //무료 갱신 판단
        public bool AbleFreeRefreshCount()
        {
            // True strictly after the refresh time.
            return NetTimeUtil.Now > vampCoinRefreshDate;
        }

        /// <summary>
        /// The most recent weekly reset at or before now. The current DayOfWeek number (Sunday 0)
        /// is compared with PVP_INIT_WEEK. Example with defaults of day 1 at 12:00: Wednesday gives
        /// a diff of -2, so this Monday; Sunday gives 1-0-7 = -6, the previous Monday. On Monday
        /// before 12:00 it gives -7, and at or after 12:00 it gives today.
        /// </summary>
        public DateTime GetInitDate()
        {
            DateTime targetDate = (NetDateTime.Now);
            int localTime = ObjectExtend.ToInt(targetDate.DayOfWeek);
            int targetWeek = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_WEEK", 1));
            int hour = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_HOUR", 12));
            int minute = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_MINUTE", 0));

            int diffDay = 0;
            if (targetWeek > localTime)
            {
                diffDay = targetWeek - localTime - 7;
            }
            else if (targetWeek < localTime)
            {
                diffDay = targetWeek - localTime;
            }
            else
            {
                if (hour > targetDate.Hour ||
                    (hour == targetDate.Hour && minute > targetDate.Minute))
                {
                    diffDay = -7;
                }
                else
                {
                    diffDay = 0;
                }
            }

            // Built from today's date at the configured hour and minute with seconds set to zero,
            // then shifted by diffDay.
            DateTime leagueDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, hour, minute, 0);
            leagueDate = leagueDate.AddDays(diffDay);

            return leagueDate;
        }

        /// <summary>
        /// Always seven days after the most recent reset.
        /// </summary>
        public DateTime GetNextInitDate()
        {
            return GetInitDate().AddDays(7);
        }

        public bool IsPvpMainternaceTime()
        {
            return IsPvpMainternaceTime(NetDateTime.Now);
        }

        /// <summary>
        /// True only on the reset weekday, from the reset time up to but not including reset time
        /// plus PVP_MAINTENANCE_TIME seconds. Example: the defaults of 12:00 and 600 s cover
        /// 12:00:00 through 12:09:59.
        /// </summary>
        public static bool IsPvpMainternaceTime(DateTime _targetDate)
        {
            int targetWeek = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_WEEK", 1));
            int hour = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_HOUR", 12));
            int minute = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_INIT_MINUTE", 0));
            int maintenanceTime = ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_MAINTENANCE_TIME", 600));

            if (ObjectExtend.ToInt(_targetDate.DayOfWeek) != targetWeek)
            {
                return false;
            }

            DateTime leagueDate = new DateTime(_targetDate.Year, _targetDate.Month, _targetDate.Day, hour, minute, 0);
            DateTime endDate = new DateTime(_targetDate.Year, _targetDate.Month, _targetDate.Day, hour, minute, 0);
            endDate = endDate.AddSeconds(maintenanceTime);

            if (_targetDate >= leagueDate && _targetDate < endDate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// doneAction runs only on a successful response, since no failure callback is given, and
        /// it must not be null.
        /// </summary>
        public void ReqPvPWeeklyReward(Action doneAction)
        {

            var packet = new VNetwork.CUserRewardPacket();
            packet.reqType = (int)Protocol.Type.Reward_For_PVPLeague;
            VRewardManager.Instance.SendRequest(packet, (netPackage) =>
            {
                doneAction();
            }, null, NetManager.ConnectBank.MainServer);
        }

        #region #. PvP 종료

        /// <summary>
        /// A win is sent as mode 5 and a loss as mode 6. The point total is captured before the
        /// request so the result screen can show it before and after. On failure the screen shows
        /// the unchanged point total for both values.
        /// </summary>
        public void EndPvP(bool win)
        {
            int gameMode;
            if (win)
            {
                gameMode = 5;
            }
            else
            {
                gameMode = 6;
            }

            int beforePoint = myInfo.Point;
            VFieldManager.Instance.NetResultGameMode(gameMode, 
                (netPackage) =>
                {
                    ActionResult acData = netPackage.GetResponseData();

                    int cmdType = acData.Get<int>("CmdType");
                    string strValue1 = acData.Get<string>("StrParam1");

                    string strPointValue = acData.Get<string>("StrParam2");
                    string strCoinValue = acData.Get<string>("StrParam3");

                    int pointValue = ObjectExtend.ToInt(strPointValue);

                    // Point and Coin are replaced outright by the server's totals, not adjusted by
                    // a difference.
                    myInfo.Point = ObjectExtend.ToInt(strPointValue);
                    myInfo.Coin = ObjectExtend.ToInt(strCoinValue);

                    VFieldManager.Instance.SetClearField(false);

                    UI_Control.Instance.UIOn_PvPResult(win, beforePoint, pointValue);
                },
                (netPackage) =>
                {
                    //직접종료
                    VFieldManager.Instance.SetClearField(false);

                    UI_Control.Instance.UIOn_PvPResult(win, myInfo.Point, myInfo.Point);
                });
        }
        #endregion

        #region #. 랭킹 정보

        public int RankerCount
        {
            get { return ranker.Count; }
        }

        /// <summary>
        /// A page is appended when the list is empty or when the page starts at or past the current
        /// end.
        /// </summary>
        public void SetRankerInfo(List<VPacketPvpRankUser> _ranker, int _startIdx, int _count)
        {
            if (ranker.Count == 0)
            {
                ranker.AddRange(_ranker);
            }
            else if (_startIdx >= ranker.Count)
            {
                ranker.AddRange(_ranker);
            }
            else
            {
                ranker.InsertRange(ranker.Count - 1, _ranker);
            }
        }

        /// <summary>
        /// Returns null for an index at or past the end.
        /// </summary>
        public VPacketPvpRankUser GetRankerInfo(int _index)
        {
            if (_index >= ranker.Count)
            {
                return null;
            }

            return ranker[_index];
        }

        /// <summary>
        /// During maintenance the list is cleared and the timestamp set without any request.
        /// Otherwise the list is refetched from row 0 with the current count plus 20. Example: with
        /// 40 rows loaded, 60 are requested. Clearing first is needed, since AddLoadRankerInfo
        /// drops any start index below the current count.
        /// </summary>
        public void ReloadRankerInfo(Action<NetPackage> _successCall)
        {
            if (IsPvpMainternaceTime())
            {
                ranker.Clear();
                refreshDate = NetDateTime.Now;
                return;
            }

            int count = ranker.Count;
            if (ranker.Count > 0)
            {
                ranker.Clear();
            }

            AddLoadRankerInfo(0, count + 20, _successCall);
            refreshDate = NetDateTime.Now;

        }

        #region #. 랭킹 요청
        /// <summary>
        /// In-flight flag. It is set before the request is sent and cleared in both the success and
        /// failure callbacks, which blocks overlapping ranking requests.
        /// </summary>
        bool rankerInfoLoaded = false;
        public void AddLoadRankerInfo(int _startIndex, Action<NetPackage> _successCall)
        {
            AddLoadRankerInfo(_startIndex, 20, _successCall);
        }

        /// <summary>
        /// The request is dropped while another is in flight, during maintenance, past start index
        /// 100, or when rows from that start are already held. Example: with 20 rows loaded, a
        /// start of 20 goes out and a start of 10 is dropped.
        /// </summary>
        public void AddLoadRankerInfo(int _startIndex, int refreshSize, Action<NetPackage> _successCall)
        {
            if (rankerInfoLoaded)
            {
                return;
            }

            if (IsPvpMainternaceTime())
            {
                ranker.Clear();
                refreshDate = NetDateTime.Now;
                return;
            }

            if (_startIndex > 100)
            {
                return;
            }

            if (_startIndex < ranker.Count)
            {
                return;
            }

            rankerInfoLoaded = true;

            ActionParam param = new ActionParam();
            param["ReqStartIndex"] = _startIndex;
            param["ReqCount"] = refreshSize;

            SendAction.SendTcp(1221, param, true, VRecvUser.ResPvpRankInfo, (_package) =>
            {
                rankerInfoLoaded = false;
                if (_successCall != null)
                {
                    _successCall(_package);
                }
            }, (_package) =>
            {
                rankerInfoLoaded = false;
            });
        }

        public int GetRankerCount()
        {
            return ranker.Count;
        }

        #endregion

        #endregion

        #region #. 히스토리 정보
        /// <summary>
        /// recvAbleDefenceCount holds the remaining defence-reward count. It is reloaded from
        /// server data when at or below zero and is replaced by the reply in ReqHistoryReward.
        /// </summary>
        public int totRecvAbleDefenceCount;
        public int recvAbleDefenceCount;

        /// <summary>
        /// When no defence rewards remain, the count is reloaded and _showLimit(null) is called at
        /// once, so _showLimit must not be null. Otherwise an update request runs with _showLimit
        /// as its success callback. The list is then refetched from row 0 with count plus 20.
        /// </summary>
        public void ReloadHistoryInfo(Action<NetPackage> _successCall, Action<NetPackage> _showLimit)
        {
            if (recvAbleDefenceCount <= 0)
            {
                recvAbleDefenceCount = ObjectExtend.ToInt(VGSaveData.GetServerData("PvpDefRewardCnt", 0));

                _showLimit(null);
            }
            else
            {
                UpdateHistroyInfo(_showLimit);
            }
            int count = history.Count;
            if (history.Count > 0)
            {
                history.Clear();
            }

            AddLoadHistoryInfo(0, count + 20, _successCall);
            // The stamp is written after the load call, so that call's dirty check still measures
            // from the previous stamp.
            historyRefreshDate = NetDateTime.Now;
        }

        /// <summary>
        /// A failed update logs an error and stamps historyRefreshDate, which holds back history
        /// fetches for the next 10 seconds.
        /// </summary>
        public void UpdateHistroyInfo(Action<NetPackage> _successCall)
        {
            ActionParam param = new ActionParam();
            param["cmdType"] = 1;

            SendAction.SendTcp(1323, param, true, VRecvUser.ResUpdatePvpHistory, (_package) =>
            {
                if (_successCall != null)
                {
                    _successCall(_package);
                }
            }, (_package) => {
                Debug.LogError("recv fail");

                historyRefreshDate = NetDateTime.Now;
            });
        }

        public void AddLoadHistoryInfo(int _startIndex, Action<NetPackage> _successCall)
        {
            AddLoadHistoryInfo(_startIndex, 20, _successCall);
        }

        /// <summary>
        /// The request is dropped inside the 10-second window, past start index 100, or when rows
        /// from that start are already held. A failure stamps the refresh time.
        /// </summary>
        public void AddLoadHistoryInfo(int _startIndex, int refreshSize, Action<NetPackage> _successCall)
        {
            if (IsHistoryDirty == false)
            {
                return;
            }

            if (_startIndex > 100)
            {
                return;
            }

            if (_startIndex < history.Count)
            {
                return;
            }

            ActionParam param = new ActionParam();
            param["ReqStartIndex"] = _startIndex;
            param["ReqCount"] = refreshSize;

            SendAction.SendTcp(1223, param, true, VRecvUser.ResPvpHistoryList, (_package) =>
            {
                if (_successCall != null)
                {
                    _successCall(_package);
                }
            }, (_package) => {
                historyRefreshDate = NetDateTime.Now;
            });
        }

        /// <summary>
        /// Replaces the list with the given reference instead of copying its contents.
        /// </summary>
        public void SetHistoryInfo(List<VPacketPvpHistory> infos)
        {
            history = infos;
        }

        /// <summary>
        /// A page is appended when the list is empty or when the page starts at or past the current
        /// end.
        /// </summary>
        public void SetHistoryInfo(List<VPacketPvpHistory> _history, int _startIdx, int _count)
        {
            if (history.Count == 0)
            {
                history.AddRange(_history);
            }
            else if (_startIdx >= history.Count)
            {
                history.AddRange(_history);
            }
            else
            {
                history.InsertRange(history.Count - 1, _history);
            }
        }

        public VPacketPvpHistory GetHistoryInfo(int index)
        {
            if (history.Count <= index)
            {
                return null;
            }

            return history[index];
        }

        public int GetHistoryCount
        {
            get { return history.Count; }
        }

        /// <summary>
        /// Returns false when the index is out of range or the entry's RewardType is already 2, the
        /// value written after a successful claim. A true result only means the request was sent.
        /// On success, and only when success is not null, the entry is marked 2 and the remaining
        /// reward count is read from resultStr1 in the reply's RewardJson.
        /// </summary>
        public bool ReqHistoryReward(int index, Action<int> success)
        {
            if (history.Count <= index)
            {
                Debug.LogError("history index out");
                return false;
            }

            if (history[index].RewardType == 2)
            {
                return false;
            }

            VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
            packet.reqType = (int)Protocol.Type.Reward_For_PVPDefHistory;
            packet.paramStr = history[index].uID.ToString();
            VRewardManager.Instance.SendRequest(packet, (netPackage) =>
            {
                if (success != null)
                {
                    history[index].RewardType = 2;
                    ActionResult result = netPackage.GetResponseData();

                    string json = result.Get<string>("RewardJson");

                    VNetwork.CUserRewardPacket rewardPacket = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(json);

                    string str = rewardPacket.resultStr1;

                    int v = ObjectExtend.ToInt(str);
                    recvAbleDefenceCount = v;

                    success(index);
                }
            }, null, NetManager.ConnectBank.MainServer);

            return true;
        }

        /// <summary>
        /// Returns -1 when no entry has that uID.
        /// </summary>
        public int GetHistoryIndex(long uID)
        {
            return history.FindIndex((m) => m.uID == uID);
        }
        #endregion

        #region #. Damage Report
        /// <summary>
        /// Raw hit records, per-unit totals keyed by unit id, and kill events; ClearData resets all
        /// three.
        /// </summary>
        private List<VDamageData> damageResult = new List<VDamageData>();
        private Dictionary<long, VDamageReportNode> dmgStaticResult = new Dictionary<long, VDamageReportNode>();
        public List<VKillReportNode> killReportList = new List<VKillReportNode>();

        private int _highestDeal = 0;
        private int _highestGainDmg = 0;

        public int GetHighestDeal
        {
            get { return _highestDeal; }
        }

        public int GetHighestGainDmg
        {
            get { return _highestGainDmg; }
        }

        /// <summary>
        /// Null records are logged and ignored.
        /// </summary>
        public void AddDamageMeter(VDamageData _dmgData)
        {
            if (_dmgData == null)
            {
                Debug.Log("Inject null Damage meter data");
                return;
            }

            damageResult.Add(_dmgData);
        }

        public void AddKillReport(long _killerUid, long _victimUid)
        {
            killReportList.Add(new VKillReportNode(_killerUid, _victimUid));
        }

        /// <summary>
        /// Adds into dmgStaticResult without clearing it first, so it is meant to run once per
        /// battle, after ClearData and after all events are in. Example: a hit of 100 from A to B
        /// and one of 30 from B to A give A Damage 100 and GainDmg 30, and B Damage 30 and GainDmg
        /// 100.
        /// </summary>
        public void CalcDmgStatic()
        {
            for (int i = 0; i < damageResult.Count; ++i)
            {
                VDamageReportNode attackerStat = null;

                if (dmgStaticResult.TryGetValue(damageResult[i].atkUnitID, out attackerStat) == false)
                {
                    attackerStat = new VDamageReportNode();
                    attackerStat.Damage += damageResult[i].resultDamage;

                    dmgStaticResult.Add(damageResult[i].atkUnitID, attackerStat);
                }
                else
                {
                    attackerStat.Damage += damageResult[i].resultDamage;
                }

                VDamageReportNode victimStat = null;
                if (dmgStaticResult.TryGetValue(damageResult[i].defUnitID, out victimStat) == false)
                {
                    victimStat = new VDamageReportNode();
                    victimStat.GainDmg += damageResult[i].resultDamage;

                    dmgStaticResult.Add(damageResult[i].defUnitID, victimStat);
                }
                else
                {
                    victimStat.GainDmg += damageResult[i].resultDamage;
                }
            }

            // A kill is counted only for an attacker that already has a damage record.
            for (int i = 0; i < killReportList.Count; ++i)
            {
                VDamageReportNode killerStat = null;
                if (dmgStaticResult.TryGetValue(killReportList[i].attacker, out killerStat) == true)
                {
                    killerStat.KillCount++;
                }
            }

            // With no records it returns early and leaves the previous highest values untouched.
            long[] keys = dmgStaticResult.Keys.ToArray();

            if (keys.Length <= 0)
            {
                return;
            }

            var firstKeys = dmgStaticResult.Keys.First();

            // Both highest values are reset and then raised to the largest Damage and GainDmg over
            // all units.
            _highestDeal = 0;
            _highestGainDmg = 0;

            for (int i = 0; i < keys.Length; ++i)
            {
                if (_highestDeal < dmgStaticResult[keys[i]].Damage)
                {
                    _highestDeal = dmgStaticResult[keys[i]].Damage;
                }
                if (_highestGainDmg < dmgStaticResult[keys[i]].GainDmg)
                {
                    _highestGainDmg = dmgStaticResult[keys[i]].GainDmg;
                }
            }
        }

        /// <summary>
        /// Returns null for a unit without any damage record.
        /// </summary>
        public VDamageReportNode GetPvPReportNode(long _uID)
        {
            VDamageReportNode reportNode = null;
            dmgStaticResult.TryGetValue(_uID, out reportNode);

            return reportNode;
        }

        /// <summary>
        /// True when the unit appears as a victim in any kill report.
        /// </summary>
        public bool IsDeadCha(long _uID)
        {
            bool isDead = false;
            for (int i = 0; i < killReportList.Count; ++i)
            {
                if (killReportList[i].victim == _uID)
                {
                    isDead = true;
                    break;
                }
            }

            return isDead;
        }
        #endregion

        #region #. 방어 결정보기
        /// <summary>
        /// The player's own defence setup. GetDefenceInfo fills it lazily from myInfo.DefenceInfo,
        /// callers edit the returned object, and SetBattlePosition sends it. ClearData does not
        /// reset it.
        /// </summary>
        private DefenceInfo cacheInfo;

        /// <summary>
        /// cacheInfo is filled only by GetDefenceInfo, so that call has to come first. The JSON is
        /// sent with update type 1.
        /// </summary>
        public void SetBattlePosition()
        {
            var json = MathUtils.ToJson(cacheInfo);

            VRecvUser.SendUpdateUserPvpInfo(1, json);
        }

        /// <summary>
        /// When no setup is cached and the saved JSON does not parse, it uses map 1, skill 1 at
        /// level 1, and the four default column-2 positions.
        /// </summary>
        public DefenceInfo GetDefenceInfo()
        {
            if (cacheInfo == null)
            {
                cacheInfo = MathUtils.ParseJson<DefenceInfo>(myInfo.DefenceInfo);
                if (cacheInfo == null)
                {
                    List<IntVector2> pos = new List<IntVector2>();

                    pos.Add(new IntVector2(2, 1));
                    pos.Add(new IntVector2(2, 0));
                    pos.Add(new IntVector2(2, -1));
                    pos.Add(new IntVector2(2, -2));

                    cacheInfo = new DefenceInfo(pos, 1, 1, 1);
                }
            }

            return cacheInfo;
        }
        #endregion

        #region Vamp Coin Store
        /// <summary>
        /// A negative _value is treated as a cost, and the call passes while the balance stays at
        /// or above zero. Example: with 1 ticket, -1 passes and -2 fails.
        /// </summary>
        public bool IsValidPvPTicket(int _value)
        {
            int valueTotal = myInfo.Ticket + _value;
            if (valueTotal < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only the count changes; refillDate is untouched.
        /// </summary>
        public void SetTicket(int _value)
        {
            _myPvP.Ticket = _value;
        }


        public List<VPacketCoinShop> GetVampCoinShopInfo()
        {
            return vampCoinShopList;
        }

        /// <summary>
        /// An empty list is reparsed from ShopInfo, and a parse exception is logged. An index at or
        /// past the end returns null.
        /// </summary>
        public VPacketCoinShop GetVampCoinShopInfo(int _index)
        {
            if (vampCoinShopList.Count <= 0)
            {
                vampCoinShopList.Clear();

                try
                {
                    vampCoinShopList = MathUtils.ParseJson<List<VPacketCoinShop>>(_myPvP.ShopInfo);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }

            if (vampCoinShopList.Count <= _index)
            {
                return null;
            }

            return vampCoinShopList[_index];
        }

        /// <summary>
        /// Marks the item sold out locally only; nothing is sent.
        /// </summary>
        public void SetSolOutItem(int _index)
        {
            if (vampCoinShopList.Count <= _index)
            {
                Debug.LogError("Index value is out of Pvp Shop goods array index");
                return;
            }

            vampCoinShopList[_index].buyType = (int)Protocol.Type.CoinShop_SoldOut;
        }

        /// <summary>
        /// A spend that would push the balance below zero shows a not-enough-coins popup and
        /// returns false.
        /// </summary>
        public bool IsValidVampCoin(int _value)
        {
            int valueTotal = myInfo.Coin + _value;
            if (valueTotal < 0)
            {
                CommonPopupManager.Instance.SimpleError("error_notEnoughVampCoin");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Parses ShopInfo when the list is empty, then returns the item count.
        /// </summary>
        public int GetVampCoinShipItemCount()
        {
            if (vampCoinShopList.Count <= 0)
            {
                vampCoinShopList.Clear();

                vampCoinShopList = MathUtils.ParseJson<List<VPacketCoinShop>>(_myPvP.ShopInfo);
            }

            return vampCoinShopList.Count;
        }

        /// <summary>
        /// Replaces both the stored JSON and the parsed list. The next free refresh is reset to the
        /// given timestamp plus PVP_MARKET_RECOVERY_TIME seconds, the same formula the myInfo
        /// setter uses.
        /// </summary>
        public void UpdateVampStore(string infoJson, long date)
        {
            vampCoinShopList.Clear();
            _myPvP.ShopInfo = infoJson;

            vampCoinShopList = MathUtils.ParseJson<List<VPacketCoinShop>>(_myPvP.ShopInfo);

            vampCoinRefreshDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(date));
            vampCoinRefreshDate = vampCoinRefreshDate.AddSeconds(ObjectExtend.ToInt(VGConfig.Instance.Get("PVP_MARKET_RECOVERY_TIME")));
        }

        /// <summary>
        /// The balance is capped at 99999, so 99990 plus 20 gives 99999. The coin UI is refreshed
        /// afterwards.
        /// </summary>
        public void AddVampCoin(int _value)
        {
            if (99999 < _myPvP.Coin + _value)
            {
                _myPvP.Coin = 99999;
            }
            else
            {
                _myPvP.Coin += _value;
            }

            UIRefreshManager.Instance.RefreshCoinUI();
        }

        public void SetVampCoin(int _value)
        {
            _myPvP.Coin = _value;

            UIRefreshManager.Instance.RefreshCoinUI();
        }
        #endregion
        #region PvP UI Interaction
        public string GetCurrentLeagueName()
        {
            return GetLeagueName(myInfo.League);
        }

        /// <summary>
        /// The league is clamped to the range 1 to the league table count before building the
        /// localization key. Example: with 5 leagues, 0 becomes 1 and 9 becomes 5.
        /// </summary>
        public string GetLeagueName(int _league)
        {
            var listCount = AssetManager.Instance.pvp_League_info.GetCount();
            _league = Mathf.Clamp(_league, 1, listCount);

            return Localization.Get($"challengeLeague_{_league}");
        }

        public string GetCurrentLeagueSpriteName()
        {
            return GetLeagueSpriteName(myInfo.League);
        }

        /// <summary>
        /// Uses the same clamping as GetLeagueName, so league 3 gives "icon_league_3".
        /// </summary>
        public string GetLeagueSpriteName(int _league)
        {
            var listCount = AssetManager.Instance.pvp_League_info.GetCount();
            _league = Mathf.Clamp(_league, 1, listCount);

            return $"icon_league_{_league}";
        }

        #endregion

        #region 임시 스트링 리스트 (중국 안드 버그)
        /// <summary>
        /// Returns an empty string while no opponent is set.
        /// </summary>
        public string GetOpponentNickName()
        {
            if (pvpInfo != null)
            {
                return pvpInfo.nickName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts each string-list entry through SetValueList into a VPacketPvpUnitData and
        /// serializes the list, the same type OnReceiveData parses from UnitList.
        /// </summary>
        public string GetConvertUnitPacket(string _strValueList)
        {
            var valueList = MathUtils.ParseJson<List<VPacketStringList>>(_strValueList);

            List<VPacketPvpUnitData> unitList = new List<VPacketPvpUnitData>();

            foreach (var valueItem in valueList)
            {
                var item = new VPacketPvpUnitData();
                item.SetValueList(valueItem);
                unitList.Add(item);
            }

            var json = MathUtils.ToJson(unitList);
            return json;
        }

        /// <summary>
        /// Same conversion, producing equipment entries of the type OnReceiveData parses from
        /// EquipList.
        /// </summary>
        public string GetConvertEquipPacket(string _strValueList)
        {
            var valueList = MathUtils.ParseJson<List<VPacketStringList>>(_strValueList);

            List<VPacketPvpEquipData> unitList = new List<VPacketPvpEquipData>();

            foreach (var valueItem in valueList)
            {
                var item = new VPacketPvpEquipData();
                item.SetValueList(valueItem);
                unitList.Add(item);
            }

            var json = MathUtils.ToJson(unitList);
            return json;
        }

        /// <summary>
        /// Same conversion, producing stat options of the type OnReceiveData parses from
        /// OptionList.
        /// </summary>
        public string GetConvertOptionPacket(string _strValueList)
        {
            var valueList = MathUtils.ParseJson<List<VPacketStringList>>(_strValueList);

            List<VPacketStatOptionData> unitList = new List<VPacketStatOptionData>();

            foreach (var valueItem in valueList)
            {
                var item = new VPacketStatOptionData();
                item.SetValueList(valueItem);
                unitList.Add(item);
            }

            var json = MathUtils.ToJson(unitList);
            return json;
        }
        #endregion
        #region 스킨
        /// <summary>
        /// The opponent's (character asset id, skin id) pairs, rebuilt in OnReceiveData from a
        /// ranking entry.
        /// </summary>
        List<Pair<int, int>> skinInfoList = new List<Pair<int, int>>();

        public bool IsEnableSkin(int aID)
        {
            var findSkinInfo = skinInfoList.Find((m) => m.item1 == aID);
            if ( findSkinInfo != null )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty string when the character has no skin pair or the skin record is
        /// missing; the lookup predicate itself checks the pair for null.
        /// </summary>
        public string GetSkinRes( int aID )
        {
            Pair<int, int> info = skinInfoList.Find((m) => m.item1 == aID);
            T_Character_Skin_Info skinInfo = AssetManager.Instance.character_skin.Find((m) => info != null && m.ID == info.item2);

            if(skinInfo == null)
            {
                return string.Empty;
            }

            return skinInfo._res_name;
        }

        /// <summary>
        /// Adds the skin index to the skill resource when the unit's character has a skin. Example:
        /// skill resource "slash" with skin index 2 gives "slash_2".
        /// </summary>
        public string GetSkinSkillRes( VPlayerUnit pUnit, int _idx )
        {
            T_Character_Info charInfo = pUnit.m_AssetInfo;
            Pair<int,int> info = skinInfoList.Find( (m) => m.item1 == pUnit.GetAssetID() );
            T_Skill_Info skillInfo = pUnit.GetSkillAsset(_idx);

            if(info != null)
            {
                T_Character_Skin_Info skinInfo = AssetManager.Instance.character_skin.FindID(info.item2);
                return $"{skillInfo._res_name}_{skinInfo._skin_index}";    
            }

            return skillInfo._res_name;
        }

        /// <summary>
        /// Without a skin record, falls back to the gender in the base character table.
        /// </summary>
        public int GetSkinGender( int aID )
        {
            Pair<int, int> info = skinInfoList.Find((m) => m.item1 == aID);
            T_Character_Skin_Info skinInfo = AssetManager.Instance.character_skin.Find((m) => info != null && m.ID == info.item2);

            if(skinInfo == null)
            {
                return AssetManager.Instance.character_Info.FindID(aID)._gender;
            }

            return skinInfo._gender;
        }

        /// <summary>
        /// Without a skin record, falls back to the voice type in the base character table.
        /// </summary>
        public int GetVoiceType( int aID )
        {
            Pair<int, int> info = skinInfoList.Find((m) => m.item1 == aID);
            T_Character_Skin_Info skinInfo = AssetManager.Instance.character_skin.Find((m) => info != null && m.ID == info.item2);

            if(skinInfo == null)
            {
                return AssetManager.Instance.character_Info.FindID(aID)._voice_type;
            }

            return skinInfo._voice_type;
        }
        #endregion
    }
}
