using System.Linq;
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
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        long twin = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        CharRun.Again(run);
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        CharRun.OpenCharacterList();
        CharRun.TapUnit(raven);
        Assert.Equal("Party In", GameRun.Find("bt_join").GetChild(0).GetComponent<UILabel>().text);
        GameRun.Tap("bt_join");
        CharRun.TapUnit(twin);
        GameRun.Tap("bt_join");
        Assert.Equal("error_PartySameMemeber", CommonPopupManager.Instance.CurrentPopup.message);
        CharRun.TapUnit(main);
        Assert.Equal("Party Out", GameRun.Find("bt_join").GetChild(0).GetComponent<UILabel>().text);
        GameRun.Tap("bt_join");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.CharacterSelect), "the list closed");
        Assert.Equal(new[] { raven, 0, 0, 0 }, VPlayerManager.Instance.GetDeck().GetIDList());

        CharRun.Again(run);
        Assert.Equal(new[] { raven, 0, 0, 0 }, VPlayerManager.Instance.GetDeck().GetIDList());
    }

    // A unit's skill 0 (its job's) upgraded on the member info's skill tab: T_Skill_Upgrade's gold and skill point
    // taken, the level up; the next level's gold the user has not: the game's own check refuses it, nothing changes.
    [Fact]
    public void ASkillUpgradeTakesItsGoldAndRaisesTheSkillLevel()
    {
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);   // a grade 1 unit
        run.Start.Server.SetUnitForTest(raven, "SkillPoint", 2);
        CharRun.Again(run);
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("tab_skill");
        GameRun.Tap(GameRun.Find("bt_skill(Clone)0").Find("bt_upgrade"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillUpgrade), "the upgrade open");
        Assert.Equal(1000, VUserManager.Instance.GetGold());

        GameRun.Tap("bt_skillUpgrade");
        GameRun.RunUntil(() => unit.GetSkillLevel(0) == 2, "the skill upgraded");
        Assert.Equal(0, VUserManager.Instance.GetGold());
        Assert.Equal(1, unit.m_Data.m_skillPoint);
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
        CharRun.Lobby(run);
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        run.Start.Server.SetUnitForTest(main, "Level", 2, "IncreasePoint", 2);
        CharRun.Again(run);
        VPlayerUnit unit = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main);
        Transform str = GameRun.Find("set_statPoint").Find("str/bt_plus");
        GameRun.Tap(str);
        GameRun.Tap(str);
        GameRun.Tap(str);                           // a third point the unit has not
        Assert.Equal("error_shortStatPoint", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap(GameRun.Find("bts_confirm").Find("bt_confirm"));
        GameRun.RunUntil(() => !GameRun.Find("bts_confirm")?.gameObject.activeInHierarchy ?? true, "the points confirmed");

        CharRun.Again(run);
        unit = VPlayerManager.Instance.GetMainUnit();
        Assert.Equal(2, unit.m_Data.m_increaseSTR);
        Assert.Equal(0, unit.m_Data.m_increasePoint);
    }

    // The main character bites a unit on the breeding list (set_mainLv's tap): the unit a bitten human, the main's
    // experience from T_MainChar_Acq_Info and its level up with a bonus and a skill point; nothing chosen is refused.
    [Fact]
    public void TheMainCharacterBitesAUnitAndLevelsUp()
    {
        CharRun.Lobby(run);
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        run.Start.Server.SetUnitForTest(main, "Exp", 220);        // level 2 at 230 (T_Character_Exp_Table, the main's)
        CharRun.Again(run);
        GameRun.Tap("set_mainLv(Clone)");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the breeding list open");
        CharRun.PassGuide();
        GameRun.Tap("bt_breed");
        Assert.Equal("mainChaLvUpErrMsg1", CommonPopupManager.Instance.CurrentPopup.message);

        CharRun.TapUnit(raven);
        GameRun.Tap("bt_breed");
        CharRun.Yes();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.BreedResult), "the bite shown");
        VPlayerUnit unit = VPlayerManager.Instance.GetMainUnit();
        Assert.Equal(2, unit.GetLevel());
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
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        CharRun.Again(run);
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_lock");
        GameRun.Tap("bt_dismiss");
        Assert.Equal("error_Locked_character", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap("bt_lock");
        GameRun.Tap("bt_dismiss");
        CharRun.Yes();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.DismissResult), "the dismissal shown");
        Assert.Null(VPlayerManager.Instance.FindUniqID(raven));
        Assert.Equal(2, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
    }

    // An element of the main's plate raised from its info (1400 ReqType 43) for its material; the next level's material
    // the user has not: the game's own check refuses it.
    [Fact]
    public void AnElementIsRaisedForItsMaterial()
    {
        CharRun.Lobby(run);
        run.Start.Server.GiveForTest(defRewardType.MATERIAL, "ELE_Watch_Tree", 1);
        CharRun.Again(run);
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();
        CharRun.OpenMemberInfo(main);
        GameRun.Tap("bt_element");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Element), "the elements open");
        const int plate = 116512;                  // EP_MAIN's first: ELE_Watch_Tree, 1 a level then 1 more
        GameRun.Tap(GameRun.Find("plateGroup").GetComponentsInChildren<ButtonHelper>().First(b => b.index == plate).transform);
        GameRun.Tap("bt_upgrade");
        GameRun.RunUntil(() => VMUnitElement.Instance.FindUnit(100000).GetLevel(plate) == 1, "the element raised");
        Assert.Equal(0, VMaterialManager.Instance.GetItemCount(1, "ELE_Watch_Tree"));

        GameRun.Tap("bt_upgrade");
        Assert.Equal("error_notEnoughMaterial", CommonPopupManager.Instance.CurrentPopup.message);
        CharRun.Again(run);
        Assert.Equal(1, VMUnitElement.Instance.FindUnit(100000).GetLevel(plate));
    }

    // The main's job changed from its info (1400 ReqType 34) for its level times JOB_CHANGE_FACTOR gold; a "no" to the
    // question changes nothing.
    [Fact]
    public void TheMainChangesItsJobForGold()
    {
        CharRun.Lobby(run);
        VPlayerUnit main = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main.GetUniqID());
        GameRun.Tap("bt_job");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.JobChange), "the jobs open");
        CharRun.PassGuide();
        Transform change = GameRun.Find("101004").Find("info/bt_jobChange");   // a melee job open at level 1
        GameRun.Tap(change);
        GameObject no = CommonPopupManager.Instance.bt_no;
        GameRun.RunUntil(() => no.activeInHierarchy, "the question shown");
        GameRun.Tap(no.transform);
        Assert.Equal(101001, main.m_AssetJob.ID);

        GameRun.Tap(change);
        CharRun.Yes();
        GameRun.RunUntil(() => main.m_AssetJob.ID == 101004, "the job changed");
        Assert.Equal(900, VUserManager.Instance.GetGold());
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_JobChangeEf), "the change shown");
        CharRun.Again(run);
        Assert.Equal(101004, VPlayerManager.Instance.GetMainUnit().m_AssetJob.ID);
    }

    // A unit's max level raised by its soul upgrade (1400 ReqType 74) for T_Character_Unsealing's stones and gold,
    // within its grade's; without the stones the game's own check refuses the next one.
    [Fact]
    public void ASoulUpgradeRaisesTheMaxLevelForItsStones()
    {
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        run.Start.Server.GiveForTest(defRewardType.MATERIAL, "1_STAR_SEALED_STONE", 10);
        CharRun.Again(run);
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        Assert.Equal(21, unit.GetMaxLevel());     // grade 1's first max level
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_upgrade");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SoulUpgrade), "the soul upgrade open");
        GameRun.Tap("bt_ok");
        CharRun.Yes();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_GetCharacter), "the upgrade shown");
        Assert.InRange(unit.GetMaxLevel(), 22, 40);
        Assert.Equal(500, VUserManager.Instance.GetGold());
        Assert.Equal(0, VMaterialManager.Instance.GetItemCount(1, "1_STAR_SEALED_STONE"));
    }

    // A unit at its grade's last max level awakened (1400 ReqType 71) for T_Character_Awakening's stones and gold: the
    // next grade, its first max level, the friendship of the grade; below its grade's last the game refuses it.
    [Fact]
    public void ASoulAwakeningRaisesTheGrade()
    {
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);   // a ranged unit
        long other = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100003", 1);
        run.Start.Server.SetUnitForTest(raven, "Level", 40, "MaxLevel", 40);
        run.Start.Server.GiveForTest(defRewardType.MATERIAL, "AWAKEN_STONE_RANGE", 10);
        CharRun.Again(run);
        CharRun.OpenMemberInfo(other);
        GameRun.Tap("bt_awaken");
        GameRun.Tap("bt_ok");
        Assert.StartsWith("error_maxSoulAwaken1", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.Tap(CommonPopupManager.Instance.bt_no.transform);
        CharRun.CloseAll();

        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_awaken");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SoulAwaken), "the awakening open");
        GameRun.Tap("bt_ok");
        CharRun.Yes();
        VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(raven);
        GameRun.RunUntil(() => unit.GetGrade() == 2, "the unit awakened");
        Assert.Equal(41, unit.GetMaxLevel());
        Assert.Equal(10, VFriendshipManager.Instance.GetFriendshipValue(100002));
        CharRun.Again(run);
        Assert.Equal(2, VPlayerManager.Instance.FindUniqID(raven).GetGrade());
    }

    // The main learns into its first slot the skill of a unit of its job (1400 ReqType 33) for LEARN_SKILL_COST_FACTOR
    // gold a level; learning it again at no higher level is refused by the game's own check.
    [Fact]
    public void TheMainLearnsTheSkillOfAUnitOfItsJob()
    {
        CharRun.Lobby(run);
        run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100003", 1);   // a unit of the main's job (101001), its skill 1 open at grade 1
        CharRun.Again(run);
        VPlayerUnit main = VPlayerManager.Instance.GetMainUnit();
        CharRun.OpenMemberInfo(main.GetUniqID());
        GameRun.Tap("tab_skill");
        GameRun.Tap(GameRun.Find("bt_skill(Clone)1").Find("bt_upgrade"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillLearn), "the skills to learn open");
        CharRun.PassGuide();
        Transform learn = GameRun.Find("bt_skill_learn0").Find("bt_learn");
        GameRun.Tap(learn);
        CharRun.Yes();
        GameRun.RunUntil(() => VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1 == 312104, "the skill learned");
        Assert.Equal(0, VUserManager.Instance.GetGold());

        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_SkillLearn), "the skills shown again after the effect");
        GameRun.Tap(learn);
        Assert.Equal("error_already_existSkill", CommonPopupManager.Instance.CurrentPopup.message);
        CharRun.Again(run);
        Assert.Equal(312104, VUserManager.Instance.m_userInfo.m_Data.m_skill_ID1);
    }

    // A skin the user has put on its unit on the unit's skins (kept by the server, 1304 CmdType 13, as the screen
    // closes); an empty skin slot chooses nothing.
    [Fact]
    public void ASkinIsPutOnItsUnit()
    {
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        run.Start.Server.GiveForTest(defRewardType.SKIN_ID, "140001", 1);   // SKIN_RAVEN_1
        CharRun.Again(run);
        CharRun.OpenMemberInfo(raven);
        GameRun.Tap("bt_skin");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.SkinSetup), "the skins open");
        ButtonHelper[] skins = GameRun.Find("grid").GetComponentsInChildren<ButtonHelper>();
        GameRun.Tap(skins.Last().transform);        // an empty slot
        Assert.False(VMSkin.Instance.IsEnableSkin(100002));
        GameRun.Tap(skins.First(b => b.index == 140001).transform);
        GameRun.Tap("bt_close");
        GameRun.RunUntil(() => VMSkin.Instance.IsEnableSkin(100002), "the skin on");

        CharRun.Again(run);
        Assert.True(VMSkin.Instance.IsEnableSkin(100002));
    }

    // The book of characters from the top menu; a character's friendship from it, a gift for one the user has not
    // refused by the game's own check.
    [Fact]
    public void TheBookShowsTheCharactersAndTheirFriendship()
    {
        CharRun.Lobby(run);
        CharRun.OpenBook();
        Assert.Equal(58, GameRun.Find("list").childCount);   // the characters but the two mains and the NPCs

        GameRun.Tap(CharRun.BookItem(100003).Find("set_info/bt_friends"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Friendship), "the friendship open");
        CharRun.PassGuide();
        Assert.Equal("0 / 0", GameRun.Find("num_needPoint").GetComponent<UILabel>().text);
        GameRun.Tap(GameRun.Find("grid").GetChild(0));
        Assert.Equal("error_giftPossessCha", CommonPopupManager.Instance.CurrentPopup.message);
    }

    [Fact]
    public void ACommentIsWrittenAndTheCharacterRatedOnItsBoard()
    {
        CharRun.Lobby(run);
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
        GameRun.RunUntil(() => GameRun.Find("num_grade").GetComponent<UILabel>().text == "4.0", "the grade shown");
    }
}

// The server's own checks behind the characters' jobs, where the game's screens would not send the request: each
// refused, the user's state as it was.
public class CharacterServerTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    static bool Answered(System.Action<System.Action<bool>> request)
    {
        bool? ok = null;
        request(answer => ok = answer);
        GameRun.RunUntil(() => ok != null, "the answer");
        return ok == true;
    }

    static bool Refused(VNetwork.CUserRewardPacket packet) =>
        !Answered(done => VRewardManager.Instance.SendRequest(packet, _ => done(true), _ => done(false)));

    [Fact]
    public void TheCharactersCostsAreRefusedWhenTheUserLacksThem()
    {
        CharRun.Lobby(run);
        long raven = run.Start.Server.GiveForTest(defRewardType.CHARACTER_1, "100002", 1);
        CharRun.Again(run);
        long main = VPlayerManager.Instance.GetMainUnit().GetUniqID();

        // a skill upgrade without the skill point T_Skill_Upgrade asks
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 32, paramStr = raven.ToString(), resultStr1 = "0" }));
        // a job the main's level has not reached (101006 opens at 5), and its own job
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 34, paramStr = main.ToString(), resultStr1 = "101006" }));
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 34, paramStr = main.ToString(), resultStr1 = "101001" }));
        // an awakening below the grade's last max level, a soul upgrade without its stones
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 71, paramStr = raven.ToString() }));
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 74, paramStr = raven.ToString() }));
        // the main dismissed
        Assert.True(Refused(new VNetwork.CUserRewardPacket { reqType = 69, paramStr = "[" + main + "]" }));
        Assert.Equal(1000, VUserManager.Instance.GetGold());

        // the main biting itself (1304 CmdType 2)
        Assert.False(Answered(done => VPlayerManager.Instance.NetRequest(2, "[" + main + "]", string.Empty, string.Empty, _ => done(true), _ => done(false))));

        // on the comment board: a rating past 5, a like of one's own comment (once written)
        Assert.False(Answered(done => VRecvUser.ReqUnitBoardRating(100002, 6, _ => done(true), _ => done(false))));
        Assert.True(Answered(done => VRecvUser.ReqUnitBoardWriteText(100002, "Mine", _ => done(true), _ => done(false))));
        long mine = VUserManager.Instance.tempUnitBoardNewList.Last().uID;
        Assert.False(Answered(done => VRecvUser.ReqUnitBoardCommantLike(100002, mine, _ => done(true), _ => done(false))));

        CharRun.Again(run);
        Assert.Equal(1000, VUserManager.Instance.GetGold());
        Assert.Equal(2, VPlayerManager.Instance.m_UnitList.Count);
        Assert.Equal(1, VPlayerManager.Instance.FindUniqID(raven).GetSkillLevel(0));
        Assert.Equal(21, VPlayerManager.Instance.FindUniqID(raven).GetMaxLevel());
    }
}

/// <summary>The characters' screens as a player reaches them from the lobby.</summary>
static class CharRun
{
    /// <summary>The lobby of a new user once the story of chapter 1 is over (until ToLobbyWithUser plays it through,
    /// branch tutorial): its speech tapped on, the screens the lobby opened closed, the camp's party and the lobby's
    /// frame in place as the camp shows them once the story is over.</summary>
    public static void Lobby(GameRun run)
    {
        run.ToLobbyWithUser();
        StoryOver();
    }

    /// <summary>The game started again on this device (the server keeps the user), to its lobby.</summary>
    public static void Again(GameRun run)
    {
        UserRun.StartAgain(run);
        StoryOver();
    }

    static void StoryOver()
    {
        GameRun.RunUntil(() =>
        {
            Transform next = GameRun.Find("bt_next");   // the story's speech tapped on
            if (next != null) GameRun.Tap(next);
            GameRun.RunFrames(2);
            return !CutSceneReader.Instance.IsPlayingChapter1();
        }, "the story over", 30f);
        UI_Control.Instance.CloseAllUI();
        GameRun.RunFrames(2);
        UI_Camp camp = Object.FindObjectOfType<UI_Camp>();
        camp.SetArea(0);
        camp.SetNick(false);
        UIRefreshManager.Instance.RefreshMainLv();   // the lobby's frame as UI_Camp.Start shows it after the story
        UIRefreshManager.Instance.ShowSideMenu(true);
        GameRun.RunFrames(5);
    }

    /// <summary>The open screens closed by their close button, the last first.</summary>
    public static void CloseAll()
    {
        GameRun.RunUntil(() =>
        {
            GameRun.Tap("bt_close");
            GameRun.RunFrames(2);
            return UI_Control.Instance.GetOpenUICount() == 0;
        }, "the screens closed");
    }

    /// <summary>The common popup's question answered yes, once it shows (after a toast before it).</summary>
    public static void Yes()
    {
        GameObject yes = CommonPopupManager.Instance.bt_yes;
        GameRun.RunUntil(() => yes.activeInHierarchy, "the question shown");
        GameRun.Tap(yes.transform);
    }

    /// <summary>The book of characters from the top menu (its second button).</summary>
    public static void OpenBook()
    {
        GameRun.Tap(GameRun.Find("set_topMenu(Clone)").GetChild(1));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Book), "the book open");
    }

    /// <summary>The book's item of a character.</summary>
    public static Transform BookItem(int assetID) =>
        GameRun.Find("list").Cast<Transform>().First(t => t.GetComponent<ButtonHelper>().index == assetID);

    /// <summary>A tap on a camp building (CampObj objIndex: 0 the character list, 1 the coffin ...).</summary>
    public static void TapCamp(int objIndex)
    {
        CampObj building = Object.FindObjectsOfType<CampObj>().First(c => c.objIndex == objIndex);
        Input.PressAt(Camera.main.WorldToScreenPoint(building.transform.position));
        GameRun.RunFrames(3);
    }

    /// <summary>The guide's messages tapped through, as a player does.</summary>
    public static void PassGuide()
    {
        for (int i = 0; i < 20 && GameHelper.Instance.IsOpenHelper(); i++)
        {
            Input.PressAnyKey();
            GameRun.RunFrames(8);
        }
    }

    public static void OpenCharacterList()
    {
        TapCamp(0);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.CharacterSelect), "the character list open");
        PassGuide();
    }

    /// <summary>A tap on the unit's slot of the open character list.</summary>
    public static void TapUnit(long unit)
    {
        Transform slot = GameRun.Find("grid").Cast<Transform>().First(t => t.GetComponent<ButtonHelper_Long>().index == unit);
        GameRun.Tap(slot);
    }

    /// <summary>The unit's info from the character list's sub menu.</summary>
    public static void OpenMemberInfo(long unit)
    {
        OpenCharacterList();
        TapUnit(unit);
        GameRun.Tap("bt_memberInfo");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MemberInfo), "the member info open");
        PassGuide();
    }
}
