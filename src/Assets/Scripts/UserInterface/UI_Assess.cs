using UnityEngine;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using VGameData;

// A character's assessment board: its grade, the most liked comments and the newest ones, as the game server keeps them
// (popup_inputComment and popup_CharacterRate write to it, then refresh it); each newest comment a copy of bt_comment
// (its text, a like button).
public class UI_Assess : MonoBehaviour
{
    public UILabel txt_grade;
    public UILabel txt_goodList;
    public UILabel txt_newList;
    public GameObject bt_comment;
    public Transform grid_comment;

    private int aID;

    public void SetAID(int _aID)
    {
        aID = _aID;
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        VRecvUser.ReqLoadBoardInfo(0, aID, OnLoadBoardInfo, null);
    }

    private void OnLoadBoardInfo(NetPackage _package)
    {
        VUserManager user = Singleton<VUserManager>.Instance;
        if (txt_grade != null)
            txt_grade.text = user.tempMyUnitBoard.Grade.ToString("0.0");
        if (txt_goodList != null)
            txt_goodList.text = Comments(user.tempUnitBoardGoodList);
        if (txt_newList != null)
            txt_newList.text = Comments(user.tempUnitBoardNewList);
        if (grid_comment == null)
            return;
        List<VPacketUnitBoardText> list = user.tempUnitBoardNewList;
        for (int i = 0; i < Mathf.Max(list.Count, grid_comment.childCount); i++)
        {
            Transform row = i < grid_comment.childCount ? grid_comment.GetChild(i) : null;
            if (row == null)
            {
                row = NGUITools.AddChild(grid_comment.gameObject, bt_comment).transform;
                EventDelegate.Add(row.GetComponent<UIButton>().onClick, OnClick_Like);
            }
            row.gameObject.SetActive(i < list.Count);
            if (i >= list.Count)
                continue;
            row.GetComponent<ButtonHelper_Long>().index = list[i].uID;
            row.GetChild(0).GetComponent<UILabel>().text = Comment(list[i]);
        }
    }

    private static string Comments(List<VPacketUnitBoardText> _list)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        for (int i = 0; i < _list.Count; i++)
            text.Append(Comment(_list[i])).Append("\n");
        return text.ToString();
    }

    private static string Comment(VPacketUnitBoardText _text)
    {
        return _text.Nickname + " : " + _text.Message + " (" + _text.GoodCount + ")";
    }

    public void OnClick_Write()
    {
        UI_Control.Instance.UIOn_CharacterCommentPopup(aID);
    }

    public void OnClick_Rate()
    {
        UI_Control.Instance.UIOn_CharacterRate(aID);
    }

    // A like of the comment on the row tapped: the server counts it (1316), the board shows it.
    public void OnClick_Like()
    {
        long uID = UIButton.current.GetComponent<ButtonHelper_Long>().index;
        VRecvUser.ReqUnitBoardCommantLike(aID, uID, OnLiked, null);
    }

    private void OnLiked(NetPackage _package)
    {
        OnLoadBoardInfo(_package);
    }
}
