/*
 * Holds one cube reward row. ID and _index identify it and _str_ID names it, while _pdf and
 * _max_count are plain integers. The reward itself is described by a type string, a string ID and
 * an integer value. Through IAssetData the row reports ID and _index, and GetCode is fixed at 0.
 */
namespace GameAsset
{
	public class T_Field_Cube_Reward : IAssetData
    {
		/// <summary>
		/// The three string fields start as string.Empty rather than null, so code reading a
		/// default-constructed row gets empty text from them.
		/// </summary>
		public T_Field_Cube_Reward()
        {
			ID = 0;
			_index = 0;
			_str_ID = string.Empty;
			_pdf = 0;
			_max_count = 0;
			_reward_type = string.Empty;
			_reward_strID = string.Empty;
			_reward_value = 0;

		}

		public T_Field_Cube_Reward(int ID, int _index, string _str_ID, int _pdf, int _max_count, string _reward_type, string _reward_strID, int _reward_value)
        {
			this.ID = ID;
			this._index = _index;
			this._str_ID = _str_ID;
			this._pdf = _pdf;
			this._max_count = _max_count;
			this._reward_type = _reward_type;
			this._reward_strID = _reward_strID;
			this._reward_value = _reward_value;

		}

		public int ID;
		public int _index;
		public string _str_ID;
		public int _pdf;
		public int _max_count;
		public string _reward_type;
		public string _reward_strID;
		public int _reward_value;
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
