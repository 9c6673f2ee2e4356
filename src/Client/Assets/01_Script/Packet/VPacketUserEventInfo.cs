namespace VGameData
{
    // The user's state of an event check (action 1215): 1 in RewardType is a reward not yet received.
    public class VPacketUserEventInfo
    {
        public int EvtType { get; set; }
        public int RewardType { get; set; }
        public int Value { get; set; }
    }
}
