
/*
 * Plain record for one dungeon wave row, implementing IAssetData through GetAssetID and GetIndex.
 * Its four _pointN_pdf fields, the monster count bounds, the wave number and the wave gold are
 * ints, while _monster_box_ID is stored as a string.
 */
namespace GameAsset
{
	public class T_Dungeon_Wave_Info : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _point1_pdf;
		public int _point2_pdf;
		public int _point3_pdf;
		public int _point4_pdf;
		public string _monster_box_ID;
		public int _monster_min;
		public int _monster_max;
		public int _wave_number;
		public int _wave_gold;

		public T_Dungeon_Wave_Info()
        {
			// Sets every int to 0 and every string to empty, so no field starts null.
			ID = 0;
_index = 0;
_strID = string.Empty;
_point1_pdf = 0;
_point2_pdf = 0;
_point3_pdf = 0;
_point4_pdf = 0;
_monster_box_ID = string.Empty;
_monster_min = 0;
_monster_max = 0;
_wave_number = 0;
_wave_gold = 0;
		}

		public T_Dungeon_Wave_Info( int ID , int _index , string _strID , int _point1_pdf , int _point2_pdf , int _point3_pdf , int _point4_pdf , string _monster_box_ID , int _monster_min , int _monster_max , int _wave_number , int _wave_gold )
        {
			// Copies each argument into the same-named field. No check ties _monster_min to
			// _monster_max, so a row with min above max is stored as given.
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._point1_pdf = _point1_pdf;
			this._point2_pdf = _point2_pdf;
			this._point3_pdf = _point3_pdf;
			this._point4_pdf = _point4_pdf;
			this._monster_box_ID = _monster_box_ID;
			this._monster_min = _monster_min;
			this._monster_max = _monster_max;
			this._wave_number = _wave_number;
			this._wave_gold = _wave_gold;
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
