/*
 * Registers the PVP league table, one row per band of league points. RegistryDefaultData sends
 * each row through RegistData, which builds a T_PVP_League and returns the inherited Add's result.
 */
namespace GameAsset
{
	public class T_PVP_League_Helper : AssetHelper<T_PVP_League>, IAssetHelper
	{
		public T_PVP_League_Helper() { }
		/// <summary>
		/// _weekly_reward_ID is a string, so the "0" in every row below is text rather than a
		/// number.
		/// </summary>
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, int	_LP_min
			, int	_LP_max
			, int	_win_LP
			, int	_lose_LP
			, int	_reward_vampire_coin
			, string	_weekly_reward_type
			, string	_weekly_reward_ID
			, int	_weekly_reward_value
	    )
		{
T_PVP_League newData = new T_PVP_League(
				  ID
				, _index
				, _strID
				, _LP_min
				, _LP_max
				, _win_LP
				, _lose_LP
				, _reward_vampire_coin
				, _weekly_reward_type
				, _weekly_reward_ID
				, _weekly_reward_value
		    );
			// The code argument is fixed at 0, matching T_PVP_League.GetCode.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// The bands touch without gaps or overlaps: 0-1100, 1101-1200, and so on up to 2801-9999,
		/// each min being one above the previous max, so any total from 0 to 9999 lands in exactly
		/// one row. win_LP is 10 in every row; lose_LP is 0 for leagues 1 to 6, -2 for 7 to 9 and
		/// -4 for 10; reward_vampire_coin climbs by one, from 10 to 19.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, LP_min, LP_max, win_LP, lose_LP, reward_vampire_coin, weekly_reward_type, weekly_reward_ID, weekly_reward_value.
			// 1 | 1 | PVP_LEAGUE_1 | 0 | 1100 | 10 | 0 | 10 | GEM | 0 | 100
			RegistData(801001, 1, "PVP_LEAGUE_1", 0, 1100, 10, 0, 10, "GEM", "0", 100);
			// 2 | 2 | PVP_LEAGUE_2 | 1101 | 1200 | 10 | 0 | 11 | GEM | 0 | 150
			RegistData(801002, 2, "PVP_LEAGUE_2", 1101, 1200, 10, 0, 11, "GEM", "0", 150);
			// 3 | 3 | PVP_LEAGUE_3 | 1201 | 1300 | 10 | 0 | 12 | GEM | 0 | 200
			RegistData(801003, 3, "PVP_LEAGUE_3", 1201, 1300, 10, 0, 12, "GEM", "0", 200);
			// 4 | 4 | PVP_LEAGUE_4 | 1301 | 1500 | 10 | 0 | 13 | GEM | 0 | 250
			RegistData(801004, 4, "PVP_LEAGUE_4", 1301, 1500, 10, 0, 13, "GEM", "0", 250);
			// 5 | 5 | PVP_LEAGUE_5 | 1501 | 1700 | 10 | 0 | 14 | GEM | 0 | 300
			RegistData(801005, 5, "PVP_LEAGUE_5", 1501, 1700, 10, 0, 14, "GEM", "0", 300);
			// 6 | 6 | PVP_LEAGUE_6 | 1701 | 1900 | 10 | 0 | 15 | GEM | 0 | 350
			RegistData(801006, 6, "PVP_LEAGUE_6", 1701, 1900, 10, 0, 15, "GEM", "0", 350);
			// 7 | 7 | PVP_LEAGUE_7 | 1901 | 2200 | 10 | -2 | 16 | GEM | 0 | 400
			RegistData(801007, 7, "PVP_LEAGUE_7", 1901, 2200, 10, -2, 16, "GEM", "0", 400);
			// 8 | 8 | PVP_LEAGUE_8 | 2201 | 2500 | 10 | -2 | 17 | GEM | 0 | 450
			RegistData(801008, 8, "PVP_LEAGUE_8", 2201, 2500, 10, -2, 17, "GEM", "0", 450);
			// 9 | 9 | PVP_LEAGUE_9 | 2501 | 2800 | 10 | -2 | 18 | GEM | 0 | 500
			RegistData(801009, 9, "PVP_LEAGUE_9", 2501, 2800, 10, -2, 18, "GEM", "0", 500);
			// 10 | 10 | PVP_LEAGUE_10 | 2801 | 9999 | 10 | -4 | 19 | GEM | 0 | 600
			RegistData(801010, 10, "PVP_LEAGUE_10", 2801, 9999, 10, -4, 19, "GEM", "0", 600);
		}

	}
}
