using UnityEngine;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using VGameData;

// A character's assessment board: its grade, the most liked comments and the newest ones, as the game server keeps them
// (popup_inputComment and popup_CharacterRate write to it, then refresh it).
public class UI_Assess : MonoBehaviour
{
	public UILabel txt_grade;
	public UILabel txt_goodList;
	public UILabel txt_newList;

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
	}

	private static string Comments(List<VPacketUnitBoardText> _list)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		for (int i = 0; i < _list.Count; i++)
			text.Append(_list[i].Nickname).Append(" : ").Append(_list[i].Message).Append(" (").Append(_list[i].GoodCount).Append(")\n");
		return text.ToString();
	}
}
