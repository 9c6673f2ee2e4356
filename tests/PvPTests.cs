using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

public class PvPTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    [Fact]
    public void Explore()
    {
        run.ToLobbyWithUser();
        run.Start.Server.SetPlayedForTest("Hero", 10);
        UserRun.StartAgain(run);
        GameRun.RunFrames(5);
        foreach (var d in VPlayerManager.Instance.m_partyDeck.m_DeckList) System.Console.WriteLine("DECK " + d.m_Data.m_deckType + "/" + d.m_Data.m_deckIndex + " act " + d.m_Data.m_activeType + " " + string.Join(",", d.m_Data.m_idList) + " players " + d.GetExistSlotCount());
        System.Console.WriteLine("PARTY " + VPlayerManager.Instance.Deck_PlayerCount() + " sel " + VPlayerManager.Instance.GetSelectDeck() + " units " + VPlayerManager.Instance.m_UnitList.Count);
        GameRun.Tap("bt_right");
        GameRun.RunUntil(() => GameRun.Find("bt_PvP") != null, "pvp area");
        GameRun.Tap("bt_PvP");
        GameRun.RunFrames(10);
        GameRun.RunUntil(() => VPvPManager.Instance.RankerCount > 0, "rankers");
        System.Console.WriteLine("RANK0 " + GameRun.Find("txt_nick")?.GetComponent<UILabel>().text+ " " + GameRun.Find("txt_rank")?.GetComponent<UILabel>().text);
        System.Console.WriteLine("POPUP: " + CommonPopupManager.Instance.CurrentPopup?.message);
        System.Console.WriteLine("LEVEL: " + VPlayerManager.Instance.GetMainLevel() + " party " + VPlayerManager.Instance.Deck_PlayerCount());
        System.Console.WriteLine("OPEN: " + GameRun.IsOpen(eGUISetID.PvP) + " point " + GameRun.Find("txt_point")?.GetComponent<UILabel>().text + " ticket " + GameRun.Find("txt_ticket")?.GetComponent<UILabel>().text + " rankers " + VPvPManager.Instance.RankerCount);
    }
}
