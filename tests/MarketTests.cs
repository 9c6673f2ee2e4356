using System;
using System.Collections.Generic;
using System.Linq;
using Assets.script.Turn;
using GameAsset;
using HFramework;
using Stubs.Server;
using UnityEngine;
using VGameData;
using Xunit;

// The markets of the adventure's fields as the player meets them: the market floor of a field left by the portal (the
// fixture's), gone back into from the camp, the NPC's button, the party's walk to it, the market's screen with
// the offers the server drew from the mart tables, a purchase paid through the server (1400).
public class MarketTests : IDisposable
{
    /// <summary>
    /// Each test gets its own run, since xUnit builds a new instance per test; Dispose tears it
    /// down so no test inherits another's user or scene.
    /// </summary>
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // Chochiri's mart: its equipment on show (inventory 201) with its prices; one bought in its detail: its price taken, the
    // very equipment shown in the bag, the goods sold out; one dearer than the gold left is refused by the game's own check
    // (error_shortGold), nothing taken.
    [Fact]
    public void ChochirisEquipmentIsBoughtForGold()
    {
        MarketRun.ToMarket(run, 411001, 0, 0, "npc_mart", eGUISetID.Market_Item);   // zone 1's Chochiri mart, level 1
        Transform goods = GameRun.Find("set_market_item(Clone)").GetChild(0);
        // Prices come in the goods' screen order. Price 500 sits at index 0, so child 0 below is
        // the goods bought.
        Assert.Equal(new[] { 500, 320, 2000, 1000 }, MarketRun.Prices(goods));   // every goods of level 1
        int gold = VUserManager.Instance.GetGold();

        // This is taken before the purchase so the Except below leaves only what the purchase
        // added. Assert.Single fails if it adds none or more than one.
        List<VGEquipInfo> had = VEquipManager.Instance.GetList(1).ToList();   // the first floor's reward may be equipment
        VGChochiriMart bought = MarketRun.Detail(goods, 500);
        // The shown piece is looked up in inventory 201 by the goods' uniq ID before buying, so
        // its stats can be compared with what lands in the bag.
        VGEquipInfo shown = VEquipManager.Instance.FindUniqID(201, bought.m_Data.m_rUniqID);
        GameRun.Tap("bt_buy");
        // m_buyType turns 1 only once the server's answer is handled, so the gold is read after
        // that.
        GameRun.RunUntil(() => bought.m_Data.m_buyType == 1, "the purchase");
        Assert.Equal(gold - 500, VUserManager.Instance.GetGold());
        VGEquipInfo got = Assert.Single(VEquipManager.Instance.GetList(1).Except(had));
        // The pieces are compared by asset ID, ATK and DEF rather than by object, because the
        // bag's entry is a separate instance.
        Assert.Equal((shown.m_Data.m_assetID, shown.m_Data.m_ATK, shown.m_Data.m_DEF), (got.m_Data.m_assetID, got.m_Data.m_ATK, got.m_Data.m_DEF));
        // The buy button hides once the goods are sold.
        Assert.False(goods.GetChild(0).Find("bt_buy").gameObject.activeSelf);

        // This is refused only while the gold left (gold - 500) is below 2000. A fixture that gave
        // more gold would turn this into a second purchase.
        MarketRun.Detail(goods, 2000);
        GameRun.Tap("bt_buy");
        // The popup is read right after the tap, with no frame run, so the refusal comes from the
        // client's check and not from a server answer.
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        // These frames give any late answer time to land before the gold and the bag are read
        // again.
        GameRun.RunFrames(3);
        Assert.Equal(gold - 500, VUserManager.Instance.GetGold());
        Assert.Equal(had.Count + 1, VEquipManager.Instance.GetList(1).Count);
    }

    // Bachiri's inn: its rests at the costs the server rolled; one taken by a party with a hurt member (joined in the
    // lobby; a field's start heals only the main): its cost paid (1400 ReqType 10), the rest done, the member's HP healed by
    // the rest's rate (its hp value, a percentage of the most HP).
    [Fact]
    public void AnInnsRestIsPaidFor()
    {
        // This is declared outside both lambdas: the fixture sets it on the server side and the
        // lobby step joins that same character.
        long raven = 0;
        MarketRun.ToMarket(run, 411002, 0, 0, "npc_mart", eGUISetID.Market_Inn, server =>   // zone 1's Bachiri inn, level 1
        {
            raven = server.Give(defRewardType.CHARACTER_1, "100002");
            // 50 HP leaves the member hurt, so the heal has room to show.
            server.Set(raven, "Hp", 50);
        }, () => CharRun.Join(raven));
        Transform goods = GameRun.Find("set_market_inn(Clone)").GetChild(0);
        Assert.Equal(5, goods.childCount);   // every rest of level 1
        // The cheapest rest is taken. IndexOf gives the first of equal prices, and that same index
        // picks the button and the rest's data.
        int gold = VUserManager.Instance.GetGold(), cost = MarketRun.Prices(goods).Min(), index = Array.IndexOf(MarketRun.Prices(goods), cost);
        VGBaciriMart rest = VFieldManager.Instance.GetBarchiriMartItem(index);
        // Ally 1 is read as the member joined in the lobby. Its HP is read before the tap.
        Character hurt = CharacterContainer.Instance.GetAlly(1);
        int hp = hurt.GetHP();
        GameRun.Tap(goods.GetChild(index).Find("bt_buy"));
        GameRun.RunUntil(() => rest.m_Data.m_count == 1, "the rest");
        Assert.Equal(gold - cost, VUserManager.Instance.GetGold());
        Assert.True(goods.GetChild(index).Find("set_complete").gameObject.activeSelf);
        // Example: max 200, HP 50, m_hp 30 gives 50 + (int)(200 * 0.3) = 110. Truncation is by the
        // cast, and the result is capped at the max.
        Assert.Equal(Math.Min(hurt._maxHp, hp + (int)(hurt._maxHp * rest.m_Data.m_hp / 100f)), hurt.GetHP());
    }

    // The campfire of an inn's floor: its units for hire (slot 1, in the box) at their prices; one opened (UI_MemberInfo)
    // and persuaded (its YES): its price paid (1400 ReqType 23), the unit joins the user under its own ID.
    [Fact]
    public void AUnitForHireJoinsForItsPrice()
    {
        MarketRun.ToMarket(run, 411002, 409001, 0, "npc_campfire", eGUISetID.Market_Character,   // three knights of paradise
            server => server.Give(defRewardType.GOLD, "", 2000));   // a returning player's gold: more than a new user's
        Transform units = GameRun.Find("set_market_character(Clone)").GetChild(0);
        Assert.Equal(3, units.childCount);
        int gold = VUserManager.Instance.GetGold(), count = VPlayerManager.Instance.m_UnitList.Count;
        // The unit is fetched before the tap so its m_invenType can be polled after the hire.
        VPlayerUnit hired = VPlayerManager.Instance.FindIndex(11, 0);
        // The shown label has to match the unit's own scout cost, which is what the gold check
        // uses.
        int price = int.Parse(units.GetChild(0).Find("set_cost/num_cost").GetComponent<UILabel>().text);
        Assert.Equal(hired.GetScoutCost(0), price);

        GameRun.Tap(units.GetChild(0));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MemberInfo), "the unit's info");
        GameRun.Tap("bt_persuade");
        // This confirms the persuade popup.
        GameRun.Answer();
        // m_invenType 0 is the sign the unit has left the box for the user's units.
        GameRun.RunUntil(() => hired.m_Data.m_invenType == 0, "the unit hired");
        Assert.Equal(gold - price, VUserManager.Instance.GetGold());
        Assert.Equal(count + 1, VPlayerManager.Instance.m_UnitList.Count);
    }

    // The wanderer of a floor's mini shop (slot 2): an item and a material drawn from its boxes at their buying prices;
    // the material bought (1400 ReqType 13): its price paid, the material in the bag, the goods sold out.
    [Fact]
    public void TheWanderersMaterialIsBought()
    {
        MarketRun.ToMarket(run, 411002, 0, 445001, "NPC_WANDERER", eGUISetID.Market_Wanderer);
        Transform goods = GameRun.Find("set_market_wanderer(Clone)").GetChild(0);
        // Entry 1 of the slot's list is the material. It lines up with goods child 1 and price
        // index 1.
        VDataMartSlot2_Type1 material = VFieldManager.Instance.GetMartSlot2().m_SlotData.m_DataList[1];
        // The price comes from the material's data, not the label, so the assert below ties the
        // label to the data.
        int gold = VUserManager.Instance.GetGold(), price = AssetManager.Instance.item_Material_Info.FindID(material.m_rID)._buying_price;
        // This sums every stack of that material ID, so a purchase that lands in a separate stack
        // still counts.
        int Held() => VMaterialManager.Instance.m_itemList.Where(m => m.m_Asset.ID == material.m_rID).Sum(m => m.GetCount());
        int held = Held();   // the first floor's reward may be a material
        Assert.Equal(price, MarketRun.Prices(goods)[1]);

        GameRun.Tap(goods.GetChild(1).Find("bt_buy"));
        GameRun.RunUntil(() => material.m_buyCnt == 1, "the purchase");
        Assert.Equal(gold - price, VUserManager.Instance.GetGold());
        // The purchase adds the goods' m_rValue, not just one.
        Assert.Equal(held + material.m_rValue, Held());
        Assert.True(goods.GetChild(1).Find("set_complete").gameObject.activeSelf);
    }

    // The teleporter of a floor's mini shop (slot 2): its price paid (1400 ReqType 12), the party back in the camp, the
    // field left by the portal (its state kept by the server: the field goes on from the camp).
    [Fact]
    public void TheTeleporterTakesThePartyToTheCamp()
    {
        MarketRun.ToMarket(run, 411002, 0, 445002, "NPC_TELEPORT", eGUISetID.Market_Teleport,
            server => server.Give(defRewardType.GOLD, "", 2000));   // a returning player's gold: more than a new user's
        int gold = VUserManager.Instance.GetGold();
        // The teleport costs 2500, which the fixture's extra 2000 gold lets the player afford.
        Assert.Equal("2500", GameRun.Find("txt_price").GetComponent<UILabel>().text);
        GameRun.Tap("bt_teleport");
        // This waits for both the camp mode and its adventure button, so the gold is read only
        // once the camp is up. It gets a longer limit because the scene changes.
        GameRun.RunUntil(() => GameManager.Instance.IsCamp() && GameRun.Find("bt_Adventure") != null, "the camp", 20f);
        Assert.Equal(gold - 2500, VUserManager.Instance.GetGold());
        // The portal stays open, so the field can be resumed from the camp.
        Assert.True(VFieldManager.Instance.IsOpenPortal());
    }
}

/// <summary>A market floor reached as the player reaches one, its NPC met, its goods tapped.</summary>
static class MarketRun
{
    /// <summary>A returning player (with what the fixture gives) who left zone 1's field by the portal on its market floor (the
    /// second, with the slots given), the player's taps in the lobby first (if any), the camp's portal tapped, the market
    /// floor loaded, its NPC's button tapped: the party walks there and the screen opens.</summary>
    public static void ToMarket(GameRun run, int martId, int slot1, int slot2, string npc, eGUISetID screen, Action<GameServer> fixture = null, Action lobby = null)
    {
        // The fixture runs before the market is placed by the portal, so its gifts are already in
        // the user's data when the floor is set up.
        run.ToLobbyWithUser().StartAgain(server =>
        {
            fixture?.Invoke(server);
            server.MarketByThePortal(1, martId, slot1, slot2);
        });
        // Lobby taps happen after the restart and before the portal, while the lobby is still the
        // scene.
        lobby?.Invoke();
        StageRun.EnterByThePortal();
        // The NPC's button appears only after the stage has loaded, so all three are polled
        // together.
        GameRun.RunUntil(() => VFieldManager.Instance.IsMartField() && StageRun.Stage != null && NpcButton(npc) != null, "the market floor", 20f);
        // The button is looked up again rather than kept, since it is found through the live
        // follow targets.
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
        // A price not shown gives -1, and GetChild(-1) throws.
        int index = Array.IndexOf(Prices(goods), price);
        GameRun.Tap(goods.GetChild(index).Find("bt_buy"));
        // Two frames let the detail open before the goods' data is read.
        GameRun.RunFrames(2);
        // The mart item shares the button's index.
        return VFieldManager.Instance.GetChochiriMartItem(index);
    }
}
