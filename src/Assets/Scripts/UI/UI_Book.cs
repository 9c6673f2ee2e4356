/*
 * Builds a collection grid of character cards once at startup and refreshes their owned state and
 * stats each time the UI is opened. Awake creates one card per character info entry from index 2
 * onward, stopping at the first entry whose _index exceeds 200, and stores the character ID in
 * each card's ButtonHelper. The three click handlers read that ID back from the clicked button's
 * card to open the matching detail UI. OnStartUI walks the created cards in the same order, so
 * card i always pairs with character info entry i + 2.
 */
using UnityEngine;
using GameAsset;
using VGameData;

public class UI_Book : MonoBehaviour 
{
    Transform set_list;

    public GameObject bt_item;

    VPlayerUnit tempUnit;

    void Awake()
    {
        // The container that receives the cards is the first child of the first child of this
        // object.
        set_list = transform.GetChild(0).GetChild(0);
        int count = AssetManager.Instance.character_Info.GetCount();
        int index = 0;
        for (int i = 0; i < count; ++i)
        {
            // Entries 0 and 1 are never shown, which is why positions and the later refresh both
            // use an offset of 2.
            if (i < 2)
                continue;

            T_Character_Info info = AssetManager.Instance.character_Info[i];

            //  불가사리 미표시
            if (info._index > 200)
                break;

            Transform obj = NGUITools.AddChild(set_list.gameObject, bt_item).transform;

            // Skin이 활성화되어있는 경우 해당 Skin텍스처를 가져옴
            // Skin이 없으면 기본 token
            if (VMSkin.Instance.IsEnableSkin(info.ID))
            {
                obj.GetChild(0).GetComponent<UISprite>().spriteName = VMSkin.Instance.GetUsedSkinRes(info._strID);
            }
            else
            {
                obj.GetChild(0).GetComponent<UISprite>().spriteName = info._res_name;
            }

            Transform set_info = obj.GetChild(1);
            Transform set_friends = set_info.GetChild(0);
            Transform set_element = set_info.GetChild(1);
            Transform bt_info = set_info.GetChild(2);

            // The grid is laid out for count - 2 slots, four per row, spaced 250 by 140; the slot
            // number i - 2 puts the first shown entry in slot 0.
            obj.localPosition = GameManager.Instance.SetIconArrayPosXY2(count - 2, 4, i - 2, 25.0f * 10, 14.0f * 10);
            
            // The click handlers recover the character from this ID, so each card must keep its
            // ButtonHelper on the root object.
            obj.GetComponent<ButtonHelper>().index = info.ID;
            UIButton btn = null;

            // 인연
            btn = set_friends.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClick_FriendShip);

            // 속성
            btn = set_element.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClick_Element);

            // 평가
            btn = bt_info.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClick_Info);
        }
    }

    public void OnClick_FriendShip()
    {

        // The clicked button sits under the card's info group, which sits under the card root, so
        // two parent steps reach the card's ButtonHelper.
        int index = UIButton.current.transform.parent.parent.GetComponent<ButtonHelper>().index;

        HFramework.Singleton<UI_Control>.Instance.UIOn_FriendshipByAssetID(index);
    }

    public void OnClick_Element()
    {
        int index = UIButton.current.transform.parent.parent.GetComponent<ButtonHelper>().index;
        HFramework.Singleton<UI_Control>.Instance.UIOn_Element(0, index);
    }

    public void OnClick_Info()
    {
        int index = UIButton.current.transform.parent.parent.GetComponent<ButtonHelper>().index;
        HFramework.Singleton<UI_Control>.Instance.UIOn_Assess(index);
    }

    void OnStartUI()
    {
        int count = set_list.childCount;
        int index = 0;

        // Relies on Awake having added cards for a contiguous run of entries starting at index 2;
        // card i maps to character_Info[i + 2].
        for (int i = 0; i < count; ++i)
        {
            Transform icon = set_list.GetChild(i);
            T_Character_Info info = AssetManager.Instance.character_Info[i + 2];

            VPlayerUnit has = VPlayerManager.Instance.m_UnitList.Find((VPlayerUnit m) => (m.m_AssetInfo.ID == info.ID));
            // A card is shown in color only when the player owns a unit with the same asset ID,
            // otherwise it is grayed out.
            if (has != null)
            {
                icon.GetChild(0).GetComponent<UISprite>().GrayScale(false);
            }
            else
            {
                icon.GetChild(0).GetComponent<UISprite>().GrayScale(true);
            }

            Transform set_info = icon.GetChild(1);
            Transform set_friends = set_info.GetChild(0);
            Transform set_element = set_info.GetChild(1);

            UILabel lb_Value = set_friends.GetChild(0).GetComponent<UILabel>();
            UISprite sp_Grade = set_friends.GetChild(1).GetComponent<UISprite>();

            int value = VFriendshipManager.Instance.GetFriendshipValue(info.ID);

            lb_Value.text = value.ToString();
            sp_Grade.spriteName = VFriendshipManager.Instance.GetGradeIconName(value);

            // Name and job labels use localization keys built by appending "_name" to the
            // character ID and to the job ID.
            icon.GetChild(2).GetComponent<UILabel>().text = Localization.Get(info.ID + "_name");
            icon.GetChild(3).GetComponent<UILabel>().text = Localization.Get(info._job_ID + "_name");
            VGUnitElement el = VMUnitElement.Instance.FindUnit(info.ID);
            // The element total is the sum of all element levels for the character, and stays 0
            // when no element record exists.
            int el_sum = 0;
            if (el != null)
            {
                foreach (VUnitElement element in el.m_dicElement.Values)
                {
                    el_sum += element.GetLevel();
                }
            }
            set_element.GetChild(0).GetComponent<UILabel>().text = el_sum.ToString();
        }
    }

    void OnCloseUI()
    {

    }
}
