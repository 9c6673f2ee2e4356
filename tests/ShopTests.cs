using System.Linq;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The shop (UI_Shop) from the lobby's side menu: its tabs, the goods' detail (Popup_BillingDetail) and its buy button.
public class ShopTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    void ToShop()
    {
        run.ToLobbyWithUser();
        GameRun.Tap("bt_shop");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Shop), "the shop open");
    }

    /// <summary>A purchase's success shown, then the shop again (the game closes the detail once the mail is loaded).</summary>
    static void Bought()
    {
        // The success popup comes first; the shop counts as open again only once the detail has
        // closed.
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup?.message == "msg_purchaseSuccess", "the purchase");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Shop), "the shop again");
    }

    /// <summary>The shown button of the goods (T_Shop_Goods or T_Shop_Billing ID) on the open tab.</summary>
    static Transform Goods(int id) => GameRun.Find("set_shop(Clone)").GetComponentsInChildren<ButtonHelper>().Single(b => b.index == id).transform;

    // Goods for gold (the goods' tab): the server takes the price and gives the goods (1400), the game shows its success;
    // goods dearer than the gold left are refused by the game's own check (its popup), nothing taken.
    [Fact]
    public void GoodsBoughtForGoldAreAddedAndTheGoldLowered()
    {
        ToShop();
        int gold = VUserManager.Instance.GetGold();
        GameRun.Tap("tab_unlimit");
        GameRun.Tap(Goods(702001));                  // an HP potion, 100 gold
        GameRun.Tap("bt_buy");
        Bought();
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());
        // A new user has no items, so the potion is the only one.
        VGItemInfo potion = Assert.Single(VItemManager.Instance.m_itemList);
        Assert.Equal("HP_POTION_1", potion.m_Asset._str_ID);
        Assert.Equal(1, potion.GetCount());

        GameRun.Tap("tab_limit");
        // 1000 gold is more than the user has left after the potion.
        GameRun.Tap(Goods(702008));                  // the starter gift, 1000 gold
        GameRun.Tap("bt_buy");
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.RunFrames(3);
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());
        // Refused by the game: no gold taken, no item added.
        Assert.Single(VItemManager.Instance.m_itemList);
    }

    // The daily goods are bought once a day: the count the server keeps reaches the game, which refuses a second one.
    [Fact]
    public void DailyGoodsAreBoughtOnceADay()
    {
        ToShop();
        int gems = VUserManager.Instance.GetGem();
        GameRun.Tap("tab_limit");
        GameRun.Tap(Goods(702006));                  // a thousand gold a day, 10 gems
        GameRun.Tap("bt_buy");
        Bought();
        Assert.Equal(gems - 10, VUserManager.Instance.GetGem());
        // The daily goods' count left: 0 of 1.
        Assert.Equal("0 / 1", Goods(702006).Find("txt_limit/num").GetComponent<UILabel>().text);

        GameRun.Tap(Goods(702006));
        GameRun.Tap("bt_buy");
        // Refused before anything is sent: the gems stay.
        Assert.Equal("error_buyOverDaily", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.RunFrames(3);
        Assert.Equal(gems - 10, VUserManager.Instance.GetGem());
    }

    // A paid product (the gems' tab): the purchase starts on the server (3000), the store stand-in answers unpaid and the
    // game's own failure path runs: the detail closes, nothing is given, no receipt waits to be verified.
    [Fact]
    public void PaidProductEndsUnpaidAndGivesNothing()
    {
        ToShop();
        int gems = VUserManager.Instance.GetGem();
        GameRun.Tap("tab_consumed");
        GameRun.Tap(Goods(704001));
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_BillingDetail));

        GameRun.Tap("bt_buy");
        // The detail closing marks the purchase started; nothing is given after it.
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.Popup_BillingDetail), "the purchase started");
        GameRun.RunFrames(3);
        Assert.Equal(gems, VUserManager.Instance.GetGem());
        // No receipt is kept under the purchase's key.
        Assert.Equal(string.Empty, Crypto.GetPrefsString(PurchaseMng.SAVE_KEY, string.Empty));
        Assert.False(VUserManager.Instance.HasBoughtHistroy(704001));
    }

    // Goods paid by watching an ad (the limited goods' tab): the ad stand-in has none ready, so AdsMng shows nothing and
    // the game's own "not ready" path runs: nothing is sent, nothing given, the detail stays.
    [Fact]
    public void AdGoodsWithNoAdReadyGiveNothing()
    {
        ToShop();
        int gems = VUserManager.Instance.GetGem();
        GameRun.Tap("tab_limit");
        GameRun.Tap(Goods(702009));
        Assert.Equal("icon_watch 1", GameRun.Find("txt_cost").GetComponent<UILabel>().text);   // paid by one ad
        CommonPopupManager.PopupInfo shown = CommonPopupManager.Instance.CurrentPopup;
        GameRun.Tap("bt_buy");
        GameRun.RunFrames(5);
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_BillingDetail));
        // The same popup still shown: no purchase's answer came.
        Assert.Same(shown, CommonPopupManager.Instance.CurrentPopup);   // no purchase's answer (success or failure)
        // No finish action is left set, so no reward follows later.
        Assert.Null(AdsMng.finishAction);
        Assert.Equal(gems, VUserManager.Instance.GetGem());
    }

    // The relay gift from the lobby (its button beside the level while a relay event runs): its four rewards as the server's
    // event has them with the play time each needs; the first taken once the event's play time has passed since the day's start (1400 ReqType 66; the play
    // time the game reported, 1302), the next before another such time refused by the game's own check.
    [Fact]
    public void RelayGiftsRewardIsTakenAfterThePlayTime()
    {
        // 30 minutes meets the first reward's 30 but not the second's 60.
        run.ToLobbyWithUser().StartAgain(s => s.Set("Save", "PlayTime", 30));   // half an hour played today (the event's _reward_need_time)
        GameRun.RunUntil(() => GameRun.Find("bt_hoochiriGift(Clone)") != null, "the relay gift's button", 30f);
        GameRun.Tap("bt_hoochiriGift(Clone)");
        Transform items = GameRun.Find("set_item");
        // The rewards are filled in only once the server's event has come.
        GameRun.RunUntil(() => items.GetChild(0).gameObject.activeSelf, "the rewards shown");
        Assert.Equal(new[] { "300", "3", "10", "1000" }, Enumerable.Range(0, 4).Select(i => items.GetChild(i).GetChild(2).GetComponent<UILabel>().text));
        Assert.Equal(new[] { "30분", "60분", "90분", "120분" }, Enumerable.Range(0, 4).Select(i => items.GetChild(i).GetChild(3).GetComponent<UILabel>().text));

        int gold = VUserManager.Instance.GetGold();
        GameRun.Tap(items.GetChild(0).Find("bt_receive"));
        GameRun.RunUntil(() => VUserManager.Instance.GetGold() == gold + 300, "the first reward");

        GameRun.Tap(items.GetChild(1).Find("bt_receive"));
        // The second reward needs 60 minutes, so the game refuses it.
        Assert.Equal("error_relayTime", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.RunFrames(3);
        Assert.Equal(gold + 300, VUserManager.Instance.GetGold());
    }
}
