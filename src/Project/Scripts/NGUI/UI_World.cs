/*
 * Runs the world-selection screen: a scrolling list of recycled zone buttons that shows either
 * story chapters or explore zones, where tapping a button centers it and tapping the centered
 * button again tries to enter that zone. Awake clones six buttons and hooks SetItemData as the
 * item filler and OnCenterCallback as the center handler. OnStartUI picks the mode, refreshes the
 * items and starts SetMode, which sets the item count and the scroll start position. CenterOn
 * checks the centered zone against lock, level and party rules, then leads through popups to
 * NetStageStart, which ends in OnStageStart preparing the party and loading the "Stage" scene.
 * These methods share state through curMode, centerTrans, selectIndex and curNeedLv.
 */
using UnityEngine;
using System.Collections;

using HFramework;
using VGameData;
using System.Collections.Generic;

public class UI_World : MonoBehaviour {

	/// <summary>
	/// Story items use zone IDs offset by 1000 (realIndex 0 is zone 1001), while Explore items use
	/// realIndex + 1 directly.
	/// </summary>
	public enum ExploreMode {
		Story = 0,
		Explore,
	}

	/// <summary>
	/// Starts as Explore; OnStartUI and ModeChange force Story when no character is loaded, and
	/// ModeChange otherwise toggles it.
	/// </summary>
	ExploreMode curMode = ExploreMode.Explore;
	
	/// <summary>
	/// Prefab cloned six times in Awake; each clone needs a UIButton, a ButtonHelper, a TweenScale
	/// and the child nodes that SetItemData looks up by name.
	/// </summary>
	public GameObject bt_area;
    Transform bt_cubeReward;
    
    UIWrapContent wrapContent;
    /// <summary>
    /// Written by SetItemData whenever it fills an Explore item whose zone needs a higher main
    /// level than the player has; CenterOn formats it into the not-enough-level warning.
    /// </summary>
    int curNeedLv;
    /// <summary>
    /// Button currently centered, set by OnCenterCallback; CenterOn compares the tapped button with
    /// it to decide between centering and entering.
    /// </summary>
    Transform centerTrans;
    /// <summary>
    /// ButtonHelper.index of the centered item, so it holds a zone ID (1001 and up in Story, 1 and
    /// up in Explore); it is used to look up field_Info and zoneInfo.
    /// </summary>
    int selectIndex;

    public Transform bt_modeSwap;
    /// <summary>
    /// Lets SetMode call StartScroll only once until ModeChange clears the flag, so a later SetMode
    /// from OnStartUI keeps the current scroll position.
    /// </summary>
    bool isContinue;

	void Awake()
	{
		// Expects the UIWrapContent on the first child of this object's first child.
		wrapContent = transform.GetChild(0).GetChild(0).GetComponent<UIWrapContent>();

		// Only six buttons exist; the wrap content recycles them while scrolling and calls
		// SetItemData with each item's real index.
		for (int i = 0; i < 6; ++i) {
			Transform cloneObj = NGUITools.AddChild(wrapContent.gameObject, bt_area).transform;
			EventDelegate.Add(cloneObj.GetComponent<UIButton>().onClick, CenterOn);
		}

        bt_cubeReward = transform.Find("bt_cubeReward");

		wrapContent.InitScroll();

        wrapContent.onInitializeItem = SetItemData;
		wrapContent.GetComponent<UICenterOnChild>().onCenter += OnCenterCallback;
	}

	void OnStartUI() {
        if( !Singleton<VAccountManager>.Instance.IsLoadCharacter() ) {
            curMode = ExploreMode.Story;
        }
        // wrapContext의 OnUpdateItem 이 OnEnable보다 먼저 호출 되는 경우가 있어.
        // hasCubeAreas 값이 0인채로 정보가 갱신될 수 있으니.
        // 정보가 갱신된 후의 코드를 여기서 다시한번 호출해 준다.
        for( int i = 0; i < wrapContent.transform.childCount; ++i ) {
            var cloneObj = wrapContent.transform.GetChild( i );
            var btnHelper = cloneObj.GetComponent<ButtonHelper>();
            if( btnHelper == null ) continue;
            // In Explore mode ButtonHelper.index is realIndex + 1, so subtracting 1 gives back the
            // real index; an item holding index 3 is refilled as realIndex 2.
            wrapContent.UpdateItem(cloneObj, btnHelper.index - 1);
        }		

        // The cube reward button's second child is shown only while hasCubeAreas is above zero.
        if( Singleton<VFieldRewardManager>.Instance.hasCubeAreas > 0 ) {
            bt_cubeReward.GetChild(1).gameObject.SetActive( true );
        }
        else {
            bt_cubeReward.GetChild(1).gameObject.SetActive( false );
        }

		StartCoroutine( SetMode() );
	}
	
	void Start () {
	}

	/// <summary>
	/// Each clone's onClick calls this; UIButton.current is the tapped button.
	/// </summary>
	public void CenterOn() {
		Transform sel = UIButton.current.transform;

		if (centerTrans == sel) {
            switch (curMode) {
                case ExploreMode.Story:
                    // A locked story item below 1003 is chapter 1 or 2 (zones 1001 and 1002),
                    // which unlock as chapters are cleared, so it gets the not-open warning;
                    // SetItemData always locks 1003 and up, so those get the update message.
                    if (sel.Find("set_lock").gameObject.activeInHierarchy) {
                        int stageindex = sel.GetComponent<ButtonHelper>().index;
                        if (stageindex < 1003)
                        {
                            CommonPopupManager.Instance.SimpleError("warning_not_open_stage");
                        }
                        else
                        {
                            CommonPopupManager.Instance.SimpleError(Localization.Get("For_Update"));
                        }


                        return;
                    }

                    // set_complete marks a chapter with a real index below the cleared chapter,
                    // which cannot be entered again.
                    if (sel.Find("set_complete").gameObject.activeInHierarchy) {
                        CommonPopupManager.Instance.SimpleError("warning_clear_story");
                        return;
                    }
                    break;

                case ExploreMode.Explore:
                    if (sel.Find("set_lock").gameObject.activeInHierarchy) {
                        CommonPopupManager.Instance.SimpleError("warning_not_open_stage");
                        return;
                    }

                    // set_shortLv means the main level is below the zone's _need_lv; the popup's
                    // action button opens UIOn_Breed.
                    if (sel.Find("set_shortLv").gameObject.activeInHierarchy) {
                        string content1 = string.Format(Localization.Get("warnig_NotEnoughLv"), curNeedLv);

                        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ACTION,
                            content1,
							Singleton<UI_Control>.Instance.UIOn_Breed,
                            null,
                            string.Empty,
                            Localization.Get("go_to_level_up"),
                            string.Empty,
                            string.Empty);
                        return;
                    }
                    break;
            }

			GameAsset.T_Field_Info fieldInfo = Singleton<GameAsset.AssetManager>.Instance.field_Info.Find(
                m => m._zone == selectIndex
            );

			string mapName = string.Empty ;
			GameAsset.T_Field_Zone_Info zoneInfo = null;

            // zoneInfo is dereferenced right away, so the centered index must exist in zoneInfo,
            // while fieldInfo may still be null here.
            zoneInfo = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.Find(m => m._zone == selectIndex);
            string temp = "Tile_Set_Name_" + zoneInfo._tile_set;
            mapName = Localization.Get(temp);

            string txt_enterStage = string.Format(Localization.Get("confirm_enterStage"), mapName);

            List<VGameData.VPlayerUnit> unitList = Singleton<VPlayerManager>.Instance.GetDeck().RtnUnitList();

            // humanType 2 marks the main character and a negative humanType marks a dead member;
            // the continue keeps the main character out of the dead check.
            bool isExistMainCharacter = false;
            bool existDeadMember = false;
            for (int n = 0; n < unitList.Count; n++) {
                if( unitList[n].m_Data.m_humanType == 2 ) {
                    isExistMainCharacter = true;
                    continue;
                }
                else if( unitList[n].m_Data.m_humanType < 0 ) {
                    existDeadMember = true;
                }
            }

            // Story fields also need the main character in the deck once a character is loaded,
            // and no more units than the zone's _max_party_member.
            if( Singleton<VFieldManager>.Instance.IsStoryMode(fieldInfo) ) {
                if( Singleton<VAccountManager>.Instance.IsLoadCharacter() && !isExistMainCharacter ) {
                    CommonPopupManager.Instance.SimpleError("warnig_MainCharacter");
                    return;
                }

                if( zoneInfo != null && unitList.Count > zoneInfo._max_party_member ) {
                    CommonPopupManager.Instance.SimpleError("error_overPartyMemberCount");
                    return;
                }
            }
            if( existDeadMember ) {
                CommonPopupManager.Instance.SimpleError("error_hasDeadMember");
                return;
            }    

            // While the player is in a valid non-story field, a yes/no RemovePortal popup comes
            // first. After that, a deck with fewer than four units goes to the newbie guide and
            // any larger deck goes to the explore-start dialog, and both end in NetStageStart.
            // Story mode calls it directly.
            if( curMode == ExploreMode.Explore ) {
                var info = Singleton<VFieldManager>.Instance.GetFieldInfo();
                if( info.IsValidData() && !Singleton<VFieldManager>.Instance.IsStoryMode( info.CurrentFieldAID ) ) {
                    string content = Localization.Get("RemovePortal");

                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO,
                        content,
                        () => {
                            if( unitList.Count < 4 ) {
                                Singleton<UI_Control>.Instance.UIOn_newbieGuide( NetStageStart );
                            }
                            else {
                                Singleton<UI_Control>.Instance.UIOn_ExploreStart( Localization.Get("confirm_enterStage"), NetStageStart);
                            }
                        },
                        null);

                    return ;
                }

                if( unitList.Count < 4 ) {
                    Singleton<UI_Control>.Instance.UIOn_newbieGuide( NetStageStart );
                }
                else {
                    Singleton<UI_Control>.Instance.UIOn_ExploreStart( Localization.Get("confirm_enterStage"), NetStageStart);
                }
            }
			else {
				NetStageStart();
			}
		}
		else {
			// The first tap only centers the button; OnCenterCallback then sets centerTrans, so
			// the next tap on it enters.
			wrapContent.GetComponent<UICenterOnChild>().CenterOn(sel);
		}
	}

	/// <summary>
	/// Fills one recycled item for a real list index, where zoneIndex = realIndex + 1. Lock and
	/// complete overlays are cleared first because the item may still show a previous zone.
	/// </summary>
	private void SetItemData(GameObject _go, int _wrapIndex, int _realIndex) {
		Transform clone = _go.transform;
		UISprite sp_stage = null; 
        GameAsset.T_Field_Zone_Info zone = null;
		string template;

		Transform setLock = clone.Find("set_lock");
        Transform setShort = clone.Find("set_shortLv");
        Transform setComplete = clone.Find("set_complete");
        Transform num_cube = clone.Find("num_cube");

		setLock.gameObject.SetActive(false);
        setComplete.gameObject.SetActive(false);

        int zoneIndex = _realIndex + 1;

        UILabel txt_title = clone.Find("txt_title").GetComponent<UILabel>();
        UILabel txt_difficulty = clone.Find("txt_grade").GetComponent<UILabel>();

        switch(curMode) {
            case ExploreMode.Story: {
                _go.name = _realIndex.ToString();

                sp_stage = clone.GetChild(0).GetComponent<UISprite>();

                int storyZoneIndex = 1000 + zoneIndex;
                zone = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.Find(m => m._zone == storyZoneIndex);
                // When no story zone exists for this chapter, the item is hidden.
                if (zone == null) {
                    _go.SetActive( false ) ;
                    break;
                }

                _go.SetActive(true);

                template = "Tile_Set_Name_" + zone._tile_set;
                txt_title.text = Localization.Get(template);

                // Only real indexes 0 and 1 can ever be open, and only up to the cleared chapter.
                // With cleared chapter 1, index 0 shows complete, index 1 is the current chapter,
                // and index 2 and up are locked.
                if (_realIndex <= CutSceneReader.Instance.GetClearedChapter && _realIndex < 2) {

                    sp_stage.spriteName = "storyimage" + _realIndex.ToString();

                    if (_realIndex == CutSceneReader.Instance.GetClearedChapter) {

                        // The current chapter shows its party-size limit in the set_shortLv
                        // overlay, except chapter 1 (real index 0).
                        if( _realIndex != 0 ) {
							setShort.gameObject.SetActive(true);

						    string fntString = string.Format(Localization.Get("Story_max_party_member"), zone._max_party_member);
						    string teststr = (zone != null) ? fntString : string.Empty;
						    setShort.GetChild(0).GetComponent<UILabel>().text = teststr;
                        }
                        else {
							setShort.gameObject.SetActive(false);
                        }

						setComplete.gameObject.SetActive(false);	
                    }
                    else {
						setComplete.gameObject.SetActive(true);
                        setShort.gameObject.SetActive(false);
                    }

                    sp_stage.GrayScale(false);
                    txt_title.color = Color.white;
                    txt_title.applyGradient = true;
                    setLock.gameObject.SetActive(false);
                }
                else {
					setComplete.gameObject.SetActive(false);

                    sp_stage.spriteName = "dungeon1";
                    sp_stage.GrayScale( true );

                    txt_title.color = Color.gray;
                    txt_title.applyGradient = false;

					setLock.gameObject.SetActive(true);
					setShort.gameObject.SetActive(false);
                }

                string fntString0 = string.Format(Localization.Get("chapter"), zoneIndex);
                txt_difficulty.text = fntString0;

                // OnCenterCallback copies this story zone ID into selectIndex.
                clone.GetComponent<ButtonHelper>().index = storyZoneIndex;
                num_cube.gameObject.SetActive(false);
            }
            break;

            case ExploreMode.Explore: {
                _go.name = _realIndex.ToString();

                sp_stage = clone.GetChild(0).GetComponent<UISprite>();

                zone = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.Find(m => m._zone == zoneIndex);
                // A missing explore zone only logs, so the recycled item keeps whatever it showed
                // before.
                if (zone == null) {
                    Debug.Log( "Error : not found zone info " + zoneIndex ) ;
                    return ;
                }

                sp_stage.spriteName = "stageimage" + zone._tile_set.ToString();

                template = "Tile_Set_Name_" + zone._tile_set;
                txt_title.text = Localization.Get(template);

                bool isUnLock = false;
                // A zone is open when its real index is at most clearAreas; with clearAreas 2,
                // real indexes 0 to 2 (zones 1 to 3) are open.
                if (_realIndex <= Singleton<VGameData.VFieldRewardManager>.Instance.clearAreas) {
                    isUnLock = true;
                }

	            int cubeNum = Singleton<VGameData.VFieldRewardManager>.Instance.GetClearCountByAID( zone.ID ) ;

                setComplete.gameObject.SetActive(false);
                if (isUnLock == false) {
                    sp_stage.GrayScale(true);
                    txt_title.color = Color.gray;
                    txt_title.applyGradient = false;

					setLock.gameObject.SetActive(true);
                    setShort.gameObject.SetActive(false);
                }
                else {
                    sp_stage.GrayScale(false);

                    txt_title.applyGradient = true;
                    txt_title.color = Color.white;

					setLock.gameObject.SetActive(false);

                    // The level gate only applies to open zones.
                    if (Singleton<VPlayerManager>.Instance.GetMainLevel() < zone._need_lv) {
                        curNeedLv = zone._need_lv;
                        setShort.gameObject.SetActive(true);

                        string fntString = string.Format(Localization.Get("story_need_lv"), zone._need_lv);
                        setShort.GetChild(0).GetComponent<UILabel>().text = fntString;	
                    }
                    else {
                        setShort.gameObject.SetActive(false);
                    }
                }

                txt_difficulty.text = Localization.Get("difficulty") + " " + Localization.Get(zone._difficulty_name);

                // Explore items store the plain zone index, which becomes selectIndex once
                // centered.
                clone.GetComponent<ButtonHelper>().index = zoneIndex;
                num_cube.gameObject.SetActive(true);
                num_cube.GetComponent<UILabel>().text = zone._cube_value.ToString();
            }
            break;
        }
	}

	/// <summary>
	/// A null object is ignored. The centered child scales forward and shows the first child of its
	/// first child, and every other child reverses its scale and hides that node.
	/// </summary>
	void OnCenterCallback(GameObject centeredObject) {
		if (centeredObject == null) {
			return;
		}

		centerTrans = centeredObject.transform;
		
		Transform wc = wrapContent.transform;
		selectIndex = centerTrans.GetComponent<ButtonHelper>().index;

		for( int i = 0; i < wc.childCount; ++i) {
			Transform child = wc.GetChild(i);
			if( child == centerTrans ) {
				child.GetComponent<TweenScale>().PlayForward();
                child.GetChild(0).GetChild(0).gameObject.SetActive( true );
			}
			else {
				child.GetComponent<TweenScale>().PlayReverse();
                child.GetChild(0).GetChild(0).gameObject.SetActive( false );
            }
		}
	}

	/// <summary>
	/// Stops with an error when no field matches selectIndex. Story fields set the scenario to 0
	/// without a loaded character, or otherwise to the next scenario from CutSceneReader, before
	/// the game mode is set.
	/// </summary>
	public void NetStageStart() {
		GameAsset.T_Field_Info fieldInfo = Singleton<GameAsset.AssetManager>.Instance.field_Info.Find(m => m._zone == selectIndex);
		
		if (fieldInfo == null) {
			Debug.LogError("not found field info");
			return;
		}

		if( Singleton<VFieldManager>.Instance.IsStoryMode(fieldInfo) ) {
            if( !Singleton<VAccountManager>.Instance.IsLoadCharacter() ) {
                Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_scenarioID = 0;
            }
            else {
                Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_scenarioID = CutSceneReader.Instance.GetNextScenarioType;
            }

			Singleton<VUserManager>.Instance.SetGameMode( (int)VGameMode.StoryMode, false );
		}
		else {
			Singleton<VUserManager>.Instance.SetGameMode( (int)VGameMode.ExploreMode, false );
		}

        // Without a loaded character the field is created locally and OnStageStart runs at once
        // with no package; otherwise the server request passes the deck's active index and calls
        // OnStageStart as its callback.
        if( !Singleton<VAccountManager>.Instance.IsLoadCharacter() ) {
            int stageIdx = selectIndex;
            int start = (int)VGameMode.ExploreMode;

            Singleton<VFieldManager>.Instance.SetCreateField( stageIdx, start, false );
            OnStageStart(null);
        }
        else {
		    int mode = Singleton<VUserManager>.Instance.GetGameMode();
		    Singleton<VFieldManager>.Instance.NetStartGameMode(mode, selectIndex, Singleton<VPlayerManager>.Instance.m_partyDeck.GetActiveIndex(1), OnStageStart);
        }
	}

	/// <summary>
	/// The package argument is never read. Explore entries save selectIndex as LastStageIndex,
	/// which SetMode reads to restore the scroll position.
	/// </summary>
	public void OnStageStart(HFramework.Net.NetPackage _package ) {

		// 스테이지 진입시 현재 스테이지의 정보를 기록함. 시작 스테이지는 Deck전환을 시키면 안된다.
		int zoneNum = 0;
		int AreaId = 0 ;

		GameAsset.T_Field_Info info = Singleton<GameAsset.AssetManager>.Instance.field_Info.Find(m => m._zone == selectIndex); 
		if (curMode == ExploreMode.Explore) {
			PlayerPrefs.SetInt("LastStageIndex", selectIndex);
		}

		if (info != null) {
			zoneNum = info._zone;
			AreaId = info.ID ;

            Singleton<VUserManager>.Instance.OnNewField();
			
			// In chapter 1, the EMOTION trigger's resource name picks a character; tutorial data
			// is created when the player has no unit of that character. Both Find results are
			// dereferenced without checks.
			if( CutSceneReader.Instance.IsAvailableStagePlaying() ) {
                if (CutSceneReader.Instance.IsPlayingChapter1()) {
                    GameAsset.T_Story_Trigger_Table scriptInfo = Singleton<GameAsset.AssetManager>.Instance.story_trigger.Find(
                        m => m._action_type == "EMOTION"
                    );

                    string resName = scriptInfo._res_name;

                    int defaultCha = Singleton<GameAsset.AssetManager>.Instance.character_Info.Find(
						m => m._res_name == resName
					).ID;

					List<VGameData.VPlayerUnit> unit = Singleton<VPlayerManager>.Instance.GetList();
					if (unit.Find(m => m.m_AssetInfo.ID == defaultCha) == null) {
						Singleton<VPlayerManager>.Instance.NewTutorialData();
					}
                }

				int curChapter = CutSceneReader.Instance.GetChapter;

                int startScenarioID = CutSceneReader.Instance.GetChapterScenarioStartID(curChapter);
                // A start scenario ID of 0 means none was found, and entry stops before any deck
                // or scene change.
                if (startScenarioID == 0) {
                    Debug.LogError( "not found scenario id" ) ;
                    return ;
                }

                Singleton<VUserManager>.Instance.CurrentScenarioID = startScenarioID;
			}

			// Each party member is checked in turn, so members before a dead one have already been
			// reset, recovered and saved when the dead one stops the entry.
			Singleton<VPlayerManager>.Instance.SetSelectDeck(Singleton<VUserManager>.Instance.GetGameMode(), 0 , true, false) ;
			for( int i = 0 ; i < Singleton<VPlayerManager>.Instance.m_partyList.Count ; ++i ) {
				if( Singleton<VPlayerManager>.Instance.m_partyList[i] != null ) {
					
					if( Singleton<VPlayerManager>.Instance.m_partyList[i].GetHP() <= 0 ) {
						CommonPopupManager.Instance.SimpleError( Localization.Get( "error_partyMemberDead" ) ) ;
						return ;
					}

					Singleton<VPlayerManager>.Instance.m_partyList[i].ResetCharPassiveSkill();
					
					Singleton<VPlayerManager>.Instance.m_partyList[i].SetRecovery();

					Singleton<VPlayerManager>.Instance.NetSaveUnit(Singleton<VPlayerManager>.Instance.m_partyList[i].GetUniqID(), 0, new string[] {"Hp", "Mp"});
				}
			}
			Singleton<VPlayerManager>.Instance.SavePrefs();
			Singleton<VFieldManager>.Instance.SetMaxTorchlight() ;

			GameManager.Instance.MoveScene("Stage", false);
		}
		else {
			Debug.LogError("not found field info");
		}
	}

	/// <summary>
	/// Without a loaded character the mode stays Story and only an error is shown. Clearing
	/// isContinue makes SetMode scroll to the new mode's start item.
	/// </summary>
	public void ModeChange() {

        if( !Singleton<VAccountManager>.Instance.IsLoadCharacter() ) {
            curMode = ExploreMode.Story;
            CommonPopupManager.Instance.SimpleError( "error_onlyStoryMode" ) ;
            return ;
        }

		if( curMode == ExploreMode.Explore ) {
			curMode = ExploreMode.Story;
		}
		else {
			curMode = ExploreMode.Explore;
		}
        isContinue = false;

		StartCoroutine( SetMode() );
	}

	/// <summary>
	/// Sets the title and swap-button labels, makes the item count the number of zones with the
	/// current mode, and picks the starting item.
	/// </summary>
	IEnumerator SetMode() {
		int maxCount = 10;
        int curIndex = 0;
        if( curMode == ExploreMode.Story ) {
			transform.Find("txt_title").GetComponent<UILabel>().text = Localization.Get("SelectWorld_Story");

            bt_modeSwap.GetChild(0).GetComponent<UILabel>().text = Localization.Get("shortcut_explore");
			bt_modeSwap.GetChild(1).GetComponent<UISprite>().spriteName = "icon_gameMode1";

            bt_cubeReward.gameObject.SetActive( false );
            maxCount = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.FindAll(_z => _z._mode == (int)VGameMode.StoryMode).Count;

            // Clamped to the last item; with 5 story zones and cleared chapter 7, curIndex is 4.
            curIndex = Mathf.Min(maxCount - 1, CutSceneReader.Instance.GetClearedChapter);
        }
		else {
			transform.Find("txt_title").GetComponent<UILabel>().text = Localization.Get("SelectWorld_Explore");

            bt_modeSwap.GetChild(0).GetComponent<UILabel>().text = Localization.Get("shortcut_story");
			bt_modeSwap.GetChild(1).GetComponent<UISprite>().spriteName = "icon_gameMode2";

            bt_cubeReward.gameObject.SetActive( true );
            maxCount = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.FindAll(_z => _z._mode == (int)VGameMode.ExploreMode).Count;

            curIndex = Mathf.Min(maxCount - 1, Singleton<VFieldRewardManager>.Instance.clearAreas);

           // A stored stage index overrides clearAreas; a stored zone 4 gives curIndex 3, and 0
           // means nothing is stored.
           int startIndex = PlayerPrefs.GetInt("LastStageIndex", 0);

           if (startIndex != 0) {
               curIndex = startIndex - 1;
           }
        }

        wrapContent.SetMaxIndex(maxCount);

        // StartScroll runs one frame after SetMaxIndex.
        yield return null;

        if (isContinue == false) {
            wrapContent.StartScroll(false, curIndex);
            isContinue = true;
        }
	}

    /// <summary>
    /// Cube rewards open only in Explore mode; SetMode also hides the button in Story mode.
    /// </summary>
    public void OnClick_GoCubeReward() {

        if( curMode == ExploreMode.Explore ) {
            Singleton<UI_Control>.Instance.UIOn_CubeReward();
        }
    }
}
