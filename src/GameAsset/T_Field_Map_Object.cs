/*
 * Holds one row of object data (ID, index, string ID, two int flags, a resource name and reward
 * fields) and exposes its ID and index through the IAssetData accessors.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_Field_Map_Object : IAssetData
	{
		public int		ID;
		public int		_index;
		public string		_object_strID;
		public int		_is_vanished;
		public int		_is_shining;
		public string		_res_name;
		public string		_reward_type;
		public string		_reward_ID;
		public int		_reward_value;

		/// <summary>
		/// Strings start as empty rather than null, while the other constructor copies its
		/// arguments as given, nulls included.
		/// </summary>
		public T_Field_Map_Object()
		{
			ID				= 0;
			_index			= 0;
			_object_strID		= string.Empty;
			_is_vanished		= 0;
			_is_shining			= 0;
			_res_name		= string.Empty;
			_reward_type		= string.Empty;
			_reward_ID		= string.Empty;
			_reward_value		= 0;
		}

		public T_Field_Map_Object(int ID,int _index,string _object_strID,int _is_vanished,int _is_shining,string _res_name,string _reward_type,string _reward_ID,int _reward_value)
		{
			// The fields need the this. prefix because the parameters share their names.
			this.ID				= ID;
			this._index			= _index;
			this._object_strID		= _object_strID;
			this._is_vanished		= _is_vanished;
			this._is_shining			= _is_shining;
			this._res_name		= _res_name;
			this._reward_type		= _reward_type;
			this._reward_ID		= _reward_ID;
			this._reward_value		= _reward_value;
		}
		// basis override function
		public int GetAssetID()
		{
			return ID;
		}
		public int GetCode()
		{
			// default(int) is 0, so every instance returns 0 here.
			return default(int); 
		}
		public int GetIndex()
		{
			return _index;
		}
	}
}
