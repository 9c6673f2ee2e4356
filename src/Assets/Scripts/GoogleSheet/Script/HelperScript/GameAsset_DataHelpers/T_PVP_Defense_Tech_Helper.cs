/*
 * Registers the PVP defense tech level table, where each row is one level of one tech.
 * RegistryDefaultData passes every row through RegistData, which builds a T_PVP_Defense_Tech and
 * returns what the inherited Add returns. Two techs are defined, PVP_TECH_001 and PVP_TECH_002,
 * with ten levels each; all ten levels of a tech share one strID, so only the level, ID and index
 * tell those rows apart.
 */
namespace GameAsset
{
	public class T_PVP_Defense_Tech_Helper : AssetHelper<T_PVP_Defense_Tech>, IAssetHelper
	{
		public T_PVP_Defense_Tech_Helper() { }
		/// <summary>
		/// Parameters map one to one, in order, onto the T_PVP_Defense_Tech constructor. Several
		/// neighbours share a type, so swapping _tech_level and _need_tech_exp, or _res_name and
		/// _tech_option_type, would still compile and silently store a wrong row.
		/// </summary>
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, int	_tech_level
			, int	_need_tech_exp
			, string	_res_name
			, string	_tech_option_type
			, int	_value
	    )
		{
T_PVP_Defense_Tech newData = new T_PVP_Defense_Tech(
				  ID
				, _index
				, _strID
				, _tech_level
				, _need_tech_exp
				, _res_name
				, _tech_option_type
				, _value
		    );
			// The code argument is fixed at 0, matching T_PVP_Defense_Tech.GetCode.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// need_tech_exp is 0 at level 1 and 10 at level 2, then doubles each level: 20, 40, and so
		/// on up to 2560 at level 10. TECH_METEOR's value rises by 1 per level, from 10 to 19.
		/// TECH_SHIELD's value rises by 2 from 4, so level 5 gives 4 + 2*4 = 12 and level 10 gives
		/// 22. IDs run 805001 to 805020 with index 1 to 20.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, tech_level, need_tech_exp, res_name, tech_option_type, value.
			// 1 | 1 | PVP_TECH_001 | 1 | 0 | PVP_TECH_001 | TECH_METEOR | 10
			RegistData(805001, 1, "PVP_TECH_001", 1, 0, "PVP_TECH_001", "TECH_METEOR", 10);
			// 2 | 2 | PVP_TECH_001 | 2 | 10 | PVP_TECH_001 | TECH_METEOR | 11
			RegistData(805002, 2, "PVP_TECH_001", 2, 10, "PVP_TECH_001", "TECH_METEOR", 11);
			// 3 | 3 | PVP_TECH_001 | 3 | 20 | PVP_TECH_001 | TECH_METEOR | 12
			RegistData(805003, 3, "PVP_TECH_001", 3, 20, "PVP_TECH_001", "TECH_METEOR", 12);
			// 4 | 4 | PVP_TECH_001 | 4 | 40 | PVP_TECH_001 | TECH_METEOR | 13
			RegistData(805004, 4, "PVP_TECH_001", 4, 40, "PVP_TECH_001", "TECH_METEOR", 13);
			// 5 | 5 | PVP_TECH_001 | 5 | 80 | PVP_TECH_001 | TECH_METEOR | 14
			RegistData(805005, 5, "PVP_TECH_001", 5, 80, "PVP_TECH_001", "TECH_METEOR", 14);
			// 6 | 6 | PVP_TECH_001 | 6 | 160 | PVP_TECH_001 | TECH_METEOR | 15
			RegistData(805006, 6, "PVP_TECH_001", 6, 160, "PVP_TECH_001", "TECH_METEOR", 15);
			// 7 | 7 | PVP_TECH_001 | 7 | 320 | PVP_TECH_001 | TECH_METEOR | 16
			RegistData(805007, 7, "PVP_TECH_001", 7, 320, "PVP_TECH_001", "TECH_METEOR", 16);
			// 8 | 8 | PVP_TECH_001 | 8 | 640 | PVP_TECH_001 | TECH_METEOR | 17
			RegistData(805008, 8, "PVP_TECH_001", 8, 640, "PVP_TECH_001", "TECH_METEOR", 17);
			// 9 | 9 | PVP_TECH_001 | 9 | 1280 | PVP_TECH_001 | TECH_METEOR | 18
			RegistData(805009, 9, "PVP_TECH_001", 9, 1280, "PVP_TECH_001", "TECH_METEOR", 18);
			// 10 | 10 | PVP_TECH_001 | 10 | 2560 | PVP_TECH_001 | TECH_METEOR | 19
			RegistData(805010, 10, "PVP_TECH_001", 10, 2560, "PVP_TECH_001", "TECH_METEOR", 19);
			// 11 | 11 | PVP_TECH_002 | 1 | 0 | PVP_TECH_002 | TECH_SHIELD | 4
			RegistData(805011, 11, "PVP_TECH_002", 1, 0, "PVP_TECH_002", "TECH_SHIELD", 4);
			// 12 | 12 | PVP_TECH_002 | 2 | 10 | PVP_TECH_002 | TECH_SHIELD | 6
			RegistData(805012, 12, "PVP_TECH_002", 2, 10, "PVP_TECH_002", "TECH_SHIELD", 6);
			// 13 | 13 | PVP_TECH_002 | 3 | 20 | PVP_TECH_002 | TECH_SHIELD | 8
			RegistData(805013, 13, "PVP_TECH_002", 3, 20, "PVP_TECH_002", "TECH_SHIELD", 8);
			// 14 | 14 | PVP_TECH_002 | 4 | 40 | PVP_TECH_002 | TECH_SHIELD | 10
			RegistData(805014, 14, "PVP_TECH_002", 4, 40, "PVP_TECH_002", "TECH_SHIELD", 10);
			// 15 | 15 | PVP_TECH_002 | 5 | 80 | PVP_TECH_002 | TECH_SHIELD | 12
			RegistData(805015, 15, "PVP_TECH_002", 5, 80, "PVP_TECH_002", "TECH_SHIELD", 12);
			// 16 | 16 | PVP_TECH_002 | 6 | 160 | PVP_TECH_002 | TECH_SHIELD | 14
			RegistData(805016, 16, "PVP_TECH_002", 6, 160, "PVP_TECH_002", "TECH_SHIELD", 14);
			// 17 | 17 | PVP_TECH_002 | 7 | 320 | PVP_TECH_002 | TECH_SHIELD | 16
			RegistData(805017, 17, "PVP_TECH_002", 7, 320, "PVP_TECH_002", "TECH_SHIELD", 16);
			// 18 | 18 | PVP_TECH_002 | 8 | 640 | PVP_TECH_002 | TECH_SHIELD | 18
			RegistData(805018, 18, "PVP_TECH_002", 8, 640, "PVP_TECH_002", "TECH_SHIELD", 18);
			// 19 | 19 | PVP_TECH_002 | 9 | 1280 | PVP_TECH_002 | TECH_SHIELD | 20
			RegistData(805019, 19, "PVP_TECH_002", 9, 1280, "PVP_TECH_002", "TECH_SHIELD", 20);
			// 20 | 20 | PVP_TECH_002 | 10 | 2560 | PVP_TECH_002 | TECH_SHIELD | 22
			RegistData(805020, 20, "PVP_TECH_002", 10, 2560, "PVP_TECH_002", "TECH_SHIELD", 22);
		}

	}
}
