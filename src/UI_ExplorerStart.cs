/*
 * Shows the current party in a confirmation popup before an exploration starts, and runs a stored
 * callback if the player confirms. OnStartUI hides every slot under set_cha, then shows or clones
 * one slot per party member and fills its icon and HP/MP bars. SetAction must be called before Yes
 * is clicked for anything to run. Both buttons close the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameAsset;
using VGameData;
using HFramework;

public class UI_ExplorerStart : MonoBehaviour {

    public Transform set_cha;
    Action action;

    void OnStartUI() {
        for (int i = 0; i < set_cha.childCount; i++) {
            set_cha.GetChild(i).gameObject.SetActive(false);
        }

        List<VPlayerUnit> charList = VPlayerManager.Instance.GetPartyList();
        // The first child is the template for any extra slots, so set_cha needs at least one
        // child.
        GameObject pre = set_cha.GetChild(0).gameObject;
        for (int i = 0; i < charList.Count; i++) {
            Transform iter = null;
            if (i >= set_cha.childCount) {
                iter = NGUITools.AddChild(set_cha.gameObject, pre).transform;
            } else {
                iter = set_cha.GetChild(i);
            }
            iter.gameObject.SetActive(true);

            float hp_per = (float)charList[i].GetHP() / (float)charList[i].GetMaxHP();
            float mp_per = (float)charList[i].GetMP() / (float)charList[i].GetMaxMP();

            // Units whose human type is 1 or higher always show full bars, whatever their current
            // stats.
            if (charList[i].m_Data.m_humanType >= 1) {
                hp_per = 1.0f;
                mp_per = 1.0f;
            }

            iter.GetChild(0).GetComponent<UISprite>().spriteName = charList[i].GetResName();
            iter.GetChild(1).GetComponent<UIProgressBar>().value = hp_per;
            iter.GetChild(2).GetComponent<UIProgressBar>().value = mp_per;
            iter.localPosition = GameManager.Instance.SetIconArrayPosX(charList.Count, i);
        }
    }

    public void SetAction(Action _action) {
        action = _action;
    }

    public void SetMsg(string _txt) {
        transform.GetChild(1).GetComponent<UILabel>().text = _txt;
    }

    public void SetClickYes() {
        // With no action set, Yes just closes the popup, the same as No.
        if (action != null) {
            action();
        }
        UI_Control.Instance.CloseUI(eGUISetID.Popup_ExplorerStart);
    }

    public void SetClickNo() {
        UI_Control.Instance.CloseUI(eGUISetID.Popup_ExplorerStart);
    }
}
