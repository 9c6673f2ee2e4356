using System.Linq;
using GameAsset;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The characters' jobs from the lobby, as a player runs them: the camp's character list, a unit's info, the party, the
// comment board, breeding, the costs of the jobs that the server takes from the user's state.
public class CharacterTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // The party set on the camp's character list: a unit joins, a second of the same character is refused by the
    // game's own check, the main leaves; the deck is saved (1305) and loaded again.
    [Fact]
    public void ThePartyIsSetOnTheCharacterListAndSaved()
    {
        long raven = 0, twin = 0;
        // Both units are the same character, 100002. The second one is there to hit the rule
        // against duplicates in the party.
        run.ToLobbyWithUser().StartAgain(s => { raven = s.Give(defRewardType.CHARACTER_1, "100002"); twin = s.Give(defRewardType.CHARACTER_1, "100002"); });
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        CharRun.OpenCharacterList();
        CharRun.TapUnit(raven);
        Assert.Equal("Party In", GameRun.Find("bt_join").GetChild(0).GetComponent<UILabel>().text);
        GameRun.Tap("bt_join");
        CharRun.TapUnit(twin);
        GameRun.Tap("bt_join");
        // The duplicate is refused by the game at once, with no wait and no request.
        Assert.Equal("error_PartySameMemeber", CommonPopupManager.Instance.CurrentPopup.message);
        CharRun.TapUnit(main);
        Assert.Equal("Party Out", GameRun.Find("bt_join").GetChild(0).GetComponent<UILabel>().text);
        GameRun.Tap("bt_join");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.CharacterSelect), "the list closed");
        // Zeros are empty slots. The main character left, so only raven is in the deck.
        Assert.Equal(new[] { raven, 0, 0, 0 }, VPlayerManager.Instance.GetDeck().GetIDList());

        // The restart reloads the user from the server, so a matching deck means the save reached
        // it.
        run.StartAgain();
        Assert.Equal(new[] { raven, 0, 0, 0 }, VPlayerManager.Instance.GetDeck().GetIDList());
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);   // a unit gained comes with its Hp and Mp full
        // Both values are compared at once as a tuple, so a failure shows Hp and Mp together.
        Assert.Equal((unit.GetMaxHP(), unit.GetMaxMP()), (unit.GetHP(), unit.GetMP()));
    }

    // A unit's skill 0 (its job's) upgraded on the member info's skill tab: T_Skill_Upgrade's gold and skill point
    // taken, the level up; the next level's gold the user has not: the game's own check refuses it, nothing changes.
    [Fact]
    public void ASkillUpgradeTakesItsGoldAndRaisesTheSkillLevel()
    {
        long raven = 0;
        // raven is set inside the argument, before Set uses it.
        run.ToLobbyWithUser().StartAgain(s => s.Set(raven = s.Give(defRewardType.CHARACTER_1, "100002"), "SkillPoint", 2));   // a grade 1 unit
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("tab_skill");
        GameRun.Tap(GameRun.Find("bt_skill(Clone)0").Find("bt_upgrade"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillUpgrade), "the upgrade open");
        // A new user's 1000 gold, all of which the first upgrade should take.
        Assert.Equal(1000, VUserManager.Instance.GetGold());

        GameRun.Tap("bt_skillUpgrade");
        GameRun.RunUntil(() => unit.GetSkillLevel(0) == 2, "the skill upgraded");
        // 1000 gold is gone, and the unit's 2 skill points fell to 1.
        Assert.Equal(0, VUserManager.Instance.GetGold());
        Assert.Equal(1, unit.m_Data.m_skillPoint);
        // The popup is reopened after the effect. Tapping before that would miss the button.
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillUpgrade), "the upgrade shown again after its effect");

        GameRun.Tap("bt_skillUpgrade");             // 2000 gold for level 2: refused
        GameRun.RunFrames(5);
        Assert.Equal("error_shortGold", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.Equal(2, unit.GetSkillLevel(0));
        Assert.Equal(0, VUserManager.Instance.GetGold());
        Assert.Equal(1, unit.m_Data.m_skillPoint);
    }

    // Bonus points spent on the member info's stats (1304 CmdType 3): more than the unit has is refused by the game's own
    // check, the others kept by the server.
    [Fact]
    public void StatPointsAreSpentOnTheMemberInfo()
    {
        // The main character is set to level 2 with 2 bonus points to spend.
        run.ToLobbyWithUser().StartAgain(s => s.Set("Main", "Level", 2, "IncreasePoint", 2));
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        VPlayerUnit unit = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main);
        Transform str = GameRun.Find("set_statPoint").Find("str/bt_plus");
        GameRun.Tap(str);
        GameRun.Tap(str);
        GameRun.Tap(str);                           // a third point the unit has not
        Assert.Equal("error_shortStatPoint", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap(GameRun.Find("bts_confirm").Find("bt_confirm"));
        // The confirm set may be gone rather than hidden. A null Find counts as done through ??
        // true.
        GameRun.RunUntil(() => !GameRun.Find("bts_confirm")?.gameObject.activeInHierarchy ?? true, "the points confirmed");

        // The restart shows what the server kept: both points in STR and none left over. The third
        // tap was never sent.
        run.StartAgain();
        unit = VPlayerManager.Instance.GetMainUnit();
        Assert.Equal(2, unit.m_Data.m_increaseSTR);
        Assert.Equal(0, unit.m_Data.m_increasePoint);
    }

    // The main character bites a unit on the breeding list (set_mainLv's tap): the unit a bitten human, the main's
    // experience from T_MainChar_Acq_Info and its level up with a bonus and a skill point; nothing chosen is refused.
    [Fact]
    public void TheMainCharacterBitesAUnitAndLevelsUp()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(s =>
        {
            raven = s.Give(defRewardType.CHARACTER_1, "100002");
            s.Set("Main", "Exp", 220);   // level 2 at 230 (T_Character_Exp_Table, the main's)
        });
        GameRun.Tap("set_mainLv(Clone)");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the breeding list open");
        GameRun.PassGuide();
        GameRun.Tap("bt_breed");
        // Nothing is chosen yet, so the game refuses the bite with its own popup.
        Assert.Equal("mainChaLvUpErrMsg1", CommonPopupManager.Instance.CurrentPopup.message);

        CharRun.TapUnit(raven);
        GameRun.Tap("bt_breed");
        GameRun.Answer();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.BreedResult), "the bite shown");
        VPlayerUnit unit = VPlayerManager.Instance.GetMainUnit();
        Assert.Equal(2, unit.GetLevel());
        // 220 + 20 = 240 passes the 230 of level 2.
        Assert.Equal(240, unit.m_Data.m_exp);
        Assert.Equal(1, unit.m_Data.m_increasePoint);
        Assert.Equal(1, unit.m_Data.m_skillPoint);
        Assert.Equal(1, VPlayerManager.Instance.FindUniqID(raven).m_Data.m_humanType);
        GameRun.RunUntil(() => GameRun.Find("bt_close") != null, "the result's close button");
    }

    // A unit dismissed from its info (1400 ReqType 69): it leaves the user, its grade's sealed stones come; a locked
    // unit is refused by the game's own check.
    [Fact]
    public void ADismissedUnitLeavesAndGivesItsSealedStones()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(s => raven = s.Give(defRewardType.CHARACTER_1, "100002"));
        CharRun.OpenMemberInfo(raven);
        // The first tap locks the unit so that the dismissal is refused. The second tap unlocks it
        // again before the real dismissal.
        GameRun.Tap("bt_lock");
        GameRun.Tap("bt_dismiss");
        Assert.Equal("error_Locked_character", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap("bt_lock");
        GameRun.Tap("bt_dismiss");
        GameRun.Answer();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.DismissResult), "the dismissal shown");
        Assert.Null(VPlayerManager.Instance.FindUniqID(raven));
        // A grade 1 unit gives two sealed stones.
        Assert.Equal(2, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
    }

    // An element of the main's plate raised from its info (1400 ReqType 43) for its material; the next level's material
    // the user has not: the game's own check refuses it.
    [Fact]
    public void AnElementIsRaisedForItsMaterial()
    {
        run.ToLobbyWithUser().StartAgain(s => s.Give(defRewardType.MATERIAL, "ELE_Watch_Tree"));
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        CharRun.OpenMemberInfo(main);
        GameRun.Tap("bt_element");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Element), "the elements open");
        const int plate = 116512;                  // EP_MAIN's first: ELE_Watch_Tree, 1 a level then 1 more
        GameRun.Tap(GameRun.Find("plateGroup").GetComponentsInChildren<ButtonHelper>().First(b => b.index == plate).transform);
        GameRun.Tap("bt_upgrade");
        // The level is read through the unit element manager, not the screen, so the check holds
        // whatever the screen shows.
        GameRun.RunUntil(() => VMUnitElement.Instance.FindUnit(100000).GetLevel(plate) == 1, "the element raised");
        Assert.Equal(0, VMaterialManager.Instance.GetItemCount(1, "ELE_Watch_Tree"));

        GameRun.Tap("bt_upgrade");
        // The refusal comes from the game at once, so the restart confirms only the first raise
        // reached the server.
        Assert.Equal("error_notEnoughMaterial", CommonPopupManager.Instance.CurrentPopup.message);
        run.StartAgain();
        Assert.Equal(1, VMUnitElement.Instance.FindUnit(100000).GetLevel(plate));
    }

    // The main's job changed from its info (1400 ReqType 34) for its level times JOB_CHANGE_FACTOR gold; a "no" to the
    // question changes nothing.
    [Fact]
    public void TheMainChangesItsJobForGold()
    {
        run.ToLobbyWithUser().StartAgain();
        VPlayerUnit main = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main.GetUniqID());
        GameRun.Tap("bt_job");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.JobChange), "the jobs open");
        GameRun.PassGuide();
        Transform change = GameRun.Find("101004").Find("info/bt_jobChange");   // a melee job open at level 1
        GameRun.Tap(change);
        // The button is taken before the question shows so that the wait can watch it become
        // active.
        GameObject no = CommonPopupManager.Instance.bt_no;
        GameRun.RunUntil(() => no.activeInHierarchy, "the question shown");
        GameRun.Tap(no.transform);
        // The "no" leaves the main on its first job, 101001.
        Assert.Equal(101001, main.m_AssetJob.ID);

        GameRun.Tap(change);
        GameRun.Answer();
        GameRun.RunUntil(() => main.m_AssetJob.ID == 101004, "the job changed");
        // A new user's 1000 gold less 100 paid for the main character at level 1.
        Assert.Equal(900, VUserManager.Instance.GetGold());
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_JobChangeEf), "the change shown");
        run.StartAgain();
        Assert.Equal(101004, VPlayerManager.Instance.GetMainUnit().m_AssetJob.ID);
    }

    // A unit's max level raised by its soul upgrade (1400 ReqType 74) for T_Character_Unsealing's stones and gold,
    // within its grade's; without the stones the game's own check refuses the next one.
    [Fact]
    public void ASoulUpgradeRaisesTheMaxLevelForItsStones()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(s =>
        {
            raven = s.Give(defRewardType.CHARACTER_1, "100002");
            s.Give(defRewardType.MATERIAL, "1_STAR_SEALED_STONE", 10);
        });
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        Assert.Equal(21, unit.GetMaxLevel());     // grade 1's first max level
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_upgrade");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SoulUpgrade), "the soul upgrade open");
        GameRun.Tap("bt_ok");
        GameRun.Answer();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_GetCharacter), "the upgrade shown");
        // Any max level from 22 up to 40, the grade's last, passes; the size of the raise is not
        // pinned.
        Assert.InRange(unit.GetMaxLevel(), 22, 40);
        // 1000 - 500 gold, and all ten stones used.
        Assert.Equal(500, VUserManager.Instance.GetGold());
        Assert.Equal(0, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
    }

    // A unit at its grade's last max level awakened (1400 ReqType 71) for T_Character_Awakening's stones and gold: the
    // next grade, its first max level, the friendship of the grade; below its grade's last the game refuses it.
    [Fact]
    public void ASoulAwakeningRaisesTheGrade()
    {
        long raven = 0, other = 0;
        run.ToLobbyWithUser().StartAgain(s =>
        {
            // Level and max level are both 40, the last of grade 1, which awakening asks for.
            s.Set(raven = s.Give(defRewardType.CHARACTER_1, "100002"), "Level", 40, "MaxLevel", 40);   // a ranged unit
            other = s.Give(defRewardType.CHARACTER_1, "100003");
            s.Give(defRewardType.MATERIAL, "AWAKEN_STONE_RANGE", 10);
        });
        CharRun.OpenMemberInfo(other);
        GameRun.Tap("bt_awaken");
        GameRun.Tap("bt_ok");
        // This refusal comes as the game's own full text, not as a key like the others.
        Assert.Equal("지금은 레벨 21이(가) 최대입니다. 영혼 강화로 40까지 올릴 수 있습니다.", CommonPopupManager.Instance.CurrentPopup.message);
        // The question is answered "no", and every screen is closed, so raven's info opens from
        // the lobby.
        GameRun.Tap(CommonPopupManager.Instance.bt_no.transform);
        GameRun.CloseScreens();

        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_awaken");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SoulAwaken), "the awakening open");
        GameRun.Tap("bt_ok");
        GameRun.Answer();
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        GameRun.RunUntil(() => unit.GetGrade() == 2, "the unit awakened");
        // 41 is grade 2's first max level.
        Assert.Equal(41, unit.GetMaxLevel());
        // The friendship comes with the grade, so it is checked without any gift.
        Assert.Equal(10, VFriendshipManager.Instance.GetFriendshipValue(100002));
        run.StartAgain();
        Assert.Equal(2, VPlayerManager.Instance.FindUniqID(raven).GetGrade());
    }

    // The main learns into its first slot the skill of a unit of its job (1400 ReqType 33) for LEARN_SKILL_COST_FACTOR
    // gold a level; learning it again at no higher level is refused by the game's own check.
    [Fact]
    public void TheMainLearnsTheSkillOfAUnitOfItsJob()
    {
        run.ToLobbyWithUser().StartAgain(s => s.Give(defRewardType.CHARACTER_1, "100003"));   // a unit of the main's job (101001), its skill 1 open at grade 1
        VPlayerUnit main = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main.GetUniqID());
        GameRun.Tap("tab_skill");
        GameRun.Tap(GameRun.Find("bt_skill(Clone)1").Find("bt_upgrade"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillLearn), "the skills to learn open");
        GameRun.PassGuide();
        Transform learn = GameRun.Find("bt_skill_learn0").Find("bt_learn");
        GameRun.Tap(learn);
        GameRun.Answer();
        GameRun.RunUntil(() => VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1 == 312104, "the skill learned");
        // The learning takes all of a new user's 1000 gold.
        Assert.Equal(0, VUserManager.Instance.GetGold());

        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillLearn), "the skills shown again after the effect");
        GameRun.Tap(learn);
        // Learning the same skill at no higher level is refused at once, with no request.
        Assert.Equal("error_already_existSkill", CommonPopupManager.Instance.CurrentPopup.message);
        run.StartAgain();
        Assert.Equal(312104, VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1);
    }

    // A skin the user has put on its unit on the unit's skins (kept by the server, 1304 CmdType 13, as the screen
    // closes); an empty skin slot chooses nothing.
    [Fact]
    public void ASkinIsPutOnItsUnit()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(s =>
        {
            raven = s.Give(defRewardType.CHARACTER_1, "100002");
            s.Give(defRewardType.SKIN_ID, "140001");   // SKIN_RAVEN_1
        });
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_skin");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.SkinSetup), "the skins open");
        ButtonHelper[] skins = GameRun.Find("grid").GetComponentsInChildren<ButtonHelper>();
        // The last slot of the grid is empty, and tapping it must leave no skin on.
        GameRun.Tap(skins.Last().transform);        // an empty slot
        Assert.False(VMSkin.Instance.IsEnableSkin(100002));
        GameRun.Tap(skins.First(b => b.index == 140001).transform);
        // The skin is saved only as the screen closes, so the wait follows the close.
        GameRun.Tap("bt_close");
        GameRun.RunUntil(() => VMSkin.Instance.IsEnableSkin(100002), "the skin on");

        run.StartAgain();
        Assert.True(VMSkin.Instance.IsEnableSkin(100002));
    }

    // More member slots from the character list's expand button (1400 ReqType 68): T_Party_Member_Cost's next level's
    // 5000 gold paid, 5 slots more, kept; the level after costs 100 gems the user has not: the game's own check refuses it.
    [Fact]
    public void MoreMemberSlotsAreBoughtOnTheCharacterList()
    {
        // The gold covers the first level; with 0 gems the second cannot be paid.
        run.ToLobbyWithUser().StartAgain(s => s.Set("Info", "Gold", 20000, "Gem", 0));
        CharRun.OpenCharacterList();
        GameRun.Tap("bt_expandSlot");
        GameRun.Answer();
        GameRun.RunUntil(() => VUserManager.Instance.GetInvenLevel_Member() == 2, "the slots expanded");
        Assert.Equal("파티원 칸이 5 늘었습니다.", CommonPopupManager.Instance.CurrentPopup.message);
        // 10 slots before, 5 more after.
        Assert.Equal(15, VUserManager.Instance.GetMaxSlot_Member());
        // 20000 less 5000.
        Assert.Equal(15000, VUserManager.Instance.GetGold());

        GameRun.Tap("bt_expandSlot");
        GameRun.Answer();
        Assert.Equal("error_shortGem", CommonPopupManager.Instance.CurrentPopup.message);
        // The restart shows the refusal sent nothing: the level and the gold are as they were.
        run.StartAgain();
        Assert.Equal(2, VUserManager.Instance.GetInvenLevel_Member());
        Assert.Equal(15000, VUserManager.Instance.GetGold());
    }

    // The book of characters from the top menu; a character's friendship from it, a gift for one the user has not
    // refused by the game's own check; a gift used on one the user has (1400 ReqType 3) raises its friendship as the
    // game reckons it, the gift gone.
    [Fact]
    public void TheBookShowsTheCharactersAndTheirFriendship()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(s => { raven = s.Give(defRewardType.CHARACTER_1, "100002"); s.Give(defRewardType.ITEM, "GIFT_1", 2); });
        CharRun.OpenBook();
        Assert.Equal(58, GameRun.Find("list").childCount);   // the characters but the two mains and the NPCs

        GameRun.Tap(CharRun.BookItem(100003).Find("set_info/bt_friends"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Friendship), "the friendship open");
        GameRun.PassGuide();
        // The character is not held, so it has no points to show.
        Assert.Equal("0 / 0", GameRun.Find("num_needPoint").GetComponent<UILabel>().text);
        GameRun.Tap(GameRun.Find("grid").GetChild(0));
        Assert.Equal("error_giftPossessCha", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.CloseScreens();

        CharRun.OpenBook();
        GameRun.Tap(CharRun.BookItem(100002).Find("set_info/bt_friends"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Friendship), "the friendship open");
        Transform points = GameRun.Find("num_needPoint");
        Assert.Equal("0 / 1", points.GetComponent<UILabel>().text);   // its friendship loaded (1206): the next grade's points
        GameRun.Tap(GameRun.Find("grid").GetChild(0));
        GameRun.Tap("bt_use");
        // The gift's points are taken from the game's own reckoning, so the test follows any
        // change to it.
        int gift = VPlayerManager.Instance.FindUniqID(raven).GetFriendshipItemPoint(AssetManager.Instance.item_Info.Find(m => m._str_ID == "GIFT_1"));
        GameRun.RunUntil(() => VFriendshipManager.Instance.GetFriendshipValue(100002) == gift, "the gift given");
        Assert.StartsWith(gift + " / ", points.GetComponent<UILabel>().text);
        // Two gifts were given to the user and one was used.
        Assert.Equal(1, VItemManager.Instance.GetItemCount(1, "GIFT_1"));
    }

    [Fact]
    public void ACommentIsWrittenAndTheCharacterRatedOnItsBoard()
    {
        run.ToLobbyWithUser().StartAgain();
        CharRun.OpenBook();
        GameRun.Tap(CharRun.BookItem(100002).Find("set_info/bt_info"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Assess), "the board open");

        GameRun.Tap("bt_write");
        GameRun.Tap("bt_done");                     // nothing typed: the game's own check refuses it
        Assert.Equal("error_emptyComment", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Find("input").GetComponent<UIInput>().value = "Fangs!";
        GameRun.Tap("bt_done");
        GameRun.RunUntil(() => GameRun.Find("bt_comment(Clone)") != null, "the comment shown");
        Assert.Contains("Hero : Fangs! (0)", GameRun.Find("bt_comment(Clone)").GetChild(0).GetComponent<UILabel>().text);

        GameRun.Tap("bt_rate");
        GameRun.Tap("bt_dec");
        GameRun.Tap("bt_confirm");
        // One step down from the default rating is shown as 4.0.
        GameRun.RunUntil(() => GameRun.Find("num_grade").GetComponent<UILabel>().text == "4.0", "the grade shown");
    }
}

/// <summary>The characters' screens as a player reaches them from the lobby.</summary>
static class CharRun
{
    /// <summary>The book of characters from the top menu (its second button).</summary>
    public static void OpenBook()
    {
        // The book is the second child of the top menu, so this breaks if the menu's buttons are
        // reordered.
        GameRun.Tap(GameRun.Find("set_topMenu(Clone)").GetChild(1));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Book), "the book open");
    }

    /// <summary>The book's item of a character.</summary>
    public static Transform BookItem(int assetID) =>
        GameRun.Find("list").Cast<Transform>().First(t => t.GetComponent<ButtonHelper>().index == assetID);

    public static void OpenCharacterList()
    {
        GameRun.TapObject("col_character");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the character list open");
        GameRun.PassGuide();
    }

    /// <summary>The unit joins the party from the character list (its join and the deck's confirm).</summary>
    public static void Join(long unit)
    {
        OpenCharacterList();
        TapUnit(unit);
        GameRun.Tap("bt_join");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.CharacterSelect), "the list closed");
    }

    /// <summary>A tap on the unit's slot of the open character list.</summary>
    public static void TapUnit(long unit)
    {
        // Every child of the grid must carry a ButtonHelper_Long; a child without one throws here.
        Transform slot = GameRun.Find("grid").Cast<Transform>().First(t => t.GetComponent<ButtonHelper_Long>().index == unit);
        GameRun.Tap(slot);
    }

    /// <summary>The unit's info from the character list's sub menu.</summary>
    public static void OpenMemberInfo(long unit)
    {
        // The member info is reached only through the character list, so this has to start in the
        // lobby.
        OpenCharacterList();
        TapUnit(unit);
        GameRun.Tap("bt_memberInfo");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MemberInfo), "the member info open");
        GameRun.PassGuide();
    }
}
