/*
 * Builds the client's TCP requests for user-related packets and handles their responses and
 * failures, then copies the results into singleton managers and the UI. Req and Send methods put
 * named fields into an ActionParam and pass it to SendAction.SendTcp; some also register one of
 * the Res handlers here as the response callback. Res handlers read fields from the GameAction's
 * response data and update managers such as VUserManager, VPlayerManager, VPvPManager,
 * VFieldManager and ChatMsgStore. Several handlers branch on a request-type or request-ID field in
 * the response: zero values lead to a full NetLoadData, other values to a NetUpdateData. The class
 * keeps no state of its own; all shared state lives in the singletons it calls.
 */
namespace VGameData
{
    using HFramework;
    using HFramework.Net;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Every member is static, so handlers can be passed straight to SendAction.SendTcp as
    /// delegates, as the Req methods and ResCreateGameUser do.
    /// </summary>
    public static class VRecvUser
    {
        public static void OnFailChat(NetPackage _package)
        {
            int errorCode = _package.ErrorCode;
            if (errorCode != 10011)
            {
            }
        }

        public static void OnFailChatRoomJoin(NetPackage _package)
        {
        }

        public static void OnFailCreateGameUser(NetPackage _package)
        {
        }

        public static void OnFailLoadGameUser(NetPackage _package)
        {
        }

        /// <summary>
        /// Failure callback for an in-app purchase request. It reports the purchase to
        /// PurchaseMng.OnFailBackupPurchaseInfo only for error codes 20014 through 20019, and only
        /// when the original request carried a nonzero Guid. On any other error code the backup
        /// purchase record is left untouched.
        /// </summary>
        public static void OnFailInAppBuy(NetPackage _package)
        {
            // The Guid comes from the request that was sent, not from a response, because a failed
            // package is handled here.
            ActionParam requestData = _package.GetRequestData();
            // Zero stands for "no Guid". It stays zero when the request data is null or has no
            // Guid key, and a request whose Guid really is 0 is never forwarded either.
            long num = 0L;
            if ((requestData != null) && requestData.IsExist("Guid"))
            {
                num = ObjectExtend.ToLong(requestData["Guid"]);
            }
            bool flag = true;
            // The switch only ever clears the flag. Codes 20014 to 20019 fall through to a plain
            // break and keep it true; any other code, for example 10011 or 20020, goes to default
            // and sets it false.
            switch (_package.ErrorCode)
            {
                case 20014:
                case 20015:
                case 20016:
                case 20017:
                case 20018:
                case 20019:
                    break;

                default:
                    flag = false;
                    break;
            }
            if (flag && (num != 0L))
            {
                PurchaseMng.OnFailBackupPurchaseInfo(num);
            }
        }

        public static void OnFailLoadConfigInfo(NetPackage _package)
        {
        }

        public static void OnFailLoadFieldInfo(NetPackage _package)
        {
        }

        public static void OnFailLoadItemEquip(NetPackage _package)
        {
        }

        public static void OnFailLoadItemNormal(NetPackage _package)
        {
        }

        public static void OnFailLoadMailInfo(NetPackage _package)
        {
        }

        public static void OnFailLoadPartySkill(NetPackage _package)
        {
        }

        public static void OnFailLoadPlayerDeck(NetPackage _package)
        {
        }

        public static void OnFailLoadPlayerUnit(NetPackage _package)
        {
        }

        public static void OnFailLoadUnitElement(NetPackage _package)
        {
        }

        public static void OnFailLoadUserInfo(NetPackage _package)
        {
        }

        /// <summary>
        /// Sends a PvP info update and does not wait for a reply. No response, success or failure
        /// callback is passed, and the bool returned by SendTcp is discarded. The two optional
        /// parameters default to empty strings, so all three StrParam keys are always present in
        /// the packet.
        /// </summary>
        public static void SendUpdateUserPvpInfo(int _cmdType, string _strParam1, string _strParam2 = "", string _strParam3 = "")
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = _cmdType;
            param1["StrParam1"] = _strParam1;
            param1["StrParam2"] = _strParam2;
            param1["StrParam3"] = _strParam3;
            SendAction.SendTcp(ePacketSendType.ePST_UP_USER_PVP_INFO, param1, true, null, null, null, null);
        }

        /// <summary>
        /// Sends a single key/value save entry with CmdType fixed at 0. Like
        /// SendUpdateUserSaveInfo's PvP counterpart, it passes no callbacks and ignores SendTcp's
        /// result.
        /// </summary>
        public static void SendUpdateUserSaveInfo(string _strKey, string _strValue)
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = 0;
            param1["StrKey"] = _strKey;
            param1["StrValue"] = _strValue;
            SendAction.SendTcp(ePacketSendType.ePST_UP_USER_SAVE, param1, true, null, null, null, null);
        }

        /// <summary>
        /// Handles the server's verdict on a sent chat message by reading its Result code. Code 0
        /// and every code other than 20012 and 20013 produce nothing. 20013 posts a "Filtered"
        /// placeholder and 20012 posts a "Blocked" placeholder to ChatMsgStore. Both placeholders
        /// use an empty nickname and pass the code on as the third argument.
        /// </summary>
        public static void ResChat(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = ObjectExtend.ToInt(responseData["Result"]);
            if (num != 0)
            {
                switch (num)
                {
                    case 20013:
                        Singleton<ChatMsgStore>.Instance.RecvChatMsg(string.Empty, "<-- Filtered -->", num);
                        return;

                    case 20012:
                        Singleton<ChatMsgStore>.Instance.RecvChatMsg(string.Empty, "<-- Blocked -->", num);
                        return;

                    // Code 1 returns early, which has the same effect as any other unlisted code.
                    case 1:
                        return;
                }
            }
        }

        /// <summary>
        /// Sends an incoming chat line to the right store entry based on its eChatType. A Chat
        /// message is stored under the sender's nickname with code 0. An All message is shown as a
        /// notice banner and also stored in chat under the localized "notice" label. System1 to
        /// System3 go to RecvSysMsg with their own type. Any other type is only logged.
        /// </summary>
        public static void ResChatResponse(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            string str = responseData["NickName"].ToString();
            int num = ObjectExtend.ToInt(responseData["Type"]);
            string message = responseData["Msg"].ToString();
            Debug.Log("[VRecv] ChatResponse NickName:" + str + ", Type:" + num + ", Msg:" + message);
            switch ((eChatType) num)
            {
                case eChatType.Chat:
                    Singleton<ChatMsgStore>.Instance.RecvChatMsg(str, message, 0);
                    break;

                case eChatType.All:
                    UIRefreshManager.Instance.ShowNotice(message);
                    // The nickname sent from the server is replaced here by the localized label
                    // wrapped in colour markup, so an All message appears in the chat list under
                    // that label instead of under its sender.
                    Singleton<ChatMsgStore>.Instance.RecvChatMsg("[c][ffaa00]" + Localization.Get("notice", true) + "[-][/c]", message, 0);
                    break;

                case eChatType.System1:
                    Singleton<ChatMsgStore>.Instance.RecvSysMsg(str, message, (eChatType) num);
                    break;

                case eChatType.System2:
                    Singleton<ChatMsgStore>.Instance.RecvSysMsg(str, message, (eChatType) num);
                    break;

                case eChatType.System3:
                    Singleton<ChatMsgStore>.Instance.RecvSysMsg(str, message, (eChatType) num);
                    break;
            }
        }

        /// <summary>
        /// Applies a chat room change. The server's RoomNumber is narrowed by ObjectExtend.ToByte,
        /// and that same byte value is passed first to the TNetPacket&lt;NetChat&gt; instance and
        /// then to ChatMsgStore.RecvChangeChannel.
        /// </summary>
        public static void ResChatRoomJoin(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            byte number = ObjectExtend.ToByte(responseData["RoomNumber"]);
            TNetPacket<NetChat>.Instance.changeRoomNumber(number);
            Debug.Log("[VRecv] ResChatRoomJoin RoomNumber:" + number.ToString());
            Singleton<ChatMsgStore>.Instance.RecvChangeChannel(number);
        }

        /// <summary>
        /// Stores the new account's serial and nickname on VAccountManager's user data, then resets
        /// the crypto key from the serial. SexType is read but not stored.
        /// </summary>
        public static void ResCreateGameUser(eNetReceiveType type, GameAction gameAction)
        {
            ActionParam param1 = gameAction.GetRequestData();
            ActionResult responseData = gameAction.GetResponseData();
            long key = responseData.Get<long>("UserSerial");
            string nickName = responseData.Get<string>("NickName");
            int num2 = responseData.Get<int>("SexType");
            Singleton<VAccountManager>.Instance.m_userData.m_userSerial = key;
            Singleton<VAccountManager>.Instance.m_userData.m_nickname = nickName;
            // The key is the serial's decimal text; for example, serial 12345 gives the string
            // "12345".
            Singleton<VGameSetting>.Instance.SetChangeCryptoKey(key.ToString());
            // The follow-up depends on the request that was sent, not on the response. Only a
            // request with ReqType 1 chains a user load.
            if (param1.IsExist("ReqType"))
            {
                int num3 = param1.Get<int>("ReqType");
                // The chained load sends ReqType 2 on ePST_LOAD_USER. Its reply goes to
                // ResLoadGameUser and its failure to OnFailLoadGameUser, both in this class.
                if (num3 == 1)
                {
                    ActionParam param2 = new ActionParam();
                    param2["ReqType"] = 2;
                    SendAction.SendTcp(ePacketSendType.ePST_LOAD_USER, param2, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResLoadGameUser), null, new Action<NetPackage>(VRecvUser.OnFailLoadGameUser), null);
                }
            }
        }

        /// <summary>
        /// Handles two independent parts of the event response. First, the relay event list decides
        /// whether the HoochiriGift is started or finished. Second, when ReqType is 0, each event
        /// in EventList is stored together with its matching rewards through SetDailyCheckList. For
        /// ReqType 3 or any other value the second part does nothing.
        /// </summary>
        public static void ResEventInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            List<VPacketEventList> tmpEventList = (List<VPacketEventList>) responseData["EventList"];
            List<VPacketEventReward> tmpRewardList = (List<VPacketEventReward>) responseData["RewardList"];
            List<VPacketRelayEventInfo> list3 = (List<VPacketRelayEventInfo>) responseData["RelayEventList"];
            // A null list, an empty list, a saved RelayRewardCnt of 4 or more, or no entry active
            // right now each end with FinishHoochiriGift. The gift is started only when all four
            // of these checks pass.
            if (list3 != null)
            {
                if (list3.Count > 0)
                {
                    int count = list3.Count;
                    VPacketRelayEventInfo info = null;
                    // The count comes from local save data, with 0 used when nothing is saved.
                    // Once it reaches 4, the gift is finished no matter what the server list
                    // holds.
                    int num3 = ObjectExtend.ToInt(VGSaveData.Get("RelayRewardCnt", 0));
                    if (num3 >= 4)
                    {
                        UIRefreshManager.Instance.FinishHoochiriGift();
                    }
                    else
                    {
                        long nowDateTime = NetTimeUtil.NowTimeStamp;
                        for (int i = 0; i < count; i++)
                        {
                            long num5 = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(list3[i]._start_date));
                            long num6 = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(list3[i]._end_date));
                            // Both ends of the window are exclusive. With start 100 and end 200, a
                            // current time of 100 or 200 does not match, but 150 does.
                            if ((nowDateTime < num6) && (nowDateTime > num5))
                            {
                                info = list3[i];
                                // The first active entry in list order wins; any later overlapping
                                // entries are ignored.
                                break;
                            }
                        }
                        if (info != null)
                        {
                            UIRefreshManager.Instance.StartHoochiriGift(info._reward_need_time);
                            // The gift's timer is always started. The HoochiriGift UI is refreshed
                            // with the entry only if that UI is open at this moment.
                            if (Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.HoochiriGift))
                            {
                                UI_HoochiriGift ui = Singleton<UI_Control>.Instance.GetScriptObj(eGUISetID.HoochiriGift).GetComponent<UI_HoochiriGift>();
                                ui.ShowUI(info);
                            }
                        }
                        else
                        {
                            UIRefreshManager.Instance.FinishHoochiriGift();
                        }
                    }
                }
                else
                {
                    UIRefreshManager.Instance.FinishHoochiriGift();
                }
            }
            else
            {
                UIRefreshManager.Instance.FinishHoochiriGift();
            }
            if (num == 0)
            {
                // Rewards are grouped by matching EvtType and keep their original order. For
                // example, events of types A and B with rewards [A, B, A] give A the first and
                // third rewards and give B the second. Each event gets a new list, and an event
                // with no matching reward gets an empty list.
                for (int j = 0; j < tmpEventList.Count; j++)
                {
                    List<VPacketEventReward> list5 = new List<VPacketEventReward>();
                    for (int m = 0; m < tmpRewardList.Count; m++)
                    {
                        if (tmpRewardList[m].EvtType == tmpEventList[j].EvtType)
                        {
                            list5.Add(tmpRewardList[m]);
                        }
                    }
                    Singleton<VUserManager>.Instance.SetDailyCheckList(tmpEventList[j].EvtType, tmpEventList[j], list5);
                }
            }
            else if (num == 3)
            {
            }
        }

        /// <summary>
        /// Only ReqType 0 is acted on: the ListEventInfo list is passed to
        /// VUserManager.SetDailyCheckInfo. Any other ReqType is ignored.
        /// </summary>
        public static void ResEventUserInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            List<VPacketUserEventInfo> tmpList = (List<VPacketUserEventInfo>) responseData["ListEventInfo"];
            if (num == 0)
            {
                Singleton<VUserManager>.Instance.SetDailyCheckInfo(tmpList);
            }
            else
            {
            }
        }

        /// <summary>
        /// Returns SendTcp's bool result. ResEventUserInfo is registered as the response handler,
        /// and the caller's success and failure callbacks are passed through unchanged.
        /// </summary>
        public static bool ReqEventUserInfo(int _reqType, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["ReqType"] = _reqType;
            return SendAction.SendTcp(ePacketSendType.ePST_EVENT_USER_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResEventUserInfo), successCallback, faillCallback, null);
        }

        public static void ResFriendshipInfo(NetPackage _package)
        {
            ActionResult responseData = _package.GetResponseData();
        }

        /// <summary>
        /// Confirms a completed in-app purchase by removing the backup purchase record under the
        /// response's Guid. This pairs with OnFailInAppBuy, which reports the record instead of
        /// removing it when the request fails with codes 20014 to 20019.
        /// </summary>
        public static void ResInAppBuy(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            string tmpId = ObjectExtend.ToNotNullString(responseData["ProductID"]);
            long key = ObjectExtend.ToLong(responseData["Guid"]);
            PurchaseMng.RemoveBackupPurchaseInfo(key);
        }

        /// <summary>
        /// The server replies to a purchase start with a ProductID and a Guid, and both are passed
        /// to PurchaseMng.inst.buy to begin the store purchase. The Guid key read here is the same
        /// key that ResInAppBuy and OnFailInAppBuy read later.
        /// </summary>
        public static void ResInAppBuyStart(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            string str = ObjectExtend.ToNotNullString(responseData["ProductID"]);
            int num = ObjectExtend.ToInt(responseData["ReqType"]);
            long guid = ObjectExtend.ToLong(responseData["Guid"]);
            PurchaseMng.inst.buy(str, guid);
        }

        /// <summary>
        /// Uses ReqType to decide what to do with the achievement list. ReqType 1 and 2 store the
        /// whole list in slot 1 or 2. ReqType 3 and 4 store one entry, chosen by ReqAssetID, in
        /// slot 1 or 2. ReqType 5 keeps only the list's count as the available-receive count.
        /// ReqType 0 does nothing.
        /// </summary>
        public static void ResLoadAchieveInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            int reqAssetID = responseData.Get<int>("ReqAssetID");
            List<VPacketAchieveInfo> myAchieveInfo = (List<VPacketAchieveInfo>) responseData["ListAchieve"];
            if (num == 0)
            {
            }
            else if (num == 1)
            {
                Singleton<VUserManager>.Instance.SetAchieveInfoList(1, myAchieveInfo);
            }
            else if (num == 2)
            {
                Singleton<VUserManager>.Instance.SetAchieveInfoList(2, myAchieveInfo);
            }
            else if ((num == 3) && (reqAssetID != 0))
            {
                // List.Find returns null when no entry has the requested AssetID, and that null is
                // what SetAChieveInfo receives.
                Singleton<VUserManager>.Instance.SetAChieveInfo(1, reqAssetID, myAchieveInfo.Find(m => m.AssetID == reqAssetID));
            }
            else if ((num == 4) && (reqAssetID != 0))
            {
                Singleton<VUserManager>.Instance.SetAChieveInfo(2, reqAssetID, myAchieveInfo.Find(m => m.AssetID == reqAssetID));
            }
            else if (num == 5)
            {
                int count = myAchieveInfo.Count;
                Singleton<VUserManager>.Instance.GetAvailableRecvCount = count;
            }
        }

        /// <summary>
        /// Copies each key/value entry in ListParam into VGConfig, in array order. An entry is
        /// skipped when either its key or its value is null or empty; for example, Key "a" with
        /// Value "" is not applied.
        /// </summary>
        public static void ResLoadConfigInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            ActionResult[] list = (ActionResult[]) responseData["ListParam"];
            foreach (ActionResult result2 in list)
            {
                string key = (string) result2["Key"];
                string str2 = (string) result2["Value"];
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(str2))
                {
                    Singleton<VGConfig>.Instance.Set(key, str2);
                }
            }
        }

        /// <summary>
        /// Only a response with ReqPlayerID 0 is loaded into VFieldManager. Field info for any
        /// other player ID is read and then dropped.
        /// </summary>
        public static void ResLoadFieldInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            VDataFieldInfo fieldInfo = (VDataFieldInfo) responseData["VDataFieldInfo"];
            if (reqPLayerID == 0L)
            {
                Singleton<VFieldManager>.Instance.NetLoadData(fieldInfo);
            }
        }

        /// <summary>
        /// Unlike ResLoadFieldInfo, this handler does not check ReqPlayerID. Any mart info that is
        /// not null is stored.
        /// </summary>
        public static void ResLoadFMartInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            VPacketFMartInfo martInfo = (VPacketFMartInfo) responseData["VPacketFMartInfo"];
            if (martInfo != null)
            {
                Singleton<VFieldManager>.Instance.SetMartInfo(martInfo);
            }
        }

        /// <summary>
        /// Only ReqType 3 starts the intro; any other value does nothing. ResServerNotify's code
        /// 1001 also calls IntroStart.
        /// </summary>
        public static void ResLoadGameUser(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            if (num == 3)
            {
                GameManager.Instance.IntroStart();
            }
        }

        /// <summary>
        /// Only ReqPlayerID 0 is applied. When both ReqInvenType and ReqItemSerial are 0 the whole
        /// equipment list is reloaded; otherwise it is merged in as an update. For example,
        /// ReqInvenType 0 with ReqItemSerial 555 takes the update path.
        /// </summary>
        public static void ResLoadItemEquip(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            int reqInvenType = responseData.Get<int>("ReqInvenType");
            long reqItemSerial = responseData.Get<long>("ReqItemSerial");
            List<VDataEquipInfo> itemEquipInfo = (List<VDataEquipInfo>) responseData["ListEquipItem"];
            if (reqPLayerID == 0L)
            {
                // Both fields must be zero for a full load. A single nonzero value is enough to
                // make the response a partial update.
                if ((reqInvenType == 0) && (reqItemSerial == 0L))
                {
                    Singleton<VEquipManager>.Instance.NetLoadData(itemEquipInfo);
                }
                else
                {
                    Singleton<VEquipManager>.Instance.NetUpdateData(itemEquipInfo);
                }
            }
        }

        /// <summary>
        /// Only ReqPlayerID 0 is applied. A full load (both zero) reloads items and materials
        /// together. ReqInvenType 3 updates only materials. Any other case updates only normal
        /// items.
        /// </summary>
        public static void ResLoadItemNormal(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            int reqInvenType = responseData.Get<int>("ReqInvenType");
            long reqItemSerial = responseData.Get<long>("ReqItemSerial");
            List<VDataItemInfo> itemInfo = (List<VDataItemInfo>) responseData["ListNormalItem"];
            List<VDataMaterialInfo> materialInfo = (List<VDataMaterialInfo>) responseData["ListMaterialItem"];
            if (reqPLayerID == 0L)
            {
                if ((reqInvenType == 0) && (reqItemSerial == 0L))
                {
                    Singleton<VItemManager>.Instance.NetLoadData(itemInfo);
                    Singleton<VMaterialManager>.Instance.NetLoadData(materialInfo);
                }
                else if (reqInvenType == 3)
                {
                    Singleton<VMaterialManager>.Instance.NetUpdateData(materialInfo);
                }
                else
                {
                    Singleton<VItemManager>.Instance.NetUpdateData(itemInfo);
                }
            }
        }

        /// <summary>
        /// ReqType 0 replaces the mail list, ReqType 1 merges the received mails in, and any other
        /// value is ignored. ReqLastMailID is read but does not affect the outcome.
        /// </summary>
        public static void ResLoadMailInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            long num2 = responseData.Get<long>("ReqLastMailID");
            List<VPacketMailInfo> list = (List<VPacketMailInfo>) responseData["ListMailInfo"];
            switch (num)
            {
                case 0:
                    Singleton<VMailManager>.Instance.NetLoadData(list);
                    break;

                case 1:
                    Singleton<VMailManager>.Instance.NetUpdateData(list);
                    break;
            }
        }

        /// <summary>
        /// Only ReqPlayerID 0 is applied. ReqUniqID 0 reloads all party skills; any other ID merges
        /// the list as an update.
        /// </summary>
        public static void ResLoadPartySkill(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            long reqUniqID = responseData.Get<long>("ReqUniqID");
            List<VPacketPartySkill> tmpList = (List<VPacketPartySkill>) responseData["ListPartySkill"];
            if (reqPLayerID == 0L)
            {
                if (reqUniqID == 0L)
                {
                    Singleton<VMPartySkill>.Instance.NetLoadData(tmpList);
                }
                else
                {
                    Singleton<VMPartySkill>.Instance.NetUpdateData(tmpList);
                }
            }
        }

        /// <summary>
        /// This handler does not check the player ID. Deck type 0 with index 0 reloads every deck,
        /// and any other pair, for example type 0 with index 2, updates instead.
        /// </summary>
        public static void ResLoadPlayerDeck(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int reqDeckType = responseData.Get<int>("ReqDeckType");
            int reqDeckIndex = responseData.Get<int>("ReqDeckIndex");
            List<VDataPlayerDeck> tmpList = (List<VDataPlayerDeck>) responseData["ListPlayerDeck"];
            if ((reqDeckType == 0) && (reqDeckIndex == 0))
            {
                Singleton<VPlayerManager>.Instance.m_partyDeck.NetLoadData(tmpList);
            }
            else
            {
                Singleton<VPlayerManager>.Instance.m_partyDeck.NetUpdateData(tmpList);
            }
        }

        /// <summary>
        /// Unit data is applied only when the list is not empty and ReqPlayerID is 0. Skin info is
        /// applied separately, whenever the ListUnitSkinItem key is present, even if the unit part
        /// was skipped.
        /// </summary>
        public static void ResLoadPlayerUnit(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            long reqUniqSerial = responseData.Get<long>("ReqUniqSerial");
            List<VDataPlayerUnit> tmpList = (List<VDataPlayerUnit>) responseData["ListPlayerUnit"];
            if ((tmpList.Count > 0) && (reqPLayerID == 0L))
            {
                if (reqUniqSerial == 0L)
                {
                    // VCoffinManager.LoadData is called only after VPlayerManager has loaded the
                    // full unit list, and only on the full-load path. A partial update does not
                    // call it.
                    Singleton<VPlayerManager>.Instance.NetLoadData(tmpList);
                    Singleton<VCoffinManager>.Instance.LoadData();
                }
                else
                {
                    // In a partial update, each returned unit is applied one at a time. No other
                    // units are touched.
                    foreach (VDataPlayerUnit unit in tmpList)
                    {
                        Singleton<VPlayerManager>.Instance.NetUpdateUnit(unit);
                    }
                }
            }
            if (responseData.IsExist("ListUnitSkinItem"))
            {
                List<VPacketUnitSkinItem> skinInfo = (List<VPacketUnitSkinItem>) responseData["ListUnitSkinItem"];
                Singleton<VMSkin>.Instance.LoadSkinInfo(skinInfo);
            }
        }

        /// <summary>
        /// Refreshes the PvP matching list. A non-null opponent packet is passed along; otherwise
        /// the parameterless overload is called. ReqType and ReqPlayerID are read but do not change
        /// the outcome.
        /// </summary>
        public static void ResPvpRankUser(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            long num2 = responseData.Get<long>("ReqPlayerID");
            VPacketPvpRankUser pvpUserInfo = (VPacketPvpRankUser) responseData["VPacketPvpRankUser"];
            if (pvpUserInfo != null)
            {
                Singleton<VPvPManager>.Instance.RefreshMatchingList(pvpUserInfo);
            }
            else
            {
                Singleton<VPvPManager>.Instance.RefreshMatchingList();   // no opponent: the game's own made-up one
            }
        }

        /// <summary>
        /// Builds a new scout info object from the four response fields and passes it to
        /// VUserManager.Init, whatever the ReqType.
        /// </summary>
        public static void ResLoadScoutInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int reqType = responseData.Get<int>("ReqType");
            VPacketScoutInfo vScoutInfo = new VPacketScoutInfo();
            vScoutInfo.uID = responseData.Get<long>("uID");
            vScoutInfo.SlotData1 = responseData.Get<string>("SlotData1");
            vScoutInfo.SlotData2 = responseData.Get<string>("SlotData2");
            vScoutInfo.ScoutList = responseData.Get<string>("ScoutList");
            Singleton<VUserManager>.Instance.Init(vScoutInfo);
        }

        /// <summary>
        /// Only ReqType 0 is applied. The cached board is replaced, both comment lists are cleared
        /// and refilled in server order, and the first entry of the good list is recorded as the
        /// unit's best comment. NewCount and GoodCount are read but not stored.
        /// </summary>
        public static void ResUnitBoardInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            int num2 = responseData.Get<int>("CharAID");
            int num3 = responseData.Get<int>("NewCount");
            int num4 = responseData.Get<int>("GoodCount");
            VPacketUnitBoard_User user = (VPacketUnitBoard_User) responseData["BoardInfo"];
            List<VPacketUnitBoardText> list = (List<VPacketUnitBoardText>) responseData["TextNewList"];
            List<VPacketUnitBoardText> list2 = (List<VPacketUnitBoardText>) responseData["TextGoodList"];
            if (num == 0)
            {
                Singleton<VUserManager>.Instance.tempMyUnitBoard = user;
                // The lists are cleared first, so a second response replaces the cached comments
                // instead of appending to them.
                Singleton<VUserManager>.Instance.tempUnitBoardGoodList.Clear();
                for (int i = 0; i < list2.Count; i++)
                {
                    Singleton<VUserManager>.Instance.tempUnitBoardGoodList.Add(list2[i]);
                    // Index 0 is the first comment in the server's order. An empty good list means
                    // no best comment is inserted for that CharAID.
                    if (i == 0)
                    {
                        Singleton<VPlayerManager>.Instance.InsertBestComment(num2, list2[i].Message);
                    }
                }
                Singleton<VUserManager>.Instance.tempUnitBoardNewList.Clear();
                for (int j = 0; j < list.Count; j++)
                {
                    Singleton<VUserManager>.Instance.tempUnitBoardNewList.Add(list[j]);
                }
            }
        }

        /// <summary>
        /// CharAID 0 reloads all unit elements, and any other CharAID merges the element list as an
        /// update. The intimacy list goes to VFriendshipManager.NetLoadData in both cases.
        /// </summary>
        public static void ResLoadUnitElement(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int reqCharAID = responseData.Get<int>("ReqCharAID");
            int reqAssetID = responseData.Get<int>("ReqAssetID");
            int reqType = responseData.Get<int>("ReqType");
            List<VPacketUnitIntimacy> tmpIntimacyList = (List<VPacketUnitIntimacy>) responseData["ListUnitIntimacy"];
            List<VDataUnitElement> tmpElementList = (List<VDataUnitElement>) responseData["ListUnitElement"];
            if (reqCharAID == 0)
            {
                Singleton<VMUnitElement>.Instance.NetLoadData(tmpElementList);
                Singleton<VFriendshipManager>.Instance.NetLoadData(tmpIntimacyList);
            }
            else
            {
                Singleton<VMUnitElement>.Instance.NetUpdateData(tmpElementList);
                Singleton<VFriendshipManager>.Instance.NetLoadData(tmpIntimacyList);
            }
        }

        /// <summary>
        /// The whole response object is passed to VUserManager, which picks out the fields it
        /// needs.
        /// </summary>
        public static void ResLoadUserInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            Singleton<VUserManager>.Instance.NetLoadData(responseData);
        }

        /// <summary>
        /// Whatever the ReqType, the only effect is that a non-null VPacketUserPvp replaces
        /// VPvPManager.myInfo. A null value leaves the previous info in place.
        /// </summary>
        public static void ResLoadUserPvpInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            switch (responseData.Get<int>("ReqType"))
            {
                case 0:
                    break;

                case 1:
                    break;
            }
            VPacketUserPvp pvpData = (VPacketUserPvp) responseData["VPacketUserPvp"];
            if (pvpData != null)
            {
                Singleton<VPvPManager>.Instance.myInfo = pvpData;
            }
        }

        /// <summary>
        /// Passes the save values to VGSaveData when the list is not null. The second argument is
        /// true exactly when ReqStrKey is null or empty; for example, "" gives true and "PlayTime"
        /// gives false.
        /// </summary>
        public static void ResLoadUserSaveInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long reqPLayerID = responseData.Get<long>("ReqPlayerID");
            string reqStrKey = responseData.Get<string>("ReqStrKey");
            List<VPacketUserSaveValue> list = (List<VPacketUserSaveValue>) responseData["ListUserSaveValue"];
            if (list != null)
            {
                Singleton<VGSaveData>.Instance.NetLoadData(list, string.IsNullOrEmpty(reqStrKey));
            }
        }

        /// <summary>
        /// ReqType 0 clears the stored cube reward records before setting the new ones, so no
        /// earlier records remain. ReqType 1 refreshes the records in place. Any other value is
        /// ignored, and ZoneAID does not affect the outcome.
        /// </summary>
        public static void ResLoadZoneRecord(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            int num2 = responseData.Get<int>("ZoneAID");
            List<VPacketZoneRecord> tmpCubeRewardData = (List<VPacketZoneRecord>) responseData["ListZoneRecord"];
            if (num == 0)
            {
                Singleton<VFieldRewardManager>.Instance.ClearInfos();
                Singleton<VFieldRewardManager>.Instance.SetCubeRewardInfo(tmpCubeRewardData);
            }
            else if (num == 1)
            {
                Singleton<VFieldRewardManager>.Instance.RefreshCubeRewardInfo(tmpCubeRewardData);
            }
        }

        /// <summary>
        /// Applies purchased pay items. With ReqAssetID 0 the whole list is stored; otherwise one
        /// item is recorded and the shop purchase flow follows (success popup, mail reload, shop
        /// refresh). In both cases every listed item is then checked against the billing table, and
        /// package effects are applied. A null list does nothing at all.
        /// </summary>
        public static void ResPayItemInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            // The int field is widened into a long. Its only role is to choose between a full
            // store (0) and a single-item purchase (nonzero).
            long reqAssetID = responseData.Get<int>("ReqAssetID");
            List<VPacketPayItemInfo> list = (List<VPacketPayItemInfo>) responseData["ListPayItemInfo"];
            if (list != null)
            {
                if (reqAssetID == 0L)
                {
                    Singleton<VUserManager>.Instance.SetPayInfos(list);
                }
                else
                {
                    Singleton<VUserManager>.Instance.SetPayInfo(reqAssetID, list);
                    CommonPopupManager.Instance.SimpleError("msg_purchaseSuccess");
                    // The mail reload uses SendLoadMail with type 1. Its completion callback
                    // ignores the package it receives and only asks the UI to refresh the shop's
                    // mail count.
                    Singleton<VMailManager>.Instance.SendLoadMail(1, new Action<NetPackage>(_package => Singleton<UI_Control>.Instance.SendMessageUI("RefreshShopMailCount")));
                    Singleton<UI_Control>.Instance.SendMessageUI("RefreshShop");
                }
                // Slot sizes come from config, and the literal numbers are defaults used when a
                // key is missing. For example, with no Package2_CharInven entry, cart_chara is 10.
                int back1_slot = Singleton<VGConfig>.Instance.GetInt("Package1_EquipInven", 5);
                int back1_inventory = Singleton<VGConfig>.Instance.GetInt("Package1_ItemInven", 5);
                int cart_slot = Singleton<VGConfig>.Instance.GetInt("Package2_EquipInven", 5);
                int cart_chara = Singleton<VGConfig>.Instance.GetInt("Package2_CharInven", 10);
                int cart_inventory = Singleton<VGConfig>.Instance.GetInt("Package2_ItemInven", 5);
                bool isUpdateLimit = false;
                for (int i = 0; i < list.Count; i++)
                {
                    // The billing row is found by the item's AssetID. Items with no row are
                    // skipped, and so are rows whose _strID matches none of the package names
                    // below.
                    GameAsset.T_Shop_Billing billingContractShopData = Singleton<GameAsset.AssetManager>.Instance.shop_Billing.FindID(list[i].AssetID);
                    if (billingContractShopData != null)
                    {
                        string strID = billingContractShopData._strID;
                        if (strID == "PACKAGE_STARTUP_1")
                        {
                            isUpdateLimit = true;
                            Singleton<VUserManager>.Instance.SetBonusSlot1(back1_slot, back1_inventory);
                        }
                        else if (strID == "PACKAGE_STARTUP_2")
                        {
                            isUpdateLimit = true;
                            // The values are read in the order equip, char, item but passed to
                            // SetBonusSlot2 as equip, item, char.
                            Singleton<VUserManager>.Instance.SetBonusSlot2(cart_slot, cart_inventory, cart_chara);
                        }
                        else if (strID == "PACKAGE_NOADS")
                        {
                            Singleton<VUserManager>.Instance.SetNoAdsMode(true);
                        }
                        else if (strID == "PACKAGE_MAPDETAIL")
                        {
                            Singleton<VUserManager>.Instance.SetMapDetailMode(true);
                        }
                        else if (strID == "PACKAGE_CART")
                        {
                            // PACKAGE_CART turns on the same no-ads mode that PACKAGE_NOADS does.
                            Singleton<VUserManager>.Instance.SetNoAdsMode(true);
                        }
                    }
                }
                // Only the two startup packages set this flag, so RefreshData runs at most once,
                // after the loop. A list that holds only PACKAGE_NOADS does not trigger it.
                if (isUpdateLimit)
                {
                    Singleton<VUserManager>.Instance.m_userInfo.RefreshData();
                }
            }
        }

        /// <summary>
        /// Passes the ranker list to VPvPManager together with the start index and count echoed
        /// back by the server. A null list is ignored.
        /// </summary>
        public static void ResPvpRankInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int start = responseData.Get<int>("ReqStartIndex");
            int count = responseData.Get<int>("ReqCount");
            List<VPacketPvpRankUser> it = (List<VPacketPvpRankUser>) responseData["PvpRankUserList"];
            if (it != null)
            {
                Singleton<VPvPManager>.Instance.SetRankerInfo(it, start, count);
            }
        }

        public static void ResPvpRankUserInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            if (responseData.Get<int>("RankNum") > 0)
            {
                VPacketPvpRankUser user = (VPacketPvpRankUser) responseData["PvpRankUserData"];
                if (user != null)
                {
                }
            }
        }

        public static void ResPvpHistoryUserInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int historyID = responseData.Get<int>("ReqHistoryID");
            if (historyID > 0)
            {
                VPacketPvpRankUser user = (VPacketPvpRankUser) responseData["PvpRankUserData"];
                if (user != null)
                {
                }
            }
        }

        /// <summary>
        /// Same pattern as ResPvpRankInfo, for PvP history: the list plus its start index and
        /// count, ignored when null.
        /// </summary>
        public static void ResPvpHistoryList(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int start = responseData.Get<int>("ReqStartIndex");
            int count = responseData.Get<int>("ReqCount");
            List<VPacketPvpHistory> it = (List<VPacketPvpHistory>) responseData["PvpHistoryList"];
            if (it != null)
            {
                Singleton<VPvPManager>.Instance.SetHistoryInfo(it, start, count);
            }
        }

        /// <summary>
        /// Recomputes whether the GRADE_5_UP rate-up event is running. The flag is turned off first
        /// and then turned on again only if an entry of that type is active right now. If the list
        /// is null, the flag is left exactly as it was.
        /// </summary>
        public static void ResServerEventInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("ReqType");
            List<VPacketEventPercentage> list = (List<VPacketEventPercentage>) responseData["ServerEventList"];
            if (list != null)
            {
                // Clearing the flag first lets an event that has just ended switch off, even
                // though the loop below can only switch it on.
                UIRefreshManager.Instance.SoulRateUpEventOn(false);
                long nowDateTime = NetTimeUtil.NowTimeStamp;
                List<string> list2 = new List<string>();
                for (int i = 0; i < list.Count; i++)
                {
                    long num3 = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(list[i]._start_date));
                    long num4 = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(list[i]._end_date));
                    // The window ends are exclusive, as in ResEventInfo. Each event type is
                    // counted only the first time an active entry of it is seen, so a second
                    // active GRADE_5_UP entry is skipped.
                    if (((nowDateTime < num4) && (nowDateTime > num3)) && !list2.Contains(list[i]._event_type))
                    {
                        list2.Add(list[i]._event_type);
                        if (list[i]._event_type == "GRADE_5_UP")
                        {
                            UIRefreshManager.Instance.SoulRateUpEventOn(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts on codes the server pushes; any code other than the four handled here is ignored.
        /// 1000 (0x3e8) marks that network loading has started. 1001 marks loading as complete and
        /// starts the intro. 2001 clears account data and restarts the application. 2002 shows a
        /// confirm popup whose action is ApplicationQuit_Confirm.
        /// </summary>
        public static void ResServerNotify(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            switch (responseData.Get<int>("ServerCode"))
            {
                case 0x3e8:
                    Singleton<VUserManager>.Instance.m_netStartLoading = true;
                    Singleton<VUserManager>.Instance.m_netLoadingComplete = false;
                    return;

                case 0x3e9:
                    Singleton<VUserManager>.Instance.m_netStartLoading = false;
                    Singleton<VUserManager>.Instance.m_netLoadingComplete = true;
                    Singleton<VUserManager>.Instance.m_loadGameUserData = true;
                    // When tutorial skip is set, the scenario ID is raised to at least 3 before
                    // IntroStart is called. For example, 1 becomes 3, while 5 stays 5.
                    if (Singleton<VUserManager>.Instance.m_tutorialSkip && (Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_scenarioID < 3))
                    {
                        Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_scenarioID = 3;
                    }
                    GameManager.Instance.IntroStart();
                    return;

                case 0x7d1:
                    Singleton<VAccountManager>.Instance.ClearData();
                    GameManager.Instance.ApplicationRestart(true);
                    return;

                case 0x7d2:
                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, Localization.Get("error_network_fail", true), new Action(GameManager.Instance.ApplicationQuit_Confirm), null, string.Empty, string.Empty, string.Empty, string.Empty);
                    return;
            }
        }

        /// <summary>
        /// Applies the server's answer to a board update, chosen by CmdType. 1 sets the cached
        /// board's grade, 2 updates a comment's like count, and 3 appends a new comment. These
        /// match the CmdType values sent by ReqUnitBoardRating, ReqUnitBoardCommantLike and
        /// ReqUnitBoardWriteText. Cases 1 and 2 rely on the cached board and lists filled by
        /// ResUnitBoardInfo.
        /// </summary>
        public static void ResUpdateBoardInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("CmdType");
            int num2 = responseData.Get<int>("CharAID");
            string str = responseData.Get<string>("StrParam1");
            string str2 = responseData.Get<string>("StrParam2");
            responseData.Get<string>("StrParam3");
            switch (num)
            {
                case 1:
                    // The grade is applied only when the response's CharAID matches the cached
                    // board. A mismatch is logged and the grade is dropped.
                    if (Singleton<VUserManager>.Instance.tempMyUnitBoard.CharAID == num2)
                    {
                        // The grade comes from StrParam2 converted to a float, even though the
                        // rating request sends its value in StrParam1.
                        Singleton<VUserManager>.Instance.tempMyUnitBoard.Grade = ObjectExtend.ToFloat(str2);
                    }
                    else
                    {
                        Debug.LogError("not matched unit board info to AID");
                    }
                    break;

                case 2:
                    // StrParam1 is parsed as the comment's uID. Both lists are searched because
                    // the same comment can appear in the new list and the good list, and every
                    // match in either list gets the same new count.
                    for (int i = 0; i < Singleton<VUserManager>.Instance.tempUnitBoardNewList.Count; i++)
                    {
                        if (Singleton<VUserManager>.Instance.tempUnitBoardNewList[i].uID == ObjectExtend.ToLong(str))
                        {
                            Singleton<VUserManager>.Instance.tempUnitBoardNewList[i].GoodCount = ObjectExtend.ToInt(str2);
                        }
                    }
                    for (int j = 0; j < Singleton<VUserManager>.Instance.tempUnitBoardGoodList.Count; j++)
                    {
                        if (Singleton<VUserManager>.Instance.tempUnitBoardGoodList[j].uID == ObjectExtend.ToLong(str))
                        {
                            Singleton<VUserManager>.Instance.tempUnitBoardGoodList[j].GoodCount = ObjectExtend.ToInt(str2);
                        }
                    }
                    break;

                case 3:
                {
                    // StrParam2 holds the new comment as JSON. It is added at the end of the new
                    // list; the good list is not changed.
                    VPacketUnitBoardText item = JsonUtility.FromJson<VPacketUnitBoardText>(str2);
                    Singleton<VUserManager>.Instance.tempUnitBoardNewList.Add(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Callbacks are optional and default to null. The ePST_UP_ACHIEVE reply goes to
        /// ResLoadAchieveInfo, which interprets the ReqType values 0 to 5.
        /// </summary>
        public static bool ReqLoadAchieveInfo(int _reqType, int _reqAssetID, Action<NetPackage> successCallback = null, Action<NetPackage> faillCallback = null)
        {
            ActionParam param1 = new ActionParam();
            param1["ReqType"] = _reqType;
            param1["ReqAssetID"] = _reqAssetID;
            return SendAction.SendTcp(ePacketSendType.ePST_UP_ACHIEVE, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResLoadAchieveInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// The asset ID is sent as CharAID. StrParam1 and StrParam2 are the same fixed strings on
        /// every call, and the reply is handled by ResUnitBoardInfo.
        /// </summary>
        public static bool ReqLoadBoardInfo(int _reqType, int _reqAssetID, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["ReqType"] = _reqType;
            param1["CharAID"] = _reqAssetID;
            param1["StrParam1"] = "3";
            param1["StrParam2"] = "50";
            return SendAction.SendTcp(ePacketSendType.ePST_BOARD_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResUnitBoardInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// Returns SendTcp's result. The reply goes to ResEventInfo, which handles the relay gift
        /// and, for ReqType 0, the daily check lists.
        /// </summary>
        public static bool ReqLoadEventInfo(int _reqType, int _reqAssetID, Action<NetPackage> successCallback = null, Action<NetPackage> faillCallback = null)
        {
            ActionParam param1 = new ActionParam();
            param1["ReqType"] = _reqType;
            param1["ReqAssetID"] = _reqAssetID;
            return SendAction.SendTcp(ePacketSendType.ePST_EVENT_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResEventInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// The reply goes to ResServerEventInfo, which sets the GRADE_5_UP rate-up flag.
        /// </summary>
        public static bool ReqServerEventInfo(int _reqType, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["ReqType"] = _reqType;
            return SendAction.SendTcp(ePacketSendType.ePST_EVENT_SERVER_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResServerEventInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// CmdType 2 marks a like. The comment's uID is sent as decimal text in StrParam1, and
        /// ResUpdateBoardInfo converts it back with ObjectExtend.ToLong to find the comment.
        /// </summary>
        public static bool ReqUnitBoardCommantLike(int _aID, long _uID, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = 2;
            param1["CharAID"] = _aID;
            param1["StrParam1"] = _uID.ToString();
            return SendAction.SendTcp(ePacketSendType.ePST_UP_BOARD_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResUpdateBoardInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// CmdType 1 marks a rating. The rating is sent as text in StrParam1, and
        /// ResUpdateBoardInfo matches the reply against the cached board by CharAID.
        /// </summary>
        public static bool ReqUnitBoardRating(int _aID, int _rating, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = 1;
            param1["CharAID"] = _aID;
            param1["StrParam1"] = _rating.ToString();
            return SendAction.SendTcp(ePacketSendType.ePST_UP_BOARD_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResUpdateBoardInfo), successCallback, faillCallback, null);
        }

        /// <summary>
        /// CmdType 3 marks a new comment. The raw message text goes in StrParam1, and the reply's
        /// StrParam2 is expected to hold the stored comment as JSON.
        /// </summary>
        public static bool ReqUnitBoardWriteText(int _aID, string _message, Action<NetPackage> successCallback, Action<NetPackage> faillCallback)
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = 3;
            param1["CharAID"] = _aID;
            param1["StrParam1"] = _message;
            return SendAction.SendTcp(ePacketSendType.ePST_UP_BOARD_INFO, param1, true, new Action<eNetReceiveType, GameAction>(VRecvUser.ResUpdateBoardInfo), successCallback, faillCallback, null);
        }

        public static void ResUpdateFieldInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        public static void ResUpdateItemEquip(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        public static void ResUpdateItemNormal(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        /// <summary>
        /// Only CmdType 1 is acted on. If StrParam1 holds reward JSON, it is parsed and received.
        /// The mail is then deleted whether or not a reward was present, and an open MailBox UI is
        /// marked dirty so it redraws.
        /// </summary>
        public static void ResUpdateMailInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("CmdType");
            long _mailID = responseData.Get<long>("MailID");
            string str = responseData.Get<string>("StrParam1");
            responseData.Get<string>("StrParam2");
            responseData.Get<string>("StrParam3");
            if (num == 1)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    // When the JSON does not parse into a reward, no reward is received, but the
                    // mail is still deleted.
                    VNetwork.CRewardData data = MathUtils.ParseJson<VNetwork.CRewardData>(str);
                    if (data != null)
                    {
                        Singleton<VRewardManager>.Instance.Receive(data);
                    }
                }
                Singleton<VMailManager>.Instance.DeleteMail(_mailID);
                if (Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.MailBox))
                {
                    Singleton<UI_Control>.Instance.GetScriptObj(eGUISetID.MailBox).GetComponent<UI_MailBox>().SetDirty();
                }
            }
        }

        public static void ResUpdatePartySkill(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        public static void ResUpdatePlayerDeck(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        public static void ResUpdatePlayerUnit(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        /// <summary>
        /// Only CmdType 1 is applied, setting VPvPManager.totRecvAbleDefenceCount to ResultParam.
        /// Any other CmdType leaves that count unchanged.
        /// </summary>
        public static void ResUpdatePvpHistory(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("CmdType");
            int num2 = responseData.Get<int>("ResultParam");
            if (num != 1)
            {
            }
            else
            {
                int num3 = num2;
                Singleton<VPvPManager>.Instance.totRecvAbleDefenceCount = num2;
            }
        }

        public static void ResUpdateUnitElement(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
        }

        /// <summary>
        /// CmdType 2 saves the play time from StrParam2 into local save data. CmdType 3 compares
        /// two login timestamps and reports a day change. CmdType 1 and any other value do nothing.
        /// </summary>
        public static void ResUpdateUserInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            long num = responseData.Get<int>("CmdType");
            string str = responseData.Get<string>("StrParam1");
            string str2 = responseData.Get<string>("StrParam2");
            responseData.Get<string>("StrParam3");
            if (num != 1L)
            {
                if (num == 2L)
                {
                    int num2 = ObjectExtend.ToInt(str2);
                    VGSaveData.Set("PlayTime", num2);
                }
                else if (num == 3L)
                {
                    long reqLogintimestamp = ObjectExtend.ToLong(str);
                    long todayLogintimestamp = ObjectExtend.ToLong(str2);
                    // A day change is reported only when both timestamps are nonzero and differ.
                    // For example, 100 and 100 do nothing, while 100 and 86500 call SetChangeDay
                    // with the time converted from 86500.
                    if (((reqLogintimestamp != 0L) && (todayLogintimestamp != 0L)) && (reqLogintimestamp != todayLogintimestamp))
                    {
                        DateTime dateTime = NetTimeUtil.TimeFromTimestamp(todayLogintimestamp);
                        Singleton<VUserManager>.Instance.SetChangeDay(dateTime);
                    }
                }
            }
        }

        public static void ResUpdateUserPvpInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("CmdType");
            string str = responseData.Get<string>("StrParam1");
            string str2 = responseData.Get<string>("StrParam2");
        }

        /// <summary>
        /// Stores one save entry (key, value and SaveType) in VGSaveData. A response with a null or
        /// empty StrKey is ignored, and CmdType does not affect the outcome.
        /// </summary>
        public static void ResUpdateUserSaveInfo(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            int i = responseData.Get<int>("CmdType");
            string key = responseData.Get<string>("StrKey");
            string str2 = responseData.Get<string>("StrValue");
            int num3 = responseData.Get<int>("SaveType");
            if (!string.IsNullOrEmpty(key))
            {
                VPacketUserSaveValue value2 = new VPacketUserSaveValue();
                value2.StrKey = key;
                value2.StrValue = str2;
                value2.SaveType = num3;
                Singleton<VGSaveData>.Instance.AddData(value2);
            }
        }

        /// <summary>
        /// Parses RewardJson into a reward packet and receives each reward in list order. Every
        /// reward is passed the same packet-level resultStr1 along with its own fields, and an
        /// empty rewardList receives nothing.
        /// </summary>
        public static void RecvRequestReward(eNetReceiveType type, GameAction gameAction)
        {
            ActionResult responseData = gameAction.GetResponseData();
            string str = responseData.Get<string>("RewardJson");
            VNetwork.CUserRewardPacket packet = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(str);
            foreach (VNetwork.CRewardData data in packet.rewardList)
            {
                Singleton<VRewardManager>.Instance.Receive(data.rewardType, data.assetID, data.value, data.itemId, data.resultStr, packet.resultStr1);
            }
        }

        /// <summary>
        /// Asks for one table row by table name, with the asset ID sent as decimal text and CmdType
        /// fixed at 1. No callbacks are passed.
        /// </summary>
        public static void Req_AssetData(string _reqTableName, int _reqAssetID)
        {
            ActionParam param1 = new ActionParam();
            param1["CmdType"] = 1;
            param1["StrParam1"] = _reqTableName;
            param1["StrParam2"] = _reqAssetID.ToString();
            SendAction.SendTcp(ePacketSendType.ePST_LOAD_ASSET, param1, true, null, null, null, null);
        }

        /// <summary>
        /// Applies asset table updates sent by the server. A null list is logged as an error and
        /// nothing is applied. Otherwise each entry is handled on its own: an unknown table name or
        /// empty JSON is logged and skipped without stopping the loop. Type 1 replaces the table
        /// from a JSON list, type 2 applies a single JSON record, and any other type is passed over
        /// without a log.
        /// </summary>
        public static void Load_AssetData(eNetReceiveType type, GameAction gameAction)
        {
            object obj2;
            ActionResult responseData = gameAction.GetResponseData();
            int num = responseData.Get<int>("CmdType");
            string str = responseData.Get<string>("StrParam1");
            string str2 = responseData.Get<string>("StrParam2");
            List<VPacketUpdateAsset> list = (List<VPacketUpdateAsset>) responseData["ListUpdateAsset"];
            if (list == null)
            {
                Debug.LogErrorFormat("[Load_AssetData] PacketList is null. cmdType={0}, strParam1={1}, strParam2={2}", new object[] { num, str, str2 });
            }
            else
            {
                // The switch only copies parameters into locals and has no effect on which assets
                // are applied below.
                switch (num)
                {
                    case 0:
                    {
                        string str3 = str;
                        break;
                    }
                    case 1:
                    {
                        string str4 = str;
                        int num2 = ObjectExtend.ToInt(str2);
                        break;
                    }
                }
                foreach (VPacketUpdateAsset asset in list)
                {
                    GameAsset.IAssetHelper helper;
                    // The table is looked up by name through AssetManager's indexer and then used
                    // through the IAssetHelper interface for both update kinds.
                    obj2 = Singleton<GameAsset.AssetManager>.Instance[asset.tbName];
                    if (obj2 == null)
                    {
                        Debug.LogErrorFormat("[Load_AssetData] assetInfo is null. cmdType={0}, strParam1={1}, strParam2={2}, tbName={3}, type={4}, strJson={5}", new object[] { num, str, str2, asset.tbName, asset.type, asset.strJson });
                        continue;
                    }
                    if (string.IsNullOrEmpty(asset.strJson))
                    {
                        Debug.LogErrorFormat("[Load_AssetData] strJson is null. cmdType={0}, strParam1={1}, strParam2={2}, tbName={3}, type={4}, strJson={5}", new object[] { num, str, str2, asset.tbName, asset.type, asset.strJson });
                        continue;
                    }
                    if (asset.type == 1)
                    {
                        helper = obj2 as GameAsset.IAssetHelper;
                        helper.SetJsonList(asset.strJson);
                        continue;
                    }
                    if (asset.type == 2)
                    {
                        helper = obj2 as GameAsset.IAssetHelper;
                        helper.SetJsonData(asset.strJson);
                    }
                }
            }
        }
    }
}
