/*
 * Sends a request type and a JSON text as action 1400 and stores the reply's request type and JSON
 * text for GetResponseData.
 */
using HFramework.Net;

public class Action1400 : GameAction
{
    private ActionResult actionResult;

    public Action1400() : base(1400, VGameData.VRecvUser.RecvRequestReward) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        // A null parameter set becomes an empty one, so the fields go out as 0 and an empty
        // string.
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeString("RewardJson", actionParam.Get<string>("RewardJson", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        actionResult["RewardJson"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
