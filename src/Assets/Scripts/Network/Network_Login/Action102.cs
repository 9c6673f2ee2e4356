/*
 * Requests the server list, taking each field from the ActionParam or, when absent, from account
 * and device settings. The reply is decoded into a VResServerList. Only the server list JSON is
 * URL-unescaped before it and the echoed request type are stored in the ActionResult. The callback
 * comes from VNetManager.Instance at construction, so that singleton must already exist.
 */
using HFramework;
using HFramework.Net;
using UnityEngine;
using VGameData;

/// <summary>
/// 서버 리스트 담당 api
/// </summary>
public class Action102 : GameAction
{
    private ActionResult actionResult = null;

    public Action102() : base(102, VNetManager.Instance.m_Account.ResAccountServerList)
    {
    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        /* ActionParam로부터 파라미터 구하기 */
        int reqType = actionParam.Get<int>(EnumPacket.ReqType.ToString(), 0);
        // The fallback values are evaluated even when the caller supplies these keys, because C#
        // evaluates arguments before the call.
        int nAccountType = actionParam.Get<int>(EnumPacket.AccountType.ToString(), VAccountManager.Instance.GetAccountType());
        string strDeviceID = actionParam.Get<string>(EnumPacket.DeviceID.ToString(), VGameSetting.Instance.GetDeviceID());

        /* 파라미터 기입 */
        writer.writeString(EnumPacket.handler.ToString(), "VHServerList");

        // ReqType defaults to 0, and its value is returned in the reply object as ReqType.
        writer.writeInt32(EnumPacket.ReqType.ToString(), reqType);
        writer.writeInt32(EnumPacket.AccountType.ToString(), nAccountType);
        writer.writeInt32(EnumPacket.MobileType.ToString(), actionParam.Get<int>("MobileType", VGameSetting.Instance.MobileType));
        writer.writeString(EnumPacket.DeviceID.ToString(), strDeviceID);
        writer.writeString(EnumPacket.AppVersion.ToString(), VGameSetting.Instance.GetVersion());
        writer.writeString(EnumPacket.Platform.ToString(), actionParam.Get<string>("Platform", VGameSetting.Instance.PlatformType));
        writer.writeString(EnumPacket.CountryCode.ToString(), actionParam.Get<string>("CountryCode", VGameSetting.Instance.CountryCode));
        writer.writeString(EnumPacket.LanguageCode.ToString(), actionParam.Get<string>("LanguageCode", VGameSetting.Instance.LanguageCode));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        /* 결과 데이터 */
        actionResult = new ActionResult();

        // The whole reply is deserialized into one typed object.
        VResServerList data = reader.httpReadValue<VResServerList>();

        // Unescaped before storing, so consumers of serverListJson receive decoded text.
        data.serverListJson = WWW.UnEscapeURL(data.serverListJson);

        /* 결과키로 담기 */
        actionResult[EnumPacket.ReqType.ToString()] = data.ReqType;
        actionResult[EnumPacket.serverListJson.ToString()] = data.serverListJson;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
