// Stand-in for the game's servers: the field's game mode (1309, VFieldManager). START (CmdType 2, as eGameModeCmdType
// numbers it) keeps the user's game mode and answers the request's parameters; the explore mode's field and the other
// commands are the stage's (GameServer.Stage.cs); PvP's start and result are answered by GameServer.PvP.cs.
namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int GameModeStart = 2, GameModePvp = 3;   // eGameModeCmdType.START, VUserManager.GAME_MODE.PVP

        [Action(1309)] // game mode START: StrParam1 the mode, StrParam2 the zone, StrParam3 the deck index (0: the active deck)
        byte[] GameMode(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            byte[] pvp = PvpGameMode(r, u);   // PvP's start and result: GameServer.PvP.cs
            if (pvp != null) return pvp;
            if (r.Int("CmdType") != GameModeStart) return StageCommand(r, u);   // GameServer.Stage.cs
            if (!int.TryParse(r.Str("StrParam1"), out int mode) || mode == GameModePvp) return Refuse(r, "UnknownCommand");
            int deck = (int)ToLong(r.Str("StrParam3"));
            if (deck != 0 && u.Decks.Find(d => d.Int("DeckIndex") == deck) == null) return Refuse(r, "NoSuchDeck");
            if (mode == ModeExplore && !StartField(r, u, r.Int("StrParam2"))) return Refuse(r, "ZoneNotOpen");
            u.Info["GameMode"] = mode;
            return Command(r).Str(string.Empty).Done();
        }
    }
}
