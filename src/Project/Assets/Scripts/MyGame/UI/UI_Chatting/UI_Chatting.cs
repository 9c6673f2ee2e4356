/*
 * Runs the chat panel. Awake caches child widgets by position or name and builds the send cooldown
 * from the CHATDELAY config value (default 1 second). OnStartUI hooks ChatMsgStore callbacks so
 * queued messages drain into the text list and the channel label refreshes, and OnCloseUI unhooks
 * them. Submitting strips markup from the input, sends it through NetChat and blocks further sends
 * until a coroutine ends the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using HFramework;
using VGameData;
using HFramework.Net;
using System;
using System.Text.RegularExpressions;
using System.Text;

public class UI_Chatting : MonoBehaviour
{
    private Transform changeChannelPopup;
    private Transform set_changeCh;
    private UILabel channelLabel;
    private UILabel inputLabel;

    private UIInput inputComp; //lang때문
    private UILabel inputChannel;


    private UITextList textList; //내 채팅창

    //채팅
    StringBuilder sb = new StringBuilder();
    WaitForSeconds wait;
    bool enableChat = true; //채팅 쿨다운이 돌아왔는지 확인

    void Awake()
    {
        Transform trans = this.transform;

        // Children are fetched by index, so the hierarchy order must hold: 0 is the input, 1 the
        // text list and 4 the channel popup.
        changeChannelPopup = trans.GetChild(4);
        channelLabel = trans.Find("bt_channel").GetChild(0).GetComponent<UILabel>();
        inputLabel = trans.GetChild(0).GetChild(0).GetComponent<UILabel>();
        inputComp = trans.GetChild(0).GetComponent<UIInput>();
        textList = trans.GetChild(1).GetComponent<UITextList>();

        //채널
        set_changeCh = trans.Find("set_changeCh");
        inputChannel = set_changeCh.GetChild(1).GetComponent<UILabel>();

        int chatDelay = Singleton<VGConfig>.Instance.GetInt("CHATDELAY", 1); //채팅가능까지 시간 1초
        // Built once here so every cooldown reuses the same wait object.
        wait = new WaitForSeconds(chatDelay);
    }
    public void OnStartUI()
    {
        //채팅 내역보기 위해 ChatMsgStore을 참조한다
        Singleton<ChatMsgStore>.Instance.OnRefresh = ReqPopAllMsg;
        Singleton<ChatMsgStore>.Instance.OnChangeChannel = ChangeChannelLabel;

        // Called directly so messages already queued show at once, not only on the next refresh
        // callback.
        ReqPopAllMsg();
        ChangeChannelLabel();

        Vector3 pos = this.transform.position;
        pos.x = 0f;
        pos.y = 20f;
        set_changeCh.position = pos;
    }
    public void OnCloseUI()
    {
        // Clearing these stops the store from calling into this panel while it is closed.
        Singleton<ChatMsgStore>.Instance.OnRefresh = null;
        Singleton<ChatMsgStore>.Instance.OnChangeChannel = null;
    }
    public void CloseUI()
    {
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Chatting);
    }
    void ReqPopAllMsg()
    {
        NGUIText.tint = Color.white; //taggle로 색바뀜
        // Pops until the store reports nothing left, so each message is added to the list once.
        while (Singleton<ChatMsgStore>.Instance.IsMsgAvail)
        {
            textList.Add(Singleton<ChatMsgStore>.Instance.PopMsg());
        }
    }
    public void ChangeChannelLabel()
    {
        channelLabel.text = Localization.Get("Channel") + " " + Singleton<ChatMsgStore>.Instance.GetCurrentRoomNo.ToString();
    }

    public void OnClick_ChangeChannelOpen()
    {
        changeChannelPopup.gameObject.SetActive(true);
    }
    public void OnClick_ChangeChannelConfirm()
    {
        int roomNo = inputChannel.text.ToInt();
        byte changeRoomNo = 0;

        // Keeps the value in 1..254 so the byte cast stays in range, e.g. 300 becomes 254 and -5
        // becomes 1.
        if (roomNo >= 255) { roomNo = 254; }
        else if (roomNo <= 0) { roomNo = 1; }

        changeRoomNo = (byte)roomNo;
        TNetPacket<NetChat>.Instance.joinRoom(changeRoomNo);
        // Reads the store's current room right after the join request; the OnChangeChannel hook
        // refreshes the label again when the store reports a change.
        ChangeChannelLabel();
        changeChannelPopup.gameObject.SetActive(false);
    }
    public void OnToggle_PublicFilter()
    {
    }
    public void OnClick_CloseChangeChannel()
    {
        changeChannelPopup.gameObject.SetActive(false);
    }


    public void OnSummit_Text()
    {

        // While the cooldown runs, the submit is ignored; the cooldown starts even if the text
        // turns out empty.
        if (enableChat == false) { return; }
        else
        {
            //쿨타임 
            enableChat = false;
            StartCoroutine(ChatDelay());
            string origin = inputLabel.text;
            string[] tag = { "[b]", "[c]", "\n", "[-]", "[i]", "[u]", "[s]", "[sub]", "[sup]" };

            string[] token = origin.Split(tag, StringSplitOptions.None);
            sb.Remove(0, sb.Length); //0번 스택 부터 sb의 길이만큼 제가
            sb.Append(origin);
            for (int i = 0; i < tag.Length; i++)
            {
                // Removes every copy of each tag, e.g. "[b]hi\n" becomes "hi".
                sb.Replace(tag[i], string.Empty);
            }
            // Finds only the first 6 to 8 digit hex colour tag; Replace then drops every copy of
            // that exact tag, so "[ff0000]a[ff0000]b" becomes "ab" while a different colour stays.
            Match regExpString = Regex.Match(sb.ToString(),@"\[[a-fA-F0-9]{6,8}\]");
            if(regExpString.Success)
            {
                sb.Replace(regExpString.Value, string.Empty);
            }

            origin = sb.ToString();
            inputLabel.text = string.Empty;
            inputComp.value = string.Empty;
            // The input is already cleared, so an all-markup message just vanishes unsent.
            if(origin.Length == 0) { return; }
            

            TNetPacket<NetChat>.Instance.sendChat(eChatType.Chat, origin);
        }
    }
    //채팅 제안 기능
    private IEnumerator ChatDelay()
    {
        yield return wait;
        // Sending is allowed again once CHATDELAY seconds have passed.
        enableChat = true;
    }
}
