/*
 * Runs the two-stage client start-up against the account server, a version check and then a login
 * authentication, and picks the game server to connect to. VResVersionData and VResAuthData hold
 * the replies, and VHttpContext tracks a single in-flight HTTP request with its callbacks.
 * VNetAccount holds the shared state: the version reply, the account host, the recommended server
 * and the server and user lists. A login goes Send_LoginAuth, then ResAccountAuthLogin, which
 * checks ban, service and minimum version, parses the user list before the server list, selects a
 * game server, stores the token and ends in SetAuth_OK.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HFramework;
using HFramework.Net;
using VGameData;

namespace VGameData
{
    /// <summary>
    ///  1단계 : 버전체크 (통신 기반 시스템)
    ///  2단계 : 로그인 인증 (계정 베이스).
    /// </summary>
    internal class VResVersionData
    {

        /// <summary>
        /// rtnCode stays 0 until a reply arrives; OnRecv_Version sets it to 1 and OnFail_Version
        /// sets it to the failure code, and GetServerVersion trusts minVersion only when it equals
        /// 1.
        /// </summary>
        public int rtnCode;
        public string errorMsg;
        public string minVersion;
        public string service;
        public string notice;
        public string bannerOn;
        public string versionType;
        public string hostIP;

        public VResVersionData()
        {
            rtnCode = 0;
            errorMsg = string.Empty;
            // Starts from the build's configured minimum, so minVersion holds a usable value even
            // before any server reply.
            minVersion = VNetSetup.MinVersion;
            service = string.Empty;
            notice = string.Empty;
            bannerOn = string.Empty;
            versionType = string.Empty;
            hostIP = string.Empty;
        }
    }

    /// <summary>
    /// Filled from an account-server login reply; SetResAuthData stores it and reads ServerTick to
    /// set the network clock.
    /// </summary>
    public class VResAuthData
    {

        public VResAuthData()
        {
        }

        //< 클라이언트 정보.
        public int AccountType { get; set; }
        public int LoginServerID { get; set; }

        //<  인증토큰.
        public string AuthToken { get; set; }
        public long AuthExpireTick { get; set; }

        //<  권한/제재.
        public int GmLevel { get; set; }       //<  0:User --> 100:Manager
        public int BlockType { get; set; }     //<  0:Normal --> 1:AccountBanned
        public string BlockMsg { get; set; }   //<  제재시 Json 문자열.

        //<  서버, 유저 리스트.
        public string serverListJson { get; set; }
        public string userListJson { get; set; }

        //<  서버시간 설정.
        public long ServerTick { get; set; }

        //<  추천 서버
        public int RecommendID { get; set; }

        public string MinVersion { get; set; }

        public int Service { get; set; }

        public string Notice { get; set; }

    }

    /// <summary>
    /// ReqType follows the request codes noted in Send_ReqServerList.
    /// </summary>
    public class VResServerList
    {

        public VResServerList()
        {
            /// 기본값.
        }

        public int ReqType { get; set; }
        public string serverListJson { get; set; }
    }

    /// <summary>
    /// Tracks one HTTP request at a time: SetSend opens it, and SetSuccess or SetFail closes it and
    /// runs the stored callback.
    /// </summary>
    internal class VHttpContext
    {
        /// <summary>
        /// True from SetSend until SetSuccess or SetFail; while it is true any further SetSend is
        /// refused.
        /// </summary>
        public bool m_bSend;
        public string m_fileName;
        public HttpSuccessCallback m_successCallback;
        public HttpFailCallback m_failCallback;
        public DateTime m_sendDate;
        public DateTime m_recvDate;
        /// <summary>
        /// The send and receive counters only grow until ClearData, so comparing them shows whether
        /// a reply is still outstanding.
        /// </summary>
        public int m_sendCount;
        public int m_recvCount;

        public VHttpContext()
        {
            ClearData();
        }

        public void ClearData()
        {
            m_bSend = false;
            m_fileName = string.Empty;
            m_successCallback = null;
            m_failCallback = null;
            m_sendDate = DateTime.MinValue;
            m_recvDate = DateTime.MinValue;
            m_sendCount = 0;
            m_recvCount = 0;
        }

        /// <summary>
        /// Returns false without changing anything when the name is null or empty or a request is
        /// already pending; on success it stores the callbacks, stamps the send time and counts the
        /// send.
        /// </summary>
        public bool SetSend(string _fileName, HttpSuccessCallback _successCB, HttpFailCallback _failCB)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                return false;
            }
            if (m_bSend)
            {
                return false;
            }

            m_fileName = _fileName;
            m_successCallback = _successCB;
            m_failCallback = _failCB;
            m_bSend = true;
            m_sendCount += 1;
            m_sendDate = DateTime.Now;
            return true;
        }

        /// <summary>
        /// The pending flag is cleared before the callback runs, so the callback can start the next
        /// request through SetSend.
        /// </summary>
        public void SetSuccess(string _resultText)
        {
            m_bSend = false;
            m_recvCount += 1;
            m_recvDate = DateTime.Now;
            if (m_successCallback != null)
            {
                m_successCallback(_resultText);
            }
        }

        /// <summary>
        /// Same order as SetSuccess: the context is freed first and then the fail callback gets the
        /// code and message.
        /// </summary>
        public void SetFail(int _errorCode, string _errorMsg)
        {
            m_bSend = false;
            m_recvCount += 1;
            m_recvDate = DateTime.Now;
            if (m_failCallback != null)
            {
                m_failCallback(_errorCode, _errorMsg);
            }
        }
    }

    //< 기본 네트워크 권한 데이터.
    internal class VNetAccount
    {
        public bool m_activeNet;
        public bool m_enableVersion;
        public bool m_enableAuth;

        public int m_LoginState;
        public int m_sendAuthCount;
        public int m_failAuthCount;
        public DateTime m_LastLoginDate;
        //<  서버 응답 획득.
        public DateTime m_LoginDate;
        public int m_recvLoginCount;
        public long m_loginServerTick;
        public long m_saveServerTick;

        /// <summary>
        /// Set by Load_HostIP; while it is 0, Load_HostIP gives up early and OnUpdate does nothing.
        /// </summary>
        private int m_versionType;
  
        public int m_ServerID { get; private set; } //< 혈맹서버 ID.
        public string m_HostIP { get; private set; }
        public string m_ServerHost { get; private set; }

        public VResVersionData m_resVersion { get; private set; }
        public VResAuthData m_resAuthData { get; private set; }
        public VPacketServerInfo m_gameServerInfo { get; private set; }
        public List<VPacketServerInfo> m_gameServerList { get; private set; }
        public List<VPacketServerUser> m_gameUserList { get; private set; }

        /// <summary>
        /// Taken from the RecommendID field of each login reply; SetGameServerList uses it to
        /// choose a default server when no login server ID is given.
        /// </summary>
        private int recommendServerID;

        public VNetAccount()
        {
            ClearData();
        }

        /// <summary>
        /// Resets flags, counters, replies and lists to their start values; m_ServerID, m_HostIP
        /// and m_ServerHost are not touched, so a loaded host survives a reset.
        /// </summary>
        public void ClearData()
        {
            m_activeNet = false;
            m_enableVersion = false;
            m_enableAuth = false;

            m_LoginState = defAccountLoginState.None;
            m_sendAuthCount = 0;
            m_failAuthCount = 0;
            m_LastLoginDate = DateTime.MinValue;
            m_LoginDate = DateTime.MinValue;
            m_recvLoginCount = 0;
            m_loginServerTick = 0;
            m_saveServerTick = 0;
            m_versionType = 0;
            recommendServerID = 0;

            // Fresh reply objects mean rtnCode is 0 again, so GetServerVersion falls back to
            // VNetSetup.MaxVersion until the next version reply.
            m_resVersion = new VResVersionData();
            m_resAuthData = new VResAuthData();
            m_gameServerInfo = null;
            m_gameServerList = new List<VPacketServerInfo>();
            m_gameUserList = new List<VPacketServerUser>();
        }

        /// <summary>
        /// A request can only be sent when networking is switched on and GetHostIP yields a host
        /// from either source.
        /// </summary>
        public bool IsValid()
        {
            if (!m_activeNet)
            {
                return false;
            }

            string hostIP = GetHostIP();
            if (string.IsNullOrEmpty(hostIP))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Until a version reply has set rtnCode to 1, the build's maximum version is returned, so
        /// nothing is judged as too old before the check.
        /// </summary>
        public string GetServerVersion()
        {
            if (m_resVersion.rtnCode != 1)
            {
                return VNetSetup.MaxVersion;
            }

            return m_resVersion.minVersion;
        }

        /// <summary>
        /// Converts the string with GetVersionValue, e.g. "1.2.3" gives 1002003.
        /// </summary>
        public int GetServerVersionValue()
        {
            string szVersion = GetServerVersion();

            return GetVersionValue(szVersion);
        }

        public void SetActiveNet(bool _active)
        {
            m_activeNet = _active;
        }

        public void EnableVersion(bool _enable)
        {
            m_enableVersion = _enable;
        }

        public void EnalbeAuth(bool _enable)
        {
            m_enableAuth = _enable;
        }

        /// <summary>
        /// Replaces the stored reply, stamps the receive time and counts it.
        /// </summary>
        public void SetResAuthData(VResAuthData _authData)
        {
            m_resAuthData = _authData;
            m_LoginDate = DateTime.Now;
            m_recvLoginCount += 1;
            // A ServerTick of 0 leaves both tick fields and the network clock as they were.
            if (_authData.ServerTick != 0)
            {
                // The network clock is set only from the first non-zero tick after ClearData;
                // later replies only update m_saveServerTick.
                if (m_loginServerTick == 0)
                {
                    m_loginServerTick = _authData.ServerTick;

                    System.DateTime recvTime = HFramework.NetTimeUtil.TimeFromTimestamp(m_loginServerTick);
                    NetDateTime.SetNetworkTime(recvTime);

                    Debug.LogFormat("[INFO] LoginDateInfo. ServerDate={0}, LocalDate={1}, NetDate={2}", recvTime, DateTime.Now, NetDateTime.Now);
                }
                m_saveServerTick = _authData.ServerTick;
            }
        }

        /// <summary>
        /// Ends the auth stage: the auth flag is cleared and the login state is raised to
        /// LoginAuth, never lowered if it is already past it.
        /// </summary>
        public void SetAuth_OK()
        {
            EnalbeAuth(false);

            if (m_LoginState < defAccountLoginState.LoginAuth) {
                m_LoginState = defAccountLoginState.LoginAuth;
            }

            // The shared login process is advanced only when it is waiting at the Auth step, so
            // calling this at another stage does not skip steps.
            if (VNetManager.Instance.GetLoginProcess() == VNetManager.stLoginProcess.Auth)
            {
                VNetManager.Instance.SetGameServerLoginStart(false);
                VNetManager.Instance.NextLoginProcess();
            }
            // Saves the account type in PlayerPrefs under "accountType".
            PlayerPrefs.SetInt("accountType", HFramework.Singleton<VAccountManager>.Instance.GetAccountType());

            // 인트로에서는 로그인후 서버리스트버튼 생성.. 서버리스트 성공후 버튼생성이 되면 다른시점에서 서버리스트버튼이 생성됨..
            if (GameManager.Instance.IsIntro())
                GameObject.FindWithTag("ui").SendMessage("ShowServerSeletButton", SendMessageOptions.DontRequireReceiver);    
        }

        /// <summary>
        /// A host from the version reply (m_ServerHost) wins over the one read from the resource
        /// file (m_HostIP).
        /// </summary>
        public string GetHostIP()
        {
            if (!string.IsNullOrEmpty(m_ServerHost))
            {
                return m_ServerHost;
            }
            return m_HostIP;
        }

        public void SetHostIP(string _hostIP)
        {
            m_HostIP = _hostIP;
        }

        public void SetServerHost(string _hostIP)
        {
            m_ServerHost = _hostIP;
        }

        /// <summary>
        /// Returns false and keeps the current host when the version type is 0, the version name is
        /// empty or the resource text is empty.
        /// </summary>
        public bool Load_HostIP(int _versionType)
        {
            m_versionType = _versionType;
            if (m_versionType == 0)
            {
                return false;
            }

            string hostFileName = "AccountHost";
            string hostIP = string.Empty;

            // 버전.
            string szVersion = VNetManager.Instance.GetVersionName();
            if (string.IsNullOrEmpty(szVersion))
            {
                return false;
            }

            // The resource path is "Script/AccountHost_" plus the version name, e.g.
            // "Script/AccountHost_Live" for a version name "Live".
            hostFileName += "_" + szVersion;
            hostIP = GameManager.Instance.GetResourceText("Script/" + hostFileName);
            Debug.Log("hostFileName : " + hostFileName);
            if (string.IsNullOrEmpty(hostIP))
            {
                Debug.LogError("IsNullOrEmpty scriptHost! hostFileName : " + hostFileName);
                return false;
            }

            SetHostIP(hostIP);

            return true;
        }

        /// <summary>
        /// Points the game connection at the chosen server's ID and public IP.
        /// </summary>
        public void SetGameServer(VPacketServerInfo _serverInfo)
        {
            Debug.Log("===============================  SetGameServer : " + _serverInfo.ServerID);
            m_gameServerInfo = _serverInfo;

            VNetManager.Instance.m_Game.SetServerID(_serverInfo.ServerID);
            VNetManager.Instance.m_Game.SetHostIP(_serverInfo.PublicIP);

            // The account manager is updated only when its saved login server differs from the
            // chosen one.
            if (HFramework.Singleton<VAccountManager>.Instance.GetLoginServerID() != _serverInfo.ServerID)
            {
                Debug.Log("===============================22222222222  SetGameServer : " + _serverInfo.ServerID);
                HFramework.Singleton<VAccountManager>.Instance.SetLoginServerID(_serverInfo.ServerID, true);
            }
        }

        /// <summary>
        /// Rebuilds m_gameServerList from the JSON and calls SetGameServer for the server to use;
        /// it returns false after an error popup when the JSON is empty or holds no servers.
        /// </summary>
        public bool SetGameServerList(int _loginServerID, string _serverListJson)
        {
            if (string.IsNullOrEmpty(_serverListJson))
            {
                // 저장된 서버가 없는정도 에러 ㅜㅡㅜ
                CommonPopupManager.Instance.SimpleError("error_notExistServerList");
                return false;
            }

            List<VPacketServerInfo> lstServerInfo = _serverListJson.ParseJson<List<VPacketServerInfo>>();
            if (lstServerInfo.Count == 0)
            {
                // 서버리스트가 이상한데여 ㅜㅡㅜ
                CommonPopupManager.Instance.SimpleError("error_notExistServerList");
                return false;
            }

            // The old list is dropped before filtering, so only servers from this reply remain.
            m_gameServerList.Clear();
            for (int i = 0; i < lstServerInfo.Count; ++i)
            {
                VPacketServerInfo server = lstServerInfo[i];
                // Servers in state Block never show up in the list.
                if (server.ServerState == (int)eBlockState.Block)
                {
                    continue;
                }

                //< 운영자용만.
                if (server.ServerState == (int)eBlockState.BlockGM)
                {
                    // A GM-only server stays in the list for a GM build, or when m_gameUserList
                    // has an entry for that server, so the user list must be parsed before this
                    // call.
                    if (!VNetManager.Instance.IsGMVersion())
                    {
                        VPacketServerUser serverUser = m_gameUserList.Find(m => m.ServerID == server.ServerID);
                        if (serverUser == null)
                        {
                            continue;
                        }
                    }
                }

                m_gameServerList.Add(server);

                // With no login server ID, the first listed server is selected and the ID becomes
                // the recommended one, or that server's own ID when there is none. Example:
                // recommendServerID 5 and visible servers 3 then 5 selects 3 first, then 5 through
                // the next branch, so 5 ends selected.
                if (_loginServerID == 0)
                {
                    if (recommendServerID != 0)
                        _loginServerID = recommendServerID;
                    else
                        _loginServerID = server.ServerID;
                    SetGameServer(server);
                }
                else if (_loginServerID == server.ServerID)
                {
                    // When several entries match, each call replaces the last, so the last match
                    // stays selected.
                    SetGameServer(server);
                }
            }

            // When nothing was selected, the first raw entry not in state Block is taken, GM-only
            // ones included, and the list is left in reply order.
            if (m_gameServerInfo == null)
            {
                for (int i = 0; i < lstServerInfo.Count; ++i)
                {
                    VPacketServerInfo server = lstServerInfo[i];
                    if (server.ServerState != (int)eBlockState.Block)
                    {
                        SetGameServer(server);
                        break;
                    }
                }
            }
            else
            {
                // Sorted only when a server is already selected.
                m_gameServerList.Sort(SortServer);
            }
        
            return true;
        }

        //정렬함수.
        public int SortServer(VPacketServerInfo a, VPacketServerInfo b)
        {
            // Orders by ascending SortIndex; equal indices compare as 0, and List.Sort does not
            // promise to keep their order.
            if (a.SortIndex < b.SortIndex)
            {
                return -1;
            }
            if (a.SortIndex > b.SortIndex)
            {
                return 1;
            }
            return 0;
        }


        //< 버전문자열을 숫자로 표현. 
        //< 예. "1.0.0" --> 1000000 (자리마다 0~999)

        private int GetVersionValue(string _str)
        {
            // Each dot-separated part adds three decimal places: "1.0.0" is 1*1000+0, then
            // 1000*1000+0, giving 1000000. Values compare properly only when both strings have the
            // same number of parts, because "1.0" gives 1000. A non-numeric or empty part makes
            // Convert.ToInt32 throw.
            string[] split = _str.Split('.');
            int version = 0;
            for(int i = 0; i < split.Length; ++i)
            {
                version = version * 1000 + System.Convert.ToInt32(split[i]);
            }

            return version;
        }

        /// <summary>
        /// Handles the version reply: stores the fields in m_resVersion, forwards the version type
        /// and account host, then checks the build's version against the minimum.
        /// </summary>
        public void OnRecv_Version(string _jsonData)
        {
            JObject jObject = JObject.Parse(_jsonData);
            if (jObject == null)
            {
                return;
            }
            string minVersion = jObject["MinVersion"].ToString();
            string service = jObject["Service"].ToString();
            string notice = jObject["Notice"].ToString();
            string bannerOn = jObject["Banner_on"].ToString();
            string versionType = jObject["VersionType"].ToString();
            string hostIP = jObject["AccountHostIP"].ToString();

            // Setting rtnCode to 1 marks the reply as received, so GetServerVersion now returns
            // this minVersion.
            m_resVersion.rtnCode = 1;
            m_resVersion.minVersion = minVersion;
            m_resVersion.notice = notice;
            m_resVersion.bannerOn = bannerOn;
            m_resVersion.versionType = versionType;
            m_resVersion.hostIP = hostIP;

            // An empty VersionType in the reply keeps the version type VNetManager already has.
            if (!string.IsNullOrEmpty(versionType))
            {
                VNetManager.Instance.SetVersionType(versionType);
            }

            // A non-empty AccountHostIP becomes m_ServerHost and from then on wins in GetHostIP.
            if (!string.IsNullOrEmpty(hostIP))
            {
                SetServerHost(hostIP);
            }
            string myVersion = VGameData.VGameSetting.Instance.GetVersion();

            int serverValue = GetVersionValue(minVersion);
            Debug.Log(serverValue);
            int myValue = GetVersionValue(myVersion);
            Debug.Log(myValue);
            // Example: minimum "1.2.0" gives 1002000 and local "1.1.9" gives 1001009, so the popup
            // appears; its confirm opens the download URL and then quits.
            if (serverValue > myValue)
            {
                Debug.LogError(string.Format("version is not correct. minVerson:{0}, myVersion:{1}", serverValue, myValue));

                // 업데이트 팝업 호출 하고 스킵.
                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, Localization.Get("confirm_download_newVersion"),
                    () => {
                        GameManager.Instance.OpenDownLoadURL();
                        GameManager.Instance.ApplicationQuit_Confirm();
                    },null);
                return;
            }

        }

        /// <summary>
        /// Records the failure code and message in m_resVersion and shows a popup whose confirm
        /// quits the app.
        /// </summary>
        public void OnFail_Version(int _errorCode, string _errorMsg)
        {
            Debug.LogError("HttpFail! _errorCode=" + _errorCode + ", _errorMsg=" + _errorMsg);

            m_resVersion.rtnCode = _errorCode;
            m_resVersion.errorMsg = _errorMsg;

            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, Localization.Get("Version Fail"),
                GameManager.Instance.ApplicationQuit_Confirm, null);

        }


        /// <summary>
        ///  2단계 
        ///  AM -> FrontServer.LoginAuth
        /// </summary>

        //< 로그인인증 패킷, json 문자열로 보낸다.
        //<  11	0x0B	101	계정인증로그인	AW->Front	[해당]계정, 밴 구문 패킷 응답 처리	JSON	2015-08-03
        public bool Send_LoginAuth(string _accountID = "", int _accountType = 0, int _loginServerID = 0)
        {
            // Networking must be active and a host known before anything is read or stored.
            if (!IsValid())
            {
                Debug.LogError("IsValid. Send_LoginAuth!!");
                return false;
            }
            // 입력값이 없으면 저장된 클라값 사용.

            if (!string.IsNullOrEmpty(_accountID))
            {
                // An account ID given by the caller is stored in the account manager when it
                // differs from the saved one.
                if (_accountID.CompareTo(VAccountManager.Instance.GetAccountID()) != 0)
                {
                    VAccountManager.Instance.SetAccountID(_accountID);
                }
            }
            else
            {
                // With no ID given, the saved one is used; for Device accounts it is replaced by
                // this device's ID and saved.
                _accountID = HFramework.Singleton<VAccountManager>.Instance.GetAccountID();
                //< HFIX_FIX 2016-04-12 중요!! 디바이스로그인은 로컬디바이스값과 체크 필요함.
                if (HFramework.Singleton<VAccountManager>.Instance.GetAccountType() == VAccountManager.defAccountType.Device)
                {
                    string localDeviceId = HFramework.Singleton<VGameSetting>.Instance.GetDeviceID();
                    if (_accountID.CompareTo(localDeviceId) != 0)
                    {
                        _accountID = localDeviceId;
                        HFramework.Singleton<VAccountManager>.Instance.SetAccountID(localDeviceId);
                    }
                }
                // With no usable ID the account type is reset to None before returning false, as
                // the existing note says.
                if (string.IsNullOrEmpty(_accountID))
                {
                    // 혹시나 계정타입을 남겨두면 재시도를 못한다.
                    HFramework.Singleton<VAccountManager>.Instance.SetAccountType(VAccountManager.defAccountType.None);
                    Debug.LogError("IsNullOrEmpty(_accountID). Send_LoginAuth!!");
                    return false;
                }
            }
            // A non-zero type given by the caller is saved together with the ID; a zero type reads
            // the saved one, and None ends the call with false.
            if (_accountType != 0)
            {
                // 입력값이 있으면 클라 값과 다를경우 저장한다.
                if (_accountType != HFramework.Singleton<VAccountManager>.Instance.GetAccountType())
                {
                    HFramework.Singleton<VAccountManager>.Instance.SetAccountType(_accountType, _accountID);
                }
            }
            else
            {
                // 입력값이 없으면 저장된 클라값 사용.
                _accountType = HFramework.Singleton<VAccountManager>.Instance.GetAccountType();
                if (_accountType == VAccountManager.defAccountType.None)
                {
                    Debug.LogError("_accountType is None. Send_LoginAuth!!");
                    return false;
                }
            }
            //< LoginServerID 처리.
            if (_loginServerID != 0)
            {
                // A non-zero login server ID is saved when it differs; a zero one is replaced by
                // the saved ID, which can itself be 0.
                if (_loginServerID != HFramework.Singleton<VAccountManager>.Instance.GetLoginServerID())
                {
                    HFramework.Singleton<VAccountManager>.Instance.SetLoginServerID(_loginServerID);
                }
            }
            else
            {
                _loginServerID = HFramework.Singleton<VAccountManager>.Instance.GetLoginServerID();
            }

            //< 계정서버 접속 확인후 로그인 
            //< HTTP setting

            NetWriter.SetMd5Key("YOUR_MD5_KEY");
            // Requests go to the host GetHostIP picks, with JSON replies.
            NetWriter.SetUrl(GetHostIP(), ResponseContentType.Json, true);

            // 1 asks for the server and user lists on the intro screen; elsewhere 0 asks for
            // neither.
            int param3 = (int)1;
            if (!GameManager.Instance.IsIntro())
            {
                param3 = (int)0;
            }
            ActionParam param = new ActionParam();
            param["AccountID"] = _accountID;
            param["AccountType"] = _accountType;
            param["LoginServerID"] = _loginServerID;
            param["ReqServerList"] = param3;
            param["ReqUserList"] = param3;
            // The reply goes to ResAccountAuthLogin; a true return only means the request was
            // handed to SendHttp.
            SendAction.SendHttp(GameProtocol.Action101, param, true, ResAccountAuthLogin, OnAccountAuthLogin);
            return true;
        }


        //<  "AccountID":[계정ID], "AccountType":[계정타입], "LoginServerID":[접속한서버], "ReqServerList":[서버리스트응답], "ReqUserList":[서버리스트], 
        //<  "AccountType":0, "LoginServerID":0, "AuthToken":"", "AuthExpireTick":0, "GmLevel":0, "BlockType":0, "BlockMsg":"", "serverListJson":"", "userListJson":"", "ServerTick":0
        public void ResAccountAuthLogin(eNetReceiveType type, GameAction gameAction)
        {
            // Handles the login reply. Checks run in order, and the first one that stops ends the
            // login: account ban, service closed for non-GMs, build below the minimum version,
            // then failing server list setup. Only after all of them pass is the token stored and
            // SetAuth_OK called.
            ActionParam reqParam = gameAction.GetRequestData();
            ActionResult resData = gameAction.GetResponseData();
            string req_accountID = reqParam.Get<string>("AccountID");
            int req_accountType = reqParam.Get<int>("AccountType");
            int req_loginServerID= reqParam.Get<int>("LoginServerID");
            int req_reqServerList = reqParam.Get<int>("ReqServerList");
            int req_reqUserList = reqParam.Get<int>("ReqUserList");
            // Reply fields follow the layout in the comment above; AuthExpireTick is turned from a
            // timestamp into a DateTime for SetAuthToken.
            int accountType = resData.Get<int>("AccountType");
            int loginServerID = resData.Get<int>("LoginServerID");
            string authToken = resData.Get<string>("AuthToken");
            long jsonTick = resData.Get<long>("AuthExpireTick");
            DateTime AuthExpireTick = HFramework.NetTimeUtil.TimeFromTimestamp(jsonTick);
            int gmLevel = resData.Get<int>("GmLevel");
            int blockType = resData.Get<int>("BlockType");
            string blockMsg = resData.Get<string>("BlockMsg");

            string serverListJson = resData.Get<string>("serverListJson");
            string userListJson = resData.Get<string>("userListJson");
            long serverTick = resData.Get<long>("ServerTick");

            // Stored before SetGameServerList runs so that a zero login server ID falls back to
            // the recommended server.
            recommendServerID = resData.Get<int>("RecommendID");

            string minVersion = resData.Get<string>("MinVersion");
            int service = resData.Get<int>("Service");
            string notice = resData.Get<string>("Notice");

            //< GmLevel 설정.
            VGameData.VNetManager.Instance.SetGMLevel(gmLevel);
            // For a banned account the reply's BlockMsg is the popup text, confirming quits, and
            // nothing further is stored except the GM level.
            if (blockType == (int)eBlockState.BlockAccount)
            {
                //<  계정밴.
                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, blockMsg,
                   () =>
                   {
                       GameManager.Instance.ApplicationQuit_Confirm();
                   }, null);
                return;
            }

            //< Service 체크
            if (service == 0)
            {

                // An empty notice falls back to the localized "server_working" text.
                if (string.IsNullOrEmpty(notice))
                {
                    notice = Localization.Get("server_working");
                }

                // A GM only gets the notice and continues the login, while others get a popup that
                // quits and the login stops.
                if (gmLevel != 0)
                {
                    //< GM이면 패스.
                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, notice, null, null);
                }
                else
                {
                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, notice,
                        GameManager.Instance.ApplicationQuit_Confirm, null);
                    return;
                }
            }

            //< MinVersion 체크
            string myVersion = VGameData.VGameSetting.Instance.GetVersion();

            // Same check as OnRecv_Version, here against the MinVersion in the login reply.
            int serverValue = GetVersionValue(minVersion);
            Debug.Log(serverValue);
            int myValue = GetVersionValue(myVersion);
            Debug.Log(myValue);
            if (serverValue > myValue)
            {
                Debug.LogError(string.Format("version is not correct. minVerson:{0}, myVersion:{1}", serverValue, myValue));

                // 업데이트 팝업 호출 하고 스킵.
                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.CONFIRM, Localization.Get("confirm_download_newVersion"),
                    () =>
                    {
                        GameManager.Instance.OpenDownLoadURL();
                        GameManager.Instance.ApplicationQuit_Confirm();
                    }, null);
                return;
            }

            //< LoginServerID < 서버명 설정에 필요함.
            Debug.Log("aaaa" + loginServerID);
            // Read only for logging next to the server's loginServerID.
            int loginServerIDLocal = HFramework.Singleton<VAccountManager>.Instance.GetLoginServerID();
            Debug.Log("bbbb" + loginServerIDLocal);
            //< UserList.
            if (!string.IsNullOrEmpty(userListJson))
            {
                // Parsed before the server list because SetGameServerList filters GM-only servers
                // by this list.
                m_gameUserList = userListJson.ParseJson<List<VPacketServerUser>>();
                if (m_gameUserList.Count != 0)
                {
                    Debug.LogFormat("serverUserList Count : {0}", m_gameUserList.Count);
                }
            }
            //< ServerList.
            if (GameManager.Instance.IsIntro())
            {
                // Server lists are applied only on the intro screen, matching the ReqServerList
                // flag Send_LoginAuth sent; on failure the token and SetAuth_OK are skipped.
                if (!SetGameServerList(loginServerID, serverListJson))
                {
                    return;
                }
            }

            // token 셋팅
            HFramework.Singleton<VAccountManager>.Instance.SetAuthToken(authToken, AuthExpireTick);

            // Runs last, after the token is stored, so the login process advances only with a
            // valid token in place.
            SetAuth_OK();

        }

        /// <summary>
        /// Returns 0 until a login reply has carried a RecommendID.
        /// </summary>
        public int GetRecommendServerID()
        {
            return recommendServerID;
        }

        /// <summary>
        /// Handed to SendHttp along with ResAccountAuthLogin; its body does nothing with the
        /// package.
        /// </summary>
        void OnAccountAuthLogin(NetPackage _package)
        {
        }

        public void Send_ReqServerList()
        {
            ActionParam param = new ActionParam();
            // Sent without reply handlers, so no method here receives the answer.
            param["ReqType"] = (int)0;   //< 0:서버+유저, 1:서버, 2:유저.
            SendAction.SendHttp(GameProtocol.Action102, param);
        }

        public void ResAccountServerList(eNetReceiveType type, GameAction gameAction)
        {
            ActionParam reqParam = gameAction.GetRequestData();
            ActionResult resData = gameAction.GetResponseData();

        }

        /// <summary>
        /// Returns early in the same cases IsValid rejects, plus a version type of 0.
        /// </summary>
        public void OnUpdate()
        {
            if (!m_activeNet)
            {
                return;
            }
            if (m_versionType == 0)
            {
                return;
            }

            string hostIP = GetHostIP();
            if(string.IsNullOrEmpty(hostIP))
            {
                return;
            }



        }

    }
}
