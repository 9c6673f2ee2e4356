using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The game's shell: one object of the first scene (Intro) that lives through every scene. It moves between the
// scenes (Intro -> Loading -> Camp/Stage/Depot), shows the loading gauge and the networking mark, holds the languages,
// reads the setup texts of Resources, quits or restarts the application, and lays out and shows the children of UI sets.
public partial class GameManager : MonoBehaviour
{
    #region INSPECTOR PUBLIC

    public UIProgressBar	gauge_loading;
    public UILabel			txt_loading;
    public GameObject		obj_networking;
    public GameObject		obj_blackCurtain;

    #endregion

    public string nextSceneName { get; private set; }
    public Dictionary<string, string> languageDic { get; private set; }

    private eSceneType		curScene			= eSceneType.None;
    private System.Action	sceneLoadedAction	= null;
    private bool			disableInput		= false;
    private bool			netWorking			= false;

    private static GameManager s_instance = null;

    public static GameManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = FindObjectOfType<GameManager>();
            if (s_instance == null)
                s_instance = new GameObject("GameManager").AddComponent<GameManager>();
            return s_instance;
        }
    }

    void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        curScene = ToSceneType(Application.loadedLevelName);
        nextSceneName = Application.loadedLevelName;
        SetLanguage();
        SetResolution();   // the options chosen before, from the start on
        SetGameFrame();
    }

    #region SCENE

    public static eSceneType ToSceneType(string _sceneName)
    {
        switch (_sceneName)
        {
            case "Intro":	return eSceneType.Intro;
            case "Loading":	return eSceneType.Loading;
            case "Camp":	return eSceneType.Camp;
            case "Stage":	return eSceneType.Stage;
            case "Depot":	return eSceneType.Depot;
            case "Empty":	return eSceneType.Empty;
        }
        return eSceneType.None;
    }

    public bool IsIntro()	{ return curScene == eSceneType.Intro; }
    public bool IsCamp()	{ return curScene == eSceneType.Camp; }
    public bool IsStage()	{ return curScene == eSceneType.Stage; }

    // The data of the scene is ready when the scene asked for is the one loaded and its loading finished.
    public bool CheckDataLoad()
    {
        return curScene != eSceneType.None && curScene != eSceneType.Loading
            && curScene == ToSceneType(nextSceneName) && Application.loadedLevelName == nextSceneName;
    }

    // Goes to a scene: through the Loading scene (its UI_Loading loads the next one and calls LoadSceneFinish),
    // or straight, finishing when the load is done.
    public void MoveScene(string _sceneName, bool _showLoading = true, System.Action _loadedAction = null)
    {
        Debug.Log("MoveScene : " + Application.loadedLevelName + " -> " + _sceneName);
        nextSceneName = _sceneName;
        sceneLoadedAction = _loadedAction;
        curScene = eSceneType.Loading;
        HFramework.Singleton<UI_Control>.Instance.ClearData();	// the scene's screens go with it
        OnMoveScene(_sceneName);
        SetNetWorking(false);
        SetLoadingGauge(0f, string.Empty);

        if (_showLoading)
        {
            Application.LoadLevel("Loading");
        }
        else
        {
            StartCoroutine(LoadScene_Coroutine(_sceneName));
        }
    }

    // The user's data keeps the scene (GameManager_Scene.cs, with VUserManager).
    partial void OnMoveScene(string _sceneName);

    private IEnumerator LoadScene_Coroutine(string _sceneName)
    {
        AsyncOperation async = Application.LoadLevelAsync(_sceneName);
        yield return async;
        LoadSceneFinish();
    }

    public void LoadSceneFinish()
    {
        curScene = ToSceneType(nextSceneName);
        SetLoadingGauge(1f, string.Empty);
        DisableInput(false);
        Debug.Log("LoadSceneFinish : " + nextSceneName);

        System.Action action = sceneLoadedAction;
        sceneLoadedAction = null;
        if (action != null)
            action();
    }

    public void SetLoadingGauge(float _value, string _text = "")
    {
        if (gauge_loading != null)
            gauge_loading.value = Mathf.Clamp01(_value);
        if (txt_loading != null)
            txt_loading.text = _text;
    }

    public void SetNetWorking(bool _on)
    {
        netWorking = _on;
        if (obj_networking != null)
            obj_networking.SetActive(_on);
    }

    public void DisableInput(bool _disable)		{ disableInput = _disable; }
    public bool IsDisableInput()				{ return disableInput || netWorking; }

    public void ShowBlackCurtain()
    {
        if (obj_blackCurtain == null)
            return;
        obj_blackCurtain.SetActive(true);
        StartCoroutine(HideBlackCurtain_Coroutine());
    }

    private IEnumerator HideBlackCurtain_Coroutine()
    {
        yield return new WaitForSeconds(1f);
        obj_blackCurtain.SetActive(false);
    }

    public bool IsShowBlackCurtain()
    {
        return obj_blackCurtain != null && obj_blackCurtain.activeSelf;
    }

    #endregion

    #region APPLICATION

    public void ApplicationQuit()
    {
        UI_Control.Instance.UIOn_Quit();   // its Quit confirms (ApplicationQuit_Confirm)
    }

    public void ApplicationQuit_Confirm()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }

    // Back to the first scene, as a new start of the player: the login and the user's data anew; _clearAll forgets the
    // saved data (the sign-in too) as the game's own reset does, keeping the device, the language and the terms' sign.
    public void ApplicationRestart(bool _clearAll = false)
    {
        if (_clearAll)
        {
            VGameData.VGameSetting.Instance.DeleteAll_SaveData(true);
            PlayerPrefs.Save();
        }
        Debug.Log("ApplicationRestart : clearAll=" + _clearAll);
        VGameData.VNetManager.Instance.ClearData();
        VGameData.VUserManager.Instance.ClearAllData();
        HFramework.Singleton<UI_Control>.Instance.ClearData();	// the scene's screens go with it
        nextSceneName = "Intro";
        curScene = eSceneType.Intro;
        s_instance = null;
        Application.LoadLevel("Intro");
        DestroyImmediate(gameObject);
    }

    public void OpenDownLoadURL()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void SendSupportMail()
    {
        Application.OpenURL("mailto:?subject=" + System.Uri.EscapeDataString(Application.identifier + " " + Application.version));
    }

    #endregion

    #region LANGUAGE

    // The languages one can choose: the key is the language code (the name of its button), the value NGUI's language.
    public void SetLanguage()
    {
        languageDic = new Dictionary<string, string>();
        languageDic.Add("KR", "Korean");
        languageDic.Add("US", "English");
    }

    public string GetCountryCode()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:		return "KR";
            case SystemLanguage.Japanese:	return "JP";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return "CN";
        }
        return "US";
    }

    // string.Format for texts of the tables: a missing argument leaves its mark ({n}) as it is.
    public string StringFormat(string _format, params string[] _args)
    {
        if (string.IsNullOrEmpty(_format))
            return string.Empty;
        string result = _format;
        for (int i = 0; i < _args.Length; i++)
            result = result.Replace("{" + i + "}", _args[i]);
        return result;
    }

    #endregion

    #region RESOURCES

    public string GetResourceText(string _path)
    {
        TextAsset text = Resources.Load<TextAsset>(_path);
        if (text == null)
            return string.Empty;
        return text.text.Trim();
    }

    // A new object of the prefab at _path of Resources (its transform).
    public Transform ResourcesLoadGameObject(string _path)
    {
        GameObject prefab = Resources.Load<GameObject>(_path);
        if (prefab == null)
        {
            Debug.LogError("ResourcesLoadGameObject : not found " + _path);
            return null;
        }
        return Instantiate(prefab).transform;
    }

    public Transform ResourcesLoadGameObject(Transform _parent, string _path)
    {
        Transform trans = ResourcesLoadGameObject(_path);
        if (trans == null)
            return null;
        trans.SetParent(_parent, false);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        return trans;
    }

    public void DestroyObj(GameObject _obj)
    {
        if (_obj != null)
            Destroy(_obj);
    }

    #endregion

    #region CHILDREN

    public void ShowAllChildTrans(Transform _parent, bool _on)
    {
        for (int i = 0; i < _parent.childCount; i++)
            _parent.GetChild(i).gameObject.SetActive(_on);
    }

    public void ActiveAllChild(Transform _parent)	{ ShowAllChildTrans(_parent, true); }
    public void HideAllChild(Transform _parent)		{ ShowAllChildTrans(_parent, false); }

    public int ActiveChildCount(Transform _parent)
    {
        int count = 0;
        for (int i = 0; i < _parent.childCount; i++)
            if (_parent.GetChild(i).gameObject.activeSelf)
                count++;
        return count;
    }

    public bool IsAllChildInactive(Transform _parent)
    {
        return ActiveChildCount(_parent) == 0;
    }

    // A child to use again (pool): the first one not shown.
    public Transform FindChild_InactiveTrans(Transform _parent)
    {
        for (int i = 0; i < _parent.childCount; i++)
            if (!_parent.GetChild(i).gameObject.activeSelf)
                return _parent.GetChild(i);
        return null;
    }

    // Shows an object again from its start (its effects play anew).
    public void InitActiveGameObject(GameObject _obj)
    {
        _obj.SetActive(false);
        _obj.SetActive(true);
    }

    // Shows an object for a while (after a delay), then hides it.
    public void ActiveGameObjectDuration(GameObject _obj, float _duration, float _delay = 0f)
    {
        StartCoroutine(ActiveGameObjectDuration_Coroutine(_obj, _duration, _delay));
    }

    private IEnumerator ActiveGameObjectDuration_Coroutine(GameObject _obj, float _duration, float _delay)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        InitActiveGameObject(_obj);
        yield return new WaitForSeconds(_duration);
        if (_obj != null)
            _obj.SetActive(false);
    }

    #endregion

    #region ICON ARRAY

    // Places of _max icons in a row (X), a column (Y) or rows of _col (XY), centred on the parent, _gap apart.
    public Vector3 SetIconArrayPosX(int _max, int _index, float _gap = 100f)
    {
        return new Vector3((_index - (_max - 1) * 0.5f) * _gap, 0f, 0f);
    }

    public Vector3 SetIconArrayPosY(int _max, int _index, float _gap = 100f)
    {
        return new Vector3(0f, ((_max - 1) * 0.5f - _index) * _gap, 0f);
    }

    public Vector3 SetIconArrayPosXY(int _max, int _col, int _index, float _gapX, float _gapY)
    {
        int rows = (_max + _col - 1) / _col;
        int row = _index / _col;
        int inRow = Mathf.Min(_col, _max - row * _col);
        Vector3 pos = SetIconArrayPosX(inRow, _index % _col, _gapX);
        pos.y = ((rows - 1) * 0.5f - row) * _gapY;
        return pos;
    }

    // Lays the shown children of _parent in a row (_horizontal) or a column, centred, _gap apart, at _pos on the other axis.
    public void SetIconArrayActive(Transform _parent, bool _horizontal, float _gap = 100f, float _pos = 0f)
    {
        int max = ActiveChildCount(_parent);
        int index = 0;
        for (int i = 0; i < _parent.childCount; i++)
        {
            Transform child = _parent.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            if (_horizontal)
                child.localPosition = SetIconArrayPosX(max, index, _gap) + Vector3.up * _pos;
            else
                child.localPosition = new Vector3(_pos, (index - (max - 1) * 0.5f) * _gap, 0f);
            index++;
        }
    }

    #endregion
}
