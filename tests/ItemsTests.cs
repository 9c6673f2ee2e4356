using System.Linq;
using GameAsset;
using HFramework.Net;
using UnityEngine;
using VGameData;
using VNetwork;
using Xunit;

// Issue 15: the party bag from the lobby's bag button, its item popups, equipping, moving, using, selling, extending and
// crafting, each answered by the stand-in server from the user's state.
public class ItemsTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    [Fact]
    public void EquippingMovesTheItemFromTheBagOntoTheUnitAndRaisesItsAttack()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.EQUIP, "SWORD_5_1", "SWORD_1_1");
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        int attack = main.GetATK(), strength = main.GetSTR();
        ItemsRun.OpenBag();

        GameRun.Tap(ItemsRun.Slot(0));                 // the level-5 sword first (the bag sorts by level): no unit can wear it
        Assert.True(GameRun.Find("txt_empty").gameObject.activeInHierarchy);
        GameRun.Tap("bt_close");

        ItemsRun.Wear(1);                               // the level-1 sword, onto the main character

        VGEquipInfo sword = main.m_Equip.GetItem(0);
        Assert.Equal("SWORD_1_1", sword.m_Asset._strID);
        Assert.DoesNotContain(sword, VEquipManager.Instance.m_inven_Bag);
        Assert.Equal(strength + sword.m_Data.m_STR, main.GetSTR());
        Assert.True(main.GetATK() >= attack + sword.m_Data.m_ATK);

        UserRun.StartAgain(run);                        // the server keeps it worn
        Assert.Equal(sword.GetUniqID(), VPlayerManager.Instance.m_UnitList.Single().m_Equip.GetItem(0).GetUniqID());
    }

    // A weapon chosen for a unit that wears one: the worn one is shown beside it, the change agreed to; the worn one goes
    // back to the bag (as the server keeps it, 1307).
    [Fact]
    public void ChangingAWornWeaponPutsTheOldOneBackInTheBag()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.EQUIP, "SWORD_1_1", "SWORD_1_1");
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        ItemsRun.OpenBag();
        ItemsRun.Wear(0);
        long old = main.m_Equip.GetItem(0).GetUniqID(), next = VEquipManager.Instance.m_inven_Bag.Single().GetUniqID();

        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_weapon");                       // the unit's weapon: the worn one shown, the new one ready to equip
        GameRun.Tap("bt_equip");
        Assert.Equal("confirm_equip_over", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
        GameRun.RunUntil(() => main.m_Equip.GetItem(0).GetUniqID() == next, "the new weapon worn");
        Assert.Equal(old, VEquipManager.Instance.m_inven_Bag.Single().GetUniqID());
    }

    [Fact]
    public void TakingOffEquipmentCostsGoldAndPutsItBackInTheBag()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.EQUIP, "SWORD_1_1");
        ItemsRun.Pay(VUserManager.Instance.GetGold() - 100);
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        ItemsRun.OpenBag();
        ItemsRun.Wear(0);
        int cost = VGConfig.Instance.GetInt("UNEQUIP_COST_GOLD", 500) * main.m_Equip.GetItem(0).NeedLevel;

        ItemsRun.TakeOff();                             // 100 gold is short of the cost: refused, its popup closed
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.False(ItemPopupManager.Instance.IsOpenPopup((int)StorageType.Item));
        Assert.True(main.m_Equip.GetItem(0).IsValid());

        ItemsRun.Pay(-cost);
        long sword = main.m_Equip.GetItem(0).GetUniqID();
        ItemsRun.TakeOff();
        GameRun.RunUntil(() => !main.m_Equip.GetItem(0).IsValid(), "the sword taken off");
        Assert.Equal(sword, VEquipManager.Instance.m_inven_Bag.Single().GetUniqID());
        Assert.Equal(100, VUserManager.Instance.GetGold());
    }

    [Fact]
    public void UsingAPouchFromTheBagGivesItsGoldAndShowsTheGain()
    {
        ItemsRun.ToLobby(run);
        CUserRewardPacket gain = new CUserRewardPacket();
        gain.AddReward(defRewardType.ITEM, "GOLD_POUCH", 2, 0, string.Empty);       // two pouches in one stack
        gain.AddReward(defRewardType.ITEM, "RETURN_FEATHER", 1, 0, string.Empty);
        Assert.Equal(0, ItemsRun.Request(gain).ErrorCode);
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_tabItem");

        GameRun.Tap(ItemsRun.Slot(1));                 // the feather is for a stage only: nothing is used in the camp
        GameRun.Tap("bt_use");
        GameRun.RunFrames(3);
        Assert.Equal(2, VItemManager.Instance.m_inven_Bag.Count);
        GameRun.Tap("bt_close");

        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_use");
        VGItemInfo pouches = VItemManager.Instance.m_inven_Bag[0];
        GameRun.RunUntil(() => VUserManager.Instance.GetGold() > gold, "a pouch used");
        Assert.Equal(1, pouches.GetCount());
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_GetItemEf));
        int gained = VUserManager.Instance.GetGold() - gold;
        Assert.InRange(gained, 1, AssetManager.Instance.item_Info.Find(m => m._str_ID == "GOLD_POUCH")._effect_value);
        GameRun.RunUntil(() => GameRun.Find("bt_rewardItem(Clone)") != null, "the gain shown");   // after the gain's effect (Popup_GetItemEf)
        Assert.Equal(gained.ToString(), GameRun.Find("bt_rewardItem(Clone)").Find("txt_count").GetComponent<UILabel>().text);
    }

    [Fact]
    public void SellingChosenEquipmentGivesItsPrice()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.EQUIP, "SWORD_5_1", "SWORD_1_1", "HELMET1_1_1");
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_sell");

        GameRun.Tap("bt_sellAll");                     // nothing chosen yet: nothing to agree to
        Assert.False(CommonPopupManager.Instance.IsPopup());

        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap(ItemsRun.Slot(2));
        Assert.Equal("600", GameRun.Find("num_sellPrice").GetComponent<UILabel>().text);
        GameRun.Tap("bt_sellAll");
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
        GameRun.RunUntil(() => VEquipManager.Instance.m_inven_Bag.Count == 1, "the two sold");

        Assert.Equal(gold + 600, VUserManager.Instance.GetGold());
        Assert.Equal("SWORD_1_1", VEquipManager.Instance.m_inven_Bag.Single().m_Asset._strID);
    }

    [Fact]
    public void ExtendingTheBagPaysItsNextLevelAndGivesItsSlots()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.OpenBag();
        Transform slots = GameRun.Find("bt_extension").Find("txt_count");
        Assert.Equal("0 / 20", slots.GetComponent<UILabel>().text);

        GameRun.Tap("bt_extension");                   // the next level costs 5000 gold: short of it
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);

        ItemsRun.Pay(-5000);
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_extension");
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
        GameRun.RunUntil(() => slots.GetComponent<UILabel>().text == "0 / 25", "the bag extended");
        Assert.Equal(gold - 5000, VUserManager.Instance.GetGold());
    }

    [Fact]
    public void CraftingTakesTheMaterialsAndGoldAndGivesWhatItMakes()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.MATERIAL, Enumerable.Repeat("1_STAR_SEALED_STONE", 5).ToArray());
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_tabMaterial");
        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_combine");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CraftItem), "the craft table open");

        GameRun.Tap("bt_inc");                          // two crafts take six stones: five are held
        GameRun.Tap("bt_compose");
        Assert.Equal("error_NotEnoughNeedItem", CommonPopupManager.Instance.CurrentPopup.message);

        GameRun.Tap("bt_dec");
        GameRun.Tap("bt_compose");
        GameRun.RunUntil(() => VMaterialManager.Instance.GetItemCount(1, "2_STAR_SEALED_STONE") == 1, "the stone made");
        Assert.Equal(2, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());
        GameRun.RunUntil(() => GameRun.Find("bt_rewardItem(Clone)") != null, "the stone shown");
        Assert.Equal("x 1", GameRun.Find("bt_rewardItem(Clone)").Find("txt_count").GetComponent<UILabel>().text);
    }

    // The server's own checks behind the screens': what the bag can't hold, a sale of what the user has not, a craft of
    // more than the materials held; each refused whole.
    [Fact]
    public void TheServerRefusesWhatTheBagCannotHoldOrTheUserHasNot()
    {
        run.ToLobbyWithUser();
        ItemsRun.Gain(defRewardType.EQUIP, Enumerable.Repeat("SWORD_1_1", 20).ToArray());
        CUserRewardPacket more = new CUserRewardPacket();
        more.AddReward(defRewardType.EQUIPID, "210001", 1, 0, string.Empty);
        Assert.Equal(Stubs.Server.GameServer.ErrorBadRequest, ItemsRun.Request(more).ErrorCode);
        Assert.Equal(20, VEquipManager.Instance.m_inven_Bag.Count);

        CUserRewardPacket sale = new CUserRewardPacket { reqType = 15, paramStr = "[2000001000001999999]" };
        Assert.Equal(Stubs.Server.GameServer.ErrorBadRequest, ItemsRun.Request(sale).ErrorCode);

        ItemsRun.Gain(defRewardType.MATERIAL, Enumerable.Repeat("1_STAR_SEALED_STONE", 5).ToArray());
        VGMaterialInfo stones = VMaterialManager.Instance.m_itemList.Single();
        int gold = VUserManager.Instance.GetGold();
        CUserRewardPacket craft = new CUserRewardPacket { reqType = 72, paramStr = stones.GetUniqID().ToString(), resultStr1 = "2" };
        Assert.Equal(Stubs.Server.GameServer.ErrorShort, ItemsRun.Request(craft).ErrorCode);
        craft.resultStr1 = "1";
        Assert.Equal(0, ItemsRun.Request(craft).ErrorCode);
        Assert.Equal(2, stones.GetCount());
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());   // the refused craft took nothing
    }

    // The storage from its building in the camp's left area (the bag in its out box mode): an item moved there (1308);
    // back into a full bag the game offers the bag's extension instead.
    [Fact]
    public void ItemsMoveBetweenTheBagAndTheStorageWithinTheirSlots()
    {
        ItemsRun.ToLobby(run);
        string[] twenty = new[] { "HP_POTION_", "MP_POTION_", "EXP_BOOK_", "GIFT_" }.SelectMany(n => Enumerable.Range(1, 5).Select(i => n + i)).ToArray();
        ItemsRun.Gain(defRewardType.ITEM, twenty);    // the bag's 20 slots full (a potion first: its popup's text)
        GameRun.Tap("bt_left");
        GameRun.RunFrames(20);
        ItemsRun.TapBuilding("col_outBox");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartyBag) && GameRun.Find("set_outBox") != null, "the storage open");
        GameRun.Tap("bt_tabItemBox");

        long moved = VItemManager.Instance.m_inven_Bag[0].GetUniqID();
        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_toOutbox");
        GameRun.RunUntil(() => VItemManager.Instance.m_inven_Storage.Count == 1, "the item in the storage");
        Assert.Equal(moved, VItemManager.Instance.m_inven_Storage[0].GetUniqID());
        Assert.Equal(19, VItemManager.Instance.m_inven_Bag.Count);

        ItemsRun.Gain(defRewardType.ITEM, "GIFT_31");         // the bag full again
        GameRun.Tap("bt_tabItemBox");
        GameRun.Tap(GameRun.Find("set_itemsOutBox").GetChild(0));
        GameRun.Tap("bt_toBag");
        Assert.Equal("confirm_expend_bag", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap(CommonPopupManager.Instance.bt_no.transform);
        GameRun.RunFrames(3);
        Assert.Equal(1, VItemManager.Instance.m_inven_Storage.Count);
        UserRun.StartAgain(run);                        // the server keeps where it is
        Assert.Equal(moved, VItemManager.Instance.m_inven_Storage.Single().GetUniqID());
    }
}

/// <summary>The lobby past the tutorial, the party bag opened by its button, the user's gains and taps in the bag.</summary>
static class ItemsRun
{
    /// <summary>A new user's lobby once the tutorial is behind it: its scenario saved as 3 (as the game saves its columns,
    /// 1302) and the daily board put off (the board's own choice, 1319), the game started again on this device (its
    /// local data gone, the shop's first showing seen): the lobby with its side menu, no screen open.</summary>
    public static void ToLobby(GameRun run)
    {
        run.ToLobbyWithUser();
        VUserManager.Instance.m_userInfo.m_Data.m_scenarioID = 3;
        VUserManager.Instance.NetSaveCommand(1, "ScenarioID");
        VGSaveData.Instance.SetValue("OPEN_DAILY_CHECK", false, true);
        GameRun.RunFrames(5);
        VGameSetting.Instance.DeleteAll_SaveData(true);
        VUserManager.Instance.ClearAllData();
        PlayerPrefs.SetInt("ShowShop", 1);
        run.Start.Boot();
        GameRun.RunUntil(() =>
        {
            if (Object.FindObjectOfType<UI_Intro>() != null && VNetManager.Instance.GetLoginProcess() == defVLoginProcess.Try_GameLogin) Input.PressAnyKey();
            return Application.loadedLevelName == "Camp" && VUserManager.Instance.m_netLoadingComplete && GameManager.Instance.CheckDataLoad()
                && GameRun.Find("bt_bag") != null;
        }, "the lobby again", 20f);
        Assert.Equal(0, UI_Control.Instance.GetOpenUICount());
    }

    /// <summary>A reward request (1400) as the game's managers send one, answered.</summary>
    public static NetPackage Request(CUserRewardPacket packet)
    {
        NetPackage done = null;
        VRewardManager.Instance.SendRequest(packet, p => done = p, p => done = p, 0);
        GameRun.RunUntil(() => done != null, "the answer of 1400");
        return done;
    }

    /// <summary>The user gains what is named (a reward the server gives, 1400), one of each.</summary>
    public static void Gain(int rewardType, params string[] assets)
    {
        CUserRewardPacket packet = new CUserRewardPacket();
        foreach (string asset in assets) packet.AddReward(rewardType, asset, 1, 0, string.Empty);
        NetPackage done = Request(packet);
        Assert.True(done.ErrorCode == 0, done.ErrorInfo);
    }

    /// <summary>The user pays that much gold (a negative sum: gains it).</summary>
    public static void Pay(int gold)
    {
        CUserRewardPacket packet = new CUserRewardPacket();
        packet.AddReward(defRewardType.GOLD, string.Empty, -gold, 0, string.Empty);
        Assert.Equal(0, Request(packet).ErrorCode);
    }

    /// <summary>On the open bag: the equipment of the slot given, worn by the first unit listed.</summary>
    public static void Wear(int slot)
    {
        GameRun.Tap(Slot(slot));
        GameRun.Tap("bt_select");
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(GameRun.Find("bt_select").GetComponentInParent<ButtonHelper_Long>().index);
        GameRun.RunUntil(() => unit.m_Equip.GetItem(0).IsValid() && !CommonPopupManager.Instance.IsPopup(), "the weapon worn, its toast gone");
    }

    /// <summary>On the open bag: the first unit's weapon popped up, taken off, the cost agreed to.</summary>
    public static void TakeOff()
    {
        GameRun.Tap("bt_weapon");
        GameRun.Tap("bt_unequip");
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
    }

    /// <summary>A tap on the camp's building of that name (its collider), as the camera shows it.</summary>
    public static void TapBuilding(string name)
    {
        Collider building = Object.FindObjectsOfType<Collider>().First(c => c.name == name);
        Input.PressAt(Camera.main.WorldToScreenPoint(building.bounds.center));
        GameRun.RunFrames(3);
    }

    public static void OpenBag()
    {
        GameRun.Tap("bt_bag");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartyBag), "the bag open");
    }

    /// <summary>The bag's slot of that index.</summary>
    public static Transform Slot(int index) => GameRun.Find("set_items").GetChild(index);
}
