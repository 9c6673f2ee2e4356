/*
 * Defines one friendship-ranking row, which ties a ranking range (_ranking_min to _ranking_max) to
 * a bonus type and value, and a helper that fills an AssetHelper table with such rows. RegistData
 * builds a record and hands it to base.Add under three keys: its ID, a code of 0 and its index.
 * These are the same keys the record reports through GetAssetID, GetCode and GetIndex.
 * RegistryDefaultData seeds five built-in rows, and the explicit IAssetHelper members let a caller
 * holding only the interface reach the inherited JSON import and export.
 */
using System.Runtime.Serialization.Json;

namespace GameAsset
{
    public class T_Character_Friendship_Ranking : IAssetData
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
        public int _ranking_min;
        public int _ranking_max;
        public string _ranking_bonus_type;
        public int _ranking_bonus_value;
        

        /// <summary>
        /// Sets both strings to string.Empty rather than null, so a record built this way holds no
        /// null strings.
        /// </summary>
        public T_Character_Friendship_Ranking()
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
            this._ranking_min = 0;
            this._ranking_max = 0;
            this._ranking_bonus_type = string.Empty;
            this._ranking_bonus_value = 0;
        }

        public T_Character_Friendship_Ranking(int ID, int _index, string _strID, int _ranking_min, int _ranking_max, string _ranking_bonus_type, int _ranking_bonus_value)
        {
            this.ID = ID;
            
            this._index = _index;
            
            this._strID = _strID;
            
            this._ranking_min = _ranking_min;
            
            this._ranking_max = _ranking_max;
            
            this._ranking_bonus_type = _ranking_bonus_type;
            
            this._ranking_bonus_value = _ranking_bonus_value;
            
        }

        public int GetAssetID()
        {
            return this.ID;
        }
        /// <summary>
        /// The code is fixed at 0 for this table, and RegistData passes the same 0 as the code
        /// argument to base.Add.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return this._index;
        }
    }

    public class T_Character_Friendship_Ranking_Helper : AssetHelper<T_Character_Friendship_Ranking>, IAssetHelper
    {
        public T_Character_Friendship_Ranking_Helper ()
        {}

        public bool RegistData(int ID, int _index, string _strID, int _ranking_min, int _ranking_max, string _ranking_bonus_type, int _ranking_bonus_value)
        {

            T_Character_Friendship_Ranking asset_data = new T_Character_Friendship_Ranking(ID, _index, _strID, _ranking_min, _ranking_max, _ranking_bonus_type, _ranking_bonus_value);
            
            // The bool from base.Add is passed back unchanged, but RegistryDefaultData does not
            // read it.
            return base.Add(ID, 0, _index, asset_data);
        }

        public override void RegistryDefaultData()
        {
            // Read as inclusive bounds, the five ranges 1, 2–3, 4–5, 6–10 and 11–30 cover rankings
            // 1 through 30 with no gap or overlap, while the bonus falls from 25 to 5. For
            // example, a ranking of 7 lies only in row 137004, whose value is 10. Each ID here is
            // 137000 plus its index.
            RegistData(137001, 1, "FRIENDSHIP_RANKING_1", 1, 1, "ALL_STAT_UP_PCT_SELF", 25);
            RegistData(137002, 2, "FRIENDSHIP_RANKING_2", 2, 3, "ALL_STAT_UP_PCT_SELF", 20);
            RegistData(137003, 3, "FRIENDSHIP_RANKING_3", 4, 5, "ALL_STAT_UP_PCT_SELF", 15);
            RegistData(137004, 4, "FRIENDSHIP_RANKING_4", 6, 10, "ALL_STAT_UP_PCT_SELF", 10);
            RegistData(137005, 5, "FRIENDSHIP_RANKING_5", 11, 30, "ALL_STAT_UP_PCT_SELF", 5);
        }

        string IAssetHelper.GetJsonData(int assetID)
        {
            // An explicit interface member can be reached only through the interface type, so
            // this.GetJsonData binds to the inherited AssetHelper method and does not call itself;
            // the other three members work the same way.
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
