/*
 * Defines one stage table record and a helper that fills the table with 96 built-in rows.
 * T_Field_Stage_Info holds an asset ID, an index, a resource name prefix and a fog value, and
 * answers the IAssetData queries from those fields. T_Field_Stage_Info_Helper builds each record
 * in RegistData and hands it to the inherited Add, keyed by ID and index. RegistryDefaultData
 * calls RegistData once per row, and the explicit IAssetHelper members pass JSON reads and writes
 * on to the inherited AssetHelper methods.
 */
using UnityEngine;

namespace GameAsset {
	/// <summary>
	/// 스테이지 데이터
	/// </summary>
	public class T_Field_Stage_Info : IAssetData
	{
		/// <summary>
		/// Key returned by GetAssetID and passed to Add as its first argument; in the default rows
		/// it runs from 401001 to 401096.
		/// </summary>
		public int ID;	//<@ 아이디
		/// <summary>
		/// Returned by GetIndex and passed to Add as its third argument; in every default row it
		/// equals ID minus 401000, e.g. 401081 gives 81.
		/// </summary>
		public int _index;	//<@ 인덱스
		public string _res_name;	//<@ 파일 접두명
		public int _fog_value;	//<@ 안개 높이 적용


		//생성자
		public T_Field_Stage_Info(){
			//<@ Default parameter
			ID = 0;
			_index = 0;
			_res_name = string.Empty;
			_fog_value = 0;
		}
		/// <summary>
		/// Copies each argument into the field of the same name with no checks; RegistData builds
		/// every record through this overload.
		/// </summary>
		public T_Field_Stage_Info( int ID, int _index, string _res_name, int _fog_value )
		{
			this.ID = ID;
			this._index = _index;
			this._res_name = _res_name;
			this._fog_value = _fog_value;
		}


		public int GetAssetID()
		{
			return this.ID;
		}

		/// <summary>
		/// Always 0 for this table, matching the constant 0 that RegistData passes to Add as the
		/// code argument.
		/// </summary>
		public int GetCode()
		{
			return 0;
		}
		public int GetIndex()
		{
			return this._index;
		}
	}

	public class T_Field_Stage_Info_Helper : AssetHelper< T_Field_Stage_Info >, IAssetHelper
	{
		public T_Field_Stage_Info_Helper()
		{
		}

		/// <summary>
		/// Builds a record from the arguments and returns whatever the inherited Add returns for it
		/// under ID, code 0 and index; RegistryDefaultData ignores that bool, so a false result
		/// from any row goes unnoticed.
		/// </summary>
		public bool RegistData( int ID, int _index, string _res_name, int _fog_value )
		{
			T_Field_Stage_Info myRegist = new T_Field_Stage_Info( ID, _index, _res_name, _fog_value );
			return Add( ID, 0, _index, myRegist );
		}
		
		/// <summary>
		/// Registers the built-in rows in ascending ID order. Every _fog_value is 34 except index 2
		/// (44), index 5 (37) and index 7 (40). A new row that follows the existing pattern keeps
		/// ID = 401000 + index, e.g. index 97 would pair with 401097.
		/// </summary>
		override public void RegistryDefaultData()
		{
			RegistData( 401001	, 1, "stage_M_1", 34 );
			RegistData( 401002	, 2, "stage_S_2", 44 );
			RegistData( 401003	, 3, "stage_L_1", 34 );
			RegistData( 401004	, 4, "stage_S_4", 34 );
			RegistData( 401005	, 5, "stage_L_2", 37 );
			RegistData( 401006	, 6, "stage_M_6", 34 );
			RegistData( 401007	, 7, "stage_BL_3", 40 );
			RegistData( 401008	, 8, "stage_S_1", 34 );
			RegistData( 401009	, 9, "stage_L_4", 34 );
			RegistData( 401010	, 10, "stage_M_3", 34 );
			RegistData( 401011	, 11, "stage_BL_4", 34 );
			RegistData( 401012	, 12, "stage_M_4", 34 );
			RegistData( 401013	, 13, "stage_L_5", 34 );
			RegistData( 401014	, 14, "stage_L_6", 34 );
			RegistData( 401015	, 15, "stage_S_3", 34 );
			RegistData( 401016	, 16, "stage_BL_1", 34 );
			RegistData( 401017	, 17, "stage_BL_2", 34 );
			RegistData( 401018	, 18, "stage_L_3", 34 );
			RegistData( 401019	, 19, "stage_M_2", 34 );
			RegistData( 401020	, 20, "stage_M_5", 34 );
			RegistData( 401021	, 21, "stage_BL_5", 34 );
			RegistData( 401022	, 22, "stage_BL_6", 34 );
			RegistData( 401023	, 23, "stage_BL_7", 34 );
			RegistData( 401024	, 24, "stage_BL_8", 34 );
			RegistData( 401025	, 25, "stage_BL_9", 34 );
			RegistData( 401026	, 26, "stage_BL_10", 34 );
			RegistData( 401027	, 27, "stage_BL_11", 34 );
			RegistData( 401028	, 28, "stage_BL_12", 34 );
			RegistData( 401029	, 29, "stage_BL_13", 34 );
			RegistData( 401030	, 30, "stage_BL_14", 34 );
			RegistData( 401031	, 31, "stage_BL_15", 34 );
			RegistData( 401032	, 32, "stage_BL_16", 34 );
			RegistData( 401033	, 33, "stage_BL_17", 34 );
			RegistData( 401034	, 34, "stage_BL_18", 34 );
			RegistData( 401035	, 35, "stage_BL_19", 34 );
			RegistData( 401036	, 36, "stage_BL_20", 34 );
			RegistData( 401037	, 37, "stage_BL_21", 34 );
			RegistData( 401038	, 38, "stage_BL_22", 34 );
			RegistData( 401039	, 39, "stage_BL_23", 34 );
			RegistData( 401040	, 40, "stage_BL_24", 34 );
			RegistData( 401041	, 41, "stage_BL_25", 34 );
			RegistData( 401042	, 42, "stage_L_7", 34 );
			RegistData( 401043	, 43, "stage_L_8", 34 );
			RegistData( 401044	, 44, "stage_L_9", 34 );
			RegistData( 401045	, 45, "stage_L_10", 34 );
			RegistData( 401046	, 46, "stage_L_11", 34 );
			RegistData( 401047	, 47, "stage_L_12", 34 );
			RegistData( 401048	, 48, "stage_L_13", 34 );
			RegistData( 401049	, 49, "stage_L_14", 34 );
			RegistData( 401050	, 50, "stage_L_15", 34 );
			RegistData( 401051	, 51, "stage_L_16", 34 );
			RegistData( 401052	, 52, "stage_L_17", 34 );
			RegistData( 401053	, 53, "stage_L_18", 34 );
			RegistData( 401054	, 54, "stage_L_19", 34 );
			RegistData( 401055	, 55, "stage_L_20", 34 );
			RegistData( 401056	, 56, "stage_L_21", 34 );
			RegistData( 401057	, 57, "stage_L_22", 34 );
			RegistData( 401058	, 58, "stage_L_23", 34 );
			RegistData( 401059	, 59, "stage_L_24", 34 );
			RegistData( 401060	, 60, "stage_L_25", 34 );
			RegistData( 401061	, 61, "stage_L_26", 34 );
			RegistData( 401062	, 62, "stage_L_27", 34 );
			RegistData( 401063	, 63, "stage_L_28", 34 );
			RegistData( 401064	, 64, "stage_L_29", 34 );
			RegistData( 401065	, 65, "stage_L_30", 34 );
			RegistData( 401066	, 66, "stage_M_7", 34 );
			RegistData( 401067	, 67, "stage_M_8", 34 );
			RegistData( 401068	, 68, "stage_M_9", 34 );
			RegistData( 401069	, 69, "stage_M_10", 34 );
			RegistData( 401070	, 70, "stage_M_11", 34 );
			RegistData( 401071	, 71, "stage_M_12", 34 );
			RegistData( 401072	, 72, "stage_M_13", 34 );
			RegistData( 401073	, 73, "stage_M_14", 34 );
			RegistData( 401074	, 74, "stage_M_15", 34 );
			RegistData( 401075	, 75, "stage_S_5", 34 );
			RegistData( 401076	, 76, "stage_S_6", 34 );
			RegistData( 401077	, 77, "stage_S_7", 34 );
			RegistData( 401078	, 78, "stage_S_8", 34 );
			RegistData( 401079	, 79, "stage_S_9", 34 );
			RegistData( 401080	, 80, "stage_S_10", 34 );
			// From index 81 on, the resource names switch from stage_ prefixes to scenario_,
			// chapter_ and dun_ names, while the ID and index numbering carries on unchanged.
			RegistData( 401081	, 81, "scenario_1", 34 );
			RegistData( 401082	, 82, "scenario_2", 34 );
			RegistData( 401083	, 83, "scenario_3", 34 );
			RegistData( 401084	, 84, "scenario_4", 34 );
			RegistData( 401085	, 85, "chapter_2_1", 34 );
			RegistData( 401086	, 86, "chapter_2_2", 34 );
			RegistData( 401087	, 87, "dun_S_1", 34 );
			RegistData( 401088	, 88, "dun_S_2", 34 );
			RegistData( 401089	, 89, "dun_S_3", 34 );
			RegistData( 401090	, 90, "dun_S_4", 34 );
			RegistData( 401091	, 91, "dun_S_5", 34 );
			RegistData( 401092	, 92, "dun_S_6", 34 );
			RegistData( 401093	, 93, "dun_S_7", 34 );
			RegistData( 401094	, 94, "dun_S_8", 34 );
			RegistData( 401095	, 95, "dun_S_9", 34 );
			RegistData( 401096	, 96, "dun_S_10", 34 );
		}

		//read json data
		string IAssetHelper.GetJsonData(int assetID)
		{
			// An explicit interface member cannot be called by its simple name, so this call binds
			// to the inherited AssetHelper GetJsonData and does not recurse into itself.
			return GetJsonData(assetID);
		}

		//read json list
		string IAssetHelper.GetJsonList()
		{
			// Forwards to the inherited list reader; like the other three interface members here
			// it adds no logic of its own.
			return GetJsonList();
		}

		//write json data
		bool IAssetHelper.SetJsonData(string jsonData)
		{
			// Returns the inherited writer's bool unchanged.
			return SetJsonData(jsonData);
		}

		//write json list
		int IAssetHelper.SetJsonList(string jsonListData)
		{
			// Returns the inherited SetJsonList int unchanged.
			return SetJsonList(jsonListData);
		}
	}//class
}//namespace GameAsset
