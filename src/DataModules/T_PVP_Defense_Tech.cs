/*
 * Holds one level of one PVP defense tech: its level, the tech exp that level needs, a resource
 * name, an option type and a value. IAssetData sees it through ID and index, and GetCode returns
 * 0.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_PVP_Defense_Tech : IAssetData
	{
		public			int				    ID;
		public			int				    _index;
		public			string	_strID;
		public			int				    _tech_level;
		public			int				    _need_tech_exp;
		public			string	_res_name;
		public			string	_tech_option_type;
		public			int				    _value;

		public			T_PVP_Defense_Tech()
		{
			ID = 0;
			_index = 0;
			_strID						= string.Empty;
			_tech_level = 0;
			_need_tech_exp = 0;
			_res_name						= string.Empty;
			_tech_option_type						= string.Empty;
			_value = 0;
		}

		/// <summary>
		/// Arguments are stored exactly as given, with no check, so a null string passed in stays
		/// null, unlike after the default constructor.
		/// </summary>
		public			T_PVP_Defense_Tech(
				int				    ID
			, int				    _index
			, string	_strID
			, int				    _tech_level
			, int				    _need_tech_exp
			, string	_res_name
			, string	_tech_option_type
			, int				    _value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._tech_level = _tech_level;
			this._need_tech_exp = _need_tech_exp;
			this._res_name = _res_name;
			this._tech_option_type = _tech_option_type;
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
