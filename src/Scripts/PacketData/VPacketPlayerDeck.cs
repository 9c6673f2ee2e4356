/*
 * Holds packet data types for decks, player progress, battle results, PvP units and equipment,
 * stat options and scout slots. The deck type exposes its fields through a string-keyed indexer
 * whose keys match its static ColumnList. The PvP unit, PvP equipment and stat option types
 * instead flatten their fields into a VPacketStringList by position. GetValueList reads indexes 0
 * to MaxPrams-1 as strings, and SetValueList writes strings back by index, converting each through
 * MathUtils. The case order in each integer indexer is the field order in the list, so the get and
 * set switches must stay aligned.
 */
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData
{
    /// <summary>
    /// Implements VIPacket by column name rather than by position, so callers iterate GetColumnList
    /// and read or write each value with the string indexer.
    /// </summary>
    public class VPacketPlayerDeck : VIPacket
    {
        public int m_deckType { get; set; }
        public int m_deckIndex { get; set; }
        public string m_idList { get; set; }
        public int m_activeType { get; set; }

        /// <summary>
        /// Each name here must match a case in both indexer branches. A name with no case reads as
        /// null and is ignored on write.
        /// </summary>
        public static List<string> ColumnList = new List<string>
            { "DeckType", "DeckIndex", "IDList" ,"ActiveType" };

        /// <summary>
        /// m_idList starts as an empty string, so reading "IDList" from a new instance gives text
        /// rather than null.
        /// </summary>
        public VPacketPlayerDeck()
        {
            m_deckType = 0;
            m_deckIndex = 0;
            m_idList = string.Empty;
            m_activeType = 0;
        }

        public override List<string> GetColumnList()
        {
            // Returns the shared static list itself, not a copy, so a caller that adds or removes
            // names changes the columns for every instance.
            return ColumnList;
        }

        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "DeckType": return m_deckType;
                    case "DeckIndex": return m_deckIndex;
                    case "IDList": return m_idList;
                    case "ActiveType": return m_activeType;
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    case "DeckType": m_deckType = MathUtils.ToInt(value); break;
                    case "DeckIndex": m_deckIndex = MathUtils.ToInt(value); break;
                    // A string value is stored through ToNotNullString. Any other object, such as
                    // a collection of ids, goes through MathUtils.ToJson, so this column always
                    // holds text.
                    case "IDList":
                        {
                            if (value is System.String)
                            {
                                m_idList = MathUtils.ToNotNullString(value);
                            }
                            else
                            {
                                m_idList = MathUtils.ToJson(value);
                            }
                        }
                        break;
                    case "ActiveType": m_activeType = MathUtils.ToInt(value); break;
                    default: break;
                }
            }
        }
    }

    public class VPacketPlayerExp
    {
        public long uID;
        public int Exp;
        public int Level;
        public int IncreasePoint;
        public int SkillPoint;
        public int AddExp;
    }

    public class VPacketResult_Bite
    {
        public long uID;
        public int humanType;
    }

    public class VPacketPlayerBattleResult
    {
        public long uID;
        public int Hp;
        public int Mp;
        public int Cooltime;
    }

    public class VPacketResult_Dismiss
    {
        public int assetID;
        public int grade;
    }

    /// <summary>
    /// Carries one packet's fields as positional strings, produced by GetValueList and consumed by
    /// SetValueList.
    /// </summary>
    public class VPacketStringList
    {
        public List<string> values;
        public VPacketStringList()
        {
            // The list is created empty here, so GetValueList can Add to it straight away.
            values = new List<string>();
        }
    }

    /// <summary>
    /// Serialized by position through the integer indexer: UnitSerial is entry 0 and SkillLvList is
    /// entry 10.
    /// </summary>
    public class VPacketPvpUnitData
    {
        public long UnitSerial; // 고유번호
        public int AssetID;
        public int HumanType;
        public int Level;   // 캐릭터 레벨
        public int Grade;   // 캐릭터 등급
        public int IncreaseSTR; // 캐릭터 힘 (스탯)
        public int IncreaseAGI; // 캐릭터 민첩 (스탯)
        public int IncreaseINT; // 캐릭터 지능 (스탯)
        public int JobID;   // 캐릭터 직업
        public string SkillIdList;  // 캐릭터 스킬 목록 (스킬 수 만큼 ','으로 구분)
        public string SkillLvList;  // 캐릭터 스킬 레벨 목록 (스킬 수 만큼 ','으로 구분)

        public VPacketPvpUnitData()
        {
        }

        /// <summary>
        /// Convert.ToString turns a null skill string into an empty string. This matters because
        /// SkillIdList and SkillLvList stay null after the empty constructor, and calling ToString
        /// on them would throw.
        /// </summary>
        public VPacketStringList GetValueList()
        {
            VPacketStringList msg = new VPacketStringList();
            for (int iLoop = 0; iLoop < MaxPrams; iLoop++)
            {
                string str = Convert.ToString(this[iLoop]);
                msg.values.Add(str);
            }
            return msg;
        }

        /// <summary>
        /// Entries are applied by index. A list shorter than MaxPrams leaves the later fields
        /// unchanged, and entries past the last case fall to default and are ignored. A conversion
        /// that throws is swallowed for that entry only, so the field keeps its old value and the
        /// loop goes on.
        /// </summary>
        public void SetValueList(VPacketStringList _packet)
        {
            for (int iLoop = 0; iLoop < _packet.values.Count; iLoop++)
            {
                try
                {
                    this[iLoop] = _packet.values[iLoop];
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Must equal the number of indexer cases, 0 through 10 here. A larger value adds null
        /// entries to GetValueList, and a smaller one drops trailing fields.
        /// </summary>
        public const int MaxPrams = 11;
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return UnitSerial;
                    case 1: return AssetID;
                    case 2: return HumanType;
                    case 3: return Level;
                    case 4: return Grade;
                    case 5: return IncreaseSTR;
                    case 6: return IncreaseAGI;
                    case 7: return IncreaseINT;
                    case 8: return JobID;
                    case 9: return SkillIdList;
                    case 10: return SkillLvList;
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    // UnitSerial is a long, so it is converted with ToLong. The remaining numeric
                    // positions use ToInt.
                    case 0: UnitSerial = MathUtils.ToLong(value); break;
                    case 1: AssetID = MathUtils.ToInt(value); break;
                    case 2: HumanType = MathUtils.ToInt(value); break;
                    case 3: Level = MathUtils.ToInt(value); break;
                    case 4: Grade = MathUtils.ToInt(value); break;
                    case 5: IncreaseSTR = MathUtils.ToInt(value); break;
                    case 6: IncreaseAGI = MathUtils.ToInt(value); break;
                    case 7: IncreaseINT = MathUtils.ToInt(value); break;
                    case 8: JobID = MathUtils.ToInt(value); break;
                    // The skill lists are stored as text, never parsed here. ToNotNullString keeps
                    // the field non-null once it has been set.
                    case 9: SkillIdList = MathUtils.ToNotNullString(value); break;
                    case 10: SkillLvList = MathUtils.ToNotNullString(value); break;
                    default: break;
                }
            }
        }

    }

    public class VPacketPvpUnitSkinData
    {
        public int CharAID;
        public int SkinAID;
    };

    public class VPacketPvpEquipData
    {
        public long UnitSerial;
        public long ItemSerial; // 아이템 고유번호
        public int AssetID;
        public int Count;
        public int ATK; // 아이템 ATK
        public int DEF; // 아이템 DEF
        public int STR; // 아이템 STR
        public int AGI; // 아이템 AGI
        public int INT; // 아이템 INT
        public int Skill_ID1;   // 아이템 스킬1
        public int Skill_ID2;   // 아이템 스킬2
        public int Skill_ID3;   // 아이템 스킬3

        public VPacketPvpEquipData()
        {
        }

        /// <summary>
        /// Calling ToString directly is sufficient here because all 12 positions are value types,
        /// so the boxed result for indexes 0 to 11 is never null.
        /// </summary>
        public VPacketStringList GetValueList()
        {
            VPacketStringList msg = new VPacketStringList();
            for (int iLoop = 0; iLoop < MaxPrams; iLoop++)
            {
                string str = this[iLoop].ToString();
                msg.values.Add(str);
            }
            return msg;
        }

        /// <summary>
        /// Works the same way as the PvP unit version: positional, tolerant of short lists, and any
        /// failed conversion is skipped.
        /// </summary>
        public void SetValueList(VPacketStringList _packet)
        {
            for (int iLoop = 0; iLoop < _packet.values.Count; iLoop++)
            {
                try
                {
                    this[iLoop] = _packet.values[iLoop];
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Covers indexes 0 through 11. UnitSerial and ItemSerial are the only long positions.
        /// </summary>
        public const int MaxPrams = 12;
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return UnitSerial;
                    case 1: return ItemSerial;
                    case 2: return AssetID;
                    case 3: return Count;
                    case 4: return ATK;
                    case 5: return DEF;
                    case 6: return STR;
                    case 7: return AGI;
                    case 8: return INT;
                    case 9: return Skill_ID1;
                    case 10: return Skill_ID2;
                    case 11: return Skill_ID3;
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    case 0: UnitSerial = MathUtils.ToLong(value); break;
                    case 1: ItemSerial = MathUtils.ToLong(value); break;
                    case 2: AssetID = MathUtils.ToInt(value); break;
                    case 3: Count = MathUtils.ToInt(value); break;
                    case 4: ATK = MathUtils.ToInt(value); break;
                    case 5: DEF = MathUtils.ToInt(value); break;
                    case 6: STR = MathUtils.ToInt(value); break;
                    case 7: AGI = MathUtils.ToInt(value); break;
                    case 8: INT = MathUtils.ToInt(value); break;
                    case 9: Skill_ID1 = MathUtils.ToInt(value); break;
                    case 10: Skill_ID2 = MathUtils.ToInt(value); break;
                    case 11: Skill_ID3 = MathUtils.ToInt(value); break;
                    default: break;
                }
            }
        }
    }

    public class VPacketStatOptionData
    {
        public int groupType;
        public long groupID;
        public int statID;
        public int statValue;

        public VPacketStatOptionData()
        {
        }

        /// <summary>
        /// Produces four strings in the order groupType, groupID, statID, statValue. For example,
        /// fields 1, 500, 3 and 20 give "1", "500", "3", "20".
        /// </summary>
        public VPacketStringList GetValueList()
        {
            VPacketStringList msg = new VPacketStringList();
            for (int iLoop = 0; iLoop < MaxPrams; iLoop++)
            {
                string str = this[iLoop].ToString();
                msg.values.Add(str);
            }
            return msg;
        }

        /// <summary>
        /// A failed conversion leaves that field unchanged, and extra entries beyond index 3 are
        /// ignored.
        /// </summary>
        public void SetValueList(VPacketStringList _packet)
        {
            for (int iLoop = 0; iLoop < _packet.values.Count; iLoop++)
            {
                try
                {
                    this[iLoop] = _packet.values[iLoop];
                }
                catch (System.Exception)
                {
                }
            }
        }

        public const int MaxPrams = 4;
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return groupType;
                    case 1: return groupID;
                    case 2: return statID;
                    case 3: return statValue;
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    case 0: groupType = MathUtils.ToInt(value); break;
                    // groupID is the only long field in this type, so it alone uses ToLong.
                    case 1: groupID = MathUtils.ToLong(value); break;
                    case 2: statID = MathUtils.ToInt(value); break;
                    case 3: statValue = MathUtils.ToInt(value); break;
                    default: break;
                }
            }
        }
    }

    /// <summary>
    /// Integer codes for scout slot state: 0 None, 1 Sell, 2 SoldOut.
    /// </summary>
    public class defScoutSlotType
    {
        public const int None = 0;
        public const int Sell = 1;
        public const int SoldOut = 2;
    }

    /// <summary>
    /// Plain data with no conversion helpers. rID is a string, while the other fields are ints.
    /// </summary>
    public class VScoutSlotData
    {
        public int slotType; // 슬롯타입
        public int rType; // 보상타입
        public string rID; // 보상ID
        public int maxLv; // 최대레벨
        public int negoCnt; // 협상여부 횟수
        public int price; // 가격
        public int bonusCnt; // 보너스 횟수
    }
}//end of namespace
