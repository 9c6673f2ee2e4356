/*
 * Holds one PvP opponent: its ID, name, map, defending units, per-unit skill ID lists, equipment,
 * and stat buffs at party, slot, class and job scope. Instances come only from the two NewPvPInfo
 * factories, which also create the collections that the constructor leaves null. The Apply methods
 * add buffs into the stored packs, and GetPack sums every pack that reaches one defender into a
 * new pack. The order of defenceCharData sets each unit's slot index, so it should be filled
 * before slot buffs are applied or packs are read.
 */
using GameAsset;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VGameData
{
    public class VGPvPInfo
    {
        /// <summary>
        /// When a factory receives zero, this is replaced with a newly generated unique ID.
        /// </summary>
        public long uID;
        public string nickName;
        public int rp;
        public int lv;
        /// <summary>
        /// List position is the slot index shared with individualPack and GetPack.
        /// </summary>
        public List<VDataPlayerUnit> defenceCharData;
        public List<int> jobIDList = new List<int>();
        /// <summary>
        /// Buffs here reach every defender through GetPack.
        /// </summary>
        private CharacterBuffStatPack partyPack;
        /// <summary>
        /// One int-keyed dictionary for both kinds of buff: GetPack reads keys 2, 3 and 4 as the
        /// MELEE, RANGE and MAGIC class packs, and the unit's job ID as its job pack.
        /// </summary>
        private Dictionary<int, CharacterBuffStatPack> rangedStatPack;
        /// <summary>
        /// Four slots, each null until the first buff for that slot creates it.
        /// </summary>
        private CharacterBuffStatPack[] individualPack;

        public int mapIndex;
        public string mapName;
        public List<IntVector2> pos;

        /// <summary>
        /// At most one entry per unit uID, because TryAddSkillID refuses repeats.
        /// </summary>
        private List<skillIDs> skillID;
        private List<VDataEquipInfo> equipInfos;

        public int PvPSkillID;
        public int PvPSkillLv;

        /// <summary>
        /// Assigns only the defender list and party pack, so the other collections come from the
        /// factories.
        /// </summary>
        private VGPvPInfo()
        {
            defenceCharData = new List<VDataPlayerUnit>();
            partyPack = new CharacterBuffStatPack();
        }

        /// <summary>
        /// Builds a random opponent. Random.Range with ints excludes the upper bound, so the name
        /// length is 3 to 7 and the map index is 1 to 5, e.g. index 3 gives "pvp3".
        /// </summary>
        public static VGPvPInfo NewPvPInfo(long _uID)
        {
            VGPvPInfo info = new VGPvPInfo();

            info.uID = _uID;
            if (_uID == 0)
            {
                info.uID = VGenerateID.NewUniqID(eUniqIDType.None);
            }
            info.nickName = GameManager.Instance.GenerateName(Random.Range(3, 8));

            info.mapIndex = Random.Range(1, 6);
            info.mapName = "pvp" + info.mapIndex.ToString();
            info.defenceCharData = new List<VDataPlayerUnit>();
            info.jobIDList = new List<int>();
            info.skillID = new List<skillIDs>();
            info.equipInfos = new List<VDataEquipInfo>();

            info.partyPack = new CharacterBuffStatPack();
            info.rangedStatPack = new Dictionary<int, CharacterBuffStatPack>();
            info.individualPack = new CharacterBuffStatPack[4];

            return info;
        }

        /// <summary>
        /// Builds a named opponent without choosing a map, so mapIndex stays 0 and mapName stays
        /// null unless they are set afterwards.
        /// </summary>
        public static VGPvPInfo NewPvPInfo(long _uID, string _nickName)
        {
            VGPvPInfo info = new VGPvPInfo();

            info.uID = _uID;
            if (_uID == 0)
            {
                // Zero counts as an invalid ID here, but a fresh ID is still assigned so the
                // object stays usable.
                Debug.LogError("PvP opponent info is valid error");
                info.uID = VGenerateID.NewUniqID(eUniqIDType.None);
            }
            info.nickName = _nickName;
            info.defenceCharData = new List<VDataPlayerUnit>();
            info.jobIDList = new List<int>();
            info.skillID = new List<skillIDs>();
            info.equipInfos = new List<VDataEquipInfo>();

            info.partyPack = new CharacterBuffStatPack();
            info.rangedStatPack = new Dictionary<int, CharacterBuffStatPack>();
            info.individualPack = new CharacterBuffStatPack[4];

            return info;
        }

        public string GetPvpMapName()
        {
            return mapName;
        }

        public int GetPvpMapIndex()
        {
            return mapIndex;
        }

        /// <summary>
        /// Equipment, buff packs, nickname and mapIndex are kept.
        /// </summary>
        public void ClearData()
        {
            uID = 0;
            defenceCharData.Clear();
            skillID.Clear();
            mapName = string.Empty;
        }

        /// <summary>
        /// Scans by uID, and the first list stored for a uID wins. ToArray copies the list, so
        /// later changes to idList are not seen here.
        /// </summary>
        public bool TryAddSkillID(long uID, List<int> idList)
        {
            for (int i = 0; i < skillID.Count; i++)
            {
                if (skillID[i].uID == uID)
                {
                    return false;
                }
            }
            skillIDs temp = new skillIDs();
            temp.uID = uID;
            temp.ids = idList.ToArray();
            skillID.Add(temp);
            return true;
        }

        /// <summary>
        /// An unknown uID gives four zeros, [0,0,0,0]. A known one gives a new list copied from the
        /// stored array.
        /// </summary>
        public List<int> GetSkillID(long _uID)
        {
            skillIDs temp = skillID.Find(m => m.uID == _uID);
            if (temp == null)
            {
                List<int> emptyList = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    emptyList.Add(0);
                }
                return emptyList;
            }
            return temp.ids.ToList<int>();
        }

        /// <summary>
        /// The owner comes from the packet's UnitSerial, which is what GetEquipList matches on. The
        /// uID argument is not read, entries are not deduplicated, and the result is always true.
        /// </summary>
        public bool TryAddEquipinfo(long uID, VPacketPvpEquipData equipInfo)
        {
            VDataEquipInfo info = new VDataEquipInfo();
            info.m_uniqID = equipInfo.ItemSerial;
            // Every PvP item gets inventory type 100.
            info.m_invenType = 100;
            info.m_count = equipInfo.Count;
            info.m_ownerID = equipInfo.UnitSerial;
            info.m_assetID = equipInfo.AssetID;
            info.m_ATK = equipInfo.ATK;
            info.m_DEF = equipInfo.DEF;
            info.m_STR = equipInfo.STR;
            info.m_AGI = equipInfo.AGI;
            info.m_INT = equipInfo.INT;
            info.m_skill_ID1 = equipInfo.Skill_ID1;
            info.m_skill_ID2 = equipInfo.Skill_ID2;
            info.m_skill_ID3 = equipInfo.Skill_ID3;
            equipInfos.Add(info);
            return true;
        }

        public List<VDataEquipInfo> GetEquipList(long _uID)
        {
            // FindAll returns a new list, which is empty when the unit owns nothing.
            return equipInfos.FindAll(m => m.m_ownerID == _uID);
        }

        /// <summary>
        /// Adds the party pack, the slot's pack, the class pack and the job pack into a new pack.
        /// For example, a RANGE defender in slot 1 whose job ID is 12 gets partyPack +
        /// individualPack[1] + rangedStatPack[3] + rangedStatPack[12]. An index past the defenders
        /// logs an error and returns an empty pack.
        /// </summary>
        public CharacterBuffStatPack GetPack(int _index)
        {
            CharacterBuffStatPack totalPack = new CharacterBuffStatPack();
            if (_index >= defenceCharData.Count)
            {
                Debug.LogError("Get PvP Character BuffStat pack/ Out of index");
                return totalPack;
            }
            totalPack += partyPack;
            if (_index < individualPack.Length)
            {
                totalPack += individualPack[_index];
            }
            // Resolves the unit's asset ID to its job ID, and then to that job's type string.
            T_Character_Info charInfoData = HFramework.Singleton<AssetManager>.Instance.character_Info.FindID(defenceCharData[_index].m_assetID);
            T_Character_Job_Info jobInfo = HFramework.Singleton<AssetManager>.Instance.character_Job.FindID(charInfoData._job_ID);
            CharacterBuffStatPack pack = null;
            // A job type other than these three adds no class pack.
            switch (jobInfo._job_type)
            {
                case "MELEE":
                    if (rangedStatPack.TryGetValue(2, out pack))
                    {
                        totalPack += pack;
                    }
                    break;
                case "RANGE":
                    if (rangedStatPack.TryGetValue(3, out pack))
                    {
                        totalPack += pack;
                    }
                    break;
                case "MAGIC":
                    if (rangedStatPack.TryGetValue(4, out pack))
                    {
                        totalPack += pack;
                    }
                    break;
            }
            // The job pack is added as well as any class pack.
            if (rangedStatPack.TryGetValue(jobInfo.ID, out pack))
            {
                totalPack += pack;
            }
            return totalPack;
        }
        #region Apply
        /// <summary>
        /// A single party pack covers every slot.
        /// </summary>
        public void ApplyAllMember(int statID, int value)
        {
            partyPack.ApplyUnitStatID(statID, value);
        }

        /// <summary>
        /// Finds the first slot whose asset ID matches. With no match the index stays 0, so the
        /// buff lands on slot 0, and slots from 4 up are ignored.
        /// </summary>
        public void ApplyTargetCharMember(int rangeUnitAID, int statID, int value)
        {
            int index = 0;
            for (int i = 0; i < defenceCharData.Count; i++)
            {
                if (defenceCharData[i].m_assetID == rangeUnitAID)
                {
                    index = i;
                    break;
                }
            }
            if (individualPack.Length <= index)
            {
                return;
            }
            if (individualPack[index] == null)
            {
                individualPack[index] = new CharacterBuffStatPack();
            }
            individualPack[index].ApplyUnitStatID(statID, value);
        }

        /// <summary>
        /// Works like the asset-ID overload, but matches each unit's unique ID.
        /// </summary>
        public void ApplyTargetCharMember(long rangeUnitUID, int statID, int value)
        {
            int index = 0;
            for (int i = 0; i < defenceCharData.Count; i++)
            {
                if (defenceCharData[i].m_uniqID == rangeUnitUID)
                {
                    index = i;
                    break;
                }
            }
            if (individualPack.Length <= index)
            {
                return;
            }
            if (individualPack[index] == null)
            {
                individualPack[index] = new CharacterBuffStatPack();
            }
            individualPack[index].ApplyUnitStatID(statID, value);
        }

        /// <summary>
        /// Creates the pack on first use. For example, ApplyClassMember(3, s, v) reaches RANGE
        /// defenders when GetPack runs.
        /// </summary>
        public void ApplyClassMember(int rangeID, int statID, int value)
        {
            CharacterBuffStatPack pack = null;
            if (!rangedStatPack.TryGetValue(rangeID, out pack))
            {
                pack = new CharacterBuffStatPack();
                pack.ApplyUnitStatID(statID, value);
                rangedStatPack.Add(rangeID, pack);
            }
            else
            {
                pack.ApplyUnitStatID(statID, value);
            }
        }

        /// <summary>
        /// Job packs share the dictionary with the class packs, keyed by job ID.
        /// </summary>
        public void ApplyJobMember(int jobID, int statID, int value)
        {
            CharacterBuffStatPack pack = null;
            if (!rangedStatPack.TryGetValue(jobID, out pack))
            {
                pack = new CharacterBuffStatPack();
                pack.ApplyUnitStatID(statID, value);
                rangedStatPack.Add(jobID, pack);
            }
            else
            {
                pack.ApplyUnitStatID(statID, value);
            }
        }
        #endregion

        /// <summary>
        /// Pairs a unit uID with its copied skill ID array.
        /// </summary>
        private class skillIDs
        {
            public long uID;
            public int[] ids;
        }

        /// <summary>
        /// Pairs a unit uID with four empty equipment slots, and the string argument is not read.
        /// </summary>
        private class EquipInfos
        {
            public long uID;
            public VDataEquipInfo[] equips;

            public EquipInfos(long _uID, string equipInfo)
            {
                uID = _uID;
                equips = new VDataEquipInfo[4];
            }

        }
    }
}
