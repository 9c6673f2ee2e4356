/*
 * Requests the server's event list. SendParameter writes ReqType; DecodePackage reads the echoed
 * ReqType, a count and that many records into a list of VPacketEventPercentage, which
 * GetResponseData hands out.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1224 : GameAction
{
    private ActionResult actionResult;

    public Action1224() : base(1224, VGameData.VRecvUser.ResServerEventInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        // A null param becomes an empty set, so the Get call below never runs on null.
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();

        // A count of 0 or less leaves the loop unrun and stores an empty list.
        int listCount = reader.getInt();

        List<VGameData.VPacketEventPercentage> list = new List<VGameData.VPacketEventPercentage>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketEventPercentage info = new VGameData.VPacketEventPercentage();

            // Each event is a sized record: reads past its byte count throw, and recordEnd skips
            // any fields beyond the eleven read here.
            reader.recordBegin();

            info.id = reader.getInt();
            info._event_strID = reader.readString();
            info._start_date = reader.readString();
            info._end_date = reader.readString();
            info._server_ID = reader.getInt();
            info._event_type = reader.readString();
            info._param_1 = reader.readString();
            info._param_2 = reader.readString();
            info._param_3 = reader.readString();
            info._param_4 = reader.readString();
            info._param_5 = reader.readString();

            reader.recordEnd();

            list.Add(info);
        }

        actionResult["ServerEventList"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
