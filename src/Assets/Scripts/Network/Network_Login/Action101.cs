/*
 * Builds the authentication login request from the ActionParam, falling back to account and device
 * settings for any value the caller omits. The reply is decoded into a VResAuthData object.
 * DecodePackage URL-unescapes the reply's text fields, hands the data to the account object, and
 * copies each field into the ActionResult under its EnumPacket name. The response callback is
 * taken from VNetManager.Instance at construction, so that singleton and its account must exist
 * before this action is created.
 */
using HFramework;
using HFramework.Net;
using UnityEngine;
using VGameData;

/// <summary>
/// 인증로그인 api
/// </summary>
public class Action101 : GameAction
{
    private ActionResult actionResult = null;

    public Action101() : base(101, VNetManager.Instance.m_Account.ResAccountAuthLogin)
    {
    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Resets the static user and session identifiers on NetWriter. Because this state is
        // static, the reset affects every writer, not only this request.
        NetWriter.setUserID(0);
        NetWriter.setSessionID(string.Empty);

        /* ActionParam로부터 파라미터 구하기 */
        int nAccountType = actionParam.Get<int>("AccountType", VAccountManager.Instance.GetAccountType());
        // C# evaluates the fallback arguments before Get runs, so the account and settings
        // singletons are queried even when the caller supplies these values.
        int nLoginServerID = actionParam.Get<int>("LoginServerID", VAccountManager.Instance.GetLoginServerID());
        string strDeviceID = actionParam.Get<string>("DeviceID", VGameSetting.Instance.GetDeviceID());

        // Both list requests default to 1 when absent. They are looked up by EnumPacket names,
        // which equal the member names as strings.
        int nReqUserList = actionParam.Get<int>(EnumPacket.ReqUserList.ToString(), 1);
        int nReqServerList = actionParam.Get<int>(EnumPacket.ReqServerList.ToString(), 1);

        /* 파라미터 기입 */
        writer.writeString(EnumPacket.handler.ToString(), "VAuthLogin");

        // Only some fields accept overrides from the ActionParam. The app version, device OS and
        // device name always come from VGameSetting, and the packet version is a fixed constant.
        writer.writeInt32(EnumPacket.AccountType.ToString(), nAccountType);
        writer.writeString(EnumPacket.AccountID.ToString(), actionParam.Get<string>("AccountID", VAccountManager.Instance.GetAccountID()));
        writer.writeString(EnumPacket.DeviceID.ToString(), strDeviceID);
        writer.writeInt32(EnumPacket.LoginServerID.ToString(), nLoginServerID);
        writer.writeInt32(EnumPacket.MobileType.ToString(), actionParam.Get<int>("MobileType", VGameSetting.Instance.MobileType));
        writer.writeInt32(EnumPacket.PacketVersion.ToString(), 2);
        writer.writeString(EnumPacket.AppVersion.ToString(), VGameSetting.Instance.GetVersion());
        writer.writeString(EnumPacket.Platform.ToString(), actionParam.Get<string>("Platform", VGameSetting.Instance.PlatformType));
        writer.writeString(EnumPacket.CountryCode.ToString(), actionParam.Get<string>("CountryCode", VGameSetting.Instance.CountryCode));
        writer.writeString(EnumPacket.LanguageCode.ToString(), actionParam.Get<string>("LanguageCode", VGameSetting.Instance.LanguageCode));
        writer.writeString(EnumPacket.DeviceOS.ToString(), VGameSetting.Instance.DeviceOS);
        writer.writeString(EnumPacket.DeviceName.ToString(), VGameSetting.Instance.DeviceName);

        //UserList
        writer.writeInt32(EnumPacket.ReqServerList.ToString(), nReqServerList);
        writer.writeInt32(EnumPacket.ReqUserList.ToString(), nReqUserList);

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        /* 결과 데이터 */
        actionResult = new ActionResult();

        // The reply is read as one typed object rather than field by field.
        VResAuthData data = reader.httpReadValue<VResAuthData>();

        // Only these six string fields are unescaped. They are decoded before SetResAuthData, so
        // the account receives the same plain text that is also stored in the ActionResult below.
        data.AuthToken = WWW.UnEscapeURL(data.AuthToken);
        data.BlockMsg = WWW.UnEscapeURL(data.BlockMsg);
        data.serverListJson = WWW.UnEscapeURL(data.serverListJson);
        data.userListJson = WWW.UnEscapeURL(data.userListJson);
        data.MinVersion = WWW.UnEscapeURL(data.MinVersion);
        data.Notice = WWW.UnEscapeURL(data.Notice);

        VNetManager.Instance.GetAccount().SetResAuthData(data);

        /* 결과키로 담기 */
        actionResult[EnumPacket.AccountType.ToString()] = data.AccountType;
        actionResult[EnumPacket.LoginServerID.ToString()] = data.LoginServerID;
        actionResult[EnumPacket.AuthToken.ToString()] = data.AuthToken;
        actionResult[EnumPacket.AuthExpireTick.ToString()] = data.AuthExpireTick;
        actionResult[EnumPacket.GmLevel.ToString()] = data.GmLevel;
        actionResult[EnumPacket.BlockType.ToString()] = data.BlockType;
        actionResult[EnumPacket.BlockMsg.ToString()] = data.BlockMsg;
        actionResult[EnumPacket.serverListJson.ToString()] = data.serverListJson;
        actionResult[EnumPacket.userListJson.ToString()] = data.userListJson;
        actionResult[EnumPacket.ServerTick.ToString()] = data.ServerTick;
        actionResult[EnumPacket.RecommendID.ToString()] = data.RecommendID;
        actionResult[EnumPacket.MinVersion.ToString()] = data.MinVersion;
        actionResult[EnumPacket.Service.ToString()] = data.Service;
        actionResult[EnumPacket.Notice.ToString()] = data.Notice;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
