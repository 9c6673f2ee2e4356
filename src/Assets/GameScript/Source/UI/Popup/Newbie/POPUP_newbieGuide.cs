/*
 * Shows a short guide popup with the current party and three buttons: one to go to a stage, one to
 * edit the party and one for soul search. When the popup starts, it may point a helper at the
 * party-setup button. It then fills a row of slots under set_cha with each party member's icon and
 * HP/MP bars. Slots are reused children, and the first child is cloned whenever the party has more
 * members than there are slots. Setup stores the callback that the stage button runs after the
 * popup closes.
 */
using System.Collections.Generic;
using UnityEngine;
using VGameData;
using HFramework;
using GameAsset;
using System;


public class POPUP_newbieGuide : MonoBehaviour
{
    /// <summary>
    /// Set by Setup. OnClick_GoSatge does nothing while this is null, so the popup stays open.
    /// </summary>
    System.Action goWorld;

    public void Setup(System.Action _goWorld)
    {
        goWorld = _goWorld;
    }

    public Transform set_cha;

    void OnStartUI()
    {
        // The helper appears at most once per start, because the loop breaks at the first checked
        // unit that IsPartyMember(true) reports as not in the party.
        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.setParty))
        {
            var selectedList = Singleton<VPlayerManager>.Instance.GetList();
            var count = selectedList.Count;
            for (var i = 0; i < count; ++i)
            {
                var selectedUnit = Singleton<VPlayerManager>.Instance.m_UnitList[i];
                if (selectedUnit.IsPartyMember(true) == false)
                {
                    var bt = this.transform.Find("bt_setParty");
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, bt);
                    break;
                }
            }
        }

        // Every slot is hidden first, so slots left over from a larger earlier party stay hidden.
        for (int i = 0; i < set_cha.childCount; i++)
        {
            set_cha.GetChild(i).gameObject.SetActive(false);
        }


        List<VPlayerUnit> charList = Singleton<VPlayerManager>.Instance.GetPartyList();
        // The first slot is the clone template, so set_cha needs at least one child.
        GameObject origin = set_cha.GetChild(0).gameObject;
        for (int i = 0; i < charList.Count; i++)
        {
            Transform obj = null;
            if (i >= set_cha.childCount)
            {
                obj = NGUITools.AddChild(set_cha.gameObject, origin).transform;
            }
            else
            {
                obj = set_cha.GetChild(i);
            }
            obj.gameObject.SetActive(true);
            // Bars are current/max ratios, for example 30 HP of 120 gives 0.25.
            float hp = (float)charList[i].GetHP() / (float)charList[i].GetMaxHP();
            float mp = (float)charList[i].GetMP() / (float)charList[i].GetMaxMP();


            // Units with m_humanType of 1 or more always show both bars full, whatever their HP
            // and MP.
            if (charList[i].m_Data.m_humanType >= 1)
            {
                hp = 1f;
                mp = 1f;
            }

            obj.GetChild(0).GetComponent<UISprite>().spriteName = charList[i].GetResName();
            obj.GetChild(1).GetComponent<UIProgressBar>().value = hp;
            obj.GetChild(2).GetComponent<UIProgressBar>().value = mp;
            // Slot spacing of 90 is passed to SetIconArrayPosX along with the party size and this
            // slot's index.
            obj.localPosition = GameManager.Instance.SetIconArrayPosX(charList.Count, i, 90f);
        }
    }

    public void OnClick_GoSatge()
    {
        if (goWorld != null)
        {
            // The popup is closed first, and then the stored callback runs.
            Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_newbieGuide);
            goWorld();
        }
    }

    public void OnClick_GoPartySetup()
    {
        Singleton<UI_Control>.Instance.UIOn_CharSelect();
    }

    public void OnClick_GoSoulSearch()
    {
        Singleton<UI_Control>.Instance.UIOn_SoulSearch();
    }
}
