using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using HFramework;
using VGameData;

// Plays the story (the rows of T_Story_Trigger_Table, chained by _next_index) from the user's scenario ID
// (VUserManager.CurrentScenarioID), within one scene: speeches through the speech UI (UI_Speech), emotions and moves of the story's
// characters, alarm messages. A trigger that waits for the player (an arrow, a check point or item, a choice, a gate,
// a spawn, a join, a camera move) ends the run there: the game goes on from that ID. Past a chapter's last trigger
// the scenario ID is its last ID + 1 (the chapter is cleared). The user's chapter is m_userInfo.m_Data.m_scenarioID.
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

	private Dictionary<string, Transform> chaDic = new Dictionary<string, Transform>();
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

	// A character of the story, loaded once.
	public Transform LoadCha(string _resName)
	{
		Transform cha;
		if (chaDic.TryGetValue(_resName, out cha) && cha != null)
			return cha;
		cha = GameManager.Instance.ResourcesLoadGameObject("Character/" + _resName);
		if (cha != null)
		{
			cha.name = _resName;
			chaDic[_resName] = cha;
		}
		return cha;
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
				row = next;
				continue;
			}

			switch (row._action_type)
			{
				case "EMOTION":
					{
						Transform cha = LoadCha(row._res_name);
						Animator anim = cha != null ? cha.GetComponentInChildren<Animator>() : null;
						if (anim != null)
							anim.Play(row._param_1);
					}
					break;
				case "MOVEMENT":
					yield return StartCoroutine(Move_Coroutine(LoadCha(row._res_name), GameObject.Find(row._param_1), GameObject.Find(row._param_2)));
					break;
				case "ALARM_MSG":
					UIRefreshManager.Instance.ShowMsg(row.ID + "_text", string.Empty);
					break;
				default:
					// ARROW, CHECK_POINT, CREATE_GATE, SPAWN_NPC...: the player acts now, the game goes on from this trigger.
					SetControlDisable(false);
					playCoroutine = null;
					yield break;
			}

			yield return new WaitForSeconds(row._delay_time * 0.01f);
			row = GetNext(row);
		}

		// The chain is over: past its last trigger.
		VUserManager.Instance.CurrentScenarioID = lastID + 1;
		SetControlDisable(false);
		playCoroutine = null;
	}

	private IEnumerator Move_Coroutine(Transform _cha, GameObject _from, GameObject _to)
	{
		if (_cha == null || _to == null)
			yield break;
		if (_from != null)
			_cha.position = _from.transform.position;
		Vector3 target = _to.transform.position;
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
		if (_row._next_index == _row._sub_index)
			return null;
		T_Story_Trigger_Table next = AssetManager.Instance.story_trigger.Find(m => m._chapter_index == _row._chapter_index && m._sub_index == _row._next_index);
		if (next == null || next._scene_condition != _row._scene_condition)
			return null;
		return next;
	}

	private static bool IsSpeech(string _type)
	{
		return _type == "DIALOGUE" || _type == "MONOLOGUE" || _type == "TITLE";
	}

	#endregion
}
