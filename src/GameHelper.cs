/*
 * Runs step-by-step tutorial hints. Each hint type owns one bit of a saved integer, and a set bit
 * means that hint is done. ShowHelper checks the bit and starts a coroutine. The coroutine waits
 * for other hints, popups and the black curtain to clear, shows the message, and then waits for a
 * tap. FinishHelper or the skip button records the bit and restores input. helperSession is a
 * counter: the skip button increments it, which makes any running hint coroutine exit on its next
 * check.
 */
using UnityEngine;
using System.Collections;
using VGameData;
using HFramework;
using System;

public class GameHelper : MonoBehaviour {
	/// <summary>
	/// Each value is used as a bit position in helperValue, so none is bit 0 and skillLearn (25) is
	/// the highest bit; values must stay below 32 to fit an int.
	/// </summary>
	public enum eHelpType
	{
		none = 0,
		first_move,
		first_battle,
		chage_party_order,
		level_up,
		new_equipment,
		critical_condition,
		recovery_HP,
		make_vampire,
		dying,
		first_field_shop,
		first_boss,
		first_skill,
		first_purchase,
		torchOff,
		existCrystal,
		newMail,
		setParty,
		breed,
		research,
		skillUpgrade,
		friendShip,
		element,
		coffin,
		jobChange,
		skillLearn
	}

	private static GameHelper s_instance = null;
	/// <summary>
	/// Lazily finds an existing GameHelper in the scene, or creates a new GameObject carrying one
	/// if none exists.
	/// </summary>
	public static GameHelper Instance
	{
		get
		{
			if (null == s_instance)
			{
				s_instance = FindObjectOfType(typeof(GameHelper)) as GameHelper;
				if (null == s_instance)
				{
					GameObject container = new GameObject("GameHelper");
					s_instance = container.AddComponent(typeof(GameHelper)) as GameHelper;
				}
			}
			return s_instance;
		}
	}

	private Transform set_msg = null;
	/// <summary>
	/// Bitmask of completed hints, loaded from the "GAME_GUIDE" save entry; for example level_up
	/// (4) is done when bit 16 is set.
	/// </summary>
	private int helperValue;
	/// <summary>
	/// True while a hint coroutine holds the display, so later requests wait in turn.
	/// </summary>
	private bool showOn = false;
	private Camera camUI;
	private eHelpType currentType = eHelpType.none;
	/// <summary>
	/// Captured by each hint coroutine; when the skip button increments it, running coroutines see
	/// a mismatch and exit.
	/// </summary>
	private int helperSession = 0;
	private RaycastHit castHit;

	void Awake ()
	{
		RefreshGuideIndex();
		camUI = UIRefreshManager.Instance.GetUICam();
	}

	public void RefreshGuideIndex()
	{
		helperValue = VGSaveData.Get("GAME_GUIDE", 0).ToInt();
	}

	/// <summary>
	/// Builds the helper UI once and caches it. Children 0 and 1 hold the message and its
	/// companion, and child 2 is the banner used for start and clear messages.
	/// </summary>
	private Transform CreatMsgTrans ()
	{
		if (null != set_msg) return set_msg;
		set_msg = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_helper");
		Transform skip = set_msg.Find ("set_skip/bt_skip");
		skip.gameObject.layer = 12;
		EventDelegate.Add(skip.GetComponent<UIButton>().onClick, FinishCurrentHelper);
		return set_msg;
	}

	/// <summary>
	/// Blocks input and, if requested, shows the clear banner for one second of real time before
	/// hiding the whole helper UI and clearing currentType.
	/// </summary>
	private IEnumerator ShowHelperFinish (bool _showFinishMsg)
	{
		GameManager.Instance.DisableInput(true);
		yield return null;

		if(_showFinishMsg) {
			CreatMsgTrans ();
			set_msg.gameObject.SetActive (true);
			set_msg.GetChild (0).gameObject.SetActive (false);
			set_msg.GetChild (1).gameObject.SetActive (false);
			set_msg.GetChild (2).gameObject.SetActive (true);
			string t = Localization.Get("helper_msg_"+currentType.ToString()+"1", true);
		    set_msg.GetChild (2).GetChild (0).GetComponent<UILabel> ().text = "[c][00ffff]"+t+"[-][/c] "+Localization.Get("helper_msg_CLEAR", true);
			float d = 1.0f;
			while (d > 0.0f)
			{
				yield return null;
				d -= RealTime.deltaTime;
			}
			set_msg.GetChild (2).gameObject.SetActive (false);
		}

		set_msg.gameObject.SetActive (false);
		currentType = eHelpType.none;
		GameManager.Instance.DisableInput(false);
	}

	/// <summary>
	/// Unless _justSave is set, returns without saving when a localization key exists for the next
	/// sub-step. For example, subIndex 0 with "helper_msg_first_move1" present leaves first_move
	/// open.
	/// </summary>
	public void SaveHelperIndex (eHelpType _index, int _subIndex, bool _justSave)
	{
		if (!_justSave) {
			if (Localization.Exists ("helper_msg_" + _index.ToString () + (_subIndex + 1).ToString ())) {
				return;
			}
		}
		int value;
		value = (int)_index;

		// Adding the bit equals setting it, because the check above guarantees it is still clear;
		// nothing is written before a character is loaded.
		if (VAccountManager.Instance.IsLoadCharacter() && (helperValue & (1 << value)) == 0) {
			//완료되지 않은 검정이면
			helperValue += 1 << value;
			VGSaveData.Instance.SetServerData ("GAME_GUIDE", helperValue);
		}

		// The clear banner appears only when finishing a sub-step after the first.
		StartCoroutine (ShowHelperFinish (_subIndex > 0));
	}

	/// <summary>
	/// Same gate as ShowHelper, but only reports the result without displaying anything.
	/// </summary>
	public bool JudgeShowHelper (eHelpType _index)
	{
		if (UIRefreshManager.Instance.IsAutoAcitve()) {
			return false;
		}
		if (VUserManager.Instance.GetGameMode() == 4) {
			return false;
		}
		int value;
		value = (int)_index;
		
		if ((helperValue & (1 << value)) == 0) {
			return true;
		}
		
		return false;
	}

	public bool IsOpenHelper ()
	{
		if (null == set_msg) return false;

		return set_msg.gameObject.activeInHierarchy;
	}

	public bool ShowHelper (eHelpType _index, Transform _trans = null) {
		return ShowHelper (_index, 0, _trans, null);
	}

	public bool ShowHelper (eHelpType _index, int _subIndex, Transform _trans, Action _action = null)
	{
		Debug.Log("ShowHelper");
		if (UIRefreshManager.Instance.IsAutoAcitve()) {
			return false;
		}
		if (VUserManager.Instance.GetGameMode() == 4) {
			return false;
		}

		int value;
		value = (int)_index;
		
		if ((helperValue & (1 << value)) == 0) {
			//완료되지 않은 검정이면
			StartCoroutine (ShowHelper_Coroutine (_index, _subIndex, _trans, _action));
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Skips the auto-mode, game-mode and completion checks, so the hint shows even if already
	/// done.
	/// </summary>
	public void ShowHelperDirect (eHelpType _index, int _subIndex, Transform _trans, Action _action)
	{
		StartCoroutine (ShowHelper_Coroutine (_index, _subIndex, _trans, _action));
	}

	IEnumerator ShowHelper_Coroutine (eHelpType _index, int _subIndex, Transform _trans, Action _action)
	{
        Debug.Log("ShowHelper_Coroutine");
		// Serializes hints: wait until no other type is current, then until the active display is
		// released.
		while(currentType != _index && currentType != eHelpType.none) {
			yield return null;
		}
		while(showOn) {
			yield return null;
		}
		showOn = true;
		int session = helperSession;

		while (CommonPopupManager.Instance.IsPopup ())
		{
			yield return null;
			// The skip confirmation clears showOn, which aborts a hint still waiting behind a
			// popup.
			if(!showOn) {yield break;}
		}
		while (GameManager.Instance.IsShowBlackCurtain ()) {
			yield return null;
		}
		// A target that is inactive in the hierarchy is waited on until it appears.
		if (null != _trans) {
			while (!_trans.gameObject.activeInHierarchy)
			{
				yield return null;
			}
		}

		CreatMsgTrans ();
		set_msg.gameObject.SetActive (true);
		set_msg.GetChild (2).gameObject.SetActive (false);
		currentType = _index;
		int indexInt = (int)_index;
		GameManager.Instance.DisableInput(true);

		GameObject go_player = GameObject.FindWithTag ("Player");
		go_player.SendMessage ("DisableControl", true, SendMessageOptions.DontRequireReceiver);

		Transform labelTrans = set_msg.GetChild(0);
		UILabel lb_msg = labelTrans.GetComponent<UILabel> ();
		string txt = string.Empty;
		if (_subIndex == 0) {
			txt = Localization.Get ("helper_msg_" + _index.ToString (), true);
		} else {
			txt = Localization.Get ("helper_msg_" + _index.ToString () + _subIndex, true);
		}
		lb_msg.text = txt;
		bool existCol = false;
		if (null != _trans) {
			existCol = null != _trans.GetComponent<BoxCollider> ();
		}
		// With a collider on the target, the label is placed by the focus effect beside the target
		// instead of centered. Its direction comes from the target's world position. For example,
		// a target at (1.0, 25) gives d = (1, -1) and a TopRight pivot, while x = 0 and y = 5
		// gives Vector2.up and a Bottom pivot.
		if (existCol) {
			Vector2 d = Vector2.zero;
			if(_trans.position.x > 0.8f) {
				d.x = 1.0f;
			} else if(_trans.position.x < -0.8f) {
				d.x = -1.0f;
			} else {
				d.x = 0.0f;
			}
			if(_trans.position.y > 20.4f) {
				d.y = -1.0f;
			} else {
				d.y = 1.0f;
			}

			if(d == Vector2.up) {
				lb_msg.pivot = UIWidget.Pivot.Bottom;
			} else if(d == Vector2.down) {
				lb_msg.pivot = UIWidget.Pivot.Top;
			} else if(d == new Vector2(1,1)) {
				lb_msg.pivot = UIWidget.Pivot.BottomRight;
			} else if(d == new Vector2(1,-1)) {
				lb_msg.pivot = UIWidget.Pivot.TopRight;
			} else if(d == new Vector2(-1,1)) {
				lb_msg.pivot = UIWidget.Pivot.BottomLeft;
			} else if(d == new Vector2(-1,-1)) {
				lb_msg.pivot = UIWidget.Pivot.TopLeft;
			}

			labelTrans.gameObject.SetActive (false);
			set_msg.GetChild (1).gameObject.SetActive (false);
			UIRefreshManager.Instance.FocusTarget (_trans, 0, 0, d, labelTrans);
		} else {
			labelTrans.gameObject.SetActive(true);
			labelTrans.localPosition = Vector3.zero;
			lb_msg.pivot = UIWidget.Pivot.Center;

			// Sub-step 1 uses the banner with the "START" text and a bloom tween instead of the
			// plain message.
			if(_subIndex == 1) {
				set_msg.GetChild (0).gameObject.SetActive (false);
				set_msg.GetChild (1).gameObject.SetActive (false);
				set_msg.GetChild (2).gameObject.SetActive (true);
				set_msg.GetChild (2).GetChild (0).GetComponent<UILabel> ().text = "[c][00ffff]"+txt+"[-][/c] "+Localization.Get("helper_msg_START", true);
				GameManager.Instance.SetUICamBloomTween(0.0f, 5.0f);
			} else {
				set_msg.GetChild (0).gameObject.SetActive (true);
				set_msg.GetChild (1).gameObject.SetActive (true);
				set_msg.GetChild (2).gameObject.SetActive (false);
			}
		}
		// Half a second of real time passes before any input is accepted, so the tap that
		// triggered the hint does not dismiss it.
		float delay = 0.5f;
		while (delay > 0.0f)
		{
			yield return null;
			delay -= RealTime.deltaTime;
		}
		if (existCol) {
			existCol = null != _trans.GetComponent<UIButton>();
		}
		// Without both a collider and a UIButton on the target, any key or tap ends the hint.
		if(!existCol) {
			while(true) {
				if(session != helperSession) {yield break;}
				if(Input.anyKeyDown) {
					FinishHelper (_index, _subIndex, _trans, _action, false);
					yield break;
				}
				yield return null;
			}
		}

		while(true) {
			if(session != helperSession) {yield break;}
			// An Escape press does not count as a tap on the target.
			if(Input.GetKeyDown(KeyCode.Escape)) {
			} else if(Input.anyKeyDown) {
				if(null == camUI) {
					camUI = UIRefreshManager.Instance.GetUICam();
				}
				Ray ray = camUI.ScreenPointToRay(Input.mousePosition);
				// Only a ray from the UI camera that hits the target's own collider within 30
				// units completes the step.
				if(_trans.GetComponent<BoxCollider>().Raycast(ray, out castHit, 30.0f)) {
					FinishHelper (_index, _subIndex, _trans, _action, false);
					yield break;
				}
			}
			yield return null;
		}
	}

	public eHelpType GetCurrentType ()
	{
		return currentType;
	}

	/// <summary>
	/// Skip button handler: child 2's panel depth drops to 80 while the confirmation popup is up
	/// and returns to 101 on either answer. Confirming marks the current type done and invalidates
	/// running coroutines through helperSession.
	/// </summary>
	public void FinishCurrentHelper ()
	{
		string t = Localization.Get("confirm_helperClose", true);
		UIPanel panel = set_msg.GetChild (2).GetComponent<UIPanel> ();
		panel.depth = 80;
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, t, delegate() {
			helperSession++;
			SaveHelperIndex(currentType, 0, true);
			showOn = false;
			GameManager.Instance.DisableInput(false);
			GameObject go_player = GameObject.FindWithTag ("Player");
			go_player.SendMessage ("DisableControl", false, SendMessageOptions.DontRequireReceiver);
			UIRefreshManager.Instance.HideFocus();
			panel.depth = 101;
		},
		delegate() {
			panel.depth = 101;
		});
	}

	/// <summary>
	/// After saving, replays the target's click so the UI reacts as if the tap reached it.
	/// UIButton.current, or UIDragSimple.current, is set only for the duration of the handlers.
	/// </summary>
	public void FinishHelper (eHelpType _index, int _subIndex, Transform _trans = null, Action _action = null, bool _justSave = false)
	{
        Debug.Log("FinishHelper");
		SaveHelperIndex (_index, _subIndex, _justSave);
		showOn = false;
		GameManager.Instance.DisableInput(false);
		GameObject go_player = GameObject.FindWithTag ("Player");
		go_player.SendMessage ("DisableControl", false, SendMessageOptions.DontRequireReceiver);

		set_msg.GetChild (0).gameObject.SetActive (false);
		set_msg.GetChild (1).gameObject.SetActive (false);

		if (null != _trans) {
			UIRefreshManager.Instance.HideFocus();
			UIButton t = _trans.GetComponent<UIButton>();
			if(t != null) {
				UIButton.current = t;
				EventDelegate.Execute(t.onClick);
				UIButton.current = null;
			} else {
				UIDragSimple d = _trans.GetComponent<UIDragSimple>();
				if(d != null) {
					UIDragSimple.current = d;
					EventDelegate.Execute(d.onPress);
					UIDragSimple.current = null;
				}
			}
		}
		// The caller's continuation runs last, after input and player control are restored.
		if(_action != null) {
			_action();
		}
	}
}
