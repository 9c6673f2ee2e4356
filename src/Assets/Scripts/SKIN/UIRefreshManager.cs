using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security;
using VGameData;
using GameAsset;
using VNetwork;
using HFramework;
using HFramework.Net;
using ProtoBuf;

/// <summary>
/// Scene-persistent HUD helper reached through Instance; all panel Transforms it creates are owned
/// and cached in its private fields.
/// </summary>
public class UIRefreshManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; filled on first access either with an existing component in the
	/// scene or with a newly created one.
	/// </summary>
	static UIRefreshManager s_instance = null;

	Transform mark_loading = null;

    /// <summary>
    /// Reward pop-up prefab loaded once in Awake; ShowRewardItem clones it only when the reward row
    /// has no inactive child it can reuse.
    /// </summary>
    GameObject bt_item;

	/// <summary>
	/// Tint for an item icon whose owned count is above zero; icons with a count of zero get
	/// disactiveColor instead.
	/// </summary>
	Color activeColor = Color.white;
    /// <summary>
    /// Dimmed grey at 30% brightness with full alpha, applied to shortcut and picker icons when the
    /// player owns none of that item.
    /// </summary>
    Color disactiveColor = new Color(0.3f, 0.3f, 0.3f, 1f);

	/// <summary>
	/// Lazy singleton accessor: it searches the loaded scenes for an existing component first and
	/// only creates a new GameObject named UIRefreshManager when none exists, so repeated calls
	/// return the same component.
	/// </summary>
	public static UIRefreshManager Instance
	{
		get
		{
            if(null == s_instance )
            {
                // FindObjectOfType returns null when no active instance exists, which sends
                // control to the creation branch below.
                s_instance = FindObjectOfType(typeof(UIRefreshManager)) as UIRefreshManager;

                if( null == s_instance )
                {
                    GameObject go = new GameObject("UIRefreshManager");
                    // AddComponent runs Awake immediately, so the cached waits and screen size are
                    // ready before the new instance is returned.
                    s_instance = go.AddComponent(typeof(UIRefreshManager)) as UIRefreshManager;
                }
            }

            return s_instance;
		}
	}
	#region UNITY_METHOD
	/// <summary>
	/// One-time setup: keeps this object across scene loads, loads the reward prefab, reads the UI
	/// window size and caches every WaitForSeconds used by the coroutines below so they are not
	/// allocated on each yield.
	/// </summary>
	void Awake()
	{
        // Passing the component marks its whole GameObject as persistent, so the cached panel
        // fields survive scene changes while their Transforms still exist.
        DontDestroyOnLoad(this);

        bt_item = Resources.Load("UI/bt_rewardItem") as GameObject;

        // The root panel's window size becomes screenWidth and screenHeight, which AbsorbItem uses
        // to turn viewport points into UI positions and GetFocusTrans uses to size the full-screen
        // mask.
        Vector2 screenSize = GetRootUI().GetComponent<UIPanel>().GetWindowSize();
        screenWidth = (int)screenSize.x;
        screenHeight = (int)screenSize.y;

        // Reward timing: 0.1 s before the next reward may start, then 1.4 s more before the pop-up
        // is hidden, about 1.5 s on screen in total.
        wait_reward = new WaitForSeconds(0.1f);
        wait_rewardDuration = new WaitForSeconds(1.4f);
        // Tick of the auto-battle countdown; AutoTimeFlow subtracts the same 0.2 per tick, so
        // autoTime counts roughly in real seconds.
        waitAuto = new WaitForSeconds(0.2f);
        waitOneSec = new WaitForSeconds(1.0f);
        waitOneSec2 = new WaitForSeconds(2.0f);
        waitOneSec3 = new WaitForSeconds(3.0f);
        waitOneSec8 = new WaitForSeconds(8.0f);
	}

    #endregion
    /// <summary>
    /// Finds the object tagged uiRoot once and caches its Transform; every panel getter parents its
    /// prefab somewhere beneath this root.
    /// </summary>
    public Transform GetRootUI()
	{
        if (uiRoot == null)
		{
            GameObject finder = GameObject.FindWithTag("uiRoot");
            uiRoot = finder.transform;
		}
        
        return uiRoot;
	}
    public Camera GetUICam()
    {
        // The UI camera is taken to be the first child of the root; FocusTargetCoroutine uses that
        // same child to project targets to the viewport.
        return GetRootUI().GetChild(0).GetComponent<Camera>();
    }
	/// <summary>
	/// Caches the object tagged ui on first call; later calls return the cached reference.
	/// </summary>
	GameObject GetUIObject()
	{
        if (ui == null)
		{
			ui = GameObject.FindWithTag("ui");
		}

		return ui;
	}

    /// <summary>
    /// Convenience overload that parents the loaded prefab directly under the UI root.
    /// </summary>
    public Transform ResourcesLoadGUI(string _name)
	{
		return ResourcesLoadGUI( GetRootUI().gameObject, _name );
	}

    /// <summary>
    /// Loads the touch particle effect once through GameManager and reuses it for every
    /// ShowButtonEf call.
    /// </summary>
    Transform GetEfTouch()
    {
        if (ef_touch == null)
        {
            ef_touch = GameManager.Instance.ResourcesLoadGameObject("UI/ef_touch");
        }
        
        return ef_touch;
    }
    Transform GetEfSetting()
    {
        if (ef_setting == null)
        {
            ef_setting = GameManager.Instance.ResourcesLoadGameObject("UI/ef_setting");
        }

        return ef_setting;
    }
    /// <summary>
    /// Opens the shop and then jumps straight to tab index 2; wired to the add-gold button of the
    /// currency bar.
    /// </summary>
    public void UIOn_ShopGold()
    {
        UI_Control.Instance.UIOn_Shop();
        UI_Control.Instance.GetScriptObj(eGUISetID.Shop).GetComponent<UI_Shop>().SetTabIndex_Direct(2);
    }
    /// <summary>
    /// Same as UIOn_ShopGold but selects tab index 3; wired to the add-gem button.
    /// </summary>
    public void UIOn_ShopGem()
    {
        UI_Control.Instance.UIOn_Shop();
        UI_Control.Instance.GetScriptObj(eGUISetID.Shop).GetComponent<UI_Shop>().SetTabIndex_Direct(3);
    }
    /// <summary>
    /// Opens the PvP UI only while the user is in camp; in any other state the call does nothing.
    /// </summary>
    public void UIOn_PvP()
    {
        if (VUserManager.Instance.IsCamp())
        {
            UI_Control.Instance.UIOn_PvP();
        }
    }
    /// <summary>
    /// Currency bar getter: returns null during the intro, otherwise builds set_money under the UI
    /// root on first call and hooks its gold and gem plus-buttons to the shop shortcuts.
    /// </summary>
    Transform GetMoneyUI()
    {
        if (GameManager.Instance.IsIntro())
        {
            return null;
        }

        if (set_money == null)
        {
            set_money = ResourcesLoadGUI(GetRootUI().gameObject, "UI/set_money");

            Transform trans_addGold = set_money.Find("bt_addGold");
            Transform trans_addGem = set_money.Find("bt_addGem");
            Transform trans_addvCoin = set_money.Find("bt_addvCoin");

            EventDelegate.Add(trans_addGold.GetComponent<UIButton>().onClick, UIOn_ShopGold);
            EventDelegate.Add(trans_addGem.GetComponent<UIButton>().onClick, UIOn_ShopGem);
        }
        
        return set_money;
    }
    /// <summary>
    /// Builds the reward container on first use and returns its first child, which holds the reward
    /// icons; callers toggle the returned child's parent to show or hide the whole container.
    /// </summary>
    Transform GetRewardUI()
    {
        if (set_rewardBase == null)
        {
            set_rewardBase = ResourcesLoadGUI("ui/set_rewardBase");
        }

        return set_rewardBase.GetChild(0);
    }

	/// <summary>
	/// Loads a prefab by Resources path and instantiates it under _parent with NGUITools.AddChild;
	/// returns null when the path does not resolve to a GameObject.
	/// </summary>
	public Transform ResourcesLoadGUI(GameObject _parent, string _name)
	{
		GameObject ui = Resources.Load(_name) as GameObject;
		if (ui == null)
		{
			return null;
		}

		Transform panel = NGUITools.AddChild(_parent, ui).transform;
		// Copies the prefab's own local position onto the new child, so each panel keeps the
		// placement authored in its prefab.
		panel.localPosition = ui.transform.localPosition;
		
		return panel;
	}
    /// <summary>
    /// Minimap getter: null outside a stage; otherwise built once under baseUI/set_TopRight with
    /// its button opening the full map.
    /// </summary>
    Transform GetMiniMap()
    {
        if (!VUserManager.Instance.IsStage())
        {
            return null;
        }
        
        if (set_miniMap == null)
        {
            set_miniMap = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_TopRight").gameObject, "UI/set_miniMap");

            EventDelegate.Add(set_miniMap.Find("bt").GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Map);
        }
        
        return set_miniMap;
    }
    /// <summary>
    /// Returns the texture drawn by the minimap's grandchild renderer, or null when no minimap is
    /// allowed in the current state.
    /// </summary>
    public Texture GetMiniMapTex()
    {
        Transform t_miniMap = GetMiniMap();
        if (t_miniMap == null)
        {
            return null;
        }

        Transform trans_tex = t_miniMap.GetChild(0).GetChild(0);
        return trans_tex.GetComponent<MeshRenderer>().material.mainTexture;
    }
    /// <summary>
    /// Item shortcut bar getter: null in story mode or outside a stage. On first build it wires the
    /// five buttons of the icon row (HP, MP, oil, feather, auto), the show/hide toggle and the
    /// picker's first button, loads the saved potion IDs, and fills every count.
    /// </summary>
    public Transform GetItemShotcut()
    {
        if (VFieldManager.Instance.IsStoryMode() || !VUserManager.Instance.IsStage())
        {
            return null;
        }
        
        if (set_itemShotcut == null)
        {
            // The field is assigned before the refresh calls below, so their own GetItemShotcut
            // calls return this Transform instead of building a second bar.
            set_itemShotcut = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_Bottom").gameObject, "UI/set_itemShotcut");

            Transform t_iconBase = set_itemShotcut.GetChild(0);
            EventDelegate.Add(t_iconBase.GetChild(0).GetComponent<UIButton>().onClick, OnClick_ItemUse_Hp);
            EventDelegate.Add(t_iconBase.GetChild(1).GetComponent<UIButton>().onClick, OnClick_ItemUse_Mp);
            EventDelegate.Add(t_iconBase.GetChild(2).GetComponent<UIButton>().onClick, OnClick_ItemUse_Oil);
            EventDelegate.Add(t_iconBase.GetChild(3).GetComponent<UIButton>().onClick, OnClick_ItemUse_Feather);
            EventDelegate.Add(t_iconBase.GetChild(4).GetComponent<UIButton>().onClick, OnClick_Auto);

            // Child 2 of the bar is the toggle that MoveItemShortCut flips; child 0 is the icon
            // row and the picker is found by name.
            EventDelegate.Add(set_itemShotcut.GetChild(2).GetComponent<UIButton>().onClick, MoveItemShortCut);

            // Saved HP and MP potion IDs are read through Crypto's prefs helpers with fixed
            // defaults; OnClick_ItemSetting writes the same keys.
            hpPotion = Crypto.GetPrefsInt( "shotCut_hp", 203001 );
            mpPotion = Crypto.GetPrefsInt("shotCut_mp", 203006);

            // The chosen potion IDs are stored in each button's ButtonHelper index.
            t_iconBase.GetChild(0).GetComponent<ButtonHelper>().index = hpPotion;
            t_iconBase.GetChild(1).GetComponent<ButtonHelper>().index = mpPotion;

            Transform trans_base_item = set_itemShotcut.Find("set_subItem");
            // Only the picker's first template button is wired here; ItemUseMode clones that
            // template for extra entries.
            EventDelegate.Add(trans_base_item.GetChild(0).GetChild(0).GetComponent<UIButton>().onClick, OnClick_ItemSetting);

            RefreshItemCount_Hp();
            RefreshItemCount_Mp();
            RefreshItemCount_Oil();
            RefreshItemCount_Feather();
            RefreshItemCount_AutoBat();

            RefreshItemMove();
        }
        
        return set_itemShotcut;
    }
	#region ItemShortcut

	/// <summary>
	/// In battle mode hides the four consumable buttons (children 0 to 3) of the icon row while
	/// leaving child 4, the auto button, visible; false shows them again.
	/// </summary>
	public void RefreshItemHide( bool _battleMode )
	{
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        Transform icon = trans_shotcut.GetChild(0);
        icon.GetChild(0).gameObject.SetActive(!_battleMode);
        icon.GetChild(1).gameObject.SetActive(!_battleMode);
        icon.GetChild(2).gameObject.SetActive(!_battleMode);
        icon.GetChild(3).gameObject.SetActive(!_battleMode);
	}

    /// <summary>
    /// Flips the stored showItemShortCut value between 0 and 1 and re-applies the layout; does
    /// nothing when the bar is unavailable.
    /// </summary>
    public void MoveItemShortCut()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        int val = PlayerPrefs.GetInt("showItemShortCut", 0);
        // Pre-increment then modulo: 0 becomes 1 and 1 becomes 0, so each click alternates the two
        // states.
        val = ++val % 2;
        PlayerPrefs.SetInt("showItemShortCut", val);

        RefreshItemMove();
    }
    /// <summary>
    /// Applies the stored shortcut state: the toggle icon becomes icon_shortCut0 or icon_shortCut1,
    /// state 0 activates the icon row, and state 1 calls MoveOn(false) on the row's MoveTargetPos.
    /// </summary>
    void RefreshItemMove()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        int val = PlayerPrefs.GetInt("showItemShortCut", 0);
        trans_shotcut.GetChild(2).GetChild(0).GetComponent<UISprite>().spriteName = "icon_shortCut" + val;

        bool moving = val == 0;
        if (moving)
        {
            trans_shotcut.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            trans_shotcut.GetChild(0).GetComponent<MoveTargetPos>().MoveOn(false); 
        }
    }
    /// <summary>
    /// Updates the HP shortcut icon and count for the currently selected hpPotion, dimming it when
    /// the count is 0; while the picker is open it also refreshes every picker entry's count.
    /// </summary>
    public void RefreshItemCount_Hp()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        Transform trans_base_icon = trans_shotcut.GetChild(0).GetChild(0);

        // Counts come from VItemManager for the potion ID held in hpPotion, so changing the
        // selected potion changes which stack is shown.
        int count = VItemManager.Instance.GetItemCount(1, hpPotion);

        UISprite spr_icon = trans_base_icon.GetChild(0).GetComponent<UISprite>();
        spr_icon.spriteName = VRewardManager.Instance.GetIconName(21, hpPotion.ToString());
        trans_base_icon.GetChild(1).GetComponent<UILabel>().text = count.ToString();

        if (count > 0)
        {
            spr_icon.color = activeColor;
        }
        else
        {
            spr_icon.color = disactiveColor;
        }

        // useMode above 0 means the picker is open; each picker entry reads its item ID from its
        // own ButtonHelper index and gets the same count and tint treatment.
        if (useMode > 0)
        {
            Transform trans_base_item = trans_shotcut.Find("set_subItem");
            Transform trans_base_icon2 = trans_base_item.GetChild(0);
            for(int i=0; i<trans_base_icon2.childCount; ++i)
            {
                Transform trans_icon = trans_base_icon2.GetChild(i);
                int assetID = trans_icon.GetComponent<ButtonHelper>().index;
                int count2 = VItemManager.Instance.GetItemCount(1, assetID);

                UISprite spr_icon2 = trans_icon.GetChild(0).GetComponent<UISprite>();
                trans_icon.GetChild(1).GetComponent<UILabel>().text = count2.ToString();

                if (count2 > 0)
                {
                    spr_icon2.color = activeColor;
                }
                else
                {
                    spr_icon2.color = disactiveColor;
                }
            }
        }
    }
    /// <summary>
    /// MP counterpart of RefreshItemCount_Hp, using child 1 of the icon row and mpPotion; it also
    /// refreshes the open picker.
    /// </summary>
    public void RefreshItemCount_Mp()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        Transform trans_base_icon = trans_shotcut.GetChild(0).GetChild(1);

        int count = VItemManager.Instance.GetItemCount(1, mpPotion);

        UISprite spr_icon = trans_base_icon.GetChild(0).GetComponent<UISprite>();
        spr_icon.spriteName = VRewardManager.Instance.GetIconName(21, mpPotion.ToString());
        trans_base_icon.GetChild(1).GetComponent<UILabel>().text = count.ToString();

        if (count > 0)
        {
            spr_icon.color = activeColor;
        }
        else
        {
            spr_icon.color = disactiveColor;
        }

        if (useMode > 0)
        {
            Transform trans_base_item = trans_shotcut.Find("set_subItem");
            Transform trans_base_icon2 = trans_base_item.GetChild(0);
            for (int i = 0; i < trans_base_icon2.childCount; ++i)
            {
                Transform trans_icon = trans_base_icon2.GetChild(i);
                int assetID = trans_icon.GetComponent<ButtonHelper>().index;
                int count2 = VItemManager.Instance.GetItemCount(1, assetID);

                UISprite spr_icon2 = trans_icon.GetChild(0).GetComponent<UISprite>();
                trans_icon.GetChild(1).GetComponent<UILabel>().text = count2.ToString();

                if (count2 > 0)
                {
                    spr_icon2.color = activeColor;
                }
                else
                {
                    spr_icon2.color = disactiveColor;
                }
            }
        }
    }
    /// <summary>
    /// Writes the oil count into the label of icon-row child 2; no tinting is applied to this icon.
    /// </summary>
    public void RefreshItemCount_Oil()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        int count = VItemManager.Instance.GetOilCount();
        trans_shotcut.GetChild(0).GetChild(2).GetChild(1).GetComponent<UILabel>().text = count.ToString();
    }
    /// <summary>
    /// Writes the feather count into the label of icon-row child 3.
    /// </summary>
    public void RefreshItemCount_Feather()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        int count = VItemManager.Instance.GetFeatherCount();
        trans_shotcut.GetChild(0).GetChild(3).GetChild(1).GetComponent<UILabel>().text = count.ToString();
    }
    /// <summary>
    /// Writes the remaining auto scroll count from VMaterialManager into the label of icon-row
    /// child 4.
    /// </summary>
    public void RefreshItemCount_AutoBat()
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        int count = VMaterialManager.Instance.GetAutoScrollCount();
        trans_shotcut.GetChild(0).GetChild(4).GetChild(1).GetComponent<UILabel>().text = count.ToString();
    }

    /// <summary>
    /// True only once the auto timer panel has been built and is active in the hierarchy; before
    /// the first build it is false.
    /// </summary>
    public bool IsAutoAcitve()
    {
        if (set_autoTime == null)
        {
            return false;
        }

        return set_autoTime.gameObject.activeInHierarchy;
    }
    /// <summary>
    /// PvP variant of RefreshAutoAcitve: toggles the auto marker and the timer panel, shows the
    /// unlimitTime text and hides the auto-skill selector, but starts no countdown.
    /// </summary>
    public void RefreshAutoAcitve_PVP(bool _on)
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        trans_shotcut.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive( _on );

        Transform trans_autoTime = GetAutoTime();
        trans_autoTime.gameObject.SetActive( _on);
        if (trans_autoTime != null)
        {
            UILabel lb_autoTime = trans_autoTime.GetChild(2).GetComponent<UILabel>();
            lb_autoTime.gameObject.SetActive(_on);
            lb_autoTime.text = Localization.Get("unlimitTime");

            Transform trans_autoSkill = trans_autoTime.Find("bt_autoSkill");
            trans_autoSkill.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Toggles auto battle display. On shows the rate label and starts AutoTimeFlow with the
    /// shortcut bar hidden; off shows the bar again and hides the timer panel.
    /// </summary>
    public void RefreshAutoAcitve(bool _on)
    {
        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        trans_shotcut.GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive( _on );

        Transform trans_autoTime = GetAutoTime();
        if (trans_autoTime != null)
        {
            UILabel lb_autoRate = trans_autoTime.GetChild(2).GetComponent<UILabel>();
            lb_autoRate.gameObject.SetActive(_on);

            int rate = 0;
            // Each ally whose unit has m_humanType of 1 or more adds 50 to the shown rate; two
            // such allies give a value of 100 in the TimeUp_batScroll text.
            CharacterContainer.Instance.LoopAllies(delegate(Character iter)
            {
                if (iter.GetPlayerUnit() != null
                    && iter.GetPlayerUnit().m_Data.m_humanType >= 1)
                {
                    rate+=50;
                }
            });
            lb_autoRate.text = string.Format(Localization.Get("TimeUp_batScroll"), rate);
        }

        // Any running countdown is stopped first, so only one AutoTimeFlow ever decrements
        // autoTime; autoTime itself is not reset here, so a restart continues from the remaining
        // time.
        if (timeFlow_Coroutine != null)
        {
            StopCoroutine(timeFlow_Coroutine);
        }

        if (_on)
        {
            set_itemShotcut.gameObject.SetActive(false);
            timeFlow_Coroutine = StartCoroutine(AutoTimeFlow());
        }
        else
        {
            set_itemShotcut.gameObject.SetActive(true);
            if (set_autoTime != null)
            {
                set_autoTime.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Applies the selected picker item (selectItemAssetID) to the unit with _uniqID when the
    /// picker is open; returns false, with nothing used, when useMode is 0.
    /// </summary>
    public bool UseItemPortrait(long _uniqID)
    {
        if (useMode == 0)
        {
            return false;
        }
        
        VGItemInfo extInfo = VItemManager.Instance.FindID(1, selectItemAssetID);
        VItemManager.Instance.SetUseItem(extInfo, 1, _uniqID);
        
        return true;
    }
    

    /// <summary>
    /// Picker click: reads the clicked button's item ID and, by the item's effect type, makes it
    /// the new HP or MP shortcut potion, saves it and refreshes that icon, then moves the select
    /// marker onto the clicked entry.
    /// </summary>
    public void OnClick_ItemSetting()
    {
        Transform self = UIButton.current.transform;

        selectItemAssetID = self.GetComponent<ButtonHelper>().index;

        T_Item_Info asset_Item = AssetManager.Instance.item_Info.FindID(selectItemAssetID);
        // Items whose effect type is neither RECOVERY_HP nor RECOVERY_MP change no shortcut, but
        // the marker below still moves.
        switch (asset_Item._effect_type)
        {
            case "RECOVERY_HP":
                hpPotion = selectItemAssetID;
                Crypto.SetPrefsInt("shotCut_hp", selectItemAssetID);
                RefreshItemCount_Hp();
                break;
            case "RECOVERY_MP":
                mpPotion = selectItemAssetID;
                Crypto.SetPrefsInt("shotCut_mp", selectItemAssetID);
                RefreshItemCount_Mp();
                break;
        }

        Transform trans_shotcut = GetItemShotcut();
        Transform set_subItem = trans_shotcut.Find("set_subItem");
        set_subItem.Find("select").localPosition = self.localPosition;
    }

    /// <summary>
    /// Opens the potion picker for _type 1 (HP) or 2 (MP), or closes it with 0. It shows each ally
    /// portrait's selection overlay with current and maximum values, then fills the picker with
    /// every item info entry of the matching recovery type.
    /// </summary>
    public void ItemUseMode(int _type)
    {
        if (!GameManager.Instance.IsStage())
        {
            return;
        }

        // Re-requesting the current mode returns at once; the click handlers close the picker by
        // calling with 0 instead.
        if (useMode == _type)
        {
            return;
        }

        // With no allies useMode is left unchanged and no overlay or picker change happens.
        int cntCha = CharacterContainer.Instance.GetAlliesCount();
        if (cntCha == 0)
        {
            return;
        }
        
        // useMode is stored before the portrait loop so RefreshHP and RefreshMP, reading it later,
        // keep the overlay text up to date.
        useMode = _type;
        for(int i=0; i<cntCha; ++i)
        {
            Character cha = CharacterContainer.Instance.GetAlly(i);
            if (cha._portraitTrans == null)
            {
                continue;
            }
            
            Transform set_select = cha._portraitTrans.Find("set_alive/set_select");
            set_select.gameObject.SetActive(_type > 0);

            UILabel lb_text = set_select.GetChild(0).GetComponent<UILabel>();
            // The overlay label uses NGUI colour tags: orange HP or cyan MP followed by current /
            // max, for example HP 80 / 120.
            switch (useMode)
            {
                case 1:
                    lb_text.text = "[c][ffaa00]HP\n" + cha.GetPlayerUnit().GetHP() + " / " + cha.GetPlayerUnit().GetMaxHP() + "[-][/c]";
                    break;
                case 2:
                    lb_text.text = "[c][00ccff]MP\n" + cha.GetPlayerUnit().GetMP() + " / " + cha.GetPlayerUnit().GetMaxMP() + "[-][/c]";
                    break;
            }
        }

        Transform trans_shotcut = GetItemShotcut();
        if (trans_shotcut == null)
        {
            return;
        }

        Transform trans_base_item = trans_shotcut.Find("set_subItem");

        // Mode 0 only hides the picker; the portrait overlays were already turned off in the loop
        // above.
        if (_type == 0)
        {
            trans_base_item.gameObject.SetActive(false);
        }
        else
        {
            trans_base_item.gameObject.SetActive(true);

            Transform trans_base_icon = trans_base_item.GetChild(0);
            GameObject trans_base = trans_base_icon.GetChild(0).gameObject;
            // All existing entries are hidden first so entries left over from a longer list stay
            // hidden when fewer items match.
            for (int i = 0; i < trans_base_icon.childCount; ++i)
            {
                trans_base_icon.GetChild(i).gameObject.SetActive(false);
            }
            
            int cnt = 0;
            Vector3 pos = Vector3.zero;
            List<T_Item_Info> list = null;
            switch( _type )
            {
            case 1:                                    
                list = AssetManager.Instance.item_Info.FindAll(m => m._effect_type == "RECOVERY_HP");            
                break;
            case 2:
                list = AssetManager.Instance.item_Info.FindAll(m => m._effect_type == "RECOVERY_MP");
                break;            
            }

            cnt = list.Count;
            for (int i = 0; i < cnt; ++i)
            {
                Transform trans_item;
                // Entries beyond the existing children are cloned from the first entry, so the
                // picker grows to fit the list and later reuses those clones.
                if (i >= trans_base_icon.childCount)
                {
                    trans_item = NGUITools.AddChild(trans_base_icon.gameObject, trans_base).transform;
                }
                else
                {
                    trans_item = trans_base_icon.GetChild(i);
                }
                trans_item.gameObject.SetActive(true);
                // Each entry is placed through GameManager.SetIconArrayPosX from the entry count,
                // its index and the 70-unit gap.
                trans_item.localPosition = GameManager.Instance.SetIconArrayPosX(cnt, i, RecoveryItem_IconGap);
                int assetID = list[i].ID;
                trans_item.GetComponent<ButtonHelper>().index = assetID;

                // The select marker snaps to whichever listed item is the current HP or MP potion.
                if (assetID == hpPotion || assetID == mpPotion)
                {
                    trans_base_item.Find("select").localPosition = trans_item.localPosition;
                }

                UISprite spr_icon = trans_item.GetChild(0).GetComponent<UISprite>();

                int count = VItemManager.Instance.GetItemCount(1, assetID);
                spr_icon.spriteName = VRewardManager.Instance.GetIconName(21, assetID.ToString());
                trans_item.GetChild(1).GetComponent<UILabel>().text = count.ToString();

                if (count > 0)
                {
                    spr_icon.color = activeColor;
                }
                else
                {
                    spr_icon.color = disactiveColor;
                }
            }

            // The pointer sits under the shortcut button that opened the picker (icon-row child 0
            // for HP, 1 for MP), fixed at y = -52.
            pos = trans_shotcut.GetChild(0).GetChild(_type - 1).localPosition;   
            pos.y = -52f;        
            trans_base_item.Find("point").localPosition = pos;
        }        
    }
	/// <summary>
	/// True only inside a stage with a Player found and that player in battle mode; the item
	/// buttons use it to refuse consumption during battle.
	/// </summary>
	bool IsBattleMode()
	{
        if (!GameManager.Instance.IsStage())
        {
            return false;
        }

        if (GetScriptPlayer() == null)
        {
            return false;
        }

        return GetScriptPlayer().battleMode;
	}
    /// <summary>
    /// Blocks use during battle with an error popup, otherwise selects the HP potion and toggles
    /// the HP picker: open when closed or showing MP, closed when already showing HP.
    /// </summary>
    void OnClick_ItemUse_Hp()
    {
		if( IsBattleMode() )
		{
            CommonPopupManager.Instance.SimpleError("error_cantUseItemBattle");
			return;
		}

        selectItemAssetID = hpPotion;

        if (useMode == 1)
        {
            ItemUseMode(0);
        }
        else
        {
            ItemUseMode(1);
        }
    }
    /// <summary>
    /// MP counterpart of OnClick_ItemUse_Hp, toggling picker mode 2 with mpPotion selected.
    /// </summary>
    void OnClick_ItemUse_Mp()
    {
		if( IsBattleMode() )
		{
            CommonPopupManager.Instance.SimpleError("error_cantUseItemBattle");
			return;
		}

        selectItemAssetID = mpPotion;

        if (useMode == 2)
        {
            ItemUseMode(0);
        }
        else
        {
            ItemUseMode(2);
        }
    }
    /// <summary>
    /// Uses one torch oil directly without opening the picker; outside battle, if no oil item is
    /// found in the inventory a YES/NO popup offers to open shop tab 2 instead.
    /// </summary>
    void OnClick_ItemUse_Oil()
    {
		if( IsBattleMode() )
		{
            CommonPopupManager.Instance.SimpleError("error_cantUseItemBattle");
			return;
		}

        VGItemInfo extInfo = VItemManager.Instance.FindStrID(1, "TORCH_OIL");

        if (extInfo == null)
        {
            string msg = Localization.Get("confirm_buyOil");
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, msg, delegate()
                    {
                        UI_Control.Instance.UIOn_Shop(2);
                    });
        }
        else
        {
            VItemManager.Instance.SetUseItem(extInfo, 1, 0);
            ItemUseMode(0);
        }
    }
    /// <summary>
    /// Always asks for confirmation first; only the confirm callback looks up the feather, then
    /// either uses it and closes the picker or offers shop tab 1 when none is found.
    /// </summary>
    void OnClick_ItemUse_Feather()
    {
        string msg = Localization.Get("confirm_useFeather");
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, msg, delegate()
        {
            VGItemInfo extInfo = VItemManager.Instance.FindStrID(1, "TELEPORT_FEATHER");
            if (extInfo == null)
            {
                msg = Localization.Get("error_notEnoughFeather");
                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, msg, delegate()
                {
                    UI_Control.Instance.UIOn_Shop(1);
                });
            }
            else
            {
                VItemManager.Instance.SetUseItem(extInfo, 1, 0);
                ItemUseMode(0);
            }
        });        
    }
    /// <summary>
    /// Hands the click to the Player's auto mode and closes any open picker.
    /// </summary>
    void OnClick_Auto()
    {
        GetScriptPlayer().OnClick_AutoMode();
        ItemUseMode(0);
    }
    /// <summary>
    /// Wired to the timer panel's bt_autoToggle; ends auto exploration on the Player and closes the
    /// picker.
    /// </summary>
    void OnClick_AutoEnd()
    {
        GetScriptPlayer().EndAutoExplore();
        ItemUseMode(0);
    }
    #endregion

    #region 전체배경
    /// <summary>
    /// Creates the full-screen background under the UI root on first call and then only toggles its
    /// active state.
    /// </summary>
    public void ShowTotalBg( bool _on )
    {
        if( totalBg == null )
        {
            totalBg = ResourcesLoadGUI("UI/totalBg").gameObject;
        }

        totalBg.SetActive( _on );
    }
	#endregion
	#region START_STAGE
    /// <summary>
    /// 맵을 고려한 MiniMap Material을 만들어 반환한다.
    /// </summary>
    public Material RefreshMiniMap(Color _color)
    {
        // Activates the minimap, draws it with _color, and returns the renderer's material so the
        // caller can keep working with it; null outside a stage.
        Transform t_miniMap = GetMiniMap();
        if (t_miniMap == null)
        {
            return null;
        }
        t_miniMap.gameObject.SetActive(true);

        Transform t_self = t_miniMap.GetChild(0).GetChild(0);
        t_self.GetComponent<UI_MiniMapTexture>().DrawMap(_color);

        return t_self.GetComponent<MeshRenderer>().material;
    }
    /// <summary>
    /// Redraws a single tile of the minimap at the given tile coordinates with the given index.
    /// </summary>
    public void ModifyMiniMap(IntVector2 _tileIndex, int _index)
    {
        Transform t_miniMap = GetMiniMap();
        if (t_miniMap == null)
        {
            return;
        }

        Transform t_self = t_miniMap.GetChild(0).GetChild(0);
        t_self.GetComponent<UI_MiniMapTexture>().ReDrawMap(_tileIndex.x, _tileIndex.y , _index);
    }
    /// <summary>
    /// Sets the floor progress bar: both sprites are 11 units per floor, so with 10 floors on floor
    /// 3 the widths are 110 and 33 and the label reads 3/10.
    /// </summary>
    public void RefreshMiniMapFloor()
    {
        Transform t_miniMap = GetMiniMap();
        if (t_miniMap == null)
        {
            return;
        }

        Transform t_prepressBase = t_miniMap.Find("progress");
        
        int maxStage = VFieldManager.Instance.MaxStageCount;
        int curStage = VFieldManager.Instance.CurrentFieldIndex();

        // Game mode 3 and darkness dungeons hide the progress bar and skip the width update.
        if (VUserManager.Instance.GetGameMode() == 3)
        {
            t_prepressBase.gameObject.SetActive(false);
            return;
        }

        if (VFieldManager.Instance.IsDarknessDungeon())
        {
            t_prepressBase.gameObject.SetActive(false);
            return;
        }

        t_prepressBase.GetChild(0).GetComponent<UISprite>().width = 11 * maxStage;
        t_prepressBase.GetChild(1).GetComponent<UISprite>().width = 11 * curStage;
        t_prepressBase.GetChild(2).GetComponent<UILabel>().text = curStage + "/" + maxStage;
    }
    /// <summary>
    /// true hides the minimap, building it first if needed; false shows it only if it was already
    /// built, so it never creates a minimap just to show it.
    /// </summary>
    public void HideMiniMap(bool _on)
    { 
        if (_on)
        {
            Transform t_miniMap = GetMiniMap();
            if (t_miniMap == null)
            {
                return;
            }

            t_miniMap.gameObject.SetActive(!_on);
        }        
        else
        {
            if (set_miniMap != null)
            {
                set_miniMap.gameObject.SetActive(!_on);
            }
        }
    }
	#endregion
	#region INTRODUCE

    /// <summary>
    /// Chat/message banner under baseUI, built on first use; ShowMsg_Coroutine shows and hides it.
    /// </summary>
    Transform GetMsgUI()
    {
        if (set_msg == null)
        {
            set_msg = ResourcesLoadGUI(GetRootUI().Find("baseUI").gameObject, "UI/set_msg");
        }

        return set_msg;
    }

    /// <summary>
    /// Main level panel getter: null until a character is loaded; once built, clicking the panel
    /// calls UIOn_Breed.
    /// </summary>
    Transform GetMainLvUI()
    {
        if (!VAccountManager.Instance.IsLoadCharacter())
        {
            return null;
        }

        if (set_mainLv == null)
        {
            set_mainLv = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_TopLeft").gameObject, "UI/set_mainLv");

            EventDelegate.Add(set_mainLv.GetComponent<UIButton>().onClick, UIOn_Breed);
        }

        return set_mainLv;
    }

    /// <summary>
    /// Hides or shows the main level panel and the top menu together, inverted by _on.
    /// </summary>
    public void HideMainLvUI(bool _on)
    {
        Transform tr_mainLv = GetMainLvUI();

        if (tr_mainLv == null)
        {
            return;
        }

        tr_mainLv.gameObject.SetActive(!_on);
        ShowTopMenu(!_on);
    }

    /// <summary>
    /// Builds the guide button pair under the UI root once: child 0 opens the guide UI, child 1
    /// toggles the UI size through ChangeSize.
    /// </summary>
    Transform GetGuideButton()
    {
        if (bt_guilde == null)
        {
            bt_guilde = ResourcesLoadGUI(GetRootUI().gameObject, "UI/set_guideBt");
            EventDelegate.Add(bt_guilde.GetChild(0).GetComponent<UIButton>().onClick, () => UI_Control.Instance.UIOn_Guide());
            EventDelegate.Add(bt_guilde.GetChild(1).GetComponent<UIButton>().onClick, ChangeSize);
        }
        
        return bt_guilde;
    }
    /// <summary>
    /// Shows the guide button set, with the guide button itself visible only when _existGuide is
    /// true, and updates the size icon from the saved uiSize value.
    /// </summary>
    public void ShowGuideButton(bool _on, bool _existGuide)
    {
        Transform guide = GetGuideButton();

        if (guide == null)
        {
            return;
        }

        guide.gameObject.SetActive(_on);
        guide.GetChild(0).gameObject.SetActive(_existGuide);

        int uiSize = PlayerPrefs.GetInt("uiSize", 0);
        guide.GetChild(1).GetChild(0).GetComponent<UISprite>().spriteName = "icon_uiSize" + uiSize;
    }

    /// <summary>
    /// Close button built once under the UI root; each click closes the most recently opened UI
    /// through UI_Control.
    /// </summary>
    Transform GetCloseButton()
    {
        if (bt_close == null)
        {
            bt_close = ResourcesLoadGUI(GetRootUI().gameObject, "UI/set_close");
            EventDelegate.Add(bt_close.GetChild(0).GetComponent<UIButton>().onClick, CloseLastUI);
        }

        return bt_close;
    }

    /// <summary>
    /// Toggles the saved uiSize between 0 and 1 and scales an open UI to 1.15 for size 1 or 1.0 for
    /// size 0.
    /// </summary>
    void ChangeSize()
    {
        int uiSize = PlayerPrefs.GetInt("uiSize", 0);
        uiSize = ++uiSize % 2;
        PlayerPrefs.SetInt("uiSize", uiSize);

        Transform guide = GetGuideButton();
        if (guide == null)
        {
            return;
        }
        // The preference is already saved before this check, so with no open UI the new size takes
        // effect only for windows scaled later, and the icon is not updated.
        Transform trUI = UI_Control.Instance.GetAnyOpenUI();
        if (trUI == null)
        {
            return;
        }

        guide.GetChild(1).GetChild(0).GetComponent<UISprite>().spriteName = "icon_uiSize" + uiSize;
        if (uiSize == 1)
        {
            trUI.localScale = Vector3.one * 1.15f;
        }
        else
        {
            trUI.localScale = Vector3.one * 1f;
        }
    }    

    /// <summary>
    /// Mini chat line under baseUI/set_BottomLeft; returns null when that anchor is absent from the
    /// current scene.
    /// </summary>
    Transform GetChattingUI()
    {
        if (chatting_mini == null)
        {
            Transform t_base = GetRootUI().Find("baseUI/set_BottomLeft");
            if (t_base == null)
            {
                return null;
            }
            chatting_mini = ResourcesLoadGUI(t_base.gameObject, "UI/set_chattingMini");
        }

        return chatting_mini;
    }
    /// <summary>
    /// Toggles the shared close button's visibility, building it on first use.
    /// </summary>
    public void ShowCloseButton(bool _on)
    {
        Transform closeBtn = GetCloseButton();

        if (closeBtn == null)
        {
            return;
        }

        closeBtn.gameObject.SetActive(_on);
    }
    #endregion
    #region SIDE_BUTTON
    /// <summary>
    /// Right-side menu built once under baseUI/set_right: bag, shop and soul search buttons, then
    /// either the dark box (camp) or torch (elsewhere) button, laid out by
    /// GameManager.SetIconArrayActive.
    /// </summary>
    Transform GetSideMenu()
    {
        if (set_sideMenu == null)
        {
            set_sideMenu = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_right").gameObject, "UI/set_sideMenu");

            EventDelegate.Add(set_sideMenu.GetChild(0).GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Bag);
            EventDelegate.Add(set_sideMenu.GetChild(1).GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Shop);
            EventDelegate.Add(set_sideMenu.GetChild(2).GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_SoulSearch);

            // Without a loaded character only the bag button stays usable; shop and soul search
            // are hidden.
            if (!VAccountManager.Instance.IsLoadCharacter())
            {
                set_sideMenu.GetChild(1).gameObject.SetActive(false);
                set_sideMenu.GetChild(2).gameObject.SetActive(false);
            }

            // Children 3 and 4 are swapped by camp state, and only the visible one gets a click
            // handler.
            if (VUserManager.Instance.IsCamp())
            {
                set_sideMenu.GetChild(3).gameObject.SetActive(false);
                set_sideMenu.GetChild(4).gameObject.SetActive(true);
                EventDelegate.Add(set_sideMenu.GetChild(4).GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_DarkBox);
            }
            else
            {
                set_sideMenu.GetChild(3).gameObject.SetActive(true);
                set_sideMenu.GetChild(4).gameObject.SetActive(false);
                EventDelegate.Add(set_sideMenu.GetChild(3).GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Torch);
            }

            GameManager.Instance.SetIconArrayActive(set_sideMenu, false, -90, 0);
        }
        
        return set_sideMenu;
    }
    /// <summary>
    /// Shows or hides the side menu and refreshes the soul search event label (txt_event on child
    /// 2) from the soulRateUpEvent flag.
    /// </summary>
    public void ShowSideMenu(bool _on)
    {
        Transform sideMenu = GetSideMenu();

        if (sideMenu != null)
        {
            sideMenu.gameObject.SetActive(_on);
            sideMenu.GetChild(2).Find("txt_event").gameObject.SetActive(soulRateUpEvent);
        }
    }

    /// <summary>
    /// Returns side menu child 3, the torch button, whatever the camp state; callers get null only
    /// if the menu could not be built.
    /// </summary>
    public Transform GetTorchIconTrans()
    {
        Transform sideMenu = GetSideMenu();

        if (sideMenu != null)
        {
            return sideMenu.GetChild(3);
        }

        return null;
    }

    public Transform GetCrystalTrans()
    {
        Transform sideMenu = GetSideMenu();

        if (sideMenu != null)
        {
            return sideMenu.GetChild(2);
        }

        return null;
    }

    /// <summary>
    /// Schedules the torch display refresh; the coroutine below waits until no UI windows are open.
    /// </summary>
    public void RefreshTorchLight(bool _efOn)
    {
        StartCoroutine(RefreshTorchLight_Coroutine(_efOn));
    }

    /// <summary>
    /// Waits frame by frame until UI_Control reports no open UI, then shows the torch level as a
    /// percentage with one decimal, the lit marker when above 0, and optionally the particle burst.
    /// </summary>
    IEnumerator RefreshTorchLight_Coroutine(bool _efOn)
    {
        while (UI_Control.Instance.GetOpenUICount() > 0)
        {
            yield return null;
        }

        // Torch percent example: with TORCH_VALUE_MAX 200 and a current value of 50, rate is 25
        // and the label shows 25.0%.
        int max = AssetManager.Instance.field_Common.Find(m => m._str_ID == "TORCH_VALUE_MAX")._value;
        int curValue = VFieldManager.Instance.GetTorchLight();
        float rate = curValue / (float)max * 100;

        Transform set_torch = GetSideMenu().GetChild(3);
        set_torch.GetChild(0).GetComponent<UILabel>().text = string.Format("{0}%", rate.ToString("n1"));
        set_torch.GetChild(1).gameObject.SetActive(curValue > 0);

        if (_efOn)
        {
            set_torch.GetChild(2).GetComponent<ParticleSystem>().Play();
        }

        // The Player refresh is skipped outside a stage, where GetScriptPlayer returns null.
        if (GetScriptPlayer() != null)
        {
            GetScriptPlayer().RefreshTorchLight(_efOn);
        }
    }

    void CloseLastUI()
    {
        UI_Control.Instance.CloseLastUI();
    }
	/// <summary>
	/// Sends UIOn_Breed to the object tagged ui; DontRequireReceiver lets the call pass silently
	/// when no script on it handles the message.
	/// </summary>
	void UIOn_Breed()
	{
		GameObject ui = GameObject.FindWithTag("ui");
		ui.SendMessage("UIOn_Breed", SendMessageOptions.DontRequireReceiver);
	}
	#endregion
    #region TOP_BUTTON

    /// <summary>
    /// Fills the main level panel with level, nickname and the experience ratio as sprite fill;
    /// does nothing before a character is loaded.
    /// </summary>
    public void RefreshMainLv()
    {
        Transform trans = GetMainLvUI();
        if (trans == null)
        {
            return;
        }

        trans.GetChild(0).GetComponent<UILabel>().text = VPlayerManager.Instance.GetMainLevel().ToString();
        trans.GetChild(2).GetComponent<UILabel>().text = VUserManager.Instance.GetNickName();

        Transform gauge_mainExp = trans.GetChild(1);
        float ratio = VPlayerManager.Instance.GetMainExpRatio();
        gauge_mainExp.GetChild(0).GetComponent<UISprite>().fillAmount = ratio;
    }
    /// <summary>
    /// Shows or hides the txt_guide child of the main level panel.
    /// </summary>
    public void MainLevelGuideTxt(bool _on)
    {
        Transform trans = GetMainLvUI();
        if (trans == null)
        {
            return;
        }

        trans.Find("txt_guide").gameObject.SetActive(_on);
    }

	#endregion
    #region BATTLE_BUTTON
	/// <summary>
	/// Stage-only experience update for one ally: starts the gauge animation and, when levels were
	/// gained, recalculates status, skills, party skill events and the bonus-point icon at once.
	/// </summary>
	public void RefreshExp(long _uniqID, float _oldExpRatio, float _newExpRatio, int _levelUpCount)
	{
		if (VUserManager.Instance.IsStage())
		{
            Character cha = CharacterContainer.Instance.GetAllyByUniqID(_uniqID);
			if (cha == null)
			{
                Debug.Log("not found Ally at EXP refresh" + _uniqID);
				return;
			}
            
            // The start of each ally's animation is staggered by its Order times 0.2 s, so order 3
            // starts 0.6 s after order 0.
            StartCoroutine(AddExp(cha, _oldExpRatio, _newExpRatio, _levelUpCount, (float)cha.Order * 0.2f));			
            
            if (_levelUpCount > 0)
            {
                cha.OnUpdateChaStatus();
                cha.ResetCharAllSkill();
                cha.SetPartySkillEvent();
                RefreshBonusStatUI(cha);
            }
		}
	}

    /// <summary>
    /// Returns the Player component on the object tagged Player, only inside a stage; while no such
    /// object is found it keeps searching on each call instead of caching null.
    /// </summary>
    Player GetScriptPlayer()
    {
        if (!VUserManager.Instance.IsStage())
        {
            return null;
        }

        if (script_player == null)
        {
            GameObject player = GameObject.FindWithTag("Player");
            if (player != null)
            {
                script_player = player.GetComponent<Player>();
            }
        }
        
        return script_player;
    }

	#region Portrait

    /// <summary>
    /// Looks up the ally, alive or dead, by unique ID and binds it to the given portrait; an
    /// unknown ID leaves the portrait untouched.
    /// </summary>
    public void RefreshPortrait(Transform _trans, long _uniqID)
    {
        Character cha = CharacterContainer.Instance.GetAllyLiveAndDead(_uniqID);
        if (cha == null)
        {
            return;
        }

        RefreshPortrait(_trans, cha, _uniqID);
    }
    /// <summary>
    /// Records the unit ID on the portrait button and links character and portrait both ways, then
    /// draws either the alive or the dead layout from _life.
    /// </summary>
    public void RefreshPortrait(Transform _trans, Character cha, long _uniqID)
    {
        if (cha == null)
        {
            return;
        }

        _trans.GetComponent<ButtonHelper_Long>().index = _uniqID;
        cha._portraitTrans = _trans;

        if (cha._life)
        {
            Portrait_Alive(cha);
        }
        else
        {
            Portrait_Dead(cha);
        }
    }
    /// <summary>
    /// Shows the sprite of the character's active skill on the portrait's bt_skill, or clears it
    /// when the unit does not have that skill.
    /// </summary>
    public void RefreshActiveSkillIcon(Character _cha)
    {
        Transform trans_portrait = _cha._portraitTrans;
        
        Transform trans_alive = trans_portrait.GetChild(0);
        if (_cha.GetPlayerUnit().IsExistSkill(_cha._activeSkillIndex))
        {
            trans_alive.Find("bt_skill").GetChild(0).GetComponent<UISprite>().spriteName = _cha.GetUnitData().GetSkillAsset(_cha._activeSkillIndex)._res_name;
        }
        else
        {
            trans_alive.Find("bt_skill").GetChild(0).GetComponent<UISprite>().spriteName = string.Empty;
        }
    }

    /// <summary>
    /// Looks up the ally, alive or dead, and refreshes both HP and MP bars; unknown IDs are
    /// ignored.
    /// </summary>
    public void RefreshStatus(long _uniqID)
    {
        RefreshStatus(CharacterContainer.Instance.GetAllyLiveAndDead(_uniqID));
    }
    public void RefreshStatus(Character _cha)
    {
        if (_cha == null)
        {
            return;
        }

        RefreshHP(_cha);
        RefreshMP(_cha);
    }

    public void RefreshHP(long _uniqID)
    {
        RefreshHP(CharacterContainer.Instance.GetAllyLiveAndDead(_uniqID));
    }
    /// <summary>
    /// Sets the portrait HP bar to HP / MaxHP, for example 30 of 120 gives 0.25; characters without
    /// a portrait are skipped.
    /// </summary>
    public void RefreshHP(Character _cha)
    {
        if (_cha == null)
        {
            return;
        }

        Transform trans_portrait = _cha._portraitTrans;

        if (trans_portrait == null)
        {
            return;
        }

        Transform trans_alive = trans_portrait.GetChild(0);
        // The float cast forces real division; with integer division any HP below the maximum
        // would show as 0.
        trans_alive.GetChild(1).GetComponent<UIProgressBar>().value = _cha.GetUnitData().GetHP()/ (float)_cha.GetUnitData().GetMaxHP();

        // While the picker is open the portrait overlay text is rewritten so the shown HP stays
        // current.
        if (useMode > 0)
        {
            Transform set_select = trans_alive.Find("set_select");
            UILabel lb_text = set_select.GetChild(0).GetComponent<UILabel>();
            lb_text.text = "[c][ffaa00]HP\n" + _cha.GetPlayerUnit().GetHP() + " / " + _cha.GetPlayerUnit().GetMaxHP() + "[-][/c]";

            UISprite spr_icon = trans_alive.GetChild(0).GetComponent<UISprite>();
            ShowSettingEf(trans_portrait.position, spr_icon.width, spr_icon.height);
        }
    }

    public void RefreshMP(long _uniqID)
    {
        RefreshMP(CharacterContainer.Instance.GetAllyLiveAndDead(_uniqID));
    }
    /// <summary>
    /// MP counterpart of RefreshHP, using portrait bar child 2 and the cyan MP overlay text.
    /// </summary>
    public void RefreshMP(Character _cha)
    {
        if (_cha == null)
        {
            return;
        }

        Transform trans_portrait = _cha._portraitTrans;

        if (trans_portrait == null)
        {
            return;
        }

        Transform trans_alive = trans_portrait.GetChild(0);
        trans_alive.GetChild(2).GetComponent<UIProgressBar>().value = _cha.GetUnitData().GetMP() / (float)_cha.GetUnitData().GetMaxMP();

        if (useMode > 0)
        {
            Transform set_select = trans_alive.Find("set_select");
            UILabel lb_text = set_select.GetChild(0).GetComponent<UILabel>();
            lb_text.text = "[c][00ccff]MP\n" + _cha.GetPlayerUnit().GetMP() + " / " + _cha.GetPlayerUnit().GetMaxMP() + "[-][/c]";

            UISprite spr_icon = trans_alive.GetChild(0).GetComponent<UISprite>();    
            ShowSettingEf(trans_portrait.position, spr_icon.width, spr_icon.height);
        }        
    }

    /// <summary>
    /// Updates the floating battle HP gauge: child 0 is HP / _maxHp, and child 1 shows shield HP on
    /// the same scale only while the shield is above zero.
    /// </summary>
    public void RefreshBattleHpGauge(Character _cha)
    {
        if (_cha._hpGauge != null)
        {
            Transform t_self = _cha._hpGauge.GetChild(0);
            t_self.GetChild(0).GetComponent<UIProgressBar>().value = _cha.GetHP() / (float)_cha._maxHp;

            if (_cha.GetShieldHP() > 0)
            {
                t_self.GetChild(1).gameObject.SetActive(true);
                t_self.GetChild(1).GetComponent<UIProgressBar>().value = _cha.GetShieldHP() / (float)_cha._maxHp;
            }
            else
            {
                t_self.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the bonus-point plus icon when the unit has unspent increase points, but only for
    /// living characters.
    /// </summary>
    public void ShowLevelUpPlusIcon( Character _cha )
    {
        Transform tr_porTrait = _cha._portraitTrans;
        Transform tr_alive = tr_porTrait.GetChild(0);

        bool on = _cha.GetPlayerUnit().m_Data.m_increasePoint > 0;

        if (_cha.IsLive)
        {
            tr_alive.Find("icon_plus").gameObject.SetActive( on );
        }        
    }

    /// <summary>
    /// Writes the character's level into the portrait's num_level label.
    /// </summary>
    public void RefreshLevel(Character _cha)
    {
        Transform trans_portrait = _cha._portraitTrans;
        trans_portrait.Find("num_level").GetComponent<UILabel>().text = _cha.GetLV().ToString();
    }

    /// <summary>
    /// Starts the 10-second revive countdown on a dead ally's portrait.
    /// </summary>
    public void ReviveDelay(Character _deadCha)
    {
        StartCoroutine(ReviveDelay_Coroutine(_deadCha));
    }
    /// <summary>
    /// Shows the revive gauge and seconds remaining, ticking once per second, then clears the label
    /// and asks the Player to revive the character if one is present.
    /// </summary>
    IEnumerator ReviveDelay_Coroutine(Character _deadCha)
    {
        DateTime regenTime = System.DateTime.Now.AddSeconds(10);

        Transform portrait = _deadCha._portraitTrans;
        Transform set_revive = portrait.GetChild(1).Find("set_revive");
        UILabel lb_time = set_revive.GetChild(1).GetComponent<UILabel>();
        UISprite spr_gauge = set_revive.GetChild(0).GetComponent<UISprite>();

        set_revive.gameObject.SetActive( true );

        // Countdown example: 7.3 s left gives fill 1 - 0.73 = 0.27 and label 7, since adding 0.5
        // before truncation rounds to the nearest second.
        while ((regenTime - System.DateTime.Now).TotalSeconds >= 0)
        {
            float second = (float)(regenTime - System.DateTime.Now).TotalSeconds;
            float rate = 1 - second * 0.1f;
            spr_gauge.fillAmount = rate;
            lb_time.text = (int)(second + 0.5f) + string.Empty;

            yield return waitOneSec;
        }

        lb_time.text = string.Empty;
        if (GetScriptPlayer() != null)
        {
            GetScriptPlayer().Revive(_deadCha);
        }
    }

    /// <summary>
    /// Switches the portrait to its alive layout, sets the unit's face sprite, and refreshes skill
    /// icon, HP, MP and the bonus-point icon.
    /// </summary>
    public void Portrait_Alive(Character _cha)
    {
        Transform trans_portrait = _cha._portraitTrans;

        Transform trans_alive = trans_portrait.GetChild(0);
        Transform trans_dead = trans_portrait.GetChild(1);

        trans_alive.gameObject.SetActive(true);
        trans_dead.gameObject.SetActive(false);
		
        trans_alive.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = _cha.GetPlayerUnit().GetResName();
        RefreshActiveSkillIcon(_cha);
        RefreshStatus(_cha);
        RefreshBonusStatUI(_cha);
    }
    /// <summary>
    /// Switches the portrait to its dead layout with the revive countdown hidden;
    /// ReviveDelay_Coroutine shows it later.
    /// </summary>
    public void Portrait_Dead(Character _cha)
    {
        Transform trans_portrait = _cha._portraitTrans;

        if (trans_portrait == null)
        {
            return;
        }

        trans_portrait.GetChild(0).gameObject.SetActive(false);

        Transform trans_dead = trans_portrait.GetChild(1);
        trans_dead.gameObject.SetActive(true);

        Transform t_revive = trans_dead.Find("set_revive");
		t_revive.gameObject.SetActive(false);
    }
    /// <summary>
    /// Re-stacks all portraits vertically 96 units apart, living allies first and dead ones after
    /// them.
    /// </summary>
    public void PortraitArrange()
    {
        int aliveCnt = CharacterContainer.Instance.GetAlliesCount();
        int deadCnt = CharacterContainer.Instance.GetDeadAlliesCount();
        int max = aliveCnt + deadCnt;

        for(int i=0; i<aliveCnt; ++i)
        {
            Character cha = CharacterContainer.Instance.GetAlly(i);

            if (cha._portraitTrans != null)
            {
                // Both loops share one total, so with 3 alive and 1 dead the dead portrait takes
                // slot 3 of 4.
                cha._portraitTrans.localPosition = GameManager.Instance.SetIconArrayPosY(max, i, 96);
            }
        }

        for (int i = 0; i < deadCnt; ++i)
        {
            Character cha = CharacterContainer.Instance.GetDeadAlly(i);

            if (cha._portraitTrans != null)
            {
                cha._portraitTrans.localPosition = GameManager.Instance.SetIconArrayPosY(max, i + aliveCnt, 96);
            }
        }
    }
	
	/// <summary>
	/// For every ally with _humanType of 1 or more, shows the set_vampire overlay at full alpha and
	/// hands it to GameManager.PanelFadeOut.
	/// </summary>
	public void AddNoExpVampire()
	{
        CharacterContainer.Instance.LoopAllies(delegate(Character iter)
        {
            if (iter._humanType >= 1)
            {
                Transform trans_portrait = iter._portraitTrans;
                Transform set_vampire = trans_portrait.GetChild(0).Find("set_vampire");
                set_vampire.gameObject.SetActive(true);

                UIPanel panel = set_vampire.GetComponent<UIPanel>();
                panel.alpha = 1f;
                GameManager.Instance.PanelFadeOut(panel, 3, 2f);
            }
        });
	}
    /// <summary>
    /// Coroutine run by RefreshExp: after the stagger delay it shows set_exp, runs the gauge and
    /// point animations from _curValue to _targetValue, waits 2 s, then fades the panel.
    /// </summary>
    public IEnumerator AddExp(Character _cha, float _curValue, float _targetValue, int _lvUpCount, float _delay)
    {
        if (_cha == null)
        {
            yield break;
        }

        if (_cha._portraitTrans == null)
        {
            yield break;            
        }

        if (_delay> 0 )
        {
            yield return new WaitForSeconds(_delay);
        }

        Transform portrait = _cha._portraitTrans;
        Transform set_alive = portrait.GetChild(0);
        Transform set_exp = set_alive.Find("set_exp");
        UIPanel panel = set_exp.GetComponent<UIPanel>();
        panel.alpha = 1f;
        set_exp.gameObject.SetActive(true);

        Transform gauge_exp = set_exp.Find("gauge_exp");

        //exp gauage 증가 애니.
        GameManager.Instance.GaugeAnimation(gauge_exp.GetComponent<UIProgressBar>(), 0, 0.5f, _curValue, _targetValue, _lvUpCount, LevelUp, _cha._uniqID);
        //exp point 증가 애니.
        GameManager.Instance.PointAnimation(gauge_exp.GetChild(2).GetComponent<UILabel>(), 0, 0.5f, _curValue * 100f, _targetValue * 100f, string.Empty, null, string.Empty);

        // Waits by subtracting deltaTime each frame, so the 2 s follows Time.timeScale like
        // WaitForSeconds would.
        float duration = 2f;
        while (duration > 0)
        {
            yield return null;
            duration -= Time.deltaTime;
        }
        GameManager.Instance.PanelFadeOut(panel, 3, 0);
    }

    /// <summary>
    /// Callback from the exp gauge animation for a level-up: refreshes the level label, shows
    /// set_levelUp for 1 s and, if the level_up helper qualifies and none is open, shows it and
    /// stops all player movement.
    /// </summary>
    public void LevelUp(long _uniqId, int _lvUpCount)
    {
        Character cha = CharacterContainer.Instance.GetAllyByUniqID(_uniqId);

        Transform trans_portrait = cha._portraitTrans;
        Transform trans_alive = trans_portrait.GetChild(0);

        RefreshLevel(cha);
        GameManager.Instance.ActiveGameObjectDuration(trans_alive.Find("set_exp/set_levelUp").gameObject,1f,0f);

        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.level_up))
        {
            Transform trans_shortCut = cha._portraitTrans;
            
            if (!GameHelper.Instance.IsOpenHelper())
            {
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, trans_shortCut);

                if (GetScriptPlayer() != null)
                {
                    GetScriptPlayer().StopMoveAll();
                }
            }
        }
        RefreshStatus(cha);
    }
    /// <summary>
    /// Shows or hides the portrait's plus icon by whether the unit has unspent increase points;
    /// skips null characters and characters without a portrait.
    /// </summary>
    public void RefreshBonusStatUI(Character _cha)
    {
        if (_cha == null)
        {
            return;
        }

        if (_cha._portraitTrans == null)
        {
            return;
        }

        bool on = _cha.GetPlayerUnit().m_Data.m_increasePoint > 0;
        _cha._portraitTrans.GetChild(0).Find("icon_plus").gameObject.SetActive(on);
    }
	#endregion
	#endregion

    /// <summary>
    /// Shows _txt on the mini chat line for 3 seconds; ignored before a character is loaded or
    /// while loading.
    /// </summary>
    public void ShowChattingMini(string _txt)
    {
        if( !VAccountManager.Instance.IsLoadCharacter() )
        {
            return;
        }

        if (!VUserManager.Instance.IsLoading())
        {
            Transform t_chatMini = GetChattingUI();
            if (t_chatMini != null)
            {
                t_chatMini.GetChild(0).gameObject.SetActive(true);
                t_chatMini.GetChild(0).GetComponent<UILabel>().text = _txt;

                // Stopping the previous hide coroutine restarts the 3-second timer on each new
                // message.
                if (coHideChatMini != null)
                {
                    StopCoroutine(coHideChatMini);
                }
                coHideChatMini = StartCoroutine(HideChatMini(t_chatMini.GetChild(0)));
            }
        }
    }

    IEnumerator HideChatMini(Transform _trans)
    {
        yield return waitOneSec3;

        if (_trans != null)
        {
            _trans.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Shows the localized text for key _txt with an icon for 2 seconds, replacing any message
	/// still on screen.
	/// </summary>
	public void ShowMsg(string _txt, string _iconName)
	{
        if (msgCoroutine != null)
        {
            StopCoroutine(msgCoroutine);
        }
        msgCoroutine = StartCoroutine(ShowMsg_Coroutine(Localization.Get(_txt), _iconName));
    }

    /// <summary>
    /// Same as the two-argument ShowMsg, but the localized text is used as a format string with
    /// _arg1 as {0}.
    /// </summary>
    public void ShowMsg(string _txt, string _arg1, string _iconName)
    {
        if (msgCoroutine != null)
        {
            StopCoroutine(msgCoroutine);
        }
        msgCoroutine = StartCoroutine(ShowMsg_Coroutine(string.Format(Localization.Get(_txt), _arg1), _iconName));
    }
    /// <summary>
    /// Sets text and icon, shows the banner, and hides it after the cached 2-second wait.
    /// </summary>
    IEnumerator ShowMsg_Coroutine(string _txt, string _iconName)
    {
        Transform trans = GetMsgUI();
        if (trans == null)
        {
            yield break;
        }
        trans.gameObject.SetActive(true);

        trans.GetChild(0).GetComponent<UILabel>().text = _txt;
        trans.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = _iconName;

        yield return waitOneSec2;

        if (trans != null)
        {
            trans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows or hides the currency bar, refreshing its numbers first when showing; skipped during
    /// the intro.
    /// </summary>
    public void ShowMoneyUI(bool _on)
    {
        if (GameManager.Instance.IsIntro())
        {
            return;
        }

        if (GetMoneyUI() == null)
        {
            return;
        }

        if (_on)
        {
            RefreshMoney();
        }

        GetMoneyUI().gameObject.SetActive(_on);
    }
    /// <summary>
    /// Shows the currency bar for 2 seconds after a currency change and hides it afterwards only if
    /// no UI window is open at that moment.
    /// </summary>
    IEnumerator ShowMoneyUIInstance()
    {
        if (GetMoneyUI() == null)
        {
            yield break;
        }

        RefreshMoney();

        GetMoneyUI().gameObject.SetActive(true);

        yield return waitOneSec2;

        if (UI_Control.Instance.GetOpenUICount() == 0)
        {
            GetMoneyUI().gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads gold, gem and PvP coin, stores them as the last shown values and writes all three
    /// labels; coin keeps its previous value when no PvP info exists.
    /// </summary>
    public void RefreshMoney()
    {
        if (GetMoneyUI() == null)
        {
            return;
        }

        cur_gold = VUserManager.Instance.GetGold();
        cur_gem = VUserManager.Instance.GetGem();
        if (VPvPManager.Instance.myInfo != null)
        {
            // The PvP coin value is narrowed to int for display and storage in cur_coin.
            cur_coin = (int)VPvPManager.Instance.myInfo.Coin;
        }

        GetMoneyUI().Find("num_gold").GetComponent<UILabel>().text = cur_gold.ToString();
        GetMoneyUI().Find("num_gem").GetComponent<UILabel>().text = cur_gem.ToString();
        GetMoneyUI().Find("num_vCoin").GetComponent<UILabel>().text = cur_coin.ToString();
    }

    /// <summary>
    /// Starts the 2-second currency bar display, animates the gold label from cur_gold to the
    /// current gold, then stores the new value as cur_gold.
    /// </summary>
    public void RefreshGoldUI()
    {
        StartCoroutine(ShowMoneyUIInstance());

        int newGold = VUserManager.Instance.GetGold();
        GameManager.Instance.PointAnimation(GetMoneyUI().Find("num_gold").GetComponent<UILabel>(), 0.2f, 1, cur_gold, newGold, string.Empty, null, string.Empty);
        cur_gold = newGold;
    }

    /// <summary>
    /// Gem counterpart of RefreshGoldUI, using cur_gem and num_gem.
    /// </summary>
    public void RefreshGemUI()
    {
        StartCoroutine(ShowMoneyUIInstance());

        int newGem = VUserManager.Instance.GetGem();
        GameManager.Instance.PointAnimation(GetMoneyUI().Find("num_gem").GetComponent<UILabel>(), 0.2f, 1, cur_gem, newGem, string.Empty, null, string.Empty);
        cur_gem = newGem;
    }

    /// <summary>
    /// Coin counterpart of RefreshGoldUI; the target value is 0 when no PvP info exists.
    /// </summary>
    public void RefreshCoinUI()
    {
        StartCoroutine(ShowMoneyUIInstance());

        int newCoin = 0;
        if (VPvPManager.Instance.myInfo != null)
        {
            newCoin = (int)VPvPManager.Instance.myInfo.Coin;
        }
        GameManager.Instance.PointAnimation(GetMoneyUI().Find("num_vCoin").GetComponent<UILabel>(), 0.2f, 1, cur_coin, newCoin, string.Empty, null, string.Empty);
        cur_coin = newCoin;
    }

    /// <summary>
    /// Moves the shared touch effect to the given world position and plays its particle system.
    /// </summary>
    public void ShowButtonEf(Vector3 _pos)
    {
        GetEfTouch().position = _pos;
        GetEfTouch().GetChild(0).GetComponent<ParticleSystem>().Play();
    }
    public void ShowSettingEf(Vector3 _pos, int _x, int _y)
    {
    }

    #region refresh_item
    /// <summary>
    /// Passes ShowGetItem as a callback to UI_Control's get-item effect instead of showing the
    /// reward immediately.
    /// </summary>
    public void ShowGetItem_Delay(int _rewardType, string _assetID, int _value)
    {
        UI_Control.Instance.UIOn_GetItemEf(delegate()
        {
            ShowGetItem(_rewardType, _assetID, _value);
        });
    }

    /// <summary>
    /// Routes a reward by type: type 1 uses the merging pop-up, the listed item-like types use a
    /// plain pop-up, types 11 to 15 open the character-get UI, and any other type shows nothing.
    /// </summary>
    public void ShowGetItem(int _rewardType, string _assetID, int _value)
    {
        Debug.Log(_rewardType + "    " + _assetID);

        switch (_rewardType)
        {
            case 1:
                StartCoroutine(ShowRewardItem(_rewardType, _assetID, _value, false, Vector3.zero, true));
            break;
            case 20:
            case 21:
			case 2:
            case 4:
            case 6:
            case 30:
            case 31:
            case 40:
            case 41:
            {
                StartCoroutine(ShowRewardItem(_rewardType, _assetID, _value, false, Vector3.zero, false));
                break;
            }
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            {
                UI_Control.Instance.UIOn_GetCharacter();
                break;
            }
        }
    }

    /// <summary>
    /// Shows one reward pop-up: waits its turn, optionally merges into the gold icon on screen,
    /// otherwise reuses or creates an icon, re-lays out the row, fills icon, name and value by
    /// reward category, then hands the icon to AbsorbItem.
    /// </summary>
    IEnumerator ShowRewardItem(int _rewardType, string _assetID, int _value, bool _isGround, Vector3 _pos3D, bool _combine)
    {
        // showReward_ing is set at the end of this coroutine and cleared by AbsorbItem after 0.1
        // s, so rewards arriving together start one after another.
        while (showReward_ing)
        {
            yield return null;
        }
		
		
		Transform baseTrans = GetRewardUI();
		baseTrans.parent.gameObject.SetActive(true);
		
        // Merging: if the last money pop-up is still active and shows icon_gold, its number label
        // is increased by _value and no new icon or sound is produced; for example 120 plus 30
        // becomes 150.
        if (_combine)
        {
            //case 테마던전1 골드
            if (lastItem != null
                && (lastItem.GetChild(0).GetComponent<UISprite>().spriteName == "icon_gold")
                && lastItem.gameObject.activeInHierarchy)
            {
                UILabel _label = lastItem.GetChild(1).GetComponent<UILabel>();
                int num = _label.text.ToInt();                
                _label.text = (num + _value).ToString();                
                yield break;
            }
        }
		
		UI_Control.Instance.GetSoundObj().GetItem();
    
        // An inactive child is reused before cloning the prefab, so the row's child count stays
        // near the number of rewards shown at once.
        Transform item = GameManager.Instance.FindChild_InactiveTrans(baseTrans);
        if (item == null)
        {
            item = NGUITools.AddChild(baseTrans.gameObject, bt_item).transform;
        }
        else
        {
            // Clearing and resetting the parent moves the reused icon to the end of the children,
            // so the newest reward takes the last slot in the layout loop below.
            item.parent = null;
            item.parent = baseTrans;
        }

        item.gameObject.SetActive(true);

        //순차적 배치.
        int index = 0;
        // Every active icon gets a new target position from GameManager.SetIconArrayPosX with the
        // 100-unit gap, 200 units up; MoveTargetPos_Update on each icon handles the movement.
        int maxCount = GameManager.Instance.ActiveChildCount(baseTrans);
        Debug.Log("maxCount" + maxCount);
        for (int i = 0; i < baseTrans.childCount; ++i)
        {
            Transform trans = baseTrans.GetChild(i);
            if (trans.gameObject.activeInHierarchy)
            {
                Vector3 pos = GameManager.Instance.SetIconArrayPosX(maxCount, index, RewardItem_IconGap) + Vector3.up * RewardItem_OuterY;
                baseTrans.GetChild(i).GetComponent<MoveTargetPos_Update>().targetPos = pos;

                index++;
            }
        }

        string iconName = VRewardManager.Instance.GetIconName(_rewardType, _assetID);
        string name = VRewardManager.Instance.GetName(_rewardType, _assetID);

        UISprite sprImg = item.GetChild(0).GetComponent<UISprite>();
        sprImg.spriteName = iconName;
        item.GetChild(2).GetComponent<UILabel>().text = name;

        // Equipment rewards look up their info by string ID for type 30 or numeric ID for type 31,
        // then show gradeEquip_N for grade above 0 and either Uniq with a bright icon or the
        // required level.
        if (defRewardType.IsEquipType(_rewardType))
        {
            lastItem = null;
            int grade = 0;
            string grade_spr = string.Empty;
            T_Item_Equip_Info info = null;
            if (_rewardType == 30)
            {
                info = AssetManager.Instance.item_Equip_Info.Find(m => m._strID == _assetID);
            }
            else if (_rewardType == 31)
            {
                info = AssetManager.Instance.item_Equip_Info.FindID(_assetID.ToInt());
            }

            if (info != null)
            {
                grade = info._equip_grade;
            }

            if (grade > 0)
            {
                grade_spr = "gradeEquip_" + grade;
            }
            
            if (info != null && info._is_unique == 1)
            {
                sprImg.Bright(true);
                item.GetChild(1).GetComponent<UILabel>().text = "Uniq";
            }
            else
            {
                sprImg.Bright(false);
                item.GetChild(1).GetComponent<UILabel>().text = info != null ? "LV. " + info._need_level : string.Empty;
            }

            item.GetChild(3).GetComponent<UISprite>().spriteName = grade_spr;
        }
        else if (defRewardType.IsMoneyType(_rewardType))
        {
            // Only money rewards set lastItem, so only they can be merged into by a later type-1
            // reward; every other branch clears it.
            lastItem = item;
            item.GetChild(3).GetComponent<UISprite>().spriteName = string.Empty;
            item.GetChild(1).GetComponent<UILabel>().text = _value.ToString();
            sprImg.Bright(false);
        }        
        else if (defRewardType.IsItemType(_rewardType))
        {
            lastItem = null;
            item.GetChild(3).GetComponent<UISprite>().spriteName = string.Empty;
            item.GetChild(1).GetComponent<UILabel>().text = "x " + _value;
            sprImg.Bright(false);

            // Item rewards refresh the shortcut bar counts immediately, and material rewards
            // refresh the auto scroll count.
            RefreshItemCount_Hp();
            RefreshItemCount_Mp();
            RefreshItemCount_Oil();
            RefreshItemCount_Feather();
        }
        else if (defRewardType.IsMaterialType(_rewardType))
        {
            lastItem = null;
            item.GetChild(3).GetComponent<UISprite>().spriteName = string.Empty;
            item.GetChild(1).GetComponent<UILabel>().text = "x " + _value;
            sprImg.Bright(false);

            RefreshItemCount_AutoBat();
        }
        else
        {
            lastItem = null;
            item.GetChild(3).GetComponent<UISprite>().spriteName = string.Empty;
            item.GetChild(1).GetComponent<UILabel>().text = "x " + _value;
            sprImg.Bright(false);
        }        
        // Set after the icon is ready, which blocks the next reward until AbsorbItem releases it.
        showReward_ing = true; 
		
        StartCoroutine(AbsorbItem(item, _isGround, _pos3D));
    }

    /// <summary>
    /// Places the pop-up, plays its particle, releases the reward queue after 0.1 s, hides the icon
    /// after 1.4 s more, then hides the whole container if every icon is inactive or otherwise
    /// re-lays out the remaining ones.
    /// </summary>
    IEnumerator AbsorbItem(Transform _item, bool _isGround, Vector3 _pos3D)
    {
        float delay = 1.40f;//재조정.

        // Ground rewards convert a world point to viewport and centre it: viewport x 0.75 on a
        // 1280-wide window gives local x = 0.25 × 1280 = 320.
        if (_isGround)
        {
            Vector3 vector = Camera.main.WorldToViewportPoint(_pos3D);
            _item.localPosition = new Vector3((vector.x - 0.5f) * screenWidth, (vector.y - 0.5f) * screenHeight, 0);
        }
        else
        {
            _item.localPosition = Vector3.up * 150f;
        }
        _item.gameObject.SetActive(true);

        _item.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();

        // With a UI window open, child 1 of the icon's first child is scaled to 3 instead of 1.
        if (UI_Control.Instance.GetOpenUICount() > 0)
        {
            _item.GetChild(0).GetChild(1).localScale = Vector3.one * 3;
        }
        else
        {
            _item.GetChild(0).GetChild(1).localScale = Vector3.one;
        }

        yield return wait_reward;
        showReward_ing = false;
        yield return wait_rewardDuration;

        if (_item != null)
        {
            _item.gameObject.SetActive(false);
        }

        Transform baseTrans = GetRewardUI();
        if (GameManager.Instance.IsAllChildInactive(baseTrans))
        {
            baseTrans.parent.gameObject.SetActive(false);
        }
        else
        {
            int index = 0;
            int maxCount = GameManager.Instance.ActiveChildCount(baseTrans);
            for (int i = 0; i < baseTrans.childCount; ++i)
            {
                Transform trans = baseTrans.GetChild(i);
                if (trans.gameObject.activeInHierarchy)
                {
                    Vector3 pos = GameManager.Instance.SetIconArrayPosX(maxCount, index, RewardItem_IconGap) + Vector3.up * RewardItem_OuterY;
                    baseTrans.GetChild(i).GetComponent<MoveTargetPos_Update>().targetPos = pos;
                    index++;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the bag button, child 0 of the side menu, building the menu if needed.
    /// </summary>
    public Transform GetBagTrans()
    {
        return GetSideMenu().GetChild(0);
    }

    /// <summary>
    /// Maps equipment grade 1 to 5 onto the letters D, C, B, A and S in NGUI colour tags; any other
    /// grade returns an empty string.
    /// </summary>
    public string GetEquipGrade(int _grade)
    {
        string sRet = string.Empty;

        switch (_grade)
        {
            case 1:
                sRet = "[c][555555]D[-][/c]";
                break;
            case 2:
                sRet = "[c][555555]C[-][/c]";
                break;
            case 3:
                sRet = "[c][00ffff]B[-][/c]";
                break;
            case 4:
                sRet = "[c][ff00ff]A[-][/c]";
                break;
            case 5:
                sRet = "[c][ffee00]S[-][/c]";
                break;
        }

        return sRet;
    }

    /// <summary>
    /// Full-screen focus mask built once under the UI root; its texture child is sized to the
    /// window size read in Awake.
    /// </summary>
    Transform GetFocusTrans()
    {
        if (focusTrans == null)
        {
            focusTrans = ResourcesLoadGUI("ui/focusTexture").transform;

            UITexture tex = focusTrans.GetChild(0).GetComponent<UITexture>();
            tex.SetDimensions(screenWidth, screenHeight);
        }
        
        return focusTrans;
    }
    /// <summary>
    /// Starts a new focus highlight, stopping any previous highlight coroutine first so two
    /// animations never write the same border.
    /// </summary>
    public void FocusTarget(Transform _trans, float _delay, float _duration, Vector2 _txtPos, Transform _txtTrans)
    {
        if (focusCoroutine != null)
        {
            StopCoroutine(focusCoroutine);
        }
        focusCoroutine = StartCoroutine(FocusTargetCoroutine(_trans, _delay, _duration, _txtPos, _txtTrans));
    }

    /// <summary>
    /// Cuts a rectangular hole in the mask around _trans's BoxCollider, places the hint text beside
    /// it, then after _delay grows the mask borders from zero to their target and finally shows the
    /// frame sprite.
    /// </summary>
    IEnumerator FocusTargetCoroutine(Transform _trans, float _delay, float _duration, Vector2 _txtPos, Transform _txtTrans)
    {
        yield return null;

        Transform trans = GetFocusTrans();
        if (trans == null)
        {
            yield break;
        }

        // The target is projected with the UI camera, child 0 of the root, and scaled to window
        // pixels, giving the hole's centre in the same units as the mask.
        Vector3 pos = GetRootUI().GetChild(0).GetComponent<Camera>().WorldToViewportPoint(_trans.transform.position);
        Vector3 screenPos = new Vector3(pos.x * screenWidth, pos.y * screenHeight, 0);

        // Targets without a BoxCollider end the coroutine here, leaving the mask untouched.
        BoxCollider col = _trans.GetComponent<BoxCollider>();
        if (col == null)
        {
            yield break;
        }
        int sizeX = (int)col.size.x;
        int sizeY = (int)col.size.y;

        int halfWidth = sizeX / 2;
        int halfHeight = sizeY / 2;

        // Border holds the left, bottom, right and top distances from the hole to the window
        // edges; a 200×100 collider centred on a 1280×720 window gives (540, 310, 540, 310).
        Vector4 border = new Vector4(screenPos.x - halfWidth, screenPos.y - halfHeight, screenWidth - screenPos.x - halfWidth, screenHeight - screenPos.y - halfHeight);

        _txtTrans.position = _trans.position;
        // The hint is offset from the target's centre by _txtPos times half the hole size, with x
        // negated, so _txtPos (1, 1) moves it left by half the width and up by half the height.
        _txtTrans.localPosition += new Vector3(-_txtPos.x * halfWidth, _txtPos.y * halfHeight, 0);

        trans.gameObject.SetActive(false);

        UIWidget widget = trans.GetChild(0).GetComponent<UIWidget>();
        UISprite sprite = trans.GetChild(1).GetComponent<UISprite>();        
        sprite.SetDimensions(sizeX, sizeY);
        sprite.gameObject.SetActive(false);
        sprite.transform.position = _trans.transform.position;

        if (_delay > 0)
        {
            yield return new WaitForSeconds(_delay);
        }

        trans.gameObject.SetActive(true);
        _txtTrans.gameObject.SetActive(true);

        Vector4 curBorder = Vector4.zero;
        // MoveTowards moves the border at most 2000 units per second along a straight line and
        // returns the exact target when within reach, so the equality test ends the loop.
        while (curBorder != border)
        {
            curBorder = Vector4.MoveTowards(curBorder, border, Time.deltaTime * 2000f);
            widget.border = curBorder;
            yield return null;
        }

        sprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the focus mask, building it first if it was never shown.
    /// </summary>
    public void HideFocus()
    {
        GetFocusTrans().gameObject.SetActive(false);
    }

    #region 서브버튼
    /// <summary>
    /// Sub menu built once under baseUI/set_TopLeft with option, support, home, coupon, achievement
    /// and GM-only cheat buttons, laid out vertically 60 units apart over a background sized to the
    /// active count.
    /// </summary>
    Transform GetSubMenu()
    {
        if (set_subMenu == null)
        {
            set_subMenu = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_TopLeft").gameObject, "UI/set_subMenu");

            Transform base_trans = set_subMenu.GetChild(0);
            Transform bt_option = base_trans.GetChild(0);
            Transform bt_support = base_trans.GetChild(1);
            Transform bt_home = base_trans.GetChild(2);
            Transform bt_coupon = base_trans.GetChild(3);
            Transform bt_achieve = base_trans.GetChild(4);
            Transform bt_cheat = base_trans.GetChild(5);
            EventDelegate.Add(bt_option.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Option);
            EventDelegate.Add(bt_support.GetComponent<UIButton>().onClick, GameManager.Instance.SendSupportMail);
            EventDelegate.Add(bt_home.GetComponent<UIButton>().onClick, GLink.sharedInstance().executeHome);            
            EventDelegate.Add(bt_achieve.GetComponent<UIButton>().onClick, LoginMng.getInst.showGoogleAchievement);
            EventDelegate.Add(bt_coupon.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Coupon);

            // The cheat button is wired and shown only when VNetManager reports the GM version;
            // otherwise it is hidden and has no handler.
            if (VNetManager.Instance.IsGMVersion())
            {
                EventDelegate.Add(bt_cheat.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Cheat);
                bt_cheat.gameObject.SetActive(true);
            }
            else
            {
                bt_cheat.gameObject.SetActive(false);
            }

            //배치.
            int max = GameManager.Instance.ActiveChildCount(base_trans);
            GameManager.Instance.SetIconArrayActive2(base_trans, false, (int)Icon_OuterY, 0);

            //배경스프라이트 사이즈 조절.
            UISprite bg = set_subMenu.Find("bg").GetComponent<UISprite>();            
            // Background height is active buttons times 60, so 5 visible buttons give a 180×300
            // background.
            bg.SetDimensions(180, max * (int)Icon_OuterY);            
        }

        return set_subMenu;
    }

    /// <summary>
    /// Top menu built once: inside a stage it has option, adventure and, in game mode 1, a stage
    /// map button; outside a stage it has option, adventure, mail and event. Missing slots are
    /// cloned from child 0 and placed 64 units apart.
    /// </summary>
    Transform GetTopMenu()
    {
        if (set_topMenu == null)
        {
            set_topMenu = ResourcesLoadGUI(GetRootUI().Find("baseUI/set_TopLeft").gameObject, "UI/set_topMenu");

            Transform bt_base = set_topMenu.GetChild(0);

            int max = 0;
            if (VUserManager.Instance.IsStage())
            {
                if (VUserManager.Instance.GameMode == 1)
                {
                    max = 3;
                }
                else
                {
                    max = 2;
                }

                for (int i = 0; i < max; ++i)
                {
                    Transform t_icon = null;
                    // Buttons beyond the prefab's children are instantiated from child 0 as new
                    // children of the menu, so the index used here becomes the button's child
                    // index.
                    if (set_topMenu.childCount <= i)
                    {
                        t_icon = Instantiate(bt_base, set_topMenu) as Transform;
                    }
                    else
                    {
                        t_icon = set_topMenu.GetChild(i);
                    }
                    t_icon.localPosition = GameManager.Instance.SetIconArrayPosX2(i, 64f, 0);
                }
                Transform bt_option = set_topMenu.GetChild(0);
                Transform bt_adventure = set_topMenu.GetChild(1);
                bt_option.GetChild(0).GetComponent<UISprite>().spriteName = "icons_main11";
                bt_adventure.GetChild(0).GetComponent<UISprite>().spriteName = "icons_main7";

                EventDelegate.Add(bt_option.GetComponent<UIButton>().onClick, ShowSubMenuToggle);
                EventDelegate.Add(bt_adventure.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Book);

                if (VUserManager.Instance.GameMode == 1)
                {
                    Transform bt_map = set_topMenu.GetChild(2);
                    bt_map.GetChild(0).GetComponent<UISprite>().spriteName = "icon_stageMap";

                    EventDelegate.Add(bt_map.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_TotalMap);
                }               
            }
            else
            {
                max = 4;
                for (int i = 0; i < max; ++i)
                {
                    Transform t_icon = null;
                    if (set_topMenu.childCount <= i)
                    {
                        t_icon = Instantiate(bt_base, set_topMenu) as Transform;
                    }
                    else
                    {
                        t_icon = set_topMenu.GetChild(i);
                    }
                    t_icon.localPosition = GameManager.Instance.SetIconArrayPosX2(i, 64f, 0);
                }

                Transform bt_option = set_topMenu.GetChild(0);
                Transform bt_adventure = set_topMenu.GetChild(1);
                Transform bt_mail = set_topMenu.GetChild(2);
                Transform bt_event = set_topMenu.GetChild(3);
                bt_option.GetChild(0).GetComponent<UISprite>().spriteName = "icons_main11";
                bt_adventure.GetChild(0).GetComponent<UISprite>().spriteName = "icons_main7";
                bt_mail.GetChild(0).GetComponent<UISprite>().spriteName = "icons_mail";
                bt_event.GetChild(0).GetComponent<UISprite>().spriteName = "icon_shop_period";

                EventDelegate.Add(bt_option.GetComponent<UIButton>().onClick, ShowSubMenuToggle);
                EventDelegate.Add(bt_adventure.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_Book);
                EventDelegate.Add(bt_mail.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_MailBoxNormal);
                EventDelegate.Add(bt_event.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_EventBoard);
            }
        }

        return set_topMenu;
    }

    /// <summary>
    /// Wired to the top menu option button; it always asks for the sub menu to open, and closing is
    /// done by calling ShowSubMenu(false).
    /// </summary>
    void ShowSubMenuToggle()
    {
        ShowSubMenu(true);
    }

    /// <summary>
    /// Opens or closes the sub menu, ignoring repeated requests for the current state; the gift
    /// button is hidden while the sub menu is open and shown again when it closes.
    /// </summary>
    public void ShowSubMenu(bool _on)
    {
        if (subMenuOn == _on)
        {
            return;
        }

        subMenuOn = _on;
        HideHoochiriGift(subMenuOn);

        if (_on)
        {
            Transform sideMenu = GetSubMenu();

            if (sideMenu != null)
            {
                sideMenu.gameObject.SetActive(true);
            }
        }
        else
        {
            if (set_subMenu != null)
            {
                set_subMenu.gameObject.SetActive(false);
            }

            if (bt_hoochiriGift != null)
            {
                bt_hoochiriGift.gameObject.SetActive(true);
            }
        }
    }

    public void ShowTopMenu(bool _on)
    {
        Transform topMenu = GetTopMenu();

        if (topMenu != null)
        {
            topMenu.gameObject.SetActive(_on);
        }
    }

    /// <summary>
    /// Toggles the new-soul marker on side menu child 2, the soul search button.
    /// </summary>
    public void ShowNewIcon_Soul(bool _on)
    {
        Transform sideMenu = GetSideMenu();

        if (sideMenu != null)
        {
            sideMenu.GetChild(2).Find("icon_new").gameObject.SetActive(_on);
        }
    }

    /// <summary>
    /// Toggles the icon_new marker on top menu child 2, which is the mail button in the layout used
    /// outside a stage.
    /// </summary>
    public void ShowNewIcon_Mail(bool _on)
    {
        Transform subMenu = GetTopMenu();

        if (subMenu != null)
        {
            subMenu.GetChild(2).Find("icon_new").gameObject.SetActive(_on);
        }
    }

    /// <summary>
    /// Returns top menu child 2, the mail button in the layout used outside a stage.
    /// </summary>
    public Transform GetButton_Mail()
    {
        Transform subMenu = GetTopMenu();

        if (subMenu != null)
        {
            return subMenu.GetChild(2);
        }

        return null;
    }

    /// <summary>
    /// Toggles icon_new on top menu child 3, the event button in the layout used outside a stage.
    /// </summary>
    public void ShowNewIcon_Achieve( bool _on )
    {
        Transform subMenu = GetTopMenu();

        if( subMenu != null )
        {
            subMenu.GetChild(3).Find("icon_new").gameObject.SetActive( _on );
        }
    }    
    #endregion

    #region AUTO
    /// <summary>
    /// Auto timer panel under baseUI/set_Bottom, built once: it computes maxTime from the AUTO_TIME
    /// material, the number of qualifying allies and the friendship bonus, resets autoTime, wires
    /// the skill, change and end buttons and applies the saved choices.
    /// </summary>
    public Transform GetAutoTime()
    {
        if (set_autoTime == null)
        {
            set_autoTime = ResourcesLoadGUI( GetRootUI().Find("baseUI/set_Bottom").gameObject, "UI/set_autoTime");

            // The rate starts at 1 and gains 0.5 for each non-monster ally with m_humanType of 1
            // or more; with an AUTO_TIME value of 300, two such allies and 60 bonus seconds,
            // maxTime = 300 × 2 + 60 = 660.
            float fVampRate = 1;
            CharacterContainer.Instance.LoopAllies(delegate(Character iter)
            {
                if (iter.IsMonster)
                {
                    return;
                }

                if (iter.GetPlayerUnit().m_Data.m_humanType >= 1)
                {
                    fVampRate += 0.5f;
                }
            });

            int addedTime = VFriendshipManager.Instance.AddedBatScrollTime;
            float addWithVampire = AssetManager.Instance.item_Material_Info.Find(m => string.Compare(m._effect_type, "AUTO_TIME") == 0)._effect_value * fVampRate;
            maxTime = (int)(addWithVampire + addedTime);
            autoTime = maxTime;

            Transform t_base = set_autoTime.Find("bt_autoSkill").GetChild(0);
            EventDelegate.Add(t_base.GetChild(0).GetComponent<UIButton>().onClick, SetAutoSkill);
            EventDelegate.Add(t_base.GetChild(1).GetComponent<UIButton>().onClick, SetAutoSkill);
            EventDelegate.Add(t_base.GetChild(2).GetComponent<UIButton>().onClick, SetAutoSkill);

            Transform t_base2 = set_autoTime.Find("bt_autoChange").GetChild(0);
            EventDelegate.Add(t_base2.GetChild(0).GetComponent<UIButton>().onClick, SetAutoChange);
            EventDelegate.Add(t_base2.GetChild(1).GetComponent<UIButton>().onClick, SetAutoChange);

            EventDelegate.Add(set_autoTime.Find("bt_autoToggle").GetComponent<UIButton>().onClick, OnClick_AutoEnd);

            // set_autoTime is already assigned, so the GetAutoTime calls inside these refreshes
            // return it instead of building again.
            RefreshAutoSkill();
            RefreshAutoChange();
        }

        return set_autoTime;
    }

    /// <summary>
    /// Saves the clicked change-attack option index from its ButtonHelper and re-applies it.
    /// </summary>
    void SetAutoChange()
    {
        int index = UIButton.current.GetComponent<ButtonHelper>().index;

        PlayerPrefs.SetInt("AutoChangeIndex", index);

        RefreshAutoChange();
    }

    /// <summary>
    /// Highlights the chosen one of the two change-attack buttons, shows its localized description
    /// and passes the index to the Player.
    /// </summary>
    void RefreshAutoChange()
    {
        int index = PlayerPrefs.GetInt("AutoChangeIndex", 0);
        Transform t_autoTime = GetAutoTime();
        if (t_autoTime == null)
        {
            return;
        }

        Transform t_base = t_autoTime.Find("bt_autoChange");
        Transform t_base2 = t_base.GetChild(0);
        for (int i = 0; i < 2; ++i)
        {
            if (i == index)
            {
                t_base2.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = "bg_round100";
            }
            else
            {
                t_base2.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = "bg_roundBox_l";
            }
        }
        t_base.GetChild(1).GetComponent<UILabel>().text = Localization.Get("autoChangeAttack" + index);
        GetScriptPlayer().SetAutoChainAttack(index);
    }

    /// <summary>
    /// Saves the clicked auto-skill option index and re-applies it.
    /// </summary>
    void SetAutoSkill()
    {
        int index = UIButton.current.GetComponent<ButtonHelper>().index;

        PlayerPrefs.SetInt("AutoSkillIndex", index);

        RefreshAutoSkill();
    }

    /// <summary>
    /// Highlights the chosen one of the three auto-skill buttons, shows its localized description
    /// and passes the index to the Player.
    /// </summary>
    void RefreshAutoSkill()
    {
        int index = PlayerPrefs.GetInt("AutoSkillIndex", 0);
        Transform t_autoTime = GetAutoTime();
        if (t_autoTime == null)
        {
            return;
        }

        Transform t_base = t_autoTime.Find("bt_autoSkill");
        Transform t_base2 = t_base.GetChild(0);
        for (int i = 0; i < 3; ++i)
        {
            if (i == index)
            {
                t_base2.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = "bg_round100";
            }
            else
            {
                t_base2.GetChild(i).GetChild(0).GetComponent<UISprite>().spriteName = "bg_roundBox_l";
            }
        }
        t_base.GetChild(1).GetComponent<UILabel>().text = Localization.Get("autoSkill" + index);
        GetScriptPlayer().SetAutoSkill(index);
    }   

    /// <summary>
    /// While true, AutoTimeFlow keeps ticking but stops subtracting time.
    /// </summary>
    public void DisableControl(bool _on)
    {
        disableControl = _on;
    }

    /// <summary>
    /// Auto-battle countdown: every 0.2 s while control is enabled and it is the allies' turn,
    /// subtracts 0.2 from autoTime and shows it as fill of maxTime; at zero it calls
    /// Process_AutoMode on the Player.
    /// </summary>
    IEnumerator AutoTimeFlow()
    {
        Transform trans = GetAutoTime();

        if (trans == null)
        {
            yield break;
        }

        trans.gameObject.SetActive(true);
        UISprite spr = trans.GetChild(0).GetComponent<UISprite>();

        // Fill example: 330 of 660 seconds left gives fill 0.5; turns that are not the allies' do
        // not use up time.
        while (autoTime > 0)
        {
            if (!disableControl)
            {
                if (GetScriptPlayer().IsAllyTurn())
                {
                    autoTime -= 0.2f;
                    spr.fillAmount = autoTime / (float)maxTime;
                }
            }

            yield return waitAuto;
        }

        GetScriptPlayer().Process_AutoMode();

        // With auto scrolls left, a reward request is sent; its success callback restores autoTime
        // to maxTime, refreshes the scroll count and calls Process_AutoMode again.
        if (VMaterialManager.Instance.GetAutoScrollCount() > 0)
        {
            CUserRewardPacket pck = new CUserRewardPacket();
            pck.reqType = 65;
            VRewardManager.Instance.SendRequest(pck,
                delegate(NetPackage netPackage)
                {
                    autoTime = maxTime;
                    RefreshItemCount_AutoBat();
                    GetScriptPlayer().Process_AutoMode();
                },
                null, 1
                );
        }
    }    
    #endregion

    #region Review
    /// <summary>
    /// Sets waitReview to true only when the stored review value is 0, its default when never
    /// saved; IsShowReview returns this flag.
    /// </summary>
    public void SetReadyReview()
    {
        int reviewState = PlayerPrefs.GetInt("review", 0);
        if (reviewState == 0)
        {
            waitReview = true;
        }
        else
        {
            waitReview = false;
        }
    }

    public bool IsShowReview()
    {
        return waitReview;
    }
    #endregion

    #region HoochiriGift
    /// <summary>
    /// The gift button is parented to the main level panel, so it is created only after that panel
    /// exists and returns null before.
    /// </summary>
    Transform GetButtonHoochiriGift()
    {
        if (bt_hoochiriGift == null && set_mainLv != null)
        {
            bt_hoochiriGift = ResourcesLoadGUI(set_mainLv.gameObject, "UI/bt_hoochiriGift");
            EventDelegate.Add(bt_hoochiriGift.GetComponent<UIButton>().onClick, UI_Control.Instance.UIOn_HoochiriGift);
        }

        return bt_hoochiriGift;
    }

    /// <summary>
    /// Stores the reward time and restarts the gift coroutine with one 10-second wait object shared
    /// by all its loops.
    /// </summary>
    public void StartHoochiriGift(int _relayRewardTime)
    {
        relayRewardTime = _relayRewardTime;

        WaitForSeconds w = new WaitForSeconds(10.0f);

        if (coShowHoochiriGift != null)
        {
            StopCoroutine(coShowHoochiriGift);
        }
        coShowHoochiriGift = StartCoroutine(ShowHoochiriGift_Coroutine(w));
    }
    /// <summary>
    /// true hides and false shows the gift button, if it has been built.
    /// </summary>
    public void HideHoochiriGift(bool _on)
    {
        if (bt_hoochiriGift != null)
        {
            bt_hoochiriGift.gameObject.SetActive(!_on);
        }
    }
    /// <summary>
    /// Destroys the gift button; the refresh coroutine is stopped only in the branch where the
    /// button existed.
    /// </summary>
    public void FinishHoochiriGift()
    {
        if (bt_hoochiriGift != null)
        {
            Destroy(bt_hoochiriGift.gameObject);
            if (coShowHoochiriGift != null)
            {
                StopCoroutine(coShowHoochiriGift);
            }
        }
    }

    /// <summary>
    /// Shows the seconds left until the relay reward, clamped at 0: 30 with 12 elapsed shows 18,
    /// and 40 elapsed shows 0.
    /// </summary>
    public void RefreshHoochiriTime(int _relayRewardTime)
    {
        Transform trans = GetButtonHoochiriGift();
        if (trans == null)
        {
            return;
        }

        relayRewardTime = _relayRewardTime;

        int relayTime = VNetManager.Instance.m_Game.GetRelayTimeFlow();

        int time = Mathf.Max(relayRewardTime - relayTime, 0);

        trans.GetChild(1).GetComponent<UILabel>().text = time.ToString();
    }

    /// <summary>
    /// Polls every 10 s until a character is loaded and the player is in camp or a stage, then
    /// refreshes the gift timer every 10 s until stopped.
    /// </summary>
    IEnumerator ShowHoochiriGift_Coroutine(WaitForSeconds _wait)
    {
        while (!VAccountManager.Instance.IsLoadCharacter())
        {
            yield return _wait;
        }

        while (!GameManager.Instance.IsCamp() && !GameManager.Instance.IsStage())
        {
            yield return _wait;
        }

        while (true)
        {
            RefreshHoochiriTime(relayRewardTime);
            yield return _wait;
        }
    }
    #endregion
    #region SoulAsset
    /// <summary>
    /// Stores the soul rate-up event flag; ShowSideMenu reads it to show the soul search event
    /// label.
    /// </summary>
    public void SoulRateUpEventOn(bool _on)
    {
        soulRateUpEvent = _on;
    }

    public bool GetSoulRateUpEventOn()
    {
        return soulRateUpEvent;
    }
    #endregion
    #region Notice
    /// <summary>
    /// Flash notice popup under the UI root, built once.
    /// </summary>
    Transform GetNoticeTrasn()
    {
        if (set_notice == null)
        {
            set_notice = ResourcesLoadGUI(GetRootUI().gameObject, "UI/popup_FLASHNOTICE");
        }

        return set_notice;
    }
    /// <summary>
    /// Shows a flash notice only in a stage or camp, and a new notice restarts the 8-second hide
    /// timer.
    /// </summary>
    public void ShowNotice(string _txt)
    {
        if (!GameManager.Instance.IsStage() && !GameManager.Instance.IsCamp())
        {
            return;
        }

        Transform notice = GetNoticeTrasn();
        if (notice == null)
        {
            return;
        }

        notice.gameObject.SetActive(true);
        notice.GetChild(0).GetComponent<UILabel>().text = _txt;
        
        if (coShowNotice != null)
        {
            StopCoroutine(coShowNotice);
        }
        coShowNotice = StartCoroutine(ShowNotice_Coroutine());
    }

    /// <summary>
    /// Hides the notice 8 seconds after the last ShowNotice call.
    /// </summary>
    IEnumerator ShowNotice_Coroutine()
    {
        yield return waitOneSec8;

        Transform trans = GetNoticeTrasn();
        if (trans == null)
        {
            yield break;
        }

        trans.gameObject.SetActive(false);
    }
    #endregion

    Transform uiRoot = null;
	GameObject ui = null;
    Transform set_money = null;
    Transform set_rewardBase = null;
	Transform set_msg = null;
    Transform set_mainLv = null;
    Transform set_sideMenu = null;
    
    /// <summary>
    /// Last currency values written to the bar; RefreshMoney and the Refresh*UI methods update them
    /// and use them as animation start values.
    /// </summary>
    int cur_gold = 0;
    int cur_gem = 0;
    int cur_coin = 0;
    public bool hasNewMission = false;
	public bool HasNewAchive = false;

    Transform ef_touch = null;
    Transform bt_close = null;
    Transform bt_guilde = null;
    Transform chatting_mini = null;

    Transform set_miniMap = null;
    Transform set_itemShotcut = null;
    /// <summary>
    /// Item IDs of the potions on the HP and MP shortcut buttons, loaded from prefs when the bar is
    /// built and changed by OnClick_ItemSetting.
    /// </summary>
    int hpPotion = 0;
    int mpPotion = 0;

    Transform set_subMenu = null;
    Transform set_topMenu = null;

    /// <summary>
    /// Remaining and full auto-battle time in seconds; both are overwritten when the auto panel is
    /// first built and autoTime is refilled after each scroll request.
    /// </summary>
    float autoTime = 10f; 
    int maxTime = 1;
    
    Transform set_autoTime = null;
    int useMode = 0; //0 none, 1 hp, 2 mp
    /// <summary>
    /// Item ID that UseItemPortrait applies, set by the HP or MP shortcut click and by the picker.
    /// </summary>
    int selectItemAssetID = 0;

    Transform ef_setting = null;


    GameObject totalBg = null;

    Coroutine msgCoroutine = null;

    Player script_player = null;

    /// <summary>
    /// Reward row layout: icons sit 200 units up and 100 units apart.
    /// </summary>
    const float RewardItem_OuterY = 200f;
    const float RewardItem_IconGap = 100f;
    /// <summary>
    /// Sub menu button spacing, also used per button for the sub menu background height.
    /// </summary>
    const float Icon_OuterY = 60f;
    /// <summary>
    /// Spacing between potion picker entries.
    /// </summary>
    const float RecoveryItem_IconGap = 70f;

    WaitForSeconds wait_reward;
    WaitForSeconds wait_rewardDuration;
    /// <summary>
    /// True while a reward pop-up is being set up and for its first 0.1 s on screen; ShowRewardItem
    /// waits on it.
    /// </summary>
    bool showReward_ing = false;

    Coroutine coHideChatMini = null;
    /// <summary>
    /// Last money pop-up, the only one a merging reward can add to; cleared by every non-money
    /// reward.
    /// </summary>
    Transform lastItem = null;

    #region Focus Visual Aid
    Transform focusTrans = null;
    UIWidget focusTextureWidget = null;
    /// <summary>
    /// Window size in UI units read in Awake; used for ground reward placement and the focus mask.
    /// </summary>
    int screenWidth = 0;
    int screenHeight = 0;
    Coroutine focusCoroutine = null;
    #endregion
    
    /// <summary>
    /// Current sub menu state so ShowSubMenu can ignore repeated requests.
    /// </summary>
    bool subMenuOn = false;

    bool disableControl = false;

    Coroutine timeFlow_Coroutine = null;

    WaitForSeconds waitAuto;
    WaitForSeconds waitOneSec;
    WaitForSeconds waitOneSec2;
    WaitForSeconds waitOneSec3;
    WaitForSeconds waitOneSec8;


    bool waitReview = false;

    Transform bt_hoochiriGift = null;
    Coroutine coShowHoochiriGift = null;

    bool soulRateUpEvent = false;

    Transform set_notice = null;
    Coroutine coShowNotice = null;

    /// <summary>
    /// Seconds until the relay reward as last set by StartHoochiriGift or RefreshHoochiriTime; the
    /// coroutine passes it back on each refresh.
    /// </summary>
    int relayRewardTime = 30;
}
