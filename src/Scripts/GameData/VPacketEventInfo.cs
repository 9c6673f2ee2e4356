/*
 * Two plain data holders for events: one gives an event's type, string ID, and start and end
 * dates, and the other gives one reward row of an event with its reward type, ID and amount.
 * Neither has logic, and the dates stay strings.
 */
using System;

namespace VGameData {
    public class VPacketEventList {
        
        public VPacketEventList() {

        }

        public int EvtType { get; set; }
        public string StrID { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
    
    public class VPacketEventReward  {

        public VPacketEventReward() {
        
        }

        public int AssetID { get; set; }
        public int EvtType { get; set; }
        public string StrID { get; set; }
        public int Index { get; set; }
        public string RewardType { get; set; }
        public string RewardId { get; set; }
        public int RewardValue { get; set; }
    }
}
