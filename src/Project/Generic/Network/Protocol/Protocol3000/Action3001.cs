/*
 * Sends a Guid, a product id and purchase data as action 3001 and stores the reply's product id
 * and Guid for GetResponseData.
 */
using HFramework.Net;

public class Action3001 : GameAction
{
    private ActionResult actionResult;

    public Action3001() : base(3001, VGameData.VRecvUser.ResInAppBuy) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // The Guid goes out as 64 bits, the same width Action3000 reads its reply Guid with; a
        // missing Guid is sent as 0 and missing strings as empty.
        writer.writeInt64("Guid", actionParam.Get<long>("Guid", 0));
        writer.writeString("ProductId", actionParam.Get<string>("ProductId", string.Empty));
        writer.writeString("PurchaseData", actionParam.Get<string>("PurchaseData", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ProductID"] = reader.readString();
        actionResult["Guid"] = reader.getLong();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
