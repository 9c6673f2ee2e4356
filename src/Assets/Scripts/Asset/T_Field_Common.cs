/*
 * Holds one named numeric setting row made of an ID, a string key, an index and an integer value.
 * Through IAssetData, GetAssetID returns ID, GetIndex returns _index and GetCode is fixed at 0.
 */
namespace GameAsset
{
	public class T_Field_Common : IAssetData
    {
		public T_Field_Common()
        {
			ID = 0;
			_str_ID = string.Empty;
			_index = 0;
			_value = 0;

		}

		public T_Field_Common(int ID, string _str_ID, int _index, int _value)
        {
			this.ID = ID;
			this._str_ID = _str_ID;
			this._index = _index;
			this._value = _value;

		}

		public int ID;
		public string _str_ID;
		public int _index;
		public int _value;
		#region IAssetData implementation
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
        #endregion
    }


}
