using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The lobby (the Camp scene) from a clean start: a new guest's first run starts the tutorial there.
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
}
