/*
 * Builds one helper object per data table and makes each one reachable in two ways: through a
 * typed public field and through a string index keyed by the row class name. The constructor
 * creates every helper and passes it through Regist. Regist stores the helper in m_helperDic and
 * hands it back for the field assignment. The string indexer reads that dictionary. GetAssetType
 * searches the ID definition helper for the range that holds a given asset ID.
 */
using System.Collections.Generic;
using HFramework;

namespace GameAsset
{
    // The registry of the table helpers: one helper per table, found by member or by table name.
    public partial class AssetManager : Singleton<AssetManager>
    {
        /// <summary>
        /// Maps each row class's short name (Type.Name, without namespace) to its helper object,
        /// and only Regist fills it; two row classes with the same short name in different
        /// namespaces would share one key, and the later registration would replace the earlier
        /// one.
        /// </summary>
        private Dictionary<string, object> m_helperDic = new Dictionary<string, object>();
        /// <summary>
        /// Kept private and read only by GetAssetType; it is also stored in m_helperDic under its
        /// row class name, so the string indexer reaches it too.
        /// </summary>
        private T_ID_Define_Helper m_idDefine;

        /// <summary>
        /// Typed access to each table's helper; every field is assigned once in the constructor,
        /// and the same object sits in m_helperDic, so a field and this[rowName] give back the same
        /// helper.
        /// </summary>
        public T_Achievement_Type_Helper achieve_Type;
        public T_Party_Bag_Equip_Cost_Helper bag_EquipCost;
        public T_Party_Bag_Item_Cost_Helper bag_ItemCost;
        public T_Camp_Coffin_Recovery_Cost_Helper camp_coffin;
        public T_Camp_Stash_Helper camp_stash;
        public T_Character_Awakening_Helper character_Awakening;
        public T_Character_Box_Helper character_Box;
        public T_Character_Common_Helper character_Common;
        public T_Character_Dismissal_Reward_Helper character_Dismissal;
        public T_Character_Element_Helper character_Element;
        public T_Character_Exp_Table_Helper character_Exp;
        public T_Character_Friendship_Character_Data_Helper character_Friendship;
        public T_Character_Grade_Info_Helper character_Grade;
        public T_Character_Growing_Policy_Helper character_Growing;
        public T_Character_Info_Helper character_Info;
        public T_Character_Job_Info_Helper character_Job;
        public T_Character_Friendship_Acq_Point_Helper character_Point;
        public T_Character_Unsealing_Helper character_Unsealing;
        public T_Character_Skin_Info_Helper character_skin;
        public T_Camp_Coffin_Slot_Helper coffinUnlock;
        public T_Field_Boss_Box_Helper boss_Box;
        public T_Field_Cube_Reward_Helper cube_reward;
        public T_Camp_Darkness_Chest_Open_Helper darknessOpen;
        public T_Camp_Darkness_Chest_Reward_Helper darknessReward;
        public T_Dungeon_Creation_Helper dungeon_Creation;
        public T_Dungeon_Wave_Info_Helper dungeon_Wave;
        public T_Character_Element_Plate_Helper element_Plate;
        public T_Field_Extra_Dungeon_Box_Helper exfield_Box;
        public T_Field_Common_Helper field_Common;
        public T_Field_Info_Helper field_Info;
        public T_Character_Friendship_Ranking_Helper friendshipRank_Info;
        public T_Character_Friendship_Info_Helper friendship_Info;
        public T_Character_Friendship_Option_Type_Helper friendship_Option;
        public T_Item_Box_Helper item_Box;
        public T_Camp_Craft_Item_Helper item_Craft;
        public T_Item_Equip_Box_Helper item_Equip_Box;
        public T_Item_Equip_Info_Helper item_Equip_Info;
        public T_Item_Equip_Skill_Box_Helper item_Equip_SkillBox;
        public T_Item_Equip_Type_Helper item_Equip_Type;
        public T_Item_Info_Helper item_Info;
        public T_Item_Material_Box_Helper item_Material_Box;
        public T_Item_Material_Info_Helper item_Material_Info;
        public T_Item_Ticket_Info_Helper item_Ticket_Info;
        public T_MainChar_Acq_Info_Helper mainChar_acq_info;
        public T_Field_Map_Object_Helper map_Object;
        public T_Field_Map_Object_Box_Helper map_ObjectBox;
        public T_Field_Mart_Bachiri_Helper mart_Bachiri;
        public T_Field_Mart_Chochiri_Helper mart_Chochiri;
        public T_Field_Mart_Info_Helper mart_Info;
        public T_Field_Mart_slot1_Helper mart_Slot1;
        public T_Field_Mart_slot2_Helper mart_Slot2;
        public T_Field_Monster_Box_Helper monster_Box;
        public T_Field_Monster_Helper monster_Info;
        public T_Party_Member_Cost_Helper party_Member_Cost;
        public T_Party_Research_Info_Helper party_Research_Info;
        public T_PVP_League_Helper pvp_League_info;
        public T_PVP_Arena_Helper pvp_arena;
        public T_PVP_Ranking_Reward_Helper pvp_ranking_info;
        public T_Scout_Bonus_Helper scout_Bonus;
        public T_Scout_Hire_Cost_Helper scout_Cost;
        public T_Shop_Billing_Helper shop_Billing;
        public T_Shop_Common_Helper shop_Common;
        public T_Shop_Goods_Helper shop_Goods;
        public T_Shop_Package_Helper shop_Package;
        public T_Skill_Info_Helper skill_Info;
        public T_Skill_Upgrade_Helper skill_Upgrade;
        public T_Field_Stage_Box_Helper stage_Box;
        public T_Field_Stage_Info_Helper stage_Info;
        public T_Story_Field_Info_Helper story_field_info;
        public T_Story_Trigger_Table_Helper story_trigger;
        public T_Character_Thirst_Common_Helper thirst_Info;
        public T_Field_Zone_Info_Helper zoneInfo;

        /// <summary>
        /// Every field is assigned here, so after construction none of the helper fields is null.
        /// Order matters only when two helpers share a row type: the later call overwrites the
        /// dictionary entry, while both fields keep their own object.
        /// </summary>
        public AssetManager()
        {
            // The ID definition helper is registered like the others but gets no public field; it
            // is read through GetAssetType.
            m_idDefine = Regist(new T_ID_Define_Helper());
            achieve_Type = Regist(new T_Achievement_Type_Helper());
            bag_EquipCost = Regist(new T_Party_Bag_Equip_Cost_Helper());
            bag_ItemCost = Regist(new T_Party_Bag_Item_Cost_Helper());
            camp_coffin = Regist(new T_Camp_Coffin_Recovery_Cost_Helper());
            camp_stash = Regist(new T_Camp_Stash_Helper());
            character_Awakening = Regist(new T_Character_Awakening_Helper());
            character_Box = Regist(new T_Character_Box_Helper());
            character_Common = Regist(new T_Character_Common_Helper());
            character_Dismissal = Regist(new T_Character_Dismissal_Reward_Helper());
            character_Element = Regist(new T_Character_Element_Helper());
            character_Exp = Regist(new T_Character_Exp_Table_Helper());
            character_Friendship = Regist(new T_Character_Friendship_Character_Data_Helper());
            character_Grade = Regist(new T_Character_Grade_Info_Helper());
            character_Growing = Regist(new T_Character_Growing_Policy_Helper());
            character_Info = Regist(new T_Character_Info_Helper());
            character_Job = Regist(new T_Character_Job_Info_Helper());
            character_Point = Regist(new T_Character_Friendship_Acq_Point_Helper());
            character_Unsealing = Regist(new T_Character_Unsealing_Helper());
            character_skin = Regist(new T_Character_Skin_Info_Helper());
            coffinUnlock = Regist(new T_Camp_Coffin_Slot_Helper());
            boss_Box = Regist(new T_Field_Boss_Box_Helper());
            cube_reward = Regist(new T_Field_Cube_Reward_Helper());
            darknessOpen = Regist(new T_Camp_Darkness_Chest_Open_Helper());
            darknessReward = Regist(new T_Camp_Darkness_Chest_Reward_Helper());
            dungeon_Creation = Regist(new T_Dungeon_Creation_Helper());
            dungeon_Wave = Regist(new T_Dungeon_Wave_Info_Helper());
            element_Plate = Regist(new T_Character_Element_Plate_Helper());
            exfield_Box = Regist(new T_Field_Extra_Dungeon_Box_Helper());
            field_Common = Regist(new T_Field_Common_Helper());
            field_Info = Regist(new T_Field_Info_Helper());
            friendshipRank_Info = Regist(new T_Character_Friendship_Ranking_Helper());
            friendship_Info = Regist(new T_Character_Friendship_Info_Helper());
            friendship_Option = Regist(new T_Character_Friendship_Option_Type_Helper());
            item_Box = Regist(new T_Item_Box_Helper());
            item_Craft = Regist(new T_Camp_Craft_Item_Helper());
            item_Equip_Box = Regist(new T_Item_Equip_Box_Helper());
            item_Equip_Info = Regist(new T_Item_Equip_Info_Helper());
            item_Equip_SkillBox = Regist(new T_Item_Equip_Skill_Box_Helper());
            item_Equip_Type = Regist(new T_Item_Equip_Type_Helper());
            item_Info = Regist(new T_Item_Info_Helper());
            item_Material_Box = Regist(new T_Item_Material_Box_Helper());
            item_Material_Info = Regist(new T_Item_Material_Info_Helper());
            item_Ticket_Info = Regist(new T_Item_Ticket_Info_Helper());
            mainChar_acq_info = Regist(new T_MainChar_Acq_Info_Helper());
            map_Object = Regist(new T_Field_Map_Object_Helper());
            map_ObjectBox = Regist(new T_Field_Map_Object_Box_Helper());
            mart_Bachiri = Regist(new T_Field_Mart_Bachiri_Helper());
            mart_Chochiri = Regist(new T_Field_Mart_Chochiri_Helper());
            mart_Info = Regist(new T_Field_Mart_Info_Helper());
            mart_Slot1 = Regist(new T_Field_Mart_slot1_Helper());
            mart_Slot2 = Regist(new T_Field_Mart_slot2_Helper());
            monster_Box = Regist(new T_Field_Monster_Box_Helper());
            monster_Info = Regist(new T_Field_Monster_Helper());
            party_Member_Cost = Regist(new T_Party_Member_Cost_Helper());
            party_Research_Info = Regist(new T_Party_Research_Info_Helper());
            pvp_League_info = Regist(new T_PVP_League_Helper());
            pvp_arena = Regist(new T_PVP_Arena_Helper());
            pvp_ranking_info = Regist(new T_PVP_Ranking_Reward_Helper());
            scout_Bonus = Regist(new T_Scout_Bonus_Helper());
            scout_Cost = Regist(new T_Scout_Hire_Cost_Helper());
            shop_Billing = Regist(new T_Shop_Billing_Helper());
            shop_Common = Regist(new T_Shop_Common_Helper());
            shop_Goods = Regist(new T_Shop_Goods_Helper());
            shop_Package = Regist(new T_Shop_Package_Helper());
            skill_Info = Regist(new T_Skill_Info_Helper());
            skill_Upgrade = Regist(new T_Skill_Upgrade_Helper());
            stage_Box = Regist(new T_Field_Stage_Box_Helper());
            stage_Info = Regist(new T_Field_Stage_Info_Helper());
            story_field_info = Regist(new T_Story_Field_Info_Helper());
            story_trigger = Regist(new T_Story_Trigger_Table_Helper());
            thirst_Info = Regist(new T_Character_Thirst_Common_Helper());
            zoneInfo = Regist(new T_Field_Zone_Info_Helper());
        }

        /// <summary>
        /// Files a helper under the name of its row type and returns the same object, so each
        /// constructor line can register and assign in one expression. The class constraint admits
        /// any reference type, but the helper must derive from AssetHelper&lt;&gt; somewhere in its
        /// base chain.
        /// </summary>
        private H Regist<H>(H helper) where H : class
        {
            // GetType gives the runtime class, so the key comes from the real helper class even if
            // H is a base type; a null helper throws NullReferenceException here.
            System.Type type = helper.GetType();
            // Climbs the base types until the closed AssetHelper<> appears; for example,
            // T_Field_Cube_Reward_Helper reaches AssetHelper<T_Field_Cube_Reward> after one step.
            // A type with no such ancestor climbs to object, whose BaseType is null, and the next
            // test then throws NullReferenceException.
            while (!(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(AssetHelper<>)))
                type = type.BaseType;
            // The key is the row type's short name, for example "T_Field_Cube_Reward"; assigning
            // through the dictionary indexer overwrites an earlier entry, where Add would throw.
            m_helperDic[type.GetGenericArguments()[0].Name] = helper;
            return helper;
        }

        // The helper of a table, by its table name (the row class's name); null when no such table.
        public object this[string tableName]
        {
            // Returns object, so callers must cast to the helper type they expect; a wrong cast
            // fails at the caller, not here.
            get
            {
                object helper;
                // The null check comes first because Dictionary.TryGetValue throws
                // ArgumentNullException on a null key; with the check, a null name and an unknown
                // name both give null.
                if (tableName == null || !m_helperDic.TryGetValue(tableName, out helper))
                    return null;
                return helper;
            }
        }

        // The reward type named by the ID range (T_ID_Define) that holds the asset ID; empty when none does.
        public string GetAssetType(int assetID)
        {
            // Both ends of the range are inclusive: a row with ID 1000 and _maxID 1999 matches
            // 1000, 1500 and 1999, but not 2000. When ranges overlap, the result is whichever row
            // Find returns.
            T_ID_Define define = m_idDefine.Find(m => m.ID <= assetID && assetID <= m._maxID);
            return (define == null) ? string.Empty : define._rewardType;
        }
    }
}
