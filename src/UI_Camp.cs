/*
 * Runs the camp scene. On start it loads the current area's map and then branches three ways: the
 * chapter-one cutscene (which may first ask for a nickname), the tutorial start, or the normal hub
 * with mail, notice dots and daily popups. The player moves between three areas, indexed 0 to 2,
 * with ClickLeftArea and ClickRightArea. SetArea then shows that area's battle menu, briefly shows
 * name labels over the area's objects through KeyDownCoroutine and KeyDown, and reloads the party
 * for the game mode tied to the area. The start buttons check level, party size and member state
 * before opening the next screen through UI_Control.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using HFramework;
using HFramework.Net;
using VGameData;

public class UI_Camp : MonoBehaviour
{
	/// <summary>
	/// Number of camp areas, so areaIndex stays within 0 to MAXMAP - 1; the Judge and Click methods
	/// all clamp against it.
	/// </summary>
	private const int MAXMAP = 3;

	public Transform set_battleMenu;
	public Transform set_btsSide;
	/// <summary>
	/// Building-related interface: hidden during chapter one and toggled opposite to other screens
	/// in UnuseUIOff.
	/// </summary>
	public GameObject baseUI;
	/// <summary>
	/// Template copied under set_objName when KeyDown finds no inactive label to reuse.
	/// </summary>
	public GameObject objName_og;
	public Transform set_objName;

	/// <summary>
	/// Cached once in Start so BlurOn touches the camera's BlurSimple only where image effects are
	/// supported.
	/// </summary>
	private bool supportsImageEffects = false;

	/// <summary>
	/// Starts at 1, which SetDeck maps to ADVENTURE; 0 maps to DARKNESS and 2 to PVP.
	/// </summary>
	int areaIndex = 1;
	Respawn_camp script_spawn;
	Player_camp script_Player;
	/// <summary>
	/// Seconds the labels stay fully visible; the first showing lasts 2, then KeyDownCoroutine
	/// lowers it to 1 for every later showing.
	/// </summary>
	int keyDownTime = 2;

	/// <summary>
	/// Kept so SetArea can stop a running label fade before starting a new one; two fades would
	/// otherwise write the same labels' alpha.
	/// </summary>
	Coroutine coKeyDown;

	/// <summary>
	/// Both tagged objects must exist with these components, or the GetComponent call on a null
	/// result throws before Start runs.
	/// </summary>
	void Awake()
	{
		script_Player = GameObject.FindWithTag("Player").GetComponent<Player_camp>();
		script_spawn = GameObject.FindWithTag("Respawn").GetComponent<Respawn_camp>();
	}

	IEnumerator coAutoChat()
	{
		// Created once and reused, so the endless loop posts the automatic message every 30
		// seconds without allocating.
		WaitForSeconds minDelay = new WaitForSeconds(30f);
		while (true) {
			ChatMsgStore.Instance.RecvChatMsg("Auto", "loop", 0);
			yield return minDelay;
		}
	} // IEnumerator coAutoChat()

	void Start()
	{
		// The map is loaded before SetArea because SetArea's label coroutine reads the collider
		// set of the loaded map.
		script_spawn.LoadMap(areaIndex);
		this.SetArea(0);

		GameManager.Instance.SetLoadingGauge(1f, string.Empty);

		if (SystemInfo.supportsImageEffects) {
			supportsImageEffects = true;
		}

		UIRefreshManager.Instance.ShowTopMenu(true);

		if (CutSceneReader.Instance.IsPlayingChapter1()) {
			// The arrow trigger is the first trigger with an ARROW action among the story triggers
			// whose scene condition is CAMP.
			var temp = AssetManager.Instance.story_trigger.FindAll(m => m._scene_condition == "CAMP");
			int arrowTriggerID = temp.Find(m => m._action_type == TriggerActionType.ARROW.ToString()).ID;

			// 로컬데이타 보다 튜토리얼 후 시점이라면
			// - 첫로그인
			if (VUserManager.Instance.CurrentScenarioID < arrowTriggerID) {
				// do Nothing
			} else {
				// - 일반 로그인
				int appVisit = Crypto.GetPrefsInt("congratu_makeCha", 0);

				// : 캐릭터 없으면 
				if (appVisit >= 1) {
					// 이름 입력창 
					UI_Create script = UI_Control.Instance.UIOn_CreatNick(false);
					script.Done = (string _name, int _sexType) => {
						VUserManager.Instance.NewGameData(_name, _sexType, false);
						GameManager.Instance.MoveScene("Camp");
					};
					// This early return skips ValidCheckID, the daily popups and the PvP resume
					// below; the Done callback reloads the Camp scene, and they run then.
					return;
				} else {
					// : 캐릭터 있으면
					// -- 창세기 이어서 재생하기
					VUserManager.Instance.CurrentScenarioID = arrowTriggerID;
					// Jumps the scenario straight to the arrow trigger, so the cutscene resumes
					// there instead of replaying its start.
					CutSceneReader.Instance.LoadCha("CHA_Musketeer2_W");
				}
			}

			CutSceneReader.Instance.Init(VUserManager.Instance.CurrentScenarioID);
			CutSceneReader.Instance.StartCutScene();
		}
		else if (VUserManager.Instance.m_userInfo.m_Data.m_scenarioID < 1) {
			var stcyProto = AssetManager.Instance.story_trigger.FindAll(m => m._scene_condition == "CAMP");
			int arrowTriggerID = stcyProto.Find(m => m._action_type == TriggerActionType.ARROW.ToString()).ID;
			// 튜토리얼 시작상태를 초기화
			VUserManager.Instance.CurrentScenarioID = arrowTriggerID;
			CutSceneReader.Instance.Init(VUserManager.Instance.CurrentScenarioID);
			CutSceneReader.Instance.StartCutScene();
		}
		else {
			baseUI.SetActive(true);

			if (VAccountManager.Instance.IsLoadCharacter()) {
				// Set to 0 while the mail manager has not loaded and to 1 once it has; it is only
				// passed to SendLoadMail.
				int startIndex = 1;
				if (!VMailManager.Instance.IsLoaded()) {
					startIndex = 0;
				}
				else {
					startIndex = 1;
				}

				// When mail is already counted, the helper and dots update at once; otherwise the
				// same work runs in the load callback, after the response has filled the count.
				if (VMailManager.Instance.GetCount() > 0) {
					if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.newMail)) {
						var trans = UIRefreshManager.Instance.GetButton_Mail();
						GameHelper.Instance.ShowHelper(GameHelper.eHelpType.newMail, trans);
					}

					RefreshDotIcon();
				}
				else {
					VMailManager.Instance.SendLoadMail(startIndex, (_package) => 
					{
						if (VMailManager.Instance.GetCount() > 0 && GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.newMail)) {
							var trans = UIRefreshManager.Instance.GetButton_Mail();
							GameHelper.Instance.ShowHelper(GameHelper.eHelpType.newMail, trans);
						}

						RefreshDotIcon();
					});
				}
			}

			UIRefreshManager.Instance.RefreshMainLv();
			UIRefreshManager.Instance.ShowSideMenu(true);
		}

		CutSceneReader.Instance.ValidCheckID();

		// 도움 메세지가 뜨지 않은 상태이면 오픈.
		if (VAccountManager.Instance.IsLoadCharacter() && !GameHelper.Instance.IsOpenHelper()) {
			// If no value is saved, it defaults to true, so the event board opens.
			bool isOpenDaily = ObjectExtend.ToBool(VGSaveData.Instance.GetValue("OPEN_DAILY_CHECK", true));
			if (isOpenDaily) {
				UI_Control.Instance.UIOn_EventBoard();
			}

			if (UIRefreshManager.Instance.IsShowReview()) {
				string reviewStr = Localization.Get("review_msg");
				// Both answers store "review" as 1 and call SetReadyReview; only the yes answer
				// opens the download page.
				CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, reviewStr,
				                                       () => {
					GameManager.Instance.OpenDownLoadURL();
					PlayerPrefs.SetInt("review", 1);
					UIRefreshManager.Instance.SetReadyReview();
				},
				                                       () => {
					PlayerPrefs.SetInt("review", 1);
					UIRefreshManager.Instance.SetReadyReview();
				}, string.Empty, string.Empty, string.Empty, string.Empty
				);
			}



			// Runs at most once per device, and only in Korean: the prefs flag is set right after
			// executeHome.
			int isOpenNaver = PlayerPrefs.GetInt("OPEN_NCAFE_DAILY", 0);
			if (isOpenNaver == 0 && Localization.language == "Korean") {
				GLink.sharedInstance().executeHome();
				PlayerPrefs.SetInt("OPEN_NCAFE_DAILY", 1);
			}

			// The shop opens automatically only on the first hub visit with a character, because
			// the flag is stored before opening it.
			if (PlayerPrefs.GetInt("ShowShop", 0) == 0) {
				PlayerPrefs.SetInt("ShowShop", 1);
				UI_Control.Instance.UIOn_Shop(0);
			}	
			
		}

		// 멀티 플레이 시
		int nowModeIndex = PlayerPrefs.GetInt("LastGameMode");
		// When the last saved mode is PVP, this returns the player to the PVP area; from the
		// starting index 1, JudgeRightArea moves to area 2.
		switch (nowModeIndex) {
		case (int)eGameModeType.PVP:
			JudgeRightArea();
			UI_Control.Instance.UIOn_PvP();
			break;
		}
	}

	/// <summary>
	/// With _on, each object under the map's collider set gets a label that follows it and shows
	/// its localized function name; with _on false, every label is hidden and can be reused. With
	/// no collider set, it returns before touching the guide text.
	/// </summary>
	public void KeyDown(bool _on)
	{
		// 활성화된 이벤트 수집
		Transform colliderSet = script_spawn.GetColliderSet();
		if (colliderSet == null) {
			return;
		}

		UIRefreshManager.Instance.MainLevelGuideTxt(_on);

		if (_on) {

			for (int i = 0; i < colliderSet.childCount; i++) {

				var preTrans = colliderSet.GetChild(i);

				Transform objName;

				// A new label is added only when the inactive lookup returns null. Because each
				// reused label is activated in this loop, the next pass will not receive it again.
				objName = GameManager.Instance.FindChild_InactiveTrans(set_objName);
				if (objName == null) {
					objName = NGUITools.AddChild(set_objName.gameObject, objName_og).transform;
				}

				objName.GetComponent<UIFollowTarget>().target = preTrans;
				objName.GetComponent<UIPanel>().alpha = 1.0f;
				objName.gameObject.SetActive(true);
				// 텍스트 설정
				objName.GetChild(0).GetChild(0).GetComponent<UILabel>().text = Localization.Get(preTrans.GetComponent<CampObj>().fuctionNameKey);
			}
		}
		else {
			for (int i = 0; i < set_objName.childCount; i++) {
				var preTrans = set_objName.GetChild(i);
				preTrans.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns false and does nothing at the last area; for example, from index 1 it moves to 2 and
	/// returns true.
	/// </summary>
	public bool JudgeRightArea()
	{
		if (areaIndex >= MAXMAP - 1)
			return false;

		this.ClickRightArea();
		return true;
	}

	public bool JudgeLeftArea()
	{
		if (areaIndex <= 0)
			return false;

		this.ClickLeftArea();
		return true;
	}

	/// <summary>
	/// Hides the battle menu and side buttons while Player_camp moves in the +1 direction;
	/// set_battleMenu stays hidden until SetArea activates it again.
	/// </summary>
	public void ClickRightArea()
	{
		if (areaIndex >= MAXMAP - 1)
			return;

		areaIndex++;
		set_battleMenu.gameObject.SetActive(false);
		set_btsSide.gameObject.SetActive(false);
		script_Player.ChangeArea(areaIndex, 1);
	}

	/// <summary>
	/// Mirror of ClickRightArea: stops at index 0 and passes -1 as the direction.
	/// </summary>
	public void ClickLeftArea()
	{
		if (areaIndex <= 0)
			return;

		areaIndex--;
		set_battleMenu.gameObject.SetActive(false);
		set_btsSide.gameObject.SetActive(false);
		script_Player.ChangeArea(areaIndex, -1);
	}

	/// <summary>
	/// Restarts the label showing only when the account has a character. It enables only the
	/// battle-menu child whose index equals areaIndex and offsets the menu 100 units per direction
	/// step (for example, _dir -1 gives local x -100). The party is reloaded only outside chapter
	/// one.
	/// </summary>
	public void SetArea(int _dir)
	{
		// 계정에 캐릭터가 있으면
		if (VAccountManager.Instance.IsLoadCharacter()) {
			if (coKeyDown != null) {
				StopCoroutine(coKeyDown);
			}
			coKeyDown = StartCoroutine(KeyDownCoroutine());
		}

		for (int i = 0; i < set_battleMenu.childCount; i++) {
			if (i == areaIndex) {
				set_battleMenu.GetChild(i).gameObject.SetActive(true);
			}
			else {
				set_battleMenu.GetChild(i).gameObject.SetActive(false);
			}
		}

		set_battleMenu.gameObject.SetActive(true);

		set_battleMenu.localPosition = Vector3.right * 100.0f * (float)_dir;

		if (!CutSceneReader.Instance.IsPlayingChapter1()) {
			StartCoroutine(SetDeck());
		}
	}

	/// <summary>
	/// It waits one frame, shows the labels, holds them for keyDownTime seconds, then fades them.
	/// Delay grows by three times the frame time, so the fade lasts about a third of a second; at
	/// 60 fps that is about 20 frames of 0.05 each. Finally it hides the labels.
	/// </summary>
	IEnumerator KeyDownCoroutine()
	{
		yield return null;
		KeyDown(true);
		yield return new WaitForSeconds(keyDownTime);
		keyDownTime = 1;

		float delay = 0.0f;
		while (delay < 1.0f) {
			delay += Time.deltaTime * 3.0f;

			yield return null;

			for (int i = 0; i < set_objName.childCount; i++) {
				var preTrans = set_objName.GetChild(i);
				if (preTrans.gameObject.activeInHierarchy == false) {
					continue;
				}

				// Labels hidden by other calls are skipped, so only labels still visible fade.
				preTrans.GetComponent<UIPanel>().alpha = 1.0f - delay;
			}

		}

		KeyDown(false);
	}

	/// <summary>
	/// Selects deck 0 of the area's game mode, then rebuilds the camp characters. Loading waits one
	/// frame after the old characters are destroyed.
	/// </summary>
	IEnumerator SetDeck()
	{
		// 게임 모드를 만든다.
		int gameMode = (int)eGameModeType.ADVENTURE;
		switch( areaIndex) {
		case 0: gameMode = (int)eGameModeType.DARKNESS;	break;
		case 1: gameMode = (int)eGameModeType.ADVENTURE; break;
		case 2: gameMode = (int)eGameModeType.PVP;  break;
		}

		Debug.Log("SetDeck : " + areaIndex + "    gameMode : " + gameMode);

		VPlayerManager.Instance.SetSelectDeck(gameMode, 0);
		script_Player.DestroyAllCha();
		yield return null;
		script_Player.LoadAllCha();
	}


	/// <summary>
	/// An empty party is refused except during chapter one. Without a character, tutorial data is
	/// created. Otherwise, any deck member with a negative human type opens a yes/no popup that
	/// leads to character select, and the stage does not start.
	/// </summary>
	public void StageStart()
	{
		if (VPlayerManager.Instance.GetPartyCount() == 0 && !CutSceneReader.Instance.IsPlayingChapter1()) {
			CommonPopupManager.Instance.SimpleError("error_noPartyMemeber");
			return;
		}

	// 미 로그인시 자동으로 Tutorial 진행함.
		if (VAccountManager.Instance.IsLoadCharacter() == false) {
			VPlayerManager.Instance.NewTutorialData();
		}
		else {
			// 멤버 생명 상태 재확인 : 2015-11-10
			VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
			for (int i = 0; i < deck.GetExistSlotCount(); i++) {
                VPlayerUnit preUnit = deck.GetPlayer(i);
                if (preUnit != null) {
                    if( preUnit.m_Data.m_humanType < 0) {
						CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("error_hasDeadPartyMember"),
						                                       () => UI_Control.Instance.UIOn_CharSelect((int)eUI_CharSelectType.CHARACTER), null, string.Empty, string.Empty, string.Empty, string.Empty);
                        return;
                    }
                }


            }
		}

		UI_Control.Instance.UIOn_World();
	}

	public void DarknessStart()
	{
		// A saved value of 1 closes the field before any party check runs.
		int m_DarknessFieldClose = ObjectExtend.ToInt(VGSaveData.Get("DarknessFieldClose", 0));
		if (m_DarknessFieldClose == 1) {
			CommonPopupManager.Instance.SimpleError("For_Update");
			return;
		}

		if (VPlayerManager.Instance.GetPartyCount() == 0 && !CutSceneReader.Instance.IsPlayingChapter1()) {
			CommonPopupManager.Instance.SimpleError("error_noPartyMemeber");
			return;
		}

		//  - 미 로그인 일경우 (튜토리얼 시!!!)
		if (VAccountManager.Instance.IsLoadCharacter() == false) {
			// 의미없음. 다른곳에서
		}
		else {
			// 멤버 생명 상태 재확인 : 2015-11-10
			VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
			for (int i = 0; i < deck.GetExistSlotCount(); i++) {
				VPlayerUnit preUnit = deck.GetPlayer(i);
                if (preUnit != null) {
                    if( preUnit.m_Data.m_humanType < 0) {

                        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("error_hasDeadPartyMember"),
						                                       () => UI_Control.Instance.UIOn_CharSelect((int)eUI_CharSelectType.CHARACTER), null, string.Empty, string.Empty, string.Empty, string.Empty);
                        return;
                    }
                }
            }
		}

		UI_Control.Instance.UIOn_Darkness();
	}

	// 골드 던전
	public void StageStart_Gold()
	{
		// Only shows the cannot-create message; no dungeon screen opens.
		CommonPopupManager.Instance.SimpleError(Localization.Get("cannot_create_dungeon"));
	}

	public void StageStart_PvP()
	{
		// For example, at level 8 with a PVP_JOIN_LV of 10, the popup shows 10 in its warning, and
		// its action opens the breeding screen.
		int curLv = VPlayerManager.Instance.GetMainLevel();
		int lvLimit = VGConfig.Instance.Get("PVP_JOIN_LV").ToInt();

		if( curLv < lvLimit) {
			string str = string.Format(Localization.Get("warnig_NotEnoughLv"), lvLimit);
		
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ACTION, str,
			                                       () => UI_Control.Instance.UIOn_Breed() , null, string.Empty, Localization.Get("go_to_level_up"), string.Empty, string.Empty);
			
			return;
		}

		if (VPlayerManager.Instance.Deck_PlayerCount() == 0) {
			CommonPopupManager.Instance.SimpleError("error_noPartyMemeber");
			return;
		}

		// Checks the PVP deck, not the current one, across every slot up to its maximum; any
		// vampire member blocks entry.
		VPlayerDeck deck = VPlayerManager.Instance.GetDeck((int)eGameModeType.PVP);
		for (int i = 0; i < deck.GetMaxSlotCount(); i++) {
			VPlayerUnit preUnit = deck.GetPlayer(i);
			if (preUnit != null) {
				if (preUnit.m_Data.m_humanType == (int)eHumanType.VAMPIRE) {
					CommonPopupManager.Instance.SimpleError("error_PartyOnlyVampire");
					return;
				}
			}
		}

		UI_Control.Instance.UIOn_PvP();
	}


	public void UnuseUIOff(bool _on)
	{
		// During chapter one the base UI stays hidden whatever _on is. The adventure button is
		// highlighted once the current scenario equals the last CAMP trigger.
		if (CutSceneReader.Instance.IsPlayingChapter1()) {
			// 건물과 관련된 인터페이스는 숨김.
			baseUI.SetActive(false);
			// 마지막 챕터 진행완료 했다면 해당 버튼에 특별 포커스
			var temp = AssetManager.Instance.story_trigger.FindAll(m => m._scene_condition == "CAMP");
			int arrowTriggerID = temp.Find(m => m._action_type == TriggerActionType.ARROW.ToString()).ID;

			if (VUserManager.Instance.CurrentScenarioID == temp[temp.Count - 1].ID) {
				// 어드벤처 선택 활성화
				// 어드벤쳐 누름 -> 타이틀 환영문구, 캐릭터UI전개, 소켓 캐릭 인포 전개, 소켓 확장UI 들어옴 -> 캐릭터 스와이프 및 버튼 전체 ON
				Transform bt_Adventure = UnityEngine.GameObject.FindGameObjectWithTag("uiRoot").transform.FindChildByRecursive("bt_Adventure");
				IndicatePopupManager.Instance.StartPopup(bt_Adventure);
			}
		}
		else {
			// The base UI is shown when another screen closes (_on false) and hidden when one
			// opens. Dots are refreshed only if rewards changed, and labels are hidden when a
			// screen opens.
			baseUI.SetActive(!_on);

			if (!_on && VRewardManager.Instance.IsDirty) {
				RefreshDotIcon();
			}

			// 선택화면 포커스 제거
			if (_on) {
				this.KeyDown(false); ;
			}
		}
	}

	/// <summary>
	/// Mail and crystal dots come from local counts. The achievement dot and the flags come from a
	/// server request. An empty or missing list leaves the flags and the dirty state unchanged, so
	/// the next UnuseUIOff(false) asks again.
	/// </summary>
	void RefreshDotIcon()
	{
		// mail
		bool isOn_Mail = VMailManager.Instance.GetCount() > 0;
		UIRefreshManager.Instance.ShowNewIcon_Mail(isOn_Mail);

		// crystal
		bool isOn_Crystal = VUserManager.Instance.GetCrystal() > 0;
		UIRefreshManager.Instance.ShowNewIcon_Soul(isOn_Crystal);

		int modeType = 5;
		VRecvUser.ReqLoadAchieveInfo(modeType, 0, (package) => {
			ActionResult packet = package.GetResponseData();
			var listData = packet.Get<List<VPacketAchieveInfo>>("ListAchieve");
			if (listData != null && listData.Count > 0) {
				UIRefreshManager.Instance.ShowNewIcon_Achieve(true);

				// Each flag is set by its own mode type, so a list holding only other types still
				// shows the achievement dot with both flags false.
				bool isNewAchive = false;
				bool isNewMission = false;
				for (int i = 0; i < listData.Count; i++) {
					if (listData[i].ModeType == (int)eAchieveModeType.MONSTERCOMBAT_FINISH) {
						isNewMission = true;
					}
					else if (listData[i].ModeType == (int)eAchieveModeType.ADVENTUREMODE_END) {
						isNewAchive = true;
					}
				}

				UIRefreshManager.Instance.HasNewAchive = isNewAchive;
				UIRefreshManager.Instance.hasNewMission = isNewMission;

				VRewardManager.Instance.SetDirty = false;
			}
		});
	}


	/// <summary>
	/// A real nickname reloads the camp characters; a fake one only restores the UI and turns off
	/// the blur.
	/// </summary>
	public void SetNick(bool isFake)
	{
		baseUI.SetActive(true);
		if (!isFake) {
			script_Player.LoadAllCha();
		}
		BlurOn( false);
	}

	public void SetFakeNick(string _nick, int _sexType)
	{
		baseUI.SetActive(true);
		BlurOn( false);
	}

	/// <summary>
	/// Where image effects are supported, the main camera must carry a BlurSimple component.
	/// </summary>
	void BlurOn(bool _on)
	{
		if (supportsImageEffects) {
			Camera.main.GetComponent<BlurSimple>().enabled = _on;
		}
	}

	/// <summary>
	/// These handlers only forward to UI_Control. Coffin, Character and SoulExtractor differ only
	/// in the character-select type they pass.
	/// </summary>
	public void UIOn_Chatting()
	{
		UI_Control.Instance.UIOn_Chatting();
	}

	public void UIOn_Party()
	{
		UI_Control.Instance.UIOn_Party();
	}

	public void UIOn_Bag()
	{
		UI_Control.Instance.UIOn_Bag();
	}

	public void UIOn_MemberInfo(long _uniqID)
	{
		UI_Control.Instance.UIOn_MemberInfo(_uniqID);
	}

	public void UIOn_Shop()
	{
		UI_Control.Instance.UIOn_Shop();
	}

	public void UIOn_PartySkill()
	{
		UI_Control.Instance.UIOn_PartySkill();
	}

	public void UIOn_Quest()
	{
		UI_Control.Instance.UIOn_Quest();
	}

	public void UIOn_Option()
	{
		UI_Control.Instance.UIOn_Option();
	}

	public void UIOn_Breed()
	{
		UI_Control.Instance.UIOn_Breed();
	}

	public void UIOn_Coffin()
	{
		UI_Control.Instance.UIOn_CharSelect((int)eUI_CharSelectType.COFFIN);
	}

	public void UIOn_Character()
	{
		UI_Control.Instance.UIOn_CharSelect((int)eUI_CharSelectType.CHARACTER);
	}

	public void UIOn_MailBox()
	{
		// Transform.Find returns null if these child names change, and the next line would then
		// throw. The second child of the mail button is hidden before the mailbox opens.
		Transform mailTrans = baseUI.transform.Find("set_TopRight").Find("bt_mail");
		mailTrans.GetChild(1).gameObject.SetActive(false);

		UI_Control.Instance.UIOn_MailBox();
	}

	public void UIOn_SoulSearch()
	{
		UI_Control.Instance.UIOn_SoulSearch();
	}

	public void UIOn_SoulExtractor()
	{
		UI_Control.Instance.UIOn_CharSelect((int)eUI_CharSelectType.SOULEXTRACTOR);
	}

	public void UIOn_EventBoard()
	{
		UI_Control.Instance.UIOn_EventBoard();
	}

	void ShowObjName()
	{
	}

}
