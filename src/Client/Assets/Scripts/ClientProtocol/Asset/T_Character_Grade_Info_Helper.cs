/*
 * Defines a per-grade row that maps a star grade to an _end_LV_min.._end_LV_max band, a skill-slot
 * count and a stat-percentage bonus, plus the helper that registers such rows in an AssetHelper
 * table. RegistData wraps its arguments in a T_Character_Grade_Info and stores it through
 * base.Add, keyed by ID, code 0 and index. Those keys match what the record reports from
 * GetAssetID, GetCode and GetIndex. RegistryDefaultData seeds five grades, and the explicit
 * IAssetHelper members forward to the inherited JSON methods.
 */
using System.Runtime.Serialization.Json;

namespace GameAsset
{
    public class T_Character_Grade_Info : IAssetData
    {
        public int ID;
        
		/// <summary>
		/// 인덱스
		/// </summary>
		public int _index;
        /// <summary>
        /// 문자열 ID
        /// </summary>
        public string _strID;
        /// <summary>
        /// 끗발 Lv 최소값
        /// </summary>
        public int _end_LV_min;
        /// <summary>
        /// 끗발 Lv 최대값
        /// </summary>
        public int _end_LV_max;
        /// <summary>
        /// 열리는 스킬 슬롯 수
        /// </summary>
        public int _skill_slot_open;
        /// <summary>
        /// 추가되는 스탯 백분율 증가량
        /// </summary>
        public int _grade_stat_bonus;
        

        public T_Character_Grade_Info()
        {
            this.ID = 0;
            /// <summary>
            /// 인덱스
            /// </summary>
            this._index = 0;
            /// <summary>
            /// 문자열 ID
            /// </summary>
            this._strID = string.Empty;
            /// <summary>
            /// 끗발 Lv 최소값
            /// </summary>
            this._end_LV_min = 0;
            /// <summary>
            /// 끗발 Lv 최대값
            /// </summary>
            this._end_LV_max = 0;
            /// <summary>
            /// 열리는 스킬 슬롯 수
            /// </summary>
            this._skill_slot_open = 0;
            /// <summary>
            /// 추가되는 스탯 백분율 증가량
            /// </summary>
            this._grade_stat_bonus = 0;
        }

        /// <summary>
        /// Copies all seven arguments as given, without checking that _end_LV_min is not above
        /// _end_LV_max.
        /// </summary>
        public T_Character_Grade_Info(int ID, int _index, string _strID, int _end_LV_min, int _end_LV_max, int _skill_slot_open, int _grade_stat_bonus)
        {
            this.ID = ID;
            
            this._index = _index;
            
            this._strID = _strID;
            
            this._end_LV_min = _end_LV_min;
            
            this._end_LV_max = _end_LV_max;
            
            this._skill_slot_open = _skill_slot_open;
            
            this._grade_stat_bonus = _grade_stat_bonus;
            
        }

        public int GetAssetID()
        {
            return this.ID;
        }
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return this._index;
        }
    }

    public class T_Character_Grade_Info_Helper : AssetHelper<T_Character_Grade_Info>, IAssetHelper
    {
        public T_Character_Grade_Info_Helper ()
        {}

        public bool RegistData(int ID, int _index, string _strID, int _end_LV_min, int _end_LV_max, int _skill_slot_open, int _grade_stat_bonus)
        {

            T_Character_Grade_Info asset_data = new T_Character_Grade_Info(ID, _index, _strID, _end_LV_min, _end_LV_max, _skill_slot_open, _grade_stat_bonus);
            
            // The code argument is always 0 here, which is what GetCode reports, so the keys
            // stored in the table and the keys the record exposes agree.
            return base.Add(ID, 0, _index, asset_data);
        }

        public override void RegistryDefaultData()
        {
            // The level bands 21–40, 41–80, 81–120, 121–160 and 161–200 are contiguous, so a level
            // of 100 falls only in 3_STAR, which has two skill slots and a bonus of 75. No row
            // covers a level below 21 or above 200. Slots go 1, 1, 2, 2, 3 and bonuses go 0, 25,
            // 75, 150, 250, and each ID is 109000 plus its index.
            RegistData(109001, 1, "1_STAR", 21, 40, 1, 0);
            RegistData(109002, 2, "2_STAR", 41, 80, 1, 25);
            RegistData(109003, 3, "3_STAR", 81, 120, 2, 75);
            RegistData(109004, 4, "4_STAR", 121, 160, 2, 150);
            RegistData(109005, 5, "5_STAR", 161, 200, 3, 250);
        }

        string IAssetHelper.GetJsonData(int assetID)
        {
            // Calls the inherited AssetHelper method, because an explicit interface member is not
            // visible through this, so there is no recursion; the three members below follow the
            // same pattern.
            return this.GetJsonData(assetID);
        }

        string IAssetHelper.GetJsonList()
        {
            return this.GetJsonList();
        }

        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return this.SetJsonData(jsonData);
        }

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return this.SetJsonList(jsonListData);
        }
        
    }

}
