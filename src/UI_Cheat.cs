/*
 * Debug panel for a game client: its button handlers either grant rewards by sending
 * CUserRewardPacket requests with reqType 9999 through VRewardManager, or change game state
 * directly through scene, stage and manager singletons. The list views (ShowEquip, ShowMaterial,
 * ShowElement, ShowItem, ShowGift) fill a shared scroll view with asset icons. Each of them stores
 * the chosen asset ID in the entry's ButtonHelper.index and records selectRewardType. When an
 * entry is pressed, RequestRewardItem reads that ID back through UIButton.current. So a list must
 * be shown before its entries can request anything. The equipment list is narrowed by three filter
 * fields that the grade, level and type buttons change before they redraw.
 */
using HFramework;
using HFramework.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VGameData;
using VNetwork;

public class UI_Cheat : MonoBehaviour
{
  /// <summary>
  /// Equipment filters used by ShowEquip. The level moves in steps of 10 and stays between 10 and
  /// 200.
  /// </summary>
  private int selectEquipGrade = 1;
  private string selectEquipType = "WEAPON";
  private int selectEquipLevel = 10;
  private Transform set_list;
  private Transform scrollview;
  private Transform ef_select;
  /// <summary>
  /// Set by each Show* list and read by RequestRewardItem. It chooses both the reward type string
  /// and the amount sent.
  /// </summary>
  private int selectRewardType;
  /// <summary>
  /// Reused buffer for OnSummit_Text. It is emptied before each use instead of being reallocated.
  /// </summary>
  private StringBuilder sb = new StringBuilder();
  public UILabel inputLabel;
  public UIInput inputComp;

  /// <summary>
  /// Caches the panel parts by child name. The scroll view is whatever child comes first under
  /// set_list, and it must also hold the entry template used by SetListItem.
  /// </summary>
  private void Awake()
  {
    this.set_list = this.transform.Find("set_list");
    this.scrollview = this.set_list.GetChild(0);
    this.ef_select = this.set_list.Find("select");
  }

  private void OnStartUI()
  {
    // Hides the selection marker and the list, so every opening starts with no list visible.
    this.ef_select.gameObject.SetActive(false);
    this.CloseList();
  }

  private void OnCloseUI() => Singleton<UI_Control>.Instance.CloseAllUI();

  /// <summary>
  /// Shows the list container and the equipment filter row only for equipment. It hides all old
  /// entries, and SetListItem then turns on only the ones it fills.
  /// </summary>
  private void ShowList(bool _isEquip)
  {
    this.set_list.gameObject.SetActive(true);
    this.set_list.Find("set_equip").gameObject.SetActive(_isEquip);
    GameManager.Instance.HideAllChild(this.scrollview);
  }

  /// <summary>
  /// Reuses the existing scroll view child at _index. When there are too few, it clones child 0, so
  /// the scroll view needs at least one child. For example, with 3 children and 5 entries, indexes
  /// 3 and 4 become new clones of child 0.
  /// </summary>
  private void SetListItem(int _max, int _index, int _assetID, string _iconName)
  {
    Transform transform;
    if (this.scrollview.childCount <= _index)
    {
      Transform child = this.scrollview.GetChild(0);
      transform = NGUITools.AddChild(this.scrollview.gameObject, child.gameObject).transform;
    }
    else
      transform = this.scrollview.GetChild(_index);
    // The layout position comes from the total count, the constant 8 and the entry's index, all
    // passed to GameManager.
    transform.localPosition = GameManager.Instance.SetIconArrayPosXY2(_max, 8, _index);
    transform.gameObject.SetActive(true);
    transform.GetChild(0).GetComponent<UISprite>().spriteName = _iconName;
    // The asset ID saved here is what RequestRewardItem later sends when this entry is pressed.
    transform.GetComponent<ButtonHelper>().index = _assetID;
  }

  public void CloseList() => this.set_list.gameObject.SetActive(false);

  public void SetEquipGrade()
  {
    // The grade comes from the pressed button's ButtonHelper.index, not from any label.
    this.selectEquipGrade = UIButton.current.GetComponent<ButtonHelper>().index;
    this.ShowEquip();
  }

  public void SetEquipLevel_Plus()
  {
    // At 200 the press is ignored. Otherwise the level rises by 10, the list is redrawn, and the
    // sibling label at child index 2 of the button's parent shows the new value.
    if (this.selectEquipLevel >= 200)
      return;
    this.selectEquipLevel += 10;
    this.ShowEquip();
    UIButton.current.transform.parent.GetChild(2).GetComponent<UILabel>().text = "LV." + (object) this.selectEquipLevel;
  }

  public void SetEquipLevel_Minus()
  {
    // At 10 the press is ignored, which mirrors the upper limit in SetEquipLevel_Plus.
    if (this.selectEquipLevel <= 10)
      return;
    this.selectEquipLevel -= 10;
    this.ShowEquip();
    UIButton.current.transform.parent.GetChild(2).GetComponent<UILabel>().text = "LV." + (object) this.selectEquipLevel;
  }

  public void SetEquipType()
  {
    // Button indexes 0 to 4 pick a part type. Any other index keeps the current type but still
    // redraws the list.
    switch (UIButton.current.GetComponent<ButtonHelper>().index)
    {
      case 0:
        this.selectEquipType = "WEAPON";
        break;
      case 1:
        this.selectEquipType = "HELMET";
        break;
      case 2:
        this.selectEquipType = "ARMOR";
        break;
      case 3:
        this.selectEquipType = "BOOTS";
        break;
      case 4:
        this.selectEquipType = "ACCESSORY";
        break;
    }
    this.ShowEquip();
  }

  public void ShowEquip()
  {
    this.ShowList(true);
    this.selectRewardType = 31;
    // This is a two-stage filter. First it gathers the equipment types whose part matches
    // selectEquipType. Then it keeps the equipment whose level and grade match exactly and whose
    // type ID is among those types. With the defaults, only grade 1, level 10 weapon pieces are
    // kept.
    List<GameAsset.T_Item_Equip_Type> all1 = Singleton<GameAsset.AssetManager>.Instance.item_Equip_Type.FindAll((Predicate<GameAsset.T_Item_Equip_Type>) (m => m._parts_type.CompareTo(this.selectEquipType) == 0));
    List<GameAsset.T_Item_Equip_Info> all2 = Singleton<GameAsset.AssetManager>.Instance.item_Equip_Info.FindAll((Predicate<GameAsset.T_Item_Equip_Info>) (m => m._need_level == this.selectEquipLevel && m._equip_grade == this.selectEquipGrade && all1.Find((Predicate<GameAsset.T_Item_Equip_Type>) (t => t._equip_type == m._equip_type_strID)) != null));
    int count = all2.Count;
    for (int index = 0; index < count; ++index)
    {
      string iconName = Singleton<VRewardManager>.Instance.GetIconName(30, all2[index]._strID);
      this.SetListItem(count, index, all2[index].ID, iconName);
    }
    // Scrolls back to the start after the entries have been refilled.
    this.scrollview.GetComponent<UIScrollView>().ResetPosition();
  }

  public void ShowMaterial()
  {
    this.ShowList(false);
    this.selectRewardType = 41;
    // Materials and elements come from the same table and are split on the ELEMENT_EXP effect:
    // this view keeps every other effect, and ShowElement keeps only ELEMENT_EXP.
    List<GameAsset.T_Item_Material_Info> all = Singleton<GameAsset.AssetManager>.Instance.item_Material_Info.FindAll((Predicate<GameAsset.T_Item_Material_Info>) (m => string.Compare(m._effect_type, "ELEMENT_EXP") != 0));
    int count = all.Count;
    for (int index = 0; index < count; ++index)
    {
      string iconName = Singleton<VRewardManager>.Instance.GetIconName(40, all[index]._str_ID);
      this.SetListItem(count, index, all[index].ID, iconName);
    }
    this.scrollview.GetComponent<UIScrollView>().ResetPosition();
  }

  public void ShowElement()
  {
    this.ShowList(false);
    this.selectRewardType = 41;
    List<GameAsset.T_Item_Material_Info> all = Singleton<GameAsset.AssetManager>.Instance.item_Material_Info.FindAll((Predicate<GameAsset.T_Item_Material_Info>) (m => string.Compare(m._effect_type, "ELEMENT_EXP") == 0));
    int count = all.Count;
    for (int index = 0; index < count; ++index)
    {
      string iconName = Singleton<VRewardManager>.Instance.GetIconName(40, all[index]._str_ID);
      this.SetListItem(count, index, all[index].ID, iconName);
    }
    this.scrollview.GetComponent<UIScrollView>().ResetPosition();
  }

  public void ShowItem()
  {
    this.ShowList(false);
    this.selectRewardType = 21;
    // Items and gifts come from the same table and are split on GAIN_FRIENDSHIP: this view leaves
    // those out, and ShowGift keeps only them.
    List<GameAsset.T_Item_Info> all = Singleton<GameAsset.AssetManager>.Instance.item_Info.FindAll((Predicate<GameAsset.T_Item_Info>) (m => string.Compare(m._effect_type, "GAIN_FRIENDSHIP") != 0));
    int count = all.Count;
    for (int index = 0; index < count; ++index)
    {
      string iconName = Singleton<VRewardManager>.Instance.GetIconName(20, all[index]._str_ID);
      this.SetListItem(count, index, all[index].ID, iconName);
    }
    this.scrollview.GetComponent<UIScrollView>().ResetPosition();
  }

  public void ShowGift()
  {
    this.ShowList(false);
    this.selectRewardType = 21;
    List<GameAsset.T_Item_Info> all = Singleton<GameAsset.AssetManager>.Instance.item_Info.FindAll((Predicate<GameAsset.T_Item_Info>) (m => string.Compare(m._effect_type, "GAIN_FRIENDSHIP") == 0));
    int count = all.Count;
    for (int index = 0; index < count; ++index)
    {
      string iconName = Singleton<VRewardManager>.Instance.GetIconName(20, all[index]._str_ID);
      this.SetListItem(count, index, all[index].ID, iconName);
    }
    this.scrollview.GetComponent<UIScrollView>().ResetPosition();
  }

  /// <summary>
  /// Called by a list entry. The asset ID is read from the pressed button, and the type string is
  /// derived from the last list shown. The amount is 300 when selectRewardType is 41 and 1
  /// otherwise.
  /// </summary>
  public void RequestRewardItem()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = defRewardType.GetStrType(this.selectRewardType);
    _reqPacket.resultStr1 = UIButton.current.GetComponent<ButtonHelper>().index.ToString();
    _reqPacket.resultStr2 = this.selectRewardType != 41 ? "1" : "300";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  /// <summary>
  /// Each fixed currency handler below sends the same packet shape: a type in paramStr, an empty
  /// resultStr1 and a fixed amount in resultStr2.
  /// </summary>
  public void CheatCrystal()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "SEARCH_CRYSTAL";
    _reqPacket.resultStr1 = string.Empty;
    _reqPacket.resultStr2 = "5";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatVampCoin()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "VAMP_COIN";
    _reqPacket.resultStr1 = string.Empty;
    _reqPacket.resultStr2 = "100";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatPvPTicket()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "PVP_TICKET";
    _reqPacket.resultStr1 = string.Empty;
    _reqPacket.resultStr2 = "10";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatGem()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "GEM";
    _reqPacket.resultStr1 = string.Empty;
    _reqPacket.resultStr2 = "5000";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatGold()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "GOLD";
    _reqPacket.resultStr1 = string.Empty;
    _reqPacket.resultStr2 = "2000000";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatExp()
  {
    // Refuses with a popup outside a stage. Inside a stage it only looks up the Player component.
    if (!Singleton<VUserManager>.Instance.IsStage())
    {
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    }
    else
    {
      GameObject.FindWithTag("Player").GetComponent<Player>();
    }
  }

  public void CheatStageGold()
  {
    // The zone_index preference is written before the camp check, so it is set to 1 even when the
    // popup refuses the move.
    PlayerPrefs.SetInt("zone_index", 1);
    if (Singleton<VUserManager>.Instance.IsCamp())
    {
      Singleton<VFieldManager>.Instance.ClearData();
      // Stage data is cleared and a new dungeon is set up before the scene load, so the Stage
      // scene starts from that dungeon.
      Singleton<VDungeonManager>.Instance.SetNewDungeon("GD_NORMAL");
      GameManager.Instance.MoveScene("Stage");
    }
    else
      CommonPopupManager.Instance.SimpleError_Direct("Camp Only Cheat!");
  }

  public void CheatStageShop()
  {
    // The shop index is read from the pressed button before the camp check.
    int index = UIButton.current.GetComponent<ButtonHelper>().index;
    if (Singleton<VUserManager>.Instance.IsCamp())
    {
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    }
    else
    {
      Player component1 = GameObject.FindWithTag("Player").GetComponent<Player>();
      Respawn component2 = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
      // Enemies and the current stage are removed before the field switches to the shop.
      // DeleteStage is passed to MoveStage as a callback for the move to run.
      component1.ClearEnemy();
      component2.DeleteStage();
      Singleton<VFieldManager>.Instance.GoMartField(index);
      GameManager.Instance.MoveStage(new Action(component1.DeleteStage));
    }
  }

  public void CheatRecoverFull()
  {
    // Both HP and MP are restored to a rate of 100 for every character in the container.
    Singleton<CharacterContainer>.Instance.Recovery_hpRateAll(100);
    Singleton<CharacterContainer>.Instance.Recovery_mpRateAll(100);
  }

  public void CheatGoCamp()
  {
    if (Singleton<VUserManager>.Instance.IsCamp())
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    else
      GameObject.FindWithTag("Player").GetComponent<Player>().ComebackCamp();
  }

  public void CheatNextStage()
  {
    if (Singleton<VUserManager>.Instance.IsCamp())
    {
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    }
    else
    {
      // Enemies and stage objects are cleared before the player's end-of-stage coroutine runs. The
      // coroutine is started on this component, so deactivating this panel's GameObject stops it.
      // The second argument is 0 here and -1 in CheatPrevStage.
      Respawn component1 = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
      Player component2 = GameObject.FindWithTag("Player").GetComponent<Player>();
      component2.ClearEnemy();
      component1.DeleteStage();
      this.StartCoroutine(component2.GoEnd(Vector3.forward, 0));
    }
  }

  public void CheatClearStage()
  {
    // The response handler does nothing unless the game mode is 1. StrParam2 is parsed as a zone
    // ID and StrParam3 as a cube count, which are stored for that zone. The field is then marked
    // as not cleared and the Camp scene is loaded.
    Singleton<VFieldManager>.Instance.NetResultGameMode(1, (Action<NetPackage>) (netPackage =>
    {
      ActionResult responseData = netPackage.GetResponseData();
      int num1 = responseData.Get<int>("CmdType");
      string str1 = responseData.Get<string>("StrParam1");
      string str2 = responseData.Get<string>("StrParam2");
      string str3 = responseData.Get<string>("StrParam3");
      int num2 = 0;
      if (Singleton<VUserManager>.Instance.GameMode != 1)
        return;
      int int32 = str2.ToInt();
      int num3 = str3.ToInt();
      // A zone missing from the table is allowed. The lookup then gives null and num2 stays 0.
      GameAsset.T_Field_Zone_Info t_Field_Zone_Info = Singleton<GameAsset.AssetManager>.Instance.zoneInfo.Find((Predicate<GameAsset.T_Field_Zone_Info>) (m => m.ID == int32));
      if (t_Field_Zone_Info != null)
        num2 = t_Field_Zone_Info._cube_value;
      Singleton<VFieldRewardManager>.Instance.SetCubeCount(int32, num3);
      Singleton<VFieldManager>.Instance.SetClearField(false);
      GameManager.Instance.MoveScene("Camp");
    }));
  }

  public void CheatPrevStage()
  {
    if (Singleton<VUserManager>.Instance.IsCamp())
    {
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    }
    else
    {
      Respawn component1 = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
      Player component2 = GameObject.FindWithTag("Player").GetComponent<Player>();
      component2.ClearEnemy();
      component1.DeleteStage();
      this.StartCoroutine(component2.GoEnd(Vector3.forward, -1));
    }
  }

  public void CheatItemEtc()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "ITEM";
    _reqPacket.resultStr1 = "EXP_POTION_5";
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemBatEgg()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "MATERIAL";
    _reqPacket.resultStr1 = "BAT_SCROLL";
    _reqPacket.resultStr2 = "300";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemAncientParchment()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "MATERIAL";
    _reqPacket.resultStr1 = "ANCIENT_PARCHMENT";
    _reqPacket.resultStr2 = "300";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemGift()
  {
    // Picks one random friendship gift. Range's upper bound is exclusive, so every index is valid.
    // If no item matches, the index is 0 and all[0] throws ArgumentOutOfRangeException.
    List<GameAsset.T_Item_Info> all = Singleton<GameAsset.AssetManager>.Instance.item_Info.FindAll((Predicate<GameAsset.T_Item_Info>) (m => m._effect_type == "GAIN_FRIENDSHIP"));
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "ITEM";
    int index = UnityEngine.Random.Range(0, all.Count);
    _reqPacket.resultStr1 = all[index]._str_ID;
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemStone()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "MATERIAL";
    _reqPacket.resultStr1 = "1_STAR_SEALED_STONE";
    _reqPacket.resultStr2 = "200";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemAwaken()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "MATERIAL";
    _reqPacket.resultStr1 = "1_STAR_SEALED_STONE";
    _reqPacket.resultStr2 = "200";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatItemOil()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "ITEM";
    _reqPacket.resultStr1 = "TORCH_OIL";
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatMaterial()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "MATERIAL_BOX";
    _reqPacket.resultStr1 = "ELEMENT_COMMON";
    _reqPacket.resultStr2 = "10";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatAddExp()
  {
    // Refuses with a popup in camp. Otherwise it only looks up the Player component.
    if (Singleton<VUserManager>.Instance.IsCamp())
    {
      CommonPopupManager.Instance.SimpleError_Direct("Stage Only Cheat!");
    }
    else
    {
      GameObject.FindWithTag("Player").GetComponent<Player>();
    }
  }

  public void CheatRndGetItem()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "ITEM_BOX";
    _reqPacket.resultStr1 = "ITEM_BOX_POTION";
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatRndGetEquip()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "EQUIP_BOX";
    _reqPacket.resultStr1 = "EQUIP_BOX_TOTAL_1";
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatRndGetCharacter()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "CHARACTER_BOX";
    _reqPacket.resultStr1 = "CHARACTER_BOX_TOTAL_1";
    _reqPacket.resultStr2 = "1";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatGetAllAreaCube()
  {
    // Sends eight separate requests for cube IDs 490001 to 490008, one cube each, each with an
    // empty response callback.
    for (int index = 0; index < 8; ++index)
    {
      CUserRewardPacket _reqPacket = new CUserRewardPacket();
      _reqPacket.reqType = 9999;
      _reqPacket.paramStr = "CUBE";
      _reqPacket.resultStr1 = (490001 + index).ToString();
      _reqPacket.resultStr2 = "1";
      Singleton<VRewardManager>.Instance.SendRequest(_reqPacket, (Action<NetPackage>) (_package => {}));
    }
  }

  public void CheatGetCharacter()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    // The free slot count is the max_slot of the cost row for the member inventory level, minus
    // the units already owned. If no row has that index, the lookup gives null.
    int maxIndex = Singleton<VUserManager>.Instance.GetInvenLevel_Member();
    GameAsset.T_Party_Member_Cost t_Party_Member_Cost = Singleton<GameAsset.AssetManager>.Instance.party_Member_Cost.Find((Predicate<GameAsset.T_Party_Member_Cost>) (m => m._index == maxIndex));
    int num1 = t_Party_Member_Cost._max_slot;
    int unitCount = Singleton<VPlayerManager>.Instance.GetUnitCount();
    int num2 = num1 - unitCount;
    // The counter is decremented before the check. With 3 free slots, keys 100002 and 100003 are
    // added and the loop stops on the third pass. With 1 or fewer free slots, nothing is added.
    // All rewards go out in a single packet.
    for (int key = 100002; key < 100060; ++key)
    {
      if (num2 > 0)
        --num2;
      if (num2 <= 0)
        break;
      else
        _reqPacket.AddReward(15, key.ToString(), 1, 0L, string.Empty);
    }
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void CheatMoveCamp()
  {
    // Field data and the character container are cleared before the Camp scene loads.
    Singleton<VFieldManager>.Instance.ClearData();
    Singleton<CharacterContainer>.Instance.Clear();
    GameManager.Instance.MoveScene("Camp");
  }

  public void CheatNewGame()
  {
    // Local save data is deleted, a new device ID is created and user data is cleared, in that
    // order, before returning to Intro.
    Singleton<VGameSetting>.Instance.DeleteAll_SaveData();
    PlatformUtil.SetCreateDeviceID();
    Singleton<VUserManager>.Instance.ClearAllData();
    GameManager.Instance.MoveScene("Intro");
  }

  public void CheatGoChapter1() => GameManager.Instance.MoveScene("Intro");

  public void CheatGoChapter2() => GameManager.Instance.MoveScene("Intro");

  /// <summary>
  /// Sends only paramStr and resultStr1 ("0"). resultStr2 is left at whatever the packet sets by
  /// default.
  /// </summary>
  public void CheatAllMaxLevel()
  {
    CUserRewardPacket _reqPacket = new CUserRewardPacket();
    _reqPacket.reqType = 9999;
    _reqPacket.paramStr = "UnitLevelMax";
    _reqPacket.resultStr1 = "0";
    Singleton<VRewardManager>.Instance.SendRequest(_reqPacket);
  }

  public void ReStartGuide()
  {
    // Resets the GAME_GUIDE server value to 0. RefreshGuideIndex then runs one second later from a
    // coroutine on this component.
    Singleton<VGSaveData>.Instance.SetServerData("GAME_GUIDE", (object) 0);
    this.StartCoroutine(this.ReStartGuide_Coroutine());
  }

  private IEnumerator ReStartGuide_Coroutine()
  {
    yield return (object) new WaitForSeconds(1f);
    GameHelper.Instance.RefreshGuideIndex();
  }

  public void OnSummit_Text()
  {
    string text = this.inputLabel.text;
    string[] strArray = new string[9]
    {
      "[b]",
      "[c]",
      "\n",
      "[-]",
      "[i]",
      "[u]",
      "[s]",
      "[sub]",
      "[sup]"
    };
    // The Split result goes to expressionTag. The text that is sent comes from the StringBuilder
    // pass below.
    string[] expressionTag = text.Split(strArray, StringSplitOptions.None);
    this.sb.Remove(0, this.sb.Length);
    this.sb.Append(text);
    // Removes every listed markup tag and newline from the typed text by plain string replacement.
    // For example, "[b]hi[-]" becomes "hi".
    for (int index = 0; index < strArray.Length; ++index)
      this.sb.Replace(strArray[index], string.Empty);
    text = this.sb.ToString();
    // Both the label and the input are cleared before sending. Text that becomes empty after
    // stripping is dropped without a chat message.
    this.inputLabel.text = string.Empty;
    this.inputComp.value = string.Empty;
    if (text.Length == 0)
      return;
    TNetPacket<NetChat>.Instance.sendChat(eChatType.All, text);
  }
}
