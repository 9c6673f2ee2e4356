
/*
 * Plain record for one unsealing cost row, implementing IAssetData with GetAssetID returning ID
 * and GetIndex returning _index. The parameterless constructor sets every field to 0 or an empty
 * string. The full constructor copies arguments into the same-named fields, which is why this. is
 * needed.
 */
namespace GameAsset
{
	public class T_Character_Unsealing : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _character_grade;
		public int _need_gold;
		public string _need_type;
		public string _need_strID;
		public int _need_value;

		public T_Character_Unsealing()
        {
			ID = 0;
_index = 0;
_strID = string.Empty;
_character_grade = 0;
_need_gold = 0;
_need_type = string.Empty;
_need_strID = string.Empty;
_need_value = 0;
		}

		public T_Character_Unsealing( int ID , int _index , string _strID , int _character_grade , int _need_gold , string _need_type , string _need_strID , int _need_value )
        {
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._character_grade = _character_grade;
			this._need_gold = _need_gold;
			this._need_type = _need_type;
			this._need_strID = _need_strID;
			this._need_value = _need_value;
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
