/*
 * Keeps a registry of loaded UI panels keyed by eGUISetID and opens and closes them. Opening or
 * closing a panel also updates the screen state shared by all panels: camera blur, the close,
 * money and guide buttons, dimming of main panels, and sound. Each UIOn_ method loads its panel
 * from resources on first use, registers it through RegistUI, then opens it with StartUI. StartUI
 * closes any open panel on the same or a higher layer and stacks it, so that CloseUI can reopen it
 * when the newer panel closes. ltOpenUI records the order in which panels opened, and CloseLastUI
 * uses that order to close the most recent panel when back is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using VGameData;
using HFramework;

/// <summary>
/// All registry and open-state data lives in instance fields, so every caller has to go through the
/// same Instance to see the same panels.
/// </summary>
public class UI_Control : Singleton<UI_Control>
{

#region event

	/// <summary>
	/// IDs of the panels that are open now, in the order they first opened. StartUI appends,
	/// CloseUI removes, and CloseLastUI treats the last entry as the one to close. The count going
	/// from zero to one runs the shared screen setup, and the count dropping back to zero runs the
	/// teardown.
	/// </summary>
	public System.Collections.Generic.List<eGUISetID> ltOpenUI { get; private set; } 
	public bool bActiveBlur { get; private set; }
	/// <summary>
	/// Every registered panel. All lookups scan this list by Id. When an add pushes it past six
	/// entries, RegistUI destroys one closed panel, so it stays above six only while every scanned
	/// entry is open.
	/// </summary>
	private List<BaseTwinUIData> ltRegistUI = new List<BaseTwinUIData>();
	/// <summary>
	/// Panels that StartUI closed to make room for a newer one. CloseUI pops one entry when a panel
	/// closes on its own and may reopen it. Fix1 panels are never pushed. CloseAllUI and
	/// ResetLastUI empty the stack.
	/// </summary>
	private Stack<BaseTwinUIData> lastUIStack = new Stack<BaseTwinUIData>();
	/// <summary>
	/// Captured once in the constructor from SystemInfo.
	/// </summary>
	private bool supportsImageEffects = false;
	/// <summary>
	/// Filled by GetSoundObj on the first call that finds an object tagged sound, then reused.
	/// </summary>
	private Sound_manager script_sound;

	public UI_Control()
	{
		ltRegistUI = new List<BaseTwinUIData>();
		ltOpenUI = new List<eGUISetID>();

		if (SystemInfo.supportsImageEffects)
			supportsImageEffects = true;
	}

	/// <summary>
	/// Forgets every registration and open ID. It does not close or deactivate any panel, does not
	/// run CloseUI's teardown and does not touch lastUIStack. Call CloseAllUI or RemoveAll first
	/// when the blur, buttons and camera must be restored.
	/// </summary>
	public void ClearData()
	{
		ltRegistUI.Clear();
		ltOpenUI.Clear();
	}

	// Bloom 하지 않으려면 _enableBloom => false
	public bool RegistUI(eGUISetID id, eTwinUI_Type uiType, eGUILayer layer, Transform transUI, Transform transScript, string onFuncName, string offFuncName, bool _enableBlur = true, bool _enableBloom = true, int subMenuCount = 1)
	{      
		// Wraps the arguments in a BaseTwinUIData record marked closed. The panel object is hidden
		// right away, before the other overload checks for a duplicate, so a rejected duplicate
		// still ends up inactive. StartUI sends onFuncName to transScript when the panel opens,
		// and CloseUI sends offFuncName when it closes; an empty name sends nothing.
		BaseTwinUIData newUIData = new BaseTwinUIData(id);
		newUIData.Id = id;
		newUIData.uiType = uiType;
		newUIData.layer = layer;
		newUIData.transUI = transUI;
		newUIData.transScript = transScript;
		newUIData.onFuncName = onFuncName;
		newUIData.offFuncName = offFuncName;
		newUIData.bOpenUI = false;
		newUIData.bEnableBlur = _enableBlur;
		newUIData.bEnableBloom = _enableBloom;
		transUI.gameObject.SetActive(false);

		// Guide availability is fixed here, once per sub menu. For an id value of 12 and
		// subMenuCount 3, the keys checked are UI_GUIDE_12_0_1, UI_GUIDE_12_1_1 and
		// UI_GUIDE_12_2_1, each adding one bGuideOn entry. With subMenuCount 0 the list stays
		// empty, and StartUI then calls ShowGuideButton with false as the second argument.
		string sKeyCode = ((int)id).ToString() + "_";
		for (int i = 0; i < subMenuCount; ++i) {
			Debug.Log("UI_GUIDE_" + sKeyCode + i + "_1");
			bool bGuideOn = (Localization.Exists("UI_GUIDE_" + sKeyCode + i + "_1") == true);
			newUIData.bGuideOn.Add(bGuideOn);
		}

		bool result = RegistUI(newUIData);

		return result;
    }

	/// <summary>
	/// Adds a record unless its Id is already registered or it has no panel transform. Both of
	/// those cases return false and leave the registry unchanged, so replacing a record requires
	/// RemoveUI first.
	/// </summary>
	public bool RegistUI(BaseTwinUIData pNewUIData)
	{
		if (IsExist(pNewUIData.Id))
		{
			return false;
		}

		if(pNewUIData.transUI == null)
		{
			return false;
		}

		ltRegistUI.Add(pNewUIData);

		//!< 딱 등록하기 전 허용치만 체크해준다. 넘어가면 하나만 지운다. (스택)
		if (ltRegistUI.Count > 6)
		{
			// Eviction runs after the add. With seven entries, the scan starts at index 1, so the
			// first registered panel is never evicted here. It destroys the GameObject of the
			// first entry that does not report open and then stops, so at most one entry goes per
			// call. A UIOn_ method whose panel was evicted later finds GetUIObj null, then loads
			// and registers a fresh copy.
			for (int i = 1; i < ltRegistUI.Count; ++i)
			{
				if (!ltRegistUI[i].IsOpen()) 
				{
					GameManager.Instance.DestroyObj(ltRegistUI[i].transUI.gameObject);
					// The break right after Remove is needed because removal shifts the later
					// entries down, so continuing the loop with the same i would skip one.
					ltRegistUI.Remove(ltRegistUI [i]);
					break;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// An unregistered ID counts as closed instead of failing.
	/// </summary>
	public bool IsOpenUI(eGUISetID targetId)
	{
		BaseTwinUIData targetData = Find(targetId);
		if (targetData == null)
		{
			return false;
		}
		return targetData.IsOpen();
	}

	/// <summary>
	/// Only changes the stored flag. StartUI reads it only when opening into an empty ltOpenUI, and
	/// CloseUI reads it only to decide whether to send TorchOff false on the last close. The change
	/// therefore takes effect at the next such point, not on a panel that is already open.
	/// </summary>
	public bool SetBlur(eGUISetID targetId, bool bOn)
	{
		BaseTwinUIData targetData = Find(targetId);
		if (targetData == null)
		{
			return false;
		}
		targetData.bEnableBlur = bOn;
		return true;
	}  

	/// <summary>
	/// Finds the object tagged sound on demand and caches its Sound_manager. While no such object
	/// exists, it returns null and searches again on every call, which is why callers test the
	/// result first.
	/// </summary>
	public Sound_manager GetSoundObj()
	{
		if (script_sound == null) {
			GameObject uis = GameObject.FindWithTag("sound");
			if( uis != null )
    			script_sound = GameObject.FindWithTag("sound").GetComponent<Sound_manager>();
		}
		
		return script_sound;
	}
	
	//!< 하위메뉴 인덱스 번호 가져오기
	int subMenuIndex = 0;
	/// <summary>
	/// Returns the index captured by the last StartUI that opened a panel while no other panel was
	/// open. Opening more panels on top does not change it.
	/// </summary>
	public int GetSubMenuIndex()
	{
		return subMenuIndex;
	}

	/// <summary>
	/// Opens a registered panel and returns its script transform. It returns null when the ID is
	/// unknown, the record has no panel, or the story gate blocks it. The steps run in this order:
	/// gate, close conflicting panels, dim the main panels, first-open setup, scale and fade, mark
	/// open, activate and notify, tween.
	/// </summary>
	public Transform StartUI(eGUISetID targetId, int _subMenuIndex = 0)
	{
		BaseTwinUIData pUIData = Find(targetId);
		if (pUIData == null)
		{
			return null;
		}

		if (pUIData.transUI == null)
		{
			return null;
		}

		// The story gate is skipped entirely during the intro.
		if (GameManager.Instance.IsIntro())
		{ 
			//!< 이미 StartUI() 는 되어있는 상태..
		}
		else
		{
		    if (VFieldManager.Instance.IsStoryMode() || !VAccountManager.Instance.IsLoadCharacter()) //!< 기초 자료가 준비되어 있지 않으면 열지 않는다.
		    {
				// The listed IDs always pass the gate. Any other ID must appear in the current
				// scenario's allowed list.
				bool error = true;

				if (targetId == eGUISetID.Quit || targetId == eGUISetID.Cheat || targetId == eGUISetID.Option || targetId == eGUISetID.Speech
					|| targetId == eGUISetID.LanguageSetup || targetId == eGUISetID.Popup_GetCharacter || targetId == eGUISetID.Popup_ExplorerResult 
					|| targetId == eGUISetID.CreatNick)
					error = false;
		    
				if (error) {
					// The scenario's story trigger row lists the allowed panels as comma separated
					// eGUISetID names. Matching is exact and case sensitive, with no trimming. For
					// "Shop,Quest", opening Quest passes, but "Shop, Quest" would not match Quest
					// because of the space. An empty list, or no match, shows error_thisIsStory
					// and returns null before any panel is touched.
					int scenarioID = VUserManager.Instance.CurrentScenarioID;
					T_Story_Trigger_Table table = AssetManager.Instance.story_trigger.FindID(scenarioID);
					string uiControl = table._ui_control;
					if (!string.IsNullOrEmpty(uiControl)) {
						string[] uiList = uiControl.Split (',');
						bool sameAs = false;
						for (int i = 0; i < uiList.Length; ++i) {
							string controlStr = targetId.ToString ();
							if (string.Compare (controlStr, uiList [i]) == 0) {
								sameAs = true;
								break;					
							}
						}
						if (!sameAs) {
							CommonPopupManager.Instance.SimpleError ("error_thisIsStory");
							return null;
						}
					} else {
						CommonPopupManager.Instance.SimpleError ("error_thisIsStory");
						return null;
					}
				}
		    }
		}

	//!< 현재 백그라운드로 열린 모든 UI를 닫아줌.
		for(int i=0;i<ltRegistUI.Count;++i) 
		{
			// Every open panel other than the target whose layer is the same as or above the
			// target's gets closed, and non-Fix1 panels are pushed onto lastUIStack first.
			// Example: with World open, opening Shop (both Main1) stacks and closes World. CloseUI
			// gets true here so that this close does not pop the stack and reopen something while
			// the target is being opened.
			BaseTwinUIData pEachUiData = ltRegistUI[i];

			//!< 같은 값은 Skip.
			if (pEachUiData.Id == targetId)
			{
				continue;
			}

			if (!pEachUiData.IsOpen()) 
			{
				continue;
			}
              
			if (pEachUiData.layer >= pUIData.layer) 
			{
				if (pEachUiData.layer != eGUILayer.Fix1) 
				{
					lastUIStack.Push (pEachUiData);
				}

				CloseUI(pEachUiData.Id, true);
			}
		}

		// When the target is on Main1 or above, the open Main1 and Main2 panels are dimmed to
		// alpha 0.2, and CloseUI restores them to 1. GetOpenUI reads ltOpenUI, so a panel on those
		// layers that the loop above just closed is no longer found. The UIPanel is taken from the
		// script transform, which every registration in this class sets to the panel transform
		// itself.
		if(pUIData.layer >= eGUILayer.Main1)
		{
			Transform mainUI1 = GetOpenUI(eGUILayer.Main1);
			Transform mainUI2 = GetOpenUI(eGUILayer.Main2);
			if(mainUI1 != null)
				mainUI1.GetComponent<UIPanel>().alpha = 0.2f;
			if(mainUI2 != null)
				mainUI2.GetComponent<UIPanel>().alpha = 0.2f;
		}

		// The object tagged ui receives the shared TorchOff and UnuseUIOff messages below.
		GameObject uis = GameObject.FindWithTag("ui");//!<@ 2016.03.14 SendMessage Optimization

		//!< 데이터 셋팅
		if (ltOpenUI.Count == 0)
		{			
			// This block runs only when no panel is open once the conflicting ones have closed.
			// Replacing the only open panel therefore first tears the shared state down inside
			// CloseUI, then sets it up again here. Blur is enabled only for panels that allow it,
			// while CloseUI turns it off unconditionally on the last close.
			if (pUIData.bEnableBlur) 
			{
				Camera.main.GetComponent<BlurSimple>().enabled = true;
			}

			// A Fix1 panel opens without the close button, the money display, the torch change or
			// the camera mask change.
			if (pUIData.layer != eGUILayer.Fix1) 
			{
				UIRefreshManager.Instance.ShowCloseButton(true);
				UIRefreshManager.Instance.ShowMoneyUI(true);
				if (pUIData.bEnableBlur) {
					uis.SendMessage("TorchOff", true, SendMessageOptions.DontRequireReceiver);
					GameManager.Instance.ChangeCamMask();
				}
			}

			uis.SendMessage("UnuseUIOff", true, SendMessageOptions.DontRequireReceiver);
			bool bGuideOn = false;
			// subMenuIndex is recorded only here, on the first open. UIOn_CharSelect(2) registers
			// three sub menus and passes 2, so the guide button reflects bGuideOn[2]. An index at
			// or past the list length gives no guide.
			subMenuIndex = _subMenuIndex;
			if (pUIData.bGuideOn.Count > subMenuIndex)
			{
				if (pUIData.bGuideOn[subMenuIndex])
				{
					bGuideOn = true;
				}
			}
			UIRefreshManager.Instance.ShowGuideButton(true, bGuideOn);

			// 간단한 정보 상자 끔
			UIOff_SpeechSimple();
		}

		// Runs on every open, not only the first, matching the sound call CloseUI makes on each
		// successful close.
		if( GetSoundObj() != null ) 
			GetSoundObj().OpenUI();

		//!< 사이즈 조절
		UIPanel pPanel = pUIData.transUI.GetComponent<UIPanel>();
		// The scale comes from the uiSize preference: 0 keeps scale 1.0, and any other stored
		// value gives 1.15. Alpha is set to 0, and the same panel is passed to the tween call
		// below. A panel without a UIPanel keeps its scale and alpha, and the tween receives null.
		if (pPanel != null)
		{
			int iSize = UnityEngine.PlayerPrefs.GetInt("uiSize", 0);

			if(iSize == 0)
			{
				pPanel.transform.localScale = Vector3.one * 1.0f;
			}
			else
			{
				pPanel.transform.localScale = Vector3.one * 1.15f;
			}
            
			pPanel.alpha = 0.0f;
		}

		// A panel already marked open keeps its place in ltOpenUI. Opening it again does not move
		// it to the end, so CloseLastUI follows the order of first opening.
		if (!pUIData.bOpenUI)
		{
			pUIData.bOpenUI = true;
			if (!ltOpenUI.Exists((eGUISetID item) => { return item == pUIData.Id; }))
			{
				ltOpenUI.Add(pUIData.Id);
			}
		}
	
		// Activation comes before the on message because Unity does not deliver SendMessage to
		// inactive objects. The panel transform is passed as the message argument.
		pUIData.transUI.gameObject.SetActive(true);

		if(pUIData.transScript != null && !string.IsNullOrEmpty(pUIData.onFuncName))
			pUIData.transScript.SendMessage(pUIData.onFuncName, pUIData.transUI, SendMessageOptions.DontRequireReceiver);

		// Only the three listed types get a tween call. Any other uiType skips it.
		switch(pUIData.uiType)
		{
		case eTwinUI_Type.Scale:
			GameManager.Instance.ScaleTweenUI(pUIData.transUI, pPanel);
			break;
		case eTwinUI_Type.Rotation:
			GameManager.Instance.RotationTweenUI(pUIData.transUI, pPanel);
			break;
		case eTwinUI_Type.Active:
			GameManager.Instance.ActiveTweenUI(pUIData.transUI, pPanel);
			break;
		}

		//!< @ Speech Balloon
		UIOff_SpeechEvent();

		// These steps run on every open, whether or not other panels were already open: the event
		// speech balloon is hidden, the sub menu closes and item use mode returns to 0.
		UIRefreshManager.Instance.ShowSubMenu(false);
		UIRefreshManager.Instance.ItemUseMode(0);

		// Returns the script transform, not the panel. Several UIOn_ methods call GetComponent on
		// this result, so a record with no script transform returns null here as well.
		return pUIData.transScript;
	}

	/// <summary>
	/// Closes one open panel and returns true. Unknown or already closed IDs return false with no
	/// side effects. With the default _otherOpenUI of false, it may reopen the panel it displaced;
	/// StartUI passes true when it is the one doing the closing.
	/// </summary>
	public bool CloseUI(eGUISetID targetId, bool _otherOpenUI = false)
	{
		//!< 일단 값을 찾고 시작함.
		BaseTwinUIData pUIData = Find(targetId);
		
		if (pUIData == null)
		{
			return false;
		}

		if (!pUIData.IsOpen())
		{
			return false;
		}

		//!< 값만 바꾸고,
		pUIData.bOpenUI = false;
		// Removing the ID before any side effects lets the count check below see the state after
		// this close.
		ltOpenUI.Remove(targetId);
		
		// The off message goes out while the panel is still active, before it is hidden further
		// down.
		if(pUIData.transScript != null && !string.IsNullOrEmpty(pUIData.offFuncName))
			pUIData.transScript.SendMessage(pUIData.offFuncName, SendMessageOptions.DontRequireReceiver);

		GameObject uis = GameObject.FindWithTag("ui");//!<@ 2016.03.14 SendMessage Optimization
		//!< 위에 데이터를 다 닫으면
		if(ltOpenUI.Count <= 0)
		{
			// This is the teardown for the last open panel: item popups close, blur turns off,
			// bloom turns back on and the camera mask resets. The close button, money display and
			// torch steps depend on this closing panel's layer and blur flag, so when a Fix1 panel
			// closes last, the close button and money display stay as they were.
			ItemPopupManager.Instance.CloseAllPopup();

			Camera.main.GetComponent<BlurSimple>().enabled = false;

			if (pUIData.layer != eGUILayer.Fix1) 
			{
				UIRefreshManager.Instance.ShowCloseButton(false);
				UIRefreshManager.Instance.ShowMoneyUI(false);
				if (pUIData.bEnableBlur){
					uis.SendMessage("TorchOff", false, SendMessageOptions.DontRequireReceiver);
				}
			}

			uis.SendMessage("UnuseUIOff", false, SendMessageOptions.DontRequireReceiver);
			UIRefreshManager.Instance.ShowGuideButton(false, false);

			GameManager.Instance.SetMainCamBloom(true);
			GameManager.Instance.ResetCamMask();
		}

		// Runs once per successful close, matching the sound call StartUI makes on each open.
		if( GetSoundObj() != null ) 
        	GetSoundObj().CloseUI();
        
		//!< 비활성 시켜줌.
		if (pUIData.transUI != null)
		{
			pUIData.transUI.gameObject.SetActive(false);
		}

		//!< @ 2016.01.25 서로 속성이 다른 UI가 열려있더라도 이전 UI를 열려고 하는 버그 수정
		if (!_otherOpenUI)
		{
			// Only one entry is popped per close. It is reopened if its layer is the same as or
			// above the closed panel's; otherwise it is dropped. Example: Shop stacked World, so
			// closing Shop pops World, StartUI reopens it and ReOpenUI goes to its script.
			// Reopening passes through StartUI, so the story gate applies and other panels may be
			// stacked again.
			if (lastUIStack.Count > 0)
			{
				BaseTwinUIData uiData = lastUIStack.Pop();
				if (uiData != null)
				{
					if (uiData.layer >= pUIData.layer)
					{
						Transform tr = StartUI(uiData.Id);
						if (tr != null)
							tr.SendMessage("ReOpenUI", SendMessageOptions.DontRequireReceiver);
						uiData = null;
					}
				}
			}
		}

		// Alpha returns to 1 on the Main1 and Main2 panels open at this point, including one that
		// StartUI just reopened above.
		if(pUIData.layer >= eGUILayer.Main1)
		{
			Transform mainUI1 = GetOpenUI(eGUILayer.Main1);
			Transform mainUI2 = GetOpenUI(eGUILayer.Main2);
			if(mainUI1 != null)
				mainUI1.GetComponent<UIPanel>().alpha = 1.0f;
			if(mainUI2 != null)
				mainUI2.GetComponent<UIPanel>().alpha = 1.0f;
		}

		return true;
	}

	/// <summary>
	/// Drops the reopen history, so later closes reopen nothing that was displaced before this
	/// call.
	/// </summary>
	public void ResetLastUI()
	{
		lastUIStack.Clear ();
	}

	/// <summary>
	/// Closes each open panel on exactly one layer. Each close uses the default flag, so it may pop
	/// lastUIStack and reopen a panel through StartUI while this loop is still running.
	/// </summary>
	public void CloseLayerUI(eGUILayer eLayer)
	{
		for(int i=0;i<ltRegistUI.Count;++i)
		{
			BaseTwinUIData pEachUiData = ltRegistUI[i];

			//!< 맞지 않은 UI는 SKIP.
			if (pEachUiData.layer != eLayer)
			{
				continue;
			}

			//!< 열려있지 않은 UI는 SKIP (에러 메세지를 막기위해서)
			if (!pEachUiData.IsOpen())
			{
				continue;
			}

			CloseUI(pEachUiData.Id);
		}
	}

	public void CloseAllUI()
	{
	 	// The stack is cleared first so that none of the closes below reopens a displaced panel.
	 	// Unlike the loop in StartUI, this closes Fix1 panels too. Registrations stay, so every
	 	// panel can be opened again.
	 	lastUIStack.Clear ();
	//!< 현재 열려있는 모든 UI 를 닫아준다.

		for(int i=0;i<ltRegistUI.Count;++i) 
		{
			BaseTwinUIData pEachUiData = ltRegistUI[i];

			//!< 열려있지 않은 UI는 SKIP (에러 메세지를 막기위해서), 여기선 전체를 닫기 때문에 Fix도 닫아준다.
			if (!pEachUiData.IsOpen())
			{
				continue;
			}

			CloseUI(pEachUiData.Id);
		}
	}
  
	/// <summary>
	/// Scans ltOpenUI in opening order and returns the script transform of the first open panel on
	/// the layer. With two open panels on one layer, the earlier one wins. Returns null when there
	/// is none.
	/// </summary>
	public Transform GetOpenUI( eGUILayer _layer)
	{
		int limitValue = ltOpenUI.Count;

		for(int loop = 0; loop < limitValue; ++loop)
		{
			BaseTwinUIData pEachUiData = Find(ltOpenUI[loop]);
			
			if (pEachUiData == null)
			{
				continue;
			}

			if( pEachUiData.layer == _layer ) 
			{
				return pEachUiData.transScript;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the earliest opened panel that is still listed, not the most recent one. IDs that
	/// Find no longer resolves are skipped.
	/// </summary>
	public Transform GetAnyOpenUI()
	{
		int limitValue = ltOpenUI.Count;
		
		for(int loop = 0; loop < limitValue; ++loop)
		{
			BaseTwinUIData pEachUiData = Find(ltOpenUI[loop]);
			
			if (pEachUiData == null)
			{
				continue;
			}
			
			return pEachUiData.transScript;
		}
		
		return null;
	}

	/// <summary>
	/// Runs the same scan as GetOpenUI but returns the ID, with eGUISetID.None meaning no open
	/// panel is on that layer.
	/// </summary>
	public eGUISetID GetOpenUIID( eGUILayer _layer)
	{
		int limitValue = ltOpenUI.Count;
		
		for(int loop = 0; loop < limitValue; ++loop)
		{
			BaseTwinUIData pEachUiData = Find(ltOpenUI[loop]);
			
			if (pEachUiData == null)
			{
				continue;
			}
			
			if( pEachUiData.layer == _layer ) 
			{
				return pEachUiData.Id;
			}
		}
		
		return eGUISetID.None;
	}
	
	//!< 처음 값이 열려있는 UI 배열의 마지막 값임
	public bool CloseLastUI()
	{
		// Back-button handling in priority order: the common popup, the running helper, an item
		// popup, the skip confirmation set through SetShowOn, then the most recent panel.
		// Whichever stage handles the press ends the call with true. False means no panel was open
		// or a Fix1 panel stayed open.
		if (CommonPopupManager.Instance.IsClose())
		{
			return true;
		}
		else if (GameHelper.Instance.IsOpenHelper())
		{
			GameHelper.Instance.FinishCurrentHelper();
			return true;
		}

		//ItemPopup
		if (ItemPopupManager.Instance.CloseLastPopup ()) {
			return true;
		}

		// While showOnTrans is set, back never reaches the panels. It asks for confirmation and,
		// on yes, sends SkipUI to that transform. SetShowOn(null) restores normal handling.
		if (showOnTrans != null) {
			//!< '시스템 > 지침서'의 BackButton 과 동일하다.
			CommonPopupManager.Instance.StartPopup (CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_skip"), () => 
			{
				showOnTrans.SendMessage("SkipUI", SendMessageOptions.DontRequireReceiver);
			});
			return true;
		}

		if (ltOpenUI.Count <= 0)
		{
			return false;
		}

		// The last entry of ltOpenUI is the most recently opened panel still open: with an order
		// of [A, B], B closes first.
		int tmpSize = ltOpenUI.Count - 1;
		eGUISetID prevID = ltOpenUI[tmpSize];
		BaseTwinUIData pUIData = Find(prevID);
		if (pUIData.layer == eGUILayer.Fix1)
		{
			//!< 강제 인트로, 강제 메세지 창에서의 종료는 스스로 결정해야함.
			pUIData.transScript.SendMessage("CloseUI", SendMessageOptions.DontRequireReceiver);
			if (pUIData.IsOpen())
			{
				return false;
			}

			return true;
		}

		// Using CloseUI with the default flag lets a panel this one displaced come back.
		CloseUI(prevID);

		return true;
    }

	/// <summary>
	/// Target of the SkipUI message. A non-null value takes over the back button in CloseLastUI.
	/// </summary>
	private Transform showOnTrans;

	public void SetShowOn(Transform _trans)
	{
		showOnTrans = _trans;
	}

	/// <summary>
	/// Closes the panel if it is open, then drops its registration. The GameObject stays in place
	/// here, unlike eviction in RegistUI, which destroys it. Returns false for an unknown ID.
	/// </summary>
	public bool RemoveUI(eGUISetID targetId)
	{
		BaseTwinUIData pData = Find(targetId);
		if (pData == null)
		{
			return false;
		}

		if (pData.IsOpen())
		{
			CloseUI(pData.Id);
		}

		bool result = ltRegistUI.Remove(pData);

		return result;
	}

	/// <summary>
	/// Closes every open panel, then forgets all registrations. The panel GameObjects are not
	/// destroyed here.
	/// </summary>
	public void RemoveAll()
	{
		for(int i = 0; i < ltRegistUI.Count; ++i)
		{
			BaseTwinUIData pEachUiData = ltRegistUI[i];
		
			if (pEachUiData.IsOpen()) 
			{
				CloseUI(pEachUiData.Id);
			}
		}

		ltRegistUI.Clear();
		ltOpenUI.Clear();
	}

#endregion

#region tool
	//!< 해당 ID가 등록되어 있는가?
	public bool IsExist(eGUISetID id)
	{
		// Registration is decided by Find, so this uses the same linear search by Id.
		return Find(id) == null ? false : true;
	}

	//!< 닫기 버튼 제어에 쓰임, UI키고 닫을 떄 백버튼 분산을 맞춰줌.
	public BaseTwinUIData Find(eGUISetID id)
	{
        // A linear search that returns the first record with the Id, or null. RegistUI rejects
        // duplicate Ids, so at most one record can match.
        return ltRegistUI.Find((BaseTwinUIData item) => { return item.Id == id; });
	}

	public int GetOpenUICount()
	{
		return ltOpenUI.Count;
	}

	//!< UI코드에서 현재 등록이 되어있는 해당 ID의 UI Transform을 가져옴
	public Transform GetUIObj(eGUISetID id)
	{
        // Every UIOn_ method treats a non-null result as meaning the panel is already loaded and
        // registered, and skips loading it again.
        BaseTwinUIData pData = Find(id);
        
		if (pData == null)
		{
			return null;
		}

		return pData.transUI;
	}
  
	//!< UI코드에서 현재 등록이 되어있는 해당 ID의 UI Script를 가져옴
	public Transform GetScriptObj(eGUISetID id)
	{
        // Every UIOn_ method registers the panel itself as its script transform, so this normally
        // matches GetUIObj.
        BaseTwinUIData pData = Find(id);

		if (pData == null)
		{
			return null;
		}

		return pData.transScript;
	}

#endregion

#region DropUI

	/// <summary>
	/// Loaded once under the root UI and reused for every simple speech balloon. StartUI hides it
	/// on the first open.
	/// </summary>
	private Transform set_speechSimple;
	public void UIOn_SpeechSimple(Transform _target, string _sprName, string _speech, string _name, System.Action _disableAction)
	{
		// The prefab is loaded on the first call only; later calls just show new content on the
		// cached object.
		if (set_speechSimple == null)
		{
			GameObject rootObject = UIRefreshManager.Instance.GetRootUI().gameObject;
			set_speechSimple = UIRefreshManager.Instance.ResourcesLoadGUI(rootObject, "UI/set_speech_simple");
		}

		set_speechSimple.GetComponent<UI_SpeechSimple>().ShowSpeechOn(_target, _sprName, _speech, _name, _disableAction);
	}

	/// <summary>
	/// Loaded lazily from its own prefab, like the simple balloon, and hidden by every StartUI.
	/// </summary>
	private Transform set_speechEvent;
	public void UIOn_SpeechEvent(Transform _target, string _sprName, string _speech, string _name, System.Action _disableAction)
	{
		// Event balloons are suppressed entirely while any managed panel is open. The sprite and
		// name are passed as empty strings.
		if(GetOpenUICount() > 0)
			return;

		if (set_speechEvent == null)
		{
			GameObject rootObject = UIRefreshManager.Instance.GetRootUI().gameObject;
			set_speechEvent = UIRefreshManager.Instance.ResourcesLoadGUI(rootObject, "UI/set_speech_event");
		}

		set_speechEvent.GetComponent<UI_SpeechSimple>().ShowSpeechOn(_target, string.Empty, _speech, string.Empty, _disableAction);
	}

	public void UIOff_SpeechEvent()
	{
		// Does nothing if the event balloon was never loaded.
		if(set_speechEvent != null)
		{
			set_speechEvent.GetComponent<UI_SpeechSimple>().ShowSpeechOff();
		}
	}

	public void UIOff_SpeechSimple()
	{
		// Does nothing if the simple balloon was never loaded.
		if(set_speechSimple != null)
		{
			set_speechSimple.GetComponent<UI_SpeechSimple>().ShowSpeechOff();
		}
	}

	public void UIOn_SkillUpgrade(long _playerID, int _skillIndex)
	{
		UI_SkillUpgrade upgradeSkill = null;
		if (GetUIObj(eGUISetID.Popup_SkillUpgrade) == null)
		{
			Transform skillUpgrade = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_skillUpgrade"); //@ 2016.03.14 수정

			RegistUI(eGUISetID.Popup_SkillUpgrade, eTwinUI_Type.Scale, eGUILayer.Main1, skillUpgrade, skillUpgrade, "OnStartUI", "OnCloseUI");
		}

		// upgradeSkill is always null at this check, so the script is fetched on every call.
		// SetSkillIndex runs after StartUI, so OnStartUI reaches the panel before the skill index
		// does.
		if(upgradeSkill == null)
		{
			upgradeSkill = GetScriptObj(eGUISetID.Popup_SkillUpgrade).GetComponent<UI_SkillUpgrade>();
		}

		StartUI(eGUISetID.Popup_SkillUpgrade);

		upgradeSkill.SetSkillIndex(_playerID, _skillIndex);
	}

	public void UIOn_SkillLearn(long _playerID, int _skillIndex)
	{
		if (GetUIObj(eGUISetID.Popup_SkillLearn) == null)
		{
			Transform skillUpgrade = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_skillLearn"); //@ 2016.03.14 수정
            RegistUI(eGUISetID.Popup_SkillLearn, eTwinUI_Type.Scale, eGUILayer.Main1, skillUpgrade, skillUpgrade, "OnStartUI", "OnCloseUI");
		}

		// The component is fetched before opening, and the skill data is handed over after StartUI
		// has sent OnStartUI.
		UI_SkillLearn learnSkill = GetScriptObj(eGUISetID.Popup_SkillLearn).GetComponent<UI_SkillLearn>();

		StartUI(eGUISetID.Popup_SkillLearn);

		learnSkill.SetSkillIndex(_playerID, _skillIndex);
	}

	public void UIOn_SoulUpgrade(VPlayerUnit _player)
	{
		if (GetUIObj(eGUISetID.Popup_SoulUpgrade) == null)
		{
			Transform character = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_soulUpgrade");

			RegistUI(eGUISetID.Popup_SoulUpgrade, eTwinUI_Type.Scale, eGUILayer.Main1, character, character, "OnStartUI", "OnCloseUI");
		}

		// The player is set only after StartUI has sent OnStartUI.
		StartUI(eGUISetID.Popup_SoulUpgrade);

		GetScriptObj(eGUISetID.Popup_SoulUpgrade).GetComponent<UI_SoulUpgrade>().SetPlayer(_player);
	}

	public void UIOn_SoulAwaken(VPlayerUnit _player)
	{
		if (GetUIObj(eGUISetID.Popup_SoulAwaken) == null)
		{
			Transform character = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_soulAwaken");
			
			RegistUI(eGUISetID.Popup_SoulAwaken, eTwinUI_Type.Scale, eGUILayer.Main1, character, character, "OnStartUI", "OnCloseUI");
		}
		
		// As with the soul upgrade panel, the player arrives after OnStartUI.
		StartUI(eGUISetID.Popup_SoulAwaken);
		
		GetScriptObj(eGUISetID.Popup_SoulAwaken).GetComponent<UI_SoulAwaken>().SetPlayer(_player);
	}

	public void UIOn_Bag()
	{
		Debug.LogWarning("UI On Bag ====");
		if (GetUIObj(eGUISetID.PartyBag) == null)
		{
			Transform partyBag = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_partyBag");

			RegistUI(eGUISetID.PartyBag, eTwinUI_Type.Scale, eGUILayer.Main1, partyBag, partyBag, "OnStartUI", "OnCloseUI");
		}

		// The bag mode is set before StartUI, so the panel already holds it when OnStartUI
		// arrives.
		GetScriptObj(eGUISetID.PartyBag).GetComponent<UI_PartyBag>().SetModeIndex(InvenMode.Bag);

		StartUI(eGUISetID.PartyBag);
	}

    public void UIRefresh_Bag()//! For Real Update
    {
        // Sends RefreshMembers whenever the bag is registered, whether open or closed. Nothing
        // happens if the bag was never loaded or has been evicted.
        Transform trOpenedBag = UI_Control.Instance.GetUIObj(eGUISetID.PartyBag);
        if (trOpenedBag != null)
        {
            trOpenedBag.SendMessage("RefreshMembers", SendMessageOptions.DontRequireReceiver);
        }
    }

	public void UIOn_OutBox()
	{
		// Shares the PartyBag registration with UIOn_Bag. The tween type stays whatever the first
		// of the two registered, Scale from UIOn_Bag or Active from here, because later calls skip
		// RegistUI.
		if (GetUIObj(eGUISetID.PartyBag) == null)
		{
			Transform partyBag = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_partyBag");

			RegistUI(eGUISetID.PartyBag, eTwinUI_Type.Active, eGUILayer.Main1, partyBag, partyBag, "OnStartUI", "OnCloseUI");
		}
		
		GetScriptObj(eGUISetID.PartyBag).GetComponent<UI_PartyBag>().SetModeIndex(InvenMode.OutBox); //!< OutMode 를 넘긴다.
		
		StartUI(eGUISetID.PartyBag);
	}

	public void UIOn_MemberInfo(long _uniqID)
	{
		UI_MemberInfo _memberInfoScript = null;
		
		// Both branches fetch the same script. The character index is set after StartUI.
		if (GetUIObj(eGUISetID.MemberInfo) == null)
		{
			Transform memberInfo = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_memberInfo");
			
			RegistUI(eGUISetID.MemberInfo, eTwinUI_Type.Scale, eGUILayer.Main1, memberInfo, memberInfo, "OnStartUI", "OnCloseUI");
			_memberInfoScript = GetScriptObj(eGUISetID.MemberInfo).GetComponent<UI_MemberInfo>();
		}
		else
		{
			_memberInfoScript = GetScriptObj(eGUISetID.MemberInfo).GetComponent<UI_MemberInfo>();
		}

		StartUI(eGUISetID.MemberInfo);

		_memberInfoScript.SetChaIndex(_uniqID);
	}
	
	public void UIOn_MemberInfo(VPlayerUnit _pUnit)
	{
		UI_MemberInfo _memberInfoScript = null;
		
		// Same flow as the ID overload, but the unit is handed over directly.
		if (GetUIObj(eGUISetID.MemberInfo) == null)
		{
			Transform memberInfo = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_memberInfo");
			
			RegistUI(eGUISetID.MemberInfo, eTwinUI_Type.Scale, eGUILayer.Main1, memberInfo, memberInfo, "OnStartUI", "OnCloseUI");
			_memberInfoScript = GetScriptObj(eGUISetID.MemberInfo).GetComponent<UI_MemberInfo>();
		}
		else
		{
			_memberInfoScript = GetScriptObj(eGUISetID.MemberInfo).GetComponent<UI_MemberInfo>();
		}
		
		StartUI(eGUISetID.MemberInfo);
		
		_memberInfoScript.SetChaIndex(_pUnit);
	}

	public void UIOn_Party()
	{
		if (GetUIObj(eGUISetID.PartySetting) == null)
		{
			Transform partySetting = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_partySetting");

			RegistUI(eGUISetID.PartySetting, eTwinUI_Type.Scale, eGUILayer.Main1, partySetting, partySetting, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.PartySetting);
    }

	public void UIOn_Shop()
    {
        Debug.Log("uion shop");
        // Opens the shop without choosing a tab.
        if (GetUIObj(eGUISetID.Shop) == null)
        {
            Transform shop = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_shop");

            RegistUI(eGUISetID.Shop, eTwinUI_Type.Scale, eGUILayer.Main1, shop, shop, "OnStartUI", "OnCloseUI");
        }

        StartUI(eGUISetID.Shop);
    }

	public void UIOn_Shop(int tabIndex)
    {
        Debug.Log("uion shop");
        UI_Shop shopScript;
        // The tab is applied after StartUI, so after the panel's OnStartUI message.
        if (GetUIObj(eGUISetID.Shop) == null)
        {
            Transform shop = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_shop");

            RegistUI(eGUISetID.Shop, eTwinUI_Type.Scale, eGUILayer.Main1, shop, shop, "OnStartUI", "OnCloseUI");
            shopScript = GetScriptObj(eGUISetID.Shop).GetComponent<UI_Shop>();
        }
        else
        {
            shopScript = GetScriptObj(eGUISetID.Shop).GetComponent<UI_Shop>();
        }

        StartUI(eGUISetID.Shop);
        shopScript.SetTabIndex_Direct(tabIndex);
    }

	public void UIOn_Speech(List<T_Story_Trigger_Table> _story, System.Action _doneAct, System.Action<string, string> _speechDone)
	{
		// Speech is registered on Fix1 with bloom off. It is never pushed onto lastUIStack, and
		// back presses ask it to close itself. Speech always passes the story gate, so a null
		// result comes from a missing registration.
		if (GetUIObj(eGUISetID.Speech) == null)
		{
			Transform speech = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_speech");

			RegistUI(eGUISetID.Speech, eTwinUI_Type.Scale, eGUILayer.Fix1, speech, speech, "OnStartUI", "OnCloseUI", true, false);
		}

        Transform tr = StartUI(eGUISetID.Speech);
		if (tr == null)
		{
            Debug.LogError("not found speech ui");
			return;
		}
		tr.GetComponent<UI_Speech>().StartStory(_story, _doneAct, _speechDone);
	}
	public UI_Create UIOn_CreatNick(bool _fake)
	{
		// Registered with no on function name, so StartUI sends no open message. CreatNick passes
		// the story gate, and the fake flag is set right after opening.
		if (GetUIObj(eGUISetID.CreatNick) == null)
		{
			Transform creatNick = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_createNick");

			RegistUI(eGUISetID.CreatNick, eTwinUI_Type.Scale, eGUILayer.Fix1, creatNick, creatNick, string.Empty, "OnCloseUI");
		}
		
		Transform create = StartUI(eGUISetID.CreatNick);
		
		UI_Create creatScr = create.GetComponent<UI_Create>();
		creatScr.SetFake(_fake);
		
		return creatScr;

	}
	public void UIOn_Speech(UnityEngine.Texture _tex, string _txt, string _name, float _numEf)
	{
		// This registration leaves bloom enabled, unlike the story overload. Whichever overload
		// registers Speech first decides that flag.
		if (GetUIObj(eGUISetID.Speech) == null)
		{
			Transform speech = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_speech");

			RegistUI(eGUISetID.Speech, eTwinUI_Type.Scale, eGUILayer.Fix1, speech, speech, "OnStartUI", "OnCloseUI");
		}

		Transform tr = StartUI(eGUISetID.Speech);
		tr.GetComponent<UI_Speech>().SetDialogue(_tex, _txt, _name, 22, UI_Speech.TextScreenEffect.NONE, true, _numEf);
	}

	public void UIOn_World()
	{
		// World is the same Main1 layer as Shop, so opening either one stacks the other.
		if (GetUIObj(eGUISetID.World) == null)
		{
			Transform map = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_world");

			RegistUI(eGUISetID.World, eTwinUI_Type.Scale, eGUILayer.Main1, map, map, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.World);
	}

	public void UIOn_Market_Item()
	{
		if (GetUIObj(eGUISetID.Market_Item) == null)
		{
			// Market panels register with blur off. Opening one onto an empty screen leaves the
			// camera unblurred and skips the torch change and the camera mask change.
			Transform town_item = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_item");

			RegistUI(eGUISetID.Market_Item, eTwinUI_Type.Scale, eGUILayer.Main1, town_item, town_item, "OnStartUI", "OnCloseUI", false);
		}
		
		StartUI(eGUISetID.Market_Item);
	}

	public void UIOn_Market_Inn()
	{
		if (GetUIObj(eGUISetID.Market_Inn) == null)
		{
			Transform town_inn = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_inn");

			RegistUI(eGUISetID.Market_Inn, eTwinUI_Type.Scale, eGUILayer.Main1, town_inn, town_inn, "OnStartUI", "OnCloseUI", false);
		}

		StartUI(eGUISetID.Market_Inn);
	}

	public void UIOn_Market_Forge()
	{
		if (GetUIObj(eGUISetID.Market_Forge) == null)
		{
			Transform town_forge = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_forge");

			RegistUI(eGUISetID.Market_Forge, eTwinUI_Type.Scale, eGUILayer.Main1, town_forge, town_forge, "OnStartUI", "OnCloseUI", false);
		}

		StartUI(eGUISetID.Market_Forge);
	}

	public void UIOn_Market_Character()
	{
		if (GetUIObj(eGUISetID.Market_Character) == null)
		{
			Transform town_character = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_character");

			RegistUI(eGUISetID.Market_Character, eTwinUI_Type.Scale, eGUILayer.Main1, town_character, town_character, "OnStartUI", "OnCloseUI", false);
		}
		
		StartUI(eGUISetID.Market_Character);
	}
	
	public void UIOn_Market_Wanderer()
	{
		if (GetUIObj(eGUISetID.Market_Wanderer) == null)
		{
			Transform town_wanderer = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_wanderer");

			RegistUI(eGUISetID.Market_Wanderer, eTwinUI_Type.Scale, eGUILayer.Main1, town_wanderer, town_wanderer, "OnStartUI", "OnCloseUI", false);
		}
		
		StartUI(eGUISetID.Market_Wanderer);
	}
	
	public void UIOn_Market_Teleport()
	{
		if (GetUIObj(eGUISetID.Market_Teleport) == null)
		{
			Transform town_teleport = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_market_teleport");

			RegistUI(eGUISetID.Market_Teleport, eTwinUI_Type.Scale, eGUILayer.Main1, town_teleport, town_teleport, "OnStartUI", "OnCloseUI", false);
		}
		
		StartUI(eGUISetID.Market_Teleport);
	}

	public void UIOn_PartySkill()
	{
		if (GetUIObj(eGUISetID.PartySkill) == null)
		{
			Transform partyskill = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_partySkill");

			RegistUI(eGUISetID.PartySkill, eTwinUI_Type.Scale, eGUILayer.Main1, partyskill, partyskill, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.PartySkill);
	}

	public void UIOn_Quest()
	{
		if (GetUIObj(eGUISetID.Quest) == null)
		{
			Transform quest = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_quest");

			RegistUI(eGUISetID.Quest, eTwinUI_Type.Scale, eGUILayer.Main1, quest, quest, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.Quest);
	}

	public void UIOn_Option()
	{
		if (GetUIObj(eGUISetID.Option) == null)
		{
			Transform set = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_option");

			RegistUI(eGUISetID.Option, eTwinUI_Type.Scale, eGUILayer.Main1, set, set, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.Option);
	}

	public void UIOn_TotalMap()
	{
		// Does nothing outside story game mode.
		if (VUserManager.Instance.GameMode != (int)eGameMode.STORY)
			return;
		
		if (GetUIObj(eGUISetID.TotalMap) == null)
		{
			Transform setting = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_totalMap");

			RegistUI(eGUISetID.TotalMap, eTwinUI_Type.Scale, eGUILayer.Main1, setting, setting, "OnStartUI", "OnCloseUI");
		}
		
		StartUI(eGUISetID.TotalMap);
	}

	public void UIOn_Element(long _playerUnitID, int _chaAssetID)
	{
		if (GetUIObj(eGUISetID.Element) == null)
		{
			Transform element = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_element");

			RegistUI(eGUISetID.Element, eTwinUI_Type.Scale, eGUILayer.Main1, element, element, "OnStartUI", "OnCloseUI");
		}

		// The character data is set before StartUI sends OnStartUI.
		GetScriptObj(eGUISetID.Element).GetComponent<UI_Element>().SetChaAssetID(_playerUnitID, _chaAssetID);

		StartUI(eGUISetID.Element);
	}

	public void UIOn_Cheat()
	{
		// Cheat is one of the IDs the story gate always lets through.
		if (GetUIObj(eGUISetID.Cheat) == null)
		{
			Transform anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_cheat");

			RegistUI(eGUISetID.Cheat, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.Cheat);
	}

	public void UIOn_Guide()
	{
		if (GetUIObj(eGUISetID.Guide) == null)
		{
			// Registered on Sub1, so opening it closes only open panels whose layer sorts at or
			// after Sub1.
			Transform anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_guide");

			RegistUI(eGUISetID.Guide, eTwinUI_Type.Scale, eGUILayer.Sub1, anw, anw, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.Guide);
	}



	public void UIOn_Quit() 
	{
		if (GetUIObj(eGUISetID.Quit) == null)
		{
			Transform quit = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_quit");

			// Registered on Sub2 with bloom off. Quit passes the story gate.
			RegistUI(eGUISetID.Quit, eTwinUI_Type.Scale, eGUILayer.Sub2, quit, quit, "OnStartUI", "OnCloseUI", true, false);
		}

		StartUI(eGUISetID.Quit);
	}

	public void SendMessageUI(string _name)
	{
		// Delivers only to the earliest opened Main1 panel. Nothing happens when no Main1 panel is
		// open.
		Transform uiTr = GetOpenUI( eGUILayer.Main1 );
		if( uiTr != null ) 
		{
			uiTr.SendMessage( _name, SendMessageOptions.DontRequireReceiver );
		}
	}

	public void UIOn_Breed() {
		// Opens the character select list in mode 2.
		UIOn_CharSelect (2);
	}

    public void UIOn_CharSelect(int _uiMode = 0)
    {
        Debug.Log("uion char select");
        Transform charSelect = GetUIObj(eGUISetID.CharacterSelect);

        if (charSelect == null)
        {
			charSelect = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_chaSelectList");

            // Registered with three sub menus. The same mode value is set on the list and passed
            // to StartUI as the sub menu index, so the guide flag chosen matches the mode.
            RegistUI(eGUISetID.CharacterSelect, eTwinUI_Type.Scale, eGUILayer.Main1, charSelect, charSelect, "OnStartUI", "OnCloseUI", true, true, 3);
        }

		charSelect.GetComponent<UI_CharSelectList> ().SetUIMode (_uiMode);

        StartUI(eGUISetID.CharacterSelect, _uiMode);
    }

	public void UIOn_JobChange(long _uniqID)
	{
		Debug.Log("uion Job Change");
		Transform jobChange = GetUIObj(eGUISetID.JobChange);

		if (jobChange == null)
		{
			jobChange = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_JobChange");
			
			RegistUI(eGUISetID.JobChange, eTwinUI_Type.Scale, eGUILayer.Main1, jobChange, jobChange, "OnStartUI", "OnCloseUI");
		}

		// The character is set before opening, so it is in place when OnStartUI arrives.
		jobChange.GetComponent<UI_JobChange> ().SetChaInfo (_uniqID);
		
		StartUI(eGUISetID.JobChange);
	}

	public void UIOn_CoffinRecover(long _uniqID)
	{
		Debug.Log("uion coffin popup");
		Transform coffinPopup = GetUIObj(eGUISetID.Popup_Coffin);

		if (coffinPopup == null)
		{
			coffinPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_COFFIN");
			
			RegistUI(eGUISetID.Popup_Coffin, eTwinUI_Type.Scale, eGUILayer.Main1, coffinPopup, coffinPopup, "OnStartUI", "OnCloseUI");
		}
		
		// The recover target is set before StartUI.
		coffinPopup.GetComponent<UI_CoffinRecover> ().SetRecoverUID (_uniqID);
		
		StartUI(eGUISetID.Popup_Coffin);
	}

	public void UIOn_MailBoxNormal()
	{
		// Opens the mailbox on tab type 0.
		UIOn_MailBox (0);
	}

	public void UIOn_MailBox(int _type = 0)
	{
		Debug.Log("uion mailbox popup");
		Transform mailPopup = GetUIObj(eGUISetID.MailBox);
		
		if (mailPopup == null)
		{
			mailPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_mailBox");
			
			RegistUI(eGUISetID.MailBox, eTwinUI_Type.Scale, eGUILayer.Main1, mailPopup, mailPopup, "OnStartUI", "OnCloseUI");
		}
		
		StartUI(eGUISetID.MailBox);
		// The tab is chosen after StartUI, so it follows OnStartUI.
		mailPopup.GetComponent<UI_MailBox> ().SetTabIndex_Send (_type);
	}

	// 채팅창
	public void UIOn_Chatting()
	{
		Debug.Log("uion chatting popup");

		// Chat needs loaded character data and a main level of at least LEVEL_OPENCHAT, which is 3
		// when the config lacks it. At level 2 with the default, the warning shows the required
		// level 3 and nothing opens.
		if (!VAccountManager.Instance.IsLoadCharacter ())
			return;
		
		int needLv = VGConfig.Instance.GetInt("LEVEL_OPENCHAT", 3);
		if (VPlayerManager.Instance.GetMainLevel () < needLv) 
		{
			string data = string.Format(Localization.Get("warnig_NotEnoughLv"), needLv);
            
            CommonPopupManager.Instance.SimpleError_Direct (data);
			return;
		}
		
		Transform chatPopup = GetUIObj(eGUISetID.Chatting);		
		if (chatPopup == null)
		{
			chatPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_chatting");			
			// Registered with blur and bloom both off.
			RegistUI(eGUISetID.Chatting, eTwinUI_Type.Scale, eGUILayer.Main1, chatPopup, chatPopup, "OnStartUI", "OnCloseUI", false, false);
		}
		
		StartUI(eGUISetID.Chatting);
	}

	public void UIOn_Dungeon()
	{
		Debug.Log("UIOn_dungeon menu");
		if (GetUIObj(eGUISetID.Dungeon)== null) {
			Transform dungeonMenu = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_goldDungeon");

			RegistUI( eGUISetID.Dungeon,eTwinUI_Type.Scale, eGUILayer.Main1, dungeonMenu, dungeonMenu, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.Dungeon);
	}

	public void UIOn_PvP()
	{
		Debug.Log("UIOn_PvP menu");
		if (GetUIObj(eGUISetID.PvP)== null) {
			Transform pvpMenu = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP");

			RegistUI( eGUISetID.PvP, eTwinUI_Type.Scale, eGUILayer.Main1, pvpMenu, pvpMenu, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.PvP);
	}

	public void UIOn_PvPResult(bool win, int beforeRp, int afterRp)
	{
		Debug.Log("UIOn_PvP Result Popup");
		Transform pvpResult = GetUIObj(eGUISetID.Popup_PvPResult);
		if (pvpResult == null)
		{
			pvpResult = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_PVP_RESULT");
			
			RegistUI(eGUISetID.Popup_PvPResult, eTwinUI_Type.Scale, eGUILayer.Fix1, pvpResult, pvpResult, "OnStartUI", "OnCloseUI");
		}
		// Setup runs before StartUI. This Fix1 result popup is then opened.
		pvpResult.GetComponent<popup_pvpResult>().Setup(win, beforeRp, afterRp);
		StartUI(eGUISetID.Popup_PvPResult);
	}

	public void UIOn_PvPStatics()
	{
		Debug.Log("UIOn_PvP statics popup");
		if (GetUIObj(eGUISetID.PvPStatics)== null) {
			Transform pvpStatics = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP_statistics");

			// This overload leaves isWin at whatever an earlier call set.
			RegistUI( eGUISetID.PvPStatics, eTwinUI_Type.Scale, eGUILayer.Fix1, pvpStatics, pvpStatics, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.PvPStatics);
	}

	// win : 1, defeat : -1, no battle : 0
	public void UIOn_PvPStatics(bool win)
	{
		Debug.Log("UIOn_PvP statics popup");
		Transform tr = GetUIObj (eGUISetID.PvPStatics);
		if (tr== null) {
			tr = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP_statistics");

			RegistUI( eGUISetID.PvPStatics, eTwinUI_Type.Scale, eGUILayer.Fix1, tr, tr, "OnStartUI", "OnCloseUI" );
		}
		// Writes 1 for a win and -1 otherwise before StartUI sends OnStartUI.
		tr.GetComponent<UI_PvPStatic>().isWin = win ? 1 : -1;
		StartUI(eGUISetID.PvPStatics);
	}

	public void UIOn_SoulSearch()
	{
		Debug.Log("UIOn_SoulSearch");
		if (GetUIObj(eGUISetID.SoulSearch)== null) {
			Transform soulSearch = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_soulSearch");

			RegistUI( eGUISetID.SoulSearch, eTwinUI_Type.Scale, eGUILayer.Main1, soulSearch, soulSearch, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.SoulSearch);
	}
	public void UIOn_CubeReward()
	{
		Debug.Log("UIOn_CubeReward");

		if (GetUIObj(eGUISetID.CubeReward)== null) {
			Transform cubeReward = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_cubeReward");

			RegistUI( eGUISetID.CubeReward, eTwinUI_Type.Scale, eGUILayer.Main1, cubeReward, cubeReward, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.CubeReward);
	}

	public void UIOn_Torch()
	{
		Debug.Log("UIOn_Torch");
		if (GetUIObj(eGUISetID.Torch)== null) {
			Transform torchUI = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_Torch");

			RegistUI( eGUISetID.Torch, eTwinUI_Type.Scale, eGUILayer.Main1, torchUI, torchUI, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.Torch);
	}
	//!< 어둠 상자
	public void UIOn_DarkBox()
	{
		Debug.Log("UIOn_DarkBox");
		if (GetUIObj(eGUISetID.DarkBox)== null) {
			Transform darkBox = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_darkBox");

			RegistUI( eGUISetID.DarkBox, eTwinUI_Type.Scale, eGUILayer.Main1, darkBox, darkBox, "OnStartUI", "OnCloseUI" );
		}
		StartUI(eGUISetID.DarkBox);
	}

	// 캐릭터 획득
    //!< 2016.01.21 UI 종류, 등장 하는 값, 선정된 값 
	public void UIOn_GetCharacter(int _uiMode = 0, int _etcValue = 0, VPlayerUnit _player = null)
	{
		// A Fix1 popup that passes the story gate. The mode, extra value and player are set after
		// opening.
		Debug.Log("UIOn_GetCharacter");
		Transform getCharacter = GetUIObj(eGUISetID.Popup_GetCharacter);
		if (getCharacter == null) {
			getCharacter = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_getCharacter");

			RegistUI(eGUISetID.Popup_GetCharacter, eTwinUI_Type.Scale, eGUILayer.Fix1, getCharacter, getCharacter, "OnStartUI", "OnCloseUI");
		}
		StartUI(eGUISetID.Popup_GetCharacter);
		UI_GetCharacter _data = getCharacter.GetComponent<UI_GetCharacter>();
		_data.SetPlayer (_uiMode, _etcValue, _player);
	}

	public void UIOn_PartySkillUpgrade(int _researchIndex)
	{
		Debug.Log("UIOn_Party Upgrade");
		Transform upgrade = GetUIObj(eGUISetID.PartySkillUpgrade);
		if (upgrade == null) {
			upgrade = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_partySkillUpgrade");

			RegistUI(eGUISetID.PartySkillUpgrade, eTwinUI_Type.Scale, eGUILayer.Main1, upgrade, upgrade, "OnStartUI", "OnCloseUI");
		}
		UI_PartySkillUpgrade _data = upgrade.GetComponent<UI_PartySkillUpgrade>();
		_data.SetSkillInfo(_researchIndex);
		StartUI(eGUISetID.PartySkillUpgrade);
	}

	public void UIOn_ExplorerResult(int exitType, int beforeGold, System.Action _afterAction, int _addCubeCount = 0)
	{
        Debug.Log("UIOn_ExplorerResult");
		Transform resultPopup = GetUIObj(eGUISetID.Popup_ExplorerResult);
        if (resultPopup == null)
        {
			resultPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_ExplorerResult");

			RegistUI(eGUISetID.Popup_ExplorerResult, eTwinUI_Type.Scale, eGUILayer.Fix1, resultPopup, resultPopup, "OnStartUI", "OnCloseUI");
        }
        UI_ExplorerResult _data = resultPopup.GetComponent<UI_ExplorerResult>();
        // The result data is handed over before StartUI, so the clear popup content is ready when
        // the panel opens. This ID also passes the story gate.
        _data.ShowStageClearPopup(exitType, beforeGold, _afterAction, _addCubeCount);
        

        StartUI(eGUISetID.Popup_ExplorerResult);
    }

	public void UIOn_EventBoard()
	{
		Debug.Log("UIOn_EventBoard");
		Transform eboard = GetUIObj(eGUISetID.EventBoard);
		if (eboard == null) {
			eboard = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_dailyCheck");

			RegistUI(eGUISetID.EventBoard, eTwinUI_Type.Scale, eGUILayer.Main1, eboard, eboard, "OnStartUI", "OnCloseUI");
		}
		StartUI(eGUISetID.EventBoard);
	}

	public void UIOn_BreedResult(List<VPacketResult_Bite> _biteInfoList, VPacketPlayerExp _expResult)
	{
		Debug.Log("UIOn_BreedResult");
		if (GetUIObj(eGUISetID.BreedResult) == null)
		{
			Transform set = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_breedResult");

			RegistUI(eGUISetID.BreedResult, eTwinUI_Type.Scale, eGUILayer.Fix1, set, set, "OnStartUI", "OnCloseUI");
		}
        
		// The result is passed only when StartUI returned a transform, so an open blocked by the
		// gate drops the data.
		Transform tr = StartUI(eGUISetID.BreedResult);
		if (tr != null)
			tr.GetComponent<UI_BreedResult>().BreedOn(_biteInfoList, _expResult);
	}

	public void UIOn_GiveUp()
	{
		Debug.Log("UIOn_GiveUp");
		// Uses the same EventBoard registration and prefab as UIOn_EventBoard.
		Transform eboard_give_up = GetUIObj(eGUISetID.EventBoard);
		if (eboard_give_up == null) {
			eboard_give_up = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_dailyCheck");

			RegistUI(eGUISetID.EventBoard, eTwinUI_Type.Scale, eGUILayer.Main1, eboard_give_up, eboard_give_up, "OnStartUI", "OnCloseUI");
		}
		UI_EventCheckBoard _data = eboard_give_up.GetComponent<UI_EventCheckBoard>();
		StartUI(eGUISetID.EventBoard);
	}

	// 신규 유저 가이드 팝업!!
	public void UIOn_newbieGuide(System.Action _goWorld)
	{
		Debug.Log("UIOn_newbieGuide");
		Transform anw = GetUIObj(eGUISetID.Popup_newbieGuide);
		if (anw == null)
		{
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_newbieGuide");

			RegistUI(eGUISetID.Popup_newbieGuide, eTwinUI_Type.Scale, eGUILayer.Sub1, anw, anw, "OnStartUI", "OnCloseUI");
		}

		// A missing POPUP_newbieGuide component is logged, but the panel still opens.
		POPUP_newbieGuide newbie = anw.GetComponent<POPUP_newbieGuide>();
		if (newbie != null) {
			newbie.Setup(_goWorld);
		} else {
			Debug.LogError("not found newbieGuide transform");
		}

		StartUI(eGUISetID.Popup_newbieGuide);
	}

	public void UIOn_LanguageSetup()
	{
		Debug.Log("UIOn_LanguageSetup");
		// LanguageSetup passes the story gate.
		Transform anw = GetUIObj(eGUISetID.LanguageSetup);
		if (anw == null)
		{
            anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_languageSetting");

            RegistUI(eGUISetID.LanguageSetup, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
		}

		StartUI(eGUISetID.LanguageSetup);
	}

	public void UIOn_DismissResult(List<VPacketResult_Dismiss>  _result)
	{
		Debug.Log("UIOn_DismissResult");
		Transform anw = GetUIObj(eGUISetID.DismissResult);
		if (anw == null)
		{
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_dismissResult");

			RegistUI(eGUISetID.DismissResult, eTwinUI_Type.Scale, eGUILayer.Fix1, anw, anw, "OnStartUI", "OnCloseUI");
		}

        // As with breed results, the data is delivered only when StartUI returned a transform.
        Transform tr = StartUI(eGUISetID.DismissResult);
        if (tr != null)
            tr.GetComponent<UI_DismissResult>().ShowDismissResult(_result);
	}

	public void UIOn_Friendship(long _uID)
	{
		Debug.Log("UIOn_Friendship");
		Transform _ui = GetUIObj(eGUISetID.Friendship);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_friendship");

			RegistUI(eGUISetID.Friendship, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
        // Both friendship overloads share one registration, and the character is set before
        // opening.
        UI_Friendship _data = _ui.GetComponent<UI_Friendship>();
        _data.SetCharacter(_uID);
        StartUI(eGUISetID.Friendship);
	}

	public void UIOn_FriendshipByAssetID(int _assetID)
	{
		Debug.Log("UIOn_Friendship");
		Transform _ui = GetUIObj(eGUISetID.Friendship);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_friendship");

			RegistUI(eGUISetID.Friendship, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
        // Same as the unit ID overload, but selects the character by asset ID.
        UI_Friendship _data = _ui.GetComponent<UI_Friendship>();
        _data.SetCharacterAsset(_assetID);
        StartUI(eGUISetID.Friendship);
    }

	public void UIOn_Assess(int _aID)
	{
        Debug.Log("UIOn_Assess");
        Transform _ui = GetUIObj(eGUISetID.Assess);
        if (_ui == null)
        {
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_assess");

			RegistUI(eGUISetID.Assess, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
        }
        // The target is set before opening.
        UI_Assess _data = _ui.GetComponent<UI_Assess>();
        _data.SetAID(_aID);
        StartUI(eGUISetID.Assess);
	}

	// 캐릭터 평가
	public void UIOn_CharacterCommentPopup(int _aID)
	{
		Debug.Log("UIOn_CharacterCommentPopup");

		Transform commentPopup = GetUIObj(eGUISetID.Popup_inputComment);
		if (commentPopup == null) {

			commentPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_InputComment");
			
			RegistUI(eGUISetID.Popup_inputComment, eTwinUI_Type.Scale, eGUILayer.Sub1, commentPopup, commentPopup, "OnStartUI", "OnCloseUI");
		}

		// Comment and rate popups sit on Sub1, and their setup runs before StartUI.
		popup_inputComment comment = commentPopup.GetComponent<popup_inputComment>();
		comment.Setup (_aID);

		StartUI(eGUISetID.Popup_inputComment);
	}

	public void UIOn_CharacterRate(int _aID)
	{
		Debug.Log("UIOn_CharacterRate");
		
		Transform commentPopup = GetUIObj(eGUISetID.Popup_CharacterRate);
		if (commentPopup == null) {
			
			commentPopup = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_CharacterRate");
			
			RegistUI(eGUISetID.Popup_CharacterRate, eTwinUI_Type.Scale, eGUILayer.Sub1, commentPopup, commentPopup, "OnStartUI", "OnCloseUI");
		}
		
		popup_CharacterRate comment = commentPopup.GetComponent<popup_CharacterRate>();
		comment.Setup (_aID);
		
		StartUI(eGUISetID.Popup_CharacterRate);
	}

	public void UIOn_RefreshAssess()
	{
		Debug.Log("UIOn_Assess");
		Transform _ui = GetUIObj(eGUISetID.Assess);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_assess");
			
			RegistUI(eGUISetID.Assess, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
		// Loads and registers Assess if needed but never opens it; only RefreshInfo is called.
		UI_Assess _data = _ui.GetComponent<UI_Assess>();
		_data.RefreshInfo();
	}

	public void UIOn_GetSkillEf(bool _success, string _resName, int _newLevel, string _txt)
	{
		Debug.Log("UIOn_GetSkillEf");
		Transform _ui = GetUIObj(eGUISetID.Popup_GetSkillEf);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_getSkillEf");
            
			RegistUI(eGUISetID.Popup_GetSkillEf, eTwinUI_Type.Scale, eGUILayer.Fix1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
		// The component is looked up before opening, and the effect starts after StartUI.
		UI_ShowSkillEf _data = _ui.GetComponent<UI_ShowSkillEf>();
		StartUI(eGUISetID.Popup_GetSkillEf);

		_data.StartEf(_success, _resName, _newLevel, _txt);
	}

    public void UIOn_GetItemEf(System.Action _action)
    {
        Debug.Log("UIOn_GetItemEf");
        Transform _ui = GetUIObj(eGUISetID.Popup_GetItemEf);
        if (_ui == null)
        {
            _ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_getItemEf");

			RegistUI(eGUISetID.Popup_GetItemEf, eTwinUI_Type.Scale, eGUILayer.Fix1, _ui, _ui, "OnStartUI", "OnCloseUI");
        }
        // The callback goes to the effect after the popup has opened.
        UI_ShowItemEf _data = _ui.GetComponent<UI_ShowItemEf>();
        StartUI(eGUISetID.Popup_GetItemEf);

        _data.StartEf(_action);
    }

	public void UIOn_JobChangeEf(int _assetID)
	{
		Debug.Log("UIOn_JobChangeEf");
		Transform _ui = GetUIObj(eGUISetID.Popup_JobChangeEf);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_jobChangeEf");
			
			RegistUI(eGUISetID.Popup_JobChangeEf, eTwinUI_Type.Scale, eGUILayer.Fix1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
		UI_ShowJobChangeEf _data = _ui.GetComponent<UI_ShowJobChangeEf>();
		StartUI(eGUISetID.Popup_JobChangeEf);
		
		_data.StartEf(_assetID);
	}

	public void UIOn_Account()
	{
		Debug.Log("UIOn_Account");
		Transform _ui = GetUIObj(eGUISetID.Account);
		if (_ui == null)
		{
			_ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_account");

			// Account is a Fix1 panel, so back asks it to close itself.
			RegistUI(eGUISetID.Account, eTwinUI_Type.Scale, eGUILayer.Fix1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
		StartUI(eGUISetID.Account);
	}

	public void UIOn_ServerList()
	{
		Debug.Log("UIOn_ServerSelect");

		Transform anw = GetUIObj(eGUISetID.ServerList);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_serverList");

			RegistUI(eGUISetID.ServerList, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
		}
		StartUI(eGUISetID.ServerList);
	}

	// 쿠폰 발급
	public void UIOn_Coupon()
	{
		Debug.Log("UIOn_Coupon");
		Transform anw = GetUIObj(eGUISetID.Popup_Coupon);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_COUPON");

			RegistUI (eGUISetID.Popup_Coupon, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
		}
		StartUI (eGUISetID.Popup_Coupon);
	}
	
	public void UIOn_Opponent()
	{
		Debug.Log("UIOn_Opponent");
		Transform anw = GetUIObj(eGUISetID.Opponent);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_opponent");

			RegistUI (eGUISetID.Opponent, eTwinUI_Type.Scale, eGUILayer.Fix1, anw, anw, "OnStartUI", "OnCloseUI");
		}
		StartUI (eGUISetID.Opponent);
	}
	
	public void UIOn_PvPReward()
	{
		Debug.Log("UIOn_PvPReward");
		Transform anw = GetUIObj(eGUISetID.PvPReward);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP_reward");

			RegistUI (eGUISetID.PvPReward, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
		}
		StartUI (eGUISetID.PvPReward);
	}
    
    public void UIOn_Book()
    {
        Debug.Log("UIOn_Book");
        Transform anw = GetUIObj(eGUISetID.Book);
        if (anw == null)
        {
            anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_book");

			RegistUI(eGUISetID.Book, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
        }
        StartUI(eGUISetID.Book);
    }

	public void UIOn_BillingDetail(int aID, bool isBilling)
	{
		Debug.Log("UIOn_Billing Detail Popup");
		Transform popupBillingDetail = GetUIObj(eGUISetID.Popup_BillingDetail);
		if (popupBillingDetail == null)
		{
			popupBillingDetail = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_BillingDetail");
			
			RegistUI(eGUISetID.Popup_BillingDetail, eTwinUI_Type.Scale, eGUILayer.Main1, popupBillingDetail, popupBillingDetail, "OnStartUI", "OnCloseUI");
		}
		
		popupBillingDetail.GetComponent<Popup_BillingDetail>().Setup(aID, isBilling);
		
		StartUI(eGUISetID.Popup_BillingDetail);
	}

	public void UIOn_BillingDetail(int index, VPacketCoinShop vampShopInfo)
	{
		Debug.Log("UIOn_Billing Detail Popup");
		Transform popupBillingDetail = GetUIObj(eGUISetID.Popup_BillingDetail);
		if (popupBillingDetail == null)
		{
			popupBillingDetail = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_BillingDetail");
			
			RegistUI(eGUISetID.Popup_BillingDetail, eTwinUI_Type.Scale, eGUILayer.Main1, popupBillingDetail, popupBillingDetail, "OnStartUI", "OnCloseUI");
		}
		
		popupBillingDetail.GetComponent<Popup_BillingDetail>().Setup(index, vampShopInfo);
		
		StartUI(eGUISetID.Popup_BillingDetail);
	}
	
	public void UIOn_BillingDetail(int index, T_Character_Skin_Info skinInfo)
	{
		Debug.Log("UIOn_Billing Detail Popup");
		Transform popupBillingDetail = GetUIObj(eGUISetID.Popup_BillingDetail);
		if (popupBillingDetail == null)
		{
			popupBillingDetail = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_BillingDetail");
			
			RegistUI(eGUISetID.Popup_BillingDetail, eTwinUI_Type.Scale, eGUILayer.Main1, popupBillingDetail, popupBillingDetail, "OnStartUI", "OnCloseUI");
		}
		
		popupBillingDetail.GetComponent<Popup_BillingDetail>().Setup(index, skinInfo);
		
		StartUI(eGUISetID.Popup_BillingDetail);
	}

	public void UIOn_HoochiriGift()
    {
        Debug.Log("UIOn_HoochiriGift");
        Transform _ui = GetUIObj(eGUISetID.HoochiriGift);
        if (GetUIObj(eGUISetID.HoochiriGift) == null)
        {
            _ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_hoochiriGift");

			RegistUI(eGUISetID.HoochiriGift, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
        }

		StartUI(eGUISetID.HoochiriGift);
	}

	public void UIOn_PvPDefending()
	{
		Debug.Log("UIOn_PvPDepending");
		Transform anw = GetUIObj(eGUISetID.PvPDefend);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP_defenceSetting");

			RegistUI (eGUISetID.PvPDefend, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");

		}
		StartUI (eGUISetID.PvPDefend);
	}

	public void UIOn_PvPHistory()
	{
		Debug.Log("UIOn_PvPHistory");
		Transform anw = GetUIObj(eGUISetID.PvPHistory);
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_PVP_History");

			RegistUI (eGUISetID.PvPHistory, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");
			
		}
		StartUI (eGUISetID.PvPHistory);
	}

	// 사용자 약관
	public void UIOn_Terms()
	{
		Debug.Log("UIOn_Terms");
		// 1번만 사용할 수 있다.
		if (VUserManager.Instance.IsSigned () > 0)
			return;
		
		VUserManager.Instance.sign = 1;
		
		Transform anw = GetUIObj (eGUISetID.UserTerms);		
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_Terms");

			RegistUI (eGUISetID.UserTerms, eTwinUI_Type.Scale, eGUILayer.Fix1, anw, anw, "OnStartUI", "OnCloseUI");			
		}
		StartUI (eGUISetID.UserTerms);
	}

	public void UIOn_Pause()
	{
		Debug.Log("UIOn_Pause");
		Transform anw = GetUIObj (eGUISetID.Pause);		
		if (anw == null) {
			anw = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_pause");
			
			// Pause is an ordinary Main1 panel.
			RegistUI (eGUISetID.Pause, eTwinUI_Type.Scale, eGUILayer.Main1, anw, anw, "OnStartUI", "OnCloseUI");			
		}
		StartUI (eGUISetID.Pause);
	}

	public void UIOn_FloorReward(bool _autoMode, int _rewardType, int _rewardID, int _rewardValue)
	{
		Debug.Log("UIOn_FloorReward");
        Transform factList = GetUIObj(eGUISetID.Popup_FloorReward);
        if (factList == null)
		{
			factList = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_FloorReward");

			RegistUI(eGUISetID.Popup_FloorReward, eTwinUI_Type.Scale, eGUILayer.Fix1, factList, factList, "OnStartUI", "OnCloseUI");
		}
		
		StartUI(eGUISetID.Popup_FloorReward);

        // The reward content is filled in after the popup has opened.
        factList.GetComponent<UI_FloorReward>().ShowFloorReward(_autoMode, _rewardType, _rewardID, _rewardValue);
	}

	public void UIOn_Darkness()
    {
        Debug.Log("UIOn_FloorReward");
        Transform darknessLand = GetUIObj(eGUISetID.Darkness);
        if (darknessLand == null)
        {
            darknessLand = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_darknessLand");

			RegistUI(eGUISetID.Darkness, eTwinUI_Type.Scale, eGUILayer.Main1, darknessLand, darknessLand, "OnStartUI", "OnCloseUI");
        }

        StartUI(eGUISetID.Darkness);
    }

    public void UIOn_ExploreStart(string _msg, System.Action _action)
    {
        Debug.Log("Popup_ExplorerStart");
        Transform _ui = GetUIObj(eGUISetID.Popup_ExplorerStart);
        if (_ui == null)
        {
            _ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_ExplorerConfirm");
            
			RegistUI(eGUISetID.Popup_ExplorerStart, eTwinUI_Type.Scale, eGUILayer.Sub1, _ui, _ui, "OnStartUI", "OnCloseUI");
		}
        // The action and message are in place before StartUI sends OnStartUI.
        _ui.GetComponent<UI_ExplorerStart>().SetAction(_action);
        _ui.GetComponent<UI_ExplorerStart>().SetMsg(_msg);

        StartUI(eGUISetID.Popup_ExplorerStart);
    }

	public void UIOn_DarknessReward()
    {
        Debug.Log("UIOn_DarknessReward");
        Transform _ui = GetUIObj(eGUISetID.DarknessReward);
        if (_ui == null)
        {
            _ui = UIRefreshManager.Instance.ResourcesLoadGUI("UI/popup_DarkKeyReward");

			RegistUI(eGUISetID.DarknessReward, eTwinUI_Type.Scale, eGUILayer.Main1, _ui, _ui, "OnStartUI", "OnCloseUI");
        }

        StartUI(eGUISetID.DarknessReward);
    }

	public void UIOn_ItemCraft(long uID)
	{
        Debug.Log("UIOn_ItemCraft");
        Transform itemCraft = GetUIObj(eGUISetID.CraftItem);
        if (itemCraft == null)
        {
            itemCraft = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_compose");

			RegistUI(eGUISetID.CraftItem, eTwinUI_Type.Scale, eGUILayer.Sub1, itemCraft, itemCraft, "OnStartUI", "OnCloseUI");
        }

        // Item and material crafting share the CraftItem panel on Sub1. Only the setup call made
        // after opening differs.
        StartUI(eGUISetID.CraftItem);

        itemCraft.GetComponent<UI_Craft>().SetCraftItemInfo(uID);
	}

	public void UIOn_MaterialCraft(long uID)
	{
        Debug.Log("UIOn_ItemCraft");
        Transform itemCraft = GetUIObj(eGUISetID.CraftItem);
        if (itemCraft == null)
        {
            itemCraft = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_compose");

			RegistUI(eGUISetID.CraftItem, eTwinUI_Type.Scale, eGUILayer.Sub1, itemCraft, itemCraft, "OnStartUI", "OnCloseUI");
        }

        StartUI(eGUISetID.CraftItem);

        // Same panel as item crafting, but filled with material data.
        itemCraft.GetComponent<UI_Craft>().SetCraftMaterialInfo(uID);
	}

	public void UIOn_Map()
	{
		Debug.Log("UIOn_Map");
		Transform map = GetUIObj(eGUISetID.Map);
		if (map == null)
		{
			map = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_map");

			RegistUI(eGUISetID.Map, eTwinUI_Type.Scale, eGUILayer.Main1, map, map, "OnStartUI", "OnCloseUI");
		}
		
		StartUI(eGUISetID.Map);
	}
    public void UIOn_SkinSetup(long uID)
    {
        Debug.Log("UIOn_SkinSetup");
        Transform skinSetting = GetUIObj(eGUISetID.SkinSetup);
        if (skinSetting == null)
        {
            skinSetting = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_skinSetting");

			RegistUI(eGUISetID.SkinSetup, eTwinUI_Type.Scale, eGUILayer.Main1, skinSetting, skinSetting, "OnStartUI", "OnCloseUI");
        }

        // The skin target is set before opening.
        skinSetting.GetComponent<UI_SkinSetting>().Setup(uID);

        StartUI(eGUISetID.SkinSetup);
    }
#endregion
}
