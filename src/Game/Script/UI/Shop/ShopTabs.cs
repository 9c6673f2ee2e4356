// The shop's tabs as the other screens name them (UI_Control.UIOn_Shop(int) opens UI_Shop at that tab).
public static class eShopTab
{
	public const int ITEM = (int)UI_Shop.eShopTab.UnlimitGoods;   // the return feather and other items, for gold
	public const int pvp = (int)UI_Shop.eShopTab.VampCoin;        // goods bought with the PvP coin
}

public static class ShopView
{
	public static class eTabStep
	{
		public const int CURRENCY = (int)UI_Shop.eShopTab.ConsumedGoods;   // the paid goods (auto-explore charges)
	}
}
