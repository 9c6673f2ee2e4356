/*
 * Shows up to two detail popups for inventory entries (equipment, usable items, materials, and
 * gold or gem rewards), fills them with localized text, icons and a context-dependent row of
 * action buttons, and handles those buttons. Each popup slot is loaded from the "UI/set_detail"
 * prefab on first use, then hidden and reused. StartPopup or StartPopupAsset writes the entry's
 * unique ID into the popup's ButtonHelper_Long, and every button handler reads it back from the
 * clicked button's ancestor. The handlers then sell, move, unequip, use or craft the entry through
 * the data managers and server requests. Shared state across calls includes the per-slot
 * transforms and close callbacks, the storage mode from the latest open, the selected player and
 * item IDs, and a one-shot buy callback. The manager's BoxCollider is enabled whenever a popup
 * opens and disabled once none remain open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using HFramework;
using VGameData;
using GameAsset;
using VNetwork;
using HFramework.Net;

/// <summary>
/// A lazily created singleton component that lives under the UI root. Slot 0 and slot 1 can be open
/// at the same time, side by side.
/// </summary>
public class ItemPopupManager : MonoBehaviour
{
    /// <summary>
    /// Number of popup slots, which sizes both per-slot arrays. Valid _index arguments are 0 and 1;
    /// any other value throws IndexOutOfRangeException on the array access.
    /// </summary>
    const int MAXPOP = 2;

    static ItemPopupManager s_instance = null;
    /// <summary>
    /// Returns the scene's existing manager if one is found. Otherwise it builds one: a new
    /// GameObject on layer 10, parented under the object tagged "uiRoot" at unit scale and zero
    /// offset. A "uiRoot"-tagged object must exist for that path.
    /// </summary>
    public static ItemPopupManager Instance
    {
        get 
        {
            if (null == s_instance)
            {
                s_instance = FindObjectOfType(typeof(ItemPopupManager)) as ItemPopupManager;

                if (null == s_instance)
                {
                    GameObject objGM = new GameObject("ItemPopupManager");
                    objGM.layer = 10;
                    objGM.transform.parent = GameObject.FindWithTag("uiRoot").transform;
                    objGM.transform.localScale = Vector3.one;
                    objGM.transform.localPosition = Vector3.zero;

                    // The collider is added before the component because Unity runs Awake inside
                    // AddComponent for an active object, and Awake fetches this collider and
                    // switches it off.
                    BoxCollider bcol = objGM.AddComponent<BoxCollider>();

                    s_instance = objGM.AddComponent(typeof(ItemPopupManager)) as ItemPopupManager;
                }
            }

            return s_instance; 
        }
    }

    /// <summary>
    /// Off by default. Each Start call turns it on, and OnCloseAllPopup turns it off again.
    /// </summary>
    private BoxCollider myCollider;
    /// <summary>
    /// Root transform of each slot's popup. It stays null until that slot is first opened; after
    /// that it is only hidden and shown, never destroyed.
    /// </summary>
    private Transform[] popTrans = new Transform[MAXPOP];
    /// <summary>
    /// Per-slot callback that runs once when that slot is closed, after which it is cleared.
    /// StartPopupAsset always leaves it null.
    /// </summary>
    private Action[] closeAction = new Action[MAXPOP];

    /// <summary>
    /// Taken from whichever Start call ran last. SetEquipInfo and SetItemInfo read it to choose
    /// between bag actions and transfer actions, so it must be set before they run.
    /// </summary>
    private bool storageMode;

    void Awake()
    {
        myCollider = GetComponent<BoxCollider>();
        myCollider.enabled = false;
    }

    /// <summary>
    /// Closes only the highest-numbered visible slot. Returns true if one was closed, and false
    /// when no created slot is active.
    /// </summary>
    public bool CloseLastPopup()
    {
        for (int i = 0; i < MAXPOP; ++i)
        {
            // Walks the slots in reverse: i = 0 inspects slot 1 and i = 1 inspects slot 0. This is
            // why slot 1 closes before slot 0.
            Transform openTrans = popTrans[MAXPOP - i - 1];
            if (openTrans == null)
                continue;
            if (openTrans.gameObject.activeInHierarchy)
            {
                ClosePopupTrans(openTrans);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hides the slot whose root equals _trans and fires its pending close action. It also counts
    /// the other slots still active. A null or unmatched _trans hides nothing, but the count still
    /// runs.
    /// </summary>
    void ClosePopupTrans(Transform _trans)
    {
        int openCount = 0;
        for (int i = 0; i < MAXPOP; ++i)
        {
            Transform openTrans = popTrans[i];
            if (openTrans == null)
                continue;
            if (openTrans.gameObject.activeInHierarchy)
            {
                if (_trans == openTrans)
                {
                    _trans.gameObject.SetActive(false);

                    // The action is invoked after the slot is hidden and then cleared, so each
                    // registered action runs at most once.
                    if (closeAction[i] != null)
                    {
                        closeAction[i]();
                        closeAction[i] = null;
                    }
                }
                else
                    ++openCount;
            }
        }
        // Reached only when no other slot is active. For example, closing slot 0 while slot 1
        // stays open gives openCount 1, so the collider and selected player remain.
        if (openCount == 0)
        {
            OnCloseAllPopup();
        }
    }

    /// <summary>
    /// Acts on slot 0 only and does nothing until that slot exists. true shows the equip button and
    /// hides the cannot-use label; false does the reverse.
    /// </summary>
    public void SelectCharacterMode(bool active)
    {
        if (active)
        {
            if (popTrans[0] != null)
            {
                Transform bts = popTrans[0].Find("bts/bt_equip");
                bts.gameObject.SetActive(true);
                Transform equipbts = popTrans[0].Find("bts/txt_cantUse");
                equipbts.gameObject.SetActive(false);
            }
        }
        else
        {
            if (popTrans[0] != null)
            {
                Transform bts = popTrans[0].Find("bts/bt_equip");
                bts.gameObject.SetActive(false);
                Transform equipbts = popTrans[0].Find("bts/txt_cantUse");
                equipbts.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides both the equip button and the cannot-use label on slot 0, leaving neither visible.
    /// </summary>
    public void SelectOutBoxMode()
    {
        if (popTrans[0] != null)
        {
            Transform bts = popTrans[0].Find("bts/bt_equip");
            bts.gameObject.SetActive(false);
            Transform equipbts = popTrans[0].Find("bts/txt_cantUse");
            equipbts.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Registered on every popup's bt_close. bt_close is a direct child of the popup root, so the
    /// clicked button's parent is the root to close.
    /// </summary>
    public void ClosePopup()
    {
        if (UIButton.current != null)
        {
            Transform _trans = UIButton.current.transform.parent;
            ClosePopupTrans(_trans);
        }
        else
            ClosePopupTrans(null);
    }

    public void ClosePopupIndex(int _index)
    {
        // Looks up the slot's transform directly. A slot that was never created passes null and
        // follows the same path as ClosePopup without a button.
        ClosePopupTrans(popTrans[_index]);
    }

    /// <summary>
    /// Unlike ClosePopupTrans, this hides every created slot whether visible or not and fires each
    /// pending close action. It then always runs the all-closed cleanup.
    /// </summary>
    public void CloseAllPopup()
    {
        for (int i = 0; i < MAXPOP; ++i)
        {
            Transform openTrans = popTrans[i];
            if (popTrans[i] != null)
            {
                openTrans.gameObject.SetActive(false);

                if (closeAction[i] != null)
                {
                    closeAction[i]();
                    closeAction[i] = null;
                }
            }
        }
        OnCloseAllPopup();
    }

    /// <summary>
    /// Opens a slot for a reward described by type string and asset ID rather than an owned entry.
    /// None of the three fillers it uses activates an action button or calls ArrayBts, so the popup
    /// shows only information.
    /// </summary>
    public void StartPopupAsset(int _index, string _rewardType, string _ID, int _rewardValue, bool _storageMode = false)
    {
        storageMode = _storageMode;

        myCollider.enabled = true;
        Transform bts = null;
        // The prefab is instantiated and its click handlers are registered only when the slot is
        // first created. A reused slot therefore keeps exactly one registration per button.
        if (popTrans[_index] == null)
        {
            popTrans[_index] = UIRefreshManager.Instance.ResourcesLoadGUI(this.gameObject, "UI/set_detail");

            EventDelegate.Add(popTrans[_index].Find("bt_close").GetComponent<UIButton>().onClick, ClosePopup);

            bts = popTrans[_index].Find("bts");

            EventDelegate.Add(bts.Find("bt_equip").GetComponent<UIButton>().onClick, EquipItem);
            EventDelegate.Add(bts.Find("bt_equipCancel").GetComponent<UIButton>().onClick, EquipItemCancel);

            EventDelegate.Add(bts.Find("bt_unequip").GetComponent<UIButton>().onClick, UnEquipItem);

            EventDelegate.Add(bts.Find("bt_toOutbox").GetComponent<UIButton>().onClick, ToBoxItem);
            EventDelegate.Add(bts.Find("bt_toBag").GetComponent<UIButton>().onClick, ToBagItem);

            EventDelegate.Add(popTrans[_index].Find("bt_sell").GetComponent<UIButton>().onClick, SellItem);

            EventDelegate.Add(bts.Find("bt_use").GetComponent<UIButton>().onClick, UseItem);
            EventDelegate.Add(bts.Find("bt_buy").GetComponent<UIButton>().onClick, BuyItem);
            EventDelegate.Add(bts.Find("bt_useCancel").GetComponent<UIButton>().onClick, UseItemCancel);

            EventDelegate.Add(popTrans[_index].Find("bt_combine").GetComponent<UIButton>().onClick, CombineItem);
        }
        else
            bts = popTrans[_index].Find("bts");

        // Reset before filling: no close callback, every child of "bts" hidden, and sell and
        // combine hidden. Only what the filler turns back on will be visible.
        closeAction[_index] = null;
        for (int i = 0; i < bts.childCount; ++i)
            bts.GetChild(i).gameObject.SetActive(false);

        popTrans[_index].Find("bt_sell").gameObject.SetActive(false);
        popTrans[_index].Find("bt_combine").gameObject.SetActive(false);

        // With index 0 and name "0", a handler that later reads this popup's ButtonHelper_Long
        // gets 0 rather than an owned entry's ID.
        popTrans[_index].GetComponent<ButtonHelper_Long>().index = 0;
        popTrans[_index].name = "0";

        // Chooses the filler by reward type number. Types 1 and 2 show a gold or gem amount, 40
        // and 41 show a material with "x" plus the amount, and every other type shows an item by
        // asset ID. For example, type 41 with _rewardValue 5 yields the icon label "x5".
        if (VGameData.defRewardType.GetType(_rewardType) == 1 || VGameData.defRewardType.GetType(_rewardType) == 2)
            SetCostTypeInfo(popTrans[_index], _rewardType, _rewardValue);
        else if (VGameData.defRewardType.GetType(_rewardType) >= 40 && VGameData.defRewardType.GetType(_rewardType) <= 41)
            SetMaterialInfoAsset(popTrans[_index], _ID, _rewardValue);
        else
            SetItemInfoAsset(popTrans[_index], _ID);

        // Slot 0 sits 280 units right of the manager and slot 1 sits 280 units left, so both can
        // be visible together.
        if (_index == 0)
            popTrans[_index].localPosition = Vector3.right * 280f;
        else
            popTrans[_index].localPosition = Vector3.right * -280f;

        popTrans[_index].gameObject.SetActive(true);
        
        // The tween call comes after activation. The background alpha is then 0.8 here, while
        // StartPopup uses 0.1.
        GameManager.Instance.RotationTweenUI(popTrans[_index], popTrans[_index].GetComponent<UIPanel>());
        popTrans[_index].Find("bg").GetComponent<UISprite>().alpha = 0.8f;
    }

    /// <summary>
    /// Opens a slot for an owned entry identified by _uniqID. _closeAction runs when this slot
    /// closes. _playerUniqID is used only for equipment, where it becomes selectPlayerID.
    /// storageMode is set first because the fillers read it.
    /// </summary>
    public void StartPopup(int _index, long _uniqID, Action _closeAction, long _playerUniqID = 0, bool _storageMode = false) // Equip, Item Popup
    {
        storageMode = _storageMode;

        myCollider.enabled = true;
        Transform bts = null;
        // Creation and handler registration mirror StartPopupAsset and happen only once per slot.
        if (popTrans[_index] == null)
        {
            popTrans[_index] = UIRefreshManager.Instance.ResourcesLoadGUI(this.gameObject, "UI/set_detail");

            EventDelegate.Add(popTrans[_index].Find("bt_close").GetComponent<UIButton>().onClick, ClosePopup);

            bts = popTrans[_index].Find("bts");

            EventDelegate.Add(bts.Find("bt_equip").GetComponent<UIButton>().onClick, EquipItem);
            EventDelegate.Add(bts.Find("bt_equipCancel").GetComponent<UIButton>().onClick, EquipItemCancel);
            
            EventDelegate.Add(bts.Find("bt_unequip").GetComponent<UIButton>().onClick, UnEquipItem);

            EventDelegate.Add(bts.Find("bt_toOutbox").GetComponent<UIButton>().onClick, ToBoxItem);
            EventDelegate.Add(bts.Find("bt_toBag").GetComponent<UIButton>().onClick, ToBagItem);

            EventDelegate.Add(popTrans[_index].Find("bt_sell").GetComponent<UIButton>().onClick, SellItem);

            EventDelegate.Add(bts.Find("bt_use").GetComponent<UIButton>().onClick, UseItem);
            EventDelegate.Add(bts.Find("bt_buy").GetComponent<UIButton>().onClick, BuyItem);
            EventDelegate.Add(bts.Find("bt_useCancel").GetComponent<UIButton>().onClick, UseItemCancel);

            EventDelegate.Add(popTrans[_index].Find("bt_combine").GetComponent<UIButton>().onClick, CombineItem);
        }
        else
            bts = popTrans[_index].Find("bts");

        // Replaces any earlier callback for this slot. An earlier one that never ran is dropped
        // without being called.
        closeAction[_index] = _closeAction;
        // Every child of "bts" is hidden first, so the filler below decides the visible buttons
        // and ArrayBts lays out just those.
        for (int i = 0; i < bts.childCount; ++i)
            bts.GetChild(i).gameObject.SetActive(false);

        popTrans[_index].Find("bt_sell").gameObject.SetActive(false);
        popTrans[_index].Find("bt_combine").gameObject.SetActive(false);

        // Stores the ID in two places. Button handlers read ButtonHelper_Long.index through
        // GetComponentInParent, and the object name carries the same number as text.
        popTrans[_index].GetComponent<ButtonHelper_Long>().index = _uniqID;
        popTrans[_index].name = _uniqID.ToString();

        // The entry type is derived from the ID itself. After filling, each branch clears the
        // entry from its manager's new-item list. An ID of any other type shows only the localized
        // "error_noEquipItem" text with empty icons.
        switch (VGameData.VGenerateID.GetUniqIDType(_uniqID))
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                SetEquipInfo(popTrans[_index], _uniqID, _playerUniqID);
                VEquipManager.Instance.RemoveNewItemID(_uniqID);
                break;
            case VGameData.eUniqIDType.ITEM:
                SetItemInfo(popTrans[_index], _uniqID);
                VItemManager.Instance.RemoveNewItemID(_uniqID);
                break;
            case VGameData.eUniqIDType.MATERIAL:
                SetMaterialInfo(popTrans[_index], _uniqID);
                VMaterialManager.Instance.RemoveNewItemID(_uniqID);
                break;
            default:
                SetNullInfo(popTrans[_index], Localization.Get("error_noEquipItem"));
                break;
        }

        if (_index == 0)
            popTrans[_index].localPosition = Vector3.right * 280f;
        else
            popTrans[_index].localPosition = Vector3.right * -280f;

        popTrans[_index].gameObject.SetActive(true);

        GameManager.Instance.RotationTweenUI(popTrans[_index], popTrans[_index].GetComponent<UIPanel>());
        popTrans[_index].Find("bg").GetComponent<UISprite>().alpha = 0.1f;
    }

    /// <summary>
    /// Also sets selectPlayerID, which the unequip request and item use later read. Text is built
    /// first, then icon, title and requirement lines, then the buttons for the current storage mode
    /// and inventory, which ArrayBts finally lays out.
    /// </summary>
    public void SetEquipInfo(Transform _trans, long _uniqID, long _playerUniqID)
    {
        selectPlayerID = _playerUniqID;
        
        VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(_uniqID);
        Debug.Log("Select UID : " + _uniqID);
        Debug.Log("Equip UID :  " + equipInfo.GetUniqID());

        // Found by matching the equipment's type string. Its ID forms the localization key
        // "<ID>_required_job" for the first requirement line.
        T_Item_Equip_Type require_job = AssetManager.Instance.item_Equip_Type.Find(m=> m._equip_type == equipInfo.m_Asset._equip_type_strID);

        string des = string.Empty;
        bool IsAny = false;

        // Each stat line is added only when that stat is above zero, in green. If at least one
        // line was added, a blank line separates them from the skills. For example, ATK 12, DEF 0
        // and STR 3 produce two lines and then a blank line.
        if (equipInfo.m_Data.m_ATK > 0)
        {
            des += Localization.Get("Attack Point") + " + [c][00ff00]" + equipInfo.m_Data.m_ATK.ToString() + "[-][/c]\n";
            IsAny = true;
        }
        if (equipInfo.m_Data.m_DEF > 0)
        {
            des += Localization.Get("Defence Point") + " + [c][00ff00]" + equipInfo.m_Data.m_DEF.ToString() + "[-][/c]\n";
            IsAny = true;
        }
        if (equipInfo.m_Data.m_STR > 0)
        {
            des += Localization.Get("Strength") + " + [c][00ff00]" + equipInfo.m_Data.m_STR.ToString() + "[-][/c]\n";
            IsAny = true;
        }
        if (equipInfo.m_Data.m_AGI > 0)
        {
            des += Localization.Get("Agility") + " + [c][00ff00]" + equipInfo.m_Data.m_AGI.ToString() + "[-][/c]\n";
            IsAny = true;
        }
        if (equipInfo.m_Data.m_INT > 0)
        {
            des += Localization.Get("Intelligence") + " + [c][00ff00]" + equipInfo.m_Data.m_INT.ToString() + "[-][/c]\n";
            IsAny = true;
        }
        if (IsAny)
            des += "\n";

        // Checks skill slots 0, 1 and 2, skipping any that return null. Each skill's description
        // template receives two green values: GetSkillATK at the skill's level with 1 and with 2
        // as the last argument.
        VEquipSkillData sData0 = equipInfo.GetSkillData(0);
        if (sData0 != null)
        {
            T_Skill_Info assetSkill0 = sData0.AssetSkill;
            string skillDes0 = Localization.Get(assetSkill0.ID + "_skill_desc");
            int atk0 = VSkillManager.Instance.GetSkillATK(assetSkill0, sData0.Level, 1);
            int atk0Plus = VSkillManager.Instance.GetSkillATK(assetSkill0, sData0.Level, 2);
            string strAtk = GameManager.Instance.StringFormat(skillDes0, "[c][00ff00]" + atk0 + "[-][/c]", "[c][00ff00]" + atk0Plus + "[-][/c]");
            des += strAtk + "\n";
        }
        VEquipSkillData sData1 = equipInfo.GetSkillData(1);
        if (sData1 != null)
        {
            T_Skill_Info assetSkill1 = sData1.AssetSkill;
            string skillDes1 = Localization.Get(assetSkill1.ID + "_skill_desc");
            int atk1 = VSkillManager.Instance.GetSkillATK(assetSkill1, sData1.Level, 1);
            int atk1Plus = VSkillManager.Instance.GetSkillATK(assetSkill1, sData1.Level, 2);
            string strAtk = GameManager.Instance.StringFormat(skillDes1, "[c][00ff00]" + atk1 + "[-][/c]", "[c][00ff00]" + atk1Plus + "[-][/c]");
            des += strAtk + "\n";
        }
        VEquipSkillData sData2 = equipInfo.GetSkillData(2);
        if (sData2 != null)
        {
            T_Skill_Info assetSkill2 = sData2.AssetSkill;
            string skillDes2 = Localization.Get(assetSkill2.ID + "_skill_desc");
            int atk2 = VSkillManager.Instance.GetSkillATK(assetSkill2, sData2.Level, 1);
            int atk2Plus = VSkillManager.Instance.GetSkillATK(assetSkill2, sData2.Level, 2);
            string strAtk = GameManager.Instance.StringFormat(skillDes2, "[c][00ff00]" + atk2 + "[-][/c]", "[c][00ff00]" + atk2Plus + "[-][/c]");
            des += strAtk + "\n";
        }
        _trans.Find("txt_info").GetComponent<UILabel>().text = des;

        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = equipInfo.m_Asset._res_name;

        string cont = require_job.ID + "_required_job";
        string subCont = Localization.Get(cont);

        string strName = equipInfo.m_Asset.ID + "_name";

        // Unique equipment gets a bright icon, the "Uniq" corner label, an extra unique line and a
        // magenta title. Other equipment shows AssetNeedLevel on the icon, while the requirement
        // line uses NeedLevel, which is a separate property.
        if (equipInfo.m_Asset._is_unique == 1)
        {
            imgSprite.Bright(true);
            img.GetChild(1).GetComponent<UILabel>().text = "Uniq";
            subCont += "\n" + Localization.Get("UI_item_unique_name");

            _trans.Find("txt_title").GetComponent<UILabel>().text = "[c][ff00ff]" + Localization.Get(strName) + "[-][/c]";
        }
        else
        {
            imgSprite.Bright(false);
            img.GetChild(1).GetComponent<UILabel>().text = "LV." + equipInfo.AssetNeedLevel;
            subCont += "\n" + Localization.Get("UI_item_require_lv") + equipInfo.NeedLevel.ToString();

            _trans.Find("txt_title").GetComponent<UILabel>().text = Localization.Get(strName);
        }
        _trans.Find("txt_require").GetComponent<UILabel>().text = subCont;
        _trans.Find("txt_count").GetComponent<UILabel>().text = string.Empty;

        // The grade frame sprite is named "gradeEquip_" plus the asset's grade value.
        img.GetChild(0).GetComponent<UISprite>().spriteName = "gradeEquip_" + equipInfo.m_Asset._equip_grade;

        Transform bts = _trans.Find("bts");
        Transform equipBt = bts.Find("bt_equip");
        Transform unequipBt = bts.Find("bt_unequip");

        _trans.Find("bt_combine").gameObject.SetActive(false);

        Transform cantUseBts = bts.Find("txt_cantUse");
        // The text is set here, but the label stays hidden until SelectCharacterMode(false) or
        // SetUseCancelButton shows it.
        cantUseBts.GetComponent<UILabel>().text = Localization.Get("PleaseSelectCharacter_Equip");

        // Outside storage mode, the inventory type chooses the buttons. EQUIP shows equip and
        // sell, MART shows buy with a price, and MART_USED shows unequip. Other types show no
        // action buttons.
        if (!storageMode)
        {
            switch (equipInfo.m_Data.m_invenType)
            {
                case (int)VGameData.eInvenType.EQUIP:
                    equipBt.gameObject.SetActive(true);
                    _trans.Find("bt_sell").gameObject.SetActive(true);
                    break;
                case (int)VGameData.eInvenType.MART:
                    Transform buyBt = bts.Find("bt_buy");
                    buyBt.gameObject.SetActive(true);

                    int index = -1;
                    // Linear search of the mart list for the entry whose m_rUniqID equals this
                    // equipment's ID. index stays -1 when nothing matches, and then num_cost keeps
                    // whatever text it already had.
                    for (int i = 0, cnt = VFieldManager.Instance.MartItemCount; i < cnt; ++i)
                    {
                        VGChochiriMart data = VFieldManager.Instance.GetChochiriMartItem(i);
                        if (data == null) continue;

                        if (data.m_Data.m_rUniqID == equipInfo.GetUniqID())
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index != -1)
                    {
                        VGChochiriMart martUpData = VFieldManager.Instance.GetChochiriMartItem(index);
                        int goldAmount = martUpData.m_Asset._goods_price;
                        buyBt.Find("num_cost").GetComponent<UILabel>().text = goldAmount.ToString();
                    }
                    break;
                case (int)VGameData.eInvenType.MART_USED:
                    unequipBt.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // In storage mode, EQUIP entries can be sold or sent to INVEN, and INVEN entries can
            // be sold or sent back to EQUIP. Other types get no buttons.
            switch (equipInfo.m_Data.m_invenType)
            {
                case (int)VGameData.eInvenType.EQUIP:
                    _trans.Find("bt_sell").gameObject.SetActive(true);
                    bts.Find("bt_toOutbox").gameObject.SetActive(true);
                    break;
                case (int)VGameData.eInvenType.INVEN:
                    _trans.Find("bt_sell").gameObject.SetActive(true);
                    bts.Find("bt_toBag").gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        ArrayBts(bts);
    }

    /// <summary>
    /// Blanks the title, description, count and all three icon parts, and puts _txt in the
    /// requirement line so it is the only visible text.
    /// </summary>
    public void SetNullInfo(Transform _trans, string _txt)
    {
        _trans.Find("txt_title").GetComponent<UILabel>().text = string.Empty;
        _trans.Find("txt_info").GetComponent<UILabel>().text = string.Empty;
        _trans.Find("txt_require").GetComponent<UILabel>().text = _txt;
        _trans.Find("txt_count").GetComponent<UILabel>().text = string.Empty;

        Transform img = _trans.Find("img");
        img.GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = string.Empty;
    }

    /// <summary>
    /// Returns immediately when the ID is not found. In that case the popup keeps its earlier
    /// texts, and all buttons stay hidden from StartPopup's reset.
    /// </summary>
    public void SetItemInfo(Transform _trans, long _uniqID)
    {
        VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(_uniqID);
        if (itemInfo == null) return;

        string strName = itemInfo.m_Asset.ID + "_name";
        _trans.Find("txt_title").GetComponent<UILabel>().text = Localization.Get(strName);

        string strDes = itemInfo.m_Asset.ID + "_item_desc";
        string str = string.Empty;

        // For the two recovery effects, the localized template is cut at "{0}" and rebuilt as
        // "{0}(+{1})", so the template must contain "{0}" for split[1] to exist. The bonus is the
        // effect value times the party potion efficiency percent, truncated. For example, 200 at
        // 15 percent gives 30, shown as "200(+30)".
        if (itemInfo.m_Asset._effect_type == "RECOVERY_HP" || itemInfo.m_Asset._effect_type == "RECOVERY_MP")
        {
            string des = Localization.Get(strDes);
            string[] split = des.Split(new string[] { "{0}" }, System.StringSplitOptions.None);
            des = split[0] + "{0}(+{1})" + split[1];

            int plus = (int)(itemInfo.m_Asset._effect_value * (VGameData.VMPartySkill.Instance.GetPotionEff() / 100f));

            str = string.Format(des, itemInfo.m_Asset._effect_value, plus);
        }
        else
        {
            str = string.Format(Localization.Get(strDes), itemInfo.m_Asset._effect_value);
        }

        _trans.Find("txt_info").GetComponent<UILabel>().text = str + "\n";
        _trans.Find("txt_require").GetComponent<UILabel>().text = string.Empty;

        int itemStrCount = 0;
        // Stack count is queried by string ID in inventory 1 when the entry sits in inventory 1,
        // and in inventory 2 for every other inventory type.
        if (itemInfo.m_Data.m_invenType == 1)
            itemStrCount = VItemManager.Instance.GetCountByStrID(1, itemInfo.m_Asset._str_ID);
        else
            itemStrCount = VItemManager.Instance.GetCountByStrID(2, itemInfo.m_Asset._str_ID);

        _trans.Find("txt_count").GetComponent<UILabel>().text = string.Format(Localization.Get("remainUseTime"), itemStrCount);

        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = itemInfo.m_Asset._res_name;
        imgSprite.Bright(false);
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = string.Empty;
        
        Transform bts = _trans.Find("bts");

        bool isUsable = VItemManager.Instance.IsUsable(itemInfo);

        Transform cantUseBts = bts.Find("txt_cantUse");

        Transform useBt = bts.Find("bt_use");
        if (!storageMode)
        {
            if (!isUsable) 
            {
                int utype = itemInfo.m_Asset._is_usable;
                switch(utype)
                {
                    case 1:
                    case 2:
                        cantUseBts.GetComponent<UILabel>().text = Localization.Get("cantUseItem" + utype);
                        break;
                    default:
                        cantUseBts.GetComponent<UILabel>().text = string.Empty;
                        break;
                }
                
            }
            cantUseBts.GetComponent<UILabel>().text = Localization.Get("PleaseSelectCharacter_Use");
            // Outside storage mode, exactly one of the use button and the cannot-use label is
            // visible, depending on VItemManager.IsUsable.
            cantUseBts.gameObject.SetActive(!isUsable);
            useBt.gameObject.SetActive(isUsable);
        }
        else
        {
            // In storage mode, only a transfer button appears: EQUIP to INVEN or INVEN to EQUIP.
            // Both use controls stay hidden.
            switch (itemInfo.m_Data.m_invenType)
            {
                case (int)VGameData.eInvenType.EQUIP:
                    bts.Find("bt_toOutbox").gameObject.SetActive(true);
                    break;
                case (int)VGameData.eInvenType.INVEN:
                    bts.Find("bt_toBag").gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            cantUseBts.gameObject.SetActive(false);
            useBt.gameObject.SetActive(false);
        }

        // The sell button is shown for every item in both modes. SellItem rejects a zero price
        // later.
        _trans.Find("bt_sell").gameObject.SetActive(true);

        // Combine is offered only when a craft entry exists for this string ID with a non-empty
        // result ID and a nonzero result value, and only when the item is not in the INVEN
        // inventory.
        bool isCraft = false;
        T_Camp_Craft_Item craftResultInfo = AssetManager.Instance.item_Craft.Find(m => m._strID == itemInfo.m_Asset._str_ID);
        if ( craftResultInfo != null )
        {
            if (craftResultInfo._result_strID == string.Empty || craftResultInfo._result_value == 0 || itemInfo.GetInvenType() == (int)VGameData.eInvenType.INVEN)
                isCraft = false;
            else
                isCraft = true;
        }
        _trans.Find("bt_combine").gameObject.SetActive(isCraft);
        
        ArrayBts(bts);
    }

    /// <summary>
    /// Re-fills an already created slot after its item changed and updates the stored ID. It then
    /// calls SetUseCancelButton, which always works on slot 0: it hides bt_use and bt_useCancel and
    /// shows txt_cantUse.
    /// </summary>
    public void RefreshItemInfo(int _index, long _uniqID)
    {
        if (popTrans[_index] != null)
        {
            popTrans[_index].GetComponent<ButtonHelper_Long>().index = _uniqID;

            SetItemInfo(popTrans[_index], _uniqID);
            SetUseCancelButton(true);
        }

    }

    /// <summary>
    /// Looks up the item definition by string ID. If none is found it returns without changing the
    /// popup. It shows only name, description and icon, with no count or buttons.
    /// </summary>
    public void SetItemInfoAsset(Transform _trans, string _ID)
    {
        T_Item_Info info = AssetManager.Instance.item_Info.Find(m => m._str_ID == _ID);
        if (info == null) return;

        string strName = info.ID + "_name";
        _trans.Find("txt_title").GetComponent<UILabel>().text = Localization.Get(strName);

        string strDes = info.ID + "_item_desc";
        string str = string.Format(Localization.Get(strDes), info._effect_value);

        _trans.Find("txt_info").GetComponent<UILabel>().text = str + "\n";
        _trans.Find("txt_require").GetComponent<UILabel>().text = string.Empty;

        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = info._res_name;
        imgSprite.Bright(false);
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = string.Empty;
    }

    /// <summary>
    /// Same as SetItemInfoAsset but for materials. _amount goes on the icon label without a space,
    /// for example "x5".
    /// </summary>
    public void SetMaterialInfoAsset(Transform _trans, string _ID, int _amount)
    {
        T_Item_Material_Info info = AssetManager.Instance.item_Material_Info.Find(m => m._str_ID == _ID);
        if (info == null) return;

        string strName = info.ID + "_name";
        _trans.Find("txt_title").GetComponent<UILabel>().text = Localization.Get(strName);

        string strDes = info.ID + "_item_desc";
        string str = string.Format(Localization.Get(strDes), info._effect_value);

        _trans.Find("txt_info").GetComponent<UILabel>().text = str + "\n";
        _trans.Find("txt_require").GetComponent<UILabel>().text = string.Empty;

        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = info._res_name;
        imgSprite.Bright(false);
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = "x" + _amount;
    }


    /// <summary>
    /// Type 1 maps to "gold" and type 2 to "gem"; any other type leaves the icon key empty. For 300
    /// gold, both title and description read 300 followed by the localized "gold", and the icon
    /// sprite is "icon_gold".
    /// </summary>
    public void SetCostTypeInfo(Transform _trans, string _rewardType, int amount)
    {
        string _icon = string.Empty;

        switch (VGameData.defRewardType.GetType(_rewardType))
        {
            case 1:
                _icon = "gold";
                break;
            case 2:
                _icon = "gem";
                break;
        }

        string num = string.Format("{0} {1}", amount, Localization.Get(_icon));

        _trans.Find("txt_title").GetComponent<UILabel>().text = num;
        _trans.Find("txt_info").GetComponent<UILabel>().text = num + "\n";
        _trans.Find("txt_require").GetComponent<UILabel>().text = string.Empty;
        _trans.Find("txt_count").GetComponent<UILabel>().text = string.Empty;

        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = "icon_" + _icon;
        imgSprite.Bright(false);
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = string.Empty;
    }

    /// <summary>
    /// Shows an owned material. Its count is on the icon label with a space, for example "x 12",
    /// and txt_count is left blank. Returns silently when the ID is not found.
    /// </summary>
    public void SetMaterialInfo(Transform _trans, long _uniqID)
    {
        VGMaterialInfo materialInfo = VMaterialManager.Instance.FindUniqID(_uniqID);
        if (materialInfo == null) return;

        string strName = materialInfo.m_Asset.ID + "_name";
        _trans.Find("txt_title").GetComponent<UILabel>().text = Localization.Get(strName);

        string strDes = materialInfo.m_Asset.ID + "_item_desc";
        string str = string.Format(Localization.Get(strDes), materialInfo.m_Asset._effect_value);

        _trans.Find("txt_info").GetComponent<UILabel>().text = str + "\n";
        _trans.Find("txt_require").GetComponent<UILabel>().text = string.Empty;
        _trans.Find("txt_count").GetComponent<UILabel>().text = string.Empty;
        
        Transform img = _trans.Find("img");
        UISprite imgSprite = img.GetComponent<UISprite>();
        imgSprite.spriteName = materialInfo.m_Asset._res_name;
        imgSprite.Bright(false);
        img.GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        img.GetChild(1).GetComponent<UILabel>().text = "x " + materialInfo.m_Data.m_count;

        Transform bts = _trans.Find("bts");

        // Same craft test as for items but without the inventory condition, so a material in any
        // inventory can show combine.
        bool isCraft = false;
        T_Camp_Craft_Item craftResultInfo = AssetManager.Instance.item_Craft.Find(m => m._strID == materialInfo.m_Asset._str_ID);
        if (craftResultInfo != null)
        {
            if (craftResultInfo._result_strID == string.Empty || craftResultInfo._result_value == 0 )
                isCraft = false;
            else
                isCraft = true;
        }
        _trans.Find("bt_combine").gameObject.SetActive(isCraft);

        // For materials in the EQUIP inventory, use and sell are hidden explicitly. Other
        // inventories keep whatever StartPopup's reset left.
        switch (materialInfo.m_Data.m_invenType)
        {
            case (int)VGameData.eInvenType.EQUIP:
                bts.Find("bt_use").gameObject.SetActive(false);
                _trans.Find("bt_sell").gameObject.SetActive(false);
                break;
            default:
                break;
        }

        ArrayBts(bts);
    }

    /// <summary>
    /// Two passes over the children. The first counts the active buttons; the second places each
    /// active one by its order among them, with 100 units of spacing from SetIconArrayPosX. For
    /// example, 3 active buttons are placed as (3,0), (3,1) and (3,2).
    /// </summary>
    void ArrayBts(Transform _trans)
    {
        int btCount = 0;
        for (int i = 0; i < _trans.childCount; ++i)
        {
            // Checks activeSelf rather than activeInHierarchy. The Start methods fill the popup
            // while its root may still be inactive, and activeInHierarchy would report every
            // button as inactive then.
            Transform childTrans = _trans.GetChild(i);
            if (childTrans.gameObject.activeSelf)
                ++btCount;
        }
        
        int putCount = 0; 

        for (int i = 0; i < _trans.childCount; ++i)
        {
            Transform childTrans = _trans.GetChild(i);
            if (childTrans.gameObject.activeSelf)
            {
                childTrans.localPosition = GameManager.Instance.SetIconArrayPosX(btCount, putCount, 100f);
                ++putCount;
            }
        }
    }

    /// <summary>
    /// Supplied from outside through SetBuyAction. BuyItem runs it at most once and then clears it.
    /// </summary>
    private Action buyAction;
    public void SetBuyAction(Action _buyAction) { buyAction = _buyAction; }

    /// <summary>
    /// Holds the target character ID. SetEquipInfo or SetTargetPlayerID sets it, and
    /// OnCloseAllPopup resets it to 0. The unequip request and item use read it.
    /// </summary>
    private long selectPlayerID;
    /// <summary>
    /// Set by each button handler from the clicked popup's stored ID. The confirm handlers read it
    /// later instead of receiving it as a parameter.
    /// </summary>
    private long selectItemID;

    public void SetTargetPlayerID(long _ID)
    {
        selectPlayerID = _ID;
    }

    /// <summary>
    /// Runs when the last popup is closed. It clears the selected player and turns the collider
    /// off.
    /// </summary>
    public void OnCloseAllPopup()
    {
        SetTargetPlayerID(0);
        myCollider.enabled = false;
    }

    // BT
    private void EquipItem() // sendMessage
    {
        // Sends the "EquipModeOn" message to UI_Control and does nothing else here.
        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("EquipModeOn");
    }

    // BT
    private void EquipItemCancel() // sendMessage
    {
        // Sends the "EquipModeOff" message to UI_Control.
        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("EquipModeOff");
    }

    // BT
    private void UseItemCancel() // sendMessage
    {
        // Sends the "UseModeOff" message to UI_Control.
        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("UseModeOff");
    }

    // BT
    public void UnEquipItem()
    {
        // The cost is config UNEQUIP_COST_GOLD, defaulting to 500, times the equipment's
        // NeedLevel. For example, 500 × 12 = 6000 gold is shown in a YES/NO prompt whose YES calls
        // UnEquipItemConfirm.
        selectItemID = UIButton.current.transform.GetComponentInParent<ButtonHelper_Long>().index;

        int unequipGold = VGConfig.Instance.GetInt("UNEQUIP_COST_GOLD", 500);
        VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
        int pay = unequipGold * equipInfo.NeedLevel;

        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_unequip"), UnEquipItemConfirm, null, "icon_gold", pay.ToString());
    }

    public void UnEquipItemConfirm()
    {
        // Recomputes the price from selectItemID, so it relies on that field still holding the ID
        // set by UnEquipItem. Nothing is sent when the gold check fails or when the EQUIP
        // inventory is full.
        int unequipGold = VGConfig.Instance.GetInt("UNEQUIP_COST_GOLD", 500);
        VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
        int pay = unequipGold * equipInfo.NeedLevel;

        if (!VRewardManager.Instance.IsValid(1, string.Empty, -pay, 1))
            return;

        if (VEquipManager.Instance.IsMaxInventory((int)VGameData.eInvenType.EQUIP))
        {
            CommonPopupManager.Instance.SimpleError("error_invenFullUnableUnequip");
            return;
        }

        CUserRewardPacket packet = new CUserRewardPacket();
        Debug.Log("selectPlayerID : " + selectPlayerID);
        Debug.Log("selectItemID : " + selectItemID);
        // Request type 44 sends the player ID in paramStr, the item ID in resultStr1, and the
        // destination EQUIP inventory number in resultStr2.
        packet.reqType = 44;
        packet.paramStr = selectPlayerID.ToString();
        packet.resultStr1 = selectItemID.ToString();
        packet.resultStr2 = ((int)VGameData.eInvenType.EQUIP).ToString();

        VRewardManager.Instance.SendRequest(packet, netPackage =>
            {
                // After the response, the equipment moves locally into EQUIP. The "Player" object
                // is told to refresh that character's status, UI_Control gets "EquipFinish", and
                // all popups close.
                VGEquipInfo movedEquipInfo = VEquipManager.Instance.FindUniqID(selectItemID);

                VEquipManager.Instance.SetMoveInven(movedEquipInfo, (int)VGameData.eInvenType.EQUIP, true);

                VPlayerUnit playerUnit = VPlayerManager.Instance.FindUniqID(selectPlayerID);
                // SendMessage uses DontRequireReceiver, so nothing fails if no component on that
                // object handles the message. The message is skipped entirely when the player ID
                // is not found.
                if (playerUnit != null)
                    GameObject.FindWithTag("Player").SendMessage("OnUpdateChaStatus_ID", playerUnit.GetUniqID(), SendMessageOptions.DontRequireReceiver);

                HFramework.Singleton<UI_Control>.Instance.SendMessageUI("EquipFinish");
                CloseAllPopup();
            }, null, 1);
    }


    public Transform GetEquipButton()
    {
        // Slot 0 must already exist; the method does not check for null.
        Transform bts = popTrans[0].Find("bts");
        return bts.Find("bt_equip");
    }

    // BT
    public void SetEquipCancelButton(bool _on)
    {
        // Does nothing until slot 0 exists. true swaps the equip button for cancel and also shows
        // the to-storage button; false reverses all three.
        Transform bts = null;
        if (popTrans[0] != null)
        {
            bts = popTrans[0].Find("bts");
            bts.Find("bt_equip").gameObject.SetActive(!_on);
            bts.Find("bt_equipCancel").gameObject.SetActive(_on);
            bts.Find("bt_toOutbox").gameObject.SetActive(_on);
        }
    }

    public void SetUseCancelButton(bool _on)
    {
        // Ends with the use and use-cancel buttons hidden and the cannot-use label visible on slot
        // 0. Slot 0 must exist.
        Transform bts = popTrans[0].Find("bts");
        bts.Find("bt_use").gameObject.SetActive(false);
        bts.Find("bt_useCancel").gameObject.SetActive(false);
        bts.Find("txt_cantUse").gameObject.SetActive(true);
    }

    public void SetUsePartyItemButton()
    {
        // The opposite state: the use button shown, with cancel and the cannot-use label hidden.
        Transform bts = popTrans[0].Find("bts");
        bts.Find("bt_use").gameObject.SetActive(true);
        bts.Find("bt_useCancel").gameObject.SetActive(false);
        bts.Find("txt_cantUse").gameObject.SetActive(false);
    }

    // Item Func //

    // BT
    public void UseItem()
    {
        // The ID comes from the popup that contains the clicked button, so this must run from a
        // button click.
        Transform useBt = UIButton.current.transform;
        long uniqID = useBt.GetComponentInParent<ButtonHelper_Long>().index;
        UseItem_UniqID(uniqID);
    }

    public void UseItem_UniqID(long _uniqID)
    {
        // Nothing is used unless VItemManager.IsUsable accepts the item. Otherwise one unit is
        // applied to selectPlayerID, which is 0 after all popups have closed.
        VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(_uniqID);

        if (!VItemManager.Instance.IsUsable(itemInfo))
        {
            Debug.Log("Can't usable item. uniqID:" + _uniqID);
            return;
        }

        if (itemInfo == null)
        {
            Debug.LogError("Find Not VGItemInfo!! uniqID:" + _uniqID);
            return;
        }

        VItemManager.Instance.SetUseItem(itemInfo, 1, selectPlayerID);
    }

    public void BuyItem()
    {
        // Runs and clears the pending buy callback, then closes every popup even when no callback
        // was set.
        if (buyAction != null)
        {
            buyAction();
            buyAction = null;
        }
        CloseAllPopup();
    }

    // BT
    public void SellItem()
    {
        // Materials and unrecognized IDs return without a prompt. A selling price of 0 shows the
        // "cannot_sell" error. Otherwise a YES/NO prompt shows the gold amount and confirms
        // through SellItemConfirm.
        Transform popupTrans = UIButton.current.transform;
        selectItemID = popupTrans.GetComponentInParent<ButtonHelper_Long>().index;

        string popText = string.Empty;
        VGameData.eUniqIDType idType = VGameData.VGenerateID.GetUniqIDType(selectItemID);
        int sellGold = 0;
        switch (idType)
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
                sellGold = equipInfo.m_Asset._selling_price;
                string strName = equipInfo.m_Asset.ID + "_name";
                popText = string.Format(Localization.Get("confirm_sellEquip"), Localization.Get(strName));
                break;
            case VGameData.eUniqIDType.ITEM:
                VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(selectItemID);
                sellGold = itemInfo.m_Asset._selling_price;
                string strName2 = itemInfo.m_Asset.ID + "_name";
                popText = string.Format(Localization.Get("confirm_sellItem"), Localization.Get(strName2));
                break;
            case VGameData.eUniqIDType.MATERIAL:
                return;
            default:
                return;
        }

        if (sellGold == 0)
        {
            CommonPopupManager.Instance.SimpleError("cannot_sell");
            return;
        }

        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, popText, SellItemConfirm, null, "icon_gold", sellGold.ToString());
    }

    private void SellItemConfirm()
    {
        // Re-resolves the entry from selectItemID at confirm time and returns if it has
        // disappeared. Equipment sends request 15 with a JSON list holding its single ID.
        VGameData.eUniqIDType idType = VGameData.VGenerateID.GetUniqIDType(selectItemID);
        int sellGold;

        switch (idType)
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
                if (equipInfo == null) return;

                sellGold = equipInfo.m_Asset._selling_price;

                CUserRewardPacket packet = new CUserRewardPacket();
                packet.reqType = 15;
                List<long> invenIDList = new List<long>();
                invenIDList.Add(equipInfo.GetUniqID());
                packet.paramStr = MathUtils.ToJson(invenIDList);

                VRewardManager.Instance.SendRequest(packet, netPackage =>
                    {
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("RefreshInven");
                    }, null, 1);

                break;
            case VGameData.eUniqIDType.ITEM:
                VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(selectItemID);
                if (itemInfo == null) return;

                sellGold = itemInfo.m_Asset._selling_price;

                CUserRewardPacket packetItem = new CUserRewardPacket();
                // Items use request 16 with the full stack count negated in resultStr1, so a stack
                // of 7 sends "-7". On response, the inventory and the HP, MP and oil counters
                // refresh.
                packetItem.reqType = 16;
                List<long> invenIDList2 = new List<long>();
                invenIDList2.Add(itemInfo.GetUniqID());
                packetItem.paramStr = MathUtils.ToJson(invenIDList2);
                packetItem.resultStr1 = (-itemInfo.m_Data.m_count).ToString();

                VRewardManager.Instance.SendRequest(packetItem, netPackage =>
                    {
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("RefreshInven");

                        UIRefreshManager.Instance.RefreshItemCount_Hp();
                        UIRefreshManager.Instance.RefreshItemCount_Mp();
                        UIRefreshManager.Instance.RefreshItemCount_Oil();
                    }, null, 1);
                break;
            case VGameData.eUniqIDType.MATERIAL:
                return;
        }

        // Runs right after a request is sent, without waiting for its response. The material
        // branch returns before reaching it, so popups stay open in that case.
        CloseAllPopup();
    }

    private void CombineItem()
    {
        // Equipment does nothing. Items and materials need a craft entry with a need value above 0
        // and a result type other than "0"; otherwise a localized error appears. On success, the
        // matching craft screen opens, all popups close and the party bag UI closes.
        Transform useBt = UIButton.current.transform;
        selectItemID = useBt.GetComponentInParent<ButtonHelper_Long>().index;

        VGameData.eUniqIDType idType = VGameData.VGenerateID.GetUniqIDType(selectItemID);

        switch (idType)
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                break;
            case VGameData.eUniqIDType.ITEM:
                VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(selectItemID);
                T_Camp_Craft_Item craftInfo = HFramework.Singleton<AssetManager>.Instance.item_Craft.Find(m => m._strID == itemInfo.m_Asset._str_ID);
                if (craftInfo == null)
                {
                    CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotFoundCraftInfo"));
                    break;
                }

                if (craftInfo._need_value <= 0 || craftInfo._result_type == "0")
                {
                    CommonPopupManager.Instance.SimpleError(Localization.Get("error_IsMaximumLevel"));
                    break;
                }

                HFramework.Singleton<UI_Control>.Instance.UIOn_ItemCraft(selectItemID);
                CloseAllPopup();
                HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.PartyBag, false);

                break;
            case VGameData.eUniqIDType.MATERIAL:
                VGMaterialInfo materialInfo = VMaterialManager.Instance.FindUniqID(3, selectItemID);
                T_Camp_Craft_Item craftInfo2 = HFramework.Singleton<AssetManager>.Instance.item_Craft.Find(m => m._strID == materialInfo.m_Asset._str_ID);
                if (craftInfo2 == null)
                {
                    CommonPopupManager.Instance.SimpleError(Localization.Get("error_NotFoundCraftInfo"));
                    break;
                }

                if (craftInfo2._need_value <= 0 || craftInfo2._result_type == "0")
                {
                    CommonPopupManager.Instance.SimpleError(Localization.Get("error_IsMaximumLevel"));
                    break;
                }

                HFramework.Singleton<UI_Control>.Instance.UIOn_MaterialCraft(selectItemID);
                CloseAllPopup();
                HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.PartyBag, false);
                break;
            default:
                break;
        }
    }

    public void ToBoxItem()
    {
        // Moves the entry into INVEN. When INVEN is already full, ExtendStorage is called instead,
        // with 0 for equipment and 1 for items, and nothing is sent. Materials do nothing.
        selectItemID = UIButton.current.transform.GetComponentInParent<ButtonHelper_Long>().index;

        VGameData.eUniqIDType idType = VGameData.VGenerateID.GetUniqIDType(selectItemID);

        switch (idType)
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                if (VEquipManager.Instance.IsMaxInventory((int)VGameData.eInvenType.INVEN))
                {
                    HFramework.Singleton<VUserManager>.Instance.ExtendStorage(0);
                    return;
                }

                VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
                // On success, equipment refreshes the inventory and closes all popups. The item
                // branch below only sends "MoveFinishToStorage" and leaves the popups open. Both
                // failure callbacks are empty.
                VEquipManager.Instance.NetMoveInven(equipInfo, (int)VGameData.eInvenType.INVEN, netPackage =>
                    {
                        VEquipManager.Instance.SetMoveInven(equipInfo, (int)VGameData.eInvenType.INVEN, true);
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("RefreshInven");
                        CloseAllPopup();
                    }, netPackage => { });

                break;
            case VGameData.eUniqIDType.ITEM:
                if (VItemManager.Instance.IsMaxInventory((int)VGameData.eInvenType.INVEN))
                {
                    HFramework.Singleton<VUserManager>.Instance.ExtendStorage(1);
                    return;
                }

                VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(selectItemID);
                VItemManager.Instance.NetMoveInven(itemInfo, (int)VGameData.eInvenType.INVEN, netPackage =>
                    {
                        VItemManager.Instance.SetMoveInven(itemInfo, (int)VGameData.eInvenType.INVEN, true);
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("MoveFinishToStorage");
                    }, netPackage => { });

                break;
            case VGameData.eUniqIDType.MATERIAL:
                break;
        }
    }

    public void ToBagItem()
    {
        // Mirror of ToBoxItem with EQUIP as the destination. ExtendBag is called when EQUIP is
        // full, and the item branch signals "MoveFinishToBag" instead of closing the popups.
        selectItemID = UIButton.current.transform.GetComponentInParent<ButtonHelper_Long>().index;

        VGameData.eUniqIDType idType = VGameData.VGenerateID.GetUniqIDType(selectItemID);

        switch (idType)
        {
            case VGameData.eUniqIDType.EQUIPITEM:
                if (VEquipManager.Instance.IsMaxInventory((int)VGameData.eInvenType.EQUIP))
                {
                    HFramework.Singleton<VUserManager>.Instance.ExtendBag(0);
                    return;
                }

                VGEquipInfo equipInfo = VEquipManager.Instance.FindUniqID(selectItemID);
                VEquipManager.Instance.NetMoveInven(equipInfo, (int)VGameData.eInvenType.EQUIP, netPackage =>
                    {
                        VEquipManager.Instance.SetMoveInven(equipInfo, (int)VGameData.eInvenType.EQUIP, true);
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("RefreshInven");
                        CloseAllPopup();
                    }, netPackage => { });

                break;
            case VGameData.eUniqIDType.ITEM:
                if (VItemManager.Instance.IsMaxInventory((int)VGameData.eInvenType.EQUIP))
                {
                    HFramework.Singleton<VUserManager>.Instance.ExtendBag(1);
                    return;
                }

                VGItemInfo itemInfo = VItemManager.Instance.FindUniqID(selectItemID);
                VItemManager.Instance.NetMoveInven(itemInfo, (int)VGameData.eInvenType.EQUIP, netPackage =>
                    {
                        VItemManager.Instance.SetMoveInven(itemInfo, (int)VGameData.eInvenType.EQUIP, true);
                        HFramework.Singleton<UI_Control>.Instance.SendMessageUI("MoveFinishToBag");
                    }, netPackage => { });

                break;
            case VGameData.eUniqIDType.MATERIAL:
                break;
        }

    }


    // UTIL
    public bool IsOpenPopup(int index)
    {
        // False for a slot never created; otherwise it reports whether the slot's root is
        // currently active in the hierarchy.
        if (popTrans[index] != null)
            return popTrans[index].gameObject.activeInHierarchy;
        else
            return false;
    }
}
