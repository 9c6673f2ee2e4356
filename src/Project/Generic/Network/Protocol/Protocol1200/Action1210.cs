/*
 * Loads mail with message 1210. The request carries a type and the last mail ID, and the reply
 * echoes both. It then gives a count followed by that many mail records, which are decoded into a
 * List of VPacketMailInfo under "ListMailInfo". GetResponseData returns the result built by the
 * latest DecodePackage call, or null before any.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1210 : GameAction
{
    private ActionResult actionResult;

    public Action1210() : base(1210, VGameData.VRecvUser.ResLoadMailInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        // With no parameters, both ReqType and ReqLastMailID are sent as 0.
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeInt64("ReqLastMailID", actionParam.Get<long>("ReqLastMailID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        actionResult["ReqLastMailID"] = reader.getLong();

        // The count drives the loop, and a count of 0 still stores an empty list.
        int listCount = reader.getInt();

        List<VGameData.VPacketMailInfo> list = new List<VGameData.VPacketMailInfo>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketMailInfo info = new VGameData.VPacketMailInfo();

            // Each record's reads sit between recordBegin and recordEnd. The thirteen reads must
            // keep the reply's order, because strings and numbers are taken by position, not by
            // name.
            reader.recordBegin();

            info.uID = reader.getLong();
            info.SendType = reader.getInt();
            info.Sender = reader.readString();
            info.MailType = reader.getInt();
            info.MsgType = reader.getInt();
            info.Body = reader.readString();
            info.Param = reader.readString();
            info.ReceiveTick = reader.getLong();
            info.KeepTime = reader.getInt();
            info.ItemType = reader.readString();
            info.ItemCode = reader.readString();
            info.ItemCount = reader.getInt();
            info.ItemInfo = reader.readString();

            reader.recordEnd();

            list.Add(info);
        }

        actionResult["ListMailInfo"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
