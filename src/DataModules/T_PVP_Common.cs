/*
 * One PVP constant: a strID name and an int value, with ID and index returned through IAssetData;
 * the default constructor sets the name to string.Empty rather than null.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_PVP_Common : IAssetData
	{
		public			int				    ID;
		public			int				    _index;
		public			string	_strID;
		public			int				    _value;

		public			T_PVP_Common()
		{
			ID = 0;
			_index = 0;
			_strID						= string.Empty;
			_value = 0;
		}

		public			T_PVP_Common(
				int				    ID
			, int				    _index
			, string	_strID
			, int				    _value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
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
