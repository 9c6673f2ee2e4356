namespace VGameData
{
    // The action IDs the code names (each is the number of an Action<ID> class and the server's action).
    // 1xx account server, 10xx login, 11xx user, 12xx loading a part of the user, 13xx updating it.

    public static class GameProtocol
    {
        public const int Action101 = 101;    // account sign-in (VAuthLogin)
        public const int Action102 = 102;    // server list
    }

    public enum PROTOCOL : ushort
    {
        GameAuthLogin_Req = 1001,
        LoadGameUser_REQ = 1102,
        LinkGameAccount_Req = 1104,
        GamePing_REQ = 1105,
    }

    public static class ePacketSendType
    {
        public const int ePST_LOAD_USER = 1102;
        public const int ePST_UP_ACHIEVE = 1213;
        public const int ePST_EVENT_INFO = 1214;
        public const int ePST_EVENT_USER_INFO = 1215;
        public const int ePST_BOARD_INFO = 1216;
        public const int ePST_EVENT_SERVER_INFO = 1224;
        public const int ePST_LOAD_ASSET = 1225;
        public const int ePST_UP_BOARD_INFO = 1316;
        public const int ePST_UP_USER_PVP_INFO = 1318;
        public const int ePST_UP_USER_SAVE = 1319;
    }

    public static class PACKETID
    {
        public const int CG_User_MailList_Req = 1210;
        public const int CG_USER_INVENTORY_MOVE_REQ = 1308;
        public const int CG_USER_MAIL_UPDATE_REQ = 1310;
    }

    public static class CGamePacket
    {
        public static class eEVENT
        {
            public const int PLAYER = 1304;
        }
    }

    public static class NetCoolTool
    {
        public enum eProtocol : ushort
        {
            GAME_MODE = 1309,
        }
    }

    public enum eSendSignal
    {
        ItemMoveInven = 1308,
    }

    public enum NetCommandGroup
    {
        PlayerDeck = 1305,
    }

    // The inventory move commands (CmdType of 1308).
    public enum EMoveType
    {
        Equip = 1,
    }

    // Parameter names of the actions.
    public static class ActionKey
    {
        public const string CmdType = "CmdType";
        public const string ReqType = "ReqType";
        public const string StrParam1 = "StrParam1";
        public const string StrParam2 = "StrParam2";
        public const string StrParam3 = "StrParam3";
        public const string MailID = "MailID";
        public const string ReqLastMailID = "ReqLastMailID";
    }
}
