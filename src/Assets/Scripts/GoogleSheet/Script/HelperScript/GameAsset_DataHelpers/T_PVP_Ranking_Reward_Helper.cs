/*
 * Registers the weekly PVP ranking reward bands. RegistryDefaultData passes each band through
 * RegistData, which builds a T_PVP_Ranking_Reward and returns the inherited Add's result.
 */
namespace GameAsset
{
	public class T_PVP_Ranking_Reward_Helper : AssetHelper<T_PVP_Ranking_Reward>, IAssetHelper
	{
		public T_PVP_Ranking_Reward_Helper() { }
		/// <summary>
		/// ranking_min and ranking_max are adjacent ints, so swapping them would compile without
		/// complaint; _weekly_reward_ID is a string.
		/// </summary>
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, int	_ranking_min
			, int	_ranking_max
			, string	_weekly_reward_type
			, string	_weekly_reward_ID
			, int	_weekly_reward_value
	    )
		{
T_PVP_Ranking_Reward newData = new T_PVP_Ranking_Reward(
				  ID
				, _index
				, _strID
				, _ranking_min
				, _ranking_max
				, _weekly_reward_type
				, _weekly_reward_ID
				, _weekly_reward_value
		    );
			// The code argument is fixed at 0, matching T_PVP_Ranking_Reward.GetCode.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// The bands are 1, 2-5, 6-10, 11-50, 51-100, 101-200, 201-500 and 501-1000. The first has
		/// min and max both 1, a single rank. There are no gaps or overlaps, and no row covers any
		/// rank above 1000. The GEM value falls from 1000 to 50 as the rank number grows.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, ranking_min, ranking_max, weekly_reward_type, weekly_reward_ID, weekly_reward_value.
			// 1 | 1 | PVP_RANKING_REWARD_1 | 1 | 1 | GEM | 0 | 1000
			RegistData(802001, 1, "PVP_RANKING_REWARD_1", 1, 1, "GEM", "0", 1000);
			// 2 | 2 | PVP_RANKING_REWARD_2 | 2 | 5 | GEM | 0 | 800
			RegistData(802002, 2, "PVP_RANKING_REWARD_2", 2, 5, "GEM", "0", 800);
			// 3 | 3 | PVP_RANKING_REWARD_3 | 6 | 10 | GEM | 0 | 600
			RegistData(802003, 3, "PVP_RANKING_REWARD_3", 6, 10, "GEM", "0", 600);
			// 4 | 4 | PVP_RANKING_REWARD_4 | 11 | 50 | GEM | 0 | 400
			RegistData(802004, 4, "PVP_RANKING_REWARD_4", 11, 50, "GEM", "0", 400);
			// 5 | 5 | PVP_RANKING_REWARD_5 | 51 | 100 | GEM | 0 | 300
			RegistData(802005, 5, "PVP_RANKING_REWARD_5", 51, 100, "GEM", "0", 300);
			// 6 | 6 | PVP_RANKING_REWARD_6 | 101 | 200 | GEM | 0 | 200
			RegistData(802006, 6, "PVP_RANKING_REWARD_6", 101, 200, "GEM", "0", 200);
			// 7 | 7 | PVP_RANKING_REWARD_7 | 201 | 500 | GEM | 0 | 100
			RegistData(802007, 7, "PVP_RANKING_REWARD_7", 201, 500, "GEM", "0", 100);
			// 8 | 8 | PVP_RANKING_REWARD_8 | 501 | 1000 | GEM | 0 | 50
			RegistData(802008, 8, "PVP_RANKING_REWARD_8", 501, 1000, "GEM", "0", 50);
		}

	}
}
