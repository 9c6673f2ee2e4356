
/*
 * Plain record for one character skin row, implementing IAssetData so generic asset code can read
 * its ID and index. Its fields are public and mutable. The parameterless constructor fills every
 * field with 0 or an empty string, and the full constructor copies each argument into the field of
 * the same name.
 */
namespace GameAsset
{
	public class T_Character_Skin_Info : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public string _skin_type;
		public int _skin_index;
		public string _res_name;
		public string _link_character_strID;
		public int _price_KRW;
		public string _option_type;
		public string _target_type;
		public string _target_ID;
		public int _option_value;
		public int _gender;
		public int _voice_type;

		public T_Character_Skin_Info()
        {
			// No string field is left null here, so a field never assigned afterwards reads as an
			// empty string rather than null.
			ID = 0;
_index = 0;
_strID = string.Empty;
_skin_type = string.Empty;
_skin_index = 0;
_res_name = string.Empty;
_link_character_strID = string.Empty;
_price_KRW = 0;
_option_type = string.Empty;
_target_type = string.Empty;
_target_ID = string.Empty;
_option_value = 0;
_gender = 0;
_voice_type = 0;
		}

		public T_Character_Skin_Info( int ID , int _index , string _strID , string _skin_type , int _skin_index , string _res_name , string _link_character_strID , int _price_KRW , string _option_type , string _target_type , string _target_ID , int _option_value , int _gender , int _voice_type )
        {
			// Parameters share the field names, so this. is needed to reach the fields. Arguments
			// are stored as given, with no null or range check.
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._skin_type = _skin_type;
			this._skin_index = _skin_index;
			this._res_name = _res_name;
			this._link_character_strID = _link_character_strID;
			this._price_KRW = _price_KRW;
			this._option_type = _option_type;
			this._target_type = _target_type;
			this._target_ID = _target_ID;
			this._option_value = _option_value;
			this._gender = _gender;
			this._voice_type = _voice_type;
        }

		public int GetAssetID()
        {
			return ID;
        }

		public int GetCode()
		{
			int code = 0;

			return code;
		}

		public int GetIndex()
		{
			return _index;
		}

			}
}
