/*
 * Plain data row pairing a string key with an int value. Both constructors set all four fields,
 * the parameterless one to 0 or an empty string.
 */
namespace GameAsset
{
	public class T_Character_Thirst_Common
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _value;

		public T_Character_Thirst_Common()
        {
			ID = 0;
_index = 0;
_strID = string.Empty;
_value = 0;
		}

		public T_Character_Thirst_Common( int ID , int _index , string _strID , int _value )
        {
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._value = _value;
        }
		~T_Character_Thirst_Common()
		{
		}
			}
}
