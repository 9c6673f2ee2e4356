/*
 * Defines the friendship level table. T_Character_Friendship_Info holds one level with its strID
 * and required points. Its helper registers five default levels through the inherited Add, keyed
 * by ID and index. The IAssetHelper members forward JSON calls to AssetHelper.
 */
using UnityEngine;

namespace GameAsset
{
    public class T_Character_Friendship_Info : IAssetData
    {
        public int ID = 0;
        public int _index = 0;
        public int _friendship_lv = 0;
        public string _strID = string.Empty;
        /// <summary>
        /// Points needed for this level. The defaults rise from 1 to 10000.
        /// </summary>
        public int _need_point = 0;

        public T_Character_Friendship_Info()
        {
            this.ID = 0;
            this._index = 0;
            this._friendship_lv = 0;
            this._strID = string.Empty;
            this._need_point = 0;
        }
        public T_Character_Friendship_Info(int ID, int _index, int _friendship_lv, string _strID, int _need_point)
        {
            this.ID = ID;
            this._index = _index;
            this._friendship_lv = _friendship_lv;
            this._strID = _strID;
            this._need_point = _need_point;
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

    public class T_Character_Friendship_Info_Helper : AssetHelper<T_Character_Friendship_Info>, IAssetHelper
    {
        public T_Character_Friendship_Info_Helper()
        {
            
        }

        public bool RegistData(int ID, int _index, int _friendship_lv, string _strID, int _need_point)
        {
			T_Character_Friendship_Info Data = new T_Character_Friendship_Info (ID, _index, _friendship_lv, _strID, _need_point);

            return Add(ID, 0, _index, Data);
        }

        override public void RegistryDefaultData()
        {
            // IDs run from 132000 to 132004, and both index and level equal the ID minus 131999.
            // For example, 132002 is level 3 and needs 2500 points. There are five levels, the
            // same count as the option pairs in each character friendship row.
            RegistData(132000, 1, 1, "FRIENDSHIP_UNKNOWN", 1);
            RegistData(132001, 2, 2, "FRIENDSHIP_ACQUAINTANCE", 1000);
            RegistData(132002, 3, 3, "FRIENDSHIP_FRIEND", 2500);
            RegistData(132003, 4, 4, "FRIENDSHIP_TRUST", 5000);
            RegistData(132004, 5, 5, "FRIENDSHIP_FIRM", 10000);
        }

        #region IAssetHelper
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

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return SetJsonList(jsonListData);
        }
        #endregion
    }
}
