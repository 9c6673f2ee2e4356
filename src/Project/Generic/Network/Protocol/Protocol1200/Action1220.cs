/*
 * Requests purchase records with message 1220 by asset ID (0 by default). It decodes the echoed ID
 * plus a counted list of VPacketPayItemInfo, stored under "ListPayItemInfo". GetResponseData
 * returns the result from the last decode, or null before one.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1220 : GameAction
{
    private ActionResult actionResult;

    public Action1220() : base(1220, VGameData.VRecvUser.ResPayItemInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqAssetID", actionParam.Get<int>("ReqAssetID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqAssetID"] = reader.getInt();

        int listCount = reader.getInt();

        List<VGameData.VPacketPayItemInfo> list = new List<VGameData.VPacketPayItemInfo>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketPayItemInfo Info = new VGameData.VPacketPayItemInfo();

            reader.recordBegin();

            // Each record holds three ints, then two 64-bit dates, then a parameter string, read
            // in this order between recordBegin and recordEnd.
            Info.AssetID = reader.getInt();
            Info.BuyCount = reader.getInt();
            Info.RewardCount = reader.getInt();
            Info.LastBuyDate = reader.getLong();
            Info.RewardDate = reader.getLong();
            Info.ParamData = reader.readString();
            
            reader.recordEnd();
            
            list.Add(Info);
        }

        actionResult["ListPayItemInfo"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
