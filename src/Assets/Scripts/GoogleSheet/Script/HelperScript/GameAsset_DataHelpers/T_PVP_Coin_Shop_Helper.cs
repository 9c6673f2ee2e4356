/*
 * Builds the fixed table of PVP coin shop slots. RegistryDefaultData calls RegistData once per
 * row, and RegistData wraps that row's values in a T_PVP_Coin_Shop, hands it to the inherited Add
 * and returns Add's bool result.
 */
namespace GameAsset
{
	public class T_PVP_Coin_Shop_Helper : AssetHelper<T_PVP_Coin_Shop>, IAssetHelper
	{
		public T_PVP_Coin_Shop_Helper() { }
		public bool RegistData(
			  int	ID
			, int	_index
			, string	_strID
			, string	_market_reward_type
			, string	_market_reward_strID
			, int	_market_reward_value
			, int	_cost_value
	    )
		{
T_PVP_Coin_Shop newData = new T_PVP_Coin_Shop(
				  ID
				, _index
				, _strID
				, _market_reward_type
				, _market_reward_strID
				, _market_reward_value
				, _cost_value
		    );
			// The second argument is 0, which matches T_PVP_Coin_Shop.GetCode returning 0; ID and
			// _index travel as separate arguments, so keep them paired as the rows below do.
			return Add(ID, 0, _index, newData);
	  }
		/// <summary>
		/// Six rows, IDs 803001 to 803006 with index 1 to 6, so ID is 803000 plus index; slots come
		/// in pairs sharing reward and cost, for example slots 3 and 4 both give
		/// CHARACTER_BOX_TOTAL_1 for 1000.
		/// </summary>
		public override void RegistryDefaultData()
		{
// ID, {템플릿의: Index }, strID, market_reward_type, market_reward_strID, market_reward_value, cost_value.
			// 1 | 1 | PVP_MARKET_SLOT_1 | MATERIAL_BOX | ELEMENT_COMMON | 1 | 100
			RegistData(803001, 1, "PVP_MARKET_SLOT_1", "MATERIAL_BOX", "ELEMENT_COMMON", 1, 100);
			// 2 | 2 | PVP_MARKET_SLOT_2 | MATERIAL_BOX | ELEMENT_COMMON | 1 | 100
			RegistData(803002, 2, "PVP_MARKET_SLOT_2", "MATERIAL_BOX", "ELEMENT_COMMON", 1, 100);
			// 3 | 3 | PVP_MARKET_SLOT_3 | CHARACTER_BOX_4 | CHARACTER_BOX_TOTAL_1 | 1 | 1000
			RegistData(803003, 3, "PVP_MARKET_SLOT_3", "CHARACTER_BOX_4", "CHARACTER_BOX_TOTAL_1", 1, 1000);
			// 4 | 4 | PVP_MARKET_SLOT_4 | CHARACTER_BOX_4 | CHARACTER_BOX_TOTAL_1 | 1 | 1000
			RegistData(803004, 4, "PVP_MARKET_SLOT_4", "CHARACTER_BOX_4", "CHARACTER_BOX_TOTAL_1", 1, 1000);
			// 5 | 5 | PVP_MARKET_SLOT_5 | ITEM | 4TO5_STAR_TICKET | 1 | 2000
			RegistData(803005, 5, "PVP_MARKET_SLOT_5", "ITEM", "4TO5_STAR_TICKET", 1, 2000);
			// 6 | 6 | PVP_MARKET_SLOT_6 | CHARACTER_BOX_5 | CHARACTER_BOX_TOTAL_1 | 1 | 3500
			RegistData(803006, 6, "PVP_MARKET_SLOT_6", "CHARACTER_BOX_5", "CHARACTER_BOX_TOTAL_1", 1, 3500);
		}

	}
}
