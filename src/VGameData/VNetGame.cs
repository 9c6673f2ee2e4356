/*
 * Holds one game server's address and login state, and drives the game-server side of login,
 * account linking, ping and play-time tracking. Send_LoginGameAuth sends the account's auth token
 * over TCP. ResGameAuthLogin then stores the refreshed token and user data. For an account without
 * a character, it wipes local saves and starts the intro. Otherwise it loads local data and
 * requests the user from the server. ReqGameAccountLink and its handlers either switch the account
 * type and offer a restart, or log out of the requested provider on failure. OnUpdate feeds
 * UpdateGamePlayTime, which accumulates capped time and sends pings, play-time and day-change
 * commands on second and minute boundaries.
 */
using UnityEngine;
using System;
using HFramework;
using HFramework.Net;

namespace VGameData
{
	///////////////////////////////////////////////////////////////////
	/*============================================================
	 * 게임서버 데이터
	 ============================================================*/
	internal class	VNetGame {

		/// <summary>
		/// ClearData does not touch server id or host strings, so these start at 0 and null until
		/// set.
		/// </summary>
		public VNetGame()
		{ 
			ClearData();
		}

		public	int			m_ServerID		{get;set;}
		public	string		m_HostIP		{get;set;}

		/// <summary>
		/// When non-empty, this takes priority over m_HostIP in GetHostIP.
		/// </summary>
		public	string		m_ServerHost	{get;set;}	//인터넷주소


		public	bool		m_loginAuth		{get;set;}
		/// <summary>
		/// In this class the state is 0 after ClearData, 2 once the auth request is sent, and 3
		/// after a successful auth response.
		/// </summary>
		public	int			m_loginState	{get;set;}
		public	int			m_sendLoginCount{get;set;}
		public	int			m_failLoginCount{get;set;}
		public	DateTime	m_tryLoginDate;
		public	DateTime	m_LastLoginDate;
		public	DateTime	m_LoginDate;
		
		/// <summary>
		/// Resets login state, timestamps and play-time accumulation but keeps server id and hosts.
		/// Because m_playStartTime returns to MinValue, the next UpdateGamePlayTime restarts from
		/// its first-call branch.
		/// </summary>
		public void		ClearData()
		{
			m_loginAuth		= false;
			m_loginState	= 0;
			m_sendLoginCount= 0;
			m_failLoginCount= 0;
			m_tryLoginDate	= DateTime.MinValue;
			m_LastLoginDate = DateTime.MinValue;
			m_LoginDate		= DateTime.MinValue;
			m_playStartTime	= DateTime.MinValue;
			m_updateTimer	= DateTime.MinValue;
			m_realPlayTime	= TimeSpan.Zero;
			m_playMinute	= 0;
			m_playSecond	= 0;

		}
		public bool IsValid()
		{
			// Both a non-zero server id and a non-empty host are needed; the host may come from
			// either host field.
			if(m_ServerID==0 || string.IsNullOrEmpty(GetHostIP()))
				{ return false; }
			return true;
		}

		public void SetServerID(int _serverID)
		{
			m_ServerID = _serverID;
		}
		/// <summary>
		/// Example: with m_ServerHost empty and m_HostIP set, m_HostIP is returned.
		/// </summary>
		public string GetHostIP()
		{
			if(!string.IsNullOrEmpty(m_ServerHost))
				{ return m_ServerHost;	}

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

		//////////////////////////////////////////////////////
		/*============================================================
		 * 로그인 패킹
		 ============================================================*/
		public bool	Send_LoginGameAuth()
		{            
			// An invalid server returns before any state changes.
			if(!IsValid())
			{
				Debug.LogError("IsValid. Send_LoginAuth!!");
				return false;
			}

			// The try time and state 2 are set before SendTcp, so they stay set even if the send
			// returns false.
			m_tryLoginDate	= DateTime.Now;
			m_loginState	= 2;

			// The request URL is pointed at the chosen host before the request is built.
			NetWriter.SetUrl( GetHostIP() );
			var actparam = new ActionParam();
			actparam["AuthToken"]		= VAccountManager.Instance.GetAuthToken();
			actparam["AuthExpireTick"]	= VAccountManager.Instance.GetAuthExpireTick();
			actparam["AccountType"]		= VAccountManager.Instance.GetAccountType();	//MemberID로는 GameDBServer 선택
			actparam["LoginServerID"]	= VAccountManager.Instance.GetLoginServerID ();

			// ResGameAuthLogin handles success and OnFailGameAuthLogin handles failure. The true
			// argument is the flag SendGamePing passes as _hasLoading.
			bool result = SendAction.SendTcp( (ushort)PROTOCOL.GameAuthLogin_Req, 
				actparam, true, ResGameAuthLogin, null, OnFailGameAuthLogin );
			if (result) 
			{
				Debug.Log ("Send_LoginGameAuth");
			}
			return result;
		}
		public void ResGameAuthLogin(eNetReceiveType type, GameAction gameAction)
		{
			Debug.Log ("ResGameAuthLogin");
			var requestData	= gameAction.GetRequestData();
			var responseData= gameAction.GetResponseData();
			if(requestData!=null)
			{
				string inAuthToken	    = requestData.Get<string>("AuthToken");
				long inAuthExpireTick	= requestData.Get<long>("AuthExpireTick");
			}
			else{ Debug.LogError("actonParam is null! ResGameAuthLogin"); }

			int nMemberID					    = responseData.Get<int>("MemberID");
			string nSessionID				    = responseData.Get<string>("SessionID");
			int nAccountType				    = responseData.Get<int>("AccountType");
			int nLoginServerID                  = responseData.Get<int>("LoginServerID");
			string nAuthToken				    = responseData.Get<string>("AuthToken");
			long nAuthExpireTick			    = responseData.Get<long>("AuthExpireTick");
			// The expiry tick is converted to a DateTime before it is stored with the token.
			DateTime authDate				    = NetTimeUtil.TimeFromTimestamp(nAuthExpireTick);


			var nGmLevel					    = responseData.Get<int>("GmLevel");
			var nNickname					    = responseData.Get<string>("Nickname");
			var nUserSerial					    = responseData.Get<long>("UserSerial");
			var nStopServiceType			    = responseData.Get<int>("StopServiceType");
			var nGameNotice					    = responseData.Get<string> ("GameNotice");

			// A zero member id or empty token aborts before any account state changes, and
			// m_loginState stays at 2.
			if( nMemberID==0 || string.IsNullOrEmpty(nAuthToken) )
			{
				Debug.LogError("LoginFailed!!!!!! - UserID is Zero!!!!!");
				return;
			}

			VAccountManager.Instance.SetAuthToken(nAuthToken, authDate);
			VAccountManager.Instance.SetLoginServerID(nLoginServerID);

			// The login server id doubles as the game server id. Level, character id and last
			// login date start empty.
			var userData					    = new VDataServerUser();
			userData.m_gameServerID 		    = nLoginServerID;	//GameServerID
			userData.m_gameHost					= GetHostIP();
			userData.m_userSerial				= nUserSerial;
			userData.m_nickname					= nNickname;
			userData.m_userLv					= 0;
			userData.m_charAID					= 0;
			userData.m_lastLoginDate			= DateTime.MinValue;
			VAccountManager.Instance.SetUserData(userData);

			m_loginState						= 3;
			// Login is marked complete only when the login process is already at the LoadGameUser
			// step.
			if (VNetManager.Instance.GetLoginProcess () == eLoginProcessStep.LoadGameUser) {
				VNetManager.Instance.SetLoginCompleted ();
			}

			bool isGoNewGmae = false;
			// Without a character, user data is cleared, saves are wiped keeping device info, and
			// the intro starts. With one, the crypto key is switched to the user serial as text
			// (serial 1234 becomes "1234") before local data loads. A failed local load is only
			// logged.
			if( !VAccountManager.Instance.IsCreateCharacter() )
			{
				Debug.Log("DeleteAll_SaveData!!!!!! - isGoNewGmae");
 				VUserManager.Instance.ClearAllData();
				VGameSetting.Instance.DeleteAll_SaveData(true);
				isGoNewGmae = true;
			}else
			{
 				VGameSetting.Instance.SetChangeCryptoKey(""+nUserSerial);
 				bool isLoad = VUserManager.Instance.Load_AllData(false);
				if(!isLoad)
				{
					Debug.Log("Local Load_AllData Failed!!!");
				}
			}
				

			// The server load request uses ReqType 1 while network loading is incomplete and
			// ReqType 3 afterwards. Both use the same response handlers.
			if( isGoNewGmae )
			{
				GameManager.Instance.IntroStart();
			}else if( !VUserManager.Instance.m_netLoadingComplete)
			{
				var newParam	= new ActionParam();
				newParam["ReqType"]				= 1;
				SendAction.SendTcp( (ushort)PROTOCOL.LoadGameUser_REQ, 
					newParam, true, VRecvUser.ResLoadGameUser, null, VRecvUser.OnFailLoadGameUser );
			}else
			{
				var newParam	= new ActionParam();
				newParam["ReqType"]				= 3;
				SendAction.SendTcp( (ushort)PROTOCOL.LoadGameUser_REQ, 
					newParam, true, VRecvUser.ResLoadGameUser, null, VRecvUser.OnFailLoadGameUser );
			}


		}
		private void OnFailGameAuthLogin(NetPackage _package)
		{

		}


		//////////////////////////////////////////////////////
		/*============================================================
		 * Other Account 연결 (구글, 페이스북..)
		 ============================================================*/
		public void	ReqGameAccountLink(int _newAccountType, string _newAccountID)
		{
			// Sends the new account type and id. ResGameAccountLink handles success and
			// OnFailGameAccountLink handles failure.
			var newParam	                    = new ActionParam();
			newParam["NewAccountType"]			= _newAccountType;
			newParam["NewAccountID"]			= _newAccountID;
			SendAction.SendTcp( (ushort)PROTOCOL.LinkGameAccount_Req, 
				newParam, true, ResGameAccountLink, null, OnFailGameAccountLink );
		}
		public void ResGameAccountLink(eNetReceiveType type, GameAction gameAction)
		{
			Debug.Log ("ResGameAuthLogin");
			var requestData	= gameAction.GetRequestData();
			var responseData= gameAction.GetResponseData();

			var nNewAccountType                 = responseData.Get<int>("NewAccountType");
			var nNewAccountID                   = responseData.Get<string>("NewAccountID");

			var nAuthToken				        = responseData.Get<string>("AuthToken");
			var nAuthExpireTick			        = responseData.Get<long>("AuthExpireTick");
			var authDate				        = NetTimeUtil.TimeFromTimestamp(nAuthExpireTick);

			// An account type of 0 or an empty token aborts without changing the account.
			if( nNewAccountType==0 || string.IsNullOrEmpty(nAuthToken) )
			{
				Debug.LogErrorFormat( "ResGameAuthLink Failed! newAccountType={0}, authToken={1}", nNewAccountType, nAuthToken);
				return;
			}

			// The account type is updated before the token, then the account UI is refreshed.
			// Confirming the popup clears account data and restarts the app.
			VAccountManager.Instance.SetAccountType (nNewAccountType, nNewAccountID);
			VAccountManager.Instance.SetAuthToken(nAuthToken, authDate);

			UI_Control.Instance.SendMessageUI ("ShowAccountUI");
 			// The localized "confirm_linkAccount" text is used as a format string, filled with the
 			// account type's name.
 			string msg                          = string.Format(Localization.Get("confirm_linkAccount"), defAccountType.GetStrName(nNewAccountType));
			CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM,
				msg,
				()=>{
					VAccountManager.Instance.ClearData();
					GameManager.Instance.ApplicationRestart(true);},
				null );
		}
		private void OnFailGameAccountLink(NetPackage _package)
		{
			var requestData	= _package.GetRequestData();
			if(requestData!=null)
			{
				// The failure handler reads the requested account type back from the original
				// request. A non-zero value is cast straight to LoginMng.eType, so the numbering
				// of the two types must match.
				var reqAccountType		= requestData.Get<int>("NewAccountType");
				var newAccountID		= requestData.Get<string>("NewAccountID");

				if(reqAccountType!=0)
				{
					var login_type = (LoginMng.eType)reqAccountType;
					LoginMng.getInst.logout(login_type);
				}
			}
		}


		//////////////////////////////////////////////////////
		/*============================================================
		 * 게임서버 > Ping
		 ============================================================*/
		public void	ResGame_Ping(eNetReceiveType type, GameAction gameAction)
		{
			Debug.Log ("ResGame_Ping");
			var requestData	= gameAction.GetRequestData();
			var responseData= gameAction.GetResponseData();

			int reqType		= responseData.Get<int>("ReqType");
			string strParam1= responseData.Get<string>("StrParam1");
			string strParam2= responseData.Get<string>("StrParam2");
			string strParam3= responseData.Get<string>("StrParam3");
		}


		//////////////////////////////////////////////////////
		/*============================================================
		 * 게임 - 플레이 시간
		 ============================================================*/
		private DateTime m_playStartTime    = DateTime.MinValue;
		/// <summary>
		/// Time of the previous counted update; each diff is measured from here.
		/// </summary>
		private DateTime m_updateTimer      = DateTime.MinValue;
		/// <summary>
		/// Play time summed from capped per-call deltas, so it can run behind wall-clock time.
		/// </summary>
		private TimeSpan m_realPlayTime     = TimeSpan.Zero;

		/// <summary>
		/// Last whole minute and whole second seen, used to detect when a new boundary is crossed.
		/// </summary>
		private int m_playMinute			= 0;
		private int m_playSecond			= 0;

		public void SetRelayTimeInit()
		{   //누적시간/접속시간 최종갱신
			// Copies the saved PlayTime into RelayTime so that GetRelayTimeFlow measures from this
			// point.
			int totalPlayTime               = VGSaveData.Get("PlayTime", 0).ToInt();
			VGSaveData.Set("RelayTime", totalPlayTime);
		}
		public int GetRelayTimeFlow()
		{   //현재접속후 누적된 시간
			int totalPlayTime               = VGSaveData.Get("PlayTime", 0).ToInt();
			int relayTime                   = VGSaveData.Get("RelayTime", 0).ToInt();
			// Example: PlayTime 120 and RelayTime 100 give 20.
			return	(totalPlayTime-relayTime);
		}
		public int GetGamePlayTime_Min()
		{
			return	(int)m_realPlayTime.TotalMinutes;
		}
		public int GetGamePlayTime_Sec()
		{
			// These are totals, not clock parts: after 90 s the minute getter returns 1 and the
			// second getter returns 90.
			return	(int)m_realPlayTime.TotalSeconds;
		}

		/// <summary>
		/// Goes up on every ping and is sent as StrParam1. ClearData does not reset it.
		/// </summary>
		private int pingCount = 0;
		public void	SendGamePing(int _reqType, bool _hasLoading)
		{
			pingCount ++;
			var reqParam				= new ActionParam();
			reqParam["reqType"]			= _reqType;
			reqParam["StrParam1"]		= pingCount.ToString();
			reqParam["StrParam2"]		= string.Empty;
			reqParam["StrParam3"]		= string.Empty;

			// No response or failure handler is passed for pings.
			SendAction.SendTcp( (ushort)PROTOCOL.GamePing_REQ, 
				reqParam, _hasLoading );
		}

		public void UpdateGamePlayTime()
		{
			//game start>login
			if(VUserManager.Instance.GetSceneType() <= GameDefine.SCENE_TYPE.LOGIN)
				{ return ; }

			if(!VNetManager.Instance.IsLoginComplete())
				{ return ; }

			DateTime now = DateTime.Now;
			// The first counted call only sets the anchors and adds no time.
			if (m_playStartTime == DateTime.MinValue)
			{ // first call -> set m_PlayStartTime

				m_playStartTime = now;
				m_updateTimer = now;
				m_realPlayTime = TimeSpan.Zero;
			}
			else
			{
				bool isLoadCompleted     = VAccountManager.Instance.IsLoadCharacter();
				//deltaTime 변화가 크면 제한;
				TimeSpan diff	= now-m_updateTimer;
				// Each call adds at most one second. A 5 s stall, for example, adds 1 s, so
				// OnUpdate must run more often than once per second or time is lost. The cap also
				// means every whole second is crossed, so the modulo checks below reach every
				// multiple.
				if(diff.Ticks>TimeSpan.TicksPerSecond)
				{
					diff = new TimeSpan(TimeSpan.TicksPerSecond);
				}
				m_realPlayTime += diff;

				if( m_playSecond != (int)m_realPlayTime.TotalSeconds )
				{
					m_playSecond = (int)m_realPlayTime.TotalSeconds;

					// Before the character loads, a ping with reqType 0 and loading shown goes out
					// every TutoialPingSendTime seconds (default 30). After it loads, a ping with
					// reqType 1 and no loading goes out every GamePingSendTime seconds (default
					// 60).
					if(!isLoadCompleted)
					{
						int checkPingTime	= VGConfig.Instance.Get("TutoialPingSendTime", 30).ToInt();
						if(m_playSecond%checkPingTime==0)
							{ SendGamePing(0, true); }
					}else
					{
						int checkPingTime	= VGConfig.Instance.Get("GamePingSendTime", 60).ToInt();
						if(m_playSecond%checkPingTime==0)
							{ SendGamePing(1, false); }
					}
				}
				if( m_playMinute != (int)m_realPlayTime.TotalMinutes )
				{
					m_playMinute = (int)m_realPlayTime.TotalMinutes;

					TimeSpan diffTime		= (now-m_playStartTime);
					Debug.LogFormat( "TotalPlay Time : {0}(m), Real:{1}(m)",
						m_playMinute, diffTime.TotalMinutes );

					if( isLoadCompleted ) 
					{
						int reduceTime		= VGConfig.Instance.Get("GamePlayWriteTime", 1).ToInt();
						// The new total is the saved PlayTime plus the interval: saved 42 with
						// interval 1 sends "43", with the current minute as the first parameter.
						if(m_playMinute%reduceTime==0)
						{
							int nowPlayTime		= VGSaveData.Get("PlayTime", 0).ToInt()+reduceTime;
							string strParam		= m_playMinute.ToString();
							string playTime		= nowPlayTime.ToString();	//int형으로 쏴줌. 클라이언트는 총플레이시간으로 처리
							VUserManager.Instance.NetCommand(VGNetCommand.eType.GamePlayTime, strParam, playTime, string.Empty, false);
						}

						//m_todayDate갱신
						DateTime todayDate = VUserManager.Instance.m_userInfo.m_Data.m_todayDate;
						// If the stored day is not today, its timestamp is sent so that it gets
						// refreshed.
						if(!VUserManager.Instance.IsTodayDate(todayDate))
						{
							long u_todayTick	= NetTimeUtil.TimestampFromDateTime(todayDate);
							string strParam		= u_todayTick.ToString();
							VUserManager.Instance.NetCommand(VGNetCommand.eType.ReqTodayDate, strParam, string.Empty, string.Empty, false);
						}
					}
				}

				// The anchor moves on every counted call, so the next diff covers only the time
				// since this call.
				m_updateTimer               = now;
            }
        }

		//////////////////////////////////////////////////////
		/*============================================================
		 * other update
		 ============================================================*/
		public void OnUpdate()
		{//gametime check
			// Each call adds at most one second, so this must be called frequently.
			UpdateGamePlayTime();
		}
	}
}
