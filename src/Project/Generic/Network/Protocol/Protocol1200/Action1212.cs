/*
 * Asks for scout data with message 1212, sending only ReqType (0 by default). It decodes a flat
 * reply of the echoed type, an ID and three strings straight into the ActionResult, with no list
 * or nested object.
 */
using HFramework.Net;

public class Action1212 : GameAction
{
    private ActionResult actionResult;

    public Action1212() : base(1212, VGameData.VRecvUser.ResLoadScoutInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        // Values are read in reply order, and each string is stored as received without parsing.
        actionResult["ReqType"] = reader.getInt();
        actionResult["uID"] = reader.getLong();
        actionResult["SlotData1"] = reader.readString();
        actionResult["SlotData2"] = reader.readString();
        actionResult["ScoutList"] = reader.readString();
    }
    
    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
