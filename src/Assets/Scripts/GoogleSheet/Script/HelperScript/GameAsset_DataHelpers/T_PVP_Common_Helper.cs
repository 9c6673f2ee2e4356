/*
 * Registers the PVP constants table, one named integer per row. RegistryDefaultData feeds each
 * strID and value through RegistData, which builds a T_PVP_Common and returns the result of the
 * inherited Add, so adding a constant means adding one more RegistData call.
 */
namespace GameAsset
{
	public class T_PVP_Common_Helper : AssetHelper<T_PVP_Common>, IAssetHelper
	{
		public T_PVP_Common_Helper() { }
		/// <summary>
		/// A row has only four fields, so what each constant means lives entirely in its strID
		/// text; the value is a bare int, and this code attaches no unit to it.
		/// </summary>
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, int	_value
	    )
		{
T_PVP_Common newData = new T_PVP_Common(
				  ID
				, _index
				, _strID
				, _value
		    );
			// The code argument is fixed at 0, matching GetCode on T_PVP_Common.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// Twenty rows, IDs 800001 to 800020 with index 1 to 20, so ID equals 800000 plus index and
		/// the next row in this pattern would be 800021 with index 21. PVP_TICKET_COST_DISCOUNT_1
		/// and _2 hold 25 and 50, sitting beside a PVP_TICKET_COST of 100.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, value.
			// 1 | 1 | LEAGUE_POINT_DEFAULT | 1000
			RegistData(800001, 1, "LEAGUE_POINT_DEFAULT", 1000);
			// 2 | 2 | PVP_TICKET_MAX | 10
			RegistData(800002, 2, "PVP_TICKET_MAX", 10);
			// 3 | 3 | PVP_TICKET_RECOVERY_TIME | 7200
			RegistData(800003, 3, "PVP_TICKET_RECOVERY_TIME", 7200);
			// 4 | 4 | PVP_MARKET_RESET_MAX | 1
			RegistData(800004, 4, "PVP_MARKET_RESET_MAX", 1);
			// 5 | 5 | PVP_MARKET_RECOVERY_TIME | 43200
			RegistData(800005, 5, "PVP_MARKET_RECOVERY_TIME", 43200);
			// 6 | 6 | PVP_MARKET_RESET_COST | 200
			RegistData(800006, 6, "PVP_MARKET_RESET_COST", 200);
			// 7 | 7 | PVP_ROUND_MAX | 100
			RegistData(800007, 7, "PVP_ROUND_MAX", 100);
			// 8 | 8 | PVP_INIT_WEEK | 1
			RegistData(800008, 8, "PVP_INIT_WEEK", 1);
			// 9 | 9 | PVP_INIT_HOUR | 12
			RegistData(800009, 9, "PVP_INIT_HOUR", 12);
			// 10 | 10 | PVP_TICKET_COST | 100
			RegistData(800010, 10, "PVP_TICKET_COST", 100);
			// 11 | 11 | PVP_TICKET_COST_DISCOUNT_1 | 25
			RegistData(800011, 11, "PVP_TICKET_COST_DISCOUNT_1", 25);
			// 12 | 12 | PVP_TICKET_COST_DISCOUNT_2 | 50
			RegistData(800012, 12, "PVP_TICKET_COST_DISCOUNT_2", 50);
			// 13 | 13 | PVP_TICKET_PURCHASE_MAX | 10
			RegistData(800013, 13, "PVP_TICKET_PURCHASE_MAX", 10);
			// 14 | 14 | PVP_MAINTENANCE_TIME | 600
			RegistData(800014, 14, "PVP_MAINTENANCE_TIME", 600);
			// 15 | 15 | PVP_JOIN_LV | 10
			RegistData(800015, 15, "PVP_JOIN_LV", 10);
			// 16 | 16 | PVP_INIT_MINUTE | 0
			RegistData(800016, 16, "PVP_INIT_MINUTE", 0);
			// 17 | 17 | PVP_DEFENSE_VC | 5
			RegistData(800017, 17, "PVP_DEFENSE_VC", 5);
			// 18 | 18 | PVP_DEFENSE_DAILY_LIMIT | 5
			RegistData(800018, 18, "PVP_DEFENSE_DAILY_LIMIT", 5);
			// 19 | 19 | DEFENSE_HISTORY_MAX_CNT | 20
			RegistData(800019, 19, "DEFENSE_HISTORY_MAX_CNT", 20);
			// 20 | 20 | DEFENSE_HISTORY_MAX_TIME | 172800
			RegistData(800020, 20, "DEFENSE_HISTORY_MAX_TIME", 172800);
		}

	}
}
