/*
 * Row type for the craft item table: a string ID, needed gold and value, and a result given as
 * type, string ID and value, plus its helper.
 */
namespace GameAsset
{
    public class T_Camp_Craft_Item : IAssetData
    {
        public int ID;
        public string _strID;
        public int _need_gold;
        public int _need_value;
        public string _result_type;
        public string _result_strID;
        public int _result_value;

        public T_Camp_Craft_Item()
        {
            this.ID = 0;
            this._strID = string.Empty;
            this._need_gold = 0;
            this._need_value = 0;
            this._result_type = string.Empty;
            this._result_strID = string.Empty;
            this._result_value = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// This table has no code or index column, so GetCode and GetIndex both return 0.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_Camp_Craft_Item_Helper : AssetHelper<T_Camp_Craft_Item>, IAssetHelper
    {
    }
}
