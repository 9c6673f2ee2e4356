/*
 * Requests equipment items for a player, inventory type and item serial. The reply is decoded into
 * the echoed request values plus a count-prefixed List<VDataEquipInfo>. Each equipment record
 * carries identity, ownership, stat and skill fields, copied into the entry by EnumPacket name.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 장비 아이템 조회
/// </summary>
public class Action1207 : GameAction
{
    private ActionResult actionResult = null;

    public Action1207() : base(1207, VRecvUser.ResLoadItemEquip)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // The request types are mixed: the player id and item serial are 64-bit, and the inventory
        // type is 32-bit. DecodePackage reads the echo back with the same widths in the same
        // order.
        writer.writeInt64(EnumPacket.ReqPlayerID.ToString(), actionParam.Get<long>("ReqPlayerID", 0));
        writer.writeInt32(EnumPacket.ReqInvenType.ToString(), actionParam.Get<int>("ReqInvenType", 0));
        writer.writeInt64(EnumPacket.ReqItemSerial.ToString(), actionParam.Get<long>("ReqItemSerial", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult[EnumPacket.ReqPlayerID.ToString()] = reader.getLong();
        actionResult[EnumPacket.ReqInvenType.ToString()] = reader.getInt();
        actionResult[EnumPacket.ReqItemSerial.ToString()] = reader.getLong();


        // A count of zero or less yields an empty list.
        int n = reader.getInt();
        List<VDataEquipInfo> listEquip = new List<VDataEquipInfo>();
        for (int i = 0; i < n; i++)
        {
            VDataEquipInfo equipInfo = new VDataEquipInfo();

            reader.recordBegin();
            {
                // Fourteen values are read per record. getLong is used only for the serial,
                // creation date and owner id, so swapping any getInt for getLong would misalign
                // every later field.
                equipInfo[EnumPacket.ItemSerial.ToString()] = reader.getLong();
                equipInfo[EnumPacket.InvenType.ToString()] = reader.getInt();
                equipInfo[EnumPacket.AssetID.ToString()] = reader.getInt();
                equipInfo[EnumPacket.Count.ToString()] = reader.getInt();
                equipInfo[EnumPacket.CreateDate.ToString()] = reader.getLong();
                equipInfo[EnumPacket.OwnerID.ToString()] = reader.getLong();
                equipInfo[EnumPacket.ATK.ToString()] = reader.getInt();
                equipInfo[EnumPacket.DEF.ToString()] = reader.getInt();
                equipInfo[EnumPacket.STR.ToString()] = reader.getInt();
                equipInfo[EnumPacket.AGI.ToString()] = reader.getInt();
                equipInfo[EnumPacket.INT.ToString()] = reader.getInt();
                equipInfo[EnumPacket.Skill_ID1.ToString()] = reader.getInt();
                equipInfo[EnumPacket.Skill_ID2.ToString()] = reader.getInt();
                equipInfo[EnumPacket.Skill_ID3.ToString()] = reader.getInt();
            }
            reader.recordEnd();

            listEquip.Add(equipInfo);
        }

        // Stored under ListEquipItem even when the list is empty.
        actionResult[EnumPacket.ListEquipItem.ToString()] = listEquip;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
