/*
 * Plain data row describing one thirst band by _thirst_min, _thirst_max and _decrease_stat_value.
 * It declares no IAssetData members, and both constructors only assign fields, to zero by default.
 */
namespace GameAsset
{
	public class T_Character_Thirst_Info
	{
		public int ID;
		public int _index;
		public int _thirst_min;
		public int _thirst_max;
		public int _decrease_stat_value;

		public T_Character_Thirst_Info()
        {
			ID = 0;
_index = 0;
_thirst_min = 0;
_thirst_max = 0;
_decrease_stat_value = 0;
		}

		public T_Character_Thirst_Info( int ID , int _index , int _thirst_min , int _thirst_max , int _decrease_stat_value )
        {
			this.ID = ID;
			this._index = _index;
			this._thirst_min = _thirst_min;
			this._thirst_max = _thirst_max;
			this._decrease_stat_value = _decrease_stat_value;
        }
		~T_Character_Thirst_Info()
		{
		}
			}
}
