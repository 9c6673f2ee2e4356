/*
 * Builds the account-link request for action 1002 and reads its reply. Unlike the login packet,
 * the new account type and ID fall back to 0 and an empty string when the caller does not supply
 * them, and only the device ID falls back to the game settings. The reply yields the linked
 * account type and ID plus a fresh auth token and expiry tick, and no shared session state is
 * changed here.
 */
using UnityEngine;
using System;
using HFramework.Net;
using VGameData;

/*
 * @class Action1002
 * @func 계정 연동 정보
 * */
public class Action1002 : GameAction
{
	//---------------------------------------------------------------------
	ActionResult actionResult;

	//---------------------------------------------------------------------
	public Action1002()
		: base (1002, VNetManager.Instance.m_Game.ResGameAccountLink)
	{
	}

	//---------------------------------------------------------------------
	protected override void SendParameter (NetWriter writer, ActionParam actionParam)
	{
		// An empty bag makes every Get below use its fallback.
		if (actionParam == null) actionParam = new ActionParam ();

		Int32 newAccountType = actionParam.Get<Int32>("NewAccountType", 0);
		writer.writeInt32 ("NewAccountType", newAccountType);

		String newAccountID = actionParam.Get<String>("NewAccountID", string.Empty);
		writer.writeString ("NewAccountID", newAccountID);
		String deviceID = actionParam.Get<String>("DeviceID", VGameSetting.Instance.GetDeviceID ());
		writer.writeString ("DeviceID", deviceID);
	}

	//---------------------------------------------------------------------
	protected override void DecodePackage (NetReader reader)
	{
		actionResult = new ActionResult();
		
		// Reads must follow the server's field order: type, account ID, auth token, expiry tick.
		actionResult["NewAccountType"] = reader.getInt();
		actionResult["NewAccountID"] = reader.readString();
		actionResult["AuthToken"] = reader.readString();
		actionResult["AuthExpireTick"] = reader.getLong();
	}

	//---------------------------------------------------------------------
	public override ActionResult GetResponseData ()
	{
		// Stays null until a reply has been decoded.
		return actionResult;
	}
}
