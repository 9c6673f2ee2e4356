using System;
using VGameData;
using Xunit;

// The VGameData managers' rules (they join with the game's core cluster), on the user the game has loaded.
public class DataCoreTests : IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // A cost of more potions than the bag holds (a reward's negative count, as VRewardManager checks a price; a row an
    // item, as the server gives them): refused with the game's message; all of it is allowed.
    [Fact]
    public void UsingMoreOfAnItemThanTheBagHoldsIsRefused()
    {
        run.ToLobbyWithUser().StartAgain(s => s.Give(defRewardType.ITEM, "HP_POTION_1", 1));

        // Spending exactly the one potion held passes, with no popup.
        Assert.True(VRewardManager.Instance.IsValid(defRewardType.ADD_ITEM, "HP_POTION_1", -1));
        Assert.Null(CommonPopupManager.Instance.CurrentPopup);
        // One more than held is refused and raises the popup.
        Assert.False(VRewardManager.Instance.IsValid(defRewardType.ADD_ITEM, "HP_POTION_1", -2));
        Assert.Equal("error_notEnoughMaterial", CommonPopupManager.Instance.CurrentPopup.message);
    }
}
