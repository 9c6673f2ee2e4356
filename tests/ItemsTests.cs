using System.Linq;
using GameAsset;
using UnityEngine;
using VGameData;
using Xunit;

// The party bag from the lobby's bag button, its item popups, equipping, moving, using, selling, extending and
// crafting, each answered by the stand-in server from the user's state.
public class ItemsTests : System.IDisposable
{
    /// <summary>
    /// xUnit builds the class again for each Fact, so every test boots fresh and Dispose closes it.
    /// </summary>
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // Equipment worn from the bag (1307): one no unit's level allows shows no unit to wear it; the weapon worn raises the
    // unit's stats; a weapon chosen for a unit that wears one shows the worn one beside it, the change agreed to, the worn
    // one goes back to the bag; the server keeps it.
    [Fact]
    public void EquipmentIsWornFromTheBagAndAWornWeaponChanged()
    {
        // One level-5 sword and two level-1 swords. One level-1 sword can be worn, then changed
        // for the other.
        run.ToLobbyWithUser().StartAgain(s => { s.Give(defRewardType.EQUIP, "SWORD_5_1"); s.Give(defRewardType.EQUIP, "SWORD_1_1"); s.Give(defRewardType.EQUIP, "SWORD_1_1"); });
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        // Taken before wearing, to measure what the sword adds.
        int attack = main.GetATK(), strength = main.GetSTR();
        ItemsRun.OpenBag();

        GameRun.Tap(ItemsRun.Slot(0));                 // the level-5 sword first (the bag sorts by level): no unit can wear it
        // txt_empty shown: the unit list has no one to wear it.
        Assert.True(GameRun.Find("txt_empty").gameObject.activeInHierarchy);
        GameRun.Tap("bt_close");

        ItemsRun.Wear(1);                               // a level-1 sword, onto the main character
        VGEquipInfo sword = main.m_Equip.GetItem(0);
        Assert.Equal("SWORD_1_1", sword.m_Asset._strID);
        Assert.DoesNotContain(sword, VEquipManager.Instance.m_inven_Bag);
        // STR must rise by exactly the sword's m_STR. ATK only has to rise by at least its m_ATK,
        // as GetATK may add more.
        Assert.Equal(strength + sword.m_Data.m_STR, main.GetSTR());
        Assert.True(main.GetATK() >= attack + sword.m_Data.m_ATK);

        // With the first one worn, the bag holds the level-5 sword at slot 0 and the other level-1
        // sword at slot 1. This is that sword's ID.
        long next = VEquipManager.Instance.m_inven_Bag.Single(e => e.m_Asset._strID == "SWORD_1_1").GetUniqID();
        GameRun.Tap(ItemsRun.Slot(1));
        GameRun.Tap("bt_weapon");                       // the unit's weapon: the worn one shown, the new one ready to equip
        GameRun.Tap("bt_equip");
        Assert.Equal("confirm_equip_over", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Answer();
        GameRun.RunUntil(() => main.m_Equip.GetItem(0).GetUniqID() == next, "the new weapon worn");
        // The first sword, taken off by the change, is back in the bag under its own ID.
        Assert.Contains(VEquipManager.Instance.m_inven_Bag, e => e.GetUniqID() == sword.GetUniqID());

        run.StartAgain();                               // the server keeps it worn
        Assert.Equal(next, VPlayerManager.Instance.m_UnitList.Single().m_Equip.GetItem(0).GetUniqID());
    }

    // Equipment taken off (1400 ReqType 44) for UNEQUIP_COST_GOLD a level of it, back in the bag; worn again, the gold left
    // short of the cost: refused, its popup closed.
    [Fact]
    public void TakingOffEquipmentCostsGoldAndPutsItBackInTheBag()
    {
        int cost = 500;                                 // UNEQUIP_COST_GOLD times SWORD_1_1's level 1
        // 600 gold is the cost and 100 over, so one taking off is paid and the next is short.
        run.ToLobbyWithUser().StartAgain(s => { s.Give(defRewardType.EQUIP, "SWORD_1_1"); s.Set("Info", "Gold", cost + 100); });
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        ItemsRun.OpenBag();
        ItemsRun.Wear(0);
        // Guards the 500 above. If UNEQUIP_COST_GOLD or the sword's NeedLevel changes, the test
        // fails here rather than at the gold left.
        Assert.Equal(cost, VGConfig.Instance.GetInt("UNEQUIP_COST_GOLD", 500) * main.m_Equip.GetItem(0).NeedLevel);

        long sword = main.m_Equip.GetItem(0).GetUniqID();
        ItemsRun.TakeOff();
        GameRun.RunUntil(() => !main.m_Equip.GetItem(0).IsValid(), "the sword taken off");
        Assert.Equal(sword, VEquipManager.Instance.m_inven_Bag.Single().GetUniqID());
        // 600 less the cost of 500.
        Assert.Equal(100, VUserManager.Instance.GetGold());

        ItemsRun.Wear(0);
        ItemsRun.TakeOff();                             // 100 gold is short of the cost: refused, its popup closed
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.False(ItemPopupManager.Instance.IsOpenPopup((int)StorageType.Item));
        Assert.True(main.m_Equip.GetItem(0).IsValid());
    }

    // An item used from the bag (1400 ReqType 3): a pouch gives its gold, the gain shown; the feather is for a stage only.
    [Fact]
    public void UsingAPouchFromTheBagGivesItsGoldAndShowsTheGain()
    {
        // Two pouches and a feather fill three slots, the pouches first, so the feather is slot 2.
        run.ToLobbyWithUser().StartAgain(s => { s.Give(defRewardType.ITEM, "GOLD_POUCH", 2); s.Give(defRewardType.ITEM, "RETURN_FEATHER"); });
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_tabItem");

        GameRun.Tap(ItemsRun.Slot(2));                 // the feather is for a stage only: nothing is used in the camp
        GameRun.Tap("bt_use");
        GameRun.RunFrames(3);
        // Still three items: using the feather sent nothing.
        Assert.Equal(3, VItemManager.Instance.m_inven_Bag.Count);
        GameRun.Tap("bt_close");

        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_use");
        GameRun.RunUntil(() => VUserManager.Instance.GetGold() > gold, "a pouch used");
        // One of the two pouches is left.
        Assert.Equal(1, VItemManager.Instance.GetItemCount(1, "GOLD_POUCH"));
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_GetItemEf));
        int gained = VUserManager.Instance.GetGold() - gold;
        // The gain is at least 1 and at most the pouch's _effect_value in the item table.
        Assert.InRange(gained, 1, AssetManager.Instance.item_Info.Find(m => m._str_ID == "GOLD_POUCH")._effect_value);
        GameRun.RunUntil(() => GameRun.Find("bt_rewardItem(Clone)") != null, "the gain shown");   // after the gain's effect (Popup_GetItemEf)
        // The shown count is the gain itself, as a plain number.
        Assert.Equal(gained.ToString(), GameRun.Find("bt_rewardItem(Clone)").Find("txt_count").GetComponent<UILabel>().text);
    }

    // Equipment chosen on the bag's sale and sold (1400 ReqType 15) for its price; nothing chosen, nothing to agree to. A
    // potion of the two gained chosen and sold (16) for the price shown.
    [Fact]
    public void SellingChosenEquipmentGivesItsPrice()
    {
        // Slots 0 and 2 are chosen below: the level-5 sword and the helmet, as only SWORD_1_1 is
        // left after the sale.
        run.ToLobbyWithUser().StartAgain(s =>
        {
            s.Give(defRewardType.EQUIP, "SWORD_5_1"); s.Give(defRewardType.EQUIP, "SWORD_1_1"); s.Give(defRewardType.EQUIP, "HELMET1_1_1");
            s.Give(defRewardType.ITEM, "HP_POTION_2", 2);
        });
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_sell");

        GameRun.Tap("bt_sellAll");                     // nothing chosen yet: nothing to agree to
        Assert.False(CommonPopupManager.Instance.IsPopup());

        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap(ItemsRun.Slot(2));
        // 600 for the two together. The gold after is checked against the same sum.
        Assert.Equal("600", GameRun.Find("num_sellPrice").GetComponent<UILabel>().text);
        GameRun.Tap("bt_sellAll");
        GameRun.Answer();
        GameRun.RunUntil(() => VEquipManager.Instance.m_inven_Bag.Count == 1, "the two sold");

        Assert.Equal(gold + 600, VUserManager.Instance.GetGold());
        Assert.Equal("SWORD_1_1", VEquipManager.Instance.m_inven_Bag.Single().m_Asset._strID);

        GameRun.Tap("bt_tabItem");
        GameRun.Tap("bt_sell");
        GameRun.Tap(ItemsRun.Slot(0));
        // One potion of the two is chosen: 30.
        Assert.Equal("30", GameRun.Find("num_sellPrice").GetComponent<UILabel>().text);
        GameRun.Tap("bt_sellAll");
        GameRun.Answer();
        GameRun.RunUntil(() => VItemManager.Instance.GetItemCount(1, "HP_POTION_2") == 1, "a potion sold");
        // 600 for the equipment and 30 for the potion.
        Assert.Equal(gold + 630, VUserManager.Instance.GetGold());
    }

    // The bag extended (1400 ReqType 6): its next level's gold paid, its slots given; the level after costs gems, short of
    // them: refused.
    [Fact]
    public void ExtendingTheBagPaysItsNextLevelAndGivesItsSlots()
    {
        // 5000 gold pays the next level exactly. 99 gems are one short of the 100 the level after
        // costs.
        run.ToLobbyWithUser().StartAgain(s => s.Set("Info", "Gold", 5000, "Gem", 99));
        ItemsRun.OpenBag();
        Transform slots = GameRun.Find("bt_extension").Find("txt_count");
        // No item in the bag: 0 of 20 slots used.
        Assert.Equal("0 / 20", slots.GetComponent<UILabel>().text);

        GameRun.Tap("bt_extension");                   // the next level: 5000 gold
        GameRun.Answer();
        // Five slots more.
        GameRun.RunUntil(() => slots.GetComponent<UILabel>().text == "0 / 25", "the bag extended");
        // 5000 less 5000.
        Assert.Equal(0, VUserManager.Instance.GetGold());

        GameRun.Tap("bt_extension");                   // the one after: 100 gems
        GameRun.Answer();
        Assert.Equal("error_shortGem", CommonPopupManager.Instance.CurrentPopup.message);
        // The refusal takes no gems.
        Assert.Equal(99, VUserManager.Instance.GetGem());
    }

    // Materials crafted at the craft table (1400 ReqType 72): the materials and gold taken, what it makes given and shown;
    // more crafts than the materials held: refused. Four potions gained: three make the next potion (45).
    [Fact]
    public void CraftingTakesTheMaterialsAndGoldAndGivesWhatItMakes()
    {
        run.ToLobbyWithUser().StartAgain(s => { s.Give(defRewardType.MATERIAL, "1_STAR_SEALED_STONE", 5); s.Give(defRewardType.ITEM, "HP_POTION_1", 4); });
        int gold = VUserManager.Instance.GetGold();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_tabMaterial");
        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_combine");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CraftItem), "the craft table open");

        // One step up makes two crafts.
        GameRun.Tap("bt_inc");                          // two crafts take six stones: five are held
        GameRun.Tap("bt_compose");
        Assert.Equal("error_NotEnoughNeedItem", CommonPopupManager.Instance.CurrentPopup.message);

        GameRun.Tap("bt_dec");
        // Back to one craft: three of the five stones.
        GameRun.Tap("bt_compose");
        GameRun.RunUntil(() => VMaterialManager.Instance.GetItemCount(1, "2_STAR_SEALED_STONE") == 1, "the stone made");
        // 5 less 3.
        Assert.Equal(2, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
        // One craft costs 100 gold.
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());
        GameRun.RunUntil(() => GameRun.Find("bt_rewardItem(Clone)") != null, "the stone shown");
        Assert.Equal("x 1", GameRun.Find("bt_rewardItem(Clone)").Find("txt_count").GetComponent<UILabel>().text);

        GameRun.CloseScreens();
        ItemsRun.OpenBag();
        GameRun.Tap("bt_tabItem");
        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_combine");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CraftItem), "the craft table open");
        GameRun.Tap("bt_compose");
        // Three of the four potions make one HP_POTION_2.
        GameRun.RunUntil(() => VItemManager.Instance.GetItemCount(1, "HP_POTION_2") == 1, "the potion made");
        Assert.Equal(1, VItemManager.Instance.GetItemCount(1, "HP_POTION_1"));
        // 100 for each of the two crafts.
        Assert.Equal(gold - 200, VUserManager.Instance.GetGold());
    }

    // The storage from its building in the camp's left area (the bag in its out box mode): back into a full bag the game
    // offers the bag's extension instead; an item of the bag moved there (1308), kept by the server.
    [Fact]
    public void ItemsMoveBetweenTheBagAndTheStorageWithinTheirSlots()
    {
        // Twenty item codes: each of the four names with 1 to 5, HP_POTION_1 to GIFT_5. One of
        // each fills the bag's 20 slots.
        string[] twenty = new[] { "HP_POTION_", "MP_POTION_", "EXP_POTION_", "GIFT_" }.SelectMany(n => Enumerable.Range(1, 5).Select(i => n + i)).ToArray();
        run.ToLobbyWithUser().StartAgain(s =>
        {
            s.Set(s.Give(defRewardType.ITEM, "GIFT_31"), "InvenType", IF.INVEN_CATEGORY_2_STORAGE);   // one put in the storage
            foreach (string item in twenty) s.Give(defRewardType.ITEM, item);   // the bag's 20 slots full (a potion first: its popup's text)
        });
        GameRun.Tap("bt_left");
        // Twenty frames (two seconds of game time) before the building's collider is looked for.
        GameRun.RunFrames(20);
        GameRun.TapObject("col_outBox");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartyBag) && GameRun.Find("set_outBox") != null, "the storage open");
        GameRun.Tap("bt_tabItemBox");

        GameRun.Tap(GameRun.Find("set_itemsOutBox").GetChild(0));
        GameRun.Tap("bt_toBag");                        // the bag full
        Assert.Equal("가방을 5칸 늘릴까요?", CommonPopupManager.Instance.CurrentPopup.message);
        // The extension is declined. Nothing moves, and the storage keeps its one item.
        GameRun.Answer(false);
        GameRun.RunFrames(3);
        Assert.Single(VItemManager.Instance.m_inven_Storage);

        // The first item of m_inven_Bag is taken as the one slot 0 shows. It is followed by its ID
        // through the restart.
        long moved = VItemManager.Instance.m_inven_Bag[0].GetUniqID();
        GameRun.Tap(ItemsRun.Slot(0));
        GameRun.Tap("bt_toOutbox");
        GameRun.RunUntil(() => VItemManager.Instance.m_inven_Storage.Count == 2, "the item in the storage");
        // 20 less the one moved.
        Assert.Equal(19, VItemManager.Instance.m_inven_Bag.Count);
        run.StartAgain();                               // the server keeps where it is
        Assert.Contains(VItemManager.Instance.m_inven_Storage, i => i.GetUniqID() == moved);
    }
}

/// <summary>The party bag opened by its button, its slots and the taps on them.</summary>
static class ItemsRun
{
    /// <summary>On the open bag: the equipment of the slot given, worn by the first unit listed.</summary>
    public static void Wear(int slot)
    {
        GameRun.Tap(Slot(slot));
        GameRun.Tap("bt_select");
        // The unit is the one bt_select stands for: its ButtonHelper_Long index is read as the
        // unit's unique ID.
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(GameRun.Find("bt_select").GetComponentInParent<ButtonHelper_Long>().index);
        // Slot 0 of the unit's equipment is the weapon. The toast must be gone too, since later
        // checks read CommonPopupManager's current popup.
        GameRun.RunUntil(() => unit.m_Equip.GetItem(0).IsValid() && !CommonPopupManager.Instance.IsPopup(), "the weapon worn, its toast gone");
    }

    /// <summary>On the open bag: the first unit's weapon popped up, taken off, the cost agreed to.</summary>
    public static void TakeOff()
    {
        GameRun.Tap("bt_weapon");
        GameRun.Tap("bt_unequip");
        GameRun.Answer();
    }

    public static void OpenBag()
    {
        GameRun.Tap("bt_bag");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartyBag), "the bag open");
    }

    /// <summary>The bag's slot of that index.</summary>
    public static Transform Slot(int index) => GameRun.Find("set_items").GetChild(index);
}
