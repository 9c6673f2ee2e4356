/*
 * Loads event data with message 1214 by ReqType and decodes a reply made of three counted lists
 * read back to back: events, event rewards and relay events. Each list has its own count in front
 * of it. The second count sits right after the last event record, and the third right after the
 * last reward record. The lists are stored under "EventList", "RewardList" and "RelayEventList",
 * and GetResponseData returns the ActionResult from the latest decode.
 */
using System;
using System.Collections.Generic;
using HFramework.Net;

public class Action1214 : GameAction
{
    private ActionResult actionResult;

    public Action1214() : base(1214, VGameData.VRecvUser.ResEventInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // ReqType falls back to 0 when no parameters are given.
        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();

        // The first count is the number of event records that follow.
        int listEventCount = reader.getInt();

        List<VGameData.VPacketEventList> listEvent = new List<VGameData.VPacketEventList>();

        for (int i = 0; i < listEventCount; ++i)
        {
            VGameData.VPacketEventList eventInfo = new VGameData.VPacketEventList();

            reader.recordBegin();

            // Start and end dates arrive as strings and are stored unparsed.
            eventInfo.EvtType = reader.getInt();
            eventInfo.StrID = reader.readString();
            eventInfo.StartDate = reader.readString();
            eventInfo.EndDate = reader.readString();
            
            reader.recordEnd();
            
            listEvent.Add(eventInfo);
        }

        actionResult["EventList"] = listEvent;


        // This count is read only after every event record has been consumed; reading it earlier
        // would take a value from the middle of the event list.
        int listRewardCount = reader.getInt();

        List<VGameData.VPacketEventReward> listReward = new List<VGameData.VPacketEventReward>();

        for (int i = 0; i < listRewardCount; ++i)
        {
            VGameData.VPacketEventReward rewardInfo = new VGameData.VPacketEventReward();

            reader.recordBegin();

            // Each reward record repeats EvtType and StrID in the same order as the event records,
            // then adds Index and one reward type, ID and value.
            rewardInfo.AssetID = reader.getInt();
            rewardInfo.EvtType = reader.getInt();
            rewardInfo.StrID = reader.readString();
            rewardInfo.Index = reader.getInt();
            rewardInfo.RewardType = reader.readString();
            rewardInfo.RewardId = reader.readString();
            rewardInfo.RewardValue = reader.getInt();
            
            reader.recordEnd();
            
            listReward.Add(rewardInfo);
        }

        actionResult["RewardList"] = listReward;

        // The third count is for relay events. A count of 0 for any of the three lists still
        // stores an empty list.
        int ralyEventCount = reader.getInt();

        List<VGameData.VPacketRelayEventInfo> listRalyEvent = new List<VGameData.VPacketRelayEventInfo>();

        for (int i = 0; i < ralyEventCount; ++i)
        {
            VGameData.VPacketRelayEventInfo ralyEventInfo = new VGameData.VPacketRelayEventInfo();

            reader.recordBegin();

            ralyEventInfo.id = reader.getInt();
            ralyEventInfo._event_strID = reader.readString();
            ralyEventInfo._start_date = reader.readString();
            ralyEventInfo._end_date = reader.readString();
            // After the required-time value come four reward slots, each read as a type string, an
            // ID string, then an int value. All four slots are read for every record.
            ralyEventInfo._reward_need_time = reader.getInt();
            ralyEventInfo._reward_type_1 = reader.readString();
            ralyEventInfo._reward_ID_1 = reader.readString();
            ralyEventInfo._reward_value_1 = reader.getInt();
            ralyEventInfo._reward_type_2 = reader.readString();
            ralyEventInfo._reward_ID_2 = reader.readString();
            ralyEventInfo._reward_value_2 = reader.getInt();
            ralyEventInfo._reward_type_3 = reader.readString();
            ralyEventInfo._reward_ID_3 = reader.readString();
            ralyEventInfo._reward_value_3 = reader.getInt();
            ralyEventInfo._reward_type_4 = reader.readString();
            ralyEventInfo._reward_ID_4 = reader.readString();
            ralyEventInfo._reward_value_4 = reader.getInt();

            reader.recordEnd();

            listRalyEvent.Add(ralyEventInfo);
        }
        actionResult["RelayEventList"] = listRalyEvent;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
