/*
 * Row type for the item info table: a string ID, an effect given as type, string ID and value,
 * usability, stack limit, buy and sell prices and a resource name, plus its helper.
 */
namespace GameAsset
{
    public class T_Item_Info : IAssetData
    {
        public int ID;
        public string _str_ID;
        public string _effect_type;
        public string _effect_strID;
        public int _effect_value;
        /// <summary>
        /// _is_usable is an int column, not a bool, and a new row starts at 0.
        /// </summary>
        public int _is_usable;
        public int _max_stack;
        public int _buying_price;
        public int _selling_price;
        public string _res_name;

        public T_Item_Info()
        {
            this.ID = 0;
            this._str_ID = string.Empty;
            this._effect_type = string.Empty;
            this._effect_strID = string.Empty;
            this._effect_value = 0;
            this._is_usable = 0;
            this._max_stack = 0;
            this._buying_price = 0;
            this._selling_price = 0;
            this._res_name = string.Empty;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// Code and index are both fixed at 0.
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

    public class T_Item_Info_Helper : AssetHelper<T_Item_Info>, IAssetHelper
    {
    }
}
