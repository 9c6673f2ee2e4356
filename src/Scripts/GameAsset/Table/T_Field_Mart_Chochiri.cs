
/*
 * Defines the row type for a mart table whose rows name a reward by string ID, with a quantity and
 * a sale price, plus a helper holding the built-in rows. Each T_Field_Mart_Chochiri row also has a
 * mart level and an appearance percentage. RegistryDefaultData calls RegistData once per row.
 * RegistData builds the row, hands it to the inherited Add with ID, a code of 0 and _index, and
 * returns Add's result. The IAssetHelper members forward JSON reads and writes to the inherited
 * methods of the same names.
 */
namespace GameAsset
{
	/// <summary>
	/// Chochiri (번역불가) Mart 관련 테이블
	/// </summary>
	public class T_Field_Mart_Chochiri : IAssetData
	{
		/// <summary>
		/// Asset key returned by GetAssetID. The built-in rows use 412000 plus _index, e.g. 412050
		/// for index 50.
		/// </summary>
		public int	ID								;
		public int  _index                          ;	// 엑셀에서 사용하는 인덱스 
		public int  _mart_level	                    ;	// 상점 레벨
		public int  _appearance_pct	                ;	// 등장 확률(%)
		/// <summary>
		/// The built-in rows name only EQUIP_BOX_LV_ strings; this class does not check the value
		/// against anything.
		/// </summary>
		public string _reward_str_ID                ;	// 보상 STR ID
		/// <summary>
		/// Always 1 in the built-in rows.
		/// </summary>
		public int  _reward_value                   ;	// 보상 수량
		public int  _goods_price                    ;	// 판매가

		/// <summary>
		/// Leaves every number at 0 and sets _reward_str_ID to an empty string rather than null.
		/// </summary>
		public T_Field_Mart_Chochiri()
		{
			ID = 0;
			_index = 0;
			_mart_level = 0;
			_appearance_pct = 0;
			_reward_str_ID = string.Empty;
			_reward_value = 0;
			_goods_price = 0;
		}

		/// <summary>
		/// Stores each argument as given. The argument order here is level, then percentage, then
		/// reward ID, which differs from the Bachiri row, where the string comes before the
		/// percentage.
		/// </summary>
		public T_Field_Mart_Chochiri(int ID, int _index, int _mart_level, int _appearance_pct, string _reward_str_ID, int _reward_value, int _goods_price)
		{
			this.ID = ID;
			this._index = _index;
			this._mart_level = _mart_level;
			this._appearance_pct = _appearance_pct;
			this._reward_str_ID = _reward_str_ID;
			this._reward_value = _reward_value;
			this._goods_price = _goods_price;
		}


		public int GetAssetID() { return ID; }
		/// <summary>
		/// Always returns 0, matching the code RegistData passes to Add.
		/// </summary>
		public int GetCode() { return 0; }
		public int GetIndex() { return _index; }		
	}


	/// <summary>
	/// Chochiri Table Helper
	/// </summary>
	public class T_Field_Mart_Chochiri_Helper : AssetHelper<T_Field_Mart_Chochiri>, IAssetHelper
	{
		public T_Field_Mart_Chochiri_Helper()
		{

		}

		/// <summary>
		/// Mart Goods 등록
		/// </summary>
		public bool RegistData(int ID, int _index, int _mart_level, int _appearance_pct, string _reward_str_ID, int _reward_value, int _goods_price)
		{
			// The same ID and _index are stored in the row and passed to Add, so Add's keys always
			// match GetAssetID and GetIndex for that row.
			T_Field_Mart_Chochiri ret = new T_Field_Mart_Chochiri(ID, _index, _mart_level, _appearance_pct, _reward_str_ID, _reward_value, _goods_price);
			return base.Add(ID, 0, _index, ret);
		}

		/// <summary>
		/// Chochiri Mart Goods 기본 내장 데이터
		/// </summary>
		public override void RegistryDefaultData()
		{
			// Four rows per mart level for levels 1 to 20, with appearance percentages 100, 75, 75
			// and 50 in that order. So _mart_level is (_index + 3) / 4 in integer division; e.g.
			// index 50 gives 53 / 4 = 13.
			RegistData(412001	,1	,1	,100	,"EQUIP_BOX_LV_1"	,1	,500);
			RegistData(412002	,2	,1	,75		,"EQUIP_BOX_LV_1"	,1	,320);
			RegistData(412003	,3	,1	,75		,"EQUIP_BOX_LV_5"	,1	,2000);
			RegistData(412004	,4	,1	,50		,"EQUIP_BOX_LV_5"	,1	,1000);
			// From level 2 on, the first pair of rows offers the box of level 10 × (L − 1) and the
			// second pair the box of level 10 × L; at level 2 that is LV_10, then LV_20. Level 1
			// uses LV_1 and LV_5 instead.
			RegistData(412005	,5	,2	,100	,"EQUIP_BOX_LV_10"	,1	,4000);
			RegistData(412006	,6	,2	,75		,"EQUIP_BOX_LV_10"	,1	,2560);
			RegistData(412007	,7	,2	,75		,"EQUIP_BOX_LV_20"	,1	,9600);
			RegistData(412008	,8	,2	,50		,"EQUIP_BOX_LV_20"	,1	,6400);
			// From level 2 on, prices follow 4000 × (L − 1), 0.64 times that, 4800 × L and 3200 ×
			// L; at level 3 that gives 8000, 5120, 14400 and 9600. Level 1 uses 500, 320, 2000 and
			// 1000.
			RegistData(412009	,9	,3	,100	,"EQUIP_BOX_LV_20"	,1	,8000);
			RegistData(412010	,10	,3	,75		,"EQUIP_BOX_LV_20"	,1	,5120);
			RegistData(412011	,11	,3	,75		,"EQUIP_BOX_LV_30"	,1	,14400);
			RegistData(412012	,12	,3	,50		,"EQUIP_BOX_LV_30"	,1	,9600);
			RegistData(412013	,13	,4	,100	,"EQUIP_BOX_LV_30"	,1	,12000);
			RegistData(412014	,14	,4	,75		,"EQUIP_BOX_LV_30"	,1	,7680);
			RegistData(412015	,15	,4	,75		,"EQUIP_BOX_LV_40"	,1	,19200);
			RegistData(412016	,16	,4	,50		,"EQUIP_BOX_LV_40"	,1	,12800);
			RegistData(412017	,17	,5	,100	,"EQUIP_BOX_LV_40"	,1	,16000);
			RegistData(412018	,18	,5	,75		,"EQUIP_BOX_LV_40"	,1	,10240);
			RegistData(412019	,19	,5	,75		,"EQUIP_BOX_LV_50"	,1	,24000);
			RegistData(412020	,20	,5	,50		,"EQUIP_BOX_LV_50"	,1	,16000);
			RegistData(412021	,21	,6	,100	,"EQUIP_BOX_LV_50"	,1	,20000);
			RegistData(412022	,22	,6	,75		,"EQUIP_BOX_LV_50"	,1	,12800);
			RegistData(412023	,23	,6	,75		,"EQUIP_BOX_LV_60"	,1	,28800);
			RegistData(412024	,24	,6	,50		,"EQUIP_BOX_LV_60"	,1	,19200);
			RegistData(412025	,25	,7	,100	,"EQUIP_BOX_LV_60"	,1	,24000);
			RegistData(412026	,26	,7	,75		,"EQUIP_BOX_LV_60"	,1	,15360);
			RegistData(412027	,27	,7	,75		,"EQUIP_BOX_LV_70"	,1	,33600);
			RegistData(412028	,28	,7	,50		,"EQUIP_BOX_LV_70"	,1	,22400);
			RegistData(412029	,29	,8	,100	,"EQUIP_BOX_LV_70"	,1	,28000);
			RegistData(412030	,30	,8	,75		,"EQUIP_BOX_LV_70"	,1	,17920);
			RegistData(412031	,31	,8	,75		,"EQUIP_BOX_LV_80"	,1	,38400);
			RegistData(412032	,32	,8	,50		,"EQUIP_BOX_LV_80"	,1	,25600);
			RegistData(412033	,33	,9	,100	,"EQUIP_BOX_LV_80"	,1	,32000);
			RegistData(412034	,34	,9	,75		,"EQUIP_BOX_LV_80"	,1	,20480);
			RegistData(412035	,35	,9	,75		,"EQUIP_BOX_LV_90"	,1	,43200);
			RegistData(412036	,36	,9	,50		,"EQUIP_BOX_LV_90"	,1	,28800);
			RegistData(412037	,37	,10	,100	,"EQUIP_BOX_LV_90"	,1	,36000);
			RegistData(412038	,38	,10	,75		,"EQUIP_BOX_LV_90"	,1	,23040);
			RegistData(412039	,39	,10	,75		,"EQUIP_BOX_LV_100"	,1	,48000);
			RegistData(412040	,40	,10	,50		,"EQUIP_BOX_LV_100"	,1	,32000);
			RegistData(412041	,41	,11	,100	,"EQUIP_BOX_LV_100"	,1	,40000);
			RegistData(412042	,42	,11	,75		,"EQUIP_BOX_LV_100"	,1	,25600);
			RegistData(412043	,43	,11	,75		,"EQUIP_BOX_LV_110"	,1	,52800);
			RegistData(412044	,44	,11	,50		,"EQUIP_BOX_LV_110"	,1	,35200);
			RegistData(412045	,45	,12	,100	,"EQUIP_BOX_LV_110"	,1	,44000);
			RegistData(412046	,46	,12	,75		,"EQUIP_BOX_LV_110"	,1	,28160);
			RegistData(412047	,47	,12	,75		,"EQUIP_BOX_LV_120"	,1	,57600);
			RegistData(412048	,48	,12	,50		,"EQUIP_BOX_LV_120"	,1	,38400);
			RegistData(412049	,49	,13	,100	,"EQUIP_BOX_LV_120"	,1	,48000);
			RegistData(412050	,50	,13	,75		,"EQUIP_BOX_LV_120"	,1	,30720);
			RegistData(412051	,51	,13	,75		,"EQUIP_BOX_LV_130"	,1	,62400);
			RegistData(412052	,52	,13	,50		,"EQUIP_BOX_LV_130"	,1	,41600);
			RegistData(412053	,53	,14	,100	,"EQUIP_BOX_LV_130"	,1	,52000);
			RegistData(412054	,54	,14	,75		,"EQUIP_BOX_LV_130"	,1	,33280);
			RegistData(412055	,55	,14	,75		,"EQUIP_BOX_LV_140"	,1	,67200);
			RegistData(412056	,56	,14	,50		,"EQUIP_BOX_LV_140"	,1	,44800);
			RegistData(412057	,57	,15	,100	,"EQUIP_BOX_LV_140"	,1	,56000);
			RegistData(412058	,58	,15	,75		,"EQUIP_BOX_LV_140"	,1	,35840);
			RegistData(412059	,59	,15	,75		,"EQUIP_BOX_LV_150"	,1	,72000);
			RegistData(412060	,60	,15	,50		,"EQUIP_BOX_LV_150"	,1	,48000);
			RegistData(412061	,61	,16	,100	,"EQUIP_BOX_LV_150"	,1	,60000);
			RegistData(412062	,62	,16	,75		,"EQUIP_BOX_LV_150"	,1	,38400);
			RegistData(412063	,63	,16	,75		,"EQUIP_BOX_LV_160"	,1	,76800);
			RegistData(412064	,64	,16	,50		,"EQUIP_BOX_LV_160"	,1	,51200);
			RegistData(412065	,65	,17	,100	,"EQUIP_BOX_LV_160"	,1	,64000);
			RegistData(412066	,66	,17	,75		,"EQUIP_BOX_LV_160"	,1	,40960);
			RegistData(412067	,67	,17	,75		,"EQUIP_BOX_LV_170"	,1	,81600);
			RegistData(412068	,68	,17	,50		,"EQUIP_BOX_LV_170"	,1	,54400);
			RegistData(412069	,69	,18	,100	,"EQUIP_BOX_LV_170"	,1	,68000);
			RegistData(412070	,70	,18	,75		,"EQUIP_BOX_LV_170"	,1	,43520);
			RegistData(412071	,71	,18	,75		,"EQUIP_BOX_LV_180"	,1	,86400);
			RegistData(412072	,72	,18	,50		,"EQUIP_BOX_LV_180"	,1	,57600);
			RegistData(412073	,73	,19	,100	,"EQUIP_BOX_LV_180"	,1	,72000);
			RegistData(412074	,74	,19	,75		,"EQUIP_BOX_LV_180"	,1	,46080);
			RegistData(412075	,75	,19	,75		,"EQUIP_BOX_LV_190"	,1	,91200);
			RegistData(412076	,76	,19	,50		,"EQUIP_BOX_LV_190"	,1	,60800);
			RegistData(412077	,77	,20	,100	,"EQUIP_BOX_LV_190"	,1	,76000);
			RegistData(412078	,78	,20	,75		,"EQUIP_BOX_LV_190"	,1	,48640);
			// Level 20 ends at index 80 with the LV_200 box, the highest in the built-in set.
			RegistData(412079	,79	,20	,75		,"EQUIP_BOX_LV_200"	,1	,96000);
			RegistData(412080	,80	,20	,50		,"EQUIP_BOX_LV_200"	,1	,64000);

		}

		#region IAssetHelper override
		/// <summary>
		/// These are explicit interface members. The unqualified this calls bind to the inherited
		/// public methods, not back to these, so each one only forwards its argument and result.
		/// </summary>
		string IAssetHelper.GetJsonData(int assetID) { return this.GetJsonData(assetID); }
		string IAssetHelper.GetJsonList() { return this.GetJsonList(); }

        bool IAssetHelper.SetJsonData(string jsonData) { return this.SetJsonData(jsonData); }
        int IAssetHelper.SetJsonList(string jsonListData) { return this.SetJsonList(jsonListData); }
		#endregion
	}




}
