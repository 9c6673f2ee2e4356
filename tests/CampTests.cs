using System;
using System.Linq;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The camp's own jobs, from the lobby as a player runs them: the dark box, the darkness, the coffin ...
public class CampTests : IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    /// <summary>
    /// This counts a material held, by its string ID.
    /// </summary>
    static int Count(string strId) => VMaterialManager.Instance.GetItemCount(1, strId);

    // The dark box from the camp's side menu: with a key it gives one of its rewards and uses the key; without one the
    // game refuses it (Popup_DarkBox's own check) and nothing is sent. Its list shows what it may give.
    [Fact]
    public void TheDarkBoxOpensWithItsKey()
    {
        run.ToLobbyWithUser().StartAgain(server => server.Give(defRewardType.MATERIAL, "DARK_CHEST_KEY"));
        GameRun.Tap("bt_darkBox");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.DarkBox), "the dark box open");
        Assert.Equal("1", GameRun.Find("num_key").GetComponent<UILabel>().text);
        // This is a sum of counts over all the chest's rewards, taken before the key is used.
        int before = GameAsset.AssetManager.Instance.darknessReward.GetList().Sum(r => Count(r._reward_strID));

        GameRun.Tap("bt_openKey");
        GameRun.RunUntil(() => Count("DARK_CHEST_KEY") == 0, "the key used");
        Assert.Contains(GameAsset.AssetManager.Instance.darknessReward.GetList(), r => Count(r._reward_strID) == r._reward_value);
        // This line counts reward kinds held, not amounts. It matches before + 1 only while each
        // reward held before is held once, as for a new user holding none (0 + 1 = 1).
        Assert.Equal(before + 1, GameAsset.AssetManager.Instance.darknessReward.GetList().Count(r => Count(r._reward_strID) > 0));

        GameRun.Tap("bt_openKey");
        // No wait comes before this check: the refusal is the game's own, so its popup is already
        // up and no request goes out.
        Assert.Equal("error_noEnoughDarkKey", CommonPopupManager.Instance.CurrentPopup.message);

        GameRun.Tap("bt_rewardList");   // what it may give (DarknessReward): the chest's rewards, five a row
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.DarknessReward), "the dark box's rewards");
        // The chest's eight rewards make one row of five and one row of three.
        Assert.Equal(5, GameRun.Find("List_2").childCount);
        Assert.Equal(3, GameRun.Find("List_1").childCount);
    }

    // The darkness from its area of the camp (the left one): its screen shows the keys held; it is for those who cleared
    // the adventure's areas (its zone's _need_zone): one area short, the game refuses it and stays in the camp; with the
    // last one cleared, entering with a return feather starts the darkness's game mode (1309) and the move to the stage.
    [Fact]
    public void TheDarknessIsEnteredOnceTheAdventuresAreasAreCleared()
    {
        // 19 here and 20 below are the short and the complete states. The refusal part depends on
        // this start being one area short.
        run.ToLobbyWithUser().StartAgain(server => { server.Give(defRewardType.ITEM, "RETURN_FEATHER"); server.ClearZones(19, 0); server.Give(defRewardType.MATERIAL, "DARK_CHEST_KEY", 2); });
        OpenDarkness();
        Assert.Equal("2", GameRun.Find("num_key").GetComponent<UILabel>().text);
        GameRun.Tap("bt_join");
        GameRun.Answer();
        Assert.Equal("error_not_clear_all_stage", CommonPopupManager.Instance.CurrentPopup.message);
        // A few frames give a wrongly started scene change time to happen, so the scene still
        // being Camp means none began.
        GameRun.RunFrames(5);
        Assert.Equal("Camp", Application.loadedLevelName);

        run.StartAgain(server => server.ClearZones(20, 0));
        OpenDarkness();
        GameRun.Tap("bt_join");
        GameRun.Answer();
        // The test waits on the scene asked for, not on the load itself.
        GameRun.RunUntil(() => GameManager.Instance.nextSceneName == "Stage", "the move to the darkness's stage");   // its play: the battle's
    }

    static void OpenDarkness()
    {
        GameRun.Tap("bt_left");
        GameRun.RunUntil(() => GameRun.Find("bt_Darkness") != null, "the darkness's area");
        GameRun.Tap("bt_Darkness");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Darkness), "the darkness open");
    }

    // Research at the camp's desk (it stands once an area is cleared): a research's next level paid in gold (1400
    // LevelUpResearch); opening early one whose level the main character lacks, dearer than the gold held, the server
    // refuses (UnlockResearch) and nothing changes.
    [Fact]
    public void AResearchIsLevelledAtTheCampsDesk()
    {
        run.ToLobbyWithUser().StartAgain(server => server.ClearZones(1, 0));
        int gold = VUserManager.Instance.GetGold();
        GameRun.TapObject("col_desk");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartySkill), "the research open");

        GameRun.Tap(Research(3).Find("set_lock/bt_unlock"));   // 501003: main level 3, opened early for 3000 gold
        GameRun.Answer();
        GameRun.RunFrames(5);
        // -1 means the research was never opened, and the gold check shows nothing was taken
        // either.
        Assert.Equal(-1, VMPartySkill.Instance.GetLevel(501003));
        Assert.Equal(gold, VUserManager.Instance.GetGold());

        GameRun.Tap(Research(1).Find("set_level/bt_research"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartySkillUpgrade), "the research's next level");
        GameRun.Tap("Btn");
        GameRun.Answer();
        GameRun.RunUntil(() => VMPartySkill.Instance.GetLevel(501001) == 1, "the research levelled");
        Assert.Equal(gold - 500, VUserManager.Instance.GetGold());   // 501001: 500 at level 0
    }

    // Soul search from the camp's side menu: a crystal finds two souls (1400, the souls pushed by 1212); the main
    // character talks one's price down; too dear in gold still, the game refuses it itself (error_shortGold); hired for
    // its gems instead, the unit joins the user.
    [Fact]
    public void SoulsFoundWithACrystalAreHired()
    {
        run.ToLobbyWithUser().StartAgain();
        int crystals = VUserManager.Instance.GetCrystal(), gem = VUserManager.Instance.GetGem();
        GameRun.Tap("bt_soul");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.SoulSearch), "the soul search open");
        GameRun.PassGuide();
        Assert.NotNull(GameRun.Find("txt_noSoul"));

        GameRun.Tap("bt_refresh");
        // The search plays a show before the souls appear, hence the longer limit of 20 seconds.
        GameRun.RunUntil(() => GameRun.Find("bt_Scout") != null, "two souls found and shown after the search's show", 20f);
        Assert.Equal(2, VUserManager.Instance.GetScoutCharCnt());
        Assert.Equal(crystals - 1, VUserManager.Instance.GetCrystal());
        Assert.Null(GameRun.Find("txt_noSoul"));

        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        GameRun.Tap("bt_Nego");   // the main character talks the first soul's price down
        GameRun.RunUntil(() => GameRun.Find("bt_negotiate") != null, "the units to talk with it");
        GameRun.Tap("bt_negotiate");
        GameRun.RunUntil(() => VUserManager.Instance.IsUsedCharacter(main), "the talk");
        Assert.Equal(2, VUserManager.Instance.GetScoutCount(0));
        // Each poll taps the speech on while its button is there. The talk may take any number of
        // pages.
        GameRun.RunUntil(() =>   // its words read on (the speech's next) until the souls show again
        {
            if (GameRun.Find("bt_next") != null) GameRun.Tap("bt_next");
            return GameRun.Find("bt_Scout") != null;
        }, "the souls shown again");

        GameRun.Tap("bt_Scout");   // its _init_cost, 2000 gold: more than a new user holds
        GameRun.Answer();
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        // Only the main character is held, so no unit was hired.
        Assert.Single(VPlayerManager.Instance.m_UnitList);

        // The refusal closes the soul search, so it is opened again from the side menu.
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.SoulSearch), "the soul search closed");
        GameRun.Tap("bt_soul");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.SoulSearch), "the soul search open again");
        // The label is read before hiring so it can be matched with the unit after. The child
        // indices follow the card's layout.
        string card = GameRun.Find("bt_ScoutNow").parent.GetChild(0).GetChild(2).GetComponent<UILabel>().text;   // the soul's level shown
        GameRun.Tap("bt_ScoutNow");
        GameRun.Answer();
        GameRun.RunUntil(() => VPlayerManager.Instance.m_UnitList.Count == 2, "the soul hired");
        Assert.Equal(gem - 50, VUserManager.Instance.GetGem());   // T_Scout_Hire_Cost: 50 gems for a soul of grade 1
        Assert.Equal(card, "LV.1 / " + VPlayerManager.Instance.m_UnitList.Last().GetMaxLevel());
    }

    // The cube rewards from the world map (the adventure's start): a cube of a cleared zone opened gives one of the zone's
    // rewards (1400 BUY_CUBE_REWARD) and one cube less; a zone with no cube the game refuses itself.
    [Fact]
    public void ACubeOfAClearedZoneIsOpenedForItsReward()
    {
        run.ToLobbyWithUser().StartAgain(server => server.ClearZones(1, 2));
        GameRun.Tap("bt_Adventure");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.World), "the world map");
        GameRun.Tap("bt_cubeReward");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CubeReward), "the cube rewards");
        Assert.Equal("2", GameRun.Find("holdCount").GetChild(0).GetComponent<UILabel>().text);
        // Which kind of reward the cube gives is not fixed, so gold, gems and the count of
        // materials are all kept for comparison.
        int gold = VUserManager.Instance.GetGold(), gem = VUserManager.Instance.GetGem(), materials = VMaterialManager.Instance.m_itemList.Count;

        GameRun.Tap("bt_open");
        GameRun.RunUntil(() => VFieldRewardManager.Instance.GetCubeCountByAID(490001) == 1, "a cube opened");
        // Exactly one of the zone's three reward indices was received, once.
        Assert.Equal(1, Enumerable.Range(0, 3).Sum(i => VFieldRewardManager.Instance.GetItemReceivedCount(490001, i)));
        Assert.True(VUserManager.Instance.GetGold() > gold || VUserManager.Instance.GetGem() > gem || VMaterialManager.Instance.m_itemList.Count > materials);
        // The gain's show hides the list for a while, so the test waits for it to come back before
        // reading the count.
        GameRun.RunUntil(() => GameRun.Find("holdCount") != null, "the cube rewards shown again after the gain's show");
        Assert.Equal("1", GameRun.Find("holdCount").GetChild(0).GetComponent<UILabel>().text);

        // The index is matched inside UI_CubeReward only, since other ButtonHelpers may carry the
        // same index.
        GameRun.Tap(UnityEngine.Object.FindObjectsOfType<ButtonHelper>().First(b => b.index == 490002 && b.GetComponentInParent<UI_CubeReward>() != null).transform);
        GameRun.Tap("bt_open");
        // This refusal is the game's own, so the popup is checked at once, with no wait.
        Assert.Equal("emptyCube", CommonPopupManager.Instance.CurrentPopup.message);
    }

    // The coffin at the camp: a unit fallen in a stage is put in (1304), its sleep cut short by a holy water (1400, an hour
    // of its grade's ten minutes), and taken out recovered (1304); the next slot, dearer than the gold held, the game
    // refuses itself.
    [Fact]
    public void AFallenUnitIsRecoveredInTheCoffin()
    {
        // This is set inside the server setup and read after it, so it must live outside the
        // lambda.
        long fallen = 0;
        run.ToLobbyWithUser().StartAgain(server =>
        {
            fallen = server.Give(defRewardType.CHARACTER_1, "100002");
            server.Set(fallen, "HumanType", (int)VPlayerUnit.ORDER.DEAD);
            server.Give(defRewardType.MATERIAL, "HOLY_WATER_1");
        });
        GameRun.TapObject("col_coffin");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the coffin's list");
        GameRun.PassGuide();
        // Only the ButtonHelper_Long that carries a UIButton is the list's tappable entry for the
        // unit.
        GameRun.Tap(UnityEngine.Object.FindObjectsOfType<ButtonHelper_Long>().First(b => b.index == fallen && b.GetComponent<UIButton>() != null).transform);
        GameRun.Tap("bt_recovery");
        GameRun.RunUntil(() => VPlayerManager.Instance.FindUniqID(fallen).m_Data.m_humanType == (int)VPlayerUnit.ORDER.SLEEP, "the unit in the coffin");

        GameRun.Tap("bt_expend");   // the second slot: 5000 gold (T_Camp_Coffin_Slot)
        GameRun.Answer();
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        // No slot was bought: the count of slots is still 0.
        Assert.Equal(0, VUserManager.Instance.m_userInfo.m_Data.m_coffinSlot);

        // The refusal closes the list, so the coffin is tapped again before the slot can be
        // reached.
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.CharacterSelect), "the list closed with the refusal");
        GameRun.TapObject("col_coffin");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the coffin's list again");
        // The first slot is the one the fallen unit was put in above.
        Transform slot = GameRun.Find("set_slots").GetChild(0);
        GameRun.Tap(slot);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_Coffin), "the coffin's popup");
        GameRun.Tap("bt_useItem");
        GameRun.Answer();
        // Both the holy water being used and the popup closing are awaited, so the next tap
        // reaches the slot and not the popup.
        GameRun.RunUntil(() => VMaterialManager.Instance.GetItemCount(1, "HOLY_WATER_1") == 0 && !GameRun.IsOpen(eGUISetID.Popup_Coffin), "the sleep cut short");

        // A second tap on the slot, with the sleep over, takes the unit out.
        GameRun.Tap(slot);
        GameRun.RunUntil(() => VPlayerManager.Instance.FindUniqID(fallen).IsAliveType(), "the unit recovered");
        Assert.Equal("recovery_done", CommonPopupManager.Instance.CurrentPopup.message);
    }

    // The portal in the camp, open while a field the party left with a return feather is in progress: its question shows
    // the party; turned down first, nothing happens; going on, the field goes on (1309 CONTINUE) and the stage is entered.
    [Fact]
    public void ThePortalTakesThePartyBackIntoItsField()
    {
        run.ToLobbyWithUser().StartAgain(server => server.LeaveFieldByThePortal(1));
        GameRun.TapObject("col_portal");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_ExplorerStart), "the portal's question");
        Assert.NotNull(GameRun.Find("cha"));   // the main character, the party's one member

        GameRun.Tap("bt_cancel");
        GameRun.RunFrames(5);
        Assert.False(GameRun.IsOpen(eGUISetID.Popup_ExplorerStart));
        // The scene asked for is still Camp after the cancel, so no move started.
        Assert.Equal("Camp", GameManager.Instance.nextSceneName);

        GameRun.TapObject("col_portal");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_ExplorerStart), "the portal's question again");
        GameRun.Tap("bt_start");
        // The move into the field plays a while, hence the longer limit of 20 seconds.
        GameRun.RunUntil(() => GameManager.Instance.nextSceneName == "Stage", "the move into the field", 20f);   // its play: the stage's

        // Started again in the camp (the field left by the portal again) with a fallen unit in the party after the main: the
        // portal refuses the way back (error_partyMemberDead), no field entered.
        run.StartAgain(server =>
        {
            // The user's scene is put back to the camp so that this start lands in the camp, where
            // the portal can be tapped.
            server.Set("Info", "SceneType", (int)eSceneType.Camp);
            server.LeaveFieldByThePortal(1);
            long fallen = server.Give(defRewardType.CHARACTER_1, "100002");
            // The unit counts as fallen by both its order and its Hp of 0.
            server.Set(fallen, "HumanType", (int)VPlayerUnit.ORDER.DEAD, "Hp", 0);
            // The unit takes party slot 1, behind the main character in slot 0.
            server.InTheParty(fallen, 1);
        });
        GameRun.TapObject("col_portal");
        GameRun.RunFrames(5);
        // With ?. a missing popup fails this assert on null instead of throwing before it.
        Assert.Equal("error_partyMemberDead", CommonPopupManager.Instance.CurrentPopup?.message);
        Assert.False(GameRun.IsOpen(eGUISetID.Popup_ExplorerStart));
        Assert.Equal("Camp", GameManager.Instance.nextSceneName);
    }

    /// <summary>The research list's item of that _index.</summary>
    static Transform Research(int index) =>
        UnityEngine.Object.FindObjectsOfType<ButtonHelper>().First(b => b.name == "bt_research(Clone)" && b.index == index).transform;
}
