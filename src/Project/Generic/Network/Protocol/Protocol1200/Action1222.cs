/*
 * Requests one ranked player's details with message 1222 by player ID. The reply starts with a
 * rank number instead of echoing the ID. A single VPacketPvpRankUser follows, whose unit,
 * equipment and option strings are each converted through the VPvPManager singleton. The result is
 * stored under "PvpRankUserData".
 */
using HFramework.Net;

public class Action1222 : GameAction
{
    private ActionResult actionResult;

    public Action1222() : base(1222, VGameData.VRecvUser.ResPvpRankUserInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }
        
        writer.writeInt64("ReqPlayerID", actionParam.Get<long>("ReqPlayerID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        // RankNum is the first value on the wire here, so decoding does not begin with the
        // requested player ID.
        actionResult["RankNum"] = reader.getInt();

        VGameData.VPacketPvpRankUser info = new VGameData.VPacketPvpRankUser();

        info.uPlayerID = reader.getLong();
        info.Point = reader.getInt();
        info.League = reader.getInt();
        info.Level = reader.getInt();
        info.Nickname = reader.readString();
        
        // The three converted strings are read in unit, equipment, option order. Each raw string
        // is read in place so DefenceInfo and SkinList stay aligned.
        string unitListString = reader.readString();
        info.UnitList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertUnitPacket(unitListString);
        
        string equipListString = reader.readString();
        info.EquipList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertEquipPacket(equipListString);
        
        string optionListString = reader.readString();
        info.OptionList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertOptionPacket(optionListString);
        
        info.DefenceInfo = reader.readString();
        info.SkinList = reader.readString();

        actionResult["PvpRankUserData"] = info;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
