/*
 * Holds one friendship-point row that pairs a string key with an integer value, plus the ID and
 * index reported through IAssetData.
 */
namespace GameAsset
{
    public class T_Character_Friendship_Acq_Point : IAssetData
    {
        public int ID;
        public int _index;
        public string _strID;
        public int _value;

        public T_Character_Friendship_Acq_Point()
        {
            ID = 0;
            _index = 0;
            // Starts the key as an empty string rather than null; the other constructor stores
            // whatever it is given, null included.
            _strID = string.Empty;
            _value = 0;
        }
        public T_Character_Friendship_Acq_Point(int ID, int _index, string _strID, int _value)
        {
            this.ID = ID;
            this._index = _index;
            this._strID = _strID;
            this._value = _value;
        }

        public int GetAssetID() { return ID; }
        public int GetCode() { return 0; }
        public int GetIndex() { return _index; }
    }
}
