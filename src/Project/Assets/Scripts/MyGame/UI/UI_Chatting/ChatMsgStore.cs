/*
 * Turns incoming chat, system and channel-change notices into display strings and buffers them in
 * a first-in, first-out queue for a chat UI to drain. Each receive method formats its text,
 * enqueues it, then fires OnRefresh so listeners can loop on IsMsgAvail and PopMsg. Chat and
 * system messages are also sent to the mini chat display. The queue and the current room number
 * are state kept on the instance.
 */
using VGameData;
using HFramework;
using System;
using System.Collections.Generic;
using HFramework.Net;

public class ChatMsgStore : Singleton<ChatMsgStore>
{
    public Action OnRefresh; //채팅 수신의 경우 메시지를 갱신시킨다.
    public Action OnChangeChannel;


    public ChatMsgStore()
    {

    }
    private Queue<string> msgQueue = new Queue<string>();
    public bool IsMsgAvail
    {
        get => msgQueue.Count != 0;
    }
    /// <summary>
    /// Queue.Dequeue throws on an empty queue, so callers check IsMsgAvail first.
    /// </summary>
    public string PopMsg()
    {
        return msgQueue.Dequeue();
    }
    //시스템 메시지 수신
    public void RecvSysMsg(string param1, string msg, eChatType chaType)
    {
        // An unmatched type enqueues nothing, yet OnRefresh still fires and the raw msg reaches
        // the mini chat.
        switch (chaType)
        {
            case eChatType.System1:
                {
                    // msg carries a numeric code; for example "101" becomes key "101_name", whose
                    // localized text fills the slot after param1.
                    int code = msg.ToInt();
                    string character_name = code + "_name";
                    msg = string.Format(Localization.Get("chat_get_character"), param1, Localization.Get(character_name));
                    msgQueue.Enqueue(msg);
                    break;
                }
            case eChatType.System2:
                {
                    //각성 했을때
                    int code = msg.ToInt();
                    string character_name = code + "_name";
                    msg = string.Format(Localization.Get("chat_awakening_character"), param1, Localization.Get(character_name));
                    msgQueue.Enqueue(msg);
                    break;
                }
            case eChatType.System3:
                {
                    int code = msg.ToInt();
                    string equip_name = code + "_name";
                    msg = string.Format(Localization.Get("chat_get_equip"), param1, Localization.Get(equip_name));
                    msgQueue.Enqueue(msg);
                    break;
                }
        }
        if (OnRefresh != null)
        {
            OnRefresh.Invoke();
        }
        UIRefreshManager.Instance.ShowChattingMini(msg);
    }
    public void RecvChatMsg(string nickname, string msg, int code)
    {
        // For example nickname "Kim" and msg "hi" become "Kim : hi".
        msg = $"{nickname} : {msg}";
        msgQueue.Enqueue(msg);
        //이 시점에서 Refresh를 호출해 UI에 갱신한다.
        if (OnRefresh != null)
        {
            OnRefresh.Invoke();
        }
        UIRefreshManager.Instance.ShowChattingMini(msg);
    }
    public void RecvChangeChannel(int chNo)
    {
        // Set before formatting so the announcement shows the new channel number.
        GetCurrentRoomNo = chNo;
        msgQueue.Enqueue(string.Format(Localization.Get("move_channel"), GetCurrentRoomNo));
        //이 시점에서 Refresh를 호출해 UI에 갱신한다.
        if (OnRefresh != null)
        {
            OnRefresh.Invoke();
        }
        // Fires after OnRefresh, and channel notices are not sent to the mini chat.
        if (OnChangeChannel != null)
        {
            OnChangeChannel.Invoke();
        }
    }
    public int GetCurrentRoomNo { get; set; }
}
