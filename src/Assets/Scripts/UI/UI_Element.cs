/*
 * Shows a character's element plate grid and upgrades plates through a server request. Awake
 * builds six groups of 21 spot buttons, and SetChaAssetID loads the character's unit, portrait and
 * plate data, then lays out the grid and the total stats. RefreshAllElement arranges each group as
 * rows of 1 to 6 plates, greys out plates past the first unlearned one, and sizes that group's
 * highlight background. A spot click stores the plate in selectElementPlate and opens a detail
 * popup. ClickUpgrade relies on that stored plate, checks the previous line, the max level and the
 * materials, and on the reply updates the level and redraws the grid, stats and popup.
 */
using UnityEngine;
using GameAsset;
using VGameData;
using VNetwork;
using HFramework;
using HFramework.Net;
using System.Collections.Generic;

public class UI_Element : MonoBehaviour
{
	public GameObject bt_spot;

	Transform parentTrans;

	public Transform ef_activeBg;

	/// <summary>
	/// Used both as the number of groups and as the number of rows inside each group.
	/// </summary>
	const int ROW = 6;
	public MeshRenderer portraitRenderer;
	public Transform set_popup;
	public Transform set_totalStat;

	Transform scrollTrans;

	List< T_Character_Element_Plate > ltCharacterElementPlate;

	int chaAssetID;
	long playerUnitID;
	int guideIndex;
	VGUnitElement unitElement;

	void Awake()
	{
		scrollTrans = transform.GetChild(0);
		parentTrans = scrollTrans.GetChild(0)
			.GetChild(0);//plateGroup

		for(int line = 0; line < ROW; line++ )
		{
			Transform group = parentTrans.GetChild(line);
			// 21 = 1+2+3+4+5+6, one button per plate in the six rows RefreshAllElement lays out in
			// each group.
			int count = 21;
			for(int i = 0; i <count; i++)
			{
				Transform temp = NGUITools.AddChild(group.gameObject, bt_spot).transform;
				EventDelegate.Add(temp.GetComponent<UIButton>().onClick, ClickElement);
				temp.rotation = Quaternion.identity;
			}
		}
	}

	void OnStartUI()
	{
		SetCircle();

		scrollTrans.GetComponent<UIScrollView>().ResetPosition();
		ClosePopup();
		
		if(GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.element))
		{

		}
	}

	/// <summary>
	/// Passes itself as the helper's callback, so closing step 1 shows step 2. After step 2 no
	/// further step is shown.
	/// </summary>
	public void GuideProcess()
	{
		guideIndex++;
		switch(guideIndex)
		{
		case 1:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.element, guideIndex, null, GuideProcess);
			break;
		case 2:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.element, guideIndex, null, GuideProcess);
			break;
		}
	}


	/// <summary>
	/// When _uniqID is 0, the owned unit with this asset ID is looked up; if none is found,
	/// playerUnitID stays 0, the stats show zeros, and ClickUpgrade refuses to upgrade.
	/// </summary>
	public void SetChaAssetID(long _uniqID, int _assetID)
	{
		if(_uniqID == 0)
		{
			var unit = VPlayerManager.Instance.FindID(_assetID);
			if(unit != null)
			{
				_uniqID = unit.GetUniqID();
			}
		}
		playerUnitID = _uniqID;
		chaAssetID = _assetID;

		unitElement = VMUnitElement.Instance.FindUnit(chaAssetID);

		portraitRenderer.material.mainTexture
			= VPlayerManager.Instance.GetPortrait(_assetID);


		RefreshAllElement();
		if(playerUnitID != 0)
		{
			SetTotalStat();
		}
		else 
		{
			SetTotalStat_Null();
		}
	}

	void SetTotalStat()
	{
		// Stats are recomputed before reading. The eight labels are filled in the order Atk, Acc,
		// Cri, Def, Eva, MD, maxHP, maxMP.
		unitElement.RefreshStat();

		set_totalStat.GetChild(0).GetComponent<UILabel>().text = unitElement.GetStatData().Atk.ToString();
		set_totalStat.GetChild(1).GetComponent<UILabel>().text = unitElement.GetStatData().Acc.ToString();
		set_totalStat.GetChild(2).GetComponent<UILabel>().text = unitElement.GetStatData().Cri.ToString();
		set_totalStat.GetChild(3).GetComponent<UILabel>().text = unitElement.GetStatData().Def.ToString();
		set_totalStat.GetChild(4).GetComponent<UILabel>().text = unitElement.GetStatData().Eva.ToString();
		set_totalStat.GetChild(5).GetComponent<UILabel>().text = unitElement.GetStatData().MD.ToString();
		set_totalStat.GetChild(6).GetComponent<UILabel>().text = unitElement.GetStatData().maxHP.ToString();
		set_totalStat.GetChild(7).GetComponent<UILabel>().text = unitElement.GetStatData().maxMP.ToString();
	}

	void SetTotalStat_Null()
	{
		set_totalStat.GetChild(0).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(1).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(2).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(3).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(4).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(5).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(6).GetComponent<UILabel>().text = "0";
		set_totalStat.GetChild(7).GetComponent<UILabel>().text = "0";
	}

	void SetCircle()
	{
		
	}
	/// <summary>
	/// Walks the plate list with a single running index across all groups, so it reads 6 × 21 = 126
	/// entries in order, and each group's rows take 1, 2, … 6 consecutive plates.
	/// </summary>
	void RefreshAllElement()
	{
		var characterInfo = AssetManager.Instance.character_Info.FindID(chaAssetID);
		
		// Only plates whose plate type matches the character's are used.
		ltCharacterElementPlate = AssetManager.Instance.element_Plate.FindAll(m=> m._plate_type == characterInfo._plate_type);
		int plateDataCount = ltCharacterElementPlate.Count;
		int index = 0;
		
		for(int line = 0; line < ROW; line++)
		{
			Transform group = parentTrans.GetChild(line);
			int col = 1, startCol = 0, maxLine = 1;
			bool continueActive = true;
			for(int row = 0; row < ROW; row++)
			{
				// Rows stack upward: row 0 sits at y 200 and row 5 at y 950.
				int yPos = (row + 1) * 150 + 50;
				int okCount = 0, allCount = 0;
				// Captured when each row starts. Once a plate at level 0 is found, the rest of
				// that row stays active but every later row in the group is drawn inactive.
				bool hasActiveAllMy = continueActive;

				for(int i = 0; i < col; i++)
				{
					Transform target = group.GetChild(startCol);
					int eleID = ltCharacterElementPlate[index]._ele_ID;
					// An element ID of 0 is a gap: the button is hidden and is not counted in
					// allCount.
					if(eleID != 0)
					{
						target.gameObject.SetActive(true);

						var eleInfo = AssetManager.Instance.character_Element.Find(m=> m.ID == eleID );
						int plateID = ltCharacterElementPlate[index].ID;

						int eleLevel = RefreshElementLevel(target, plateID, hasActiveAllMy);
						target.GetComponent<ButtonHelper>().index = plateID;

						UISprite icon = target.GetChild(0).GetComponent<UISprite>();
						icon.spriteName = eleInfo._res_name;

						int hasItemCount = VMUnitElement.Instance.GetItemCount(eleInfo);
						int needItemCount = VUnitElement.GetLevelupCost(eleInfo, eleLevel);

						UILabel count_txt = target.GetChild(1).GetComponent<UILabel>();
						count_txt.text = hasItemCount.ToString() + " / " + needItemCount.ToString();
						
						Transform itemIndicator = target.GetChild(0).GetChild(0);
						if(hasActiveAllMy)
						{
							icon.GrayScale(false);
							target.GetChild(3).GetComponent<UISprite>().spriteName = eleInfo._strID;
							
							if(hasItemCount >= needItemCount)
							{
								itemIndicator.gameObject.SetActive(true);
								count_txt.color = Color.green;
							}
							else 
							{
								itemIndicator.gameObject.SetActive(false);
								count_txt.color = Color.red;
							}
							
						}
						else // inActive
						{
							icon.GrayScale(true);
							target.GetChild(3).GetComponent<UISprite>().spriteName = string.Empty;
							itemIndicator.gameObject.SetActive(false);
							count_txt.color = Color.gray;
						}

						if(eleLevel > 0){
							okCount++;
						}
						else 
						{
							continueActive = false;
						}

						Vector3 pos = GameManager.Instance.SetIconArrayPosX(col, i, 160f);
						pos.y = yPos;
						target.localPosition = pos;
						allCount++;
					}
					else 
					{
						target.gameObject.SetActive(false);
					}
					startCol++;
					index++;
				}

				// This is true when every shown plate in the row is learned, or when the row shows
				// none. The background then reaches the line of the next plate, or all six lines
				// at the end of the list.
				if(okCount >= allCount)
				{
					if(index >= ltCharacterElementPlate.Count)
					{
						Debug.Log("totalIndex: " + index);
						maxLine = ROW;
					}
					else 
					{
						maxLine = ltCharacterElementPlate[ index ]._line_index;
					}
				}

				col++;
			}
			// For example, maxLine 1 gives a scale of 146 and maxLine 6 gives 561.
			ef_activeBg.GetChild(line).localScale = Vector3.one * (maxLine * 83 + 63);
		}
	}

	/// <summary>
	/// Returns the plate level and sets the level label: blank when inactive, "LV. n" when learned,
	/// and the localized unknown text at level 0. Without a unit element it returns 0.
	/// </summary>
	int RefreshElementLevel( Transform _item, int _plateID, bool _active)
	{
		if(unitElement == null)		
		{
			Debug.LogWarning("not found unitElement");
			return 0;
		}
		int level = unitElement.GetLevel(_plateID);

		float gaugeValue = 0;
		if(!_active)
		{
			_item.GetChild(2).GetComponent<UILabel>().text 
				= string.Empty;
		}
		else if(level > 0)//get
		{						
			_item.GetChild(2).GetComponent<UILabel>().text 
				= "LV. " + level.ToString();
		}
		else
		{						
			_item.GetChild(2).GetComponent<UILabel>().text 
				= Localization.Get("unknown", true);
		}
		
		return level;
	}

	T_Character_Element_Plate selectElementPlate;
	/// <summary>
	/// The clicked plate is kept in selectElementPlate for ShowPopup and ClickUpgrade.
	/// </summary>
	void ClickElement()
	{
		Transform temp = UIButton.current.transform;
		int plateID = temp.GetComponent<ButtonHelper>().index;
		selectElementPlate = AssetManager.Instance.element_Plate.FindID(plateID);
		ShowPopup();
	}
	
	void ShowPopup()
	{
		var element = AssetManager.Instance.character_Element.Find(m=> m.ID == selectElementPlate._ele_ID );
		var materialAsset = VMaterialManager.Instance.FindAsset(element._lv_up_cost_strID);
		int has = VMUnitElement.Instance.GetItemCount(selectElementPlate);

		// Characters without element data show an error instead of the popup.
		if(unitElement == null)
		{
			CommonPopupManager.Instance.SimpleError("error_elementPossessCha");
			return;
		}

		set_popup.gameObject.SetActive(true);
		// The grid is dimmed, the portrait turns black and the highlight is hidden while the popup
		// is open; ClosePopup restores alpha 1, a gray portrait and the highlight.
		scrollTrans.GetComponent<UIPanel>().alpha = 0.2f;
		portraitRenderer.material.SetColor(Hash.shader_color, Color.black);
		ef_activeBg.gameObject.SetActive(false);

		set_popup.GetChild(0).GetComponent<UISprite>()
			.spriteName = element._res_name;

		int nowLv = unitElement.GetLevel(selectElementPlate.ID);
		int goal = VUnitElement.GetLevelupCost(element, nowLv);

		set_popup.GetChild(1).GetComponent<UILabel>().text
			= Localization.Get(materialAsset.ID + "_name", true);

		set_popup.GetChild(2).GetComponent<UILabel>()
			.text = "LV. " + unitElement.GetLevel(selectElementPlate.ID);
		
		set_popup.GetChild(4).GetComponent<UILabel>().text
			= Localization.Get(element._strID + "_desc", true);

		// Shows the stat value at the current level beside the value at the next level.
		set_popup.Find("txt_stats").GetChild(0).GetComponent<UILabel>().text 
		= VElementStat.GetValue(element, nowLv).ToString();

		set_popup.Find("txt_stats").GetChild(1).GetComponent<UILabel>().text 
		= VElementStat.GetValue(element, nowLv+1).ToString();
		set_popup.Find("txt_stats").GetChild(0).GetChild(0)
		.GetComponent<UISprite>().spriteName 
		= element._strID;

		UILabel itemCount = set_popup.GetChild(3).GetComponent<UILabel>();
		itemCount.text = has + " / " + goal.ToString();
		// Green when the materials owned cover the cost of the next level, red otherwise.
		if( has >= goal)
		{
			itemCount.color = Color.green;
		}
		else 
		{
			itemCount.color = Color.red;
		}
	}

	public void ClosePopup()
	{
		set_popup.gameObject.SetActive(false);
		scrollTrans.GetComponent<UIPanel>().alpha = 1;
		portraitRenderer.material.SetColor(Hash.shader_color, Color.gray);
		ef_activeBg.gameObject.SetActive(true);
	}

	public void ClickUpgrade()
	{
		if(playerUnitID == 0)
		{
			CommonPopupManager.Instance.SimpleError("error_elementPossessCha");
			return;
		}

		int preLine = selectElementPlate._line_index - 1;
		if(preLine > 0)
		{
			int count = ltCharacterElementPlate.Count;
			for(int i = 0; i < count; i++)
			{
				if(ltCharacterElementPlate[i]._group_index != selectElementPlate._group_index)
				{
					continue;
				}

				if(ltCharacterElementPlate[i]._ele_ID == 0)
				{
					continue;
				}
				if(ltCharacterElementPlate[i]._line_index == preLine &&
			  		unitElement.GetLevel(ltCharacterElementPlate[i].ID) == 0)
				{
					CommonPopupManager.Instance.SimpleError("error_elementCondition");
					return;
				}
			}
		}

		var element = AssetManager.Instance.character_Element
			.Find(m=> m.ID == selectElementPlate._ele_ID );
		int nowLv = unitElement.GetLevel(selectElementPlate.ID);
		int maxLv = unitElement.GetMaxLevel(element.ID);
		// Checked locally before anything is sent.
		if(maxLv <= nowLv)
		{
			CommonPopupManager.Instance.SimpleError("error_elementMaxLevel");
			return;
		}

		int goal = VUnitElement.GetLevelupCost(element, nowLv);
		int has = VMUnitElement.Instance.GetItemCount(selectElementPlate);
		if(has < goal)
		{
			CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
			return;
		}
		
		var packet = new CUserRewardPacket();
		packet.reqType = 43;
		// The request carries the unit's unique ID and the selected plate ID.
		packet.paramStr = playerUnitID.ToString();
		packet.resultStr1 = selectElementPlate.ID.ToString();
		VRewardManager.Instance.SendRequest(packet,(NetPackage netPackage)=>
		{
			var data = netPackage.GetResponseData();
			int reqType = data.Get<int>("ReqType");
			string json = data.Get<string>("RewardJson");
			CUserRewardPacket rewardPacket = MathUtils.ParseJson<CUserRewardPacket>(json);
			
			string plateIDStr = rewardPacket.resultStr1;
			string unitLv = rewardPacket.resultStr2;
			
			int plateID = ObjectExtend.ToInt(plateIDStr);
			int level = ObjectExtend.ToInt(unitLv);
			
			VUnitElement vgUnitElePlate = unitElement.GetData(plateID);
			// The level from the reply is stored under the selected plate's ID, then the grid,
			// stats and popup are redrawn from it.
			unitElement.SetLevel(selectElementPlate.ID, level);
			
			RefreshAllElement();
			SetTotalStat();
			ShowPopup();
		},null,1);
	}
}
