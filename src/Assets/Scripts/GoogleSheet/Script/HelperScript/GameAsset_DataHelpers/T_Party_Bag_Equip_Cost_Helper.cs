/*
 * Registers the party equipment bag expansion steps. RegistryDefaultData passes each step to
 * RegistData, which builds a T_Party_Bag_Equip_Cost and returns the inherited Add's result.
 */
namespace GameAsset
{
	public class T_Party_Bag_Equip_Cost_Helper : AssetHelper<T_Party_Bag_Equip_Cost>, IAssetHelper
	{
		public T_Party_Bag_Equip_Cost_Helper() { }
		//장비주머니 증설비용, 슬롯당증가,골드또는잼,비용
		public bool RegistData(
			  int	ID
			, int	_index
			, int	_max_slot
			, string	_cost_type
			, int	_cost_value
	    )
		{
T_Party_Bag_Equip_Cost newData = new T_Party_Bag_Equip_Cost(
				  ID
				, _index
				, _max_slot
				, _cost_type
				, _cost_value
		    );
			// The code is fixed at 0. This table has no strID, so a row is identified only by its
			// ID and index.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// max_slot grows by 5 per row, from 20 to 65. Row 1 costs 0 GOLD and row 2 costs 5000
		/// GOLD; rows 3 to 10 cost GEM, rising from 100 to 3000.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, max_slot, cost_type, cost_value.
			// 1 | 1 | 20 | GOLD | 0
			RegistData(504001, 1, 20, "GOLD", 0);
			// 2 | 2 | 25 | GOLD | 5000
			RegistData(504002, 2, 25, "GOLD", 5000);
			// 3 | 3 | 30 | GEM | 100
			RegistData(504003, 3, 30, "GEM", 100);
			// 4 | 4 | 35 | GEM | 250
			RegistData(504004, 4, 35, "GEM", 250);
			// 5 | 5 | 40 | GEM | 500
			RegistData(504005, 5, 40, "GEM", 500);
			// 6 | 6 | 45 | GEM | 1000
			RegistData(504006, 6, 45, "GEM", 1000);
			// 7 | 7 | 50 | GEM | 1500
			RegistData(504007, 7, 50, "GEM", 1500);
			// 8 | 8 | 55 | GEM | 2000
			RegistData(504008, 8, 55, "GEM", 2000);
			// 9 | 9 | 60 | GEM | 2500
			RegistData(504009, 9, 60, "GEM", 2500);
			// 10 | 10 | 65 | GEM | 3000
			RegistData(504010, 10, 65, "GEM", 3000);
		}

	}
}
