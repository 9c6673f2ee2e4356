using System.Linq;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The lobby (the Camp scene) from a clean start (the intro, the guest sign-in): a new guest's first run starts the
// tutorial there; the tutorial's stages lead to the nickname screen, where the user is made.
public class LobbyTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // The tutorial as a player follows it from its first step (UI_Camp.Start: the story's arrow at the adventure's start; a
    // screen the story does not allow yet is refused, UI_Control.StartUI: the trigger's UI list): the arrows to the World's
    // story area, the four story stages (the spots, the flower and the musket picked up, the heroine joining, the exits),
    // the nickname screen; an empty name is refused there (UI_Create sends nothing); a name makes the user on the server
    // (1101, loaded by 1102) and the lobby comes back with its frame, the chapter cleared and the user's first unit in the party.
    [Fact]
    public void ANewGuestPlaysTheTutorialToTheNicknameScreenWhereTheUserIsMade()
    {
        run.Start.Server.MinVersion = "0.9.10";   // below the app's 1.0.0: no update asked
        run.ToLobby();
        Assert.True(CutSceneReader.Instance.IsPlayingChapter1());
        GameRun.Tap("bt_party");
        Assert.Equal("error_thisIsStory", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.False(GameRun.IsOpen(eGUISetID.PartySetting));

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
}
