
/*
 * Plain record for one dungeon creation row, implementing IAssetData so generic asset code can
 * read ID through GetAssetID and _index through GetIndex.
 */
namespace GameAsset
{
	public class T_Dungeon_Creation : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public string _need_material_strID;
		public int _need_material_value;
		public int _duration;
		public int _commission_pct;
		public int _my_chance;
		public int _friend_chance;

		/// <summary>
		/// Leaves no string null, so an unset material or strID field reads as an empty string.
		/// </summary>
		public T_Dungeon_Creation()
        {
			ID = 0;
_index = 0;
_strID = string.Empty;
_need_material_strID = string.Empty;
_need_material_value = 0;
_duration = 0;
_commission_pct = 0;
_my_chance = 0;
_friend_chance = 0;
		}

		public T_Dungeon_Creation( int ID , int _index , string _strID , string _need_material_strID , int _need_material_value , int _duration , int _commission_pct , int _my_chance , int _friend_chance )
        {
			// Parameters shadow the fields, hence this. Values are stored as given, with no check
			// that _commission_pct or the chance fields lie in any range.
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._need_material_strID = _need_material_strID;
			this._need_material_value = _need_material_value;
			this._duration = _duration;
			this._commission_pct = _commission_pct;
			this._my_chance = _my_chance;
			this._friend_chance = _friend_chance;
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
