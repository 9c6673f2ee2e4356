/*
 * Sends a product id, a request type and a platform as action 3000 and stores the reply's product
 * id, request type and a long Guid for GetResponseData.
 */
using HFramework.Net;

public class Action3000 : GameAction
{
    private ActionResult actionResult;

    public Action3000() : base(3000, VGameData.VRecvUser.ResInAppBuyStart) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeString("ProductId", actionParam.Get<string>("ProductId", string.Empty));
        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeString("PlatformType", actionParam.Get<string>("PlatformType", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        // The result key is spelled ProductID, unlike the sent ProductId, so readers of the result
        // must use this spelling.
        actionResult["ProductID"] = reader.readString();
        actionResult["ReqType"] = reader.getInt();
        actionResult["Guid"] = reader.getLong();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
