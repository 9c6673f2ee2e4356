/*
 * Requests normal items for a player, inventory type and item serial. The reply has two
 * count-prefixed sections: normal items go into a List<VDataItemInfo> and material items into a
 * List<VDataMaterialInfo>. Both lists and the echoed request values are returned together in one
 * ActionResult.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 소비/기타/재료 아이템 조회
/// </summary>
public class Action1208 : GameAction
{
    private ActionResult actionResult = null;

    public Action1208() : base(1208, VRecvUser.ResLoadItemNormal)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // The three request values default to 0 when absent and are echoed back first in the
        // reply.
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


        // Each normal item record holds five values: serial, inventory type, asset id, count and
        // creation date.
        int n = reader.getInt();
        List<VDataItemInfo> listNormal = new List<VDataItemInfo>();
        for (int i = 0; i < n; i++)
        {
            VDataItemInfo normalInfo = new VDataItemInfo();

            reader.recordBegin();
            {
                normalInfo[EnumPacket.ItemSerial.ToString()] = reader.getLong();
                normalInfo[EnumPacket.InvenType.ToString()] = reader.getInt();
                normalInfo[EnumPacket.AssetID.ToString()] = reader.getInt();
                normalInfo[EnumPacket.Count.ToString()] = reader.getInt();
                normalInfo[EnumPacket.CreateDate.ToString()] = reader.getLong();
            }
            reader.recordEnd();

            listNormal.Add(normalInfo);
        }

        actionResult[EnumPacket.ListNormalItem.ToString()] = listNormal;


        // The material section begins right after the last normal record, so both loops must
        // consume their records completely.
        int n2 = reader.getInt();
        List<VDataMaterialInfo> listMaterial = new List<VDataMaterialInfo>();
        for (int i = 0; i < n2; i++)
        {
            VDataMaterialInfo materialInfo = new VDataMaterialInfo();

            reader.recordBegin();
            {
                materialInfo[EnumPacket.ItemSerial.ToString()] = reader.getLong();
                // Material records carry no inventory type on the wire, so the type is filled in
                // locally and the next read is the asset id. Each record therefore holds four wire
                // values instead of five.
                materialInfo[EnumPacket.InvenType.ToString()] = 3; //Material
                materialInfo[EnumPacket.AssetID.ToString()] = reader.getInt();
                materialInfo[EnumPacket.Count.ToString()] = reader.getInt();
                materialInfo[EnumPacket.CreateDate.ToString()] = reader.getLong();
            }
            reader.recordEnd();

            listMaterial.Add(materialInfo);
        }

        // Stored under a separate key from the normal items, even when empty.
        actionResult[EnumPacket.ListMaterialItem.ToString()] = listMaterial;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
