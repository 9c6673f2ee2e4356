
/*
 * Defines the row type for a mart goods table and a helper that fills that table with built-in
 * rows. Each T_Field_Mart_Bachiri row holds a mart level, a goods type string, an appearance
 * percentage, and min/max ranges for hp value, mp value and cost. The helper's RegistryDefaultData
 * calls RegistData once per row. RegistData builds the row and passes it to the inherited Add,
 * keyed by ID, a code of 0 and _index. The IAssetHelper members forward JSON reads and writes to
 * the inherited AssetHelper methods of the same names.
 */
namespace GameAsset
{
	/// <summary>
	/// Bachiri (번역불가) Mart 관련 테이블
	/// </summary>
	public class T_Field_Mart_Bachiri : IAssetData
	{
		/// <summary>
		/// Asset key returned by GetAssetID and passed first to Add. In the built-in rows it is
		/// always 413000 plus _index, e.g. 413037 for index 37.
		/// </summary>
		public int	ID								;
		public int  _index                          ;	// 엑셀에서 사용하는 인덱스 
		public int  _mart_level	                    ;	// 상점 레벨
		/// <summary>
		/// The built-in rows use only five names: SLEEP, ORDER_FOOD, KARAOKE, REFRESHMENTS and
		/// BREAKTIME. Nothing in this class checks the value.
		/// </summary>
		public string _goods_type                   ;	// 구매 상품
		/// <summary>
		/// The built-in rows use 100 for REFRESHMENTS and 25 for every other goods type.
		/// </summary>
		public int  _appearance_pct	                ;	// 등장 확률(%)
		/// <summary>
		/// In every built-in row, each min/max pair here and below has min no greater than max. A
		/// 0/0 pair, such as hp for KARAOKE, is a range that holds only zero.
		/// </summary>
		public int  _hp_value_min                   ;	// hp 가치 최소량
		public int  _hp_value_max                   ;	// hp 가치 최대량
		public int  _mp_value_min                   ;	// mp 가치 최소량
		public int  _mp_value_max                   ;	// mp 가치 최대량
		/// <summary>
		/// In the built-in rows, only the cost pair changes with _mart_level; the hp and mp ranges
		/// are the same at every level.
		/// </summary>
		public int  _cost_min                       ;	// 구매 비용 최소
		public int  _cost_max                       ;	// 구매 비용 최대

		/// <summary>
		/// Leaves every number at 0 and sets _goods_type to an empty string rather than null.
		/// </summary>
		public T_Field_Mart_Bachiri()
		{
			ID = 0;
			_index = 0;
			_mart_level = 0;
			_goods_type = string.Empty;
			_appearance_pct = 0;
			_hp_value_min = 0;
			_hp_value_max = 0;
			_mp_value_min = 0;
			_mp_value_max = 0;
			_cost_min = 0;
			_cost_max = 0;
		}

		/// <summary>
		/// Copies each argument into the field of the same name as given, without range checks.
		/// RegistData builds every row through this constructor.
		/// </summary>
		public T_Field_Mart_Bachiri(int ID, int _index, int _mart_level, string _goods_type, int _appearance_pct, int _hp_value_min, int _hp_value_max, int _mp_value_min, int _mp_value_max, int _cost_min, int _cost_max)
		{
			this.ID = ID;
			this._index = _index;
			this._mart_level = _mart_level;
			this._goods_type = _goods_type;
			this._appearance_pct = _appearance_pct;
			this._hp_value_min = _hp_value_min;
			this._hp_value_max = _hp_value_max;
			this._mp_value_min = _mp_value_min;
			this._mp_value_max = _mp_value_max;
			this._cost_min = _cost_min;
			this._cost_max = _cost_max;
		}


		public int GetAssetID() { return ID; }
		/// <summary>
		/// Always returns 0, the same code RegistData passes as Add's second argument, so every row
		/// in this table shares one code.
		/// </summary>
		public int GetCode() { return 0; }
		public int GetIndex() { return _index; }		
	}


	/// <summary>
	/// Bachiri Table Helper
	/// </summary>
	public class T_Field_Mart_Bachiri_Helper : AssetHelper<T_Field_Mart_Bachiri>, IAssetHelper
	{
		/// <summary>
		/// Adds no rows itself; calling RegistryDefaultData registers the built-in set.
		/// </summary>
		public T_Field_Mart_Bachiri_Helper()
		{

		}

		/// <summary>
		/// Mart Goods 등록
		/// </summary>
		public bool RegistData(int ID, int _index, int _mart_level, string _goods_type, int _appearance_pct, int _hp_value_min, int _hp_value_max, int _mp_value_min, int _mp_value_max, int _cost_min, int _cost_max)
		{
			// The same ID and _index are stored in the row and also passed to Add, so the keys Add
			// receives always match what GetAssetID and GetIndex return for that row.
			T_Field_Mart_Bachiri ret = new T_Field_Mart_Bachiri(ID, _index, _mart_level, _goods_type, _appearance_pct, _hp_value_min, _hp_value_max, _mp_value_min, _mp_value_max, _cost_min, _cost_max);
			// Returns Add's result unchanged; the second argument is the fixed code 0, matching
			// GetCode.
			return base.Add(ID, 0, _index, ret);
		}

		/// <summary>
		/// Bachiri 기본 내장 데이터
		/// </summary>
		public override void RegistryDefaultData()
		{
			// Rows come in blocks of five per mart level, for levels 1 to 20, always in the order
			// SLEEP, ORDER_FOOD, KARAOKE, REFRESHMENTS, BREAKTIME. So _mart_level equals (_index +
			// 4) / 5 in integer division; e.g. index 37 gives 41 / 5 = 8, matching row 413037 at
			// level 8.
			RegistData(413001, 1, 1, "SLEEP", 25, 65, 75, 55, 65, 300, 900);
			RegistData(413002, 2, 1, "ORDER_FOOD", 25, 35, 45, 0, 0, 200, 600);
			RegistData(413003, 3, 1, "KARAOKE", 25, 0, 0, 35, 39, 200, 600);
			RegistData(413004, 4, 1, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 300);
			RegistData(413005, 5, 1, "BREAKTIME", 25, 23, 25, 25, 25, 100, 400);
			RegistData(413006, 6, 2, "SLEEP", 25, 65, 75, 55, 65, 300, 900);
			RegistData(413007, 7, 2, "ORDER_FOOD", 25, 35, 45, 0, 0, 200, 600);
			RegistData(413008, 8, 2, "KARAOKE", 25, 0, 0, 35, 39, 200, 600);
			RegistData(413009, 9, 2, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 300);
			RegistData(413010, 10, 2, "BREAKTIME", 25, 23, 25, 25, 25, 100, 400);
			RegistData(413011, 11, 3, "SLEEP", 25, 65, 75, 55, 65, 300, 1000);
			RegistData(413012, 12, 3, "ORDER_FOOD", 25, 35, 45, 0, 0, 200, 700);
			RegistData(413013, 13, 3, "KARAOKE", 25, 0, 0, 35, 39, 200, 700);
			RegistData(413014, 14, 3, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 300);
			RegistData(413015, 15, 3, "BREAKTIME", 25, 23, 25, 25, 25, 100, 500);
			RegistData(413016, 16, 4, "SLEEP", 25, 65, 75, 55, 65, 300, 1100);
			RegistData(413017, 17, 4, "ORDER_FOOD", 25, 35, 45, 0, 0, 200, 700);
			RegistData(413018, 18, 4, "KARAOKE", 25, 0, 0, 35, 39, 200, 700);
			RegistData(413019, 19, 4, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 300);
			RegistData(413020, 20, 4, "BREAKTIME", 25, 23, 25, 25, 25, 100, 500);
			RegistData(413021, 21, 5, "SLEEP", 25, 65, 75, 55, 65, 400, 1300);
			RegistData(413022, 22, 5, "ORDER_FOOD", 25, 35, 45, 0, 0, 200, 800);
			RegistData(413023, 23, 5, "KARAOKE", 25, 0, 0, 35, 39, 200, 800);
			RegistData(413024, 24, 5, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 400);
			RegistData(413025, 25, 5, "BREAKTIME", 25, 23, 25, 25, 25, 200, 600);
			RegistData(413026, 26, 6, "SLEEP", 25, 65, 75, 55, 65, 400, 1400);
			RegistData(413027, 27, 6, "ORDER_FOOD", 25, 35, 45, 0, 0, 300, 900);
			RegistData(413028, 28, 6, "KARAOKE", 25, 0, 0, 35, 39, 300, 900);
			RegistData(413029, 29, 6, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 400);
			RegistData(413030, 30, 6, "BREAKTIME", 25, 23, 25, 25, 25, 200, 700);
			RegistData(413031, 31, 7, "SLEEP", 25, 65, 75, 55, 65, 500, 1500);
			RegistData(413032, 32, 7, "ORDER_FOOD", 25, 35, 45, 0, 0, 300, 1000);
			RegistData(413033, 33, 7, "KARAOKE", 25, 0, 0, 35, 39, 300, 1000);
			RegistData(413034, 34, 7, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 500);
			RegistData(413035, 35, 7, "BREAKTIME", 25, 23, 25, 25, 25, 200, 700);
			RegistData(413036, 36, 8, "SLEEP", 25, 65, 75, 55, 65, 500, 1700);
			RegistData(413037, 37, 8, "ORDER_FOOD", 25, 35, 45, 0, 0, 300, 1100);
			RegistData(413038, 38, 8, "KARAOKE", 25, 0, 0, 35, 39, 300, 1100);
			RegistData(413039, 39, 8, "REFRESHMENTS", 100, 23, 25, 0, 0, 100, 500);
			RegistData(413040, 40, 8, "BREAKTIME", 25, 23, 25, 25, 25, 200, 800);
			RegistData(413041, 41, 9, "SLEEP", 25, 65, 75, 55, 65, 600, 1900);
			RegistData(413042, 42, 9, "ORDER_FOOD", 25, 35, 45, 0, 0, 400, 1200);
			RegistData(413043, 43, 9, "KARAOKE", 25, 0, 0, 35, 39, 400, 1200);
			RegistData(413044, 44, 9, "REFRESHMENTS", 100, 23, 25, 0, 0, 200, 600);
			RegistData(413045, 45, 9, "BREAKTIME", 25, 23, 25, 25, 25, 300, 900);
			// Costs grow with level while the value ranges stay fixed: SLEEP at level 10 costs 700
			// to 2100, against 300 to 900 at level 1.
			RegistData(413046, 46, 10, "SLEEP", 25, 65, 75, 55, 65, 700, 2100);
			RegistData(413047, 47, 10, "ORDER_FOOD", 25, 35, 45, 0, 0, 400, 1400);
			RegistData(413048, 48, 10, "KARAOKE", 25, 0, 0, 35, 39, 400, 1400);
			RegistData(413049, 49, 10, "REFRESHMENTS", 100, 23, 25, 0, 0, 200, 700);
			RegistData(413050, 50, 10, "BREAKTIME", 25, 23, 25, 25, 25, 300, 1000);
			RegistData(413051, 51, 11, "SLEEP", 25, 65, 75, 55, 65, 700, 2300);
			RegistData(413052, 52, 11, "ORDER_FOOD", 25, 35, 45, 0, 0, 500, 1500);
			RegistData(413053, 53, 11, "KARAOKE", 25, 0, 0, 35, 39, 500, 1500);
			RegistData(413054, 54, 11, "REFRESHMENTS", 100, 23, 25, 0, 0, 200, 700);
			RegistData(413055, 55, 11, "BREAKTIME", 25, 23, 25, 25, 25, 300, 1100);
			RegistData(413056, 56, 12, "SLEEP", 25, 65, 75, 55, 65, 800, 2500);
			RegistData(413057, 57, 12, "ORDER_FOOD", 25, 35, 45, 0, 0, 500, 1700);
			RegistData(413058, 58, 12, "KARAOKE", 25, 0, 0, 35, 39, 500, 1700);
			RegistData(413059, 59, 12, "REFRESHMENTS", 100, 23, 25, 0, 0, 200, 800);
			RegistData(413060, 60, 12, "BREAKTIME", 25, 23, 25, 25, 25, 400, 1200);
			RegistData(413061, 61, 13, "SLEEP", 25, 65, 75, 55, 65, 900, 2800);
			RegistData(413062, 62, 13, "ORDER_FOOD", 25, 35, 45, 0, 0, 600, 1800);
			RegistData(413063, 63, 13, "KARAOKE", 25, 0, 0, 35, 39, 600, 1800);
			RegistData(413064, 64, 13, "REFRESHMENTS", 100, 23, 25, 0, 0, 300, 900);
			RegistData(413065, 65, 13, "BREAKTIME", 25, 23, 25, 25, 25, 400, 1400);
			RegistData(413066, 66, 14, "SLEEP", 25, 65, 75, 55, 65, 1000, 3000);
			RegistData(413067, 67, 14, "ORDER_FOOD", 25, 35, 45, 0, 0, 600, 2000);
			RegistData(413068, 68, 14, "KARAOKE", 25, 0, 0, 35, 39, 600, 2000);
			RegistData(413069, 69, 14, "REFRESHMENTS", 100, 23, 25, 0, 0, 300, 1000);
			RegistData(413070, 70, 14, "BREAKTIME", 25, 23, 25, 25, 25, 500, 1500);
			RegistData(413071, 71, 15, "SLEEP", 25, 65, 75, 55, 65, 1100, 3400);
			RegistData(413072, 72, 15, "ORDER_FOOD", 25, 35, 45, 0, 0, 700, 2200);
			RegistData(413073, 73, 15, "KARAOKE", 25, 0, 0, 35, 39, 700, 2200);
			RegistData(413074, 74, 15, "REFRESHMENTS", 100, 23, 25, 0, 0, 300, 1100);
			RegistData(413075, 75, 15, "BREAKTIME", 25, 23, 25, 25, 25, 500, 1600);
			RegistData(413076, 76, 16, "SLEEP", 25, 65, 75, 55, 65, 1200, 3700);
			RegistData(413077, 77, 16, "ORDER_FOOD", 25, 35, 45, 0, 0, 800, 2400);
			RegistData(413078, 78, 16, "KARAOKE", 25, 0, 0, 35, 39, 800, 2400);
			RegistData(413079, 79, 16, "REFRESHMENTS", 100, 23, 25, 0, 0, 400, 1200);
			RegistData(413080, 80, 16, "BREAKTIME", 25, 23, 25, 25, 25, 600, 1800);
			RegistData(413081, 81, 17, "SLEEP", 25, 65, 75, 55, 65, 1300, 4100);
			RegistData(413082, 82, 17, "ORDER_FOOD", 25, 35, 45, 0, 0, 900, 2700);
			RegistData(413083, 83, 17, "KARAOKE", 25, 0, 0, 35, 39, 900, 2700);
			RegistData(413084, 84, 17, "REFRESHMENTS", 100, 23, 25, 0, 0, 400, 1300);
			RegistData(413085, 85, 17, "BREAKTIME", 25, 23, 25, 25, 25, 600, 2000);
			RegistData(413086, 86, 18, "SLEEP", 25, 65, 75, 55, 65, 1500, 4500);
			RegistData(413087, 87, 18, "ORDER_FOOD", 25, 35, 45, 0, 0, 900, 3000);
			RegistData(413088, 88, 18, "KARAOKE", 25, 0, 0, 35, 39, 900, 3000);
			RegistData(413089, 89, 18, "REFRESHMENTS", 100, 23, 25, 0, 0, 400, 1500);
			RegistData(413090, 90, 18, "BREAKTIME", 25, 23, 25, 25, 25, 700, 2200);
			RegistData(413091, 91, 19, "SLEEP", 25, 65, 75, 55, 65, 1600, 4900);
			RegistData(413092, 92, 19, "ORDER_FOOD", 25, 35, 45, 0, 0, 1000, 3300);
			RegistData(413093, 93, 19, "KARAOKE", 25, 0, 0, 35, 39, 1000, 3300);
			RegistData(413094, 94, 19, "REFRESHMENTS", 100, 23, 25, 0, 0, 500, 1600);
			RegistData(413095, 95, 19, "BREAKTIME", 25, 23, 25, 25, 25, 800, 2400);
			// The last block, level 20, ends at index 100 and ID 413100, the highest in the
			// built-in set.
			RegistData(413096, 96, 20, "SLEEP", 25, 65, 75, 55, 65, 1800, 5400);
			RegistData(413097, 97, 20, "ORDER_FOOD", 25, 35, 45, 0, 0, 1200, 3600);
			RegistData(413098, 98, 20, "KARAOKE", 25, 0, 0, 35, 39, 1200, 3600);
			RegistData(413099, 99, 20, "REFRESHMENTS", 100, 23, 25, 0, 0, 500, 1800);
			RegistData(413100, 100, 20, "BREAKTIME", 25, 23, 25, 25, 25, 800, 2700);
		}

		#region IAssetHelper override
		/// <summary>
		/// An unqualified this call cannot reach an explicit interface implementation. So each this
		/// call here binds to the class's inherited public member rather than back to itself, and
		/// only forwards its argument and result.
		/// </summary>
		string IAssetHelper.GetJsonData(int assetID) { return this.GetJsonData(assetID); }
		string IAssetHelper.GetJsonList() { return this.GetJsonList(); }

        bool IAssetHelper.SetJsonData(string jsonData) { return this.SetJsonData(jsonData); }
        int IAssetHelper.SetJsonList(string jsonListData) { return this.SetJsonList(jsonListData); }
		#endregion
	}




}
