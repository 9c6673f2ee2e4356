/*
 * Holds a player's profile as typed properties, lets them be read or written by string key, and
 * works out bag and party capacity from it. The VDataUserInfo indexer is the path for keyed data:
 * numbers go through MathUtils converters and date keys arrive as numeric timestamps turned into
 * DateTime by NetTimeUtil. VGUserInfo wraps one VDataUserInfo and caches three slot limits looked
 * up in AssetManager cost tables by the profile's bag levels plus bonus slots. Those cached limits
 * only change when RefreshData runs, so call it after changing levels or bonus fields.
 */
using System;
using HFramework;
using GameAsset;

namespace VGameData
{
    /// <summary>
    /// 유저 정보 데이터
    /// </summary>
    public class VDataUserInfo : VIDataEntiry
    {
        /// <summary>
        /// ClearData sets every property to its starting value, so a new instance never holds null
        /// strings.
        /// </summary>
        public VDataUserInfo() {
            ClearData();
        }
        public long m_uniqID { get; set; }
        public string m_nickName { get; set; }
        public int m_sexType { get; set; }              // 성별
        public int m_gold { get; set; }                 //보유골드
        public int m_gem { get; set; }                  //보유젬
        public int m_job_ID { get; set; }
        public int m_skill_ID1 { get; set; }
        public int m_skill_ID2 { get; set; }
        public int m_skill_ID3 { get; set; }
        public int m_partyBagLv { get; set; }           // 파티가방 레벨
        public int m_memberInvenLv { get; set; }        // 멤버가방 레벨
        public int m_gameMode { get; set; }
        public DateTime m_activeDate { get; set; }     //현재 시간 CDate(자정)
        public int m_sceneType { get; set; }            // 현재 씬타입
        public int m_scenarioID { get; set; }           //현재 선택 시나리오
        public int m_itemBagLv { get; set; }            //아이템 가방 레벨
        public int m_crystal { get; set; }              //파워 포인트
        public DateTime m_cryRefillDate { get; set; }   //파워 포인트 할당 시간
        public int m_coffinSlot { get; set; }           // 관 해제 개수
        public DateTime m_todayDate { get; set; }      // 오늘 날짜
        public int m_mileagePoint { get; set; }         // 마일리지 포인트
        public void ClearData() {
            m_uniqID = 0;
            m_nickName = string.Empty;
            m_sexType = 0;
            m_gold = 0;
            m_gem = 0;
            m_job_ID = 0;
            m_skill_ID1 = 0;
            m_skill_ID2 = 0;
            m_skill_ID3 = 0;
            // Bag and member levels reset to 1 rather than 0; VGUserInfo passes these values to
            // FindIndex on the cost tables to get slot counts.
            m_partyBagLv = 1;
            m_memberInvenLv = 1;
            m_gameMode = 0;
            m_activeDate = DateTime.MinValue;
            m_sceneType = 0;
            m_scenarioID = 0;
            m_itemBagLv = 1;
            m_crystal = 0;
            m_cryRefillDate = DateTime.MinValue;
            m_coffinSlot = 0;
            m_todayDate = DateTime.MinValue;
            m_mileagePoint = 0;
        }

        /// <summary>
        /// Each key matches one property by exact, case-sensitive comparison; an unknown key
        /// returns null, and value-type properties come back boxed.
        /// </summary>
        public override object this[string index] {
            get {
                if (index == "UserSerial") return m_uniqID;
                if (index == "Nickname") return m_nickName;
                if (index == "SexType") return m_sexType;
                if (index == "Gold") return m_gold;
                if (index == "Gem") return m_gem;
                if (index == "Job_ID") return m_job_ID;
                if (index == "Skill_ID1") return m_skill_ID1;
                if (index == "Skill_ID2") return m_skill_ID2;
                if (index == "Skill_ID3") return m_skill_ID3;
                if (index == "PartyBagLv") return m_partyBagLv;
                if (index == "MemberInvenLv") return m_memberInvenLv;
                if (index == "GameMode") return m_gameMode;
                if (index == "ActiveDate") return m_activeDate;
                if (index == "SceneType") return m_sceneType;
                if (index == "ScenarioID") return m_scenarioID;
                if (index == "ItemBagLv") return m_itemBagLv;
                if (index == "Crystal") return m_crystal;
                if (index == "CryRefillDate") return m_cryRefillDate;
                if (index == "CoffinSlot") return m_coffinSlot;
                if (index == "TodayDate") return m_todayDate;
                if (index == "MileagePoint") return m_mileagePoint;
                return null;
            }
            set {
                // An unknown key is silently ignored. Reading a date key returns a DateTime, while
                // writing one expects a numeric timestamp, e.g. setting "ActiveDate" passes the
                // value through MathUtils.ToLong and then NetTimeUtil.TimeFromTimestamp.
                if (index == "UserSerial") m_uniqID = MathUtils.ToLong(value);
                else if (index == "Nickname") m_nickName = MathUtils.ToNotNullString(value);
                else if (index == "SexType") m_sexType = MathUtils.ToInt(value);
                else if (index == "Gold") m_gold = MathUtils.ToInt(value);
                else if (index == "Gem") m_gem = MathUtils.ToInt(value);
                else if (index == "Job_ID") m_job_ID = MathUtils.ToInt(value);
                else if (index == "Skill_ID1") m_skill_ID1 = MathUtils.ToInt(value);
                else if (index == "Skill_ID2") m_skill_ID2 = MathUtils.ToInt(value);
                else if (index == "Skill_ID3") m_skill_ID3 = MathUtils.ToInt(value);
                else if (index == "PartyBagLv") m_partyBagLv = MathUtils.ToInt(value);
                else if (index == "MemberInvenLv") m_memberInvenLv = MathUtils.ToInt(value);
                else if (index == "GameMode") m_gameMode = MathUtils.ToInt(value);
                else if (index == "ActiveDate") m_activeDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value));
                else if (index == "SceneType") m_sceneType = MathUtils.ToInt(value);
                else if (index == "ScenarioID") m_scenarioID = MathUtils.ToInt(value);
                else if (index == "ItemBagLv") m_itemBagLv = MathUtils.ToInt(value);
                else if (index == "Crystal") m_crystal = MathUtils.ToInt(value);
                else if (index == "CryRefillDate") m_cryRefillDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value));
                else if (index == "CoffinSlot") m_coffinSlot = MathUtils.ToInt(value);
                else if (index == "TodayDate") m_todayDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value));
                else if (index == "MileagePoint") m_mileagePoint = MathUtils.ToInt(value);
            }
        }
    }
    /// <summary>
    /// 서버 사용 유저 관리.
    /// </summary>
    public class VGUserInfo
    {
        /// <summary>
        /// Starts from a blank VDataUserInfo with limits computed for level 1 and no bonuses.
        /// </summary>
        public VGUserInfo() {
            ClearData();
        }
        /// <summary>
        /// ClearData runs first so every bonus and flag is reset, then the given profile replaces
        /// the blank one and limits are recomputed for its levels. The profile is held by
        /// reference, so later changes to it show here.
        /// </summary>
        public VGUserInfo(VDataUserInfo _userData) {
            ClearData();

            m_Data = _userData;
            RefreshData();
        }

        /// <summary>
        /// Only ClearData and the constructors replace this, so outside code changes values through
        /// the object, not by swapping it.
        /// </summary>
        public VDataUserInfo m_Data { get; private set; }
        /// <summary>
        /// The next three are caches filled by RefreshData and can go stale if levels or bonuses
        /// change without a refresh.
        /// </summary>
        public int m_equip_maxSlot;
        public int m_item_maxSlot;
        public int m_member_maxSlot;
        public DateTime m_loginDate;                                          // 최초/마지막 로그인 날짜
        /// <summary>
        /// The four bonus fields are added to the table row's slot count in the matching Get
        /// method, but not when the fallback path is taken.
        /// </summary>
        public int m_bonusSlot_equip1;                                              // 관 오픈으로 늘어난 장비 슬롯
        public int m_bonusSlot_item1;                                               // 관 오픈으로 늘어난 아이템 슬롯
        public int m_bonusSlot_equip2;                                              // 증설 장비
        public int m_bonusSlot_item2;                                               // 증설 아이템
        public int m_bonusSlot_character2;
        public bool m_noAds;                                                        //광고 제거 여부
        public bool m_mapDetail;                                                    //지도 상세정보 구입여부
        public bool m_useCart;                                                      //카트 이용 여부

        /// <summary>
        /// 정보를 초기화 합니다.
        /// </summary>
        public void ClearData() {
            m_Data = new VDataUserInfo();
            m_equip_maxSlot = 0;
            m_item_maxSlot = 0;
            m_member_maxSlot = 0;
            // Uses the device's local clock, not a server time.
            m_loginDate = DateTime.Now;
            m_bonusSlot_equip1 = 0;
            m_bonusSlot_item1 = 0;
            m_bonusSlot_equip2 = 0;
            m_bonusSlot_item2 = 0;
            m_bonusSlot_character2 = 0;
            m_noAds = false;
            m_mapDetail = false;
            m_useCart = false;

            // Runs last so the limits reflect the fresh level-1 profile and zero bonuses.
            RefreshData();
        }

        /// <summary>
        /// 정보를 재갱신 합니다.
        /// </summary>
        public void RefreshData() {
            // The three lookups are independent, so their order does not matter.
            m_equip_maxSlot = GetEquipBagSlotCount();
            m_item_maxSlot = GetItemBagSlotCount();
            m_member_maxSlot = GetMaxMemberCount();
        }

        /// <summary>
        /// 갱신된 장비 슬롯 개수를 반환합니다.
        /// </summary>
        /// <returns></returns>
        public int GetEquipBagSlotCount() {
            // Example: party bag level 3 whose row has _max_slot 20, with equip bonuses 2 and 4,
            // gives 26. With no row for the level, the first row's _max_slot is used without
            // bonuses; with an empty table, 16.
            T_Party_Bag_Equip_Cost pbecRow = AssetManager.Instance.bag_EquipCost.FindIndex(m_Data.m_partyBagLv);
            if (pbecRow == null) {
                if (AssetManager.Instance.bag_EquipCost.GetCount() > 0)
                    return AssetManager.Instance.bag_EquipCost[0]._max_slot;
                else
                    return 16;
            }
            return pbecRow._max_slot + m_bonusSlot_equip1 + m_bonusSlot_equip2;
        }

        /// <summary>
        /// 갱신된 아이템 슬롯 개수를 반환합니다.
        /// </summary>
        /// <returns></returns>
        public int GetItemBagSlotCount() {
            // Same pattern keyed by m_itemBagLv: row _max_slot plus both item bonuses, else the
            // first row's value, else 16.
            T_Party_Bag_Item_Cost pbicRow = AssetManager.Instance.bag_ItemCost.FindIndex(m_Data.m_itemBagLv);
            if (pbicRow == null) {
                if (AssetManager.Instance.bag_ItemCost.GetCount() > 0)
                    return AssetManager.Instance.bag_ItemCost[0]._max_slot;
                else
                    return 16;
            }

            return pbicRow._max_slot + m_bonusSlot_item1 + m_bonusSlot_item2;
        }

        /// <summary>
        /// 갱신된 멤버 슬롯 개수를 반환합니다.
        /// </summary>
        /// <returns></returns>
        public int GetMaxMemberCount() {// 멤버가방
            // Same pattern keyed by m_memberInvenLv, but only m_bonusSlot_character2 is added and
            // the empty-table fallback is 100; e.g. a row of 30 with bonus 5 gives 35.
            T_Party_Member_Cost pmcRow = AssetManager.Instance.party_Member_Cost.FindIndex(m_Data.m_memberInvenLv);
            if (pmcRow == null) {
                if (AssetManager.Instance.party_Member_Cost.GetCount() > 0)
                    return AssetManager.Instance.party_Member_Cost[0]._max_slot;
                else
                    return 100;
            }

            return pmcRow._max_slot + m_bonusSlot_character2;
        }
    }
}
