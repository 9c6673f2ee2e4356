/*
 * Builds the login request for action 1001 and reads the server's reply. SendParameter writes each
 * field under a name, using the value from the optional parameter bag when present and otherwise
 * the current account or game setting. DecodePackage reads the reply fields in a fixed order into
 * an ActionResult. It then stores the returned member ID and session ID on the NetWriter class and
 * rebuilds the network heartbeat. GetResponseData hands back that result, which stays null until a
 * reply has been decoded.
 */
using UnityEngine;
using System;
using HFramework;
using HFramework.Net;
using VGameData;

/*
 * @brief 계정 연결 요청
 * */
public class Action1001 : GameAction
{
	//---------------------------------------------------------------------
	ActionResult actionResult;

	//---------------------------------------------------------------------
	public Action1001()
		: base (1001, VNetManager.Instance.m_Game.ResGameAuthLogin)
	{
	}

	//---------------------------------------------------------------------
	protected override void SendParameter (NetWriter writer, ActionParam actionParam)
	{
		// Replacing a null bag with an empty one lets every Get below fall through to its default
		// value.
		if (actionParam == null) actionParam = new ActionParam ();

		String authToken = actionParam.Get<String>("AuthToken", VAccountManager.Instance.GetAuthToken ());
		writer.writeString ("AuthToken", authToken);

		Int64 authExpireTick = actionParam.Get<Int64>("AuthExpireTick", VAccountManager.Instance.GetAuthExpireTick ());
		writer.writeInt64 ("AuthExpireTick", authExpireTick);

		Int32 accountType = actionParam.Get<Int32>("AccountType", VAccountManager.Instance.GetAccountType ());
		writer.writeInt32 ("AccountType", accountType);

		Int32 loginServerID = actionParam.Get<Int32>("LoginServerID", VAccountManager.Instance.GetLoginServerID ());
		writer.writeInt32 ("LoginServerID", loginServerID);

		String accountID = actionParam.Get<String>("AccountID", VAccountManager.Instance.GetAccountID ());
		String deviceID = actionParam.Get<String>("DeviceID", VGameSetting.Instance.GetDeviceID ());
		writer.writeString ("AccountID", accountID);
		writer.writeString ("DeviceID", deviceID);

		Int32 mobileType = actionParam.Get<Int32>("MobileType", VGameSetting.Instance.MobileType);
		writer.writeInt32 ("MobileType", mobileType);
		// Packet version is fixed at 2 and, unlike the other fields, cannot be overridden from the
		// parameter bag.
		writer.writeInt32 ("PacketVersion", 2);
		writer.writeString ("AppVersion", VGameSetting.Instance.GetVersion ());

		String platform = actionParam.Get<String>("Platform", VGameSetting.Instance.PlatformType);
		writer.writeString ("Platform", platform);

		String languageCode = actionParam.Get<String>("LanguageCode", VGameSetting.Instance.LanguageCode);
		writer.writeString ("LanguageCode", languageCode);

		String androidSign = "";
		// The sign is computed from the same AccountID lookup as above, with the same fallback, so
		// it matches the account ID just written.
		androidSign = PlatformUtil.ReturnMD5CrossAndroidSign(actionParam.Get<String>("AccountID", VAccountManager.Instance.GetAccountID ()));
		writer.writeString ("AndroidSign", androidSign);
	}

	//---------------------------------------------------------------------
	protected override void DecodePackage (NetReader reader)
	{
		// A new result is built for each reply, so nothing from an earlier login carries over.
		actionResult = new ActionResult();
	
		// Each read consumes the next value from the reply, so this order must match the server's
		// field order exactly.
		actionResult["MemberID"] = reader.getInt();
		actionResult["SessionID"] = reader.readString();
		actionResult["AccountType"] = reader.getInt();
		actionResult["LoginServerID"] = reader.getInt();
		actionResult["AuthToken"] = reader.readString();
		actionResult["AuthExpireTick"] = reader.getLong();
		actionResult["GmLevel"] = reader.getInt();
		actionResult["Nickname"] = reader.readString();
		actionResult["UserSerial"] = reader.getLong();
		actionResult["StopServiceType"] = reader.getInt();
		actionResult["GameNotice"] = reader.readString();
		//receive complete
		Int32 userID = (Int32)actionResult["MemberID"];
		// Member ID and session ID are set on the NetWriter class rather than on an instance, so
		// they are shared state that later packets written through NetWriter can use.
		String sessionID = actionResult.Get<String>("SessionID");
		NetWriter.setUserID (userID);
		NetWriter.setSessionID (sessionID);
		//heart beat
		HFramework.Net.Net.Instance.ReBuildHearbeat ();
	}

	//---------------------------------------------------------------------
	public override ActionResult GetResponseData ()
	{
		// Returns null if DecodePackage has not run yet.
		return actionResult;
	}
}
