/*
 * Requests the player's decks filtered by the deck type and index in the ActionParam. The reply is
 * decoded into the echoed type and index plus a count-prefixed List<VDataPlayerDeck>. Each deck
 * record carries its type, its index and an ID list string that is stored unparsed.
 */
using HFramework.Net;
using System.Collections.Generic;
using VGameData;

/// <summary>
/// 덱 조회
/// </summary>
public class Action1205 : GameAction
{
    private ActionResult actionResult = null;

    public Action1205() : base(1205, VRecvUser.ResLoadPlayerDeck)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Both filters go out as 32-bit ints and default to 0 when absent from the ActionParam.
        writer.writeInt32(EnumPacket.ReqDeckType.ToString(), actionParam.Get<int>("ReqDeckType", 0));
        writer.writeInt32(EnumPacket.ReqDeckIndex.ToString(), actionParam.Get<int>("ReqDeckIndex", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult[EnumPacket.ReqDeckType.ToString()] = reader.getInt();
        actionResult[EnumPacket.ReqDeckIndex.ToString()] = reader.getInt();


        // A zero or negative count leaves the deck list empty, but it is still stored under
        // ListPlayerDeck.
        int n = reader.getInt();
        List<VDataPlayerDeck> listDeck = new List<VDataPlayerDeck>();
        for (int i = 0; i < n; i++)
        {
            VDataPlayerDeck deck = new VDataPlayerDeck();

            reader.recordBegin();
            {
                deck[EnumPacket.DeckType.ToString()] = reader.getInt();
                deck[EnumPacket.DeckIndex.ToString()] = reader.getInt();
                deck[EnumPacket.IDList.ToString()] = reader.readString();
            }
            reader.recordEnd();

            listDeck.Add(deck);
        }

        actionResult[EnumPacket.ListPlayerDeck.ToString()] = listDeck;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
