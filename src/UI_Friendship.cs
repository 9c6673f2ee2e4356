/*
 * Shows a character's friendship screen: portrait, name and gender icon, current points against
 * the next threshold, five grade rows with their bonuses, and a grid of gift items. SetCharacter
 * or SetCharacterAsset must run before OnStartUI, which fills the layout from assetID and may then
 * start a five-step guide. Picking a gift opens an item popup aimed at the owned unit and hides
 * the info and list until that popup closes. UseFinish redraws both views and closes every popup.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAsset;
using HFramework;
using VGameData;

public class UI_Friendship : MonoBehaviour {

    /// <summary>
    /// Number of grade rows created in Awake. RefreshCharInfo reads rows and grade_huddle through
    /// fixed indices 0 to 4.
    /// </summary>
    int friendshipLevel = 5;
    UISprite portrait;
    Transform myTransform;
    Transform group_1;
    Transform group_2;
    Transform charInfoLayout;
    Transform gradeLayout;

    /// <summary>
    /// Owned unit for the shown character. It may be null, and OnClick_SelectItem refuses to gift
    /// in that case.
    /// </summary>
    VGameData.VPlayerUnit pPlayerUnit;

    public GameObject bt_friendShip;
    public GameObject bt_friendShipRank;
    public GameObject bt_friendShipItem;
    public GameObject item_friendshipLevel;

    UIWrapContent wrapContent;
    Transform gridContent;
    Transform set_itemList;
    int sameCharCount = 0;
    int guideIndex = 0;
    public Transform set_dummy;

    /// <summary>
    /// Asset ID that every refresh reads. It stays 0 until one of the SetCharacter methods runs.
    /// </summary>
    int assetID;

    void Awake()
    {
        myTransform = transform;
        // Layout parts are cached by child index, so the prefab's child order has to match these
        // positions.
        group_1 = myTransform.GetChild(0);
        group_2 = myTransform.GetChild(1);
        charInfoLayout = group_1.GetChild(0);
        gradeLayout = group_1.GetChild(1);
        set_itemList = group_1.GetChild(2);

        for (int i = 0; i < friendshipLevel; i++)
        {
            // Grade rows are built once here, and each refresh only restyles them.
            Transform iter = NGUITools.AddChild(gradeLayout.gameObject, item_friendshipLevel).transform;
            iter.localPosition = GameManager.Instance.SetIconArrayPosY(friendshipLevel, i);
        }
    }

    public void SetTab()//other
    {
        // The tab index comes from the ButtonHelper on whichever button raised the click.
        int index = UIButton.current.GetComponent<ButtonHelper>().index;
        SetTabIndex(index);
    }

    private void SetTabIndex(int _index)
    {
        switch (_index)
        {
            case 0://info
                break;
            case 1://skill
                break;
        }
    }

    public void OnStartUI()
    {
        T_Character_Info info = AssetManager.Instance.character_Info.FindID(assetID);
        // If the asset table has no entry for assetID, nothing is shown or refreshed.
        if (info == null)
            return;

        group_1.gameObject.SetActive(true);

        UITexture portrait = charInfoLayout.GetChild(0).GetComponent<UITexture>();
        UILabel grade_number = charInfoLayout.GetChild(1).GetChild(0).GetComponent<UILabel>();
        UISprite grade_sprite = charInfoLayout.GetChild(1).GetChild(1).GetComponent<UISprite>();
        int friendshipValue = VFriendshipManager.Instance.GetFriendshipValue(assetID);
        VFriendshipManager.Instance.SetFriendshipGradeLayout(assetID, grade_number, grade_sprite);

        portrait.mainTexture = VPlayerManager.Instance.GetPortrait(assetID);
        string chaName = Localization.Get(info._job_ID + "_name");

        Transform txtInfo = charInfoLayout.Find("txt_info");
        txtInfo.GetComponent<UILabel>().text = chaName;
        // The sprite name is "icon_sex" followed by whatever GetGender returns for this asset.
        txtInfo.GetChild(0).GetComponent<UISprite>().spriteName = "icon_sex" + VPlayerUnit.GetGender(assetID, false);

        RefreshCharInfo();
        RefreshItemList();

        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.friendShip))
        {
            GuideProcess();
        }
    }

    public void GuideProcess()
    {
        // Each call advances guideIndex and shows that step. It passes itself as the callback, so
        // closing one step opens the next. Steps 2 and 3 move and resize set_dummy over their
        // target to highlight it. Calls after step 5 show nothing, and guideIndex is never reset
        // here.
        guideIndex++;

        switch (guideIndex)
        {
            case 1:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.friendShip, guideIndex, null, GuideProcess);
                break;
            case 2://유대도
                set_dummy.position = charInfoLayout.Find("num_needPoint/bg").position;
                set_dummy.GetComponent<BoxCollider>().size = new Vector3(200, 80, 0);
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.friendShip, guideIndex, set_dummy, GuideProcess);
                break;
            case 3://칭호
                // Child 4 of gradeLayout is the fifth grade row.
                set_dummy.position = gradeLayout.GetChild(4).position;
                set_dummy.GetComponent<BoxCollider>().size = new Vector3(470, 80, 0);
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.friendShip, guideIndex, set_dummy, GuideProcess);
                break;
            case 4://선물목록
                Transform dummy = set_itemList.Find("bg");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.friendShip, guideIndex, dummy, GuideProcess);
                break;
            case 5:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.friendShip, guideIndex, null, GuideProcess);
                break;
        }
    }

    private void RefreshItemList()
    {
        Transform table = set_itemList.GetChild(1);
        Transform scrollView = set_itemList.GetChild(0);
        Transform grid = scrollView.GetChild(0);
        // The loop runs over every slot rather than only the owned items. With maxSlot 12 and 3
        // gift items, slots 0 to 2 get icons and slots 3 to 11 are cleared.
        int maxSlot = VUserManager.Instance.GetMaxSlot_Item();
        List<VGItemInfo> itemList = HFramework.Singleton<VItemManager>.Instance.FindEffectType((int)eItemCategory.Normal, "GAIN_FRIENDSHIP");

        table.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);

        int itemCount = itemList.Count;
        for (int i = 0; i < maxSlot; i++)
        {
            Transform iter = null;
            // Existing slots are reused. A click handler is attached only when a slot is created,
            // so repeated refreshes do not add it twice.
            if (grid.childCount > i)
            {
                iter = grid.GetChild(i);
            }
            else
            {
                iter = NGUITools.AddChild(scrollView.GetChild(0).gameObject, bt_friendShipItem).transform;
                UIButton button = iter.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, OnClick_SelectItem);
            }

            if (i < itemCount)
            {
                VGItemInfo vInfo = itemList[i];
                RefreshItemIcon(iter, itemList[i]);
            }
            else
            {
                RefreshItemIcon_null(iter);
            }
            iter.localPosition = GameManager.Instance.SetIconArrayPosXY2(maxSlot, 4, i);
        }

        // The view is reset after the slots are placed, so that scrolling starts from the new
        // layout.
        scrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    public void RefreshCharInfo()
    {
        UILabel need_point = charInfoLayout.GetChild(2).GetComponent<UILabel>();
        int firendship = VFriendshipManager.Instance.GetFriendshipValue(assetID);
        Transform medal = charInfoLayout.Find("num_medal");
        // grade_huddle[4] is the last threshold. At or above it, the medal count replaces the
        // points label.
        if (firendship >= VFriendshipManager.Instance.grade_huddle[4])
        {
            need_point.gameObject.SetActive(false);
            medal.gameObject.SetActive(true);
            medal.GetComponent<UILabel>().text = VFriendshipManager.Instance.GetMedalValue(assetID).ToString();
        }
        else
        {
            need_point.gameObject.SetActive(true);
            medal.gameObject.SetActive(false);
        }

        // This text is written even while the label is hidden, in the form "120 / 200".
        need_point.text = string.Format("{0} / {1}", firendship, VFriendshipManager.Instance.GetNextFriendshipHuddle(assetID));

        // Friendship data for this character. Row i reads its _friendship_{i+1} option ID and
        // value.
        T_Character_Friendship_Character_Data info = AssetManager.Instance.character_Friendship.Find((T_Character_Friendship_Character_Data m) => { return m._character_ID == assetID; });

        for (int i = 0; i < 5; i++)
        {
            Transform gradeInfo = gradeLayout.GetChild(i);
            Transform gradeCheckRoot = gradeInfo.GetChild(0);
            UILabel title = gradeInfo.GetChild(1).GetComponent<UILabel>();
            UILabel description = gradeInfo.GetChild(2).GetComponent<UILabel>();
            UISprite gradeImg = gradeInfo.GetChild(3).GetComponent<UISprite>();
            UILabel lockManualTxt = gradeInfo.GetChild(5).GetComponent<UILabel>();

            T_Character_Friendship_Option_Type result = null;

            int value = 0;

            switch (i)
            {
                case 0:
                    result = AssetManager.Instance.friendship_Option.Find((T_Character_Friendship_Option_Type m) => { return m._strID == info._friendship_1_strID; });
                    value = info._friendship_1_value;
                    break;

                case 1:
                    result = AssetManager.Instance.friendship_Option.Find((T_Character_Friendship_Option_Type m) => { return m._strID == info._friendship_2_strID; });
                    value = info._friendship_2_value;
                    break;

                case 2:
                    result = AssetManager.Instance.friendship_Option.Find((T_Character_Friendship_Option_Type m) => { return m._strID == info._friendship_3_strID; });
                    value = info._friendship_3_value;
                    break;

                case 3:
                    result = AssetManager.Instance.friendship_Option.Find((T_Character_Friendship_Option_Type m) => { return m._strID == info._friendship_4_strID; });
                    value = info._friendship_4_value;
                    break;

                case 4:
                    result = AssetManager.Instance.friendship_Option.Find((T_Character_Friendship_Option_Type m) => { return m._strID == info._friendship_5_strID; });
                    value = info._friendship_5_value;
                    break;
            }

            // Shows the row's threshold followed by a plus, such as "300 +".
            lockManualTxt.text = string.Format("{0} +", VFriendshipManager.Instance.grade_huddle[i]);

            // If an option is missing, the error is logged and the method returns, so this row and
            // the later rows keep their previous look.
            if (result == null)
            {
                Debug.LogError("Not found friendship option ID: " + assetID);
                return;
            }

            // A row unlocks once points reach its threshold: it gets a check mark, a gold title,
            // and a green target text. With 250 points, every row whose threshold is 250 or less
            // is unlocked.
            if (VFriendshipManager.Instance.grade_huddle[i] <= firendship)
            {
                gradeCheckRoot.gameObject.SetActive(true);
                title.color = new Color(1, 0.7f, 0.0f);
                description.color = Color.cyan;
                gradeImg.color = Color.white;
                // NGUI markup: [c] turns off the label tint, [00ff00] colours the text green, [-]
                // ends the colour, and [/c] restores tinting.
                description.text = "[c][00ff00]" + Localization.Get(result.ID + "_target_desc") + "[-][/c]  ";
                // The localized _desc string is used as a format string, with the option value
                // placed at {0}.
                description.text += string.Format(Localization.Get(result.ID + "_desc"), value);
            }
            else
            {
                gradeCheckRoot.gameObject.SetActive(false);
                title.color = Color.gray;
                description.color = Color.gray;
                gradeImg.color = Color.gray;
                description.text = Localization.Get(result.ID + "_target_desc") + "  ";
                description.text += string.Format(Localization.Get(result.ID + "_desc"), value);
            }

            VFriendshipManager.Instance.SetFriendshipIndexLayout(i, title, gradeImg);
        }
    }

    void RefreshItemIcon(Transform iter, VGItemInfo itemInfo)
    {
        ButtonHelper_Long buttonLong = iter.GetComponent<ButtonHelper_Long>();
        // The item's unique ID is stored on the slot button so OnClick_SelectItem can look the
        // item up again.
        buttonLong.index = itemInfo.GetUniqID();

        UISprite icon = iter.GetChild(0).GetComponent<UISprite>();
        Transform newIcon = iter.GetChild(2);

        icon.spriteName = itemInfo.m_Asset._res_name;

        bool isNew = HFramework.Singleton<VItemManager>.Instance.IsNewItemID(itemInfo.GetUniqID());
        newIcon.gameObject.SetActive(isNew);
    }

    void RefreshItemIcon_null(Transform iter)
    {
        ButtonHelper_Long buttonLong = iter.GetComponent<ButtonHelper_Long>();
        // Index 0 marks an empty slot.
        buttonLong.index = 0;

        UISprite icon = iter.GetChild(0).GetComponent<UISprite>();
        Transform newIcon = iter.GetChild(2);

        icon.spriteName = string.Empty;
        newIcon.gameObject.SetActive(false);
    }

    public void SetCharacter(long _uID)
    {
        pPlayerUnit = VPlayerManager.Instance.FindUniqID(_uID);
        // The asset ID comes from the owned unit, so both fields always refer to the same
        // character.
        assetID = pPlayerUnit.m_AssetInfo.ID;
    }

    public void SetCharacterAsset(int _assetID)
    {
        assetID = _assetID;
        pPlayerUnit = VPlayerManager.Instance.FindID(assetID);
    }

    public void SetItemData(GameObject go, int wrapIndex, int realIndex)
    {
    }
    
    public void OnClick_SelectFriends()
    {
        
    }

    public void OnClick_ShowRank()
    {
        group_1.gameObject.SetActive(false);
        group_2.gameObject.SetActive(true);
    }

    void OnCloseItemPopup()
    {
        charInfoLayout.gameObject.SetActive(true);
        set_itemList.gameObject.SetActive(true);
    }

    public void OnClick_SelectItem()
    {
        if(pPlayerUnit == null)
        {
            CommonPopupManager.Instance.SimpleError("error_giftPossessCha");
            return;
        }

        // If no item matches the slot's ID, as with an empty slot, the click does nothing.
        long uniqID = UIButton.current.GetComponent<ButtonHelper_Long>().index;
        VGItemInfo itemInfo = HFramework.Singleton<VItemManager>.Instance.FindUniqID(uniqID);
        if(itemInfo != null)
        {
            ItemPopupManager.Instance.StartPopup((int)eItemCategory.Gift, itemInfo.GetUniqID(), OnCloseItemPopup);
            if(pPlayerUnit != null)
            {
                ItemPopupManager.Instance.SetTargetPlayerID(pPlayerUnit.GetUniqID());
            }
            // The info and list stay hidden while the item popup is open. OnCloseItemPopup, passed
            // as the close callback, shows them again.
            charInfoLayout.gameObject.SetActive(false);
            set_itemList.gameObject.SetActive(false);
        }
    }

    public void UseFinish()
    {
        // After a gift is used, the points, grade rows and item grid are redrawn before every item
        // popup is closed.
        RefreshCharInfo();
        RefreshItemList();
        ItemPopupManager.Instance.CloseAllPopup();
    }
}
