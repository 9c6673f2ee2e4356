/*
 * Holds one row of story chapter reward data: a chapter index plus five fixed reward slots, each
 * made of a type string, a string ID and an int value, kept as numbered parallel fields rather
 * than an array. As an IAssetData it reports ID as its asset ID and _index as its index, while its
 * code is a constant.
 */
namespace GameAsset
{
	public class T_Story_Chapter_Reward : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _chapter_index;
		public string _reward_type_1;
		public string _reward_strID_1;
		public int _reward_value_1;
		public string _reward_type_2;
		public string _reward_strID_2;
		public int _reward_value_2;
		public string _reward_type_3;
		public string _reward_strID_3;
		public int _reward_value_3;
		public string _reward_type_4;
		public string _reward_strID_4;
		public int _reward_value_4;
		public string _reward_type_5;
		public string _reward_strID_5;
		public int _reward_value_5;

		/// <summary>
		/// Sets every string to string.Empty and every int to 0, so a default instance has no null
		/// fields and each of the five slots starts with value 0.
		/// </summary>
		public T_Story_Chapter_Reward()
		{
			this.ID = 0;
			this._index = 0;
			this._strID = string.Empty;
			this._chapter_index = 0;
			this._reward_type_1 = string.Empty;
			this._reward_strID_1 = string.Empty;
			this._reward_value_1 = 0;
			this._reward_type_2 = string.Empty;
			this._reward_strID_2 = string.Empty;
			this._reward_value_2 = 0;
			this._reward_type_3 = string.Empty;
			this._reward_strID_3 = string.Empty;
			this._reward_value_3 = 0;
			this._reward_type_4 = string.Empty;
			this._reward_strID_4 = string.Empty;
			this._reward_value_4 = 0;
			this._reward_type_5 = string.Empty;
			this._reward_strID_5 = string.Empty;
			this._reward_value_5 = 0;
		}

		/// <summary>
		/// Copies each argument into the field of the same name with no checks, so null strings or
		/// negative values are stored unchanged; arguments come grouped per slot as type, strID,
		/// value for slots 1 to 5.
		/// </summary>
		public T_Story_Chapter_Reward(int ID, int _index, string _strID, int _chapter_index, string _reward_type_1, string _reward_strID_1, int _reward_value_1, string _reward_type_2, string _reward_strID_2, int _reward_value_2, string _reward_type_3, string _reward_strID_3, int _reward_value_3, string _reward_type_4, string _reward_strID_4, int _reward_value_4, string _reward_type_5, string _reward_strID_5, int _reward_value_5)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._chapter_index = _chapter_index;
			this._reward_type_1 = _reward_type_1;
			this._reward_strID_1 = _reward_strID_1;
			this._reward_value_1 = _reward_value_1;
			this._reward_type_2 = _reward_type_2;
			this._reward_strID_2 = _reward_strID_2;
			this._reward_value_2 = _reward_value_2;
			this._reward_type_3 = _reward_type_3;
			this._reward_strID_3 = _reward_strID_3;
			this._reward_value_3 = _reward_value_3;
			this._reward_type_4 = _reward_type_4;
			this._reward_strID_4 = _reward_strID_4;
			this._reward_value_4 = _reward_value_4;
			this._reward_type_5 = _reward_type_5;
			this._reward_strID_5 = _reward_strID_5;
			this._reward_value_5 = _reward_value_5;
		}

		/// <summary>
		/// Returns ID, which is kept separately from the _index returned by GetIndex; nothing here
		/// ties the two together.
		/// </summary>
		public int GetAssetID()
		{
			return ID;
		}

		/// <summary>
		/// Returns 0 for every instance, whatever the reward fields hold.
		/// </summary>
		public int GetCode()
		{
			return 0;
		}

		/// <summary>
		/// Returns _index, not _chapter_index, so rows from the same chapter can still report
		/// different indices.
		/// </summary>
		public int GetIndex()
		{
			return _index;
		}
	}
}
