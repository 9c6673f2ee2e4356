/*
 * Holds one row of an item ticket table: a numeric ID, a string key and five integer columns, all
 * starting at 0 or empty. GetAssetID returns the ID, but GetCode and GetIndex give 0 for every
 * row. The empty helper class takes all its behaviour from AssetHelper.
 */
namespace GameAsset
{
    public class T_Item_Ticket_Info : IAssetData
    {
        public int ID;
        public string _strID;
        public int _1;
        public int _2;
        public int _3;
        public int _4;
        public int _5;

        public T_Item_Ticket_Info()
        {
            this.ID = 0;
            this._strID = string.Empty;
            this._1 = 0;
            this._2 = 0;
            this._3 = 0;
            this._4 = 0;
            this._5 = 0;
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
            return 0;
        }
    }

    public class T_Item_Ticket_Info_Helper : AssetHelper<T_Item_Ticket_Info>, IAssetHelper
    {
    }
}
