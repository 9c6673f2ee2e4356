/*
 * Holds one equipment item record as public fields, filled either with zeros and empty strings by
 * the parameterless constructor or from the second constructor's arguments. The IAssetData getters
 * return the ID and _index fields, while GetCode returns a fixed zero.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

namespace GameAsset
{
	public class T_Item_Equip_Info : IAssetData
	{
		/// <summary>
		/// Sets every int to zero and every string to empty rather than null, so an instance built
		/// here has no null strings until a field is reassigned.
		/// </summary>
		public T_Item_Equip_Info()
		{
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_equip_type_strID = string.Empty;
			_equip_grade = 0;
			_is_unique = 0;
			_need_level = 0;
			_ATK_min = 0;
			_ATK_max = 0;
			_DEF_min = 0;
			_DEF_max = 0;
			_STR_min = 0;
			_STR_max = 0;
			_AGI_min = 0;
			_AGI_max = 0;
			_INT_min = 0;
			_INT_max = 0;
			_selling_price = 0;
			_skillbox_strID_1 = string.Empty;
			_skillbox_strID_2 = string.Empty;
			_skillbox_strID_3 = string.Empty;
			_res_name = string.Empty;
		}
		
		/// <summary>
		/// The parameters share the field names, so each assignment needs this. to reach the field.
		/// Arguments are stored exactly as given, so null strings pass straight through.
		/// </summary>
		public T_Item_Equip_Info(int ID, int _index, string _strID, string _equip_type_strID, int _equip_grade, int _is_unique, int _need_level, int _ATK_min, int _ATK_max, int _DEF_min, int _DEF_max, int _STR_min, int _STR_max, int _AGI_min, int _AGI_max, int _INT_min, int _INT_max, int _selling_price, string _skillbox_strID_1, string _skillbox_strID_2, string _skillbox_strID_3, string _res_name)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._equip_type_strID = _equip_type_strID;
			this._equip_grade = _equip_grade;
			this._is_unique = _is_unique;
			this._need_level = _need_level;
			this._ATK_min = _ATK_min;
			this._ATK_max = _ATK_max;
			this._DEF_min = _DEF_min;
			this._DEF_max = _DEF_max;
			this._STR_min = _STR_min;
			this._STR_max = _STR_max;
			this._AGI_min = _AGI_min;
			this._AGI_max = _AGI_max;
			this._INT_min = _INT_min;
			this._INT_max = _INT_max;
			this._selling_price = _selling_price;
			this._skillbox_strID_1 = _skillbox_strID_1;
			this._skillbox_strID_2 = _skillbox_strID_2;
			this._skillbox_strID_3 = _skillbox_strID_3;
			this._res_name = _res_name;
		}

		public int GetAssetID()
		{
			return this.ID;
		}

		/// <summary>
		/// Returns zero whatever the record's fields hold.
		/// </summary>
		public int GetCode()
		{
			return 0;
		}

		public int GetIndex()
		{
			return this._index;
		}

		/// <summary>
		/// Callers can set these public fields directly after construction, and GetAssetID and
		/// GetIndex then return the new ID and _index values.
		/// </summary>
		public int ID;
		public int _index;
		public string _strID;
		public string _equip_type_strID;
		public int _equip_grade;
		public int _is_unique;
		public int _need_level;
		public int _ATK_min;
		public int _ATK_max;
		public int _DEF_min;
		public int _DEF_max;
		public int _STR_min;
		public int _STR_max;
		public int _AGI_min;
		public int _AGI_max;
		public int _INT_min;
		public int _INT_max;
		public int _selling_price;
		public string _skillbox_strID_1;
		public string _skillbox_strID_2;
		public string _skillbox_strID_3;
		public string _res_name;
	}
}
