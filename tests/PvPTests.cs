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
        GameRun.Tap("bt_battle");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Opponent), "opponent", 20);
        GameRun.RunFrames(30);
        System.Console.WriteLine("OPP " + GameRun.Find("txt_nick")?.GetComponent<UILabel>().text + " enemies " + CharacterContainer.Instance.GetBattleEnemiesCount() + " ticket " + VPvPManager.Instance.myInfo.Ticket);
        GameRun.RunUntil(() => GameRun.Find("bt_pause") != null, "pause button", 20);
        System.Console.WriteLine("OPPOPEN " + GameRun.IsOpen(eGUISetID.Opponent));
        GameRun.Tap("bt_pause");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Pause), "pause");
        GameRun.Tap("bt_retreat");
        GameRun.Tap(CommonPopupManager.Instance.bt_yes.transform);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_PvPResult), "result");
        System.Console.WriteLine("RESULT " + GameRun.Find("txt_title")?.GetComponent<UILabel>().text + " change " + GameRun.Find("txt_change")?.GetComponent<UILabel>().text);
        GameRun.Tap("bt_next");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PvPStatics), "statics");
        GameRun.RunFrames(30);
        Input.PressAnyKey();
        GameRun.RunUntil(() => Application.loadedLevelName == "Camp", "back in camp", 20);
        for (int i = 0; i < 40; i++) { GameRun.RunFrames(1); System.Console.WriteLine("F" + i + " open " + string.Join(",", UI_Control.Instance.ltOpenUI) + " pvp " + GameRun.IsOpen(eGUISetID.PvP) + " eb " + GameRun.IsOpen(eGUISetID.EventBoard) + " n " + UI_Control.Instance.GetOpenUICount()); }
        System.Console.WriteLine("BACK point " + GameRun.Find("txt_point")?.GetComponent<UILabel>().text + " ticket " + GameRun.Find("txt_ticket")?.GetComponent<UILabel>().text);
        System.Console.WriteLine("POPUP: " + CommonPopupManager.Instance.CurrentPopup?.message);
        System.Console.WriteLine("LEVEL: " + VPlayerManager.Instance.GetMainLevel() + " party " + VPlayerManager.Instance.Deck_PlayerCount());
        System.Console.WriteLine("OPEN: " + GameRun.IsOpen(eGUISetID.PvP) + " point " + GameRun.Find("txt_point")?.GetComponent<UILabel>().text + " ticket " + GameRun.Find("txt_ticket")?.GetComponent<UILabel>().text + " rankers " + VPvPManager.Instance.RankerCount);
    }
}
