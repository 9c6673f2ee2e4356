/*
 * Sends a request type and a player id, and reads both back before any opponent data. The
 * opponent's units, equipment and options arrive as strings that the shared VPvPManager converts;
 * defence info and skins stay strings.
 */
using HFramework.Net;

// The PvP opponent (VRecvUser.ResPvpRankUser): pushed by the server with the answer of a PvP start (1309). ReqPlayerID
// 0: the server found no opponent, no user follows; else the user as 1222 reads one.
public class Action1226 : GameAction
{
    private ActionResult actionResult;

    public Action1226() : base(1226, VGameData.VRecvUser.ResPvpRankUser) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeInt64("ReqPlayerID", actionParam.Get<long>("ReqPlayerID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        long playerID = reader.getLong();
        actionResult["ReqPlayerID"] = playerID;
        // The key is set before the early return, so it exists in the result on both paths, with
        // null meaning no opponent.
        actionResult["VPacketPvpRankUser"] = null;
        if (playerID == 0)
        {
            return;
        }

        // No record wraps the user, so these reads must match the server's field order exactly; a
        // field short or extra shifts every later read.
        VGameData.VPacketPvpRankUser info = new VGameData.VPacketPvpRankUser();

        info.uPlayerID = reader.getLong();
        info.Point = reader.getInt();
        info.League = reader.getInt();
        info.Level = reader.getInt();
        info.Nickname = reader.readString();
        // Singleton makes the VPvPManager on first use if it is a plain class.
        info.UnitList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertUnitPacket(reader.readString());
        info.EquipList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertEquipPacket(reader.readString());
        info.OptionList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertOptionPacket(reader.readString());
        info.DefenceInfo = reader.readString();
        info.SkinList = reader.readString();

        actionResult["VPacketPvpRankUser"] = info;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
