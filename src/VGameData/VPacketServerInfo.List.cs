/*
 * Carries one server entry as settable properties; the constructor starts both strings empty, not
 * null, and the states and sort index start at zero.
 */
namespace VGameData {
    // A game server of the account server's list (serverListJson).
    public class VPacketServerInfo {
        public int ServerID { get; set; }
        public string ServerName { get; set; }
        public string PublicIP { get; set; }
        public int ServerState { get; set; }
        public int UserState { get; set; }
        public int MarkType { get; set; }
        public int SortIndex { get; set; }

        public VPacketServerInfo() {
            ServerName = string.Empty;
            PublicIP = string.Empty;
        }
    }
}
