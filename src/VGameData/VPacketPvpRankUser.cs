/*
 * Holds one ranked user and their defence team as settable properties, text fields starting empty
 * rather than null.
 */
namespace VGameData {
    // A user of the PvP ranking and their defence team (actions 1221, 1222).
    public class VPacketPvpRankUser {
        public long uPlayerID { get; set; }
        public string Nickname { get; set; }
        public int Level { get; set; }
        public int League { get; set; }
        public int Point { get; set; }
        public string DefenceInfo { get; set; }
        public string UnitList { get; set; }
        public string EquipList { get; set; }
        public string OptionList { get; set; }
        public string SkinList { get; set; }

        /// <summary>
        /// All six string properties start empty here; uPlayerID, Level, League and Point stay zero
        /// until filled.
        /// </summary>
        public VPacketPvpRankUser() {
            Nickname = string.Empty;
            DefenceInfo = string.Empty;
            UnitList = string.Empty;
            EquipList = string.Empty;
            OptionList = string.Empty;
            SkinList = string.Empty;
        }
    }
}
