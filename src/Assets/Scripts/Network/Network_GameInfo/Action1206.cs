/*
 * Requests unit element data for a character, asset and request type. The reply holds the three
 * echoed request values and then two count-prefixed lists. The first list fills
 * VPacketUnitIntimacy objects through typed fields, and the second fills VDataUnitElement entries
 * through the string-keyed indexer. Both lists are stored in the same ActionResult returned by
 * GetResponseData.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 유닛 속성 성향 조회
/// </summary>
public class Action1206 : GameAction
{
    private ActionResult actionResult = null;

    public Action1206() : base(1206, VRecvUser.ResLoadUnitElement)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // All three values are written as 32-bit ints, each defaulting to 0 when absent.
        writer.writeInt32(EnumPacket.ReqCharAID.ToString(), actionParam.Get<int>("ReqCharAID", 0));
        writer.writeInt32(EnumPacket.ReqAssetID.ToString(), actionParam.Get<int>("ReqAssetID", 0));
        writer.writeInt32(EnumPacket.ReqType.ToString(), actionParam.Get<int>("ReqType", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult[EnumPacket.ReqCharAID.ToString()] = reader.getInt();
        actionResult[EnumPacket.ReqAssetID.ToString()] = reader.getInt();
        actionResult[EnumPacket.ReqType.ToString()] = reader.getInt();


        int n = reader.getInt();
        List<VPacketUnitIntimacy> list_IntimacyInfo = new List<VPacketUnitIntimacy>();
        for (int i = 0; i < n; i++)
        {
            VPacketUnitIntimacy info = new VPacketUnitIntimacy();

            // Eight ints are read per intimacy record, in this exact order, between recordBegin
            // and recordEnd.
            reader.recordBegin();
            {
                info.CharAID = reader.getInt();
                info.Intimacy = reader.getInt();
                info.Rank = reader.getInt();

                info.PrevPoint = reader.getInt();
                info.PrevRank = reader.getInt();

                info.MedalCnt = reader.getInt();
                info.HonorPoint = reader.getInt();
                info.Grade = reader.getInt();

            }
            reader.recordEnd();

            list_IntimacyInfo.Add(info);
        }

        // Keyed by ListUnitIntimacy, while the element list goes under a separate key.
        actionResult[EnumPacket.ListUnitIntimacy.ToString()] = list_IntimacyInfo;


        // The element section starts right after the last intimacy record. Any change to the
        // intimacy record layout therefore also shifts where this count is read.
        int cnt = reader.getInt();
        List<VDataUnitElement> list_Element = new List<VDataUnitElement>();
        for (int i = 0; i < cnt; i++)
        {
            VDataUnitElement element = new VDataUnitElement();

            reader.recordBegin();
            {
                element[EnumPacket.CharAID.ToString()] = reader.getInt();
                element[EnumPacket.AssetID.ToString()] = reader.getInt();
                element[EnumPacket.Level.ToString()] = reader.getInt();
            }
            reader.recordEnd();

            list_Element.Add(element);
        }

        actionResult[EnumPacket.ListUnitElement.ToString()] = list_Element;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
