using VGameData;

// A game server's state as the server list tells it (VPacketServerInfo.ServerState, defServerState's numbers): crowded
// (at its most users), or a test server (hidden to all but the game masters).
public enum e_E_ServerState
{
	eSS_Crowd = defServerState.MaxUser,
	eSS_Test = defServerState.Hidden,
}

// The user count of a game server (VPacketServerInfo.UserState): full, no new user gets in.
public enum e_E_ServerUserState
{
	eSU_Full = 1,
}
