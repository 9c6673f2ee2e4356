using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using HFramework;
using VGameData;

// Plays the story (the rows of T_Story_Trigger_Table, chained by _next_index) from the user's scenario ID
// (VUserManager.CurrentScenarioID), within one scene: speeches through the speech UI (UI_Speech), emotions and moves of the story's
// characters (the scene's iPlayerManager: Player_camp, Player), alarm messages. A trigger that waits for the player holds the
// story there: an arrow to a button (on when it is tapped) or to a spot of the map, a check point (on when the party's leader
// stands on it), a check item (on when the bag holds it), the nickname screens (on when closed). A gate opens the stage's exit,
// a spawned NPC stands at its spot and joins the party later. Past a scene's last trigger the scenario ID is the next one (the
// next scene starts it); past a chapter's last trigger it is its last ID + 1 (the chapter is cleared). The user's chapter is
// m_userInfo.m_Data.m_scenarioID.
public class CutSceneReader : MonoBehaviour
{
	private static CutSceneReader s_instance = null;

	public static CutSceneReader Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType<CutSceneReader>();
			if (s_instance == null)
				s_instance = new GameObject("CutSceneReader").AddComponent<CutSceneReader>();
			return s_instance;
		}
	}

	private Coroutine playCoroutine = null;
	private int startID = 0;

	void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	#region CHAPTERS

	private T_Story_Trigger_Table Current
	{
		get { return AssetManager.Instance.story_trigger.FindID(VUserManager.Instance.CurrentScenarioID); }
	}

	// The chapter the user plays (kept in the user's info).
	public int GetChapterByUserInfo
	{
		get { return VUserManager.Instance.m_userInfo.m_Data.m_scenarioID; }
	}

	// The chapters whose every trigger has been passed.
	public int GetClearedChapter
	{
		get
		{
			int scenarioID = VUserManager.Instance.CurrentScenarioID;
			int cleared = 0;
			for (int chapter = 1; ; chapter++)
			{
				int last = VUserManager.Instance.GetLastSenarioID(chapter);
				if (last == 0 || scenarioID <= last)
					return cleared;
				cleared = chapter;
			}
		}
	}

	public int GetNextScenarioType
	{
		get { return GetClearedChapter + 1; }
	}

	// The chapter of the current trigger; between chapters, the next one.
	public int GetChapter
	{
		get
		{
			T_Story_Trigger_Table cur = Current;
			return cur != null ? cur._chapter_index : GetNextScenarioType;
		}
	}

	public int GetChapterScenarioStartID(int _chapter)
	{
		int startID = 0;
		foreach (T_Story_Trigger_Table row in AssetManager.Instance.story_trigger.GetList())
		{
			if (row._chapter_index == _chapter && (startID == 0 || row.ID < startID))
				startID = row.ID;
		}
		return startID;
	}

	public bool IsPlayingChapter1()
	{
		T_Story_Trigger_Table cur = Current;
		return cur != null && cur._chapter_index == 1;
	}

	// The current trigger belongs to that scene (a map's resource name, or CAMP).
	public bool IsPlayingChapter(string _sceneCondition)
	{
		T_Story_Trigger_Table cur = Current;
		return cur != null && cur._scene_condition == _sceneCondition;
	}

	// A story stage can start: story mode, and its chapter has triggers.
	public bool IsAvailableStagePlaying()
	{
		return VFieldManager.Instance.IsStoryMode() && GetChapterScenarioStartID(GetChapter) != 0;
	}

	// A scenario ID that names no trigger and ends no chapter (the tables changed): back to the end of the chapter
	// before the user's.
	public void ValidCheckID()
	{
		int scenarioID = VUserManager.Instance.CurrentScenarioID;
		if (scenarioID == 0 || Current != null || AssetManager.Instance.story_trigger.FindID(scenarioID - 1) != null)
			return;
		Debug.LogWarning("CutSceneReader: invalid scenario ID " + scenarioID);
		VUserManager.Instance.CurrentScenarioID = VUserManager.Instance.GetLastSenarioID(GetChapterByUserInfo - 1);
	}

	#endregion

	#region PLAY

	public void Init(int _scenarioID)
	{
		// A new guest's tutorial plays as the nameless tutorial user (the fake nickname's user, which the camp skips).
		if (VUserManager.Instance.IsValidData() == false)
			VUserManager.Instance.NewGameData(string.Empty, (int)eGob.GOB_GIRL, true);
		startID = _scenarioID;
		VUserManager.Instance.CurrentScenarioID = _scenarioID;
	}

	public void StartCutScene()
	{
		if (playCoroutine != null)
			StopCoroutine(playCoroutine);
		playCoroutine = StartCoroutine(Play_Coroutine(startID));
	}

	// The player's control of the party (the scene's Player) is off while the story plays.
	public void SetControlDisable(bool _disable)
	{
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null)
			player.SendMessage("DisableControl", _disable, SendMessageOptions.DontRequireReceiver);
	}

	// The scene's players: the story's characters (camp and stage), the stage's party.
	private static iPlayerManager Manager
	{
		get
		{
			GameObject player = GameObject.FindWithTag("Player");
			return player != null ? player.GetComponent<iPlayerManager>() : null;
		}
	}

	private static Player StagePlayer
	{
		get
		{
			GameObject player = GameObject.FindWithTag("Player");
			return player != null ? player.GetComponent<Player>() : null;
		}
	}

	// A character of the story, loaded once by the scene.
	public AnimObj LoadCha(string _resName)
	{
		iPlayerManager manager = Manager;
		return manager != null ? manager.LoadCha(_resName) : null;
	}

	private IEnumerator Play_Coroutine(int _id)
	{
		SetControlDisable(true);
		T_Story_Trigger_Table row = AssetManager.Instance.story_trigger.FindID(_id);
		int lastID = _id;
		while (row != null)
		{
			VUserManager.Instance.CurrentScenarioID = row.ID;
			lastID = row.ID;

			if (IsSpeech(row._action_type))
			{
				// The speeches in a row go to the speech UI at once.
				List<T_Story_Trigger_Table> speeches = new List<T_Story_Trigger_Table>();
				T_Story_Trigger_Table next = row;
				while (next != null && IsSpeech(next._action_type))
				{
					speeches.Add(next);
					lastID = next.ID;
					next = GetNext(next);
				}
				bool done = false;
				UI_Control.Instance.UIOn_Speech(speeches, () => done = true, null);
				while (done == false)
					yield return null;
				UI_Control.Instance.CloseUI(eGUISetID.Speech);
				row = next;
				continue;
			}

			switch (row._action_type)
			{
				case "EMOTION":
					{
						AnimObj cha = LoadCha(row._res_name);
						if (cha != null)
						{
							cha.PlayAnimation(row._param_1);
							cha.ShowEmotion(row._param_2);
						}
					}
					break;
				case "MOVEMENT":
					{
						AnimObj cha = LoadCha(row._res_name);
						yield return StartCoroutine(Move_Coroutine(cha != null ? cha._trans : null, FindSpot(row._param_1), FindSpot(row._param_2)));
					}
					break;
				case "ALARM_MSG":
					UIRefreshManager.Instance.ShowMsg(row.ID + "_text", string.Empty);
					break;
				case "ARROW":
					yield return StartCoroutine(Arrow_Coroutine(row._param_1));
					break;
				case "ARROW_POINT":
					{
						Transform spot = FindSpot(row._param_1);
						if (spot != null)
							StagePlayer.MoveDirectArrow(true, spot.position);
					}
					break;
				case "CHECK_POINT":
					{
						Transform spot = FindSpot(row._param_1);
						if (spot == null)
							break;
						IntVector2 tile = GameManager.Instance.GetTileIndexByVector3(spot.position, StagePlayer.tileLayer.value);
						SetControlDisable(false);
						while (IsLeaderOn(tile) == false)
							yield return null;
						SetControlDisable(true);
						StagePlayer.MoveDirectArrow(false, spot.position);
					}
					break;
				case "CHECK_ITEM":
					SetControlDisable(false);
					while (IsInBag(row._param_1) == false)
						yield return null;
					SetControlDisable(true);
					StagePlayer.MoveDirectArrow(false, Vector3.zero);
					break;
				case "CREATE_GATE":
					StagePlayer.OpenExit();
					break;
				case "SPAWN_NPC":
					{
						AnimObj npc = Manager.LoadCha(row._res_name.ToInt());
						Transform spot = FindSpot(row._param_1);
						if (npc != null && spot != null)
							npc.position = spot.position;
					}
					break;
				case "JOIN_CHARACTER":
					{
						// The NPC leaves the story's characters for the party (as the tutorial's main joins in VPlayerManager.NewTutorialData).
						int assetID = row._res_name.ToInt();
						Manager.RemoveLoadedMannequin(assetID);
						VPlayerUnit unit = VPlayerManager.Instance.NewUnit(0L, assetID, (int)eINVENTORY_TYPE.eMember,
							(int)defGameConst.eHumanType.Party, (int)defGameConst.eGradeType.Normal, 100);
						Manager.OnAddNewPartyDeck(unit);
						VPlayerManager.Instance.SortEmptySlotDesc();
						VPlayerManager.Instance.Deck_AddPlayerID(unit.GetUniqID(), false);
						VPlayerManager.Instance.RefreshPartyList(VUserManager.Instance.GetGameMode(), 0);
						VPlayerManager.Instance.SavePrefs();
					}
					break;
				case "CAMERA_MOVE":
					StagePlayer.SetCamTarget(FindSpot(row._res_name), 5f);
					break;
				case "CAMERA_BACK":
					StagePlayer.SetCamTarget(Manager.FindMainCha(), 5f);
					break;
				case "CHOICE_MAIN":
				case "CHOICE_MAIN_FAKE":
					{
						bool fake = row._action_type == "CHOICE_MAIN_FAKE";
						UI_Create create = UI_Control.Instance.UIOn_CreatNick(fake);
						if (fake)
							create.Done = GameObject.FindWithTag("ui").GetComponent<UI_Camp>().SetFakeNick;
						while (UI_Control.Instance.IsOpenUI(eGUISetID.CreatNick))
							yield return null;
					}
					break;
				default:
					// A trigger this reader does not play (SPAWN_ENEMY): the game goes on from it.
					SetControlDisable(false);
					playCoroutine = null;
					yield break;
			}

			yield return new WaitForSeconds(row._delay_time * 0.01f);
			row = GetNext(row);
		}

		// The chain is over: on at the chapter's next trigger (its scene starts it), or past the chapter's last.
		T_Story_Trigger_Table following = GetNextInChapter(AssetManager.Instance.story_trigger.FindID(lastID));
		VUserManager.Instance.CurrentScenarioID = following != null ? following.ID : lastID + 1;
		SetControlDisable(false);
		playCoroutine = null;
	}

	// An arrow on the button the trigger names, until the player taps it.
	private IEnumerator Arrow_Coroutine(string _name)
	{
		Transform button = null;
		while ((button = FindButton(_name)) == null)
			yield return null;
		bool tapped = false;
		UIButton uiButton = button.GetComponent<UIButton>();
		EventDelegate tap = EventDelegate.Add(uiButton.onClick, () => tapped = true);
		IndicatePopupManager.Instance.StartPopup(button);
		while (tapped == false)
			yield return null;
		uiButton.onClick.Remove(tap);
		IndicatePopupManager.Instance.OnClick_Close();
	}

	// The buttons the story's arrows name: the camp's adventure start, the World's story area of the chapter played.
	private static Transform FindButton(string _name)
	{
		switch (_name)
		{
			case "AREA_SELECT_BTN":
				return GameObject.FindWithTag("uiRoot").transform.FindChildByRecursive("bt_Adventure");
			case "SCENARIO_AREA_BTN":
				{
					Transform world = UI_Control.Instance.IsOpenUI(eGUISetID.World) ? UI_Control.Instance.GetUIObj(eGUISetID.World) : null;
					if (world == null)
						return null;
					int zone = 1000 + CutSceneReader.Instance.GetChapter;
					foreach (ButtonHelper area in world.GetComponentsInChildren<ButtonHelper>())
						if (area.index == zone)
							return area.transform;
					return null;
				}
		}
		return GameObject.FindWithTag("uiRoot").transform.FindChildByRecursive(_name);
	}

	// A spot of the scene (the map's dummies by name; EXIT the stage's exit tile).
	private static Transform FindSpot(string _name)
	{
		if (_name == "EXIT")
			return GameManager.Instance.GetExitTileTrans();
		GameObject spot = GameObject.Find(_name);
		return spot != null ? spot.transform : null;
	}

	private static bool IsLeaderOn(IntVector2 _tile)
	{
		Character leader = CharacterContainer.Instance.GetAlly(0);
		return leader != null && leader._tileIndex == _tile;
	}

	// The bag holds the item: a material or a piece of equipment (the rewards of the story's objects).
	private static bool IsInBag(string _strID)
	{
		if (VMaterialManager.Instance.FindStrID(1, _strID) != null)
			return true;
		int equipID = VEquipManager.Instance.FindAssetID(_strID);
		return equipID != 0 && VEquipManager.Instance.FindID(1, equipID) != null;
	}

	private IEnumerator Move_Coroutine(Transform _cha, Transform _from, Transform _to)
	{
		if (_cha == null || _to == null)
			yield break;
		if (_from != null)
			_cha.position = _from.position;
		Vector3 target = _to.position;
		while (_cha != null && _cha.position != target)
		{
			_cha.position = Vector3.MoveTowards(_cha.position, target, Time.deltaTime * 3f);
			yield return null;
		}
	}

	// The next trigger of the chapter (_next_index names its _sub_index; the last names its own); a trigger of
	// another scene is started by that scene.
	private static T_Story_Trigger_Table GetNext(T_Story_Trigger_Table _row)
	{
		T_Story_Trigger_Table next = GetNextInChapter(_row);
		if (next == null || next._scene_condition != _row._scene_condition)
			return null;
		return next;
	}

	private static T_Story_Trigger_Table GetNextInChapter(T_Story_Trigger_Table _row)
	{
		if (_row == null || _row._next_index == _row._sub_index)
			return null;
		return AssetManager.Instance.story_trigger.Find(m => m._chapter_index == _row._chapter_index && m._sub_index == _row._next_index);
	}

	private static bool IsSpeech(string _type)
	{
		return _type == "DIALOGUE" || _type == "MONOLOGUE" || _type == "TITLE";
	}

	#endregion
}
