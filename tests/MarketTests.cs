using System;
using System.Linq;
using Assets.script.Turn;
using GameAsset;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The markets of the adventure's fields as the player meets them: the field's first floor walked to its exit, the market
// floor the server made (its roll won by the fixture), the NPC's button, the party's walk to it, the market's screen with
// the offers the server drew from the mart tables, a purchase paid through the server (1400).
public class MarketTests : IDisposable
{
    readonly GameRun run;

    public MarketTests()
    {
        BattleCoreTests.Fresh<PawnHandler>();
        BattleCoreTests.Fresh<CharacterContainer>();
        run = new GameRun();
    }

    public void Dispose() { run.Dispose(); }

    // Chochiri's mart: its equipment on show (inventory 201) with its prices; one bought in its detail: its price taken, the
    // very equipment shown in the bag, the goods sold out; one dearer than the gold left is refused by the game's own check
    // (error_shortGold), nothing taken.
    [Fact]
    public void ChochirisEquipmentIsBoughtForGold()
    {
        MarketRun.ToMarket(run, 411001, 0, 0, "npc_mart", eGUISetID.Market_Item);   // zone 1's Chochiri mart, level 1
        Transform goods = GameRun.Find("set_market_item(Clone)").GetChild(0);
        Assert.Equal(new[] { 500, 320, 2000, 1000 }, MarketRun.Prices(goods));   // every goods of level 1
        int gold = VUserManager.Instance.GetGold();

        VGChochiriMart bought = MarketRun.Detail(goods, 500);
        VGEquipInfo shown = VEquipManager.Instance.FindUniqID(201, bought.m_Data.m_rUniqID);
        GameRun.Tap("bt_buy");
        GameRun.RunUntil(() => bought.m_Data.m_buyType == 1, "the purchase");
        Assert.Equal(gold - 500, VUserManager.Instance.GetGold());
        VGEquipInfo got = Assert.Single(VEquipManager.Instance.GetList(1));
        Assert.Equal((shown.m_Data.m_assetID, shown.m_Data.m_ATK, shown.m_Data.m_DEF), (got.m_Data.m_assetID, got.m_Data.m_ATK, got.m_Data.m_DEF));
        Assert.False(goods.GetChild(0).Find("bt_buy").gameObject.activeSelf);

        MarketRun.Detail(goods, 2000);
        GameRun.Tap("bt_buy");
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.RunFrames(3);
        Assert.Equal(gold - 500, VUserManager.Instance.GetGold());
        Assert.Single(VEquipManager.Instance.GetList(1));
    }
}

/// <summary>A market floor reached as the player reaches one, its NPC met, its goods tapped.</summary>
static class MarketRun
{
    /// <summary>The lobby, the first field (its market on the second floor, with the slots given), its first floor walked
    /// to the exit, the market floor loaded, its NPC's button tapped: the party walks there and the screen opens.</summary>
    public static void ToMarket(GameRun run, int martId, int slot1, int slot2, string npc, eGUISetID screen)
    {
        run.ToLobbyWithUser();
        run.Start.Server.MarketForTest(martId, slot1, slot2);
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        StageRun.WalkToExit();
        GameRun.RunUntil(() => VFieldManager.Instance.IsMartField() && StageRun.Stage != null && NpcButton(npc) != null, "the market floor", 20f);
        GameRun.Tap(NpcButton(npc));
        GameRun.RunUntil(() => GameRun.IsOpen(screen), "the market open", 20f);
    }

    /// <summary>The button over the NPC's head (its copy of bt_npcAction follows the NPC).</summary>
    static Transform NpcButton(string npc) => UnityEngine.Object.FindObjectsOfType<UIFollowTarget>()
        .FirstOrDefault(f => f.target != null && f.target.name == npc)?.transform.GetChild(0);

    /// <summary>The prices shown on the goods' buttons, in order.</summary>
    public static int[] Prices(Transform goods) => goods.Cast<Transform>().Select(g => int.Parse(g.GetChild(3).GetComponent<UILabel>().text)).ToArray();

    /// <summary>Chochiri's goods of that price: its button tapped, its detail open.</summary>
    public static VGChochiriMart Detail(Transform goods, int price)
    {
        int index = Array.IndexOf(Prices(goods), price);
        GameRun.Tap(goods.GetChild(index).Find("bt_buy"));
        GameRun.RunFrames(2);
        return VFieldManager.Instance.GetChochiriMartItem(index);
    }
}
