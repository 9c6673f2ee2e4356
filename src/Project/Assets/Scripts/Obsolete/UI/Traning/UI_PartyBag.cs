/*
 * Drives an NGUI inventory screen that pairs a scrolling list of character slots with a bag grid
 * and a storage grid, each split into equipment, item and material tabs chosen by tabIndex.
 * Clicking a grid slot opens an item popup and then turns on equipMode or useMode, which narrows
 * the character list into tempUnitList so the player can pick a target. Equipping goes through
 * EquipConfirm and item use through the item manager, and EquipFinish or UseFinish then brings the
 * screen back to normal. A separate sell mode collects unique IDs from the bag grid into uIDList,
 * keeps a running sellPrice and sends them in one reward request. Shared state lives in
 * selectItemID, selectChaID, the mode flags and tabIndex, and most flows end by calling
 * ShowChaSlot, ShowBag or RefreshInven to redraw from the managers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VNetwork;
using HFramework.Net;
using VGameData;
using HFramework;
using System;

public class UI_PartyBag : MonoBehaviour {
	private Transform set_chaslot;
	private Transform set_bag;
	private Transform set_bagContens;
	private Transform tabs;
	private Transform set_items;
	private Transform bt_extension;
	private Transform set_outBox;
	private Transform set_outBoxContens;
	private Transform set_items_outBox;
	private Transform tabs_outBox;
	private Transform bt_extension_outBox;
	public GameObject bt_item;
	public GameObject bt_chaSlot;
	public Transform line_divide;
	/// <summary>
	/// Recycling scroll container whose children are the character slots; its transform is the same
	/// node as set_chaslot.GetChild(0), and it calls SetItemData with a logical list index.
	/// </summary>
	private UIWrapContent wrapContent;
	/// <summary>
	/// Selected tab: 0 equipment, 1 items, 2 materials. It indexes the three-entry count and max
	/// arrays in ShowBag and ShowOutBox, so it must stay within 0..2.
	/// </summary>
	private int tabIndex = 0;
 	private Transform txt_emptyCha;
	/// <summary>
	/// Unique IDs picked in sell mode. OnClick_ItemSlot toggles membership, SelectAll fills it,
	/// ClearSellChecker empties it and SellItemAllConfirm serializes it as the request parameter.
	/// </summary>
	private List<long> uIDList = new List<long>();
	private long equipForHelper = 0;
	/// <summary>
	/// Characters that pass the filter for the selected equipment or item; while equipMode or
	/// useMode is on, SetItemData reads slots from this list instead of partyUnitList.
	/// </summary>
	private List<VPlayerUnit> tempUnitList = new List<VPlayerUnit>();
	/// <summary>
	/// Step counter for the equipment guide; GuideProcess_Equip increments it on every call and
	/// nothing in this class resets it.
	/// </summary>
	private int guideIndex1 = 0;

	/// <summary>
	/// Asset string ID of the last item opened from the item tab, kept so UseFinish and the move
	/// callbacks can find another stack of the same item after the current one runs out.
	/// </summary>
	private string lastSelectStrID = string.Empty;
	
	/// <summary>
	/// Target filter used by ShowChaSlot in use mode; the int argument carries a grade only for
	/// ByExpUp, and the other filters ignore it.
	/// </summary>
	private delegate bool JudgeUseItem(VPlayerUnit _playerUnit, int _grade);
	
	private InvenMode uiMode;
	/// <summary>
	/// Holds every owned unit outside stages and the party list inside stages; set by ShowChaSlot
	/// and null until it first runs, which EquipModeOn checks for.
	/// </summary>
	private List<VPlayerUnit> partyUnitList;
	/// <summary>
	/// Number of real entries the wrap content may show; SetItemData hides slots at or above this
	/// index.
	/// </summary>
	private int partyMaxCount;
	/// <summary>
	/// Unique ID of the character picked as target; 0 means none, and EquipModeOn only moves on to
	/// confirming when it is above 0.
	/// </summary>
	private long selectChaID = 0;
	/// <summary>
	/// Unique ID of the equipment or item currently open in a popup; 0 means none, and ShowChaSlot
	/// stops early in either selection mode when it is 0.
	/// </summary>
	private long selectItemID = 0;
	/// <summary>
	/// While set, the list shows only units that can wear selectItemID, and select arrows replace
	/// the more buttons.
	/// </summary>
	private bool equipMode = false;
	/// <summary>
	/// Counterpart of equipMode for consumable items; ClickPartyIn is ignored while either flag is
	/// set.
	/// </summary>
	private bool useMode = false;
	/// <summary>
	/// Fixed single-character panel shown in place of the scrolling list while a worn item's popup
	/// is open.
	/// </summary>
	private Transform set_fixCha;
    /// <summary>
    /// Toggled by OnClick_SellMode; while on, grid clicks mark items for sale instead of opening
    /// popups.
    /// </summary>
    private bool sellMode = false;
    /// <summary>
    /// Running total of the selling prices of uIDList, shown in set_sellSelected; it goes back to 0
    /// whenever the picks are cleared or the UI closes.
    /// </summary>
    private int sellPrice = 0;

	/// <summary>
	/// Caches the prefab hierarchy by child order: child 0 holds the character list and its empty
	/// text, child 1 the bag and child 2 the storage box, so reordering those children breaks every
	/// lookup here. It also hooks ClickEquipSlot onto each equip button of the fixed character
	/// panel.
	/// </summary>
	void Awake()
	{
		Transform trans = transform;
		txt_emptyCha = trans.GetChild(0).Find("txt_empty");
		set_chaslot = trans.GetChild(0).GetChild(0);
		set_fixCha = trans.Find("set_fixCha");
		Transform equipTrans = set_fixCha.GetChild(0).Find("set_equip");
		for(int i = 0 ; i < equipTrans.childCount ; i++)
		{
			EventDelegate.Add(equipTrans.GetChild(i).GetComponent<UIButton>().onClick, ClickEquipSlot);
		}

		wrapContent = set_chaslot.GetChild(0).GetComponent<UIWrapContent>();
		set_bag = trans.GetChild(1);
		set_bagContens = set_bag.GetChild(0);
		set_items = set_bagContens.GetChild(0);
		tabs = set_bagContens.Find("tabs");
		bt_extension = set_bagContens.Find("bt_extension");
		set_outBox = trans.GetChild(2);
		set_outBoxContens = set_outBox.GetChild(0);
		set_items_outBox = set_outBoxContens.GetChild(0);
		tabs_outBox = set_outBoxContens.Find("tabs");
		bt_extension_outBox = set_outBoxContens.Find("bt_extension");
	}
	
	private void InitChaSlot()
	{
		Transform root = wrapContent.transform;
		// Slots are built only once; later calls find existing children and return, so the slot
		// count is fixed by whether the first call happened inside a stage.
		if(root.childCount > 0) return;

		// Six recycled slots normally and four inside a stage; the wrap content reuses these rows
		// for longer lists.
		int childCount = 6;
		if (Singleton<VUserManager>.Instance.IsStage()) {
			childCount = 4;
		}

		for(int i = 0 ; i < childCount ; i++)
		{
			Transform chaSlot = NGUITools.AddChild(root.gameObject, bt_chaSlot).transform;
			Transform bg = chaSlot.GetChild(0);
	
			// more
			EventDelegate.Add(bg.Find("bt_more").GetComponent<UIButton>().onClick, ClickPortrait);
	
			// select
			Transform set_select = bg.Find("set_select");
			EventDelegate.Add(set_select.GetChild(0).GetComponent<UIButton>().onClick, ClickArrowMark);
	
			// equip
			Transform set_equip = bg.Find("set_equip");
			for(int j = 0 ; j < set_equip.childCount ; j++)
			{
				EventDelegate.Add(set_equip.GetChild(j).GetComponent<UIButton>().onClick, ClickEquipSlot);
			}
	
			// party
			Transform bt_party = bg.Find("bt_party");
			// The party toggle is hidden inside stages, so ClickPartyIn is only wired for slots
			// built outside stages.
			if (Singleton<VUserManager>.Instance.IsStage()) {
				bt_party.gameObject.SetActive(false);
			} else {
				bt_party.gameObject.SetActive(true);
				EventDelegate.Add(bt_party.GetComponent<UIButton>().onClick, ClickPartyIn);
			}
	
	
		}
	
		if(line_divide != null) line_divide.parent = set_chaslot;
	
		// SetItemData is attached after InitScroll, so every later scroll or UpdateItem fills
		// slots through it.
		wrapContent.InitScroll();
		wrapContent.onInitializeItem = SetItemData;
	}

	/// <summary>
	/// Asks the wrap content to redraw every existing slot, passing each child's position as the
	/// index.
	/// </summary>
	public void RefreshMembers()
	{
		for(int i = 0 ; i < wrapContent.transform.childCount ; i++)
		{
			wrapContent.UpdateItem(wrapContent.transform.GetChild(i), i);
		}
	}
	
	//===============================
	// Callback
	//===============================
	private void OnStartUI()
	{
		Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);
		ShowChaSlot(false);
		SetTabIndex(tabIndex);

		if(GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.new_equipment)
		{
			if(uiMode == InvenMode.Bag)
			{
				GuideProcess_Equip();
			}
		}
	}

	/// <summary>
	/// Advances one guide step per call and passes itself as the helper callback, so finishing each
	/// step triggers the next. Step 1 has no target node, step 2 points at the equipment tab, step
	/// 3 at the first bag slot and step 4 at a character's matching equip slot, and step 5 finishes
	/// the guide; later calls match no case and do nothing.
	/// </summary>
	public void GuideProcess_Equip()
	{
		guideIndex1++;
		switch(guideIndex1)
		{
			case 1: GameHelper.Instance.ShowHelperDirect(GameHelper.eHelpType.new_equipment, guideIndex1, null, GuideProcess_Equip); break;
			case 2:
			{
				// With the equipment tab already open, step 2 is skipped by recursing straight
				// into step 3, so guideIndex1 goes from 2 to 3 within one call.
				if(tabIndex == 0)
				{
					GuideProcess_Equip();
					break;
				}
				Transform node = tabs.GetChild(0);
				GameHelper.Instance.ShowHelperDirect(GameHelper.eHelpType.new_equipment, guideIndex1, node, GuideProcess_Equip); break;
			}
			case 3:
			{
				Transform node = set_items.GetChild(0);
				GameHelper.Instance.ShowHelperDirect(GameHelper.eHelpType.new_equipment, guideIndex1, node, GuideProcess_Equip); break;
			}
			case 4:
			{
				// Step 4 needs an equipment piece chosen and at least one character able to wear
				// it; otherwise no helper is shown for this step and the sequence waits for
				// another call.
				if(tempUnitList.Count > 0 && equipMode)
				{
					VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
					if(equipInfo != null)
					{
						int index = equipInfo.m_partIndex;
						Transform chas = set_chaslot.GetChild(0);
						Transform specialCha = null;
						// The loop keeps overwriting specialCha, so the target is the last active
						// slot in child order; the highlighted node is that slot's equip button at
						// the piece's part index.
						for(int i = 0 ; i < chas.childCount ; i++)
						{
							Transform cha = chas.GetChild(i);
							if(cha.gameObject.activeInHierarchy)
							{
								specialCha = cha;
							}
						}
						if(specialCha != null)
						{
							Transform node = specialCha.GetChild(0).Find("set_equip").GetChild(index);
							GameHelper.Instance.ShowHelperDirect(GameHelper.eHelpType.new_equipment, guideIndex1, node, GuideProcess_Equip); break;
						}
					}
				}
				break;
			}
			case 5: GameHelper.Instance.FinishHelper(GameHelper.eHelpType.new_equipment, guideIndex1, null, null, true); break;
		}
	}
	
	/// <summary>
	/// Closing the UI closes every item popup and forgets the sell toggle and its total.
	/// </summary>
	private void OnCloseUI()
	{
		ItemPopupManager.Instance.CloseAllPopup();
        sellMode = false;
        sellPrice = 0;
	}
	
	/// <summary>
	/// Stores the mode, then shows or hides the storage box and the character list to match it.
	/// </summary>
	public void SetModeIndex(InvenMode _mode)
	{
		uiMode = _mode;
		SetMode();
	}
	
	public InvenMode GetMode()
	{
		return uiMode;
	}
	
	/// <summary>
	/// Bag mode hides the storage box and shows the character list; OutBox does the reverse and
	/// draws the storage grid. Any other enum value changes nothing.
	/// </summary>
	private void SetMode()
	{
		switch(uiMode)
		{
		case InvenMode.Bag:
			set_outBox.gameObject.SetActive(false);
			set_chaslot.parent.gameObject.SetActive(true);
			ShowChaSlot(false);
			break;
		case InvenMode.OutBox:
			set_outBox.gameObject.SetActive(true);
			set_chaslot.parent.gameObject.SetActive(false);
			ShowOutBox();
			break;
			
		}
	}
	
	/// <summary>
	/// Wrap content callback where _realIndex is the position in the logical list, not the child
	/// index. Indexes 0..partyMaxCount-1 draw a unit from tempUnitList in equip or use mode and
	/// from partyUnitList otherwise; anything else, e.g. -1, or 4 when partyMaxCount is 4, hides
	/// the slot.
	/// </summary>
	private void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
	{
		if(_realIndex < partyMaxCount && _realIndex >= 0)
		{
			if(equipMode || useMode)
			{
				RefreshChaSlot(_go.transform, tempUnitList[_realIndex], _realIndex);
			}
			else
			{
				RefreshChaSlot(_go.transform, partyUnitList[_realIndex], _realIndex);
			}
		}
		else
		{
			RefreshChaSlot(_go.transform, null, _realIndex);
		}
	}
	
	/// <summary>
	/// Accepts only HUMAN-type units whose grade equals the grade parsed from the item's effect
	/// string ID, so an exp item with grade 3 lists only grade 3 humans.
	/// </summary>
	private bool ByExpUp(VPlayerUnit _playerUnit, int _grade)
	{
		if(_playerUnit.m_Data.m_humanType == (int)PCType.HUMAN
			&& _playerUnit.m_Data.m_grade == _grade)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires HP below maximum. When the next scene is Camp only the HUMAN type qualifies;
	/// elsewhere any humanType value at or above HUMAN does.
	/// </summary>
	private bool ByHpShort(VPlayerUnit _playerUnit, int _grade)
	{
		if(GameManager.Instance.nextSceneName == "Camp")
		{
			if(_playerUnit.m_Data.m_humanType == (int)PCType.HUMAN
				&& _playerUnit.GetHP() < _playerUnit.GetMaxHP())
			{
				return true;
			}
			return false;
		}
		else
		{
			if(_playerUnit.m_Data.m_humanType >= (int)PCType.HUMAN
				&& _playerUnit.GetHP() < _playerUnit.GetMaxHP())
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Requires HUMAN type and MP below maximum, so units with full MP are filtered out.
	/// </summary>
	private bool ByMpShort(VPlayerUnit _playerUnit, int _grade)
	{
		if(_playerUnit.m_Data.m_humanType == (int)PCType.HUMAN
			&& _playerUnit.GetMP() < _playerUnit.GetMaxMP())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gift items target every unit except the RARE type; the grade argument is not read.
	/// </summary>
	private bool ByGift(VPlayerUnit _playerUnit, int _grade)
	{
		if(_playerUnit.m_Data.m_humanType == (int)PCType.RARE)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fallback for effect types with no rule, letting every alive unit through.
	/// </summary>
	private bool ByNoCondition(VPlayerUnit _playerUnit, int _grade)
	{
		return true;
	}
	
	/// <summary>
	/// Restarts the list scrolled to the selected character, using its index in the full unit list
	/// as the start index; when the unit isn't found, IndexOf's -1 is passed on unchanged.
	/// </summary>
	private void ShowChaSlotContinue()
	{
		VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
		List<VPlayerUnit> originList = Singleton<VPlayerManager>.Instance.GetList();
		int idx = originList.IndexOf(playerUnit);
		ShowChaSlot(true, idx);
	}

	/// <summary>
	/// Rebuilds the character list for the current mode: it picks the source list, optionally
	/// filters it into tempUnitList, sets the wrap content's max index and restarts the scroll. In
	/// OutBox mode it returns at once because the list is hidden there.
	/// </summary>
	private void ShowChaSlot(bool _continue, int _startIndex = 0)
	{
		if(uiMode == InvenMode.OutBox) return;
		
		set_chaslot.gameObject.SetActive(true);
		InitChaSlot();
		txt_emptyCha.gameObject.SetActive(false);

		int curPartyCount = Singleton<VPlayerManager>.Instance.GetPartyList().Count;
		
		// 파티원 설정
		if(!Singleton<VUserManager>.Instance.IsStage())
		{
			partyUnitList = Singleton<VPlayerManager>.Instance.GetList();
		}
		else
		{
			partyUnitList = Singleton<VPlayerManager>.Instance.GetPartyList();
		}

        int partyArrayIndex = -1;
		
		// Equip mode keeps alive units whose type and level both allow the piece named by
		// selectItemID.
		if(equipMode)
		{
			if(selectItemID == 0)
			{
				Debug.Log("There is No select Item");
				return;
			}
			tempUnitList.Clear();
			
			int playerCount = partyUnitList.Count;
			VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);

			if(equipInfo == null)
			{
				return;
			}
			
			for(int i = 0 ; i < playerCount ; i++)
			{
				if(!partyUnitList[i].IsAliveType())
				{
					continue;
				}
				bool isPossible = (partyUnitList[i].IsEquipPossibleType(equipInfo) && partyUnitList[i].IsEquipPossibleLevel(equipInfo));
				if(isPossible)
				{
					tempUnitList.Add(partyUnitList[i]);
				}
			}
			
			// With nobody eligible, every slot is hidden, the non-wearable message appears and the
			// max index drops to 0, so scrolling reveals no rows.
			if(tempUnitList.Count == 0)
			{
				Transform root = wrapContent.transform;
				for(int j = 0 ; j < root.childCount ; j++)
				{
					RefreshChaSlot(root.GetChild(j), null, 0);
				}
				txt_emptyCha.GetComponent<UILabel>().text = Localization.Get("msg_nonwearable");
				txt_emptyCha.gameObject.SetActive(true);
				
				wrapContent.HideDivideItem();
				wrapContent.SetMaxIndex(0);
				
				return;
			}
			partyMaxCount = tempUnitList.Count;
			wrapContent.SetMaxIndex(partyMaxCount);
			partyArrayIndex = partyMaxCount;
		}
		else if(useMode)
		{
			if(selectItemID == 0)
			{
				Debug.Log("There is No select Item");
				return;
			}
			tempUnitList.Clear();
			
			int playerCount = partyUnitList.Count;
			VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(selectItemID);
			if(itemInfo == null)
			{
				return;
			}
			
			// The filter is chosen by the item's effect type, and only REWARD_EXP supplies a
			// grade, parsed from the asset's effect string ID.
			JudgeUseItem judge = null;
			int idx = 0;
			switch(itemInfo.m_Asset._effect_type)
			{
				case "REWARD_EXP":
					idx = itemInfo.m_Asset._effect_strID.ToInt();
					judge = ByExpUp;
					break;
				case "GAIN_FRIENDSHIP":
					judge = ByGift;
					break;
				case "RECOVERY_HP":
					judge = ByHpShort;
					break;
				case "RECOVERY_MP":
					judge = ByMpShort;
					break;
				default:
					judge = ByNoCondition;
					break;
			}
			
			for(int i = 0 ; i < playerCount ; i++)
			{
				if(!partyUnitList[i].IsAliveType())
				{
					continue;
				}
				bool isPossible = judge(partyUnitList[i], idx);
				if(isPossible)
				{
					tempUnitList.Add(partyUnitList[i]);
				}
			}
			
			// With no eligible target, every slot is hidden and the non-usable message is shown.
			if(tempUnitList.Count == 0)
			{
				Transform root = wrapContent.transform;
				for(int j = 0 ; j < root.childCount ; j++)
				{
					RefreshChaSlot(root.GetChild(j), null, 0);
				}
				txt_emptyCha.GetComponent<UILabel>().text = Localization.Get("msg_nonusable");
				txt_emptyCha.gameObject.SetActive(true);
				
				wrapContent.HideDivideItem();
				
				return;
			}
			partyMaxCount = tempUnitList.Count;
			wrapContent.SetMaxIndex(partyMaxCount);
			partyArrayIndex = partyMaxCount;
		}
		else
		{
			// Normal mode lists partyUnitList in full; in camp the scroll covers every entry,
			// elsewhere the max index is fixed at 4.
			partyMaxCount = partyUnitList.Count;
			if(Singleton<VUserManager>.Instance.IsCamp())
			{
				wrapContent.SetMaxIndex(partyMaxCount);
				
				partyArrayIndex = curPartyCount;
			}
			else
			{
				wrapContent.SetMaxIndex(4);
				
				partyArrayIndex = 4;
			}
		}

		// Four or fewer entries never request a continued scroll; e.g. 3 eligible units always
		// start with _continue false.
		if(partyMaxCount <= 4) _continue = false;
		wrapContent.StartScroll(_continue, _startIndex);
	}
	
	// _trans : 전달받는 캐릭터 transform
	// _playerUnit : UI에 넣기 위한 VPlayerUnit
	private void RefreshChaSlot(Transform _trans, VPlayerUnit _playerUnit, int _index)
	{
		Transform bg = _trans.GetChild(0);
		Transform blank = _trans.GetChild(1);
		
		if(_playerUnit == null)
		{
			_trans.gameObject.SetActive(false);
			return;
		}
		
		_trans.gameObject.SetActive(true);
		bg.gameObject.SetActive(true);
		blank.gameObject.SetActive(false);
		_trans.GetComponent<ButtonHelper_Long>().index = _playerUnit.m_Data.m_uniqID;
		
		Transform set_equip = bg.Find("set_equip");
	
		UILabel chaName = bg.Find("txt_chaName").GetComponent<UILabel>();
		UILabel level = bg.Find("txt_level").GetComponent<UILabel>();
		UILabel job = bg.Find("txt_job").GetComponent<UILabel>();
		int pcType = _playerUnit.m_Data.m_humanType;
		Transform portrait = bg.Find("icon_cha");
		Transform grade = bg.Find("set_stat/set_humanType");
		
		chaName.text = _playerUnit.GetChaNameString();
		
		chaName.color = Singleton<VPlayerManager>.Instance.GetNameColor(_playerUnit.m_Data.m_humanType);
		level.text = _playerUnit.GetLevelString();
		job.text = Localization.Get(_playerUnit.GetJobKeyString());
		
		bg.Find("icon_bonus").gameObject.SetActive(_playerUnit.m_Data.m_increasePoint > 0);
		
		UISprite snPortrait = portrait.GetComponent<UISprite>();
		// Dead units show the shared dead sprite at 30% alpha instead of their own portrait.
		if(_playerUnit.IsAliveType())
		{
			snPortrait.spriteName = _playerUnit.GetResName();
			snPortrait.color = Color.white;
		}
		else
		{
			snPortrait.spriteName = "dead";
			snPortrait.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
		}
		portrait.GetChild(0).GetComponent<UISprite>().spriteName = "gradeL_" + _playerUnit.m_Data.m_grade;
		
		Transform set_gauge = bg.Find("set_stat/gauge");
		Transform hpGauge = set_gauge.GetChild(0);
		int curHp = _playerUnit.GetHP();
		int maxHp = _playerUnit.GetMaxHP();
		// In camp, units with humanType above HUMAN show full bars and max / max text whatever
		// their current HP; e.g. 40 of 120 HP still reads 120 / 120.
		if(Singleton<VUserManager>.Instance.IsCamp() && _playerUnit.m_Data.m_humanType > (int)PCType.HUMAN) {
			hpGauge.GetComponent<UIProgressBar>().value = 1.0f;
			hpGauge.GetChild(2).GetComponent<UILabel>().text = maxHp + " / " + maxHp;
		}
		else {
			hpGauge.GetComponent<UIProgressBar>().value = (float)curHp / (float)maxHp;
			hpGauge.GetChild(2).GetComponent<UILabel>().text = curHp + " / " + maxHp;
		}
		
		Transform mpGauge = set_gauge.GetChild(1);
		int curMp = _playerUnit.GetMP();
		int maxMp = _playerUnit.GetMaxMP();
		if(Singleton<VUserManager>.Instance.IsCamp() && _playerUnit.m_Data.m_humanType > (int)PCType.HUMAN) {
			mpGauge.GetComponent<UIProgressBar>().value = 1.0f;
			mpGauge.GetChild(2).GetComponent<UILabel>().text = maxMp + " / " + maxMp;
		}
		else {
			mpGauge.GetComponent<UIProgressBar>().value = (float)curMp / (float)maxMp;
			mpGauge.GetChild(2).GetComponent<UILabel>().text = curMp + " / " + maxMp;
		}
		
		Transform setExp = bg.Find("set_exp");
		// The exp block is only filled while it is visible, which UseModeOn sets up for REWARD_EXP
		// items.
		if(setExp.gameObject.activeInHierarchy)
		{
			int curLv = _playerUnit.GetLevel();
			int dataMaxLv = _playerUnit.GetMaxLevel();
			setExp.GetChild(0).GetComponent<UILabel>().text = "LV." + curLv + " / " + dataMaxLv;
			
			string expText = string.Empty;
			// Below the level cap the text names the next level and the remaining exp,
			// GetNeedExp(curLv + 1) minus m_exp; e.g. 450 needed for level 10 with 300 held shows
			// 150. At the cap it reads MAX with a full bar.
			if(curLv < dataMaxLv)
			{
				expText = string.Format(Localization.Get("Remain_Exp"), curLv + 1) + " " + (_playerUnit.GetNeedExp(curLv + 1) - _playerUnit.m_Data.m_exp);
				setExp.GetChild(1).GetComponent<UIProgressBar>().value = _playerUnit.GetExpRatio();
			}
			else
			{
				expText = "MAX";
				setExp.GetChild(1).GetComponent<UIProgressBar>().value = 1.0f;
			}
			setExp.GetChild(2).GetComponent<UILabel>().text = expText;
		}
		
		if(Singleton<VUserManager>.Instance.IsCamp())
		{
			SetPartyState(bg, _playerUnit.IsPartyMember(false));
		}

		Color blackColor = new Color(1, 1, 1, 0.25f);
		// Covers part indexes 0..4 and expects set_equip to have at least five children in the
		// same order as m_partIndex.
		for (int i = 0; i < 5; i++) {
			VGEquipInfo equipInfo = _playerUnit.m_Equip.GetItem(i);
			Transform slot = set_equip.GetChild(i);
			Transform item = slot.GetChild(0);
			Transform base_ = slot.GetChild(1);
			
			//각 칸마다 장비 장착 가능여부 표시
			VGEquipInfo tempItem = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			// The dim tint applies to every part except the selected piece's own, e.g. a piece
			// with m_partIndex 2 tints only the third slot cyan, and with no piece selected all
			// five stay dim.
			if (tempItem != null) {
				// 장비 선택중일 땐 착용칸마다 색깔 표시
				if (tempItem.m_partIndex == i) {
					base_.GetComponent<UISprite>().color = Color.cyan;
				} else {
					base_.GetComponent<UISprite>().color = blackColor;
				}
			} else {
				base_.GetComponent<UISprite>().color = blackColor;
			}

			// 장착한 장비
			if(equipInfo.IsValid())
			{
				item.GetComponent<UISprite>().spriteName = equipInfo.m_Asset._res_name;
				item.GetChild(0).GetComponent<UISprite>().spriteName = "gradeEquip_" + equipInfo.m_Asset._equip_grade;
			}
			else
			{
				set_equip.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = "itembase"+i;
				item.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
			}
		}
	}

	
	// 아이템 착용
	public void EquipFinish()
	{
		equipMode = false;
		ShowChaSlot(false,0);
		ShowBag();
	}

	// 경험치 아이템 적용
	public void UseExpPotion(VPlayerUnit _player, int _oldLv, int _newLv, float _oldRatio, float _newRatio)
	{
		Transform wrapBase = wrapContent.transform;
		Transform selectedTrans = null;
		for(int i = 0 ; i < wrapBase.childCount ; i++)
		{
			Transform child = wrapBase.GetChild(i);

			if(!child.gameObject.activeInHierarchy){
				continue;
			}

			if(child.GetComponent<ButtonHelper_Long>().index == selectChaID)
			{
				UISprite sn = child.Find("bg").GetComponent<UISprite>();
				UIRefreshManager.Instance.ShowSettingEf(child.position, sn.width, sn.height);
				selectedTrans = child;
				break;
			}
		}

		if(selectedTrans == null) return;
		
		// Number of full bar wraps to animate; e.g. going from level 3 to 5 gives 2.
		int overLvCount = _newLv - _oldLv;

		Transform set_exp = selectedTrans.GetChild(0).Find("set_exp");
		set_exp.GetChild(2).gameObject.SetActive(false);
		GameManager.Instance.DisableInput(true);
		StartCoroutine(GaugeAnimation_Coroutine(set_exp.GetChild(1).GetComponent<UIProgressBar>(), 0.5f, _oldRatio, _newRatio, overLvCount
			, new Action<int>( (lv) => {
				set_exp.GetChild(0).GetComponent<UILabel>().text = "LV." + (_newLv - lv) + " / " + _player.GetMaxLevel();
			})
			, () => { set_exp.GetChild(2).gameObject.SetActive(true); UseFinish(); GameManager.Instance.DisableInput(false); }
			));
	}

	/// <summary>
	/// Moves the bar at a constant rate so the whole distance, including _overCount full wraps,
	/// takes _duration seconds. Example: from 0.4 to 0.2 with 2 wraps in 0.5 s covers 1.8 units at
	/// 3.6 per second; each time the value passes 1 it drops by 1 and _overCount falls, which also
	/// lowers the loop bound, until the value reaches 0.2 after the last wrap.
	/// </summary>
	public IEnumerator GaugeAnimation_Coroutine(UIProgressBar _gauge, float _duration
		, float _curValue, float _targetValue, int _overCount, Action<int> _action, Action _finishAction)
	{
		_gauge.value = _curValue;

		float addPoint = (_targetValue + _overCount - _curValue) / _duration;

		while (_curValue < _targetValue + _overCount)
		{
			_curValue += addPoint * Time.deltaTime;

			// Subtracting exactly 1 keeps the fractional progress into the next level instead of
			// restarting it at zero.
			if(_curValue > 1f)
			{
				_curValue--;
				_overCount--;

				if(_action != null)
				{
					_action(_overCount);
				}
			}

			_gauge.value = _curValue;
			
			yield return null;
		}

		// Snaps to the exact target, since the last frame normally overshoots it.
		_gauge.value = _targetValue;
		_finishAction();
	}

	/// <summary>
	/// After a move to the bag, reopens the detail popup for another material-storage stack with
	/// the same string ID if one remains, and otherwise closes all popups; the inventory is redrawn
	/// either way.
	/// </summary>
	private void MoveFinishToBag()
	{
		if(Singleton<VItemManager>.Instance.GetCountByStrID((int)StorageType.Material, lastSelectStrID) <= 0)
		{
			ItemPopupManager.Instance.CloseAllPopup();
		}
		else
		{
			VGItemInfo item = Singleton<VItemManager>.Instance.FindStrID((int)StorageType.Material, lastSelectStrID);
			if(item != null)
			{
				selectItemID = item.GetUniqID();
				ItemPopupManager.Instance.StartPopup((int)StorageType.Item, selectItemID, OnPopDetailOff_OutBox, 0, true);
			}
		}
		RefreshInven();
	}

	/// <summary>
	/// Same pattern for a move to storage: it looks for another item-storage stack with
	/// lastSelectStrID and reopens it with the bag close callback.
	/// </summary>
	private void MoveFinishToStorage()
	{
		if(Singleton<VItemManager>.Instance.GetCountByStrID((int)StorageType.Item, lastSelectStrID) <= 0)
		{
			ItemPopupManager.Instance.CloseAllPopup();
		}
		else
		{
			VGItemInfo item = Singleton<VItemManager>.Instance.FindStrID((int)StorageType.Item, lastSelectStrID);
			if(item != null)
			{
				selectItemID = item.GetUniqID();
				ItemPopupManager.Instance.StartPopup((int)StorageType.Equip, selectItemID, OnPopDetailOff, 0, true);
			}
		}
		RefreshInven();
	}
	
	// 아이템 사용
	public void UseFinish()
	{
		Debug.Log("UseFinish");
		if(Singleton<VItemManager>.Instance.GetCountByStrID((int)StorageType.Item, lastSelectStrID) <= 0)
		{
			UseModeOff();
			ItemPopupManager.Instance.CloseAllPopup();
			ShowBag();
		}
		else
		{
			VGItemInfo item = Singleton<VItemManager>.Instance.FindStrID((int)StorageType.Item, lastSelectStrID);
			if(item != null)
			{
				selectItemID = item.GetUniqID();
				ItemPopupManager.Instance.StartPopup((int)StorageType.Equip, selectItemID, OnPopDetailOff, 0, false);

				switch(item.m_Asset._effect_type)
				{
				case "GAIN_FRIENDSHIP":
				case "REWARD_EXP":
				case "RECOVERY_MP":
				case "RECOVERY_HP":
					ItemPopupManager.Instance.UseItem_UniqID(selectItemID);
					break;
				}
			}
		}
	}

    /// <summary>
    /// Draws the storage grid for the current tab with the same slot rules as ShowBag. Storage has
    /// no material view: on tab 2 it hides the grid and the extension button, shows the empty text
    /// and returns before any label is updated.
    /// </summary>
    private void ShowOutBox()
    {
		bool isInit = false;
		
		int[] maxArr = new int[]{
			Singleton<VUserManager>.Instance.GetMaxSlot_Equip_Storage(),
			Singleton<VUserManager>.Instance.GetMaxSlot_Item_Storage(),
			100};
			
		int[] countArr = new int[]{
			Singleton<VEquipManager>.Instance.m_inven_Storage.Count,
			Singleton<VItemManager>.Instance.m_inven_Storage.Count,
			Singleton<VMaterialManager>.Instance.m_itemList.Count};

		if(tabIndex == 0)
		{
			// 장비 정렬(희귀도, 레벨)
			Singleton<VEquipManager>.Instance.m_inven_Storage.Sort((VGEquipInfo a, VGEquipInfo b) => {
				int result = a.m_Asset._equip_grade.CompareTo(b.m_Asset._equip_grade);
				if(result == 1) return -1;
				else if(result == -1) return 1;

				result = b.AssetNeedLevel.CompareTo(a.AssetNeedLevel);
				if(result == 0){
					result = a.GetUniqID().CompareTo(b.GetUniqID());
				}
				return result;
			});
		}
		else if(tabIndex ==2)
		{
			set_items_outBox.gameObject.SetActive(false);
			bt_extension_outBox.gameObject.SetActive(false);
			set_outBox.Find("txt_empty").gameObject.SetActive(true);
			return;
		}

		set_items_outBox.gameObject.SetActive(true);
		bt_extension_outBox.gameObject.SetActive(true);
		set_outBox.Find("txt_empty").gameObject.SetActive(false);
		
		int count = countArr[tabIndex];
		int maxCount = maxArr[tabIndex];

		for(int i = 0 ; i < set_items_outBox.childCount ; i++)
		{
			set_items_outBox.GetChild(i).gameObject.SetActive(false);
		}
		
		// Slots are created on demand up to the tab's capacity and reused afterwards; every slot
		// was hidden just above, so slots beyond the current capacity stay hidden.
		for(int i = 0 ; i < maxCount ; i++)
		{
			Transform item = null;
			if(set_items_outBox.childCount <= i)
			{	
				isInit = true;
				// New slots get their click handler only at creation, so a reused slot never gains
				// a second handler.
				item = NGUITools.AddChild(set_items_outBox.gameObject, bt_item).transform;
				item.GetChild(2).gameObject.SetActive(true);
				
				EventDelegate.Add(item.GetComponent<UIButton>().onClick, OnClick_ItemSlot);
			}
			else
			{
				item = set_items_outBox.GetChild(i);
			}
			
			item.gameObject.SetActive(true);
			
			Transform icon = item.GetChild(0);
			UISprite baseSn = icon.GetChild(0).GetComponent<UISprite>();
			// Slots 0..count-1 show entries; the rest are empty placeholders with index 0, which
			// the click handlers treat as no item.
			if(i < count)
			{
				long uniqID = 0;
				string iconName = string.Empty;
				string gradeBgName = string.Empty;
				string level = string.Empty;
				bool isNewItem = false;
				int rank = 0;
				
				icon.gameObject.SetActive(true);
				UISprite iconSn = item.GetChild(0).GetComponent<UISprite>();
				
				switch(tabIndex)
				{
				case 0:
					VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.m_inven_Storage[i];
					rank = equipInfo.m_Asset._equip_grade;
					uniqID = equipInfo.GetUniqID();
					iconName = equipInfo.m_Asset._res_name;
					
					gradeBgName = "gradeEquip_" + rank;
					item.GetChild(1).gameObject.SetActive(true);
					item.GetChild(1).GetComponent<UISprite>().spriteName = gradeBgName;
					
					baseSn.color = GameManager.Instance.GetGradeColor(rank);
					
					if(equipInfo.m_Asset._is_unique == 1) 
					{
						iconSn.Bright(true);
						level = "Uniq"; 
					}
					else 
					{ 
						iconSn.Bright(false);
						level = "LV." + equipInfo.AssetNeedLevel; 
					}
					isNewItem = Singleton<VEquipManager>.Instance.IsNewItemID(uniqID);
					break;
				
				case 1:
					VGItemInfo itemInfo = Singleton<VItemManager>.Instance.m_inven_Storage[i];
					uniqID = itemInfo.GetUniqID();
					iconName = itemInfo.m_Asset._res_name;
					
					item.GetChild(1).gameObject.SetActive(false);
					item.GetChild(1).gameObject.SetActive(false);
					iconSn.Bright(false);
					
					baseSn.color = GameManager.Instance.GetGradeColor(0);
					
					level = string.Empty;
					isNewItem = Singleton<VItemManager>.Instance.IsNewItemID(uniqID);
					break;
				case 2:
					break;
				}
				
				item.GetComponent<ButtonHelper_Long>().index = uniqID;
				iconSn.spriteName = iconName;
				item.GetChild(2).GetComponent<UILabel>().text = level;
				
				Transform text_new = item.Find("txt_new");
				if(text_new != null)
				{
					if(isNewItem){
						text_new.gameObject.SetActive(true);
					}
					else{
						text_new.gameObject.SetActive(false);
					}
				}
				else
				{
					Debug.Log("not found new label object");
				}
			}
			else
			{
				item.GetComponent<ButtonHelper_Long>().index = 0;
				icon.gameObject.SetActive(false);
				item.GetChild(1).GetComponent<UISprite>().spriteName = string.Empty;
				item.GetChild(2).GetComponent<UILabel>().text = string.Empty;
				item.Find("txt_new").gameObject.SetActive(false);
			}
		}

		// Positions are recomputed only when this pass created a slot, with maxCount, 5 and 100.0f
		// passed to the layout helper.
		if(isInit)
		{
			for(int i = 0 ; i < set_items_outBox.childCount ; i++)
			{
				Transform item = set_items_outBox.GetChild(i);
				item.localPosition = GameManager.Instance.SetIconArrayPosXY(maxCount, 5, i, 100.0f, 100.0f);
			}
		}
		
		set_items_outBox.GetComponent<UIScrollView>().ResetPosition();
		
		for(int i = 0 ; i < tabs_outBox.childCount ; i++)
		{
			if(i != 2) tabs_outBox.GetChild(i).GetChild(2).GetComponent<UILabel>().text = countArr[i] + " / " + maxArr[i];
			else tabs_outBox.GetChild(i).GetChild(2).GetComponent<UILabel>().text = countArr[i].ToString();
		}
		
		bt_extension_outBox.GetChild(0).GetComponent<UILabel>().text = countArr[tabIndex] + " / " + maxArr[tabIndex];
	}

	/// <summary>
	/// Leaves sell mode first, because slots are reused by position and the check marks and uIDList
	/// would no longer match the redrawn grid; then redraws the bag and, in OutBox mode, the
	/// storage.
	/// </summary>
	public void RefreshInven()
	{
        if (sellMode)
        {
            sellMode = false;
            CancelSellMode();
        }
		ShowBag();
		if(uiMode == InvenMode.OutBox)
		{
			ShowOutBox();
		}
	}
	
	// 장비를 보여주는 함수
	private void ShowBag()
	{
		bool isInit = false;
		
		int[] maxArr = new int[]{
			Singleton<VUserManager>.Instance.GetMaxSlot_Equip(),
			Singleton<VUserManager>.Instance.GetMaxSlot_Item(),
			100};
			
		int[] countArr = new int[]{
			Singleton<VEquipManager>.Instance.m_inven_Bag.Count,
			Singleton<VItemManager>.Instance.m_inven_Bag.Count,
			Singleton<VMaterialManager>.Instance.m_itemList.Count};
			
		if(tabIndex == 0)
		{
			// 장비 정렬(희귀도, 레벨)
			Singleton<VEquipManager>.Instance.m_inven_Bag.Sort((VGEquipInfo a, VGEquipInfo b) => {
				int result = a.m_Asset._equip_grade.CompareTo(b.m_Asset._equip_grade);
				if(result == 1) return -1;
				else if(result == -1) return 1;

				result = b.AssetNeedLevel.CompareTo(a.AssetNeedLevel);
				if(result == 0){
					result = a.GetUniqID().CompareTo(b.GetUniqID());
				}
				return result;
			});
		}

		int count = countArr[tabIndex];
		int maxCount = maxArr[tabIndex];

		for(int i = 0 ; i < set_items.childCount ; i++)
		{
			set_items.GetChild(i).gameObject.SetActive(false);
		}
		
		for(int i = 0 ; i < maxCount ; i++)
		{
			Transform item = null;
			if(set_items.childCount <= i)
			{
				isInit = true;
				item = NGUITools.AddChild(set_items.gameObject, bt_item).transform;
				item.GetChild(2).gameObject.SetActive(true);
				
				EventDelegate.Add(item.GetComponent<UIButton>().onClick, OnClick_ItemSlot);
			}
			else
			{
				item = set_items.GetChild(i);
			}
			
			item.gameObject.SetActive(true);
			
			Transform icon = item.GetChild(0);
			UISprite baseSn = icon.GetChild(0).GetComponent<UISprite>();
			
			if(i < count)
			{
				long uniqID = 0;
				string iconName = string.Empty;
				string gradeBgName = string.Empty;
				string level = string.Empty;
				bool isNewItem = false;
				int rank = 0;
				
				icon.gameObject.SetActive(true);
				UISprite iconSn = item.GetChild(0).GetComponent<UISprite>();
				
				switch(tabIndex)
				{
				case 0:
					VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.m_inven_Bag[i];
					rank = equipInfo.m_Asset._equip_grade;
					uniqID = equipInfo.GetUniqID();
					iconName = equipInfo.m_Asset._res_name;
					
					gradeBgName = "gradeEquip_" + rank;
					item.GetChild(1).gameObject.SetActive(true);
					item.GetChild(1).GetComponent<UISprite>().spriteName = gradeBgName;
					
					baseSn.color = GameManager.Instance.GetGradeColor(rank);
					
					if(equipInfo.m_Asset._is_unique == 1) 
					{
						iconSn.Bright(true);
						level = "Uniq"; 
					}
					else 
					{ 
						iconSn.Bright(false);
						level = "LV." + equipInfo.AssetNeedLevel; 
					}
					isNewItem = Singleton<VEquipManager>.Instance.IsNewItemID(uniqID);
					break;
				
				case 1:
					VGItemInfo itemInfo = Singleton<VItemManager>.Instance.m_inven_Bag[i];
					uniqID = itemInfo.GetUniqID();
					iconName = itemInfo.m_Asset._res_name;
					
					item.GetChild(1).gameObject.SetActive(false);
					item.GetChild(1).gameObject.SetActive(false);
					iconSn.Bright(false);
					
					baseSn.color = GameManager.Instance.GetGradeColor(0);
					
					level = string.Empty;
					isNewItem = Singleton<VItemManager>.Instance.IsNewItemID(uniqID);
					break;
				
				case 2:
					VGMaterialInfo materialInfo = Singleton<VMaterialManager>.Instance.m_itemList[i];
					uniqID = materialInfo.GetUniqID();
					item.GetChild(1).gameObject.SetActive(false);
					iconSn.Bright(false);
					baseSn.color = GameManager.Instance.GetGradeColor(0);
					iconName = materialInfo.m_Asset._res_name;
					// Materials show their stack size instead of a level, e.g. x 7.
					level = "x " + materialInfo.m_Data.m_count;
					isNewItem = Singleton<VMaterialManager>.Instance.IsNewItemID(uniqID);
					break;
				}
				
				item.GetComponent<ButtonHelper_Long>().index = uniqID;
				iconSn.spriteName = iconName;
				item.GetChild(2).GetComponent<UILabel>().text = level;
				Transform text_new = item.Find("txt_new");
				if(text_new != null)
				{
					if(isNewItem){
						text_new.gameObject.SetActive(true);
					}
					else{
						text_new.gameObject.SetActive(false);
					}
				}
				else
				{
					Debug.Log("not found new label object");
				}
			}
			else
			{
				item.GetComponent<ButtonHelper_Long>().index = 0;
				icon.gameObject.SetActive(false);
				item.GetChild(1).GetComponent<UISprite>().spriteName = string.Empty;
				item.GetChild(2).GetComponent<UILabel>().text = string.Empty;
				item.Find("txt_new").gameObject.SetActive(false);
			}
		}

		if(isInit)
		{
			for(int i = 0 ; i < set_items.childCount ; i++)
			{
				Transform item = set_items.GetChild(i);
				item.localPosition = GameManager.Instance.SetIconArrayPosXY(maxCount, 5, i, 100.0f, 100.0f);
			}
		}
		
		set_items.GetComponent<UIScrollView>().ResetPosition();
		
		// Each tab header gets its own count, with capacity shown except for materials: e.g. 12 /
		// 30 for items but just 57 for materials.
		for(int i = 0 ; i < tabs.childCount ; i++)
		{
			if(i != 2) tabs.GetChild(i).GetChild(2).GetComponent<UILabel>().text = countArr[i] + " / " + maxArr[i];
			else tabs.GetChild(i).GetChild(2).GetComponent<UILabel>().text = countArr[i].ToString();
		}
		
		bt_extension.GetChild(0).GetComponent<UILabel>().text = countArr[tabIndex] + " / " + maxArr[tabIndex];
	}
	
	/// <summary>
	/// Switching tabs redraws the grids, always cancels sell mode and switches every character slot
	/// between the equip-slot view on tab 0 and the stat view on tabs 1 and 2. The material tab
	/// also hides the extension and sell buttons, matching OnClick_SellMode ignoring tab 2.
	/// </summary>
	private void SetTabIndex(int _index)
	{
		tabIndex = _index;
		
		ShowBag();
		if(uiMode == InvenMode.OutBox)
		{
			ShowOutBox();
		}
		
		Transform wrapBase = wrapContent.transform;

        sellMode = false;
        CancelSellMode();

		switch(tabIndex)
		{
		case 0: // 장비
			for(int i = 0 ; i < wrapBase.childCount ; i++)
			{
				Transform trans = wrapBase.GetChild(i).GetChild(0);
				trans.Find("set_stat").gameObject.SetActive(false);
				trans.Find("set_equip").gameObject.SetActive(true);
				trans.Find("set_exp").gameObject.SetActive(false);
			}
			bt_extension.gameObject.SetActive(true);
            set_bagContens.Find("bt_sell").gameObject.SetActive(true);
			break;
		case 1: // 아이템
			for(int i = 0 ; i < wrapBase.childCount ; i++)
			{
				Transform trans = wrapBase.GetChild(i).GetChild(0);
				trans.Find("set_stat").gameObject.SetActive(true);
				trans.Find("set_equip").gameObject.SetActive(false);
				trans.Find("set_exp").gameObject.SetActive(false);
			}
			bt_extension.gameObject.SetActive(true);
            set_bagContens.Find("bt_sell").gameObject.SetActive(true);
			break;
		case 2: // 재료
			for(int i = 0 ; i < wrapBase.childCount ; i++)
			{
				Transform trans = wrapBase.GetChild(i).GetChild(0);
				trans.Find("set_stat").gameObject.SetActive(true);
				trans.Find("set_equip").gameObject.SetActive(false);
				trans.Find("set_exp").gameObject.SetActive(false);
			}
			bt_extension.gameObject.SetActive(false);
            set_bagContens.Find("bt_sell").gameObject.SetActive(false);
			break;
		}
	}
	
	//===============================
	// UIEvents
	//===============================
	public void PopDetailOn()
	{
		Transform item = UIButton.current.transform;
		selectItemID = item.GetComponent<ButtonHelper_Long>().index;
		if(selectItemID == 0)
		{
			return;
		}

		// Stays Item on the material tab, so those clicks take the non-material branch below.
		int invenType = (int)StorageType.Item;
		
		switch(tabIndex)
		{
		case 0:	
			VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			invenType = equipInfo.m_Data.m_invenType;
			break;
		
		case 1:
			VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(selectItemID);
			invenType = itemInfo.m_Data.m_invenType;
			lastSelectStrID = itemInfo.m_Asset._str_ID;
			break;
		}
		
		// Both modes open the same popups; they differ only in the follow-up call, character mode
		// off in the bag and storage mode in the storage box.
		if(uiMode == InvenMode.Bag)
		{
			if(invenType == (int)StorageType.Material)
			{
				set_outBoxContens.gameObject.SetActive(false);
				tabs_outBox.gameObject.SetActive(false);
				ItemPopupManager.Instance.StartPopup((int)StorageType.Item, selectItemID, OnPopDetailOff_OutBox, 0, uiMode == InvenMode.OutBox);
			}
			else
			{
				set_bagContens.gameObject.SetActive(false);
				tabs.gameObject.SetActive(false);
				ItemPopupManager.Instance.StartPopup((int)StorageType.Equip, selectItemID, OnPopDetailOff, 0, uiMode == InvenMode.OutBox);
				ItemPopupManager.Instance.SelectCharacterMode(false);
			}
		}
		else
		{
			if(invenType == (int)StorageType.Material)
			{
				set_outBoxContens.gameObject.SetActive(false);
				tabs_outBox.gameObject.SetActive(false);
				ItemPopupManager.Instance.StartPopup((int)StorageType.Item, selectItemID, OnPopDetailOff_OutBox, 0, uiMode == InvenMode.OutBox);
			}
			else
			{
				set_bagContens.gameObject.SetActive(false);
				tabs.gameObject.SetActive(false);
				ItemPopupManager.Instance.StartPopup((int)StorageType.Equip, selectItemID, OnPopDetailOff, 0, uiMode == InvenMode.OutBox);
				ItemPopupManager.Instance.SelectOutBoxMode();
			}
		}
	}

	/// <summary>
	/// Closes the worn-item view: restores the scrolling list, hides the fixed panel and clears the
	/// character. If the equipment popup is still open, equipMode is forced false so EquipModeOn
	/// takes its entry branch and filters the list again for the still-selected piece.
	/// </summary>
	public void OnPopDetailOff_ChaSlot()
	{
		set_chaslot.gameObject.SetActive(true);
		set_fixCha.gameObject.SetActive(false);

		selectChaID = 0;
		ItemPopupManager.Instance.SelectCharacterMode(false);
		if(ItemPopupManager.Instance.IsOpenPopup((int)StorageType.Equip))
		{
			equipMode = false;
			EquipModeOn();
		}
	}
	
	/// <summary>
	/// Close callback for equipment and item popups: clears the selection, closes the worn-item
	/// popup index, shows the bag again, leaves the mode that belongs to the tab and redraws.
	/// </summary>
	public void OnPopDetailOff()
	{
		selectItemID = 0;
		ItemPopupManager.Instance.ClosePopupIndex((int)StorageType.Item);

		set_bagContens.gameObject.SetActive(true);
		tabs.gameObject.SetActive(true);

		switch(tabIndex)
		{
			case 0: EquipModeOff(); break;
			case 1: UseModeOff(); break;
		}

		RefreshInven();
	}
	
	/// <summary>
	/// Storage-side close callback; it restores the storage panel and tabs, then leaves modes and
	/// redraws as OnPopDetailOff does.
	/// </summary>
	public void OnPopDetailOff_OutBox()
	{
		selectItemID = 0;
		set_outBoxContens.gameObject.SetActive(true);
		tabs_outBox.gameObject.SetActive(true);
		
		switch(tabIndex)
		{
			case 0: EquipModeOff(); break;
			case 1: UseModeOff(); break;
		}
		
		RefreshInven();
	}

	/// <summary>
	/// Does nothing while equip mode is off, so close callbacks can call it unconditionally.
	/// Otherwise it restores the more and party buttons, hides the select arrows and the equip
	/// cancel button, and rebuilds the unfiltered list.
	/// </summary>
	private void EquipModeOff()
	{
		if(!equipMode)
		{
			return;
		}

		equipMode = false;
		selectChaID = 0;

		Transform wrapBase = wrapContent.transform;
		for(int i = 0 ; i < wrapBase.childCount ; i++)
		{
			Transform item = wrapBase.GetChild(i);
			Transform bg = item.GetChild(0);
			bg.Find("set_select").gameObject.SetActive(false);
			bg.Find("bt_more").gameObject.SetActive(true);
			bg.Find("bt_party").gameObject.SetActive(true);
		}

		ItemPopupManager.Instance.SetEquipCancelButton(false);
		ShowChaSlot(false, 0);
	}
	
	/// <summary>
	/// Same contract as EquipModeOff for use mode; it also switches every slot back from the exp
	/// view to the stat view.
	/// </summary>
	private void UseModeOff()
	{
		if(!useMode)
		{
			return;
		}
		
		useMode = false;
		selectChaID = 0;
		
		Transform wrapBase = wrapContent.transform;
		for(int i = 0 ; i < wrapBase.childCount ; i++)
		{
			Transform item = wrapBase.GetChild(i);
			Transform bg = item.GetChild(0);
			
			bg.Find("set_select").gameObject.SetActive(false);
			bg.Find("bt_more").gameObject.SetActive(true);
			bg.Find("set_stat").gameObject.SetActive(true);
			bg.Find("set_exp").gameObject.SetActive(false);
		}
		
		ItemPopupManager.Instance.SetUseCancelButton(false);
		ShowChaSlot(false, 0);
	}
	
	/// <summary>
	/// Handles three cases. Entering equip mode: if any listed unit can wear the piece, every slot
	/// swaps its more button for the select arrow, then the filtered list is built. Already in
	/// equip mode with a character chosen: type and level are checked again, and an occupied part
	/// asks for confirmation before EquipConfirm. Otherwise, in the bag only, the player is asked
	/// to pick a character.
	/// </summary>
	private void EquipModeOn()
	{
		bool isPossible = true;
		if(!equipMode)
		{
			bool isExistPossibleCha = false;
			
			Transform wrapBase = wrapContent.transform;
			
			VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			if(equipInfo == null)
			{
				return;
			}
			
			// partyUnitList stays null until ShowChaSlot has run once, and then no unit can be
			// checked.
			if(partyUnitList == null)
			{
				isExistPossibleCha = false;
			}
			else
			{
				for(int i = 0 ; i < partyUnitList.Count ; i++)
				{
					// isPossible is always true here, so the comparison leaves the level check as
					// it is; the loop stops at the first unit that passes both checks.
					isExistPossibleCha = (partyUnitList[i].IsEquipPossibleType(equipInfo) && partyUnitList[i].IsEquipPossibleLevel(equipInfo) == isPossible);
					if(isExistPossibleCha)
					{
						break;
					}
				}
			}
			
			if(isExistPossibleCha)
			{
				for(int i = 0 ; i < wrapBase.childCount ; i++)
				{
					Transform item = wrapBase.GetChild(i);
					Transform bg = item.GetChild(0);
					
					bg.Find("bt_more").gameObject.SetActive(false);
					bg.Find("set_select").gameObject.SetActive(true);
				}
			}
			
			equipMode = true;
			ShowChaSlot(false, 0);
		}
		else if(selectChaID > 0)
		{
			VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
			
			bool isEquipPossibleType = playerUnit.IsEquipPossibleType(equipInfo);
			bool isEquipPossibleLevel = playerUnit.IsEquipPossibleLevel(equipInfo);
			
			if(isEquipPossibleType == false)
			{
				return; 
			}
			
			if(isEquipPossibleLevel == false)
			{
				return;
			}
			
			// 이미 끼고있는 장비라면 교체 하시겠습니까? 팝업 띄워
			if(playerUnit.m_Equip.IsExist(equipInfo.m_partIndex))
			{
				string message = Localization.Get("confirm_equip_over");
				CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, message, EquipConfirm, null);

			}
			else
			{
				EquipConfirm();
			}
		}
		else
		{
			if(uiMode == InvenMode.Bag)
			{
				CommonPopupManager.Instance.SimpleError(Localization.Get("PleaseSelectCharacter_Equip"));
				return;
			}
		}
	}
	
	/// <summary>
	/// In the bag, items with a targeted effect show the use cancel button and swap slots to select
	/// arrows, while other items show the party-use button and keep the normal slots. REWARD_EXP
	/// switches slots to the exp view and everything else to the stat view. The first call turns
	/// use mode on and builds the filtered list; later calls redraw only the slot of selectChaID at
	/// its position in tempUnitList.
	/// </summary>
	private void UseModeOn()
	{
		Debug.Log("useModeOn");

		Transform wrapBase = wrapContent.transform;

		VGItemInfo tempItem = Singleton<VItemManager>.Instance.FindUniqID(selectItemID);
		if(tempItem == null)
		{
			return;
		}
		
		if(uiMode == InvenMode.Bag)
		{
			if(tempItem.m_Asset._effect_type == "RECOVERY_HP"
				|| tempItem.m_Asset._effect_type == "RECOVERY_MP"
				|| tempItem.m_Asset._effect_type == "REWARD_EXP"
				|| tempItem.m_Asset._effect_type == "GAIN_FRIENDSHIP")
			{
				ItemPopupManager.Instance.SetUseCancelButton(true);

				for(int i = 0 ; i < wrapBase.childCount ; i++)
				{
					Transform item = wrapBase.GetChild(i);
					Transform bg = item.GetChild(0);
					
					bg.Find("bt_more").gameObject.SetActive(false);
					bg.Find("set_select").gameObject.SetActive(true);
				}
			}
			else
			{
				ItemPopupManager.Instance.SetUsePartyItemButton();
				
				for(int i = 0 ; i < wrapBase.childCount ; i++)
				{
					Transform item = wrapBase.GetChild(i);
					Transform bg = item.GetChild(0);
					
					bg.Find("bt_more").gameObject.SetActive(true);
					bg.Find("set_select").gameObject.SetActive(false);
				}
			}

			// root is the wrap content's own transform, so looping over root while indexing
			// wrapBase reaches the same children.
			Transform root = set_chaslot.GetChild(0);
			
			if(tempItem.m_Asset._effect_type == "REWARD_EXP")
			{
				for(int i = 0 ; i < root.childCount ; i++)
				{
					Transform item = wrapBase.GetChild(i);
					Transform bg = item.GetChild(0);
					
					bg.Find("set_stat").gameObject.SetActive(false);
					bg.Find("set_exp").gameObject.SetActive(true);
				}
			}
			else
			{
				for(int i = 0 ; i < root.childCount ; i++)
				{
					Transform item = wrapBase.GetChild(i);
					Transform bg = item.GetChild(0);
					
					bg.Find("set_stat").gameObject.SetActive(true);
					bg.Find("set_exp").gameObject.SetActive(false);
				}
			}

			if(!useMode)
			{
				useMode = true;
				ShowChaSlot(false, 0);
			}
			else
			{
				VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
				for(int i = 0 ; i < root.childCount ; i++)
				{
					Transform child = root.GetChild(i);
					if(child.GetComponent<ButtonHelper_Long>().index == selectChaID)
					{
						int index = tempUnitList.IndexOf(playerUnit);
						wrapContent.UpdateItem(child, index);
						break;
					}
				}
			}
		}
		else
		{
			if(tempItem.GetInvenType() == (int)StorageType.Item)
			{
			   set_bagContens.gameObject.SetActive(false);
			   tabs.gameObject.SetActive(false);
			   ItemPopupManager.Instance.StartPopup((int)StorageType.Equip, selectItemID, OnPopDetailOff, 0, uiMode == InvenMode.OutBox);
			   ItemPopupManager.Instance.SelectOutBoxMode();
			}
			else
			{
			   set_outBoxContens.gameObject.SetActive(false);
			   tabs_outBox.gameObject.SetActive(false);
			   ItemPopupManager.Instance.StartPopup((int)StorageType.Item, selectItemID, OnPopDetailOff_OutBox, 0, uiMode == InvenMode.OutBox);
			}
		}
	}

	/// <summary>
	/// Tab buttons carry their tab number in ButtonHelper.index; open popups are closed after the
	/// switch because they belong to the previous tab.
	/// </summary>
	public void SetTab()
	{
		int index = UIButton.current.GetComponent<ButtonHelper>().index;
		SetTabIndex(index);
		ItemPopupManager.Instance.CloseAllPopup();
	}
	
	/// <summary>
	/// The clicked button sits three levels below the slot that carries the unit ID; an index of -1
	/// stops the call.
	/// </summary>
	private void ShowMemberInfo()
	{
		Transform baseTrans = UIButton.current.transform;
		long chaIndex = baseTrans.parent.parent.parent.GetComponent<ButtonHelper_Long>().index;

		if(chaIndex == -1)
		{
			return;
		}

		Singleton<UI_Control>.Instance.UIOn_MemberInfo(chaIndex);
	}
	
	// 파티원 초상화 선택 시 파티 기본 정보 전시
	private void ClickPortrait()
	{
		Transform baseTrans = UIButton.current.transform.parent.parent;
		long chaIndex = baseTrans.GetComponent<ButtonHelper_Long>().index;
		
		if(chaIndex == -1)
		{
			return;
		}
		
		Singleton<UI_Control>.Instance.UIOn_MemberInfo(chaIndex);
	}
	
	/// <summary>
	/// Needs both selectChaID and selectItemID to resolve and returns without a message otherwise.
	/// Without a loaded character account the equip is applied locally at once. Otherwise the
	/// server request goes first, and the local change, message, Player notification and slot
	/// redraw happen only in the success callback; the empty failure callback leaves everything
	/// unchanged.
	/// </summary>
	private void EquipConfirm()
	{
		VPlayerUnit player = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
		if(player == null)
		{
			return;
		}
		
		VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
		if(equipInfo == null)
		{
			return;
		}
		
		if(!Singleton<VAccountManager>.Instance.IsLoadCharacter())
		{
			Singleton<VEquipManager>.Instance.SetPlayerEquip(equipInfo, selectChaID, true);
			CommonPopupManager.Instance.SimpleError("msg_successEquip");
			// DontRequireReceiver avoids an error when the object has no handler, but an object
			// tagged Player must exist in the scene.
			GameObject.FindWithTag("Player").SendMessage("OnUpdateChaStatus_ID", selectChaID, SendMessageOptions.DontRequireReceiver);
			ItemPopupManager.Instance.CloseAllPopup();
			EquipFinish();
		}
		else
		{
			Singleton<VEquipManager>.Instance.NetPlayerEquip(equipInfo, selectChaID, (NetPackage netPackage) => {
				Singleton<VEquipManager>.Instance.SetPlayerEquip(equipInfo, selectChaID, true);
				CommonPopupManager.Instance.SimpleError("msg_successEquip");
				GameObject.FindWithTag("Player").SendMessage("OnUpdateChaStatus_ID", selectChaID, SendMessageOptions.DontRequireReceiver);
				
				Transform wrapBase = wrapContent.transform;
				for(int i = 0 ; i < wrapBase.childCount ; i++)
				{
					wrapContent.UpdateItem(wrapBase.GetChild(i), i);
				}
				ItemPopupManager.Instance.CloseAllPopup();
				EquipFinish();
			}, (NetPackage netPackage) => {
			});
		}
	}
	
	// 장비 또는 아이템 장착
	private void ClickArrowMark()
	{
		selectChaID = UIButton.current.GetComponentInParent<ButtonHelper_Long>().index;
		VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
		
		if(equipMode)
		{
			if(playerUnit.IsDeadType())
			{
				CommonPopupManager.Instance.SimpleError("error_EquipDead");
				return;
			}
			
			VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			bool isEquipPossibleType = playerUnit.IsEquipPossibleType(equipInfo);
			bool isEquipPossibleLevel = playerUnit.IsEquipPossibleLevel(equipInfo);
			
			if(isEquipPossibleType == false)
			{
				return; 
			}
			
			if(isEquipPossibleLevel == false)
			{
				return;
			}
			
			// 목록의 선택한 칸에 착용 아이템이 있는 경우 팝업 띄워
			if(playerUnit.m_Equip.IsExist(equipInfo.m_partIndex))
			{
				VGEquipInfo existEquipInfo = playerUnit.m_Equip.GetItem(equipInfo.m_partIndex);
				PopupEquipInfoByCha(playerUnit, existEquipInfo);
			}
			else
			{
				EquipConfirm();
			}
		}
		else if(useMode)
		{
			if(playerUnit.IsDeadType())
			{
				CommonPopupManager.Instance.SimpleError("error_ItemUseDead");
				return;
			}		
			VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(selectItemID);
			Singleton<VItemManager>.Instance.SetUseItem(itemInfo, 1, selectChaID);
		}
	}
	
	// 장비 또는 아이템 해제
	private void ClickEquipSlot()
	{
		if(equipMode)
		{
			VGEquipInfo tempItem = Singleton<VEquipManager>.Instance.FindUniqID(selectItemID);
			if(tempItem != null)
			{
				int partIndex = -1;
				if(UIButton.current.GetComponent<ButtonHelper>() != null)
				{
					partIndex = UIButton.current.GetComponent<ButtonHelper>().index;
				}
				else
				{
					partIndex = tempItem.m_partIndex;
				}
				
				if(partIndex == tempItem.m_partIndex)
				{
					ClickArrowMark();
					return;
				}
			}
		}

		Transform baseTrans = UIButton.current.transform;
		selectChaID = baseTrans.GetComponentInParent<ButtonHelper_Long>().index;
		VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);

		if(playerUnit == null)
		{
			return;
		}
		
		VGEquipInfo equipInfo = playerUnit.m_Equip.GetItem(baseTrans.GetComponent<ButtonHelper>().index);
		
		if(equipInfo.m_Data.m_uniqID == 0)
		{
			return;
		}
		
		PopupEquipInfoByCha(playerUnit, equipInfo);
	}
	
	/// <summary>
	/// Opens the worn piece's popup in character mode and swaps the scrolling list for the fixed
	/// character panel, filling its name, level, job, portrait and each equip icon from the unit.
	/// selectChaID is read again from the clicked button, so this must run from a click inside a
	/// character slot; the popup's close callback OnPopDetailOff_ChaSlot undoes the swap.
	/// </summary>
	private void PopupEquipInfoByCha(VPlayerUnit selectPlayerUnit, VGEquipInfo existEquipInfo)
	{
		Transform baseTrans = UIButton.current.transform;
		selectChaID = baseTrans.GetComponentInParent<ButtonHelper_Long>().index;

		if(selectPlayerUnit == null)
		{
			return;
		}

		if(existEquipInfo.m_Data.m_uniqID == 0)
		{
			return;
		}

		ItemPopupManager.Instance.StartPopup((int)StorageType.Item, existEquipInfo.m_Data.m_uniqID, OnPopDetailOff_ChaSlot, selectPlayerUnit.GetUniqID(), false);
		ItemPopupManager.Instance.SelectCharacterMode(true);
		set_chaslot.gameObject.SetActive(false);
		set_fixCha.gameObject.SetActive(true);

		Transform capturedCha = set_fixCha.GetChild(0);
		Transform capturedChaEquip = capturedCha.Find("set_equip");
		for(int i = 0 ; i < capturedChaEquip.childCount ; i++)
		{
			EventDelegate.Add(capturedChaEquip.GetChild(i).GetComponent<UIButton>().onClick, ClickEquipSlot);
			VGEquipInfo equipInfo = selectPlayerUnit.m_Equip.GetItem(i);
			Transform icon = capturedChaEquip.GetChild(i).GetChild(0);
			if(equipInfo.IsValid())
			{
				icon.GetComponent<UISprite>().spriteName = equipInfo.m_Asset._res_name;
				icon.GetChild(0).GetComponent<UISprite>().spriteName = "gradeEquip_" + equipInfo.m_Asset._equip_grade;
			}
			else
			{
				icon.GetComponent<UISprite>().spriteName = "itembase" + i;
				icon.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
			}
		}

		ButtonHelper_Long helper = capturedCha.GetComponent<ButtonHelper_Long>();
		helper.index = selectChaID;
		UILabel chaName = capturedCha.Find("txt_chaName").GetComponent<UILabel>();
		UILabel level = capturedCha.Find("txt_level").GetComponent<UILabel>();
		UILabel job = capturedCha.Find("txt_job").GetComponent<UILabel>();
		VPlayerUnit player = Singleton<VPlayerManager>.Instance.FindUniqID(selectChaID);
		chaName.text = player.GetChaNameString();
		level.text = player.GetLevelString();
		job.text = Localization.Get(player.GetJobKeyString());
		Transform portrait = capturedCha.Find("icon_cha");
		
		UISprite snPortrait = portrait.GetComponent<UISprite>();
		if(player.IsAliveType())
		{
			snPortrait.spriteName = player.GetResName();
			snPortrait.color = Color.white;
		}
		else
		{
			snPortrait.spriteName = "dead";
			snPortrait.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
		}
		portrait.GetChild(0).GetComponent<UISprite>().spriteName = "gradeL_" + player.m_Data.m_grade;
	}
	
	// 캐릭터 파티에 넣기
	public void ClickPartyIn()
	{
		if(equipMode || useMode)
		{
			return;
		}
		
		Transform baseTrans = UIButton.current.transform;
		long selectedUniqId = baseTrans.parent.parent.GetComponent<ButtonHelper_Long>().index;
		
		VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectedUniqId);
		if(playerUnit == null)
		{
			return;
		}
		
		Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);

		bool isMember = Singleton<VPlayerManager>.Instance.Deck_IsExistID(playerUnit.GetUniqID());
		int curPlayerCount = Singleton<VPlayerManager>.Instance.Deck_PlayerCount();
		
		if(!isMember)
		{
			if(!playerUnit.IsAliveType())
			{
				CommonPopupManager.Instance.SimpleError("error_partyMemberDead");
				return;
			}
			
			if(!Singleton<VPlayerManager>.Instance.Deck_IsValid_AddPlayer(playerUnit))
			{
				return;
			}
			
			Singleton<VPlayerManager>.Instance.SortEmptySlotDesc(); //빈슬롯이 뒤로 오도록 정렬
			Singleton<VPlayerManager>.Instance.Deck_AddPlayerID(playerUnit.GetUniqID(), true);
			Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);
			GameObject.FindWithTag("Player").SendMessage("LoadCha", playerUnit);
		}
		else
		{
			Singleton<VPlayerManager>.Instance.Deck_RemovePlayerID(playerUnit.GetUniqID(), true);
			Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);
			GameObject.FindWithTag("Player").SendMessage("DestroyCha", playerUnit);
		}
		
		ShowChaSlot(true, 0);
	}
	
	// 캐릭터 초상화 상단의 파티원 표시
	private void SetPartyState(Transform _activeTrans, bool _isPartyMember)
	{
		Transform orderPanel = _activeTrans.Find("bt_party");
		Transform icon = orderPanel.Find("icon");
		
		if(_isPartyMember)
		{
			icon.gameObject.SetActive(true);
		}
		else
		{
			icon.gameObject.SetActive(false);
		}
	}

	// 인벤 확장
	public void ExpendBag()
	{
		Singleton<VUserManager>.Instance.ExtendBag(tabIndex);
	}
	
	public void ExpendOutBox()
	{
		Singleton<VUserManager>.Instance.ExtendStorage(tabIndex);
	}
    
    /// <summary>
    /// Toggles sell mode except on the material tab. Turning it on shows the sell panel and hides
    /// the extension button; turning it off goes through CancelSellMode, which drops any picks. The
    /// button's second child is its on indicator.
    /// </summary>
    public void OnClick_SellMode()
    {
        if (tabIndex == 2) return;

        sellMode = !sellMode;
        UIButton.current.transform.GetChild(1).gameObject.SetActive(sellMode);
        if (sellMode)
        {
            bt_extension.gameObject.SetActive(false);
            set_bagContens.Find("set_sellSelected").gameObject.SetActive(true);
        }
        else
        {
            CancelSellMode();
        }
    }

    /// <summary>
    /// In sell mode a click toggles the slot's check mark, child 5, and its ID in uIDList, changing
    /// sellPrice by plus or minus the price; e.g. picking 120 and 300, then unpicking the 120,
    /// leaves 300. Picking or unpicking also clears the new flag. Outside sell mode the click opens
    /// the detail popup and then enters equip or use mode for the tab.
    /// </summary>
    public void OnClick_ItemSlot()
    {
        if (sellMode)
        {
            Transform icon = UIButton.current.transform;
            long uniqID = icon.GetComponent<ButtonHelper_Long>().index;
            if (uniqID == 0) return;

            int check = 0;
            if (!uIDList.Contains(uniqID))
            {
                uIDList.Add(uniqID);
                check = 1;
                icon.GetChild(5).gameObject.SetActive(true);
                //넣어줌
            }
            else
            {
                uIDList.Remove(uniqID);
                check = -1;
                icon.GetChild(5).gameObject.SetActive(false);
                //뺌
            }
            
            switch(tabIndex)
            {
                case 0: Singleton<VEquipManager>.Instance.RemoveNewItemID(uniqID);
                    VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(uniqID);
                    sellPrice += equipInfo.m_Asset._selling_price * check;
                    break;
                case 1: Singleton<VItemManager>.Instance.RemoveNewItemID(uniqID);
                    VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(uniqID);
                    sellPrice += itemInfo.m_Asset._selling_price * check;
                    break;
            }

            icon.Find("txt_new").gameObject.SetActive(false);
            set_bagContens.Find("set_sellSelected").GetChild(0).GetComponent<UILabel>().text = sellPrice.ToString();

        }
        else
        {
            PopDetailOn();
            switch(tabIndex)
            {
                // If the worn-item popup is already open, only the flag is set and the list is
                // left as it is.
                case 0: if (!ItemPopupManager.Instance.IsOpenPopup((int)StorageType.Item)) EquipModeOn(); else equipMode = true; break;
                case 1: UseModeOn(); break;
            }
        }
    }

    /// <summary>
    /// Does nothing when nothing is picked; otherwise asks for confirmation with the gold total,
    /// and answering yes runs SellItemAllConfirm.
    /// </summary>
    public void OnClick_SellItemAll()
    {
        if (uIDList.Count <= 0) return;

        string message = Localization.Get("SalePrice");
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, message, SellItemAllConfirm, null, "icon_gold", sellPrice.ToString());
    }

    /// <summary>
    /// Works as a toggle: with any pick present it clears all picks; otherwise it marks every
    /// visible slot with a positive ID and adds up their prices. Empty placeholder slots carry
    /// index 0 and are skipped.
    /// </summary>
    public void SelectAll()
    {
        if (uIDList.Count > 0)
        {
            ClearSellChecker();
            return;
        }
        uIDList.Clear();
        sellPrice = 0;
        for(int i = 0; i < set_items.childCount; i++)
        {
            Transform icon = set_items.GetChild(i);
            if (!icon.gameObject.activeInHierarchy) continue;

            long uniqID = icon.GetComponent<ButtonHelper_Long>().index;
            if (uniqID <= 0) continue;
            icon.GetChild(5).gameObject.SetActive(true);
            uIDList.Add(uniqID);
            switch (tabIndex)
            {
                case 0:Singleton<VEquipManager>.Instance.RemoveNewItemID(uniqID);
                    VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(uniqID);
                    if (equipInfo != null)sellPrice += equipInfo.m_Asset._selling_price;
                    break;
                case 1:Singleton<VItemManager>.Instance.RemoveNewItemID(uniqID);
                    VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(uniqID);
                    if (itemInfo != null)sellPrice += itemInfo.m_Asset._selling_price;
                    break;
            }
            

        }
        set_bagContens.Find("set_sellSelected").GetChild(0).GetComponent<UILabel>().text = sellPrice.ToString();

    }

    /// <summary>
    /// Chooses the request type by tab, 15 for equipment and 16 for items, and sends uIDList as
    /// JSON. On the item tab a single pick with selling price 0 cancels the whole sale with an
    /// error, and materials are refused outright. Success redraws the inventory and clears the
    /// picks; failure only clears the picks.
    /// </summary>
    private void SellItemAllConfirm()
    {
        int reqType = 15;
        switch (tabIndex)
        {
            case 0: reqType = 15; break;
            case 1: reqType = 16;
                // 팔 수 없는 아이템은 걸러준다.
             //아이템 sell 파라미터는 uniqID만
                for (int i = 0; i < uIDList.Count; i++)
                {
                    VGItemInfo itemInfo = Singleton<VItemManager>.Instance.FindUniqID(uIDList[i]);
                    if (itemInfo.m_Asset._selling_price == 0)
                    {
                        CommonPopupManager.Instance.SimpleError("cannot_sell");
                        return;
                    }
                }
                break;
            case 2:
                CommonPopupManager.Instance.SimpleError("verror_notsell");
                return;
        }
        CUserRewardPacket packet = new CUserRewardPacket();
        packet.reqType = reqType;
        Debug.Log(uIDList.Count);
        packet.paramStr = MathUtils.ToJson(uIDList);
        Singleton<VRewardManager>.Instance.SendRequest(packet, (NetPackage netPackage) => {
            RefreshInven();
            ClearSellChecker();
        }, (NetPackage netPackage) =>
        {
            ClearSellChecker();
        }, 1);
    }

    /// <summary>
    /// Clears the picks, hides the sell panel and toggle indicator, and brings back the extension
    /// button except on the material tab. It leaves sellMode as it is, so callers set the flag
    /// themselves.
    /// </summary>
    private void CancelSellMode()
    {
        ClearSellChecker();
        set_bagContens.Find("bt_sell").GetChild(1).gameObject.SetActive(false);
        Transform sellMode = set_bagContens.Find("set_sellSelected");
        sellMode.gameObject.SetActive(false);
        sellMode.GetChild(0).GetComponent<UILabel>().text = "0";
        bt_extension.gameObject.SetActive(tabIndex != 2);
    }

    /// <summary>
    /// Unchecks both the bag and the storage grids, since every slot made from bt_item has the
    /// check mark as child 5, then empties the selection and resets the total and its label.
    /// </summary>
    private void ClearSellChecker()
    {
        for (int i = 0; i < set_items.childCount; i++)
        {
            Transform child = set_items.GetChild(i);
            //child 자식이 체크표시이미지
            child.GetChild(5).gameObject.SetActive(false);
        }
        for (int i = 0; i < set_items_outBox.childCount; i++)
        {
            Transform child = set_items_outBox.GetChild(i);
            //child 자식이 체크표시이미지
            child.GetChild(5).gameObject.SetActive(false);
        }
        uIDList.Clear();
        sellPrice = 0;
        set_bagContens.Find("set_sellSelected").GetChild(0).GetComponent<UILabel>().text = sellPrice.ToString();
    }
}
