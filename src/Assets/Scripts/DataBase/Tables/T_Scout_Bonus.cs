/*
 * Holds one scout bonus row: an ID, a string key and a negotiation value kept as text rather than
 * a number. Code and index are always 0, and the helper only inherits AssetHelper.
 */
namespace GameAsset
{
    public class T_Scout_Bonus : IAssetData
    {
        public int ID;
        public string _strID;
        public string _nego_value;

        public T_Scout_Bonus()
        {
            this.ID = 0;
            this._strID = string.Empty;
            this._nego_value = string.Empty;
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

    public class T_Scout_Bonus_Helper : AssetHelper<T_Scout_Bonus>, IAssetHelper
    {
    }
}
