/*
 * Fetches achievement progress with message 1213, sending a request type and an asset ID, both 0
 * by default. The reply echoes the two values, then gives a count and that many records. Each
 * record becomes a VPacketAchieveInfo filled by key, and they are collected under "ListAchieve".
 * DecodePackage replaces the stored result on each call, and GetResponseData returns whatever it
 * last built.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1213 : GameAction
{
    private ActionResult actionResult;

    public Action1213() : base(1213, VGameData.VRecvUser.ResLoadAchieveInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeInt32("ReqAssetID", actionParam.Get<int>("ReqAssetID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        actionResult["ReqAssetID"] = reader.getInt();

        // A count of 0 skips the loop and leaves an empty list under "ListAchieve".
        int listCount = reader.getInt();

        List<VGameData.VPacketAchieveInfo> list = new List<VGameData.VPacketAchieveInfo>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketAchieveInfo info = new VGameData.VPacketAchieveInfo();

            // Each record holds ten values that mix ints and strings: rType and rID are strings
            // while rValue is an int. Misordering any read against the reply's layout corrupts
            // this record and every record after it.
            reader.recordBegin();

            info["AssetID"] = reader.getInt();
            info["ModeType"] = reader.getInt();
            info["Level"] = reader.getInt();
            info["MaxLevel"] = reader.getInt();
            info["Achieve"] = reader.getInt();
            info["Require"] = reader.getInt();
            info["RewardType"] = reader.getInt();
            info["rType"] = reader.readString();
            info["rID"] = reader.readString();
            info["rValue"] = reader.getInt();

            reader.recordEnd();

            list.Add(info);
        }

        actionResult["ListAchieve"] = list;
    }
    

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
