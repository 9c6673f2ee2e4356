/*
 * Holds one history entry as settable properties whose text fields start empty, not null.
 */
namespace VGameData {
    // A PvP battle of the history list (action 1223).
    public class VPacketPvpHistory {
        public long uID { get; set; }
        public int PvpIndex { get; set; }
        public long uTargetID { get; set; }
        public string Nickname { get; set; }
        public int Level { get; set; }
        public int League { get; set; }
        public int Point { get; set; }
        public int RewardType { get; set; }
        public long PvpDate { get; set; }
        public string UnitList { get; set; }
        public string SkinList { get; set; }

        /// <summary>
        /// Only Nickname, UnitList and SkinList get a start value; the numbers stay at zero until
        /// set.
        /// </summary>
        public VPacketPvpHistory() {
            Nickname = string.Empty;
            UnitList = string.Empty;
            SkinList = string.Empty;
        }
    }
}
