/*
 * Sends a key and value under a command type, and reads back those three fields plus a SaveType
 * that only the answer carries, all into the ActionResult.
 */
using HFramework.Net;

public class Action1319 : GameAction
{
    private ActionResult actionResult;

    public Action1319() : base(1319, VGameData.VRecvUser.ResUpdateUserSaveInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("CmdType", actionParam.Get<int>("CmdType", 0));
        writer.writeString("StrKey", actionParam.Get<string>("StrKey", string.Empty));
        writer.writeString("StrValue", actionParam.Get<string>("StrValue", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        // A new ActionResult per answer, so GetResponseData returns null before the first decode
        // and the latest answer after it.
        actionResult = new ActionResult();

        actionResult["CmdType"] = reader.getInt();
        actionResult["StrKey"] = reader.readString();
        actionResult["StrValue"] = reader.readString();
        actionResult["SaveType"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
