/*
 * Requests a party-skill list for the player and id given in the ActionParam, then decodes the
 * reply. The reply holds the two request ids echoed back, followed by a count-prefixed list of
 * skill records. The list is stored as a List<VPacketPartySkill> under the ListPartySkill key.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 파티스킬 조회
/// </summary>
public class Action1203 : GameAction
{
    private ActionResult actionResult = null;

    public Action1203() : base(1203, VRecvUser.ResLoadPartySkill)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // EnumPacket.ReqPlayerID.ToString() yields the member name, so the literal lookup key and
        // the written key are the same string. Absent values go out as 0.
        writer.writeInt64(EnumPacket.ReqPlayerID.ToString(), actionParam.Get<long>("ReqPlayerID", 0));
        writer.writeInt64(EnumPacket.ReqUniqID.ToString(), actionParam.Get<long>("ReqUniqID", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult[EnumPacket.ReqPlayerID.ToString()] = reader.getLong();
        actionResult[EnumPacket.ReqUniqID.ToString()] = reader.getLong();

        // 스킬 리스트 만들기
        List<VPacketPartySkill> lstSkill = new List<VPacketPartySkill>();

        // A count of zero or less leaves the list empty, but it is still stored.
        int cnt = reader.getInt();
        for (int i = 0; i < cnt; i++)
        {
            VPacketPartySkill newSKill = new VPacketPartySkill();

            reader.recordBegin();
            {
                newSKill[EnumPacket.uID.ToString()] = reader.getLong();
                newSKill[EnumPacket.AssetID.ToString()] = reader.getInt();
                newSKill[EnumPacket.Level.ToString()] = reader.getInt();
            }
            reader.recordEnd();

            lstSkill.Add(newSKill);
        }

        actionResult[EnumPacket.ListPartySkill.ToString()] = lstSkill;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
