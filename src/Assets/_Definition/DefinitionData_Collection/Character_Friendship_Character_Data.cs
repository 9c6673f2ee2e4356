/*
 * Builds the per-character friendship table. Each row ties a character to a job ID and five
 * option/value pairs, and option strings such as CRI_UP_SELF are _strID values registered by
 * T_Character_Friendship_Option_Type_Helper. RegistryDefaultData feeds fixed rows one at a time
 * through RegistData. RegistData wraps the fifteen arguments in a
 * T_Character_Friendship_Character_Data and passes it to the inherited Add, keyed by ID and index.
 * The IAssetHelper members expose the inherited JSON read and write methods through the interface.
 */
using UnityEngine;

namespace GameAsset
{
    /// <summary>
    /// Adding rows and the JSON methods are inherited from AssetHelper; this class only supplies
    /// the default rows and the interface wiring.
    /// </summary>
    public class T_Character_Friendship_Character_Data_Helper : AssetHelper<T_Character_Friendship_Character_Data>, IAssetHelper
    {
        public T_Character_Friendship_Character_Data_Helper()
        {
            
        }

        /// <summary>
        /// Parameters follow the data constructor's order: identity (ID, index), the character
        /// (numeric and string ID), its job ID, then five strID/value pairs in slot order 1 to 5.
        /// The result is whatever Add returns. Nothing here checks that the option strings exist in
        /// the option type table.
        /// </summary>
        public bool RegistData(int ID, int _index, int _character_ID, string _character_strID, int _job_ID, string _friendship_1_strID, int _friendship_1_value, string _friendship_2_strID, int _friendship_2_value, string _friendship_3_strID, int _friendship_3_value, string _friendship_4_strID, int _friendship_4_value, string _friendship_5_strID, int _friendship_5_value)
        {
			// Arguments go through unchanged and in the same order. Swapping two neighbouring int
			// parameters, such as a slot value and the job ID, compiles without any warning.
			T_Character_Friendship_Character_Data Data = new T_Character_Friendship_Character_Data (ID, _index, _character_ID, _character_strID, _job_ID, _friendship_1_strID, _friendship_1_value, _friendship_2_strID, _friendship_2_value, _friendship_3_strID, _friendship_3_value, _friendship_4_strID, _friendship_4_value, _friendship_5_strID, _friendship_5_value);

            // The second argument is always 0, the same value the friendship data classes in this
            // document return from GetCode. ID and _index are the same values the row object
            // carries.
            return Add(ID, 0, _index, Data);
        }

        /// <summary>
        /// Registers the 58 built-in rows in a fixed order. The bool from each RegistData call is
        /// discarded, so if Add returns false for a row, this method does not notice.
        /// </summary>
        override public void RegistryDefaultData()
        {
            // In these rows the index is the ID minus 134000, and the character ID is the index
            // plus 100001. For example, 134001 gives index 1 and character 100002 (CHA_RAVEN). A
            // new row that keeps this pattern stays aligned with the others.
            RegistData(134001, 1, 100002, "CHA_RAVEN", 101014, "AGI_UP_ALL", 4, "EXP_UP_SELF", 8, "ACC_UP_RANGE", 150, "CRI_UP_RANGE", 150, "CRI_UP_SELF", 600);
            RegistData(134002, 2, 100003, "CHA_NICK", 101001, "ATK_UP_SELF", 10, "DEF_UP_MELEE", 7, "ALL_STAT_UP_ALL", 10, "HP_RECOVERY_MELEE", 40, "COUNTER_UP_SELF", 10);
            RegistData(134003, 3, 100004, "CHA_KATE", 101001, "MAX_HP_UP_SELF", 50, "EXP_UP_ALL", 2, "DEF_UP_ALL", 6, "DEF_UP_SELF", 60, "STR_UP_MELEE", 250);
            // The suffix of each option string picks its target. INT_UP_ALL here corresponds to
            // the option type row with option INT_UP and target type ALL, while MD_UP_MAGIC is a
            // JOB_CLASS row with target MAGIC.
            RegistData(134004, 4, 100005, "CHA_MERLIN", 101022, "INT_UP_SELF", 20, "MAX_MP_UP_SELF", 30, "INT_UP_ALL", 25, "MD_UP_SELF", 300, "MD_UP_MAGIC", 300);
            RegistData(134005, 5, 100006, "CHA_FRANCESCA", 101022, "ATK_UP_MAGIC", 5, "DEF_UP_SELF", 15, "INT_UP_MAGIC", 62, "ACC_UP_SELF", 600, "INT_UP_ALL", 100);
            RegistData(134006, 6, 100007, "CHA_SYLPHIDE", 101013, "ACC_UP_SELF", 40, "CRI_UP_RANGE", 37, "ACC_UP_ALL", 60, "ATK_UP_RANGE", 75, "ALL_STAT_UP_SELF", 200);
            RegistData(134007, 7, 100008, "CHA_HERCULES", 101008, "EXP_UP_SELF", 4, "MP_RECOVERY_SELF", 2, "MAX_HP_UP_SELF", 312, "STR_UP_SELF", 250, "STR_UP_MELEE", 250);
            RegistData(134008, 8, 100009, "CHA_WEAPON_C", 101013, "ACC_UP_RANGE", 20, "AGI_UP_RANGE", 30, "EVA_UP_ALL", 60, "ALL_STAT_UP_SELF", 100, "CRI_UP_SELF", 600);
            // A row may name the same option twice in different slots, as EVA_UP_SELF does here
            // with 300 and 1200. RegistData stores both pairs as given.
            RegistData(134009, 9, 100010, "CHA_CHIELLA", 101008, "MAX_HP_UP_ALL", 10, "DEF_UP_SELF", 15, "EVA_UP_SELF", 300, "AGI_UP_MELEE", 125, "EVA_UP_SELF", 1200);
            RegistData(134010, 10, 100011, "CHA_LOUIS", 101001, "COUNTER_UP_SELF", 2, "DEF_UP_ALL", 3, "MD_UP_SELF", 150, "CRI_UP_SELF", 300, "COUNTER_UP_MELEE", 10);
            RegistData(134011, 11, 100012, "CHA_LORELEY", 101004, "STR_UP_SELF", 20, "DEF_UP_ALL", 3, "EXP_UP_SELF", 12, "ACC_UP_MELEE", 300, "SPEED_UP_MELEE", 1);
            RegistData(134012, 12, 100013, "CHA_CAIN", 101006, "DEF_UP_MELEE", 2, "ATK_UP_MELEE", 18, "EXP_UP_ALL", 3, "GOLD_UP_ALL", 8, "MAX_MP_UP_SELF", 240);
            RegistData(134013, 13, 100014, "CHA_SARAH", 101007, "STR_UP_SELF", 20, "EVA_UP_ALL", 30, "DEF_UP_SELF", 30, "EVA_UP_SELF", 600, "STR_UP_SELF", 500);
            RegistData(134014, 14, 100015, "CHA_MAXI", 101004, "ACC_UP_ALL", 8, "CRI_UP_SELF", 75, "HP_RECOVERY_MELEE", 30, "MAX_HP_UP_ALL", 125, "ATK_UP_SELF", 300);
            RegistData(134015, 15, 100016, "CHA_SOPHIA", 101004, "DEF_UP_ALL", 1, "COUNTER_UP_MELEE", 4, "EVA_UP_SELF", 300, "ATK_UP_ALL", 30, "MD_UP_SELF", 600);
            RegistData(134016, 16, 100017, "CHA_APOLLON", 101004, "STR_UP_SELF", 20, "DEF_UP_SELF", 15, "ALL_STAT_UP_MELEE", 25, "ACC_UP_SELF", 600, "EVA_UP_SELF", 1200);
            RegistData(134017, 17, 100018, "CHA_CHRISTINA", 101009, "EXP_UP_SELF", 4, "STR_UP_SELF", 60, "CRI_UP_SELF", 150, "ALL_STAT_UP_MELEE", 50, "ATK_UP_SELF", 300);
            RegistData(134018, 18, 100019, "CHA_VINCENT", 101006, "ACC_UP_SELF", 40, "INT_UP_SELF", 60, "EVA_UP_ALL", 60, "ALL_STAT_UP_SELF", 100, "EVA_UP_MELEE", 600);
            RegistData(134019, 19, 100020, "CHA_FEI", 101006, "AGI_UP_MELEE", 10, "ACC_UP_ALL", 30, "COUNTER_UP_SELF", 6, "STR_UP_SELF", 250, "ACC_UP_SELF", 1200);
            RegistData(134020, 20, 100021, "CHA_JEANNE", 101019, "MAX_MP_UP_SELF", 8, "INT_UP_SELF", 60, "MD_UP_MAGIC", 75, "ALL_STAT_UP_MAGIC", 50, "MD_UP_SELF", 600);
            RegistData(134021, 21, 100022, "CHA_RASHA", 101019, "DEF_UP_SELF", 4, "MAX_MP_UP_SELF", 30, "DEF_UP_MAGIC", 15, "MD_UP_ALL", 60, "INT_UP_MAGIC", 250);
            RegistData(134022, 22, 100023, "CHA_CROW", 101014, "CRI_UP_SELF", 20, "MD_UP_SELF", 75, "AGI_UP_RANGE", 62, "ALL_STAT_UP_SELF", 100, "EVA_UP_SELF", 1200);
            RegistData(134023, 23, 100024, "CHA_LEON", 101007, "STR_UP_SELF", 20, "STR_UP_MELEE", 30, "GOLD_UP_ALL", 6, "ALL_STAT_UP_MELEE", 50, "ATK_UP_SELF", 300);
            RegistData(134024, 24, 100025, "CHA_GAYA", 101007, "CRI_UP_MELEE", 10, "DEF_UP_ALL", 3, "ALL_STAT_UP_MELEE", 25, "STR_UP_SELF", 250, "CRI_UP_ALL", 120);
            // BAT_SCROLL_RECOVERY_ALL has no SELF or job-class form in the option type table, so
            // it can only be used with the ALL target.
            RegistData(134025, 25, 100026, "CHA_PEGASUS", 101009, "EXP_UP_MELEE", 2, "DEF_UP_SELF", 15, "MAX_HP_UP_ALL", 62, "BAT_SCROLL_RECOVERY_ALL", 2, "HP_RECOVERY_MELEE", 60);
            RegistData(134026, 26, 100027, "CHA_VALKYRIE", 101009, "MAX_HP_UP_SELF", 50, "EXP_UP_SELF", 8, "STR_UP_SELF", 125, "MAX_HP_UP_MELEE", 312, "ALL_STAT_UP_SELF", 200);
            RegistData(134027, 27, 100028, "CHA_WILLIAM", 101010, "ATK_UP_SELF", 10, "GOLD_UP_ALL", 4, "COUNTER_UP_SELF", 6, "ACC_UP_SELF", 600, "ALL_STAT_UP_ALL", 40);
            RegistData(134028, 28, 100029, "CHA_AMAZONESS", 101010, "CRI_UP_SELF", 20, "ATK_UP_RANGE", 18, "AGI_UP_SELF", 125, "ATK_UP_SELF", 150, "CRI_UP_ALL", 120);
            RegistData(134029, 29, 100030, "CHA_SIEG", 101011, "ATK_UP_SELF", 10, "AGI_UP_RANGE", 30, "STR_UP_RANGE", 62, "ALL_STAT_UP_RANGE", 50, "ATK_UP_SELF", 300);
            RegistData(134030, 30, 100031, "CHA_HELEN", 101011, "SPEED_UP_SELF", 1, "CRI_UP_SELF", 75, "AGI_UP_SELF", 125, "ATK_UP_RANGE", 75, "ACC_UP_ALL", 240);
            RegistData(134031, 31, 100032, "CHA_SOUL_ZERO", 101015, "MAX_MP_UP_SELF", 8, "MP_RECOVERY_RANGE", 2, "AGI_UP_RANGE", 62, "MP_RECOVERY_SELF", 4, "AGI_UP_ALL", 100);
            RegistData(134032, 32, 100033, "CHA_ROSE", 101011, "COUNTER_UP_SELF", 2, "ATK_UP_RANGE", 18, "ATK_UP_SELF", 75, "EXP_UP_ALL", 4, "ALL_STAT_UP_RANGE", 100);
            RegistData(134033, 33, 100034, "CHA_WHITE", 101015, "ALL_STAT_UP_SELF", 10, "ATK_UP_SELF", 37, "CRI_UP_RANGE", 75, "EVA_UP_ALL", 120, "COUNTER_UP_SELF", 10);
            RegistData(134034, 34, 100035, "CHA_THIRD_EYE", 101015, "ATK_UP_SELF", 10, "ACC_UP_RANGE", 75, "ACC_UP_SELF", 300, "CRI_UP_ALL", 60, "BAT_SCROLL_RECOVERY_ALL", 5);
            RegistData(134035, 35, 100036, "CHA_MR_6", 101014, "AGI_UP_SELF", 20, "INT_UP_SELF", 60, "MAX_HP_UP_ALL", 62, "COUNTER_UP_RANGE", 8, "STR_UP_SELF", 500);
            RegistData(134036, 36, 100037, "CHA_GRACE", 101018, "MP_RECOVERY_SELF", 1, "ACC_UP_SELF", 150, "AGI_UP_ALL", 25, "CRI_UP_SELF", 300, "ALL_STAT_UP_RANGE", 100);
            RegistData(134037, 37, 100038, "CHA_ROBIN", 101010, "ATK_UP_SELF", 10, "ALL_STAT_UP_RANGE", 12, "INT_UP_SELF", 125, "ALL_STAT_UP_SELF", 100, "MP_RECOVERY_ALL", 5);
            RegistData(134038, 38, 100039, "CHA_MAGNUM", 101010, "AGI_UP_SELF", 20, "STR_UP_SELF", 60, "ACC_UP_RANGE", 150, "CRI_UP_RANGE", 150, "ATK_UP_SELF", 300);
            RegistData(134039, 39, 100040, "CHA_JULIEN", 101018, "CRI_UP_SELF", 20, "ALL_STAT_UP_SELF", 25, "AGI_UP_RANGE", 62, "AGI_UP_ALL", 50, "ATK_UP_SELF", 300);
            RegistData(134040, 40, 100041, "CHA_OPHELIA", 101018, "ACC_UP_SELF", 40, "ATK_UP_SELF", 37, "AGI_UP_SELF", 125, "ALL_STAT_UP_RANGE", 50, "CRI_UP_SELF", 600);
            RegistData(134041, 41, 100042, "CHA_SHYLOCK", 101025, "DEF_UP_SELF", 4, "EVA_UP_SELF", 150, "DEF_UP_ALL", 6, "MAX_MP_UP_SELF", 120, "INT_UP_ALL", 100);
            RegistData(134042, 42, 100043, "CHA_ANASTASIA", 101021, "ALL_STAT_UP_SELF", 10, "DEF_UP_SELF", 15, "HP_RECOVERY_MAGIC", 30, "MP_RECOVERY_SELF", 4, "MAX_MP_UP_ALL", 48);
            RegistData(134043, 43, 100044, "CHA_KARELL", 101021, "INT_UP_SELF", 20, "EVA_UP_MAGIC", 75, "MP_RECOVERY_MAGIC", 3, "BAT_SCROLL_RECOVERY_ALL", 3, "EVA_UP_ALL", 240);
            RegistData(134044, 44, 100045, "CHA_OLIVIA", 101021, "SPEED_UP_SELF", 1, "ATK_UP_MAGIC", 18, "MD_UP_ALL", 30, "MP_RECOVERY_SELF", 4, "ALL_STAT_UP_ALL", 40);
            RegistData(134045, 45, 100046, "CHA_SID", 101024, "DEF_UP_SELF", 4, "MD_UP_SELF", 75, "EVA_UP_MAGIC", 150, "DEF_UP_ALL", 12, "COUNTER_UP_SELF", 10);
            RegistData(134046, 46, 100047, "CHA_REINA", 101024, "STR_UP_ALL", 4, "MD_UP_MAGIC", 37, "MAX_HP_UP_SELF", 312, "HP_RECOVERY_SELF", 40, "COUNTER_UP_MAGIC", 10);
            RegistData(134047, 47, 100048, "CHA_OSCAR", 101024, "HP_RECOVERY_SELF", 10, "HP_RECOVERY_ALL", 20, "INT_UP_SELF", 125, "EVA_UP_MAGIC", 300, "DEF_UP_ALL", 24);
            RegistData(134048, 48, 100049, "CHA_ARIA\u00A0", 101024, "ATK_UP_SELF", 10, "ALL_STAT_UP_MAGIC", 12, "DEF_UP_SELF", 30, "ALL_STAT_UP_SELF", 100, "MAX_HP_UP_ALL", 250);
            RegistData(134049, 49, 100050, "CHA_COCO", 101025, "EVA_UP_SELF", 40, "EVA_UP_ALL", 30, "MP_RECOVERY_MAGIC", 3, "MAX_MP_UP_ALL", 24, "ACC_UP_ALL", 240);
            RegistData(134050, 50, 100051, "CHA_ANNA", 101025, "CRI_UP_SELF", 20, "MD_UP_MAGIC", 37, "CRI_UP_ALL", 30, "INT_UP_MAGIC", 125, "SPEED_UP_MAGIC", 1);
            RegistData(134051, 51, 100052, "CHA_ALBERT", 101027, "STR_UP_SELF", 20, "MAX_HP_UP_MAGIC", 75, "ATK_UP_SELF", 75, "EVA_UP_SELF", 600, "MAX_HP_UP_SELF", 1250);
            RegistData(134052, 52, 100053, "CHA_MAGI", 101027, "AGI_UP_SELF", 20, "SPEED_UP_SELF", 1, "EVA_UP_SELF", 300, "EVA_UP_MAGIC", 300, "ATK_UP_SELF", 300);
            RegistData(134053, 53, 100054, "CHA_LEVAN", 101027, "DEF_UP_SELF", 4, "ACC_UP_MAGIC", 75, "EVA_UP_SELF", 300, "MAX_HP_UP_MAGIC", 312, "HP_RECOVERY_ALL", 50);
            RegistData(134054, 54, 100055, "CHA_ROTTE", 101027, "MAX_HP_UP_SELF", 50, "DEF_UP_MAGIC", 7, "COUNTER_UP_MAGIC", 6, "MD_UP_ALL", 60, "DEF_UP_SELF", 120);
            RegistData(134055, 55, 100056, "CHA_MEDICI", 101018, "ACC_UP_SELF", 40, "ACC_UP_RANGE", 75, "ATK_UP_RANGE", 37, "COUNTER_UP_SELF", 8, "AGI_UP_SELF", 500);
            RegistData(134056, 56, 100057, "CHA_CLAIRE", 101022, "EVA_UP_SELF", 40, "DEF_UP_MAGIC", 7, "ALL_STAT_UP_MAGIC", 25, "MD_UP_SELF", 300, "INT_UP_SELF", 500);
            RegistData(134057, 57, 100058, "CHA_GREY_SOUL", 101008, "MAX_HP_UP_SELF", 50, "DEF_UP_MELEE", 7, "EVA_UP_SELF", 300, "ALL_STAT_UP_SELF", 100, "STR_UP_ALL", 100);
            // Last built-in row. A following row would take ID 134059 and index 59 to continue the
            // sequence.
            RegistData(134058, 58, 100059, "CHA_BORTE", 101008, "MD_UP_MELEE", 10, "MAX_HP_UP_MELEE", 75, "ACC_UP_ALL", 60, "ALL_STAT_UP_SELF", 100, "CRI_UP_MELEE", 300);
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
