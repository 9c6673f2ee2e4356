/*
 * Holds one billing shop row: a product type, separate Google and iOS product IDs, a KRW price, a
 * reward, purchase limits, a sale window and display settings. GetIndex returns _index and GetCode
 * returns 0. The helper adds nothing to AssetHelper.
 */
namespace GameAsset
{
    public class T_Shop_Billing : IAssetData
    {
        public int ID;
        public int _index;
        public string _strID;
        public string _product_type;
        public string _productID_google;
        public string _productID_IOS;
        public int _price_KRW;
        public string _reward_type;
        public string _reward_strID;
        public int _reward_value;
        public string _bonus_desc;
        public int _packageID;
        public int _period;
        public int _daily_limit;
        public int _account_limit;
        /// <summary>
        /// The sale window is kept as two plain strings. Nothing here parses them, so their format
        /// matters only to the code that reads them.
        /// </summary>
        public string _start_date;
        public string _end_date;
        public string _showing_flag;
        public int _showing_order;
        public string _res_name;

        /// <summary>
        /// Strings start empty and numbers start at 0, so an unset period or limit reads as 0.
        /// </summary>
        public T_Shop_Billing()
        {
            this.ID = 0;
            this._index = 0;
            this._strID = string.Empty;
            this._product_type = string.Empty;
            this._productID_google = string.Empty;
            this._productID_IOS = string.Empty;
            this._price_KRW = 0;
            this._reward_type = string.Empty;
            this._reward_strID = string.Empty;
            this._reward_value = 0;
            this._bonus_desc = string.Empty;
            this._packageID = 0;
            this._period = 0;
            this._daily_limit = 0;
            this._account_limit = 0;
            this._start_date = string.Empty;
            this._end_date = string.Empty;
            this._showing_flag = string.Empty;
            this._showing_order = 0;
            this._res_name = string.Empty;
        }

        public int GetAssetID()
        {
            return ID;
        }
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return _index;
        }
    }

    public class T_Shop_Billing_Helper : AssetHelper<T_Shop_Billing>, IAssetHelper
    {
    }
}
