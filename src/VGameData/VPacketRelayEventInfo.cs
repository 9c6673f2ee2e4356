/*
 * Holds one relay event's row as plain public fields with no logic of its own; each string starts
 * empty rather than null, and each number starts at zero until something assigns it.
 */
namespace VGameData {
    // A relay event (action 1214): its dates, the wait before the reward, and four rewards.
    public class VPacketRelayEventInfo {
        public int id;
        public string _event_strID = string.Empty;
        public string _start_date = string.Empty;
        public string _end_date = string.Empty;
        public int _reward_need_time;
        /// <summary>
        /// Each reward is a triple of type, ID and value that share one suffix number, from 1 to 4.
        /// </summary>
        public string _reward_type_1 = string.Empty;
        public string _reward_ID_1 = string.Empty;
        public int _reward_value_1;
        public string _reward_type_2 = string.Empty;
        public string _reward_ID_2 = string.Empty;
        public int _reward_value_2;
        public string _reward_type_3 = string.Empty;
        public string _reward_ID_3 = string.Empty;
        public int _reward_value_3;
        public string _reward_type_4 = string.Empty;
        public string _reward_ID_4 = string.Empty;
        public int _reward_value_4;
    }
}
