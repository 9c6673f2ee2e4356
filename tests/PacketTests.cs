/*
 * Checks that packet and data classes map the server's string columns to typed fields and back. It
 * covers three cases: a PvP unit's value list read by position, a deck's id list written as a JSON
 * array and read back by column name, and a date column kept as Unix seconds but read back as
 * local time.
 */
using System;
using VGameData;
using Xunit;

// The packets decode the server's columns into their fields.
public class PacketTests
{
    [Fact]
    public void PvpUnitDataReadsItsValueListAndABadNumberBecomesZero()
    {
        var list = new VPacketStringList();
        // By position, index 0 is the serial, 1 the asset, 3 the level, 4 the grade and 9 the
        // skill list.
        list.values.AddRange(new[] { "77", "1201", "2", "15", "abc", "3", "4", "5", "9", "101,102", "1,2" });
        var unit = new VPacketPvpUnitData();
        unit.SetValueList(list);

        Assert.Equal(77L, unit.UnitSerial);
        Assert.Equal(1201, unit.AssetID);
        Assert.Equal(15, unit.Level);
        Assert.Equal(0, unit.Grade);          // "abc" is no number
        Assert.Equal("101,102", unit.SkillIdList);
        Assert.Equal(list.values[1], unit.GetValueList().values[1]);
    }

    [Fact]
    public void DeckDataMakesItsPacketWithTheIdListAsJsonAndReadsItBack()
    {
        var deck = new VDataPlayerDeck(1, 2, 3, 1);
        // This id is above int's range, so it checks that ids stay longs through the JSON text.
        deck.m_idList[0] = 4000000000000123L;
        VPacketPlayerDeck packet = deck.GetCreatePacket<VPacketPlayerDeck>();

        Assert.Equal(2, packet.m_deckIndex);
        Assert.Equal("[4000000000000123,0,0]", packet.m_idList);

        var back = new VDataPlayerDeck();
        // The indexer copies by column name: the packet returns its JSON text and the deck parses
        // it back into the id array.
        back["IDList"] = packet["IDList"];
        Assert.Equal(deck.m_idList, back.m_idList);
    }

    [Fact]
    public void DateColumnsTravelAsUnixSecondsAndComeBackAsLocalTime()
    {
        var when = new DateTime(2016, 12, 16, 10, 30, 0, DateTimeKind.Local);
        var item = new VPacketItemNormal();
        item["CreateDate"] = "2016-12-16 10:30:00";

        // The expected tick is derived from the same local time, so the check holds in any time
        // zone.
        Assert.Equal(new DateTimeOffset(when).ToUnixTimeSeconds(), item.m_createTick);
        Assert.Equal(when, (DateTime)item["CreateDate"]);

        var unit = new VDataPlayerUnit();
        unit["CreateDate"] = item.m_createTick;
        Assert.Equal(when, unit.m_createDate);
    }
}
