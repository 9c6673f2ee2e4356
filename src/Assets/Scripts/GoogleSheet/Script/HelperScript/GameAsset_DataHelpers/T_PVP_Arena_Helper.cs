namespace GameAsset
{
	public class T_PVP_Arena_Helper : AssetHelper<T_PVP_Arena>, IAssetHelper
	{
		public T_PVP_Arena_Helper() { }
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, int	_arena_level
			, int	_need_arena_exp
			, string	_res_name
			, string	_arena_option_type
			, string	_target_type
			, string	_target_ID
			, int	_value
	    )
		{
T_PVP_Arena newData = new T_PVP_Arena(
				  ID
				, _index
				, _strID
				, _arena_level
				, _need_arena_exp
				, _res_name
				, _arena_option_type
				, _target_type
				, _target_ID
				, _value
		    );
			return Add(ID, 0, _index, newData);
	  }
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, arena_level, need_arena_exp, res_name, arena_option_type, target_type, target_ID, value.
			// 1 | 1 | PVP_ARENA_001 | 1 | 0 | pvp1 | ATK_UP_PCT | PARTY |	0	| 5
			RegistData(804001, 1, "PVP_ARENA_001", 1, 0, "pvp1", "ATK_UP_PCT", "PARTY", "0", 5);
			// 2 | 2 | PVP_ARENA_001 | 2 | 10 | pvp1 | ATK_UP_PCT | PARTY |	0	| 6
			RegistData(804002, 2, "PVP_ARENA_001", 2, 10, "pvp1", "ATK_UP_PCT", "PARTY", "0", 6);
			// 3 | 3 | PVP_ARENA_001 | 3 | 20 | pvp1 | ATK_UP_PCT | PARTY |	0	| 7
			RegistData(804003, 3, "PVP_ARENA_001", 3, 20, "pvp1", "ATK_UP_PCT", "PARTY", "0", 7);
			// 4 | 4 | PVP_ARENA_001 | 4 | 40 | pvp1 | ATK_UP_PCT | PARTY |	0	| 8
			RegistData(804004, 4, "PVP_ARENA_001", 4, 40, "pvp1", "ATK_UP_PCT", "PARTY", "0", 8);
			// 5 | 5 | PVP_ARENA_001 | 5 | 80 | pvp1 | ATK_UP_PCT | PARTY |	0	| 9
			RegistData(804005, 5, "PVP_ARENA_001", 5, 80, "pvp1", "ATK_UP_PCT", "PARTY", "0", 9);
			// 6 | 6 | PVP_ARENA_001 | 6 | 160 | pvp1 | ATK_UP_PCT | PARTY |	0	| 10
			RegistData(804006, 6, "PVP_ARENA_001", 6, 160, "pvp1", "ATK_UP_PCT", "PARTY", "0", 10);
			// 7 | 7 | PVP_ARENA_001 | 7 | 320 | pvp1 | ATK_UP_PCT | PARTY |	0	| 11
			RegistData(804007, 7, "PVP_ARENA_001", 7, 320, "pvp1", "ATK_UP_PCT", "PARTY", "0", 11);
			// 8 | 8 | PVP_ARENA_001 | 8 | 640 | pvp1 | ATK_UP_PCT | PARTY |	0	| 12
			RegistData(804008, 8, "PVP_ARENA_001", 8, 640, "pvp1", "ATK_UP_PCT", "PARTY", "0", 12);
			// 9 | 9 | PVP_ARENA_001 | 9 | 1280 | pvp1 | ATK_UP_PCT | PARTY |	0	| 13
			RegistData(804009, 9, "PVP_ARENA_001", 9, 1280, "pvp1", "ATK_UP_PCT", "PARTY", "0", 13);
			// 10 | 10 | PVP_ARENA_001 | 10 | 2560 | pvp1 | ATK_UP_PCT | PARTY |	0	| 14
			RegistData(804010, 10, "PVP_ARENA_001", 10, 2560, "pvp1", "ATK_UP_PCT", "PARTY", "0", 14);
			// 11 | 11 | PVP_ARENA_002 | 1 | 0 | pvp2 | DEF_UP_PCT | PARTY |	0	| 5
			RegistData(804011, 11, "PVP_ARENA_002", 1, 0, "pvp2", "DEF_UP_PCT", "PARTY", "0", 5);
			// 12 | 12 | PVP_ARENA_002 | 2 | 10 | pvp2 | DEF_UP_PCT | PARTY |	0	| 6
			RegistData(804012, 12, "PVP_ARENA_002", 2, 10, "pvp2", "DEF_UP_PCT", "PARTY", "0", 6);
			// 13 | 13 | PVP_ARENA_002 | 3 | 20 | pvp2 | DEF_UP_PCT | PARTY |	0	| 7
			RegistData(804013, 13, "PVP_ARENA_002", 3, 20, "pvp2", "DEF_UP_PCT", "PARTY", "0", 7);
			// 14 | 14 | PVP_ARENA_002 | 4 | 40 | pvp2 | DEF_UP_PCT | PARTY |	0	| 8
			RegistData(804014, 14, "PVP_ARENA_002", 4, 40, "pvp2", "DEF_UP_PCT", "PARTY", "0", 8);
			// 15 | 15 | PVP_ARENA_002 | 5 | 80 | pvp2 | DEF_UP_PCT | PARTY |	0	| 9
			RegistData(804015, 15, "PVP_ARENA_002", 5, 80, "pvp2", "DEF_UP_PCT", "PARTY", "0", 9);
			// 16 | 16 | PVP_ARENA_002 | 6 | 160 | pvp2 | DEF_UP_PCT | PARTY |	0	| 10
			RegistData(804016, 16, "PVP_ARENA_002", 6, 160, "pvp2", "DEF_UP_PCT", "PARTY", "0", 10);
			// 17 | 17 | PVP_ARENA_002 | 7 | 320 | pvp2 | DEF_UP_PCT | PARTY |	0	| 11
			RegistData(804017, 17, "PVP_ARENA_002", 7, 320, "pvp2", "DEF_UP_PCT", "PARTY", "0", 11);
			// 18 | 18 | PVP_ARENA_002 | 8 | 640 | pvp2 | DEF_UP_PCT | PARTY |	0	| 12
			RegistData(804018, 18, "PVP_ARENA_002", 8, 640, "pvp2", "DEF_UP_PCT", "PARTY", "0", 12);
			// 19 | 19 | PVP_ARENA_002 | 9 | 1280 | pvp2 | DEF_UP_PCT | PARTY |	0	| 13
			RegistData(804019, 19, "PVP_ARENA_002", 9, 1280, "pvp2", "DEF_UP_PCT", "PARTY", "0", 13);
			// 20 | 20 | PVP_ARENA_002 | 10 | 2560 | pvp2 | DEF_UP_PCT | PARTY |	0	| 14
			RegistData(804020, 20, "PVP_ARENA_002", 10, 2560, "pvp2", "DEF_UP_PCT", "PARTY", "0", 14);
			// 21 | 21 | PVP_ARENA_003 | 1 | 0 | pvp3 | MAX_HP_UP | PARTY |	0	| 100
			RegistData(804021, 21, "PVP_ARENA_003", 1, 0, "pvp3", "MAX_HP_UP", "PARTY", "0", 100);
			// 22 | 22 | PVP_ARENA_003 | 2 | 10 | pvp3 | MAX_HP_UP | PARTY |	0	| 200
			RegistData(804022, 22, "PVP_ARENA_003", 2, 10, "pvp3", "MAX_HP_UP", "PARTY", "0", 200);
			// 23 | 23 | PVP_ARENA_003 | 3 | 20 | pvp3 | MAX_HP_UP | PARTY |	0	| 300
			RegistData(804023, 23, "PVP_ARENA_003", 3, 20, "pvp3", "MAX_HP_UP", "PARTY", "0", 300);
			// 24 | 24 | PVP_ARENA_003 | 4 | 40 | pvp3 | MAX_HP_UP | PARTY |	0	| 400
			RegistData(804024, 24, "PVP_ARENA_003", 4, 40, "pvp3", "MAX_HP_UP", "PARTY", "0", 400);
			// 25 | 25 | PVP_ARENA_003 | 5 | 80 | pvp3 | MAX_HP_UP | PARTY |	0	| 500
			RegistData(804025, 25, "PVP_ARENA_003", 5, 80, "pvp3", "MAX_HP_UP", "PARTY", "0", 500);
			// 26 | 26 | PVP_ARENA_003 | 6 | 160 | pvp3 | MAX_HP_UP | PARTY |	0	| 600
			RegistData(804026, 26, "PVP_ARENA_003", 6, 160, "pvp3", "MAX_HP_UP", "PARTY", "0", 600);
			// 27 | 27 | PVP_ARENA_003 | 7 | 320 | pvp3 | MAX_HP_UP | PARTY |	0	| 700
			RegistData(804027, 27, "PVP_ARENA_003", 7, 320, "pvp3", "MAX_HP_UP", "PARTY", "0", 700);
			// 28 | 28 | PVP_ARENA_003 | 8 | 640 | pvp3 | MAX_HP_UP | PARTY |	0	| 800
			RegistData(804028, 28, "PVP_ARENA_003", 8, 640, "pvp3", "MAX_HP_UP", "PARTY", "0", 800);
			// 29 | 29 | PVP_ARENA_003 | 9 | 1280 | pvp3 | MAX_HP_UP | PARTY |	0	| 900
			RegistData(804029, 29, "PVP_ARENA_003", 9, 1280, "pvp3", "MAX_HP_UP", "PARTY", "0", 900);
			// 30 | 30 | PVP_ARENA_003 | 10 | 2560 | pvp3 | MAX_HP_UP | PARTY |	0	| 1000
			RegistData(804030, 30, "PVP_ARENA_003", 10, 2560, "pvp3", "MAX_HP_UP", "PARTY", "0", 1000);
			// 31 | 31 | PVP_ARENA_004 | 1 | 0 | pvp4 | COUNTER_UP | PARTY |	0	| 5
			RegistData(804031, 31, "PVP_ARENA_004", 1, 0, "pvp4", "COUNTER_UP", "PARTY", "0", 5);
			// 32 | 32 | PVP_ARENA_004 | 2 | 10 | pvp4 | COUNTER_UP | PARTY |	0	| 6
			RegistData(804032, 32, "PVP_ARENA_004", 2, 10, "pvp4", "COUNTER_UP", "PARTY", "0", 6);
			// 33 | 33 | PVP_ARENA_004 | 3 | 20 | pvp4 | COUNTER_UP | PARTY |	0	| 7
			RegistData(804033, 33, "PVP_ARENA_004", 3, 20, "pvp4", "COUNTER_UP", "PARTY", "0", 7);
			// 34 | 34 | PVP_ARENA_004 | 4 | 40 | pvp4 | COUNTER_UP | PARTY |	0	| 8
			RegistData(804034, 34, "PVP_ARENA_004", 4, 40, "pvp4", "COUNTER_UP", "PARTY", "0", 8);
			// 35 | 35 | PVP_ARENA_004 | 5 | 80 | pvp4 | COUNTER_UP | PARTY |	0	| 9
			RegistData(804035, 35, "PVP_ARENA_004", 5, 80, "pvp4", "COUNTER_UP", "PARTY", "0", 9);
			// 36 | 36 | PVP_ARENA_004 | 6 | 160 | pvp4 | COUNTER_UP | PARTY |	0	| 10
			RegistData(804036, 36, "PVP_ARENA_004", 6, 160, "pvp4", "COUNTER_UP", "PARTY", "0", 10);
			// 37 | 37 | PVP_ARENA_004 | 7 | 320 | pvp4 | COUNTER_UP | PARTY |	0	| 11
			RegistData(804037, 37, "PVP_ARENA_004", 7, 320, "pvp4", "COUNTER_UP", "PARTY", "0", 11);
			// 38 | 38 | PVP_ARENA_004 | 8 | 640 | pvp4 | COUNTER_UP | PARTY |	0	| 12
			RegistData(804038, 38, "PVP_ARENA_004", 8, 640, "pvp4", "COUNTER_UP", "PARTY", "0", 12);
			// 39 | 39 | PVP_ARENA_004 | 9 | 1280 | pvp4 | COUNTER_UP | PARTY |	0	| 13
			RegistData(804039, 39, "PVP_ARENA_004", 9, 1280, "pvp4", "COUNTER_UP", "PARTY", "0", 13);
			// 40 | 40 | PVP_ARENA_004 | 10 | 2560 | pvp4 | COUNTER_UP | PARTY |	0	| 14
			RegistData(804040, 40, "PVP_ARENA_004", 10, 2560, "pvp4", "COUNTER_UP", "PARTY", "0", 14);
			// 41 | 41 | PVP_ARENA_005 | 1 | 0 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 10
			RegistData(804041, 41, "PVP_ARENA_005", 1, 0, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 10);
			// 42 | 42 | PVP_ARENA_005 | 2 | 10 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 12
			RegistData(804042, 42, "PVP_ARENA_005", 2, 10, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 12);
			// 43 | 43 | PVP_ARENA_005 | 3 | 20 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 14
			RegistData(804043, 43, "PVP_ARENA_005", 3, 20, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 14);
			// 44 | 44 | PVP_ARENA_005 | 4 | 40 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 16
			RegistData(804044, 44, "PVP_ARENA_005", 4, 40, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 16);
			// 45 | 45 | PVP_ARENA_005 | 5 | 80 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 18
			RegistData(804045, 45, "PVP_ARENA_005", 5, 80, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 18);
			// 46 | 46 | PVP_ARENA_005 | 6 | 160 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 20
			RegistData(804046, 46, "PVP_ARENA_005", 6, 160, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 20);
			// 47 | 47 | PVP_ARENA_005 | 7 | 320 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 22
			RegistData(804047, 47, "PVP_ARENA_005", 7, 320, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 22);
			// 48 | 48 | PVP_ARENA_005 | 8 | 640 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 24
			RegistData(804048, 48, "PVP_ARENA_005", 8, 640, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 24);
			// 49 | 49 | PVP_ARENA_005 | 9 | 1280 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 26
			RegistData(804049, 49, "PVP_ARENA_005", 9, 1280, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 26);
			// 50 | 50 | PVP_ARENA_005 | 10 | 2560 | pvp5 | RANGE_ATK_UP | PARTY |	0	| 28
			RegistData(804050, 50, "PVP_ARENA_005", 10, 2560, "pvp5", "RANGE_ATK_UP", "PARTY", "0", 28);
		}

	}
}
