/*
 * Defines the catalog of friendship bonus options. Each T_Character_Friendship_Option_Type row
 * stores a composite strID, such as STR_UP_MELEE, alongside its parts: the effect (STR_UP), a
 * target type (SELF, ALL or JOB_CLASS) and a target ID. RegistryDefaultData registers 88 rows
 * through RegistData, which wraps each one and calls the inherited Add, keyed by ID and index.
 * Character friendship rows refer to these options by strID, not by numeric ID. The IAssetHelper
 * members forward JSON reads and writes to AssetHelper.
 */
using UnityEngine;

namespace GameAsset
{
    public class T_Character_Friendship_Option_Type : IAssetData
    {
        public int ID = 0;
        public int _index = 0;
        /// <summary>
        /// Composite key made of the option type plus a target suffix. This is the string that
        /// character friendship rows use.
        /// </summary>
        public string _strID = string.Empty;
        /// <summary>
        /// Effect name shared across targets. For example, ATK_UP appears in ATK_UP_SELF,
        /// ATK_UP_ALL and the three job-class forms.
        /// </summary>
        public string _option_type = string.Empty;
        /// <summary>
        /// In the default rows this is one of SELF, ALL or JOB_CLASS.
        /// </summary>
        public string _target_type = string.Empty;
        /// <summary>
        /// Kept as a string. It is "0" for SELF and ALL rows, and MELEE, RANGE or MAGIC for
        /// JOB_CLASS rows, so it is never empty in the defaults.
        /// </summary>
        public string _target_ID = string.Empty;

        /// <summary>
        /// Gives each field the same value as its initializer, so the string fields start empty
        /// rather than null.
        /// </summary>
        public T_Character_Friendship_Option_Type()
        {
            this.ID = 0;
            this._index = 0;
            this._strID = string.Empty;
            this._option_type  = string.Empty;
            this._target_type = string.Empty;
            this._target_ID = string.Empty;
        }
        public T_Character_Friendship_Option_Type(int ID, int _index, string _strID, string _option_type, string _target_type, string _target_ID)
        {
            this.ID = ID;
            this._index = _index;
            this._strID = _strID;
            this._option_type  = _option_type;
            this._target_type = _target_type;
            this._target_ID = _target_ID;
        }

        #region IAssetData
        public int GetAssetID()
        {
            return this.ID;
        }

        public int GetCode()
        {
            // Always 0, the same code that RegistData passes to Add as its second argument.
            return 0;
        }

        public int GetIndex()
        {
            return this._index;
        }
        #endregion
    }

    public class T_Character_Friendship_Option_Type_Helper : AssetHelper<T_Character_Friendship_Option_Type>, IAssetHelper
    {
        public T_Character_Friendship_Option_Type_Helper()
        {
            
        }

        /// <summary>
        /// Stores the four strings as given. Nothing checks that _strID agrees with _option_type
        /// and the target pair, so they must be kept consistent by hand.
        /// </summary>
        public bool RegistData(int ID, int _index, string _strID, string _option_type, string _target_type, string _target_ID)
        {
			T_Character_Friendship_Option_Type Data = new T_Character_Friendship_Option_Type (ID, _index, _strID, _option_type, _target_type, _target_ID);

            return Add(ID, 0, _index, Data);
        }

        /// <summary>
        /// Registers 88 rows in five blocks by target: SELF 130001–130018, ALL 130019–130037, MELEE
        /// 130038–130054, RANGE 130055–130071 and MAGIC 130072–130088. In every row the index is
        /// the ID minus 130000.
        /// </summary>
        override public void RegistryDefaultData()
        {
            RegistData(130001, 1, "ALL_STAT_UP_SELF", "ALL_STAT_UP", "SELF", "0");
			RegistData(130002, 2, "STR_UP_SELF", "STR_UP", "SELF", "0");
			RegistData(130003, 3, "AGI_UP_SELF", "AGI_UP", "SELF", "0");
			RegistData(130004, 4, "INT_UP_SELF", "INT_UP", "SELF", "0");
			RegistData(130005, 5, "COUNTER_UP_SELF", "COUNTER_UP", "SELF", "0");
			RegistData(130006, 6, "EXP_UP_SELF", "EXP_UP", "SELF", "0");
			RegistData(130007, 7, "HP_RECOVERY_SELF", "HP_RECOVERY", "SELF", "0");
			RegistData(130008, 8, "MP_RECOVERY_SELF", "MP_RECOVERY", "SELF", "0");
			RegistData(130009, 9, "SPEED_UP_SELF", "SPEED_UP", "SELF", "0");
			RegistData(130010, 10, "MAX_HP_UP_SELF", "MAX_HP_UP", "SELF", "0");
			RegistData(130011, 11, "MAX_MP_UP_SELF", "MAX_MP_UP", "SELF", "0");
			RegistData(130012, 12, "ATK_UP_SELF", "ATK_UP", "SELF", "0");
			RegistData(130013, 13, "ACC_UP_SELF", "ACC_UP", "SELF", "0");
			RegistData(130014, 14, "CRI_UP_SELF", "CRI_UP", "SELF", "0");
			RegistData(130015, 15, "DEF_UP_SELF", "DEF_UP", "SELF", "0");
			RegistData(130016, 16, "EVA_UP_SELF", "EVA_UP", "SELF", "0");
			RegistData(130017, 17, "MD_UP_SELF", "MD_UP", "SELF", "0");
			// ALL_STAT_UP_PCT exists only in the SELF block. No ALL or job-class form of it is
			// registered.
			RegistData(130018, 18, "ALL_STAT_UP_PCT_SELF", "ALL_STAT_UP_PCT", "SELF", "0");
			RegistData(130019, 19, "ALL_STAT_UP_ALL", "ALL_STAT_UP", "ALL", "0");
			RegistData(130020, 20, "STR_UP_ALL", "STR_UP", "ALL", "0");
			RegistData(130021, 21, "AGI_UP_ALL", "AGI_UP", "ALL", "0");
			RegistData(130022, 22, "INT_UP_ALL", "INT_UP", "ALL", "0");
			// BAT_SCROLL_RECOVERY here and GOLD_UP below appear only in the ALL block. That gives
			// the block 19 rows, against 18 for SELF and 17 for each job class.
			RegistData(130023, 23, "BAT_SCROLL_RECOVERY_ALL", "BAT_SCROLL_RECOVERY", "ALL", "0");
			RegistData(130024, 24, "COUNTER_UP_ALL", "COUNTER_UP", "ALL", "0");
			RegistData(130025, 25, "EXP_UP_ALL", "EXP_UP", "ALL", "0");
			RegistData(130026, 26, "GOLD_UP_ALL", "GOLD_UP", "ALL", "0");
			RegistData(130027, 27, "HP_RECOVERY_ALL", "HP_RECOVERY", "ALL", "0");
			RegistData(130028, 28, "MP_RECOVERY_ALL", "MP_RECOVERY", "ALL", "0");
			RegistData(130029, 29, "SPEED_UP_ALL", "SPEED_UP", "ALL", "0");
			RegistData(130030, 30, "MAX_HP_UP_ALL", "MAX_HP_UP", "ALL", "0");
			RegistData(130031, 31, "MAX_MP_UP_ALL", "MAX_MP_UP", "ALL", "0");
			RegistData(130032, 32, "ATK_UP_ALL", "ATK_UP", "ALL", "0");
			RegistData(130033, 33, "ACC_UP_ALL", "ACC_UP", "ALL", "0");
			RegistData(130034, 34, "CRI_UP_ALL", "CRI_UP", "ALL", "0");
			RegistData(130035, 35, "DEF_UP_ALL", "DEF_UP", "ALL", "0");
			RegistData(130036, 36, "EVA_UP_ALL", "EVA_UP", "ALL", "0");
			RegistData(130037, 37, "MD_UP_ALL", "MD_UP", "ALL", "0");
			// Job-class rows use target type JOB_CLASS and put the class name in _target_ID. The
			// MELEE, RANGE and MAGIC blocks each cover the same 17 effects in the same order.
			RegistData(130038, 38, "ALL_STAT_UP_MELEE", "ALL_STAT_UP", "JOB_CLASS", "MELEE");
			RegistData(130039, 39, "STR_UP_MELEE", "STR_UP", "JOB_CLASS", "MELEE");
			RegistData(130040, 40, "AGI_UP_MELEE", "AGI_UP", "JOB_CLASS", "MELEE");
			RegistData(130041, 41, "INT_UP_MELEE", "INT_UP", "JOB_CLASS", "MELEE");
			RegistData(130042, 42, "COUNTER_UP_MELEE", "COUNTER_UP", "JOB_CLASS", "MELEE");
			RegistData(130043, 43, "EXP_UP_MELEE", "EXP_UP", "JOB_CLASS", "MELEE");
			RegistData(130044, 44, "HP_RECOVERY_MELEE", "HP_RECOVERY", "JOB_CLASS", "MELEE");
			RegistData(130045, 45, "MP_RECOVERY_MELEE", "MP_RECOVERY", "JOB_CLASS", "MELEE");
			RegistData(130046, 46, "SPEED_UP_MELEE", "SPEED_UP", "JOB_CLASS", "MELEE");
			RegistData(130047, 47, "MAX_HP_UP_MELEE", "MAX_HP_UP", "JOB_CLASS", "MELEE");
			RegistData(130048, 48, "MAX_MP_UP_MELEE", "MAX_MP_UP", "JOB_CLASS", "MELEE");
			RegistData(130049, 49, "ATK_UP_MELEE", "ATK_UP", "JOB_CLASS", "MELEE");
			RegistData(130050, 50, "ACC_UP_MELEE", "ACC_UP", "JOB_CLASS", "MELEE");
			RegistData(130051, 51, "CRI_UP_MELEE", "CRI_UP", "JOB_CLASS", "MELEE");
			RegistData(130052, 52, "DEF_UP_MELEE", "DEF_UP", "JOB_CLASS", "MELEE");
			RegistData(130053, 53, "EVA_UP_MELEE", "EVA_UP", "JOB_CLASS", "MELEE");
			RegistData(130054, 54, "MD_UP_MELEE", "MD_UP", "JOB_CLASS", "MELEE");
			RegistData(130055, 55, "ALL_STAT_UP_RANGE", "ALL_STAT_UP", "JOB_CLASS", "RANGE");
			RegistData(130056, 56, "STR_UP_RANGE", "STR_UP", "JOB_CLASS", "RANGE");
			RegistData(130057, 57, "AGI_UP_RANGE", "AGI_UP", "JOB_CLASS", "RANGE");
			RegistData(130058, 58, "INT_UP_RANGE", "INT_UP", "JOB_CLASS", "RANGE");
			RegistData(130059, 59, "COUNTER_UP_RANGE", "COUNTER_UP", "JOB_CLASS", "RANGE");
			RegistData(130060, 60, "EXP_UP_RANGE", "EXP_UP", "JOB_CLASS", "RANGE");
			RegistData(130061, 61, "HP_RECOVERY_RANGE", "HP_RECOVERY", "JOB_CLASS", "RANGE");
			RegistData(130062, 62, "MP_RECOVERY_RANGE", "MP_RECOVERY", "JOB_CLASS", "RANGE");
			RegistData(130063, 63, "SPEED_UP_RANGE", "SPEED_UP", "JOB_CLASS", "RANGE");
			RegistData(130064, 64, "MAX_HP_UP_RANGE", "MAX_HP_UP", "JOB_CLASS", "RANGE");
			RegistData(130065, 65, "MAX_MP_UP_RANGE", "MAX_MP_UP", "JOB_CLASS", "RANGE");
			RegistData(130066, 66, "ATK_UP_RANGE", "ATK_UP", "JOB_CLASS", "RANGE");
			RegistData(130067, 67, "ACC_UP_RANGE", "ACC_UP", "JOB_CLASS", "RANGE");
			RegistData(130068, 68, "CRI_UP_RANGE", "CRI_UP", "JOB_CLASS", "RANGE");
			RegistData(130069, 69, "DEF_UP_RANGE", "DEF_UP", "JOB_CLASS", "RANGE");
			RegistData(130070, 70, "EVA_UP_RANGE", "EVA_UP", "JOB_CLASS", "RANGE");
			RegistData(130071, 71, "MD_UP_RANGE", "MD_UP", "JOB_CLASS", "RANGE");
			RegistData(130072, 72, "ALL_STAT_UP_MAGIC", "ALL_STAT_UP", "JOB_CLASS", "MAGIC");
			RegistData(130073, 73, "STR_UP_MAGIC", "STR_UP", "JOB_CLASS", "MAGIC");
			RegistData(130074, 74, "AGI_UP_MAGIC", "AGI_UP", "JOB_CLASS", "MAGIC");
			RegistData(130075, 75, "INT_UP_MAGIC", "INT_UP", "JOB_CLASS", "MAGIC");
			RegistData(130076, 76, "COUNTER_UP_MAGIC", "COUNTER_UP", "JOB_CLASS", "MAGIC");
			RegistData(130077, 77, "EXP_UP_MAGIC", "EXP_UP", "JOB_CLASS", "MAGIC");
			RegistData(130078, 78, "HP_RECOVERY_MAGIC", "HP_RECOVERY", "JOB_CLASS", "MAGIC");
			RegistData(130079, 79, "MP_RECOVERY_MAGIC", "MP_RECOVERY", "JOB_CLASS", "MAGIC");
			RegistData(130080, 80, "SPEED_UP_MAGIC", "SPEED_UP", "JOB_CLASS", "MAGIC");
			RegistData(130081, 81, "MAX_HP_UP_MAGIC", "MAX_HP_UP", "JOB_CLASS", "MAGIC");
			RegistData(130082, 82, "MAX_MP_UP_MAGIC", "MAX_MP_UP", "JOB_CLASS", "MAGIC");
			RegistData(130083, 83, "ATK_UP_MAGIC", "ATK_UP", "JOB_CLASS", "MAGIC");
			RegistData(130084, 84, "ACC_UP_MAGIC", "ACC_UP", "JOB_CLASS", "MAGIC");
			RegistData(130085, 85, "CRI_UP_MAGIC", "CRI_UP", "JOB_CLASS", "MAGIC");
			RegistData(130086, 86, "DEF_UP_MAGIC", "DEF_UP", "JOB_CLASS", "MAGIC");
			RegistData(130087, 87, "EVA_UP_MAGIC", "EVA_UP", "JOB_CLASS", "MAGIC");
			// Last default row. A new option would take ID 130089 and index 89, with a strID built
			// from its option type and target suffix so character rows can name it.
			RegistData(130088, 88, "MD_UP_MAGIC", "MD_UP", "JOB_CLASS", "MAGIC");

        }

        #region IAssetHelper
        /// <summary>
        /// This explicit interface implementation is reachable only through an IAssetHelper
        /// reference. It forwards to the inherited GetJsonData for the same asset ID.
        /// </summary>
        string IAssetHelper.GetJsonData(int assetID)
        {
            return GetJsonData(assetID);
        }

        /// <summary>
        /// Forwards to the inherited GetJsonList and returns its string unchanged.
        /// </summary>
        string IAssetHelper.GetJsonList()
        {
            return GetJsonList();
        }

        /// <summary>
        /// Forwards one JSON record to the inherited SetJsonData and passes its bool back as is.
        /// </summary>
        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return SetJsonData(jsonData);
        }

        /// <summary>
        /// Forwards a JSON list to the inherited SetJsonList and returns the int it produces.
        /// </summary>
        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return SetJsonList(jsonListData);
        }
        #endregion
    }
}
