/*
 * Holds one PvP arena row: an arena level and the arena experience it needs, a resource name, an
 * option type, a target type and target ID, and a value. GetIndex returns _index and GetCode
 * returns 0.
 */
namespace GameAsset
{
	public class T_PVP_Arena : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _arena_level;
		public int _need_arena_exp;
		public string _res_name;
		public string _arena_option_type;
		public string _target_type;
		public string _target_ID;
		public int _value;

		public T_PVP_Arena()
		{
		}

		/// <summary>
		/// The parameterless constructor leaves the strings null. This one sets every field from
		/// the argument of the same name.
		/// </summary>
		public T_PVP_Arena(int ID, int _index, string _strID, int _arena_level, int _need_arena_exp, string _res_name, string _arena_option_type, string _target_type, string _target_ID, int _value)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._arena_level = _arena_level;
			this._need_arena_exp = _need_arena_exp;
			this._res_name = _res_name;
			this._arena_option_type = _arena_option_type;
			this._target_type = _target_type;
			this._target_ID = _target_ID;
			this._value = _value;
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
}
