/*
 * Sends a command with three string params and decodes the answer into the ActionResult: the
 * echoed CmdType, the three strings, and a fourth string that the request does not carry.
 */
using HFramework.Net;

public class Action1309 : GameAction
{
    private ActionResult actionResult;

    public Action1309() : base(1309, VGameData.VRecvUser.ResUpdateFieldInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Keys matter only in the request text; the answer is read by position, so DecodePackage's
        // read order must follow the server's layout.
        writer.writeInt32("CmdType", actionParam.Get<int>("CmdType", 0));
        writer.writeString("StrParam1", actionParam.Get<string>("StrParam1", string.Empty));
        writer.writeString("StrParam2", actionParam.Get<string>("StrParam2", string.Empty));
        writer.writeString("StrParam3", actionParam.Get<string>("StrParam3", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["CmdType"] = reader.getInt();
        actionResult["StrParam1"] = reader.readString();
        actionResult["StrParam2"] = reader.readString();
        actionResult["StrParam3"] = reader.readString();
        actionResult["StrParam4"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
