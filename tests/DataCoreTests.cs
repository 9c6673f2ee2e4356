using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The VGameData managers' rules (they join with the game's core cluster).
public class DataCoreTests
{
    [Fact]
    public void ACostAboveTheUsersGold_IsRefused_AndTheShortGoldPopupOpens()
    {
        PlayerLoop.Reset();
        new GameObject("UI Root").tag = "uiRoot";      // the NGUI root every scene holds
        VUserManager users = Singleton<VUserManager>.Instance;
        users.ClearData();
        users.isLoaded = true;
        users.m_userInfo.m_Data.m_gold = 100;

        Assert.True(VRewardManager.Instance.IsValid(defRewardType.GOLD, string.Empty, -100));
        Assert.False(CommonPopupManager.Instance.IsPopup());
        Assert.False(VRewardManager.Instance.IsValid(defRewardType.GOLD, string.Empty, -101));
        Assert.True(CommonPopupManager.Instance.IsPopup());
        Assert.Equal(100, users.GetGold());
    }

    [Fact]
    public void UsingMoreOfAnItemThanTheBagHolds_IsRefused()
    {
        PlayerLoop.Reset();
        new GameObject("UI Root").tag = "uiRoot";
        GameAsset.AssetManager.Instance.item_Info.Add(203902, 0, 0, new GameAsset.T_Item_Info { ID = 203902, _str_ID = "ROPE", _max_stack = 10 });
        VItemManager items = Singleton<VItemManager>.Instance;

        Assert.True(items.AddItem(IF.INVEN_CATEGORY_1_BAG, 9001, 203902, 3, false, false));
        Assert.Equal(3, items.FindUniqID(9001).GetCount());
        Assert.True(items.IsValidAddItem(IF.INVEN_CATEGORY_1_BAG, 203902, -3));
        Assert.False(CommonPopupManager.Instance.IsPopup());
        Assert.False(items.IsValidAddItem(IF.INVEN_CATEGORY_1_BAG, 203902, -4));
        Assert.True(CommonPopupManager.Instance.IsPopup());
    }
}
