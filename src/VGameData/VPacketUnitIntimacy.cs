/*
 * Holds one character's intimacy record as eight settable integer properties, all starting at
 * zero, with no logic of its own.
 */
namespace VGameData {
    // A character's intimacy (action 1206).
    public class VPacketUnitIntimacy {
        public int CharAID { get; set; }
        public int Grade { get; set; }
        public int Intimacy { get; set; }
        public int MedalCnt { get; set; }
        public int HonorPoint { get; set; }
        public int Rank { get; set; }
        public int PrevRank { get; set; }
        public int PrevPoint { get; set; }
    }
}
