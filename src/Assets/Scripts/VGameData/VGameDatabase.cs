/*
 * Defines integer reward-type codes, converts them to and from their text names, and sorts them
 * into character, item, material, equipment and money groups. The string-based checks first map
 * the name through GetType, so any unrecognised name becomes None and fails every group.
 * VRewardItem holds one reward as a type code, an ID and a count. Its string constructor builds
 * the reward through VRewardManager and keeps only the first result, and a None type marks it
 * invalid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VGameData
{
    public static partial class defRewardType
    {
        /// <summary>
        /// Zero doubles as the result for unknown names and as the empty marker that IsValid
        /// rejects.
        /// </summary>
        public const int None = 0;
        public const int GOLD = 1;
        public const int GEM = 2;
        public const int GOLD_BATTLE = 3;
        public const int SEARCH_CRYSTAL = 4;
        public const int CUBE = 5;
        public const int VAMP_COIN = 6;
        public const int PVP_TICKET = 7;
        public const int FILM = 8;
        public const int SKIN = 9;
        public const int SKIN_ID = 10;
        public const int CHARACTER_1 = 11;
        public const int CHARACTER_2 = 12;
        public const int CHARACTER_3 = 13;
        public const int CHARACTER_4 = 14;
        public const int CHARACTER_5 = 15;
        public const int ITEM = 20;
        public const int ITEMID = 21;
        public const int EQUIP = 30;
        public const int EQUIPID = 31;
        public const int MATERIAL = 40;
        public const int MATERIALID = 41;
        /// <summary>
        /// Box codes start at 51, leaving a gap after MATERIALID (41); recovery and party effects
        /// sit from 101 up.
        /// </summary>
        public const int CHARACTER_BOX = 51;
        public const int ITEM_BOX = 52;
        public const int EQUIP_BOX = 53;
        public const int MATERIAL_BOX = 54;
        public const int PREMIUM_CHARACTER_BOX = 55;
        public const int HP_RECOVERY = 101;
        public const int MP_RECOVERY = 102;
        public const int REWARD_PARTY_EXP = 103;
        public const int TORCH_INCREASE = 104;

        static Dictionary<string, int> typeTable;

        /// <summary>
        /// Matching is exact and case-sensitive; any other string, including null, falls through to
        /// 0 (None). The torch code is read from "INCREASE_TORCH_VALUE", not from its field name.
        /// </summary>
        public static int GetType(string _strType)
        {
            switch (_strType)
            {
                case "GOLD": return defRewardType.GOLD;
                case "GOLD_BATTLE": return defRewardType.GOLD_BATTLE;
                case "GEM": return defRewardType.GEM;
                case "SEARCH_CRYSTAL": return defRewardType.SEARCH_CRYSTAL;
                case "CUBE": return defRewardType.CUBE;
                case "VAMP_COIN": return defRewardType.VAMP_COIN;
                case "PVP_TICKET": return defRewardType.PVP_TICKET;
                case "FILM": return defRewardType.FILM;
                case "CHARACTER_1": return defRewardType.CHARACTER_1;
                case "CHARACTER_2": return defRewardType.CHARACTER_2;
                case "CHARACTER_3": return defRewardType.CHARACTER_3;
                case "CHARACTER_4": return defRewardType.CHARACTER_4;
                case "CHARACTER_5": return defRewardType.CHARACTER_5;
                case "ITEM": return defRewardType.ITEM;
                case "ITEMID": return defRewardType.ITEMID;
                case "MATERIAL": return defRewardType.MATERIAL;
                case "MATERIALID": return defRewardType.MATERIALID;
                case "EQUIP": return defRewardType.EQUIP;
                case "EQUIPID": return defRewardType.EQUIPID;
                case "CHARACTER_BOX": return defRewardType.CHARACTER_BOX;
                case "PREMIUM_CHARACTER_BOX": return defRewardType.PREMIUM_CHARACTER_BOX;
                case "ITEM_BOX": return defRewardType.ITEM_BOX;
                case "EQUIP_BOX": return defRewardType.EQUIP_BOX;
                case "MATERIAL_BOX": return defRewardType.MATERIAL_BOX;
                case "HP_RECOVERY": return defRewardType.HP_RECOVERY;
                case "MP_RECOVERY": return defRewardType.MP_RECOVERY;
                case "REWARD_PARTY_EXP": return defRewardType.REWARD_PARTY_EXP;
                case "INCREASE_TORCH_VALUE": return defRewardType.TORCH_INCREASE;
                case "SKIN": return defRewardType.SKIN;
                case "SKIN_ID": return defRewardType.SKIN_ID;
            }

            return 0;
        }

        /// <summary>
        /// Inverse of GetType: every nonzero code GetType can return maps back to the same name, so
        /// GetStrType(GetType("GEM")) gives "GEM"; None and unlisted numbers give an empty string.
        /// </summary>
        public static string GetStrType(int _nType)
        {
            switch (_nType)
            {
                case defRewardType.GOLD: return "GOLD";
                case defRewardType.GOLD_BATTLE: return "GOLD_BATTLE";
                case defRewardType.GEM: return "GEM";
                case defRewardType.SEARCH_CRYSTAL: return "SEARCH_CRYSTAL";
                case defRewardType.CUBE: return "CUBE";
                case defRewardType.VAMP_COIN: return "VAMP_COIN";
                case defRewardType.PVP_TICKET: return "PVP_TICKET";
                case defRewardType.FILM: return "FILM";
                case defRewardType.CHARACTER_1: return "CHARACTER_1";
                case defRewardType.CHARACTER_2: return "CHARACTER_2";
                case defRewardType.CHARACTER_3: return "CHARACTER_3";
                case defRewardType.CHARACTER_4: return "CHARACTER_4";
                case defRewardType.CHARACTER_5: return "CHARACTER_5";
                case defRewardType.ITEM: return "ITEM";
                case defRewardType.ITEMID: return "ITEMID";
                case defRewardType.MATERIAL: return "MATERIAL";
                case defRewardType.MATERIALID: return "MATERIALID";
                case defRewardType.EQUIP: return "EQUIP";
                case defRewardType.EQUIPID: return "EQUIPID";
                case defRewardType.CHARACTER_BOX: return "CHARACTER_BOX";
                case defRewardType.PREMIUM_CHARACTER_BOX: return "PREMIUM_CHARACTER_BOX";
                case defRewardType.ITEM_BOX: return "ITEM_BOX";
                case defRewardType.EQUIP_BOX: return "EQUIP_BOX";
                case defRewardType.MATERIAL_BOX: return "MATERIAL_BOX";
                case defRewardType.HP_RECOVERY: return "HP_RECOVERY";
                case defRewardType.MP_RECOVERY: return "MP_RECOVERY";
                case defRewardType.REWARD_PARTY_EXP: return "REWARD_PARTY_EXP";
                case defRewardType.TORCH_INCREASE: return "INCREASE_TORCH_VALUE";
                case defRewardType.SKIN: return "SKIN";
                case defRewardType.SKIN_ID: return "SKIN_ID";
            }

            return string.Empty;
        }

        //! 캐릭터 타입인지
        public static bool IsCharacterType(string _strType)
        {
            // Unknown names become None here and so return false.
            int nType = GetType(_strType);

            return IsCharacterType(nType);
        }
        /// <summary>
        /// Box types count as character rewards alongside the five graded CHARACTER codes.
        /// </summary>
        public static bool IsCharacterType(int _rewardType)
        {
            switch (_rewardType)
            {
                case defRewardType.CHARACTER_1:
                case defRewardType.CHARACTER_2:
                case defRewardType.CHARACTER_3:
                case defRewardType.CHARACTER_4:
                case defRewardType.CHARACTER_5:
                case defRewardType.CHARACTER_BOX:
                case defRewardType.PREMIUM_CHARACTER_BOX:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gives a grade only for CHARACTER_1 to CHARACTER_5, e.g. CHARACTER_3 (13) gives 3; box
        /// types and everything else give 0 even though IsCharacterType accepts the boxes.
        /// </summary>
        public static int IsCharacterTypeGrade(int _rewardType)
        {
            switch (_rewardType)
            {
                case defRewardType.CHARACTER_1:
                    return 1;
                case defRewardType.CHARACTER_2:
                    return 2;
                case defRewardType.CHARACTER_3:
                    return 3;
                case defRewardType.CHARACTER_4:
                    return 4;
                case defRewardType.CHARACTER_5:
                    return 5;
            }

            return 0;
        }

        //! 아이템 타입인지
        public static bool IsItemType(string _strType)
        {
            // Same pattern as the character check: name to code, then the int overload.
            int nType = GetType(_strType);

            return IsItemType(nType);
        }
        /// <summary>
        /// The plain type, the ID variant and the box all count as items.
        /// </summary>
        public static bool IsItemType(int _rewardType)
        {
            switch (_rewardType)
            {
                case defRewardType.ITEM:
                case defRewardType.ITEMID:
                case defRewardType.ITEM_BOX:
                    return true;
            }

            return false;
        }

        //! 재료 타입인지
        public static bool IsMaterialType(string _strType)
        {
            // Unknown names become None and fail the material check.
            int nType = GetType(_strType);

            return IsMaterialType(nType);
        }
        /// <summary>
        /// MATERIAL, MATERIALID and MATERIAL_BOX form the material group; no code belongs to more
        /// than one of the item, material and equipment groups.
        /// </summary>
        public static bool IsMaterialType(int _rewardType)
        {
            switch (_rewardType)
            {
                case defRewardType.MATERIAL:
                case defRewardType.MATERIALID:
                case defRewardType.MATERIAL_BOX:
                    return true;
            }

            return false;
        }

        //! 장비 타입인지
        public static bool IsEquipType(string _strType)
        {
            int nType = GetType(_strType);

            return IsEquipType(nType);
        }
        /// <summary>
        /// Equipment follows the same three-way grouping of plain code, ID variant and box.
        /// </summary>
        public static bool IsEquipType(int _rewardType)
        {
            switch (_rewardType)
            {
                case defRewardType.EQUIP:
                case defRewardType.EQUIPID:
                case defRewardType.EQUIP_BOX:
                    return true;
            }

            return false;
        }

		//! Money
		public static bool IsMoneyType(int _rewardType)
		{
			// Only GOLD and GEM count; GOLD_BATTLE, VAMP_COIN and other currencies return false.
			// There is no string overload, so a name must go through GetType first.
			switch (_rewardType)
			{
				case defRewardType.GOLD:
				case defRewardType.GEM:
					return true;
			}

			return false;
		}
    } // defRewardType

    /// <summary>
    /// One reward entry: m_Type holds a defRewardType code, and m_ID and m_Count are stored as
    /// given without checks.
    /// </summary>
    public class VRewardItem
    {
        public int m_Type;
        public int m_ID;
        public int m_Count;

        /// <summary>
        /// Starts as None, so a default-built item reports IsValid false until its type is set.
        /// </summary>
        public VRewardItem() // Clear();
        {
            Clear();
        }
        /// <summary>
        /// Stores the values as given; nothing checks that _type is a defined code.
        /// </summary>
        public VRewardItem(int _type, int _id, int _count)
        {
            m_Type = _type;
            m_ID = _id;
            m_Count = _count;
        }
        /// <summary>
        /// Builds through VRewardManager.CreateItem and copies only the first entry of its list,
        /// dropping any others. On an empty list the fields keep their zero defaults, so the item
        /// is None and IsValid returns false.
        /// </summary>
        public VRewardItem(string _strType, string _strID, int _value)
        {
            List<VRewardItem> rewardItemList = VRewardManager.CreateItem(_strType, _strID, _value);

            if (rewardItemList.Count > 0)
            {
                // 하나만 넣어준다.
                this.m_Type = rewardItemList[0].m_Type;
                this.m_ID = rewardItemList[0].m_ID;
                this.m_Count = rewardItemList[0].m_Count;
            }
        }

        /// <summary>
        /// Validity depends on the type alone; an item with ID 0 or count 0 still counts as valid
        /// if its type is set.
        /// </summary>
        public bool IsValid()
        {
            if (m_Type == defRewardType.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets to the same None state as the default constructor.
        /// </summary>
        public void Clear()
        {
            m_Type = defRewardType.None;
            m_ID = 0;
            m_Count = 0;
        }

    } // VRewardItem
} // namespace VGameData
