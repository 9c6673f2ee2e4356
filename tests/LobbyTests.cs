using System.Linq;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The lobby (the Camp scene) from a clean start: a new guest's first run starts the tutorial there; the tutorial's
// stages lead to the nickname screen, where the user is made.
public class LobbyTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // The tutorial's first step (UI_Camp.Start: the story's arrow at the adventure's start) and its taps: a screen the
    // story does not allow yet is refused (UI_Control.StartUI: the trigger's UI list), the adventure's start opens the
    // World in story mode.
    [Fact]
    public void ANewGuestsTutorialLeadsFromTheLobbyToTheWorld()
    {
        run.ToLobby();
        Assert.NotNull(GameRun.Find("set_topMenu(Clone)"));
        Assert.True(CutSceneReader.Instance.IsPlayingChapter1());
        Assert.Equal("ARROW", GameAsset.AssetManager.Instance.story_trigger.FindID(VUserManager.Instance.CurrentScenarioID)._action_type);

        GameRun.Tap("bt_party");
        Assert.Equal("error_thisIsStory", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.False(GameRun.IsOpen(eGUISetID.PartySetting));

        GameRun.Tap("bt_Adventure");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.World), "the World open");
        Transform world = Singleton<UI_Control>.Instance.GetUIObj(eGUISetID.World);
        Assert.Equal("SelectWorld_Story", world.Find("txt_title").GetComponent<UILabel>().text);
    }

    // The tutorial as a player follows it (the arrows to the World's story area, the four story stages: the spots, the
    // flower and the musket picked up, the heroine joining, the exits) ends on the nickname screen; an empty name is
    // refused there (UI_Create sends nothing); a name makes the user on the server (1101, loaded by 1102) and the
    // lobby comes back with its frame, the chapter cleared and the user's first unit in the party.
    [Fact]
    public void ANewGuestPlaysTheTutorialToTheNicknameScreenWhereTheUserIsMade()
    {
        run.ToLobby();
        GameRun.PlayTutorial();
        GameAsset.T_Story_Trigger_Table choice = GameAsset.AssetManager.Instance.story_trigger.FindID(VUserManager.Instance.CurrentScenarioID);
        Assert.Equal("scenario_4", choice._scene_condition);
        Assert.Equal("CHOICE_MAIN", choice._action_type);
        Assert.NotNull(VMaterialManager.Instance.FindStrID(1, "FLOWER_OF_PARADAISE"));
        Assert.Equal(2, CharacterContainer.Instance.GetAlliesCount());   // the heroine joined in scenario_3

        GameRun.Tap("bt_woman");
        GameRun.Find("input_nick").GetComponent<UIInput>().value = string.Empty;
        GameRun.Tap("bt_create");
        GameRun.RunFrames(5);
        Assert.True(GameRun.IsOpen(eGUISetID.CreatNick));
        Assert.False(VAccountManager.Instance.IsCreateCharacter());

        GameRun.CreateOnNicknameScreen("Hero", 1);
        GameRun.BackToLobby();
        Assert.NotNull(GameRun.Find("set_topMenu(Clone)"));
        Assert.Equal("Hero", VUserManager.Instance.GetNickName());
        Assert.Equal(1, CutSceneReader.Instance.GetClearedChapter);
        Assert.Equal(100001, VPlayerManager.Instance.GetPartyList().Single().m_Data.m_assetID);   // the heroine chosen
    }

    // From the made user's lobby the World starts the first field of the adventure (a locked area is refused; the
    // first area, the newbie guide's way to the stage): the server's START makes the field, the stage's map loads with
    // the party and the field's monsters on it; a tap toward the nearest monster brings the party to it and the battle's
    // first turn begins.
    [Fact]
    public void TheWorldStartsTheFirstStageWhereTheFirstTurnBegins()
    {
        run.NewUser();
        GameRun.Tap("bt_Adventure");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.World), "the World open");
        GameRun.RunFrames(5);
        Transform locked = GameRun.Find("1"), first = GameRun.Find("0");
        GameRun.Tap(locked);   // centred
        GameRun.Tap(locked);
        Assert.Equal("warning_not_open_stage", CommonPopupManager.Instance.CurrentPopup.message);
        GameRun.RunUntil(() =>
        {
            GameRun.Tap(first);   // centred, then entered
            GameRun.RunFrames(3);
            return GameRun.IsOpen(eGUISetID.Popup_newbieGuide);
        }, "the newbie guide");
        GameRun.Tap("bt_goStage");
        GameRun.RunUntil(() => Application.loadedLevelName == "Stage" && CharacterContainer.Instance.GetAlly(0) != null
            && CharacterContainer.Instance.GetLeftEnemyCount() > 0, "the stage with the party and the monsters");
        Assert.True(VFieldManager.Instance.IsValidData());
        Assert.NotNull(GameManager.Instance.GetTileTrans(CharacterContainer.Instance.GetAlly(0)._tileIndex));   // the map under the party

        Character leader = CharacterContainer.Instance.GetAlly(0), nearest = null;
        for (int i = 0; i < CharacterContainer.Instance.GetLeftEnemyCount(); i++)
        {
            Character enemy = CharacterContainer.Instance.GetEnemy(i);
            if (nearest == null || IntVector2.Distance(enemy._tileIndex, leader._tileIndex) < IntVector2.Distance(nearest._tileIndex, leader._tileIndex))
                nearest = enemy;
        }
        GameRun.TapGround(nearest.position);
        Player stage = GameObject.FindWithTag("Player").GetComponent<Player>();
        GameRun.RunUntil(() => stage.battleMode && stage.MoveManager.curActiveCha != null, "the battle's first turn");
    }
}
