using System;
using HFramework;
using UnityEngine;

namespace VGameData
{
    /// <summary>
    /// 본地 계정 정보
    /// </summary>
    public class VLocalAccountInfo
    {
        public VLocalAccountInfo() {
            m_AccountType = 0;
            m_LoginServerID = 0;
            m_AuthToken= string.Empty;
            m_AuthExpireDate= DateTime.MinValue;
        }

        public int m_AccountType;       // 계정 타입
        public int m_LoginServerID;     // 마지막으로 접속했던 login서버
        public string m_AuthToken;      // 인증 Token
        public System.DateTime m_AuthExpireDate;    // 인증 Token 유효기간
    }

    /// <summary>
    /// DataServer 에서 가져오는 계정 정보
    /// </summary>
    public class VDataServerUser
    {
        public VDataServerUser() {
            m_gameServerID = 0;
            m_gameHost = string.Empty;
            m_userSerial = 0;
            m_nickname = string.Empty;
            m_userLv = 0;
            m_charAID = 0;
            m_lastLoginDate = DateTime.MinValue;
        }

        /// <summary>
        /// 서버 ID
        /// </summary>
        public int m_gameServerID;

        /// <summary>
        /// 서버 호스트
        /// </summary>
        public string m_gameHost;

        /// <summary>
        /// 유니크한 아이디
        /// </summary>
        public long m_userSerial;

        /// <summary>
        /// 닉
        /// </summary>
        public string m_nickname;

        /// <summary>
        /// 레벨
        /// </summary>
        public int m_userLv;

        /// <summary>
        /// 주인공 ID
        /// </summary>
        public int m_charAID;

        /// <summary>
        /// 마지막 로그인 시간
        /// </summary>
        public DateTime m_lastLoginDate;
    }
    /// <summary>
    /// 계정 정보 입니다.
    /// </summary>
    partial class VAccountManager : Singleton<VAccountManager>
    {
        public const string SaveKey_LocalData = "VAccountLocalData";

        public bool isLoaded;

        public VLocalAccountInfo m_Local;          // 로컬에서 필요한 데이터
        public VDataServerUser m_userData;         // 로그인 서버에서 받아오는 계정 정보
        private string m_AccountID;                // 계정 ID

        public VAccountManager()
        {
            ClearData();
        }

        public void ClearData() {
            isLoaded = false;

            m_Local = new VLocalAccountInfo();
            m_userData = new VDataServerUser();
            m_AccountID = string.Empty;
        }

        /// <summary>
        /// 계정 ID 반환
        /// </summary>
        /// <returns></returns>
        public string GetAccountID() {
            return m_AccountID;
        }

        /// <summary>
        /// 계정 ID 설정
        /// </summary>
        /// <param name="_accountID"></param>
        public void SetAccountID(string _accountID) {
            m_AccountID = _accountID;
        }

        /// <summary>
        /// 계정 데이터 설정
        /// </summary>
        /// <param name="_pData"></param>
        public void SetUserData(VDataServerUser _pData) {
            m_userData = _pData;
        }

        /// <summary>
        /// 계정 타입 반환
        /// </summary>
        /// <returns></returns>
        public int GetAccountType() {
            return m_Local.m_AccountType;
        }

        /// <summary>
        /// 계정 타입 설정
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_accountID"></param>
        /// <param name="_isSave"></param>
        public void SetAccountType(int _type, string _accountID, bool _isSave = true) {
            Debug.Log("SetAccountType  :  " + _type + "    id :  " + _accountID);
            if (_type == 1 && string.IsNullOrEmpty(_accountID)) {
                _accountID = PlatformUtil.DeviceUniqueId;
            }
            m_Local.m_AccountType = _type;
            SetAccountID(_accountID);
            if (_isSave) {
                SaveData();
            }
        }

        /// <summary>
        /// 마지막 로그인한 런처 ID를 반환합니다.
        /// </summary>
        /// <returns></returns>
        public int GetLoginServerID() {
            return m_Local.m_LoginServerID;
        }

        /// <summary>
        /// 마지막 로그인한 런처 ID를 설정합니다.
        /// </summary>
        /// <param name="_serverID"></param>
        /// <param name="_isSave"></param>
        public void SetLoginServerID(int _serverID, bool _isSave = true) {
            m_Local.m_LoginServerID = _serverID;
            if (_isSave) {
                SaveData();
            }
        }

        /// <summary>
        /// 인증 토큰
        /// </summary>
        /// <returns></returns>
        public string GetAuthToken() {
            return m_Local.m_AuthToken;
        }

        /// <summary>
        /// 인증 유효기간을 반환합니다.
        /// </summary>
        /// <returns></returns>
        public DateTime GetAuthExpireDate() {
            return m_Local.m_AuthExpireDate;
        }

        /// <summary>
        /// 토큰 인증 유효시간 반환 (Tick 형태)
        /// </summary>
        /// <returns></returns>
        public long GetAuthExpireTick() {
            return NetTimeUtil.TimestampFromDateTime(m_Local.m_AuthExpireDate);
        }

        /// <summary>
        /// 인증 토큰 설정
        /// </summary>
        /// <param name="_token"></param>
        /// <param name="_expireDate"></param>
        /// <param name="_isSave"></param>
        public void SetAuthToken(string _token, DateTime _expireDate, bool _isSave = true) {
            m_Local.m_AuthToken = _token;
            m_Local.m_AuthExpireDate = _expireDate;
            if (_isSave) {
                SaveData();
            }
        }

        /// <summary>
        /// 유니크 아이디 반환
        /// </summary>
        /// <returns></returns>
        public long GetUserSerial() {
            return m_userData.m_userSerial;
        }

        /// <summary>
        /// 캐릭터 생성 여부
        /// </summary>
        /// <returns></returns>
        public bool IsCreateCharacter() {
            if (m_userData.m_userSerial == 0 || string.IsNullOrEmpty(m_userData.m_nickname))
                return false;
            return true;
        }

        /// <summary>
        /// 캐릭터 로드 여부
        /// </summary>
        /// <returns></returns>
        public bool IsLoadCharacter()
        {
            if (IsCreateCharacter() == false)
                return false;

            if (Singleton<VUserManager>.Instance.m_netLoadingComplete == false)
                return false;

            if(Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_scenarioID < 1)
                return false;

            return true;
        }

        public void LoadData() {
            Debug.Log("LoadData - VAccountManager.");
            if (isLoaded == true) {
                ClearData();
            }

            string _saveString = PlayerPrefs.GetString(SaveKey_LocalData);
            if (_saveString.Length <= 0) {  //저장된 데이터 없음
                GenerateData();
                return;
            }

            m_Local = MathUtils.ParseJson<VLocalAccountInfo>(_saveString);
            if (m_Local.m_AccountType == 1) {
                SetAccountID(Singleton<VGameSetting>.Instance.GetDeviceID());
            }

            Debug.Log("LoadData - VAccountManager. AccountType: " + m_Local.m_AccountType.ToString() + ", LoginServerID: " + m_Local.m_LoginServerID.ToString());
            isLoaded = true;
        }

        public void SaveData() {
            Debug.Log("SaveData - VAccountManager.");
            string _saveString = MathUtils.ToJson(m_Local);
            PlayerPrefs.SetString(SaveKey_LocalData, _saveString);
        }

        /// <summary>
        /// 정보 생성
        /// </summary>
        public void GenerateData() {
            if (isLoaded == true) {
                ClearData();
            }

            m_Local.m_LoginServerID = 0;
            m_Local.m_AuthToken = string.Empty;
            m_Local.m_AuthExpireDate = DateTime.MinValue;
            Debug.Log("accountData Generated!! accountType=" + defAccountType.GetStrName(m_Local.m_AccountType));

            isLoaded = true;
        }
    }
}
