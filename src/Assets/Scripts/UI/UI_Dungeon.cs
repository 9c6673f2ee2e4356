/*
 * Drives the dungeon screen, which has two layouts under one panel: a make layout (difficulty
 * picker and challenge count) and an enter layout (floor list and deck member selection). Awake
 * caches child transforms by fixed sibling position, tags the difficulty buttons, fills the floor
 * scroll and localizes the difficulty labels, so the prefab's child order must match those
 * indices. OnStartUI chooses the enter layout when VDungeonManager reports a dungeon in progress
 * and the make layout otherwise. Both layouts refill the eight deck portraits and set `mode`,
 * which OnClick_SelectDeck reads to decide what a portrait click does. The reset popups clear and
 * save the dungeon data, then return to the make layout.
 */
using UnityEngine;
using GameAsset;
using VGameData;
using System.Collections.Generic;

public class UI_Dungeon : MonoBehaviour
{
	private Transform set_myDungeon;
	private Transform set_dungeonCreate;

	private Transform myTransform;
	private UIWrapContent wrapContent;

	private Transform set_difficulty;
	private Transform set_dungeonFloor;
	private Transform set_memberDeck;
	public GameObject bt_dungeonMap;
	public GameObject bt_dungeonFloor;

	private Transform centerTrans;
	private int selectIndex;
	private const int defMakeDungeonMode = 0;
	private const int defEnterDungeonMode = 1;
	private const int defFriendMode = 2;
	
	private int slotCount = 5;
	/// <summary>
	/// Indexed by difficulty button position in Awake, so set_difficulty can have at most four
	/// children before this array runs out.
	/// </summary>
	private string[] level = new string[]{ "eazy", "nomal", "hard", "hell"};
	private Transform beforeSelectIndicator;
	private int mode;

	private const int defMakeMode = 0;
	private const int defEnterMode = 1;
	public GameObject portrait;
	private List<long> selectChas = new List<long>();
	void Awake()
	{
		myTransform = transform;
		set_myDungeon = myTransform.GetChild(0);
		set_dungeonCreate = myTransform.GetChild(1);
		
		// Each difficulty button gets its position as its index; OnClick_SelectDungeon reads it
		// back into selectIndex.
		for(int i = 0; i < set_dungeonCreate.GetChild(0).childCount; i++)
		{
			var button_long = set_dungeonCreate.GetChild(0).GetChild(i).GetComponent<ButtonHelper_Long>();
			button_long.index = i;
		}
		set_difficulty = set_dungeonCreate.GetChild(0);
		set_dungeonFloor = set_dungeonCreate.GetChild(1);
		set_memberDeck = set_dungeonCreate.GetChild(2);
		wrapContent = set_dungeonFloor.GetChild(0).GetComponent<UIWrapContent>();
		// Only slotCount floor buttons are created; the wrap content reuses them as it scrolls and
		// calls SetItemData to fill each one.
		for(int i = 0; i < slotCount; i++)
		{
			Transform temp = NGUITools.AddChild(wrapContent.gameObject, bt_dungeonFloor).transform;
			EventDelegate.Add(temp.GetComponent<UIButton>().onClick, OnClick_SelectFloor);
		}
		wrapContent.InitScroll();
		wrapContent.onInitializeItem = SetItemData;

		for(int i = 0; i < set_difficulty.childCount; i++)
		{
			UILabel level_txt = set_difficulty.GetChild(i).GetChild(2).GetComponent<UILabel>();
			level_txt.text = string.Format(Localization.Get("dungeon_difficulty", true), Localization.Get(level[i], true));
		}
	}

	public void OnStartUI()
	{
		set_myDungeon.gameObject.SetActive(false);
		set_dungeonCreate.gameObject.SetActive(true);

		
		if(VDungeonManager.Instance.HasPlayingDungeon())
		{
			// One floor item per wave of the dungeon in progress, scrolled back to the first
			// floor.
			wrapContent.SetMaxIndex(VDungeonManager.Instance.TotalWaveCount);
			wrapContent.StartScroll(false, 0);
			SetDungeonEnterMode();
		}
		else 
		{
			SetMakeDungeonMode();
		}
	}
	
	/// <summary>
	/// _realIndex is zero-based, so index 0 is labelled floor 1. Children 5 and 6 are shown only on
	/// the item whose index equals the current wave count, and they are hidden on every other item,
	/// because items are reused.
	/// </summary>
	public void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
	{
		UILabel floor_txt = _go.transform.GetChild(1).GetComponent<UILabel>();
		floor_txt.text = string.Format("{0}층", _realIndex + 1);
		
		if(VDungeonManager.Instance.GetCurWaveCount() == _realIndex)
		{
			_go.transform.GetChild(5).gameObject.SetActive(true);
			_go.transform.GetChild(6).gameObject.SetActive(true);
		}
		else 
		{
			_go.transform.GetChild(5).gameObject.SetActive(false);
			_go.transform.GetChild(6).gameObject.SetActive(false);
		}
	}
	private void OnCenterCallback(GameObject centeredObject)
	{
		// Records the item the scroll has centered.
		centerTrans = centeredObject.transform;
		Transform wrapContent = this.wrapContent.transform;		
	}

	private void SetMakeDungeonMode()
	{
		mode = defMakeMode;

		set_difficulty.gameObject.SetActive(true);
		set_dungeonFloor.gameObject.SetActive(false);
		set_memberDeck.gameObject.SetActive(true);
		set_dungeonCreate.GetChild(5).gameObject.SetActive(false);
		set_dungeonCreate.GetChild(6).gameObject.SetActive(false);
		// The first child of group 4 (the challenge count) is shown in this layout and the rest
		// are hidden; SetDungeonEnterMode does the opposite.
		Transform count_group = set_dungeonCreate.GetChild(4).GetChild(0);
		count_group.gameObject.SetActive(true);
		for(int i = 1; i < set_dungeonCreate.GetChild(4).childCount; i++)
		{
			set_dungeonCreate.GetChild(4).GetChild(i).gameObject.SetActive(false);
		}
		UILabel count_txt = count_group.GetChild(0).GetComponent<UILabel>();
		// Shows the challenges left over a fixed total of 3.
		count_txt.text = string.Format("{0} / {1}", VDungeonManager.Instance.leftChallengeCnt, 3);
		// The default selection (difficulty 0) is set only the first time, so a later return to
		// this layout keeps the player's earlier choice.
		if(beforeSelectIndicator == null)
		{
			selectIndex = 0;
			Transform indicator = set_difficulty.GetChild(0).GetChild(3);
			indicator.gameObject.SetActive(true);
			beforeSelectIndicator = indicator;
		}
		
		Transform fieldDeck = set_memberDeck.GetChild(0);
		VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
		// Always eight slots. Portraits are created only when fewer children exist, so repeated
		// calls reuse them instead of piling up.
		for(int i = 0; i < 8; i++)
		{			
			Transform target = null;
			if(fieldDeck.childCount <= i)
			{
				target = NGUITools.AddChild(fieldDeck.gameObject, portrait).transform;
				EventDelegate.Add(target.GetComponent<UIButton>().onClick, OnClick_SelectDeck);
			}
			else target = fieldDeck.GetChild(i);
			// Spreads 8 icons across the row with 90 units between them.
			target.localPosition = GameManager.Instance.SetIconArrayPosX(8, i, 90f);
			ButtonHelper_Long toggle = target.GetComponent<ButtonHelper_Long>();
			VPlayerUnit player = deck.GetPlayer(i);
			Transform profile = target.GetChild(0);
			
			if(player != null)
			{
				// The index holds the unit's unique ID, and 0 marks an empty slot, which
				// OnClick_SelectDeck ignores.
				toggle.index = player.GetUniqID();
				profile.gameObject.SetActive(true);
				profile.GetChild(0).GetComponent<UILabel>().text = "LV." + player.GetLevel();
				UISprite image = target.GetChild(0).GetComponent<UISprite>();
				target.GetChild(3).gameObject.SetActive(false);
				image.spriteName = player.GetResName();
				// A filled slot shows full gauges and an empty one shows empty gauges.
				target.Find("gauge_mp").GetComponent<UIProgressBar>().value = 1;
				target.Find("gauge_hp").GetComponent<UIProgressBar>().value = 1;
			}
			else 
			{
				toggle.index = 0;
				profile.gameObject.SetActive(false);
				target.GetChild(3).gameObject.SetActive(true);
				target.Find("gauge_mp").GetComponent<UIProgressBar>().value = 0;
				target.Find("gauge_hp").GetComponent<UIProgressBar>().value = 0;
			}
		}
	}

	private void SetDungeonEnterMode()
	{
		// The floor list is reset to the first floor each time this layout opens.
		wrapContent.StartScroll(false, 0);
		mode = defEnterMode;

		set_difficulty.gameObject.SetActive(false);
		set_dungeonFloor.gameObject.SetActive(true);
		set_memberDeck.gameObject.SetActive(true);
		set_dungeonCreate.GetChild(5).gameObject.SetActive(true);
		set_dungeonCreate.GetChild(6).gameObject.SetActive(true);
		Transform count_group = set_dungeonCreate.GetChild(4).GetChild(0);
		count_group.gameObject.SetActive(false);
		for(int i = 1; i < set_dungeonCreate.GetChild(4).childCount; i++)
		{
			set_dungeonCreate.GetChild(4).GetChild(i).gameObject.SetActive(true);
		}
		
		Transform fieldDeck = set_memberDeck.GetChild(0);
		VPlayerDeck deck = VPlayerManager.Instance.GetDeck();
		// Updates only the portraits that already exist under fieldDeck and creates none.
		for(int i = 0; i < fieldDeck.childCount; i++)
		{			
			Transform target = fieldDeck.GetChild(i);
			ButtonHelper_Long toggle = target.GetComponent<ButtonHelper_Long>();
			VPlayerUnit player = deck.GetPlayer(i);

			if(player != null)
			{
				toggle.index = player.GetUniqID();
				target.GetChild(0).gameObject.SetActive(true);
				UISprite image = target.GetChild(0).GetComponent<UISprite>();
				image.spriteName = player.GetResName();
			}
			else 
			{
				toggle.index = 0;
				target.GetChild(0).gameObject.SetActive(false);
			}
			// Child 3, the marker shown on empty slots in make mode, is hidden on every slot here.
			fieldDeck.GetChild(i).GetChild(3).gameObject.SetActive(false);
		}
	}

	[System.Obsolete("not use that now")]
	void SetFriendDungeonListMode()
	{
		
	}

	public void GoGoldDungeon()
	{
		// Field data is cleared before the Stage scene is loaded.
		VFieldManager.Instance.ClearData(true);
		GameManager.Instance.MoveScene("Stage", false, null);
	}

	public void OnClick_CreateDungeon()
	{
		CommonPopupManager.Instance.SimpleError("error_creatGoldDungeon");
	}
	
	public void OnClick_SelectDungeon()
	{
		UIButton button = UIButton.current;
		// Moves the selection indicator: the clicked button's indicator is shown and the previous
		// one is hidden.
		selectIndex = (int)button.GetComponent<ButtonHelper_Long>().index;
		Transform indicator = button.transform.GetChild(3);
		indicator.gameObject.SetActive(true);
		if(beforeSelectIndicator != null) beforeSelectIndicator.gameObject.SetActive(false);
		beforeSelectIndicator = indicator;
	}
	
	
	public void OnClick_Close()
	{
		// The reset runs only if the player confirms: the data is cleared and saved, then the make
		// layout is rebuilt.
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO
		, Localization.Get("warning_reset_dungeon", true), () => 
		{
			VDungeonManager.Instance.ClearData();
			VDungeonManager.Instance.SaveData();
			SetMakeDungeonMode();
		});
	}
	
	public void OnClick_SaveAndJoin()
	{
		GoGoldDungeon();
	}
	
	public void OnClick_ClearSetting()
	{
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO
		                                       , Localization.Get(string.Empty, true), () => 
		{
			VDungeonManager.Instance.ClearData();
			VDungeonManager.Instance.SaveData();
			SetMakeDungeonMode();
		});
	}
	
	public void OnClick_GoPrev()
	{
		UI_Control.Instance.CloseUI(eGUISetID.Dungeon, false);
	}
	
	public void OnClick_SelectFloor()
	{
		
	}

	public void OnClick_SelectDeck()
	{
		// In make mode a portrait opens character selection; in enter mode it toggles that member
		// for the run.
		if(mode == defMakeMode)
		{
			UI_Control.Instance.UIOn_CharSelect();
		}
		else
		{
			var tr = UIButton.current.transform;
			Transform member = tr.GetChild(2);
			ButtonHelper_Long indicator = tr.transform.GetComponent<ButtonHelper_Long>();
			// Empty slots carry index 0 and cannot be selected.
			if(indicator.index == 0) return;
			// The child 2 marker and membership in selectChas are toggled together, so the list
			// matches the visible markers.
			if(member.gameObject.activeSelf)member.gameObject.SetActive(false);
			else member.gameObject.SetActive(true);
			
			if(!selectChas.Contains(indicator.index))
			{
				selectChas.Add(indicator.index);
			}
			else selectChas.Remove(indicator.index);
		}
	}
}
