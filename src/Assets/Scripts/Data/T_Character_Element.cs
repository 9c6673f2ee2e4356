/*
 * Describes entries tied to monster and boss resources, one row per entry, and seeds 82 of them in
 * a fixed order. Each row holds a stat tag, an option string such as ATK_UP, a target, a level
 * cap, paired base and factor numbers for the effect and for the level-up cost, and a resource
 * name. The helper builds each row in RegistData and hands it to the inherited Add with the row's
 * ID, a zero code and its index. The IAssetHelper members expose the base-class JSON reading and
 * writing. No state is kept here beyond the public fields of each row.
 */
using UnityEngine;

namespace GameAsset
{
	/*
	침식체 더미테이블
	Id : A Column Field
	_index : Asset index
	_tab_index : B Column Field
	_strID : C Column Field
	_option_type : D Column Field
	_target_type : E Column Field
	_target_ID : F Column Field
	_max_lv : G Column Field
	_effect_base : H Column Field
	_effect_factor : I Column Field
	_lv_up_cost_type : J Column Field
	_lv_up_cost_strID : K Column Field
	_lv_up_cost_value_base : L Column Field
	_lv_up_cost_value_factor : M Column Field
	_res_name : N Column Field
	_is_boss : O Column Field
	*/
	public class T_Character_Element : IAssetData
	{
		/// <summary>
		/// In the defaults ID equals 112999 plus _index, so index 1 is 113000 and index 82 is
		/// 113081.
		/// </summary>
		public int ID;
		public int _index;
		/// <summary>
		/// A string holding a short stat tag such as "HP", "ATK" or "CRI". In the defaults each tag
		/// pairs with one _strID and one _option_type: HP goes with ELEMENT_HP_UP and MAX_HP_UP, MP
		/// with MAX_MP_UP, and the rest with their own tag plus _UP.
		/// </summary>
		public string _tab_index;
		public string _strID;
		public string _option_type;
		public string _target_type;
		/// <summary>
		/// Kept as a string, not an int; every default row stores "0" here, with _target_type
		/// "SELF".
		/// </summary>
		public string _target_ID;
		/// <summary>
		/// Every default row caps this at 30.
		/// </summary>
		public int _max_lv;
		/// <summary>
		/// Paired with _effect_factor, and the two are equal in every default row. Ordinary rows
		/// use 2, 3, 5 or 10, and boss rows use three times the ordinary value for their tag, for
		/// example ATK 3 against 9.
		/// </summary>
		public int _effect_base;
		public int _effect_factor;
		/// <summary>
		/// Every default row uses "MATERIAL" here, with _lv_up_cost_strID naming the row's own ELE_
		/// resource.
		/// </summary>
		public string _lv_up_cost_type;
		public string _lv_up_cost_strID;
		/// <summary>
		/// Both cost numbers are 1 in every default row.
		/// </summary>
		public int _lv_up_cost_value_base;
		public int _lv_up_cost_value_factor;
		/// <summary>
		/// In the defaults this is _lv_up_cost_strID with its ELE_ prefix replaced by MON_, or by
		/// BOSS_ on boss rows, as with ELE_Ogre and BOSS_Ogre.
		/// </summary>
		public string _res_name;
		/// <summary>
		/// An int flag, not a bool: 1 on the ten boss rows (indexes 54 to 63) and 0 everywhere
		/// else.
		/// </summary>
		public int _is_boss;

		/// <summary>
		/// Sets every string to string.Empty and every number to 0, so a row built without
		/// arguments holds no null text.
		/// </summary>
		public T_Character_Element()
		{
			ID = 0;
			_index = 0;
			_tab_index = string.Empty;
			_strID = string.Empty;
			_option_type = string.Empty;
			_target_type = string.Empty;
			_target_ID = string.Empty;
			_max_lv = 0;
			_effect_base = 0;
			_effect_factor = 0;
			_lv_up_cost_type = string.Empty;
			_lv_up_cost_strID = string.Empty;
			_lv_up_cost_value_base = 0;
			_lv_up_cost_value_factor = 0;
			_res_name = string.Empty;
			_is_boss = 0;
		}

		/// <summary>
		/// Copies each argument into the field of the same name without checks, so duplicate or
		/// out-of-range values pass through unchanged.
		/// </summary>
		public T_Character_Element(int ID, int _index, string _tab_index, string _strID, string _option_type, string _target_type, string _target_ID, int _max_lv, int _effect_base, int _effect_factor, string _lv_up_cost_type, string _lv_up_cost_strID, int _lv_up_cost_value_base, int _lv_up_cost_value_factor, string _res_name, int _is_boss)
		{
			this.ID = ID;
			this._index = _index;
			this._tab_index = _tab_index;
			this._strID = _strID;
			this._option_type = _option_type;
			this._target_type = _target_type;
			this._target_ID = _target_ID;
			this._max_lv = _max_lv;
			this._effect_base = _effect_base;
			this._effect_factor = _effect_factor;
			this._lv_up_cost_type = _lv_up_cost_type;
			this._lv_up_cost_strID = _lv_up_cost_strID;
			this._lv_up_cost_value_base = _lv_up_cost_value_base;
			this._lv_up_cost_value_factor = _lv_up_cost_value_factor;
			this._res_name = _res_name;
			this._is_boss = _is_boss;
		}

		/// <summary>
		/// In the defaults this is 112999 plus the value that GetIndex returns.
		/// </summary>
		public int GetAssetID()
		{
			return ID;
		}

		/// <summary>
		/// Always 0, matching the code that RegistData passes to Add for every row.
		/// </summary>
		public int GetCode()
		{
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}

	}

	public class T_Character_Element_Helper : AssetHelper<T_Character_Element>, IAssetHelper
	{

		public T_Character_Element_Helper()
        {
        }

		/// <summary>
		/// Argument order must match the constructor exactly. Many neighbours share a type, so
		/// swapping _effect_base with _max_lv, or _tab_index with _strID, still compiles.
		/// </summary>
		public bool RegistData(int ID, int _index, string _tab_index, string _strID, string _option_type, string _target_type, string _target_ID, int _max_lv, int _effect_base, int _effect_factor, string _lv_up_cost_type, string _lv_up_cost_strID, int _lv_up_cost_value_base, int _lv_up_cost_value_factor, string _res_name, int _is_boss)
		{
			T_Character_Element assetData = new T_Character_Element(ID, _index, _tab_index, _strID, _option_type, _target_type, _target_ID, _max_lv, _effect_base, _effect_factor, _lv_up_cost_type, _lv_up_cost_strID, _lv_up_cost_value_base, _lv_up_cost_value_factor, _res_name, _is_boss);

			// The second argument is a fixed 0 code and the third reuses _index. Add's bool is
			// returned as is, and RegistryDefaultData ignores it.
			return Add(ID, 0, _index, assetData);
		}

        /// <summary>
        /// Registers the 82 default rows one call at a time in index order and discards each
        /// result, so a false result from Add goes unnoticed here.
        /// </summary>
        public override void RegistryDefaultData()
        {
            // Ordinary rows read as: ID, index, tag, strID, option, "SELF", "0", cap 30, equal
            // effect base and factor, "MATERIAL", the ELE_ resource, cost 1 and 1, the MON_
            // resource, and 0. Here HP gives 10 and 10.
            RegistData(113000, 1, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Beast_02", 1, 1, "MON_Beast_02", 0 );
            RegistData(113001, 2, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Beast_01", 1, 1, "MON_Beast_01", 0 );
            // Rows may share a tag, strID and option and differ only in ID, index and resources,
            // as these two ATK rows do with 3 and 3.
            RegistData(113002, 3, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Bug_Spider_01", 1, 1, "MON_Bug_Spider_01", 0 );
            RegistData(113003, 4, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Bug_Spider_02", 1, 1, "MON_Bug_Spider_02", 0 );
            RegistData(113004, 5, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Chest_01", 1, 1, "MON_Ghost_Chest_01", 0 );
            RegistData(113005, 6, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Bat_01", 1, 1, "MON_Bat_01", 0 );
            RegistData(113006, 7, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Pot_01", 1, 1, "MON_Ghost_Pot_01", 0 );
            RegistData(113007, 8, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Minion_Archer", 1, 1, "MON_Minion_Archer", 0 );
            RegistData(113008, 9, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Minion_DarkBeserker", 1, 1, "MON_Minion_DarkBeserker", 0 );
            RegistData(113009, 10, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Minion_Mage", 1, 1, "MON_Minion_Mage", 0 );
            RegistData(113010, 11, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Minion_Spearman", 1, 1, "MON_Minion_Spearman", 0 );
            RegistData(113011, 12, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Minion_Swordman", 1, 1, "MON_Minion_Swordman", 0 );
            RegistData(113012, 13, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Minion_Thief", 1, 1, "MON_Minion_Thief", 0 );
            RegistData(113013, 14, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Minion_Warrior", 1, 1, "MON_Minion_Warrior", 0 );
            RegistData(113014, 15, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Bat_02", 1, 1, "MON_Bat_02", 0 );
            RegistData(113015, 16, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Minion_Axeman", 1, 1, "MON_Minion_Axeman", 0 );
            RegistData(113016, 17, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Minion_Berserker", 1, 1, "MON_Minion_Berserker", 0 );
            RegistData(113017, 18, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Minion_Centurion", 1, 1, "MON_Minion_Centurion", 0 );
            RegistData(113018, 19, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Bug_Spider_03", 1, 1, "MON_Bug_Spider_03", 0 );
            RegistData(113019, 20, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Chest_02", 1, 1, "MON_Ghost_Chest_02", 0 );
            RegistData(113020, 21, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Pot_02", 1, 1, "MON_Ghost_Pot_02", 0 );
            RegistData(113021, 22, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Plant_01", 1, 1, "MON_Plant_01", 0 );
            RegistData(113022, 23, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Beast_03", 1, 1, "MON_Beast_03", 0 );
            RegistData(113023, 24, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Beast_04", 1, 1, "MON_Beast_04", 0 );
            // Per tag the ordinary effect values hold across the whole table: HP, EVA and ACC use
            // 10, MD and CRI use 5, ATK uses 3, and MP and DEF use 2.
            RegistData(113024, 25, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Moss_01", 1, 1, "MON_Moss_01", 0 );
            RegistData(113025, 26, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Plant_02", 1, 1, "MON_Plant_02", 0 );
            RegistData(113026, 27, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Mud_02", 1, 1, "MON_Mud_02", 0 );
            RegistData(113027, 28, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Mud_04", 1, 1, "MON_Mud_04", 0 );
            RegistData(113028, 29, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Chest_03", 1, 1, "MON_Ghost_Chest_03", 0 );
            RegistData(113029, 30, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Pot_03", 1, 1, "MON_Ghost_Pot_03", 0 );
            RegistData(113030, 31, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Moss_02", 1, 1, "MON_Moss_02", 0 );
            RegistData(113031, 32, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Spirit_01", 1, 1, "MON_Spirit_01", 0 );
            RegistData(113032, 33, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Mud_01", 1, 1, "MON_Mud_01", 0 );
            RegistData(113033, 34, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Mud_03", 1, 1, "MON_Mud_03", 0 );
            RegistData(113034, 35, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Bat_03", 1, 1, "MON_Bat_03", 0 );
            RegistData(113035, 36, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ghost_Chest_04", 1, 1, "MON_Ghost_Chest_04", 0 );
            RegistData(113036, 37, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Ghost_Pot_04", 1, 1, "MON_Ghost_Pot_04", 0 );
            RegistData(113037, 38, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Plant_03", 1, 1, "MON_Plant_03", 0 );
            RegistData(113038, 39, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Spirit_02", 1, 1, "MON_Spirit_02", 0 );
            RegistData(113039, 40, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Plant_04", 1, 1, "MON_Plant_04", 0 );
            RegistData(113040, 41, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Skaven_01", 1, 1, "MON_Skaven_01", 0 );
            RegistData(113041, 42, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Skaven_02", 1, 1, "MON_Skaven_02", 0 );
            RegistData(113042, 43, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Skaven_03", 1, 1, "MON_Skaven_03", 0 );
            RegistData(113043, 44, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Skaven_04", 1, 1, "MON_Skaven_04", 0 );
            RegistData(113044, 45, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Skaven_05", 1, 1, "MON_Skaven_05", 0 );
            RegistData(113045, 46, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Skeleton_03", 1, 1, "MON_Skeleton_03", 0 );
            RegistData(113046, 47, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Skeleton_06", 1, 1, "MON_Skeleton_06", 0 );
            RegistData(113047, 48, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Moss_03", 1, 1, "MON_Moss_03", 0 );
            RegistData(113048, 49, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Skeleton_01", 1, 1, "MON_Skeleton_01", 0 );
            RegistData(113049, 50, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Skeleton_02", 1, 1, "MON_Skeleton_02", 0 );
            RegistData(113050, 51, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Skeleton_04", 1, 1, "MON_Skeleton_04", 0 );
            RegistData(113051, 52, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Skeleton_05", 1, 1, "MON_Skeleton_05", 0 );
            RegistData(113052, 53, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Spirit_03", 1, 1, "MON_Spirit_03", 0 );
            // Boss rows run from here through index 63. _is_boss is 1, the resource uses BOSS_
            // with no number suffix, and the effect values triple the ordinary value for the same
            // tag, so MD becomes 15 and 15 instead of 5 and 5.
            RegistData(113053, 54, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 15, 15, "MATERIAL", "ELE_Watch_Tree", 1, 1, "BOSS_Watch_Tree", 1 );
            RegistData(113054, 55, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 9, 9, "MATERIAL", "ELE_Dark_Stalker", 1, 1, "BOSS_Dark_Stalker", 1 );
            RegistData(113055, 56, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 30, 30, "MATERIAL", "ELE_Werewolf", 1, 1, "BOSS_Werewolf", 1 );
            RegistData(113056, 57, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 30, 30, "MATERIAL", "ELE_Devil", 1, 1, "BOSS_Devil", 1 );
            RegistData(113057, 58, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 15, 15, "MATERIAL", "ELE_Eyeball", 1, 1, "BOSS_Eyeball", 1 );
            RegistData(113058, 59, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 6, 6, "MATERIAL", "ELE_Earthworm", 1, 1, "BOSS_Earthworm", 1 );
            RegistData(113059, 60, "HP", "ELEMENT_HP_UP", "MAX_HP_UP", "SELF", "0", 30, 30, 30, "MATERIAL", "ELE_Ogre", 1, 1, "BOSS_Ogre", 1 );
            RegistData(113060, 61, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 30, 30, "MATERIAL", "ELE_Harpy", 1, 1, "BOSS_Harpy", 1 );
            RegistData(113061, 62, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 9, 9, "MATERIAL", "ELE_Skeleton", 1, 1, "BOSS_Skeleton", 1 );
            RegistData(113062, 63, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 15, 15, "MATERIAL", "ELE_Tower", 1, 1, "BOSS_Tower", 1 );
            // Ordinary rows resume here with _is_boss back to 0. Across all 82 rows no two share
            // an _lv_up_cost_strID or a _res_name; for example, boss ELE_Harpy differs from
            // ELE_Harpy_01.
            RegistData(113063, 64, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Harpy_01", 1, 1, "MON_Harpy_01", 0 );
            RegistData(113064, 65, "EVA", "ELEMENT_EVA_UP", "EVA_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Harpy_02", 1, 1, "MON_Harpy_02", 0 );
            RegistData(113065, 66, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Pumpkin_01", 1, 1, "MON_Pumpkin_01", 0 );
            RegistData(113066, 67, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Pumpkin_02", 1, 1, "MON_Pumpkin_02", 0 );
            RegistData(113067, 68, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Pumpkin_03", 1, 1, "MON_Pumpkin_03", 0 );
            RegistData(113068, 69, "MD", "ELEMENT_MD_UP", "MD_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Pumpkin_04", 1, 1, "MON_Pumpkin_04", 0 );
            RegistData(113069, 70, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Tower_01", 1, 1, "MON_Tower_01", 0 );
            RegistData(113070, 71, "DEF", "ELEMENT_DEF_UP", "DEF_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Tower_02", 1, 1, "MON_Tower_02", 0 );
            RegistData(113071, 72, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Tower_03", 1, 1, "MON_Tower_03", 0 );
            RegistData(113072, 73, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Werewof_01", 1, 1, "MON_Werewof_01", 0 );
            RegistData(113073, 74, "CRI", "ELEMENT_CRI_UP", "CRI_UP", "SELF", "0", 30, 5, 5, "MATERIAL", "ELE_Werewof_02", 1, 1, "MON_Werewof_02", 0 );
            RegistData(113074, 75, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Eyeball_01", 1, 1, "MON_Eyeball_01", 0 );
            RegistData(113075, 76, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Eyeball_02", 1, 1, "MON_Eyeball_02", 0 );
            RegistData(113076, 77, "ACC", "ELEMENT_ACC_UP", "ACC_UP", "SELF", "0", 30, 10, 10, "MATERIAL", "ELE_Eyeball_03", 1, 1, "MON_Eyeball_03", 0 );
            RegistData(113077, 78, "ATK", "ELEMENT_ATK_UP", "ATK_UP", "SELF", "0", 30, 3, 3, "MATERIAL", "ELE_Ogre_01", 1, 1, "MON_Ogre_01", 0 );
            RegistData(113078, 79, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Ogre_02", 1, 1, "MON_Ogre_02", 0 );
            RegistData(113079, 80, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Slime_01", 1, 1, "MON_Slime_01", 0 );
            RegistData(113080, 81, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Slime_02", 1, 1, "MON_Slime_02", 0 );
            // Last default row: index 82, ID 113081, with MP 2 and 2 like every ordinary MP row.
            RegistData(113081, 82, "MP", "ELEMENT_MP_UP", "MAX_MP_UP", "SELF", "0", 30, 2, 2, "MATERIAL", "ELE_Slime_03", 1, 1, "MON_Slime_03", 0 );
        }

		/// <summary>
		/// These four explicit IAssetHelper members only forward to the inherited AssetHelper
		/// methods of the same name and return their results unchanged.
		/// </summary>
		string IAssetHelper.GetJsonData(int assetID)
		{
			return GetJsonData(assetID);
		}

		string IAssetHelper.GetJsonList()
		{
			return GetJsonList();
		}

		bool IAssetHelper.SetJsonData(string jsonData)
		{
			return SetJsonData(jsonData);
		}

		/// <summary>
		/// Returns the int that the base SetJsonList gives back, without change.
		/// </summary>
		int IAssetHelper.SetJsonList(string jsonListData)
		{
			return SetJsonList(jsonListData);
		}
	}
}
