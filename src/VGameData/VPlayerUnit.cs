using GameAsset;
using HFramework;
using HFramework.Net;
using System;
using System.Collections.Generic;
using UnityEngine;
using VNetwork;

namespace VGameData
{
    // 캐릭터유닛
    public partial class VPlayerUnit : VShareUnit, VIFieldUnit
    {
        #region <Public Variable>
        /// <summary>
        /// Job type code that SetJobAsset derives from m_AssetJob through RtnJobTypeID and keeps in
        /// step with it. The party-skill stat lookups (GetStr, GetAgi, GetInt, GetATK) take it as
        /// their key.
        /// </summary>
        public int m_JobType;
        #endregion

        #region <Private Variable>
        /// <summary>
        /// Backing flag for ApplyPassiveSkill. While it is true, SetPassiveSkill ignores calls.
        /// ResetCharPassiveSkill clears it for the length of its rebuild and sets it again at the
        /// end.
        /// </summary>
        bool applyPassiveSkill;
        #endregion
                
        #region <Public Property>
        /// <summary>
        /// When true, party skill bonuses are left out of every stat, HP and MP changes do not
        /// refresh the UI, and skin resources, gender and voice are read from VPvPManager instead
        /// of VMSkin.
        /// </summary>
        public bool IsEnemyCamp { get; set; }
        public VDataPlayerUnit m_Data { get; private set; }        //서버, 저장
        public VLocalPlayerUnit m_Local { get; private set; }      //로컬, 저장
        /// <summary>
        /// Character table row for m_Data.m_assetID. While it is null, InitSkillAsset returns early
        /// and IsValid fails, which makes most stat getters return 0.
        /// </summary>
        public T_Character_Info m_AssetInfo { get; private set; }
        public T_Character_Growing_Policy m_AssetGrowing { get; private set; }
        /// <summary>
        /// Job row. It is assigned only through SetJobAsset so that m_JobType follows it. The
        /// equipment type checks, base HP and MP, critical damage and slot 0's job skill all read
        /// it.
        /// </summary>
        public T_Character_Job_Info m_AssetJob { get; private set; }
        /// <summary>
        /// Grade row for m_Data.m_grade. Basic stats add its _grade_stat_bonus, except for
        /// humanType 2.
        /// </summary>
        public T_Character_Grade_Info m_AssetGrade { get; private set; }

        /// <summary>
        /// Equipment of this unit, built from the unit's unique ID. It supplies the flat STR, AGI,
        /// INT, ATK and DEF terms and the equipment skills used in ResetCharPassiveSkill.
        /// </summary>
        public VPlayerEquip m_Equip { get; private set; }
        public VGUnitElement m_Element { get; private set; }
        /// <summary>
        /// Parsed dialogue taken from the temp buffer. GetDialogueInfo fills it on first use and
        /// reuses it afterwards.
        /// </summary>
        public VUnitTemp_Dialogue m_Dialogue { get; private set; }
        /// <summary>
        /// Gate read by SetPassiveSkill. It is true once passives are in place, so passives are
        /// created only during ResetCharPassiveSkill and not added again later.
        /// </summary>
        public bool ApplyPassiveSkill
        {
            get { return applyPassiveSkill; }
            set { applyPassiveSkill = value; }
        }
        
        #endregion

        #region <Constructor>
        /// <summary>
        /// Blank unit with empty data and no asset rows, used by both Create methods as the object
        /// they fill in. SetJobAsset(null) already leaves m_JobType at 0.
        /// </summary>
        public VPlayerUnit() : base(1, 0)
        {
            m_Data = new VDataPlayerUnit();
            m_Local = new VLocalPlayerUnit();
            m_AssetInfo = null;
            m_AssetGrowing = null;
            SetJobAsset(null);
            m_AssetGrade = null;
            m_Equip = new VPlayerEquip(m_Data.m_uniqID);
            m_Element = new VGUnitElement();
            m_Dialogue = null;
            // m_AssetInfo is still null here, so this call returns at once and leaves the skill
            // slots untouched.
            InitSkillAsset();
            m_JobType = 0;
        }

        /// <summary>
        /// Wraps stored data. Every asset row is looked up from IDs in _data, and m_AssetInfo is
        /// dereferenced right away, so the data's asset ID and growing policy must exist in the
        /// tables.
        /// </summary>
        public VPlayerUnit(VDataPlayerUnit _data, VLocalPlayerUnit _local) : base(1, _data.m_uniqID)
        {
            m_Data = _data;
            m_Local = _local;
            m_AssetInfo = AssetManager.Instance.character_Info.FindID(_data.m_assetID);
            m_AssetGrowing = AssetManager.Instance.character_Growing.FindID(m_AssetInfo._growing_policy_ID);
            m_AssetGrade = AssetManager.Instance.character_Grade.FindIndex(m_Data.m_grade);

            int jobID = 0;
            // For humanType 2, the job comes from the shared user info rather than the character
            // asset. If the user has no job yet (0), the asset's job is first written into that
            // user data, so every later unit of this type reads it back.
            if (m_Data.m_humanType == 2)
            {
                if (VUserManager.Instance.m_userInfo.m_Data.m_job_ID == 0)
                {
                    VUserManager.Instance.m_userInfo.m_Data.m_job_ID = m_AssetInfo._job_ID;
                }
                jobID = VUserManager.Instance.m_userInfo.m_Data.m_job_ID;
            }
            else
            {
                jobID = m_AssetInfo._job_ID;
            }

            // The job row has to be set before SetUseableCheck, because the equipment checks which
            // items the job may use.
            SetJobAsset(AssetManager.Instance.character_Job.FindID(jobID));
            m_Equip = new VPlayerEquip(m_Data.m_uniqID);
            m_Equip.SetUseableCheck(m_AssetJob);
            m_Element = new VGUnitElement(_data.m_assetID);
            // m_Dialogue is still null at this point, so GetDialogueInfo parses the temp buffer
            // when the temp type is 1 and returns null otherwise.
            m_Dialogue = GetDialogueInfo();
            // Runs last because it reads m_Data.m_humanType, m_AssetInfo and m_AssetJob, which are
            // all assigned above.
            InitSkillAsset();
        }

        /// <summary>
        /// Builds a throw-away unit through the first Create (with its random asset, grade and
        /// level-cap rolls) and copies its fields into this instance. If Create fails it returns
        /// null, every field stays unset, and InitSkillAsset below returns early because
        /// m_AssetInfo is null.
        /// </summary>
        public VPlayerUnit(long _uniqID, int _assetID, int _invenType, int _humanType, int _gradeType, int _maxLevel) : base(1, _uniqID)
        {
            VPlayerUnit createdUnit = Create(_uniqID, _assetID, _invenType, _humanType, _gradeType, _maxLevel);
            if (createdUnit != null)
            {
                m_Data = createdUnit.m_Data;
                m_Local = createdUnit.m_Local;
                m_AssetInfo = createdUnit.m_AssetInfo;
                m_AssetGrowing = createdUnit.m_AssetGrowing;
                SetJobAsset(createdUnit.m_AssetJob);
                m_AssetGrade = createdUnit.m_AssetGrade;
                // A fresh equipment object is made here instead of taking the temporary unit's,
                // and it gets the same job check that the temporary unit had.
                m_Equip = new VPlayerEquip(m_Data.m_uniqID);
                m_Element = createdUnit.m_Element;
                m_Dialogue = createdUnit.m_Dialogue;
                m_Equip.SetUseableCheck(createdUnit.m_AssetJob);
            }

            // The temporary unit's skill slots belong to that object, so this instance resolves
            // its own from the copied data and asset rows.
            InitSkillAsset();
        }
        #endregion

        #region <Public Method>
        /// <summary>
        /// Puts together the four slot IDs. Slot 0 is always the job skill. Slots 1 to 3 come from
        /// the user's selected skills for humanType 2, or from the character asset's three skills
        /// for any other type. m_AssetJob has to be set whenever m_AssetInfo is.
        /// </summary>
        public void InitSkillAsset()       //사용 스킬 에셋 확보
        {
            if (m_AssetInfo == null)
            {
                return;
            }

            List<int> skillID = new List<int>();
            if (m_Data.m_humanType == 2)
            {
                skillID.Add(m_AssetJob._job_skill_ID);
                skillID.Add(VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1);
                skillID.Add(VUserManager.Instance.m_userInfo.m_Data.m_skill_ID2);
                skillID.Add(VUserManager.Instance.m_userInfo.m_Data.m_skill_ID3);
            }
            else
            {
                skillID.Add(m_AssetJob._job_skill_ID);
                skillID.Add(m_AssetInfo._skill_ID_1);
                skillID.Add(m_AssetInfo._skill_ID_2);
                skillID.Add(m_AssetInfo._skill_ID_3);
            }

            InitSkillAsset(skillID);
        }

        /// <summary>
        /// Copies the IDs into a new m_SkillIdList and a new four-slot m_AssetSkill, resolving each
        /// non-zero ID from the skill table. For [101, 0, 205, 0], slots 0 and 2 are filled and
        /// slots 1 and 3 stay null. More than four IDs would index past the four-slot array.
        /// </summary>
        public void InitSkillAsset(List<int> _skillID)
        {
            m_SkillIdList = new List<int>();
            m_AssetSkill = new T_Skill_Info[4];
            for (int i = 0; i < _skillID.Count; i++)
            {
                m_SkillIdList.Add(_skillID[i]);
            }
            for (int i = 0; i < m_SkillIdList.Count; i++)
            {
                if (m_SkillIdList[i] != 0)
                {
                    m_AssetSkill[i] = AssetManager.Instance.skill_Info.FindID(m_SkillIdList[i]);
                }
            }
        }

        /// <summary>
        /// Creates a party skill for every slot whose asset is "PASSIVE_PARTY" and that
        /// IsExistSkill reports as unlocked, at the slot's current level. It is called for each
        /// deck member right after the camp buff pack is reset, so party effects are rebuilt from
        /// nothing.
        /// </summary>
        public void InitPartySkillUpdate()
        {
            for (int i = 0; i < m_AssetSkill.Length; ++i)
            {
                if ((m_AssetSkill[i] != null) && IsExistSkill(i) == true && m_AssetSkill[i]._skill_type == "PASSIVE_PARTY")
                {
                    SkillTriggerFactory.Instance.CreatePartySkill(m_AssetSkill[i], this, GetSkillLevel(i));
                }
            }
        }
                 
        #region <Create Method>
        /// <summary>
        /// Rolls a new unit. It resolves the asset rows, rolls the grade, then fills data, local
        /// and equipment, and sets HP and MP last. A missing table row throws inside the try, and
        /// the catch logs it and returns null, so callers must check for null.
        /// </summary>
        public static VPlayerUnit Create(long _uniqID, int _assetID, int _invenType, int _humanType, int _gradeType, int _maxLevel)
        {
            VPlayerUnit vPlayerUnit = new VPlayerUnit();
            try
            {
                //[1]Asset
                T_Character_Info asset_Info = null;
                // An asset ID of 0 asks for a random character. The int overload of
                // UnityEngine.Random.Range excludes its upper bound, so indices 2 to count-1 can
                // be picked and the first two rows never are.
                if (_assetID == 0)
                {
                    int num = AssetManager.Instance.character_Info.GetCount();
                    int randomIndex = UnityEngine.Random.Range(2, num);
                    asset_Info = AssetManager.Instance.character_Info[randomIndex];
                    _assetID = asset_Info.ID;
                }

                asset_Info = AssetManager.Instance.character_Info.FindID(_assetID);
                if (asset_Info == null)
                {
                    throw new System.ArgumentException(string.Format("Not found _assetID:{0}", _assetID));
                }

                T_Character_Growing_Policy asset_Growing = AssetManager.Instance.character_Growing.FindID(asset_Info._growing_policy_ID);
                if (asset_Growing == null)
                {
                    throw new System.ArgumentException(string.Format("Not found pAssetChar._growing_policy_ID:{0}", asset_Info._growing_policy_ID));
                }

                T_Character_Job_Info asset_Job = AssetManager.Instance.character_Job.FindID(asset_Info._job_ID);
                if (asset_Job == null)
                {
                    throw new System.ArgumentException(string.Format("Not found pAssetJob._job_ID:{0}", asset_Info._job_ID));
                }

                // The box grade is rolled from _gradeType, and that rolled value, not _gradeType,
                // becomes m_grade and picks the grade row.
                int boxGrade = VPlayerManager.Instance.GetBoxRandomGrade(_gradeType);
                T_Character_Grade_Info asset_Grade = AssetManager.Instance.character_Grade.FindIndex(boxGrade);
                if (asset_Grade == null)
                {
                    throw new System.ArgumentException(string.Format("Not found m_AssetGrade. m_grade:{0}", boxGrade));
                }

                //[2]Data
                if (_uniqID == 0)
                {
                    _uniqID = VGenerateID.NewUniqID(eUniqIDType.CHARACTER);
                }

                vPlayerUnit.m_AssetInfo = asset_Info;
                vPlayerUnit.m_AssetGrowing = asset_Growing;
                vPlayerUnit.SetJobAsset(asset_Job);
                vPlayerUnit.m_AssetGrade = asset_Grade;
                vPlayerUnit.m_Element = new VGUnitElement(_assetID);

                vPlayerUnit.m_Data = new VDataPlayerUnit();
                vPlayerUnit.m_Data.m_uniqID = _uniqID;
                UnityEngine.Debug.Log("player _uniqID=" + vPlayerUnit.m_Data.m_uniqID);

                vPlayerUnit.m_Data.m_assetID = _assetID;
                vPlayerUnit.m_Data.m_humanType = _humanType;
                vPlayerUnit.m_Data.m_invenType = _invenType;

                vPlayerUnit.m_Data.m_level = asset_Info._start_level;
                vPlayerUnit.m_Data.m_hp = 0;
                vPlayerUnit.m_Data.m_mp = 0;
                vPlayerUnit.m_Data.m_exp = 0;
                vPlayerUnit.m_Data.m_grade = boxGrade;

                // A _maxLevel of 0 rolls the cap from the grade's range. With _end_LV_min 30 and
                // _end_LV_max 40, the cap is 30 plus a random offset taken from 0..10. When max is
                // not above min the offset stays 0 and the cap is min.
                if (_maxLevel == 0)
                {
                    int min2lv = 0;
                    int sub2lv = asset_Grade._end_LV_max - asset_Grade._end_LV_min;
                    if (sub2lv > 0)
                    {
                        min2lv = RandomUtils.GetRandom(0, sub2lv);
                    }
                    vPlayerUnit.m_Data.m_maxLevel = asset_Grade._end_LV_min + min2lv;
                }
                else
                {
                    vPlayerUnit.m_Data.m_maxLevel = _maxLevel;
                }
                vPlayerUnit.m_Data.m_increaseSTR = 0;
                vPlayerUnit.m_Data.m_increaseAGI = 0;
                vPlayerUnit.m_Data.m_increaseINT = 0;
                vPlayerUnit.m_Data.m_increasePoint = 0;
                vPlayerUnit.m_Data.m_skillPoint = 0;

                // A starting level above 1 grants points as if the earlier levels had been gained:
                // (level - 1) × _increase_bonus stat points and level / Skill_Point_acq_level
                // skill points (integer division, config default 10). At level 25 with bonus 3,
                // that is 72 stat points and 2 skill points.
                if (vPlayerUnit.m_Data.m_level > 1)
                {
                    vPlayerUnit.m_Data.m_increasePoint = (vPlayerUnit.m_Data.m_level - 1) * vPlayerUnit.m_AssetGrowing._increase_bonus;
                    int skillPointAcqLevel = ObjectExtend.ToInt(VGConfig.Instance.Get("Skill_Point_acq_level", 10));
                    vPlayerUnit.m_Data.m_skillPoint = vPlayerUnit.m_Data.m_level / skillPointAcqLevel;
                }

                // One level of 1 for each of the four skill slots.
                vPlayerUnit.m_Data.m_skillLevelList = new List<int>() { 1, 1, 1, 1 };
                vPlayerUnit.m_Data.m_thirst = ObjectExtend.ToInt(VGConfig.Instance.Get("Def_Vampire_Thirst", 1000));
                vPlayerUnit.m_Data.m_cooltime = 0;
                vPlayerUnit.m_Data.m_createDate = NetDateTime.Now;
                vPlayerUnit.m_Data.m_tempType = 0;
                vPlayerUnit.m_Data.m_tempBuffer = string.Empty;
                vPlayerUnit.m_Data.m_OptionList = new List<int>();
                // Pads the new empty option list to two zero entries, which GetLockType and
                // SetLockType rely on.
                vPlayerUnit.RefreshOptionList();
                vPlayerUnit.m_Data.m_coffinDate = System.DateTime.MinValue;

                // Called after m_Data is in place, because the slot choice reads m_humanType.
                vPlayerUnit.InitSkillAsset();

                //[3]Local
                vPlayerUnit.m_Local = new VLocalPlayerUnit();

                //[4] Equip
                vPlayerUnit.m_Equip = new VPlayerEquip(vPlayerUnit.m_Data.m_uniqID);

                //[5] ApplyValue
                vPlayerUnit.m_Data.m_hp = vPlayerUnit.GetMaxHP();
                UnityEngine.Debug.Log("player maxhp=" + vPlayerUnit.m_Data.m_hp);
                // HP and MP are filled only at this point because GetMaxHP and GetMaxMP return 0
                // until IsValid passes, and IsValid needs m_Local and m_Equip, which are created
                // just above.
                vPlayerUnit.m_Data.m_mp = vPlayerUnit.GetMaxMP();
                UnityEngine.Debug.Log("player maxmp=" + vPlayerUnit.m_Data.m_mp);
            }
            catch (System.Exception e)
            {
                // Any exception, from the lookups or from the stat calls, is logged, and the whole
                // unit is dropped by returning null.
                UnityEngine.Debug.LogException(e);
                return null;
            }

            return vPlayerUnit;
        }

        /// <summary>
        /// Builds a unit from explicit inputs: asset, grade, job, level, skill IDs, skill levels
        /// and a buff pack. Unlike the first Create, it rejects asset ID 0 instead of randomizing,
        /// takes the job as given, leaves stat points unset, and loads equipment from VPvPManager's
        /// pvpInfo. It returns null on any failure.
        /// </summary>
        public static VPlayerUnit Create(long _uniqID, int _assetID, int _grade, int jobID, int _huamnType, 
                                        int _level, List<int> skillLevel, List<int> skillID, CharacterBuffStatPack buffPack)
        {
            VPlayerUnit vPlayerUnit = new VPlayerUnit();
            try
            {
                //[1]Asset
                if (_assetID == 0)
                {
                    UnityEngine.Debug.LogError("asset ID is zero");
                    return null;
                }
                T_Character_Info asset_Info = AssetManager.Instance.character_Info.FindID(_assetID);

                if (asset_Info == null)
                {
                    throw new System.ArgumentException(string.Format("Not found asset ID:{0}", _assetID));
                }
                vPlayerUnit.m_AssetInfo = asset_Info;
                T_Character_Job_Info asset_Job = AssetManager.Instance.character_Job.FindID(jobID);

                if (asset_Job == null)
                {
                    throw new System.ArgumentException(string.Format("Job ID is valid"));
                }

                T_Character_Grade_Info asset_Grade = AssetManager.Instance.character_Grade.FindIndex(_grade);

                if (asset_Grade == null)
                {
                    throw new System.ArgumentException(string.Format("Not found m_AssetGrade. m_grade:{0}", _grade));
                }
                vPlayerUnit.m_AssetGrade = asset_Grade;

                // Only four skill slots exist, so more than four levels is rejected. A shorter
                // list is accepted, and GetSkillLevel returns 0 for the slots it lacks.
                if(skillLevel.Count > 4)
                {
                    throw new System.ArgumentException(string.Format("skill Level list values are valid"));
                }

                VDataPlayerUnit player_Data = new VDataPlayerUnit()
                {
                    m_uniqID = _uniqID,
                    m_assetID = _assetID,
                    m_humanType = _huamnType,
                    m_invenType = 0,
                    m_level = _level,
                    m_exp = 0,
                    m_grade = _grade,
                    m_hp = 0,
                    m_mp = 0,
                    m_cooltime = 0,
                    m_createDate = NetDateTime.Now,

                    m_tempBuffer = string.Empty,
                    
                    m_skillLevelList = skillLevel,
                };

                // The data is replaced as a whole. skillLevel is stored by reference, so the list
                // the caller passed becomes this unit's level list.
                vPlayerUnit.SetUnitData(player_Data);
                vPlayerUnit.SetJobAsset(asset_Job);
                // No null check here. A missing growing policy makes IsValid fail, so every stat
                // getter returns 0 for this unit.
                vPlayerUnit.m_AssetGrowing = AssetManager.Instance.character_Growing.FindID(asset_Info._growing_policy_ID);
                vPlayerUnit.m_Local = new VLocalPlayerUnit();

                List<VDataEquipInfo> dataEquipList = VPvPManager.Instance.pvpInfo.GetEquipList(_uniqID);
                
                // Equipment is loaded from the list that pvpInfo holds for this unique ID, into
                // the equipment object the blank constructor created.
                vPlayerUnit.m_Equip.ClearData(dataEquipList);
                vPlayerUnit.InitSkillAsset(skillID);
                // Passives are rebuilt before the buff pack is added, because the rebuild starts
                // by replacing buffStat with an empty pack and would wipe anything applied
                // earlier. HP and MP are set last so they include both.
                vPlayerUnit.ResetCharPassiveSkill();
                vPlayerUnit.ApplyBuffStat(buffPack);
                vPlayerUnit.SetHP(vPlayerUnit.GetMaxHP());
                vPlayerUnit.SetMP(vPlayerUnit.GetMaxMP());
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return null;
            }

            return vPlayerUnit;
        }
        #endregion

        #region <Job>
        /// <summary>
        /// Returns 0 for a null asset, otherwise the job type of the asset's job row.
        /// </summary>
        public static int GetJobTypeID(T_Character_Info _charAsset)
        {
            if (_charAsset == null)
            {
                return 0;
            }            

            T_Character_Job_Info asset_Job = AssetManager.Instance.character_Job.FindID(_charAsset._job_ID);
            return RtnJobTypeID(asset_Job);
        }

        /// <summary>
        /// Maps _job_type to a job constant: "MELEE" to knight, "RANGE" to archer, "MAGIC" to mage.
        /// A null row or any other string gives 0.
        /// </summary>
        public static int RtnJobTypeID(T_Character_Job_Info _jobAsset)
        {
            int jobType = 0;

            if (_jobAsset == null)
            {
                return 0;
            }
            
            switch (_jobAsset._job_type)
            {
                case "MELEE":
                    jobType = Character.JOB_KNIGHT;
                    break;
                case "RANGE":
                    jobType = Character.JOB_ARCHER;
                    break;
                case "MAGIC":
                    jobType = Character.JOB_MAGE;
                    break;
            }

            return jobType;
        }

        /// <summary>
        /// The one place that sets the job row, so m_JobType always matches it. Passing null gives
        /// job type 0.
        /// </summary>
        public void SetJobAsset(T_Character_Job_Info _jobInfo)
        {
            m_AssetJob = _jobInfo;

            m_JobType = RtnJobTypeID(_jobInfo);
        }

        /// <summary>
        /// Switches jobs. Equipment usability is re-checked, the three selected skill IDs in the
        /// shared user info are cleared, all four skill levels go back to 1, and slots are rebuilt.
        /// For humanType 2 that leaves slots 1 to 3 empty. Other types keep their asset skills, and
        /// only the job skill changes. m_skillLevelList needs at least four entries.
        /// </summary>
        public void ChangeJob(T_Character_Job_Info _jobInfo)
        {
            SetJobAsset(_jobInfo);
            m_Equip.SetUseableCheck(_jobInfo);

            VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1 = 0;
            VUserManager.Instance.m_userInfo.m_Data.m_skill_ID2 = 0;
            VUserManager.Instance.m_userInfo.m_Data.m_skill_ID3 = 0;

            m_Data.m_skillLevelList[0] = 1;
            m_Data.m_skillLevelList[1] = 1;
            m_Data.m_skillLevelList[2] = 1;
            m_Data.m_skillLevelList[3] = 1;

            InitSkillAsset();
        }
        #endregion <Job>   
        
        #region <IsValid>
        public long GetUniqID()
        {
            return m_Data.m_uniqID;
        }

        /// <summary>
        /// Checks that data, local data, the info, growing and job rows, a non-zero unique ID and
        /// asset ID, and equipment are all present. Most stat getters return 0 when this fails.
        /// </summary>
        public bool IsValid()
        {
            if (m_Data == null || m_Local == null)
            {
                return false;
            }

            if (m_AssetInfo == null || m_AssetGrowing == null || m_AssetJob == null)
            {
                return false;
            }

            if (m_Data.m_uniqID == 0 || m_Data.m_assetID == 0)
            {
                return false;
            }

            if (m_Equip == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any humanType from 0 upward counts as alive. IsDeadType matches only -1, so other
        /// negative values are neither alive nor dead.
        /// </summary>
        public bool IsAliveType()
        {
            return (m_Data.m_humanType >= 0);
        }

        public bool IsDeadType()
        {
            return (m_Data.m_humanType == -1);
        }

        public void SetUnitData(VDataPlayerUnit _unitData)
        {
            m_Data = _unitData;
        }

        public void SetLocalData(VLocalPlayerUnit _localData)
        {
            m_Local = _localData;
        }

        /// <summary>
        /// A null element is replaced by one built from the unit's asset ID, or by a default
        /// element when the asset ID is 0.
        /// </summary>
        public void SetElementData(VGUnitElement _elementData)
        {
            if (_elementData == null)
            {
                if (m_Data.m_assetID != 0)
                {
                    _elementData = new VGUnitElement(m_Data.m_assetID);
                }
                else
                {
                    _elementData = new VGUnitElement();
                }
            }

            m_Element = _elementData;
        }

        /// <summary>
        /// With _checkLife set, a unit that is not of an alive type reports false even though the
        /// deck still holds its ID.
        /// </summary>
        public bool IsPartyMember(bool _checkLife = false)
        {
            bool bExist = VPlayerManager.Instance.Deck_IsExistID(GetUniqID());

            if (_checkLife && IsAliveType() == false)
            {
                // 파티에는 있는데.. 없는 사람으로 간주하자..
                return false;
            }

            return bExist;
        }
        #endregion <IsValid>

        #region <IsPossibleEquip>
        /// <summary>
        /// Maps a part index to the equipment type this job may wear there: 0 weapon, 1 helmet, 2
        /// armor, 3 boots. Index 4 and any unknown index return empty, which IsEquipPossibleType
        /// treats as no restriction.
        /// </summary>
        public string GetEquipPossibleType(int _equipPartIndex)
        {
            switch (_equipPartIndex)
            {
                case 1: return m_AssetJob._helmet_type_strID;
                case 2: return m_AssetJob._armor_type_strID;
                case 3: return m_AssetJob._boots_type_strID;
                case 0: return m_AssetJob._weapon_type_strID;
                case 4: return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// An empty allowed type accepts any item. Otherwise the item's type string must compare
        /// equal to the job's type for that part.
        /// </summary>
        public bool IsEquipPossibleType(int _equipPartIndex, string _equip_type_strID)
        {
            string type = GetEquipPossibleType(_equipPartIndex);
            if (string.IsNullOrEmpty(type))
            {
                return true;
            }

            if (type.CompareTo(_equip_type_strID) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works out the part from the equipment asset. A null asset, or a part index of -1, is
        /// refused.
        /// </summary>
        public bool IsEquipPossibleType(T_Item_Equip_Info _equipAsset)
        {
            if (_equipAsset == null)
            {
                return false;
            }

            int partIndex = VPlayerEquip.GetPartIndex(_equipAsset);
            if (partIndex == -1)
            {
                // 예외처리
                return false;
            }

            return IsEquipPossibleType(partIndex, _equipAsset._equip_type_strID);
        }

        /// <summary>
        /// Looks up equipment by ID. An unknown ID is refused.
        /// </summary>
        public bool IsEquipPossibleType(int _equipID)
        {
            T_Item_Equip_Info equipAsset = AssetManager.Instance.item_Equip_Info.FindID(_equipID);
            if (equipAsset == null)
            {
                return false;
            }

            return IsEquipPossibleType(equipAsset);
        }

        /// <summary>
        /// Uses the part index and asset already held by the equip info, without null checks on
        /// either.
        /// </summary>
        public bool IsEquipPossibleType(VGEquipInfo _equipInfo)
        {
            return IsEquipPossibleType(_equipInfo.m_partIndex, _equipInfo.m_Asset._equip_type_strID);
        }

        /// <summary>
        /// Unique items ignore level and are allowed only for humanType 1 or higher. Any other item
        /// needs NeedLevel to be no more than the unit's level.
        /// </summary>
        public bool IsEquipPossibleLevel(VGEquipInfo _equipInfo)
        {
            if (_equipInfo.m_Asset._is_unique == 1)
            {
                if (m_Data.m_humanType >= 1)
                {
                    return true;
                }

                return false;
            }

            if (_equipInfo.NeedLevel <= m_Data.m_level)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region <Stat>
        /// <summary>
        /// Moves one point from the free pool into STR, locally only. It returns false when the
        /// unit is invalid or the pool is empty. The AGI and INT versions below work the same way.
        /// </summary>
        public bool SetAddIncreaseSTR()
        {
            if (IsValid() == false)
            {
                return false;
            }

            if (m_Data.m_increasePoint <= 0)
            {
                return false;
            }

            m_Data.m_increaseSTR += 1;
            m_Data.m_increasePoint -= 1;

            return true;
        }

        public bool SetAddIncreaseAGI()
        {
            if (IsValid() == false)
            {
                return false;
            }

            if (m_Data.m_increasePoint <= 0)
            {
                return false;
            }

            m_Data.m_increaseAGI += 1;
            m_Data.m_increasePoint -= 1;

            return true;
        }

        public bool SetAddIncreaseINT()
        {
            if (IsValid() == false)
            {
                return false;
            }

            if (m_Data.m_increasePoint <= 0)
            {
                return false;
            }

            m_Data.m_increaseINT += 1;
            m_Data.m_increasePoint -= 1;

            return true;
        }

        /// <summary>
        /// Sends the added points as a JSON array with request 3 and the unit ID, and returns true
        /// as soon as the request is sent, not when it succeeds. On success the server's STR, AGI
        /// and INT (array entries 0 to 2) and its remaining pool replace the local values. On
        /// failure only _failCB runs. Both callbacks are called without null checks.
        /// </summary>
        public bool SetIncreaseStat(int[] _addedPoint, Action _successCB, Action _failCB)
        {
            if (IsValid() == false)
            {
                return false;
            }
            
            int[] increaseStat = _addedPoint;
            string jsonValue = MathUtils.ToJson(increaseStat);
            VPlayerManager.Instance.NetRequest(
                3, m_Data.m_uniqID.ToString(), jsonValue, string.Empty,
                delegate (NetPackage netPackage)
                {
                    UnityEngine.Debug.Log("defUpdatePlayerCmd : AddIncreaseStat = success");

                    ActionResult actionResult = netPackage.GetResponseData();
                    int _cmdType = actionResult.Get<int>("CmdType");
                    string _strParam1 = actionResult.Get<string>("StrParam1");
                    string _strParam2 = actionResult.Get<string>("StrParam2");
                    string _strParam3 = actionResult.Get<string>("StrParam3");

                    long uniqID = ObjectExtend.ToLong(_strParam1);
                    int[] appliedStat = MathUtils.ParseJson<int[]>(_strParam2);
                    int residualPoint = ObjectExtend.ToInt(_strParam3);

                    m_Data.m_increaseSTR = appliedStat[0];
                    m_Data.m_increaseAGI = appliedStat[1];
                    m_Data.m_increaseINT = appliedStat[2];
                    m_Data.m_increasePoint = residualPoint;

                    _successCB();
                },
                delegate (NetPackage netPackage)
                {
                    UnityEngine.Debug.Log("defUpdatePlayerCmd : AddIncreaseStat = fail");
                    _failCB();
                }
            );

            return true;
        }

        /// <summary>
        /// Undoes locally added points. The first three entries are subtracted from STR, AGI and
        /// INT, and every entry is added back to the pool. [2, 1, 0] takes 2 from STR and 1 from
        /// AGI and returns 3 points to the pool. The array needs at least three entries.
        /// </summary>
        public void ResetIncreaseStat(int[] _addedPoint)
        {
            m_Data.m_increaseSTR -= _addedPoint[0];
            m_Data.m_increaseAGI -= _addedPoint[1];
            m_Data.m_increaseINT -= _addedPoint[2];
            for (int i = 0; i < _addedPoint.Length; i++)
            {
                m_Data.m_increasePoint += _addedPoint[i];
            }
        }
        #endregion

        #region <Skill>
        /// <summary>
        /// Asks the server to level up one skill slot. The slot must be unlocked, below the
        /// skill_level_max config value (default 10), have enough skill points for the upgrade row
        /// matching its current level, and pass the gold check for -_need_gold. It returns true
        /// once the request is sent; the outcome arrives in the callback.
        /// </summary>
        public bool SetSkillLevelUp(int _skillIndex, Action _action)
        {
            if (IsExistSkill(_skillIndex) == false)
            {
                return false;
            }

            int myLevel = GetSkillLevel(_skillIndex);
            int maxLevel = ObjectExtend.ToInt(VGConfig.Instance.Get("skill_level_max", 10));
            if (myLevel >= maxLevel)
            {
                CommonPopupManager.Instance.SimpleError("error_maxSkillLevel");
                return false;
            }

            T_Skill_Upgrade upgradeInfo = AssetManager.Instance.skill_Upgrade.Find(m => m._skill_LV == myLevel);
            int cost = upgradeInfo._need_gold;
            int prob = upgradeInfo._success_pct;

            if (m_Data.m_skillPoint < upgradeInfo._need_SP)
            {
                CommonPopupManager.Instance.SimpleError("error_shortSkillPoint");
                return false;
            }
            if (VRewardManager.Instance.IsValid(1, string.Empty, -cost, 1) == false)
            {
                return false;
            }

            #region <UpdateSkillPackage>
            CUserRewardPacket reqCmd = new CUserRewardPacket();
            reqCmd.reqType = 32;
            reqCmd.paramStr = GetUniqID().ToString();
            reqCmd.resultStr1 = _skillIndex.ToString();

            VRewardManager.Instance.SendRequest(
                reqCmd,
                delegate (NetPackage netPackage) // callback success
                {
                    // Response Package
                    ActionResult actionResult = netPackage.GetResponseData();
                    int _reqType = actionResult.Get<int>("ReqType");
                    string _rewardJson = actionResult.Get<string>("RewardJson");

                    CUserRewardPacket rewardResultCmd = MathUtils.ParseJson<CUserRewardPacket>(_rewardJson);
                    // The upgrade counts as successful only when resultStr2 parses to 1. The local
                    // level then goes up by one and the skill points are replaced by the server's
                    // resultStr3. Any other value just shows the failure effect.
                    int upgradeResult = ObjectExtend.ToInt(rewardResultCmd.resultStr2);

                    if (upgradeResult == 1)
                    {
                        string nextlevel = rewardResultCmd.resultStr2;
                        string spresult = rewardResultCmd.resultStr3;

                        m_Data.m_skillLevelList[_skillIndex]++;
                        m_Data.m_skillPoint = ObjectExtend.ToInt(spresult);

                        _action();

                        UI_Control.Instance.UIOn_GetSkillEf(true, m_AssetSkill[_skillIndex]._res_name, m_Data.m_skillLevelList[_skillIndex], Localization.Get("UpgradeSuccess", true));
                        // After a level change, the camp buff pack is reset and every deck member
                        // re-creates its party skills at the new levels. A spawned character
                        // resets all its skills; otherwise only this unit's passives are rebuilt.
                        CharacterContainer.Instance.ResetBuffPack();
                        VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
                        for (int i = 0; i < deck.GetMaxSlotCount(); ++i)
                        {
                            VPlayerUnit unit = deck.GetPlayer(i);
                            if (unit != null)
                            {
                                unit.InitPartySkillUpdate();
                            }
                        }
                        Character cha = CharacterContainer.Instance.GetLiveCha(GetUniqID());
                        if (cha != null)
                        {
                            cha.ResetCharAllSkill();
                            cha.OnUpdateChaStatus();
                        }
                        else
                        {
                            ResetCharPassiveSkill();
                        }
                    }
                    else
                    {
                        UI_Control.Instance.UIOn_GetSkillEf(false, m_AssetSkill[_skillIndex]._res_name, m_Data.m_skillLevelList[_skillIndex], Localization.Get("UpgradeFail", true));
                        return;
                    }
                },
                null, 1
            );

            // Saves right after the request is sent, before any response, so the saved data does
            // not yet hold the upgrade result.
            VPlayerManager.Instance.SavePrefs();
            #endregion

            return true;
        }

        /// <summary>
        /// Replaces buffStat with an empty pack. This drops accumulated passive bonuses and
        /// anything added through ApplyBuffStat.
        /// </summary>
        public void ClaerPassive()
        {
            buffStat = new CharacterBuffStatPack();    
        }

        /// <summary>
        /// Rebuilds passive bonuses from scratch. The gate is cleared first so that SetCharSkill
        /// can reach SetPassiveSkill for equipment skills. Character slots 0 to 3 whose type is
        /// "PASSIVE" and that are unlocked are created directly. Then the camp buff pack is reset
        /// and every deck unit's party skills are rebuilt, and finally the gate closes again.
        /// </summary>
        public void ResetCharPassiveSkill()
        {
            ClaerPassive();
            ApplyPassiveSkill = false;

            #region < EquipSkill >
            for (int i = 0; i < m_Equip.m_equipList.Count; ++i)
            {
                VGEquipInfo equipInfo = m_Equip.m_equipList[i];

                for (int j = 0; j < equipInfo.m_skillList.Count; ++j)
                {
                    if (equipInfo.m_skillList != null)
                    {
                        SetCharSkill(equipInfo.m_skillList[j].AssetSkill, equipInfo.m_skillList[j].Level, 0);
                    }
                }
            }           
            #endregion

            #region < CharacterSkill >
            for (int i = 0; i < 4; ++i)
            {
                T_Skill_Info asset = GetSkillAsset(i);
                if (asset == null)
                {
                    continue;
                }

                if (IsExistSkill(i) == false)
                {
                    continue;
                }

                int skillLevel = GetSkillLevel(i);
                if (string.Compare(asset._skill_type, "PASSIVE") == 0)
                {
                    SkillTriggerFactory.Instance.CreateSkill(asset, this, skillLevel);
                }
            }
            #endregion

            CharacterContainer.Instance.ResetBuffPack();
            VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
            for (int i = 0; i < deck.GetMaxSlotCount(); ++i)
            {
                VPlayerUnit unit = deck.GetPlayer(i);
                if (unit != null)
                {
                    unit.InitPartySkillUpdate();
                }
            }

            ApplyPassiveSkill = true;
        }

        /// <summary>
        /// Applies one slot's skill only when it has an asset, is not an active skill (_is_active
        /// of 0 or less) and is unlocked.
        /// </summary>
        public void SetCharSkill(int _skillIdx)
        {
            T_Skill_Info asset = GetSkillAsset(_skillIdx);
            if (asset == null)
            {
                return;
            }

            if (asset._is_active > 0)
            {
                return;
            }

            if (IsExistSkill(_skillIdx) == false)
            {
                return;
            }

            int skillLevel = GetSkillLevel(_skillIdx);

            SetCharSkill(asset, skillLevel, _skillIdx);
        }
        /// <summary>
        /// Only skills of type "PASSIVE" are applied. Every other type is ignored.
        /// </summary>
        public void SetCharSkill(T_Skill_Info info, int lv, int idx)
        {
            if (string.Compare(info._skill_type, "PASSIVE") == 0)
            {
                SetPassiveSkill(info, lv);
            }
        }
        /// <summary>
        /// Does nothing while the gate is closed, so outside ResetCharPassiveSkill passive skills
        /// are not created a second time.
        /// </summary>
        public void SetPassiveSkill(T_Skill_Info skillInfo, int lv)
        {
            if (ApplyPassiveSkill)
                return;

            SkillTriggerFactory.Instance.CreateSkill(skillInfo, this, lv);
        }
        
        public void SetHP(int _hp)
        {
            m_Data.m_hp = _hp;
        }

        public int GetHP()
        {
            return m_Data.m_hp;
        }

        /// <summary>
        /// STR before equipment and buffs: asset STR, plus the grade bonus (except for humanType
        /// 2), plus growth for each level above 1, plus allotted points, scaled by the total
        /// AllStatUpFactor percent. With asset 10, bonus 2, level 5, growth 3 and 4 allotted, that
        /// is 12 + 12 + 4 = 28, and 10 percent gives 30 after truncation.
        /// </summary>
        public int GetBasicSTR()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int charSTR = m_AssetInfo._STR;
            if (m_Data.m_humanType != 2)
            {
                charSTR += m_AssetGrade._grade_stat_bonus;
            }

            int increaseStat = 0;
            if (m_Data.m_level > 1)
            {
                increaseStat = (m_Data.m_level - 1) * m_AssetGrowing._increase_STR;
            }

            int str = charSTR + increaseStat + m_Data.m_increaseSTR;
            float upFactor = buffStat.AllStatUpFactor
                           + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUpFactor;
            str = (int)((float)str * (1 + (upFactor / 100)));
            return str;
        }

        /// <summary>
        /// Total STR adds equipment, the party skill for this job (not for the enemy camp),
        /// thirstDecStrValue, the unit's own buff STR, and the camp pack's STR and flat AllStatUp.
        /// Each float buff is truncated separately, and only the camp pack contributes a flat
        /// AllStatUp.
        /// </summary>
        public int GetSTR()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int equipValue = m_Equip.GetSTR();
            int skillValue = IsEnemyCamp ? 0 : VMPartySkill.Instance.GetStr(m_JobType);
            int upstr = GetBasicSTR()
                + equipValue
                + skillValue
                + thirstDecStrValue
                + ((int)buffStat.STR)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).STR)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUp);
            return upstr;
        }

        /// <summary>
        /// AGI counterpart of GetBasicSTR, using the asset's _AGI and the growth _increase_AGI,
        /// with the same grade and AllStatUpFactor rules.
        /// </summary>
        public int GetBasicAGI()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int charAGI = m_AssetInfo._AGI;
            if (m_Data.m_humanType != 2)
            {
                charAGI += m_AssetGrade._grade_stat_bonus;
            }

            int increaseStat = 0;
            if (m_Data.m_level > 1)
            {
                increaseStat = (m_Data.m_level - 1) * m_AssetGrowing._increase_AGI;
            }

            int agi = charAGI + increaseStat + m_Data.m_increaseAGI;
            float upFactor = buffStat.AllStatUpFactor
                           + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUpFactor;
            agi = (int)((float)agi * (1 + (upFactor / 100)));
            return agi;
        }

        /// <summary>
        /// AGI counterpart of GetSTR. DEF, accuracy, evasion and critical are all built on this
        /// total.
        /// </summary>
        public int GetAGI()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int equipValue = m_Equip.GetAGI();
            int skillValue = IsEnemyCamp ? 0 : VMPartySkill.Instance.GetAgi(m_JobType);
            int uptotalagi = GetBasicAGI()
                + equipValue
                + skillValue
                + thirstDecAgiValue
                + ((int)buffStat.AGI)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AGI)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUp);

            return uptotalagi;
        }

        /// <summary>
        /// INT counterpart of GetBasicSTR, using the asset's _INT and the growth _increase_INT.
        /// </summary>
        public int GetBasicINT()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int charINT = m_AssetInfo._INT;

            if (m_Data.m_humanType != 2)
            {
                charINT += m_AssetGrade._grade_stat_bonus;
            }

            int increaseStat = 0;
            if (m_Data.m_level > 1)
            {
                increaseStat = (m_Data.m_level - 1) * m_AssetGrowing._increase_INT;
            }

            int add_int = charINT + increaseStat + m_Data.m_increaseINT;
            float upFactor = buffStat.AllStatUpFactor
                           + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUpFactor;
            add_int = (int)((float)add_int * (1 + (upFactor / 100)));
            return add_int;
        }

        /// <summary>
        /// INT counterpart of GetSTR. Max MP and magic defence are built on this total.
        /// </summary>
        public int GetINT()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int equipValue = m_Equip.GetINT();
            int skillValue = IsEnemyCamp ? 0 : VMPartySkill.Instance.GetInt(m_JobType);

            int uptotalint = 
                GetBasicINT()
                + equipValue
                + skillValue
                + thirstDecIntValue
                + ((int)buffStat.INT)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).INT)
                + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).AllStatUp);
        
            return uptotalint;
        }

        /// <summary>
        /// Base HP comes from FORMULA.MaxHP_Unit using the job's base HP, the level and total STR.
        /// Flat element, party and buff terms are added, then the summed MAX_HP_RATE percent is
        /// applied. A formula result of 500 plus 20 and 30 in bonuses gives 550, and a 10 percent
        /// rate makes it 605.
        /// </summary>
        public int GetMaxHP()
        {
            if (IsValid() == false)
            {
                return 0;
            }
            
            int maxHP = FORMULA.MaxHP_Unit(m_AssetJob._base_HP, m_Data.m_level, GetSTR());
            //캐릭터 element별 hp파워 보너스
            maxHP += m_Element.m_Stat.maxHP;
            maxHP += (IsEnemyCamp) ? 0 : VMPartySkill.Instance.GetMaxHp();
            maxHP += (int)(buffStat.MAX_HP);
            maxHP += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).MAX_HP);
            float upFactor = buffStat.MAX_HP_RATE
                           + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).MAX_HP_RATE;
            maxHP = (int)((float)maxHP * (1 + (upFactor / 100f)));
            return maxHP;
        }

        public int GetMP()
        {
            return m_Data.m_mp;
        }

        public void SetMP(int _mp)
        {
            m_Data.m_mp = _mp;
        }

        /// <summary>
        /// Same pattern as max HP, using INT and the job's base MP. Here the summed MAX_MP_RATE is
        /// truncated to an int before use, so a 7.5 percent rate acts as 7: 200 becomes 214.
        /// </summary>
        public int GetMaxMP()
        {
            if (IsValid() == false)
            {
                return 0;
            }
            int maxMP = FORMULA.MaxMP_Unit(m_AssetJob._base_MP, m_Data.m_level, GetINT());

            maxMP += (IsEnemyCamp) ? 0 : VMPartySkill.Instance.GetMaxMp();
            maxMP += m_Element.m_Stat.maxMP;
            maxMP += (int)(buffStat.MAX_MP);
            maxMP += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).MAX_MP);
            int upFactor = (int)(buffStat.MAX_MP_RATE
                               + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).MAX_MP_RATE);

            maxMP = (int)((float)maxMP * (1 + (upFactor / 100f)));
            return maxMP;
        }

        /// <summary>
        /// Attack is the scaled base part plus flat bonuses that are not scaled. It is 0 when the
        /// unit is invalid.
        /// </summary>
        public int GetATK()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int atk = 0;

            atk += BaseATK();
            atk += BonusATK();

            return atk;
        }

        /// <summary>
        /// Equipment ATK plus STR × ATK_STR_factor (config default 1.0), then scaled by the summed
        /// Norm_ATK_Factor percent as a float. With equipment 40, STR 30 and 20 percent, 70 becomes
        /// 84.
        /// </summary>
        private int BaseATK()
        {
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("ATK_STR_factor", 1.0f));

            int atkValue = 0;
            atkValue += m_Equip.GetATK();
            atkValue += (int)(GetSTR() * factor);

            float upFactor = buffStat.Norm_ATK_Factor
                           + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Norm_ATK_Factor;
            atkValue = (int)(atkValue * (1 + upFactor / 100));

            return atkValue;
        }

        /// <summary>
        /// Flat attack from the unit's buff, the party skill for this job (own camp only), the
        /// element and the camp pack. None of it is scaled by Norm_ATK_Factor.
        /// </summary>
        private int BonusATK()
        {
            int atkValue = 0;
            atkValue += ((int)buffStat.Norm_ATK);                           // 장비 보너스
            atkValue += IsEnemyCamp ? 0 : VMPartySkill.Instance.GetATK(m_JobType);          // 파티스킬보너스
            atkValue += m_Element.m_Stat.Atk;     // 원소의 유닛 보너스스탯

            atkValue += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Norm_ATK);                           // 적캐릭터 버프카드 디버프

            return atkValue;
        }

        public int GetDefence()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int defence = 0;
            defence += BaseDEF();
            defence += BonusDEF();

            return defence;
        }

        /// <summary>
        /// Equipment DEF plus AGI × DEF_AGI_factor (config default 1.0), then scaled by the summed
        /// Norm_DEF_Factor. That factor is truncated to an int first, unlike the attack factor.
        /// </summary>
        private int BaseDEF()
        {
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("DEF_AGI_factor", 1.0f));
            int defValue = 0;
            defValue += m_Equip.GetDEF();
            defValue += (int)(GetAGI() * factor);

            int upFactor = (int)(buffStat.Norm_DEF_Factor
                               + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Norm_DEF_Factor);
            defValue = (int)(defValue * (1 + (upFactor / 100f)));

            return defValue;
        }

        /// <summary>
        /// Flat defence from the unit's buff, the party skill, the element and the camp pack, added
        /// after the scaling.
        /// </summary>
        private int BonusDEF()
        {
            int defValue = 0;
            defValue += ((int)buffStat.Norm_DEF);                           // 장비 보너스
            defValue += IsEnemyCamp ? 0 : VMPartySkill.Instance.GetDEF();          // 파티스킬보너스
            defValue += m_Element.m_Stat.Def;     // 원소의 유닛 보너스스탯

            defValue += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Norm_DEF);                           // 적캐릭터 버프카드 디버프

            return defValue;
        }

        public int GetMagicDef()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int defence = 0;
            defence += BaseMDEF();
            defence += BonusMDEF();

            return defence;
        }

        /// <summary>
        /// Magic defence has no equipment term. It is INT × MagicDEF_INT_factor (config default
        /// 0.1), truncated, then scaled by the int-truncated Skill_DEF_Factor sum. INT 55 gives 5
        /// before scaling.
        /// </summary>
        private int BaseMDEF()
        {
            int defValue = 0;
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("MagicDEF_INT_factor", 0.1f));
            defValue += (int)(GetINT() * factor);

            int upFactor = (int)(buffStat.Skill_DEF_Factor
                               + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Skill_DEF_Factor);
            defValue = (int)(defValue * (1 + (upFactor / 100f)));

            return defValue;
        }

        private int BonusMDEF()
        {
            int defValue = 0;
            defValue += (IsEnemyCamp) ? 0 : VMPartySkill.Instance.GetMagicDef();          // 파티스킬보너스
            defValue += ((int)buffStat.Skill_DEF);                                               // 장비 보너스
            defValue += m_Element.m_Stat.MD;     // 원소의 유닛 보너스스탯

            defValue += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).Skill_DEF);                           // 적캐릭터 버프카드 디버프
            return defValue;
        }

        public int GetAccuracy()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int accuracy = 0;
            accuracy += BaseACC();
            accuracy += BonusACC();

            return accuracy;
        }

        /// <summary>
        /// Here the factor percentages are added to the multiplier rather than applied to the
        /// result: AGI × (config factor + own/100 + camp/100). AGI 40 with factor 1.0 and
        /// ACC_Factor 25 gives 50.
        /// </summary>
        private int BaseACC()
        {
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("Accuracy_AGI_factor", 1.0f));
            int accValue = 0;

            factor += (buffStat.ACC_Factor / 100f) + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).ACC_Factor / 100f;
            accValue += (int)((float)GetAGI() * factor);

            return accValue;
        }

        private int BonusACC()
        {
            int accValue = 0;

            accValue += ((int)buffStat.ACC);                           // 장비 보너스
            accValue += IsEnemyCamp ? 0 : VMPartySkill.Instance.GetAcc();          // 파티스킬보너스
            accValue += m_Element.m_Stat.Acc;     // 원소의 유닛 보너스스탯

            accValue += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).ACC);                           // 적캐릭터 버프카드 디버프

            return accValue;
        }

        public int GetEvation()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int evation = 0;
            evation += BaseEvation();
            evation += BonusEvation();

            return evation;
        }

        /// <summary>
        /// AGI × Evasion_AGI_factor (config default 0.1), truncated, then scaled by the
        /// int-truncated EVA_Factor sum. AGI 47 gives 4, and 50 percent turns that into 6.
        /// </summary>
        private int BaseEvation()
        {
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("Evasion_AGI_factor", 0.1f));
            int eva = 0;

            eva += (int)((float)GetAGI() * factor);
            int upFactor = (int)(buffStat.EVA_Factor
                               + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).EVA_Factor);
            eva = (int)(eva * (1 + (upFactor / 100f)));

            return eva;
        }

        /// <summary>
        /// Flat evasion from the unit's buff, the party skill, the element and the camp pack.
        /// </summary>
        private int BonusEvation()
        {
            int eva = 0;
            eva += ((int)buffStat.EVA);                                // 장비 보너스
            eva += IsEnemyCamp ? 0 : VMPartySkill.Instance.GetEva();               // 파티스킬보너스
            eva += m_Element.m_Stat.Eva;                 // 원소의 유닛 보너스스탯

            eva += ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).EVA);

            return eva;
        }

        public int GetCritical()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int total = 0;
            total += BaseCritical();
            total += BonusCritical();

            return total;
        }

        /// <summary>
        /// Same shape as evasion: AGI × Critical_AGI_factor (config default 0.1), truncated, then
        /// scaled by the int-truncated CRI_Factor sum.
        /// </summary>
        private int BaseCritical()
        {
            float factor = ObjectExtend.ToFloat(VGConfig.Instance.Get("Critical_AGI_factor", 0.1f));
            int total = 0;
            total += (int)((float)GetAGI() * factor);
            int upFactor = (int)(buffStat.CRI_Factor + CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).CRI_Factor);
            total = (int)(total * (1 + (upFactor / 100f)));
            return total;
        }

        private int BonusCritical()
        {
            int total = (int)buffStat.CRI;  // 장비 보너스
            total += IsEnemyCamp ? 0 : VMPartySkill.Instance.GetCri();  // 파티스킬보너스
            total += m_Element.m_Stat.Cri;               // 원소의 유닛 보너스스탯
            total += (int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).CRI;


            return total;
        }

        /// <summary>
        /// The job's base critical damage plus the flat CRI_DMG from the unit's buff and the camp
        /// pack. No percentage, party or element term applies.
        /// </summary>
        public int GetCriticalDamage()
        {
            if (IsValid() == false)
            {
                return 0;
            }

            int criticalDamage = m_AssetJob._critical_damage + ((int)buffStat.CRI_DMG) + (int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).CRI_DMG;
            
            return criticalDamage;
        }

        #region <ExtraEffect>
        /// <summary>
        /// These regeneration values skip the IsValid check and just add the unit's own buff and
        /// the camp pack, each truncated to an int.
        /// </summary>
        public int GetEndBattleHP()
        {
            int result = 0;

            result += ((int)buffStat.EndRegenHp) + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).EndRegenHp);

            return result;
        }

        public int GetEndBattleMP()
        {
            int result = 0;
            result += ((int)buffStat.EndRegenMp) + ((int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).EndRegenMp);

            return result;
        }

        public int GetKillRegenHp()
        {
            int result = 0;
            result += ((int)buffStat.KillRegenHp + (int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).KillRegenHp);

            return result;
        }

        public int GetKillRegenMp()
        {
            int result = 0;
            result += ((int)buffStat.KillRegenMp + (int)CharacterContainer.Instance.GetCharacterBuffStatPackByCamp(this).KillRegenMp);

            return result;
        }
        #endregion

        /// <summary>
        /// Creates a list of four level-1 entries when the data has none, which changes m_Data. An
        /// index past the end of the list returns 0, which IsExistSkill-style checks treat like a
        /// missing slot.
        /// </summary>
        public int GetSkillLevel(int _index)
        {
            if (m_Data.m_skillLevelList == null)
            {
                m_Data.m_skillLevelList = new List<int>() { 1, 1, 1, 1 };
            }

            if (m_Data.m_skillLevelList.Count > _index)
            {
                return m_Data.m_skillLevelList[_index];
            }

            return 0;
        }

        /// <summary>
        /// MP cost is base plus factor for each level above 1, with the level floored so level 0
        /// costs the base. Base 20, factor 5, level 3 gives 30. The overload below applies no
        /// floor, so level 0 there gives base minus factor.
        /// </summary>
        public int GetSkillNeedMP(int _index)
        {
            return m_AssetSkill[_index]._need_MP_base + m_AssetSkill[_index]._need_MP_factor * Mathf.Max(0, GetSkillLevel(_index) - 1);
        }

        public int GetSkillNeedMP(T_Skill_Info _skillInfo, int _skillLevel)
        {
            return _skillInfo._need_MP_base + _skillInfo._need_MP_factor * (_skillLevel - 1);
        }

        /// <summary>
        /// Returns the first slot whose asset is active, or -1. It does not check whether the slot
        /// is unlocked.
        /// </summary>
        public int GetActiveSkillIndex()
        {
            if (m_AssetSkill == null)
            {
                return -1;
            }

            for (int i = 0; i < 4; ++i)
            {
                if (m_AssetSkill[i] == null)
                {
                    continue;
                }

                if (m_AssetSkill[i]._is_active > 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A slot exists when its index is in range, its ID is non-zero, and it is unlocked. For
        /// humanType 2 the unit's level must reach the slot's open level; for other types the grade
        /// must reach the slot's open grade. m_SkillIdList must already be built by InitSkillAsset.
        /// </summary>
        public bool IsExistSkill(int _index)
        {
            if (_index < 0 || _index >= m_SkillIdList.Count)
            {
                return false;
            }

            if (m_SkillIdList[_index] == 0)
            {
                return false;
            }

            if (m_Data.m_humanType == 2)
            {
                if (VPlayerManager.Instance.GetSkillOpenLevel(_index) > m_Data.m_level)
                {
                    return false;
                }
            }
            else
            {
                if (VPlayerManager.Instance.GetSkillOpenGrade(_index) > m_Data.m_grade)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both branches check bounds against the four slots and return the slot asset, which may
        /// be null; only the humanType 2 branch also logs. Unlock state is not checked.
        /// </summary>
        public T_Skill_Info GetSkillAsset(int _index)
        {
            if (m_Data.m_humanType == 2)
            {
                Debug.Log("Vamp human's get Asset");
                if (_index < 0 || _index >= 4) return null;
                return m_AssetSkill[_index];
            }
            else
            {
                if (_index < 0 || _index >= 4) return null;
                return m_AssetSkill[_index];
            }
        }

        /// <summary>
        /// Linear search of the resolved slots by skill ID. It returns null when no slot holds that
        /// ID.
        /// </summary>
        public T_Skill_Info GetSkillAssetByID(int _id)
        {
            for (int i = 0; i < m_AssetSkill.Length; ++i)
            {
                if (m_AssetSkill[i] != null && m_AssetSkill[i].ID == _id)
                {
                    return m_AssetSkill[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the slot's current level and truncates the float result computed below.
        /// </summary>
        public int GetSkillATK(int _index, int _factor)
        {
            int level = GetSkillLevel(_index);
            return GetSkillATK(_index, _factor, level);
        }

        public int GetSkillATK(int _index, int _factor, int _level)
        {
            return (int)GetSkillATK_Float(_index, _factor, _level);     
        }

        public float GetSkillATK_Float(int _index, int _factor)
        {
            int level = GetSkillLevel(_index);
            return GetSkillATK_Float(_index, _factor, level);
        }

        /// <summary>
        /// Returns 0 for an invalid unit or an empty slot. Otherwise VSkillManager computes the
        /// value from this unit, the slot asset, the level and the factor.
        /// </summary>
        public float GetSkillATK_Float(int _index, int _factor, int _level)
        {
            if (IsValid() == false)
            {
                return 0.0f;
            }

            T_Skill_Info asset = GetSkillAsset(_index);
            if (asset == null)
            {
                return 0.0f;
            }

            float retFloat = VSkillManager.Instance.SkillFactorValueFloat(this, asset, _level, _factor);
            return retFloat;
        }

        /// <summary>
        /// An empty slot gives damage type 0. Otherwise the type is read from the skill asset.
        /// </summary>
        public int GetSkillDamageType(int _skillIndex)
        {
            int damageType = 0;

            T_Skill_Info skillAsset = GetSkillAsset(_skillIndex);
            if (skillAsset == null)
            {
                return damageType;
            }

            return VSkillManager.GetSkillDamageType(skillAsset);
        }

        /// <summary>
        /// Applies level, experience and points sent from elsewhere. The experience bar is
        /// refreshed only when experience went up, with the fill ratio before and after and the
        /// number of levels gained, which may be 0.
        /// </summary>
        public void SetExpStat(int _level, int _exp, int _skillPoint, int _increasePoint)
        {
            float beforeRatio = GetExpRatio();

            int upLevel = _level - m_Data.m_level;
            int upExp = _exp - m_Data.m_exp;

            m_Data.m_level = _level;
            m_Data.m_exp = _exp;
            m_Data.m_skillPoint = _skillPoint;
            m_Data.m_increasePoint = _increasePoint;

            float afterRatio = GetExpRatio();

            if (upExp > 0)
            {
                UIRefreshManager.Instance.RefreshExp(m_Data.m_uniqID, beforeRatio, afterRatio, upLevel);
            }
        }

        /// <summary>
        /// Experience threshold for a level from the exp table. Types below 1 use _need_exp and the
        /// others use _need_exp_main. A missing row gives 0.
        /// </summary>
        public int GetNeedExp(int _level)
        {
            T_Character_Exp_Table nextExpAsset = AssetManager.Instance.character_Exp.FindIndex(_level);
            if (nextExpAsset == null)
            {
                return 0;
            }

            if (m_Data.m_humanType < 1)
            {
                return nextExpAsset._need_exp;
            }

            return nextExpAsset._need_exp_main;
        }

        /// <summary>
        /// Fill ratio between the thresholds of the current and the next level. With 100 for level
        /// 5, 200 for level 6 and 150 experience, the ratio is 0.5. Equal thresholds, such as two
        /// missing rows, divide by zero, which in float gives NaN or infinity rather than an
        /// exception.
        /// </summary>
        public float GetExpRatio()
        {
            int curExp = m_Data.m_exp;
            int bgnExp = GetNeedExp(m_Data.m_level);
            int endExp = GetNeedExp(m_Data.m_level + 1);
            return (float)(curExp - bgnExp) / (float)(endExp - bgnExp);
        }

        /// <summary>
        /// Refuses once the level cap is reached. Otherwise the experience must meet the next
        /// level's threshold.
        /// </summary>
        public bool IsPossibleLevelup(int _userLevel, int _maxLevel, int _userExp)
        {
            if (_userLevel >= _maxLevel)
            {
                return false;
            }

            int needLvExp = GetNeedExp(_userLevel + 1);
            if (_userExp >= needLvExp)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// humanType 1 never levels up here. The return value is the number of levels gained, since
        /// SetLevelUp chains. At level 5 with cap 10 and enough experience for level 7, it returns
        /// 2.
        /// </summary>
        public int CheckLevelUp()
        {
            if (m_Data.m_humanType == 1)
            {
                return 0;
            }

            int preLevel = m_Data.m_level;

            if (IsPossibleLevelup(preLevel, m_Data.m_maxLevel, m_Data.m_exp) == false)
            {
                return 0;
            }

            int beforeLevel = preLevel;

            SetLevelUp(preLevel + 1);

            int postLevel = m_Data.m_level;

            int upLevel = postLevel - beforeLevel;

            return upLevel;
        }

        /// <summary>
        /// Sets the level and raises experience to that level's threshold if it falls short, so a
        /// forced level-up still leaves consistent experience. It grants the reward, then recurses
        /// while the next threshold is met and the cap is not reached, giving one reward per level.
        /// </summary>
        public void SetLevelUp(int _level)
        {
            m_Data.m_level = _level;

            int needExp = GetNeedExp(_level);

            if (m_Data.m_exp < needExp)
            {
                m_Data.m_exp = needExp;
            }
            
            UnityEngine.Debug.Log(string.Format("SetLevelUp. assetID:{0}, userLevel:{1}, userExp:{2}", m_Data.m_assetID, m_Data.m_level, m_Data.m_exp));

            OnLevelupReward(_level);

            if (IsPossibleLevelup(m_Data.m_level, m_Data.m_maxLevel, m_Data.m_exp))
            {
                int nextLevel = m_Data.m_level + 1;
                SetLevelUp(nextLevel);
            }
        }

        /// <summary>
        /// Each level gained adds the growth policy's _increase_bonus stat points and one skill
        /// point, whatever the level.
        /// </summary>
        public void OnLevelupReward(int _level)
        {
            m_Data.m_increasePoint += m_AssetGrowing._increase_bonus;
            m_Data.m_skillPoint += 1;
        }

        /// <summary>
        /// Only humanType 1 or higher gets HP and MP refilled to their maximums. The cooldown is
        /// cleared for every type.
        /// </summary>
        public void SetRecovery()
        {
            if (m_Data.m_humanType >= 1)
            {
                m_Data.m_hp = GetMaxHP();
                m_Data.m_mp = GetMaxMP();
            }

            m_Data.m_cooltime = 0;
        }

        /// <summary>
        /// Raises only the level cap. It saves prefs when asked and always returns true.
        /// </summary>
        public bool SoulUpgrade(int _maxLevel, bool _save = true)
        {
            m_Data.m_maxLevel = _maxLevel;

            if (_save == true)
            {
                VPlayerManager.Instance.SavePrefs();
            }

            return true;
        }

        /// <summary>
        /// Sets grade and cap together and looks up the grade row again, so the grade bonus in the
        /// basic stats follows the new grade.
        /// </summary>
        public bool SoulAwaken(int _grade, int _maxLevel, bool _save)
        {
            m_Data.m_grade = _grade;
            m_Data.m_maxLevel = _maxLevel;

            m_AssetGrade = AssetManager.Instance.character_Grade.FindIndex(_grade);

            if (_save == true)
            {
                VPlayerManager.Instance.SavePrefs();
            }

            return true;
        }

        /// <summary>
        /// Does nothing while the local data has no map name. Otherwise it writes the unit ID into
        /// the local record before storing the position, and optionally saves the local data.
        /// </summary>
        public void SetPosition(IntVector2 _pos, bool _isSave)
        {
            if (string.IsNullOrEmpty(m_Local.m_mapName))
            {
                return;
            }
            
            m_Local.m_uniqID = m_Data.m_uniqID;
            m_Local.SetPosition(_pos);

            if (_isSave == true)
            {
                VPlayerManager.Instance.SaveLocal();
            }
        }

        /// <summary>
        /// Same rule as SetPosition, but it reports false when there is no map name.
        /// </summary>
        public bool SetOrder(int _order, bool _isSave)
        {
            if (string.IsNullOrEmpty(m_Local.m_mapName))
            {
                return false;
            }
              
            m_Local.m_uniqID = m_Data.m_uniqID;
            m_Local.SetOrder(_order);

            if (_isSave == true)
            {
                VPlayerManager.Instance.SaveLocal();
            }

            return true;
        }

        #region <Temp>
        /// <summary>
        /// The cached m_Dialogue is not cleared here, so a dialogue that GetDialogueInfo has
        /// already parsed keeps being returned.
        /// </summary>
        public void SetTempData(int _tempType, string _tempBuffer)
        {
            m_Data.m_tempType = _tempType;
            m_Data.m_tempBuffer = _tempBuffer;
        }

        /// <summary>
        /// Only temp type 1 with a non-empty buffer has a dialogue. The JSON is parsed once, and
        /// the parsed result is cached in m_Dialogue.
        /// </summary>
        public VUnitTemp_Dialogue GetDialogueInfo()
        {
            if (m_Data.m_tempType != 1)
            {
                return null;
            }

            if (string.IsNullOrEmpty(m_Data.m_tempBuffer))
            {
                return null;
            }

            if (m_Dialogue == null)
            {
                m_Dialogue = MathUtils.ParseJson<VUnitTemp_Dialogue>(m_Data.m_tempBuffer);
            }

            return m_Dialogue;
        }
        #endregion

        #region <BergeOnly>
        /// <summary>
        /// Starts from the asset's _init_cost. For inventory type 11, the sale percentage of the
        /// mart item at _slotIndex is taken off before clipping. A cost of 2000 at 50 percent
        /// becomes 1000. Every other inventory type pays the base cost.
        /// </summary>
        public int GetScoutCost(int _slotIndex)
        {
            int cost = m_AssetInfo._init_cost;

            int resultCost = cost;
            switch (m_Data.m_invenType)
            {
                case 11:
                    VMart_Slot1 mart = VFieldManager.Instance.GetMartSlot1();
                    int salePct = mart.m_itemList[_slotIndex].m_Data.m_salePct;
                    float tempCost = (float)(cost * (1f - (salePct * 0.01f)));
                    resultCost = VDataUtil.RtnClipNumber((int)tempCost, 100);//물품타입에 맞게 100단위로 처리
                    break;
            }
            
            return resultCost;
        }
        #endregion

        /// <summary>
        /// Adds the pack onto the unit's buff stats. The next ResetCharPassiveSkill discards it,
        /// because that starts from an empty pack.
        /// </summary>
        public void ApplyBuffStat(CharacterBuffStatPack pack)
        {
            buffStat += pack;
        }

        #region <CoolTime>
        /// <summary>
        /// Both cooldown accessors tolerate missing data: the getter returns 0 and the setter does
        /// nothing.
        /// </summary>
        public int GetSkillCoolTime()
        {
            if (m_Data != null)
            {
                return m_Data.m_cooltime;
            }

            return 0;
        }

        public void SetSkillCoolTime(int _coolTime)
        {
            if (m_Data != null)
            {
                m_Data.m_cooltime = _coolTime;
            }
        }
        #endregion

        /// <summary>
        /// Always returns 0 for this unit type.
        /// </summary>
        public int MoveType()
        {
            return 0;
        }

        /// <summary>
        /// Takes the new humanType from the bite result, then runs SetRecovery. If the new type is
        /// 1 or higher, HP and MP are refilled.
        /// </summary>
        public void OnBiteHuman(VPacketResult_Bite biteInfo)
        {
            m_Data.m_humanType = biteInfo.humanType;
            SetRecovery();
        }

        /// <summary>
        /// A dead-type unit (humanType -1) is always set to 0 HP. Any other unit adds the truncated
        /// amount and is clamped to 0..max HP: 80 + 35.7 with max 100 gives 100. The UI refreshes
        /// only for the own camp, and saving sends the "Hp" field.
        /// </summary>
        public void ChangeHp(float _amount, bool _isSave = false)
        {
            int resultHp = GetHP();

            if (m_Data.m_humanType != -1)
            {
                resultHp += (int)_amount;
                resultHp = Mathf.Clamp(resultHp, 0, GetMaxHP());
            }
            else
            {
                resultHp = 0;
            }
                       
            SetHP(resultHp);

            if (IsEnemyCamp == false)
            {
                UIRefreshManager.Instance.RefreshHP(GetUniqID());
            }

            if (_isSave)
            {
                long uniqID = GetUniqID();
                VPlayerManager.Instance.NetSaveUnit(uniqID, 1, new string[] { "Hp" });
            }
        }

        /// <summary>
        /// Same as ChangeHp but without the dead-type rule. The result is clamped to 0..max MP, and
        /// saving sends the "Mp" field.
        /// </summary>
        public void ChangeMp(float _amount, bool _isSave = false)
        {
            int resultMp = GetMP();
            resultMp += (int)_amount;
            resultMp = Mathf.Clamp(resultMp, 0, GetMaxMP());
            SetMP(resultMp);

            if (IsEnemyCamp == false)
            {
                UIRefreshManager.Instance.RefreshMP(GetUniqID());
            }

            if (_isSave)
            {
                long uniqID = GetUniqID();
                VPlayerManager.Instance.NetSaveUnit(uniqID, 2, new string[] { "Mp" });
            }
        }

        /// <summary>
        /// Always returns unit type 1.
        /// </summary>
        public int GetUnitType()
        {
            return 1;
        }

        public int GetLevel()
        {
            return m_Data.m_level;
        }

        public int GetMaxLevel()
        {
            return m_Data.m_maxLevel;
        }

        public int GetGrade()
        {
            return m_Data.m_grade;
        }

        public string GetLevelString()
        {
            return "LV. " + GetLevel();
        }
        
        /// <summary>
        /// Localization key built from the job ID, for example job 3 gives "3_name".
        /// </summary>
        public string GetJobKeyString()
        {
            return m_AssetJob.ID + "_name";
        }

        /// <summary>
        /// With a skin enabled for this character, the skin's nickname key is used. Otherwise the
        /// key is "&lt;asset ID&gt;_nick".
        /// </summary>
        public string GetNickKeyString()
        {
            if (VMSkin.Instance.IsEnableSkin(m_AssetInfo.ID))
            {
                return VMSkin.Instance.GetUsedNickname(m_AssetInfo._strID);
            }

            return m_AssetInfo.ID + "_nick";
        }

        /// <summary>
        /// humanType 2 shows the user's nickname instead of the localized character name.
        /// </summary>
        public string GetChaNameString()
        {
            if (m_Data.m_humanType == 2)
            {
                return VUserManager.Instance.GetNickName();
            }

            return Localization.Get(m_AssetInfo.ID + "_name", true);
        }

        /// <summary>
        /// Guarantees at least two option entries by padding with zeros, so [5] becomes [5, 0].
        /// Longer lists are left unchanged.
        /// </summary>
        public void RefreshOptionList()
        {
            if (m_Data.m_OptionList == null)
            {
                // 예외처리(v.1.10.0 업데이트이전사용자)
                m_Data.m_OptionList = new List<int>();
            }

            if (m_Data.m_OptionList.Count < 2)
            {
                int addCount = 2 - m_Data.m_OptionList.Count;
                for (int i = 0; i < addCount; i++)
                {
                    m_Data.m_OptionList.Add(0);
                }
            }
        }

        /// <summary>
        /// The lock type is stored in option entry 0. The list is padded first so the index always
        /// exists.
        /// </summary>
        public int GetLockType()
        {
            RefreshOptionList();
            return m_Data.m_OptionList[0];
        }

        /// <summary>
        /// Writes entry 0 and, when asked, saves only the "OptionList" field to the server.
        /// </summary>
        public void SetLockType(int _value, bool saveData)
        {
            RefreshOptionList();
            m_Data.m_OptionList[0] = _value;

            if (saveData == true)
            {
                VPlayerManager.Instance.NetSaveUnit(GetUniqID(), 4, new string[] { "OptionList" });
            }
        }

        /// <summary>
        /// Only items whose effect type is "GAIN_FRIENDSHIP" give points. The base is the item's
        /// effect value, doubled when the target matches: "SEX_W" matches gender 1, "SEX_M" matches
        /// gender 0, and "JOB_&lt;n&gt;" matches the character asset's job ID, not the current job
        /// row. "ALL" is never doubled.
        /// </summary>
        public int GetFriendshipItemPoint(T_Item_Info _targetItem)
        {
            if (_targetItem == null)
            {
                return 0;
            }
            if (_targetItem._effect_type != "GAIN_FRIENDSHIP")
            {
                return 0;
            }

            // 공통적용
            int result = _targetItem._effect_value;

            switch (_targetItem._effect_strID)
            {
                case "ALL":
                    {
                        break;
                    }
                case "SEX_W":
                    {
                        // 여자
                        if (m_AssetInfo != null && GetGender(m_AssetInfo.ID, false) == 1)
                        {
                            result = _targetItem._effect_value * 2;
                        }
                    }
                    break;
                case "SEX_M":
                    {
                        // 남자
                        if (m_AssetInfo != null && GetGender(m_AssetInfo.ID, false) == 0)
                        {
                            result = _targetItem._effect_value * 2;
                        }
                    }
                    break;
                default:
                    {
                        // A target string that is none of the named ones and has no "JOB_" is
                        // logged as an error, and the base value is kept.
                        if (_targetItem._effect_strID.IndexOf("JOB_") == -1)
                        {
                            Debug.LogErrorFormat("FriendshipItem Error! assetID={0}, _effect_strID={1}, _effect_value={2}"
                                , _targetItem.ID, _targetItem._effect_strID, _targetItem._effect_value);
                        }
                        else
                        {
                            // Drops the first four characters, so "JOB_12" gives job ID 12.
                            string jobIDString = _targetItem._effect_strID.Substring(4);
                            int jobID = ObjectExtend.ToInt(jobIDString);
                            if (m_AssetInfo._job_ID == jobID)
                            {
                                result = _targetItem._effect_value * 2;
                            }
                        }
                    }
                    break;
            }

            return result;
        }
        
        /// <summary>
        /// Returns 0 instead of throwing when no character asset is set.
        /// </summary>
        public int GetAssetID()
        {
            if (m_AssetInfo != null)
            {
                return m_AssetInfo.ID;
            }

            return 0;
        }

        /// <summary>
        /// Returns an empty string when no character asset is set.
        /// </summary>
        public string GetStrID()
        {
            if (m_AssetInfo != null)
            {
                return m_AssetInfo._strID;
            }

            return string.Empty;
        }

        /// <summary>
        /// The own camp takes the resource of its skin from VMSkin and the enemy camp takes it from
        /// VPvPManager. With no skin resource, it falls back to the asset's _res_name.
        /// </summary>
        public string GetResName()
        {
            string resName = string.Empty;
            if (IsEnemyCamp == false)
            {
                if (VMSkin.Instance.IsEnableSkin(m_AssetInfo.ID))
                {
                    resName = VMSkin.Instance.GetUsedSkinRes(m_AssetInfo._strID);
                }
            }
            else
            {
                if (VPvPManager.Instance.IsEnableSkin(m_AssetInfo.ID))
                {
                    resName = VPvPManager.Instance.GetSkinRes(m_AssetInfo.ID);
                }
            }

            if (resName == string.Empty && m_AssetInfo != null)
            {
                resName = m_AssetInfo._res_name;
            }

            return resName;
        }

        /// <summary>
        /// The same camp split as GetResName, applied to a skill slot. Without a skin resource it
        /// falls back to the slot asset's _res_name, so that slot must have an asset.
        /// </summary>
        public string GetSkillResName(int _idx)
        {
            string resName = string.Empty;
            if (IsEnemyCamp == true)
            {
                if (VPvPManager.Instance.IsEnableSkin(m_AssetInfo.ID))
                {
                    resName = VPvPManager.Instance.GetSkinSkillRes(this, _idx);
                }
            }
            else
            {
                if (VMSkin.Instance.IsEnableSkin(m_AssetInfo.ID))
                {
                    resName = VMSkin.Instance.GetSkinSkillRes(this, _idx);
                }
            }

            if (resName == string.Empty)
            {
                return GetSkillAsset(_idx)._res_name;
            }

            return resName;
        }

        /// <summary>
        /// Static form for a bare asset ID. The asset must exist, since its row is dereferenced for
        /// the skin check and the fallback.
        /// </summary>
        public static string GetChaResName(int aID, bool isEnemyCamp = false)
        {
            T_Character_Info info = AssetManager.Instance.character_Info.FindID(aID);
            if (isEnemyCamp == false)
            {
                if (VMSkin.Instance.IsEnableSkin(info._strID))
                {
                    return VMSkin.Instance.GetUsedSkinRes(info._strID);
                }
            }
            else
            {
                if (VPvPManager.Instance.IsEnableSkin(aID))
                {
                    return VPvPManager.Instance.GetSkinRes(aID);
                }
            }
            return info._res_name;
        }

        /// <summary>
        /// Gender uses the same skin order: the skin's gender when one is enabled for the camp,
        /// otherwise the asset's _gender.
        /// </summary>
        public static int GetGender(int aID, bool isEnemyCamp)
        {
            T_Character_Info info = AssetManager.Instance.character_Info.FindID(aID);
            if (isEnemyCamp == false)
            {
                if (VMSkin.Instance.IsEnableSkin(info._strID))
                {
                    return VMSkin.Instance.GetSkinGenter(info._strID);
                }
            }
            else
            {
                if (VPvPManager.Instance.IsEnableSkin(aID))
                {
                    return VPvPManager.Instance.GetSkinGender(aID);
                }
            }
            return info._gender;
        }

        /// <summary>
        /// Voice type uses the same skin order, falling back to the asset's _voice_type.
        /// </summary>
        public static int GetVoiceType(int aID, bool isEnemyCamp)
        {
            T_Character_Info info = AssetManager.Instance.character_Info.FindID(aID);
            if (isEnemyCamp == false)
            {
                if (VMSkin.Instance.IsEnableSkin(info._strID))
                {
                    return VMSkin.Instance.GetVoiceType(info._strID);
                }
            }
            else
            {
                if (VPvPManager.Instance.IsEnableSkin(aID))
                {
                    return VPvPManager.Instance.GetVoiceType(aID);
                }
            }
            return info._voice_type;
        }
        #endregion

        #endregion <Public Method>
    }
}
