using UnityEngine;
using HFramework;
using VGameData;

// GameManager's scene moves that rest on the user's data (VUserManager keeps the scene the user is in).
public partial class GameManager
{
    partial void OnMoveScene(string _sceneName)
    {
        Singleton<VUserManager>.Instance.OnMoveScene(_sceneName);
    }

    // After the login at the intro: on to the scene the user was in (the camp, the lobby, for a new user); a stage
    // only with its field in progress (a user made in the tutorial's stage has none yet).
    public void IntroStart()
    {
        string sceneName = Singleton<VUserManager>.Instance.GetSceneName();
        if (string.IsNullOrEmpty(sceneName) || sceneName == "Intro" || (sceneName == "Stage" && !Singleton<VFieldManager>.Instance.IsValidData()))
            sceneName = "Camp";
        Debug.Log("IntroStart : " + sceneName);
        MoveScene(sceneName);
    }

    // The scene's own start (its Player's Awake): the user's data is in this scene from now on.
    public void SceneStart_Camp()
    {
        curScene = eSceneType.Camp;
        Singleton<VUserManager>.Instance.SetSceneType(eSceneType.Camp, true);
    }

    public void SceneStart_Stage()
    {
        curScene = eSceneType.Stage;
        Singleton<VUserManager>.Instance.SetSceneType(eSceneType.Stage, true);
    }

    // Leaving a field: given up (retreat: the field ends failed, the server takes the gold its result showed lost),
    // finished (come back after its result, the field over; or warped out by the portal, the field kept to go back
    // into), or warped from the depot.
    public void RetreatCamp()
    {
        Singleton<VFieldManager>.Instance.NetResultGameMode((int)VFieldManager.DungeonState.Failed, _p => ComeBackCamp(true), _p => ComeBackCamp(true));
    }

    public void ComeBackCamp(bool _clear)
    {
        Debug.Log("ComeBackCamp : clear=" + _clear);
        if (_clear)
            Singleton<VFieldManager>.Instance.ResetFieldData();
        MoveScene("Camp");
    }

    public void WarpToCamp()
    {
        MoveScene("Camp", false);
    }

    // On to the next field: the stage's objects go, and the stage scene loads anew.
    public void MoveStage(System.Action _deleteStage)
    {
        if (_deleteStage != null)
            _deleteStage();
        MoveScene("Stage");
    }
}
