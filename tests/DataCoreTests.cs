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
}
