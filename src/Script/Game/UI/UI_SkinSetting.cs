/*
 * Shows a scrolling list of appearances for one character, lets the player tick one, and applies
 * the choice when the popup closes. Setup must run first, because OnStartUI and the scroll
 * callback read pPlayerUnit. OnStartUI collects the character's skin assets and notes which one is
 * worn. SetItemData fills each recycled slot as the base look, an owned skin or an empty
 * placeholder, and stores an ID on its ButtonHelper. OnClick_SelectSkin moves the tick between
 * slots by that ID, and OnCloseUI compares the final selection with the worn one through VMSkin.
 */
using UnityEngine;
using GameAsset;
using VGameData;
using System.Collections.Generic;
using System;

public class UI_SkinSetting : MonoBehaviour {
    private long selectUID;
    /// <summary>
    /// ID of the ticked appearance: 1 for the base look, otherwise a skin asset ID. It is set while
    /// slots are filled and again on clicks.
    /// </summary>
    private int selectSkinID;

    public GameObject bt_skin;
    /// <summary>
    /// 기본 이미지가 사용되는지 판단하는 변수
    /// </summary>
    private int beforeSelectSkinID = 1;

    private VGameData.VPlayerUnit pPlayerUnit;



    Transform myTransform;
    UIWrapContent wrapContent;
    List<T_Character_Skin_Info> skinAll = new List<T_Character_Skin_Info>();
    Transform emptySkin;
    public Color emptyColor;

    private void Awake()
    {
        myTransform = this.transform;
        wrapContent = myTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
        // Five button instances are created once and reused by UIWrapContent. Each click on them
        // reaches OnClick_SelectSkin.
        for (int i = 0; i < 5; i++)
        {
            Transform newSkinObj = NGUITools.AddChild(wrapContent.gameObject, bt_skin).transform;
            EventDelegate.Add(newSkinObj.GetComponent<UIButton>().onClick, OnClick_SelectSkin);
        }
        wrapContent.InitScroll();
        // Slot contents are filled only through this callback.
        wrapContent.onInitializeItem = SetItemData;

        emptySkin = myTransform.GetChild(2);
    }

    public void Setup(long uID)
    {
        selectUID = uID;
        pPlayerUnit = VGameData.VPlayerManager.Instance.FindUniqID(selectUID);
    }

    void OnStartUI()
    {
        // 캐릭터의 스킨 리스트를 가져옴
        skinAll = GameAsset.AssetManager.Instance.character_skin.FindAll(m => m._link_character_strID == pPlayerUnit.m_AssetInfo._strID);
        // If several skins report as enabled, the last one in the list wins. If none does,
        // beforeSelectSkinID keeps its previous value, which is 1 on first open.
        for (int i = 0; i < skinAll.Count; i++)
        {
            bool isBaseSkin = HFramework.Singleton<VMSkin>.Instance.IsEnableSkinBySkinAID(skinAll[i].ID);
            if (isBaseSkin == true)
            {
                beforeSelectSkinID = skinAll[i].ID;
            }
        }
        wrapContent.SetMaxIndex(5);
        wrapContent.StartScroll(false);
    }
    
    void OnCloseUI()
    {
        // Nothing is applied when the tick ends where it started. Before applying,
        // beforeSelectSkinID is reset to 1, so the next open starts from the base look unless
        // OnStartUI finds a worn skin.
        if (selectSkinID != beforeSelectSkinID)
        {
            beforeSelectSkinID = 1;
            // Choosing the base look turns the skin off, asks the Player-tagged object to rebuild
            // the mesh for this unit, and closes the popup.
            if (selectSkinID == 1)
            {
                // 기본 스킨 설정
                HFramework.Singleton<VMSkin>.Instance.OffSkin(pPlayerUnit.GetUniqID(), pPlayerUnit.GetStrID());

                GameObject.FindWithTag("Player").SendMessage("MeshRefreshRequset", pPlayerUnit.GetUniqID());
                HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.SkinSetup, false);
                return;
            }
			
			bool setting = HFramework.Singleton<VMSkin>.Instance.UseSkin(pPlayerUnit.GetUniqID(), pPlayerUnit.GetStrID(), selectSkinID);
			
			// The mesh is refreshed only when VMSkin accepts the skin.
			if(setting != false)
			{
				GameObject.FindWithTag("Player").SendMessage("MeshRefreshRequset", pPlayerUnit.GetUniqID());
			}
			else return;
        }
    }

    void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
    {
        ButtonHelper buttonHelper = _go.GetComponent<ButtonHelper>();
        // Position 0 is the base look and carries button ID 1. It is ticked, and becomes the
        // selection, when the character has no enabled skin.
        if (_realIndex == 0)// 기본 스킨
        {
            buttonHelper.index = 1;
            UITexture characterImg = _go.transform.GetChild(0).GetComponent<UITexture>();
            UILabel characterName = _go.transform.GetChild(1).GetComponent<UILabel>();
            Transform iconCheck = _go.transform.Find("icon_check");

            T_Character_Info characterInfo = pPlayerUnit.m_AssetInfo;

            bool isCheck = !HFramework.Singleton<VMSkin>.Instance.IsEnableSkin(characterInfo.ID);
            if (isCheck == true)
            {
                selectSkinID = 1;
            }

            iconCheck.gameObject.SetActive(isCheck);

            Texture tex = VGameData.VPlayerManager.Instance.GetPortrait(characterInfo._res_name);
            characterImg.mainTexture = tex;
            characterImg.color = Color.white;
            characterName.text = Localization.Get(characterInfo.ID + "_nick") + " " + Localization.Get(characterInfo.ID + "_name");

            _go.transform.Find("txt_skinEffect").gameObject.SetActive(false);
            _go.transform.Find("txt_skinEffect/txt_effectType").gameObject.SetActive(false);
        }
        else// 스킨
        {
            // Position n maps to skinAll[n - 1], so position 1 shows the first skin asset.
            int realSkinIndex = _realIndex - 1;

			UITexture characterImg = _go.transform.GetChild(0).GetComponent<UITexture>();
            UILabel characterName = _go.transform.GetChild(1).GetComponent<UILabel>();
			
			bool disableSkin = true;
            // disableSkin stays true only when the skin exists in the list and is owned. Missing
            // or unowned skins fall through to the empty-slot branch.
            if(skinAll.Count <= realSkinIndex)
			{
				disableSkin = false;
			}
			else if(!HFramework.Singleton<VMSkin>.Instance.HasSkin(skinAll[realSkinIndex]._strID))
			{
				disableSkin = false;
			}
			else 
			{
				disableSkin = true;
			}
			
			if(disableSkin == true)
			{
				buttonHelper.index = skinAll[realSkinIndex].ID;
				Transform iconCheck = _go.transform.Find("icon_check");
				
				
				bool isCheck = HFramework.Singleton<VMSkin>.Instance.IsEnableSkinBySkinAID(skinAll[realSkinIndex].ID);
				if (isCheck == true)
				{
					selectSkinID = skinAll[realSkinIndex].ID;
				}
                iconCheck.gameObject.SetActive(isCheck);

                Texture tex = VGameData.VPlayerManager.Instance.GetPortrait(skinAll[realSkinIndex]._res_name);                
                characterImg.color = Color.white;
				
				characterImg.mainTexture = tex;
                characterName.text = Localization.Get(skinAll[realSkinIndex].ID + "_nick") + " " + Localization.Get(skinAll[realSkinIndex].ID + "_name");
				
                UILabel skinEffect = _go.transform.Find("txt_skinEffect").GetComponent<UILabel>();
				

                skinEffect.gameObject.SetActive(true);
                UILabel skinEffectType = skinEffect.transform.GetChild(0).GetComponent<UILabel>();
                skinEffectType.gameObject.SetActive(true);
			
                // The skin's _option_value fills the first placeholder of its localized
                // description.
                skinEffect.text = string.Format(Localization.Get(skinAll[realSkinIndex].ID + "_desc"), skinAll[realSkinIndex]._option_value);
				skinEffectType.text = Localization.Get(skinAll[realSkinIndex].ID + "_target_desc");
			}
			else
			{
                // ID 0 marks an empty slot, which OnClick_SelectSkin ignores.
                buttonHelper.index = 0;
                Transform iconCheck = _go.transform.Find("icon_check");

                iconCheck.gameObject.SetActive(false);

                Texture tex = VGameData.VPlayerManager.Instance.GetPortrait("CHA_Empty");
                characterImg.mainTexture = tex;
				characterImg.color = emptyColor;
                characterName.text = string.Empty;

				_go.transform.Find("txt_skinEffect").gameObject.SetActive(false);
				_go.transform.Find("txt_skinEffect/txt_effectType").gameObject.SetActive(false);
			}
		}
	}
	
	
	public void OnClick_SelectSkin()
    {
        // Skins can be changed only at camp. Elsewhere an error popup is shown and the tick does
        // not move.
        if (HFramework.Singleton<GameManager>.Instance.IsCamp() == false)
        {
            CommonPopupManager.Instance.SimpleError("cantUseItem2");
            return;
        }

        int skinIndex = UIButton.current.GetComponent<ButtonHelper>().index;
        if (skinIndex == 0)
        {
            return;
        }

        // Clears the tick on any slot carrying the previous selection's ID before ticking the
        // clicked slot.
        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            ButtonHelper buttonHelper = wrapContent.transform.GetChild(i).GetComponent<ButtonHelper>();
            int selectedSkinIndex = buttonHelper.index;
            if (selectedSkinIndex == selectSkinID)
            {
                buttonHelper.transform.Find("icon_check").gameObject.SetActive(false);
            }
        }
        
        selectSkinID = skinIndex;
        UIButton.current.transform.Find("icon_check").gameObject.SetActive(true);
    }

    public void OnClick_GoShop()
    {
        HFramework.Singleton<UI_Control>.Instance.UIOn_Shop(4);
    }

}
