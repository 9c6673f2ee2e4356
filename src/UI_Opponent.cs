/*
 * Plays the PvP opponent intro. It fills the opponent's level, nickname and RP labels, waits one
 * second, pops in one portrait per opponent unit every 0.1 s, then fades the panel out two seconds
 * later. OnStartUI hides every member slot left from an earlier showing and starts the Show
 * coroutine. Show reuses the existing children of the member container as slots and clones the
 * first one when opponents outnumber them.
 */
using HFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VGameData;

public class UI_Opponent : MonoBehaviour
{
    Transform set_member;
    Transform set_info;
    public Transform pt_impact;

    private void Awake()
    {
        // Relies on hierarchy order: child 0 holds the portrait slots and child 1 holds the info
        // labels.
        set_member = transform.GetChild(0);
        set_info = transform.GetChild(1);
    }

    void OnStartUI()
    {
        for (int i = 0; i < set_member.childCount; i++)
        {
            set_member.GetChild(i).gameObject.SetActive(false);
        }
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        // set_info 부분
        // 닉네임 / 레벨 / RP 정보 보여주기 
        set_info.GetChild(0).GetComponent<UILabel>().text = VPvPManager.Instance.pvpInfo.lv.ToString();
        set_info.GetChild(1).GetComponent<UILabel>().text = VPvPManager.Instance.pvpInfo.nickName;
        set_info.GetChild(2).GetComponent<UILabel>().text = VPvPManager.Instance.pvpInfo.rp.ToString();

        yield return new WaitForSeconds(1f);

        // One wait object is reused for every portrait instead of allocating one per step.
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        List<VPlayerUnit> opponents = VPvPManager.Instance.OpponentUnitList;
        int max = opponents.Count;
        // The first slot serves as the template for every clone.
        var portrait = set_member.GetChild(0).gameObject;
        for (int i = 0; i < max; i++)
        {
            yield return wait;

            Transform trans = null;
            // With five opponents and three slots, for example, i = 3 and i = 4 each clone the
            // first slot as a new child.
            if (set_member.childCount <= i)
            {
                trans = NGUITools.AddChild(set_member.gameObject, portrait).transform;
            }
            else
            {
                trans = set_member.GetChild(i);
            }

            trans.localScale = Vector3.zero;
            trans.gameObject.SetActive(true);

            UITexture tex = trans.GetChild(0).GetComponent<UITexture>(); // prop-profile
            UISprite spr_grade = trans.GetChild(1).GetComponent<UISprite>(); // prop-grade
            UILabel lb_level = trans.GetChild(2).GetComponent<UILabel>();

            tex.mainTexture = VPlayerManager.Instance.GetPortrait(VPlayerUnit.GetChaResName(opponents[i].m_AssetInfo.ID));
            lb_level.text = "LV." + opponents[i].GetLevel();
            spr_grade.spriteName = "grade_" + opponents[i].GetGrade();

            trans.localPosition = GameManager.Instance.SetIconArrayPosX(max, i, 160);
        }

        yield return new WaitForSeconds(2f);

        GameManager.Instance.PanelFadeOut(transform.GetComponent<UIPanel>(), (int)UIPanelManager.PanelIndex.PVP, 0);
    }
}
