/*
 * Loads the scene named in GameManager.nextSceneName in the background with activation held back,
 * then allows activation once loading reaches 0.9. For any scene other than "Stage", it then tells
 * GameManager the load finished.
 */
using UnityEngine;

public class UI_Loading : MonoBehaviour
{
    #region INTERFACE DELEGATE
    #endregion INTERFACE DELEGATE

    #region INSPECTOR PUBLIC
    #endregion

    #region PRIVATE MEMBER

    private AsyncOperation		async						= null;
    private bool				loadDone					= false;
	
	#endregion			// End of PRIVATE MEMBER

    #region PROPERTIES

    #endregion			// End of PROPERTIES
	
	#region MONOBEHAVIOUR METHOD

    void Start()
    {
        string loadSceneName = GameManager.Instance.nextSceneName;
        async = Application.LoadLevelAsync(loadSceneName);
        async.allowSceneActivation = false;
    }

    private void ChangeScene()
    {
        loadDone = false;
		if (null != async)
		{
			async.allowSceneActivation = true; 
			Debug.Log("loadingObj_change scene done!");

			string loadSceneName = GameManager.Instance.nextSceneName;
            if (string.Compare(loadSceneName, "Stage") != 0)
			{
				GameManager.Instance.LoadSceneFinish();
			}
		}
    }

	void Update()
	{
        // While activation is disabled, Unity's async progress stops at 0.9, so this is the point
        // where loading is done. loadDone is set after ChangeScene, so the switch happens only
        // once.
        if (async != null && async.progress >= 0.9f && loadDone == false)
        {
            ChangeScene();
            loadDone = true;
        }
	}

	
	#endregion
}
