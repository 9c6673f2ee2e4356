/*
 * Row type for the coffin slot table: an ID, an index, and a cost given as a type string and a
 * value, plus its helper.
 */
namespace GameAsset
{
    public class T_Camp_Coffin_Slot : IAssetData
    {
        public int ID;
        public int _index;
        public string _cost_type;
        public int _cost_value;

        /// <summary>
        /// New rows start with an empty string and zeros, never with nulls.
        /// </summary>
        public T_Camp_Coffin_Slot()
        {
            this.ID = 0;
            this._index = 0;
            this._cost_type = string.Empty;
            this._cost_value = 0;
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

    public class T_Camp_Coffin_Slot_Helper : AssetHelper<T_Camp_Coffin_Slot>, IAssetHelper
    {
    }
}
