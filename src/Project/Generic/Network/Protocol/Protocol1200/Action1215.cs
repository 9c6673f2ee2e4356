/*
 * Requests the user's event progress with message 1215, sending ReqType (0 by default). The reply
 * echoes the type, then gives a count and that many records. These are decoded into
 * VPacketUserEventInfo objects filled by key and stored as a list under "ListEventInfo".
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1215 : GameAction
{
    private ActionResult actionResult;

    public Action1215() : base(1215, VGameData.VRecvUser.ResEventUserInfo) {}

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

        actionResult["ReqType"] = reader.getInt();

        int listCount = reader.getInt();

        List<VGameData.VPacketUserEventInfo> list = new List<VGameData.VPacketUserEventInfo>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketUserEventInfo info = new VGameData.VPacketUserEventInfo();

            // Each record holds seven values in reply order. uID and UpdateTick are read as 64-bit
            // values and the rest as ints or strings, so each read's width must match the wire
            // layout.
            reader.recordBegin();

            info["uID"] = reader.getLong();
            info["EvtType"] = reader.getInt();
            info["StrID"] = reader.readString();
            info["Value"] = reader.getInt();
            info["Param"] = reader.readString();
            info["UpdateTick"] = reader.getLong();
            info["RewardType"] = reader.getInt();
            
            reader.recordEnd();

            list.Add(info);
        }

        actionResult["ListEventInfo"] = list;
    }
    
    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
