/*
 * Defines the zone table record with its zone number, cube settings, required zone and level,
 * party limit, shop and treasure-room chances and lock material cost, and the same IAssetData
 * accessors as the other table records.
 */
using UnityEngine;

namespace GameAsset {
	/// <summary>
	/// 존 데이터
	/// </summary>
	public class T_Field_Zone_Info : IAssetData
	{
		/// <summary>
		/// Returned by GetAssetID, while _index is what GetIndex returns and GetCode always returns
		/// 0.
		/// </summary>
		public int ID;	//<@ 아이디
		public int _index;	//<@ 인덱스
		public int _zone;	//<@ 존
		public string _cube_type;	//<@ 큐브타입
		public int _cube_value;	//<@ 큐브값
		public int _mode;	//<@ 모드
		public int _need_zone;	//<@ 필요존
		public int _need_lv;	//<@ 필요레벨
		public string _difficulty_name;	//<@ 난이도명
		public int _tile_set;	//<@ 타일 변경 세트
		public int _max_party_member;	//<@ 최대 파티원
		public int _mart_pct;	//<@ 상점 나타날 확률
		public string _mart_strID;	//<@ 상점 key값
		/// <summary>
		/// Worked example: a value of 250 gives 250 / 10000 = 2.5%.
		/// </summary>
		public int _extra_dungeon_pct;	//<@ 보물 던젼 확률(분모 10000)
		public string _extra_dungeon_box;	//<@ 보물의 방 상자
		public string _need_material_strID;	//<@ 소모 재료(자물쇠) ID
		/// <summary>
		/// The only short field. The full constructor also takes a short, so an int argument needs
		/// an explicit cast, and the value is limited to -32768 to 32767.
		/// </summary>
		public short _need_material_value;	//<@ 소모 재료(자물쇠)수량

		
		//생성자
		public T_Field_Zone_Info(){
			//<@ Default parameter
			ID = 0;
			_index = 0;
			_zone = 0;
			_cube_type = string.Empty;
			_cube_value = 0;
			_mode = 0;
			_need_zone = 0;
			_need_lv = 0;
			_difficulty_name = string.Empty;
			_tile_set = 0;
			_max_party_member = 0;
			_mart_pct = 0;
			_mart_strID = string.Empty;
			_extra_dungeon_pct = 0;
			_extra_dungeon_box = string.Empty;
			_need_material_strID = string.Empty;
			_need_material_value = 0;
		}
		/// <summary>
		/// Copies all seventeen arguments by position in field order, without validation.
		/// </summary>
		public T_Field_Zone_Info( int ID, int _index, int _zone, string _cube_type, int _cube_value, int _mode, int _need_zone, int _need_lv, string _difficulty_name, int _tile_set, int _max_party_member, int _mart_pct, string _mart_strID, int _extra_dungeon_pct, string _extra_dungeon_box, string _need_material_strID, short _need_material_value )
		{
			this.ID = ID;
			this._index = _index;
			this._zone = _zone;
			this._cube_type = _cube_type;
			this._cube_value = _cube_value;
			this._mode = _mode;
			this._need_zone = _need_zone;
			this._need_lv = _need_lv;
			this._difficulty_name = _difficulty_name;
			this._tile_set = _tile_set;
			this._max_party_member = _max_party_member;
			this._mart_pct = _mart_pct;
			this._mart_strID = _mart_strID;
			this._extra_dungeon_pct = _extra_dungeon_pct;
			this._extra_dungeon_box = _extra_dungeon_box;
			this._need_material_strID = _need_material_strID;
			this._need_material_value = _need_material_value;
		}


		public int GetAssetID()
		{
			return this.ID;
		}

		public int GetCode()
		{
			return 0;
		}
		public int GetIndex()
		{
			return this._index;
		}
	}
}//namespace GameAsset
