/*
 * Field-only scout result holding an error code, slot index, negoCnt, price, bonus count, unit id
 * and dialogue id, with no indexer or column list.
 */
using System.Security;

using HFramework;

namespace VGameData {
    public class VScoutResultData {
        public int errCode;
        public int slotIndex;
        public int negoCnt;
        public int price;
        public int bonusCnt;
        public long unitId;
        public int dialogueId;
    }
}
