using System.Linq;
using HFramework;
using Stubs.Server;
using UnityEngine;
using VGameData;
using Xunit;

// PvP from the lobby: the arena (the user's PvP state, the ranking), a match against another user the server holds (a
// ticket used, the opponent's defence on the PvP map fought to its end, the result through the server) or the game's
// made-up one, the tickets bought when none are left, the defence history and its rewards, the coin shop, the defence
// setup, the league's rewards and their guide. Each user a guest of its own device in the same run.
public class PvPTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    /// <summary>
    /// Reads the text of the named object's label; the object must be shown.
    /// </summary>
    static string Text(string name) => GameRun.Find(name).GetComponent<UILabel>().text;

    [Fact]
    public void TheArenaShowsTheUsersPvPStateAndTheRankingOfAllUsers()
    {
        run.ToLobbyWithUser("Rookie");
        PvPRun.TapPvPArea();
        // Rookie has no PvP past, so the join level check stops it before the arena opens.
        Assert.Equal("레벨 10부터 할 수 있습니다.", CommonPopupManager.Instance.CurrentPopup.message);   // below PVP_JOIN_LV
        Assert.False(GameRun.IsOpen(eGUISetID.PvP));

        // A second device makes a second user, whose past is written before its restart so the
        // arena reads it.
        run.OnDevice("2").ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1950, 7, 10));
        PvPRun.ToArena();

        Assert.Equal("1950", Text("txt_point"));
        Assert.Equal("1", Text("txt_rank"));
        Assert.Equal("challengeLeague_7", Text("txt_league"));
        Assert.Equal("10 / 10", Text("txt_ticket"));
        // The ranking can arrive after the arena opens, so both users are waited for.
        GameRun.RunUntil(() => VPvPManager.Instance.RankerCount == 2, "both users ranked");
        Assert.Equal(new[] { "Hero", "Rookie" }, new[] { VPvPManager.Instance.GetRankerInfo(0).Nickname, VPvPManager.Instance.GetRankerInfo(1).Nickname });

        // with 21 users ranked the arena loads a first page of 20 (VPvPManager's page); the ranking dragged past its end
        // loads the second, which follows the first: every user in the server's order (by point, then the older first)
        string[] rivals = Enumerable.Range(1, 19).Select(i => "Rival" + i).ToArray();
        // Nineteen more users make 21 ranked: one past the first page of 20.
        foreach (string rival in rivals) new OtherDevice(run.Start.Server.Address, rival).Dispose();   // other players' phones
        // Restarted so the arena loads the ranking with all 21 users in it.
        run.StartAgain();
        PvPRun.ToArena();
        Assert.Equal(20, VPvPManager.Instance.RankerCount);
        Transform scroll = GameRun.Find("set_ranking").Find("bg/scroll");   // at once: a ranking 10 s old is loaded anew (IsDirty)
        // A press, then a drag past the list's end, asks for the next page.
        scroll.SendMessage("OnPress", true);
        scroll.SendMessage("OnDrag", new Vector2(0, -100));
        GameRun.RunUntil(() => VPvPManager.Instance.RankerCount == 21, "the ranking's second page");
        // The rivals, made one after another at the same point, follow in the order they were
        // made.
        Assert.Equal(new[] { "Hero", "Rookie" }.Concat(rivals), Enumerable.Range(0, 21).Select(i => VPvPManager.Instance.GetRankerInfo(i).Nickname));
    }

    [Fact]
    public void AMatchUsesATicketIsFoughtAgainstTheOpponentsDefenceAndItsResultChangesThePoint()
    {
        run.ToLobbyWithUser("Defender");
        // At 2195 Hero is 5 short of 2200, so one win of 10 gives 2205 and the next league.
        run.OnDevice("2").ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 2195, 7, 10));
        PvPRun.ToArena();

        PvPRun.StartMatch();
        Assert.Equal("Defender", Text("txt_nick"));
        Assert.Equal("pvp1", VPlayerManager.Instance.m_MapResName);   // the defence's map (none set up: the first)
        Assert.Equal(1, CharacterContainer.Instance.GetBattleEnemiesCount());   // its PvP deck: the main character
        // One of the 10 tickets is taken when the match starts, before any result.
        Assert.Equal(9, VPvPManager.Instance.myInfo.Ticket);

        PvPRun.AutoBattle();   // the level 10 attacker against a level 1 defender: won
        Assert.Equal(0, CharacterContainer.Instance.GetBattleEnemiesCount());
        Assert.Equal(1, CharacterContainer.Instance.GetAlliesCount());
        Assert.Equal("victory", Text("txt_title"));
        GameRun.Tap("bt_next");
        GameRun.RunUntil(() => GameRun.Find("txt_close") != null, "the statistics");
        Assert.Equal("Hero", Text("txt_nickA"));
        Assert.Equal("Defender", Text("txt_nickB"));
        PvPRun.BackToArena();
        Assert.Equal("2205", Text("txt_point"));   // league 7 wins 10 points (T_PVP_League)
        Assert.Equal("challengeLeague_8", Text("txt_league"));   // past 2200: the next league
        Assert.Equal("9 / 10", Text("txt_ticket"));
    }

    [Fact]
    public void AMatchWhoseAttackersAllFallIsLost()
    {
        run.ToLobbyWithUser("Defender");
        // Raised before the match so the defence outlasts the level 10 attackers.
        run.Start.Server.Set("Main", "Level", 60);   // a defence far above the attacker
        run.OnDevice("2").ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1950, 7, 10));
        PvPRun.ToArena();
        PvPRun.StartMatch();

        PvPRun.AutoBattle();
        Assert.Equal(0, CharacterContainer.Instance.GetAlliesCount());
        Assert.Equal("defeated", Text("txt_title"));
        GameRun.Tap("bt_next");
        GameRun.RunUntil(() => GameRun.Find("txt_close") != null, "the statistics");
        PvPRun.BackToArena();
        // 1950 - 2 = 1948.
        Assert.Equal("1948", Text("txt_point"));   // league 7 loses 2 points (T_PVP_League)
    }

    // At the round limit (PVP_ROUND_MAX, here 1) the reaper comes at each round's end, stops the auto battle and strikes
    // the attackers (a quarter of their HP: no field, the default) until the match ends.
    [Fact]
    public void AtTheRoundLimitTheReaperEndsTheMatch()
    {
        // A limit of one round makes the reaper come at the first round's end.
        run.ToLobbyWithUser("Hero").StartAgain(s => { PvPRun.Played(s, 1000, 1, 10); s.Set("Config", "PVP_ROUND_MAX", 1); });
        PvPRun.ToArena();
        PvPRun.StartMatch();
        GameRun.RunUntil(() => GameRun.Find("bt_auto") != null, "the stage's auto battle", 20);
        // At most 8 turns, so a match the reaper never ends fails at the last wait instead of
        // looping.
        for (int reaper = 0; reaper < 8 && !GameRun.IsOpen(eGUISetID.Popup_PvPResult); reaper++)
        {
            // The reaper stops the auto battle, so it is turned on again each round.
            GameRun.Tap("bt_auto");   // again after each reaper
            GameRun.RunUntil(() => !StageRun.Stage.AutoMode || GameRun.IsOpen(eGUISetID.Popup_PvPResult), "the reaper or the result", 20);
        }
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_PvPResult), "the result", 20);
    }

    [Fact]
    public void WithNoOtherUserTheMatchIsAgainstTheGamesMadeUpOpponent()
    {
        run.ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1000, 1, 10));
        PvPRun.ToArena();

        PvPRun.StartMatch();
        Assert.Equal(4, CharacterContainer.Instance.GetBattleEnemiesCount());   // VPvPManager's four made-up defenders
        Assert.NotEqual("Hero", Text("txt_nick"));
        // The made-up opponent still costs a ticket: 10 - 1 = 9.
        Assert.Equal(9, VPvPManager.Instance.myInfo.Ticket);
    }

    [Fact]
    public void WithNoTicketTheMatchIsRefusedAndTheTicketsAreBoughtWithGem()
    {
        run.ToLobbyWithUser("Defender");
        // Defender gives Hero a real opponent, so only the empty tickets stop the match.
        run.OnDevice("2").ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1000, 1, 0));
        PvPRun.ToArena();
        int gem = VUserManager.Instance.GetGem();

        GameRun.Tap("bt_battle");
        Assert.Equal("error_pvpTicketEmpty", CommonPopupManager.Instance.CurrentPopup.message);
        // The buy declined: the user stays in the camp with no ticket bought.
        GameRun.Answer(false);
        GameRun.RunFrames(10);
        Assert.Equal("Camp", Application.loadedLevelName);
        Assert.Equal("0 / 10", Text("txt_ticket"));

        GameRun.Tap("bt_battle");
        GameRun.Answer();   // the first refill at PVP_TICKET_COST_DISCOUNT_1
        GameRun.RunUntil(() => VPvPManager.Instance.myInfo.Ticket == 10, "the tickets bought");
        // The first refill costs 25 gems; buyCount counts the refills made.
        Assert.Equal(gem - 25, VUserManager.Instance.GetGem());
        Assert.Equal("10 / 10", Text("txt_ticket"));
        Assert.Equal(1, VPvPManager.Instance.buyCount);
    }

    [Fact]
    public void TheDefenceHistoryShowsAMatchAgainstTheUserAndAWonDefencesRewardIsTakenOnce()
    {
        run.ToLobbyWithUser("Defender").StartAgain(s => PvPRun.Played(s, 1000, 1, 10));
        run.OnDevice("2").ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1000, 1, 10));
        PvPRun.ToArena();
        PvPRun.StartMatch();
        // A retreat loses the match, so the defence counts as won and gives the defender a reward.
        PvPRun.Retreat();   // the defender's defence won
        GameRun.Tap("bt_next");
        GameRun.RunUntil(() => GameRun.Find("txt_close") != null, "the statistics");
        PvPRun.BackToArena();

        // The history is read from the defender's side.
        run.StartAgain(device: "1");                    // the defender's device
        GameRun.Tap("bt_right");
        GameRun.RunUntil(() => GameRun.Find("bt_PvP") != null, "the camp's PvP area");
        GameRun.RunFrames(20);
        GameRun.TapObject("col_pvp");                   // the camp's PvP board
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PvPHistory) && GameRun.Find("bt_receive") != null, "the history");

        Assert.Equal("Hero", Text("txt_name"));
        // None taken yet of the daily limit of 5.
        Assert.Equal("0/5", Text("txt_count"));   // PVP_DEFENSE_DAILY_LIMIT
        GameRun.Tap("bt_receive");
        GameRun.RunUntil(() => VPvPManager.Instance.myInfo.Coin == 5, "the defence's PvP coin (PVP_DEFENSE_VC)");
        Assert.Equal("1/5", Text("txt_count"));
        Assert.Null(GameRun.Find("bt_receive"));   // taken: none to take again
    }

    [Fact]
    public void TheCoinShopIsRefreshedAndItsGoodsAreBoughtWithPvPCoin()
    {
        // 3000 coin pays slot 4 (2000) and then slot 2 (1000), ending at 0, but never slot 5
        // (3500).
        run.ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1000, 1, 10, 3000));
        PvPRun.ToArena();

        GameRun.Tap("bt_pvpShop");
        GameRun.RunUntil(() => GameRun.Find("bt_refresh_Free") != null, "the coin shop's free refresh");
        // The free refresh fills the shop with its goods.
        GameRun.Tap("bt_refresh_Free");
        GameRun.Answer();
        GameRun.RunUntil(() => Goods(5) != null, "T_PVP_Coin_Shop's goods");
        Assert.Equal("icon_battlecoin 3500", Goods(5).Find("set_cost/num_cost").GetComponent<UILabel>().text);

        GameRun.Tap(Goods(5));   // dearer than the coin held: the game's own check
        GameRun.Tap("bt_buy");
        Assert.Equal("error_notEnoughVampCoin", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.Equal(3000, VPvPManager.Instance.myInfo.Coin);
        // The message must be gone before the detail's close can be tapped.
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup == null, "the message gone");
        GameRun.Tap("bt_close");   // the detail closed: the shop again
        GameRun.RunUntil(() => GameRun.Find("set_shop(Clone)") != null, "the shop again");

        GameRun.Tap(Goods(4));   // a 4TO5_STAR_TICKET for 2000
        GameRun.Tap("bt_buy");
        GameRun.RunUntil(() => VPvPManager.Instance.myInfo.Coin == 1000 && GameRun.Find("set_shop(Clone)") != null, "the coin paid, the shop again");
        Assert.Equal(1, VItemManager.Instance.GetItemCount(1, "4TO5_STAR_TICKET"));
        Assert.True(Goods(4).Find("soldOut").gameObject.activeSelf);   // sold out (CoinShop_SoldOut)

        // Read before the purchase to know which character the box holds.
        VPacketCoinShop box = VPvPManager.Instance.GetVampCoinShopInfo(2);   // CHARACTER_BOX_4 for 1000: the character it holds shown
        GameRun.Tap(Goods(2));
        GameRun.Tap("bt_buy");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_GetCharacter), "the box's character shown");
        // The bought character is found by the box's rID and has grade 4.
        Assert.Equal(4, VPlayerManager.Instance.FindID(int.Parse(box.rID)).GetGrade());
        Assert.Equal(0, VPvPManager.Instance.myInfo.Coin);
    }

    // The coin shop's goods of that slot (set_goods' grid).
    static Transform Goods(int slot) => System.Array.Find(GameRun.Find("set_shop(Clone)").Find("set_goods").GetComponentsInChildren<ButtonHelper>(), b => b.index == slot)?.transform;

    [Fact]
    public void TheDefenceSetupIsSavedWhenItsScreenClosesAndLoadedBack()
    {
        run.ToLobbyWithUser("Hero").StartAgain(s => PvPRun.Played(s, 1000, 1, 10));
        PvPRun.ToArena();

        GameRun.Tap("bt_defence");
        // More than one child on the place means the defender's card is on it.
        GameRun.RunUntil(() => GameRun.Find("2_1") != null && GameRun.Find("2_1").childCount > 1, "the defender on its place");
        Assert.Equal("804001_name", Text("txt_name"));   // T_PVP_Arena's first map
        GameRun.Tap("bt_prevMap");                        // before the first map: nothing
        Assert.Equal("804001_name", Text("txt_name"));
        GameRun.Tap("bt_nextMap");
        Assert.Equal("804011_name", Text("txt_name"));
        GameRun.Tap("bt_close");                          // closed changed: saved (1318)
        GameRun.RunFrames(10);

        run.StartAgain();
        PvPRun.ToArena();
        GameRun.Tap("bt_defence");
        GameRun.RunFrames(5);
        Assert.Equal("804011_name", Text("txt_name"));

        // the defender dragged to another place (closed: saved), then the places reset: closed with the map and skill
        // as they were, the reset is saved too, and the next start shows the defender on its default place
        GameRun.RunUntil(() => DefenderPlace() == "2_1", "the defender on its place");
        // The touch is held on the defender's place before its card is pressed, so the move starts
        // from there.
        Input.Touch(OnScreen("2_1"), 2);
        GameRun.RunFrames(1);
        GameRun.Find("bt_defenceCha(Clone)").gameObject.SendMessage("OnPress", true);   // its card held
        Input.Touch(OnScreen("0_1"), 2);                                             // and moved
        GameRun.RunUntil(() => DefenderPlace() == "0_1", "the defender moved");
        GameRun.Tap("bt_close");
        GameRun.Tap("bt_defence");
        GameRun.RunUntil(() => DefenderPlace() == "0_1", "the moved defender");
        // The reset alone changes the places; closing saves it though the map and skill are as
        // they were.
        GameRun.Tap("bt_reset");
        GameRun.RunUntil(() => DefenderPlace() == "2_1", "the places reset");
        GameRun.Tap("bt_close");
        run.StartAgain();
        PvPRun.ToArena();
        GameRun.Tap("bt_defence");
        GameRun.RunUntil(() => DefenderPlace() != null, "the defender shown");
        Assert.Equal("2_1", DefenderPlace());
    }

    // The place (x_y) of the shown defender's card in the defence setup, and a place's point on the screen (the
    // stand-in's UI camera sees in perspective from the UI's own plane: the point is taken in front, the touch keeps its depth).
    static string DefenderPlace() => GameRun.Find("bt_defenceCha(Clone)")?.parent.name;
    static Vector3 OnScreen(string place)
    {
        Camera ui = UICamera.currentCamera;
        return ui.WorldToScreenPoint(GameRun.Find(place).position + ui.transform.forward * 1000);
    }

    [Fact]
    public void TheRewardsGuideShowsTheTablesAndAnEndedLeaguesRewardIsTakenOnce()
    {
        run.ToLobbyWithUser("Hero").StartAgain(s =>
        {
            PvPRun.Played(s, 1550, 5, 10);   // first of the ranking
            // An InitDate of 0 makes the league long ended, so its reward is due at once.
            s.Set("Pvp", "InitDate", 0);     // its league ended since it began
        });
        PvPRun.ToArena();
        int gem = VUserManager.Instance.GetGem();

        GameRun.Tap("bt_reward");
        // League 5's 300 gems and rank 1's 1000.
        GameRun.RunUntil(() => VUserManager.Instance.GetGem() == gem + 300 + 1000, "the league's and the rank's weekly gem");
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup == null, "the message gone");
        GameRun.Tap("bt_reward");   // taken already: the new league is going on
        Assert.Equal("error_league_ing", CommonPopupManager.Instance.CurrentPopup.message);
        // The second tap gives nothing: still 300 + 1000.
        Assert.Equal(gem + 1300, VUserManager.Instance.GetGem());

        GameRun.Tap("bt_rewardGuide");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PvPReward), "the rewards' guide");
        Transform first = GameRun.Find("set_rank");   // T_PVP_Ranking_Reward's first row
        Assert.Equal("1", first.Find("txt_range").GetComponent<UILabel>().text);
        Assert.Equal("1000", first.Find("txt_reward").GetComponent<UILabel>().text);
        GameRun.Tap("bt_tabLeague");
        // The last row first: the highest league heads the guide.
        Transform league = GameRun.Find("set_league");   // T_PVP_League's last row first
        Assert.Equal("challengeLeague_10", league.Find("txt_league").GetComponent<UILabel>().text);
        Assert.Equal("600", league.Find("txt_reward").GetComponent<UILabel>().text);
    }
}

/// <summary>PvP's way in: a player who has played, the arena from the lobby.</summary>
static class PvPRun
{
    /// <summary>The user's past as one who has played: its main character at level 10 (PvP's join level), that PvP point
    /// and its league (T_PVP_League), tickets and PvP coin; no league maintenance (Mondays 12:00-12:10 by the config)
    /// closes the arena to the test.</summary>
    public static void Played(GameServer s, int point, int league, int tickets, int coin = 0)
    {
        // Level 10 is the join level, so the arena lets the user in.
        s.Set("Main", "Level", 10);
        s.Set("Pvp", "Point", point, "League", league, "Ticket", tickets, "Coin", coin);
        // A maintenance time of 0 keeps the arena open at any hour.
        s.Set("Config", "PVP_MAINTENANCE_TIME", 0);
    }

    /// <summary>A match started from the open arena: the opponent shown on the PvP map.</summary>
    public static void StartMatch()
    {
        GameRun.Tap("bt_battle");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Opponent), "the opponent shown on the PvP map", 20);
    }

    /// <summary>The stage's pause, its retreat answered yes: the match lost, its result shown.</summary>
    public static void Retreat()
    {
        GameRun.RunUntil(() => GameRun.Find("bt_pause") != null, "the stage's frame", 20);
        GameRun.Tap("bt_pause");
        GameRun.Tap("bt_retreat");
        GameRun.Answer();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_PvPResult), "the result");
    }

    /// <summary>The stage's auto battle tapped: each side's units, by the battle's AI, close in on the other's and fight until one
    /// side is dead, its result shown.</summary>
    public static void AutoBattle()
    {
        GameRun.RunUntil(() => GameRun.Find("bt_auto") != null, "the stage's auto battle", 20);
        GameRun.Tap("bt_auto");
        int start = Time.frameCount;
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_PvPResult), "the result", 60);
        // A turn that waits out ExitState's 1200 frames would fail this even when the result
        // comes.
        Assert.True(Time.frameCount - start < 1200, "no turn waits out the move's end (ExitState: 1200 frames)");
    }

    /// <summary>The statistics tapped away: the camp, the arena open again (UI_Camp after a PvP match).</summary>
    public static void BackToArena()
    {
        // Any key closes the statistics and goes back to the camp.
        Input.PressAnyKey();
        GameRun.RunUntil(() => Application.loadedLevelName == "Camp" && GameRun.IsOpen(eGUISetID.PvP), "back in the arena", 20);
    }

    /// <summary>The camp turned to its PvP area, its start tapped.</summary>
    public static void TapPvPArea()
    {
        GameRun.Tap("bt_right");
        GameRun.RunUntil(() => GameRun.Find("bt_PvP") != null, "the camp's PvP area");
        GameRun.Tap("bt_PvP");
    }

    /// <summary>The arena open, its ranking loaded.</summary>
    public static void ToArena()
    {
        TapPvPArea();
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PvP) && VPvPManager.Instance.RankerCount > 0, "the arena");
    }
}
