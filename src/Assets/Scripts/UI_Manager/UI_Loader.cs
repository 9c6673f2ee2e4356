/*
 * Holds one window's state for the UI manager: its ID, transition type, transforms, layer, open
 * and close callback names, open flag, blur and bloom toggles, and guide flags.
 */
using UnityEngine;
using System.Collections.Generic;


#region "TWIN_UI DATA"

public class BaseTwinUIData
{
	public eGUISetID		Id;
	public eTwinUI_Type		uiType;
	public Transform		transUI;
	public Transform		transScript;

	public eGUILayer		layer;

	//callback func name
	public string	onFuncName;
	public string	offFuncName;

	//ui on/off status
	public bool bOpenUI;
	public bool bEnableBlur;
	public bool bEnableBloom;

	//guide index (설명창 동작필요 여부) on/off status
	public List<bool> bGuideOn;

	/// <summary>
	/// New entries start closed with the Scale transition, no layer or transforms, blur and bloom
	/// on, and an empty guide list.
	/// </summary>
	public BaseTwinUIData(eGUISetID ui_id)
	{
		Id = ui_id;
		uiType = eTwinUI_Type.Scale;
		transUI = null;
		transScript = null;

		layer = eGUILayer.None;

		onFuncName = string.Empty;
		offFuncName = string.Empty;

		bOpenUI = false;
		bEnableBlur = true;
		bEnableBloom = true;

		bGuideOn = new List<bool>();
	}

	public bool IsOpen()
	{
		return (bOpenUI);
	}
}
#endregion
