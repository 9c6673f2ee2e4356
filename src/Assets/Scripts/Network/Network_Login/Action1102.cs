/*
 * Sends a request type for loading the game user and decodes only that request type back from the
 * reply.
 */
using HFramework;
using HFramework.Net;
using VGameData;

/// <summary>
/// 계정정보(유닛정보)  req
/// </summary>
public class Action1102 : GameAction
{
    private ActionResult actionResult = null;

    public Action1102() : base(1102, VRecvUser.ResLoadGameUser)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        /* 파라미터 기입 */
        writer.writeInt32(EnumPacket.ReqType.ToString(), actionParam.Get<int>("ReqType"));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        /* 결과 데이터 */
        actionResult = new ActionResult();

        // The reply is a single int, stored under the literal key "ReqType". No other user data is
        // read here.
        actionResult["ReqType"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
