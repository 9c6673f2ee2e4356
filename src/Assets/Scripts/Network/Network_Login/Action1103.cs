/*
 * Sends a server code with three string parameters and decodes the same four values back from the
 * reply into the ActionResult.
 */
using HFramework;
using HFramework.Net;
using VGameData;

/// <summary>
/// 서버로 부터의 알림 ack 가공, 필요에 따라 처리함
/// </summary>
public class Action1103 : GameAction
{
    private ActionResult actionResult = null;

    public Action1103() : base(1103, VRecvUser.ResServerNotify)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        /* 파라미터 기입 */
        writer.writeInt32(EnumPacket.ServerCode.ToString(), actionParam.Get<int>("ServerCode"));
        // Missing string parameters are sent as empty strings, while ServerCode has no default.
        writer.writeString(EnumPacket.Param1.ToString(), actionParam.Get<string>("Param1", string.Empty));
        writer.writeString(EnumPacket.Param2.ToString(), actionParam.Get<string>("Param2", string.Empty));
        writer.writeString(EnumPacket.Param3.ToString(), actionParam.Get<string>("Param3", string.Empty));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        /* 결과 데이터 */
        actionResult = new ActionResult();

        // The read order mirrors the write order in SendParameter: one int followed by three
        // strings, stored under literal keys.
        actionResult["ServerCode"] = reader.getInt();
        actionResult["Param1"] = reader.readString();
        actionResult["Param2"] = reader.readString(); ;
        actionResult["Param3"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
