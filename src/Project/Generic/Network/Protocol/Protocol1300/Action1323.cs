/*
 * Sends one CmdType integer to the server as action 1323 and keeps the reply's CmdType and
 * ResultParam in an ActionResult that GetResponseData returns.
 */
using HFramework.Net;

public class Action1323 : GameAction
{
    private ActionResult actionResult;

    public Action1323() : base(1323, VGameData.VRecvUser.ResUpdatePvpHistory) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("CmdType", actionParam.Get<int>("cmdType", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        // The reads must follow the reply's layout: CmdType first, then ResultParam.
        actionResult["CmdType"] = reader.getInt();
        actionResult["ResultParam"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
