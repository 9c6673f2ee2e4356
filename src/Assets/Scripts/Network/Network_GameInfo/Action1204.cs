/*
 * Requests the player's units and decodes a reply made of two count-prefixed sections read back to
 * back: unit records into a List<VDataPlayerUnit>, then unit skin items into a
 * List<VPacketUnitSkinItem>. Both lists, plus the echoed request ids, end up in one ActionResult
 * returned by GetResponseData. The reader is consumed in order, so the skin section can only be
 * read after every unit record has been fully consumed.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 보유 유닛 조회
/// </summary>
public class Action1204 : GameAction
{
    private ActionResult actionResult = null;

    public Action1204() : base(1204, VRecvUser.ResLoadPlayerUnit)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Both ids default to 0 when the caller leaves them out of the ActionParam.
        writer.writeInt64(EnumPacket.ReqPlayerID.ToString(), actionParam.Get<long>("ReqPlayerID", 0));
        writer.writeInt64(EnumPacket.ReqUniqSerial.ToString(), actionParam.Get<long>("ReqUniqSerial", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult[EnumPacket.ReqPlayerID.ToString()] = reader.getLong();
        actionResult[EnumPacket.ReqUniqSerial.ToString()] = reader.getLong();


        int n = reader.getInt();
        List<VDataPlayerUnit> listUnit = new List<VDataPlayerUnit>();
        for (int i = 0; i < n; i++)
        {
            VDataPlayerUnit unit = new VDataPlayerUnit();

            // Each unit sits inside its own record, so the reads between recordBegin and recordEnd
            // must cover the record's fields in wire order.
            reader.recordBegin();
            {
                unit[EnumPacket.UnitSerial.ToString()] = reader.getLong();
                unit[EnumPacket.InvenType.ToString()] = reader.getInt();
                unit[EnumPacket.AssetID.ToString()] = reader.getInt();
                unit[EnumPacket.HumanType.ToString()] = reader.getInt();
                unit[EnumPacket.Level.ToString()] = reader.getInt();
                unit[EnumPacket.Hp.ToString()] = reader.getInt();
                unit[EnumPacket.Mp.ToString()] = reader.getInt();
                unit[EnumPacket.Exp.ToString()] = reader.getInt();
                unit[EnumPacket.Grade.ToString()] = reader.getInt();
                unit[EnumPacket.MaxLevel.ToString()] = reader.getInt();
                unit[EnumPacket.IncreaseSTR.ToString()] = reader.getInt();
                unit[EnumPacket.IncreaseAGI.ToString()] = reader.getInt();
                unit[EnumPacket.IncreaseINT.ToString()] = reader.getInt();
                unit[EnumPacket.IncreasePoint.ToString()] = reader.getInt();
                unit[EnumPacket.SkillPoint.ToString()] = reader.getInt();
                // SkillLevelList is stored as the raw string from the wire and is not parsed here.
                // TempBuffer and OptionList below are handled the same way.
                unit[EnumPacket.SkillLevelList.ToString()] = reader.readString();
                unit[EnumPacket.Thirst.ToString()] = reader.getInt();
                unit[EnumPacket.Cooltime.ToString()] = reader.getInt();
                unit[EnumPacket.CreateDate.ToString()] = reader.getLong();
                unit[EnumPacket.TempType.ToString()] = reader.getInt();
                unit[EnumPacket.TempBuffer.ToString()] = reader.readString();
                unit[EnumPacket.OptionList.ToString()] = reader.readString();

                unit[EnumPacket.CoffinDate.ToString()] = reader.getLong();
            }
            reader.recordEnd();

            listUnit.Add(unit);
        }

        actionResult[EnumPacket.ListPlayerUnit.ToString()] = listUnit;


        // Read only after the unit loop. A zero count yields an empty skin list.
        int cnt_skin = reader.getInt();
        List<VPacketUnitSkinItem> list = new List<VPacketUnitSkinItem>();
        for (int i = 0; i < cnt_skin; i++)
        {
            // Skin items use typed properties instead of the string-keyed indexer used for units.
            VPacketUnitSkinItem order = new VPacketUnitSkinItem();

            reader.recordBegin();
            {
                order.ItemSerial = reader.getLong();
                order.AssetID = reader.getInt();
                order.Count = reader.getInt();
                order.ActiveType = reader.getInt();
            }
            reader.recordEnd();

            list.Add(order);
        }

        // Stored even when empty, so readers can rely on the key existing after a decode.
        actionResult[EnumPacket.ListUnitSkinItem.ToString()] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
