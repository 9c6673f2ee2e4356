/*
 * Drives the client's networking from one MonoBehaviour that persists across scene loads and ticks
 * every 0.1 seconds. SetStartLogin starts a polling login state machine at Try_AccountAuth. Each
 * tick, OnLoginProcess sends the account auth request and then the game login request, moving to
 * the matching wait state after each one. Moving into LoginCompleted through SetLoginProcess runs
 * OnLoginCompleted, which ends the login and resends queued packets. The same tick times pending
 * packets and either schedules a retry login or, past a configured limit, drops the queue and
 * alerts the user. SendTcp checks game actions against login state, socket state and buffer size,
 * and its limits come from VGConfig with built-in defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HFramework;
using HFramework.Net;

namespace VGameData {

//==================================================================================================================================================================================================================
//==================================================================================================================================================================================================================
internal partial class VNetManager : MonoBehaviour {
	/// <summary>
	/// m_Http holds the single HTTP file request in progress. HttpGetJsonFile refuses to start
	/// another while its m_bSend flag is set.
	/// </summary>
	public VHttpContext	m_Http			{ get; private set; }
	public VNetAccount	m_Account		{ get; private set; }
	public VNetGame		m_Game		{ get; private set; }

	/// <summary>
	/// When this is false, IsNetPlay returns false and IsLoginComplete reports the client as logged
	/// in.
	/// </summary>
	public bool m_bActiveNet;
	public bool m_bAutoLogin;
	public bool m_bRetryAuth;
	public bool m_bAutoReconnect;

	public bool m_bEnableLogin;
	/// <summary>
	/// True from SetStartLogin until OnLoginCompleted. While it is set, SendTcp refuses game
	/// actions and asks for a retry login.
	/// </summary>
	public bool m_bLoginWorking;
	public bool m_bLoginCompleted;
	/// <summary>
	/// Holds one of the defVLoginProcess steps, or 100 once OnLoginProcess has handled
	/// LoginCompleted. The value 100 matches no case, so the state machine stops there.
	/// </summary>
	public int m_LoginProcess;

	public bool m_bStopNetProcess;
	/// <summary>
	/// When set, OnLoginProcess calls SetStartLogin once LoginWorkingTime seconds have passed since
	/// m_StartLoginDate.
	/// </summary>
	public bool m_bRetryLoginSwitch;
	public int m_LoginStartCount;
	public int m_retryLoginCount;
	public int m_LoginCompleteCount;
	/// <summary>
	/// m_StartLoginDate is the reference time for both login throttles. SetStartLogin waits until
	/// it is LoginWorkingTime seconds old, and SetRetryLogin(false) and SetGameServerLoginStart
	/// reset it to the current time.
	/// </summary>
	public System.DateTime m_StartLoginDate;
	public System.DateTime m_LastLoginDate;
	public System.DateTime m_ProcessStartDate;
	public System.DateTime m_LoginCompletedDate;

	/// <summary>
	/// m_bUseNetworking is true while counted requests still have packets queued. m_UseNetStartDate
	/// marks when the current wait began and is reset at each packet timeout.
	/// </summary>
	public bool m_bUseNetworking;
	public int m_RetryNetworkCount;
	public System.DateTime m_UseNetStartDate;

	public int m_VersionType		{ get; set; }
	public GM.GMLv m_GmLv			{ get; set; }

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public static VNetManager Instance {
		get {
			s_instance = FindObjectOfType( typeof( VNetManager ) ) as VNetManager;
			if( s_instance == null ) {
				GameObject obj = new GameObject( "VNetManager" );
				s_instance = obj.AddComponent( typeof( VNetManager ) ) as VNetManager;
				if( s_instance == null ) {
					Debug.LogErrorFormat( "Init Failed. FindObjectOfType: {0}", "(VNetManager)" );
				}
				else {
					s_instance.OnInit();
				}
			}
			else {
			}
			return s_instance;
		}
	}
	private System.Action<int> processCallback;
	/// <summary>
	/// When false, Try_GameLogin keeps waiting and retry logins are not started.
	/// SetGameServerLoginStart changes it only while the game is in the intro.
	/// </summary>
	private bool gameServerLogin_start = true;

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void OnInit() {
		// DontDestroyOnLoad keeps this object, and with it the UpdateCheck loop, alive across
		// scene loads.
		DontDestroyOnLoad( gameObject );
		m_Http = new VHttpContext();
		m_Account = new VNetAccount();
		m_Game = new VNetGame();

		m_bEnableLogin = false;
		m_bLoginWorking = false;
		m_bLoginCompleted = false;
		m_LoginProcess = defVLoginProcess.None;

		m_bStopNetProcess = false;
		m_bRetryLoginSwitch = false;
		m_LoginStartCount = 0;
		m_retryLoginCount = 0;
		m_LoginCompleteCount = 0;
		m_StartLoginDate = System.DateTime.MinValue;
		m_LastLoginDate = System.DateTime.MinValue;
		m_ProcessStartDate = System.DateTime.MinValue;
		m_LoginCompletedDate = System.DateTime.MinValue;

		// This must come after m_Account is created, because SetVersionType loads the host IP into
		// it and clears its server host.
		SetVersionType( 1 );

		m_GmLv = GM.GMLv.None;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void ClearData() {
		// Unlike OnInit, this also empties the account and game data, drops queued packets and
		// clears the game's networking flag. The version type and GM level are kept.
		m_Account.ClearData();
		m_Game.ClearData();

		m_bActiveNet = false;
		m_bAutoLogin = defVNetworkSetup.AutoLogin;
		m_bRetryAuth = defVNetworkSetup.AutoRetryAuth;
		m_bAutoReconnect = defVNetworkSetup.AutoReconnect;

		m_bEnableLogin = false;
		m_bLoginWorking = false;
		m_bLoginCompleted = false;
		m_LoginProcess = defVLoginProcess.None;

		m_bStopNetProcess = false;
		m_bRetryLoginSwitch = false;
		m_LoginStartCount = 0;
		m_retryLoginCount = 0;
		m_LoginCompleteCount = 0;
		m_StartLoginDate = System.DateTime.MinValue;
		m_LastLoginDate = System.DateTime.MinValue;
		m_ProcessStartDate = System.DateTime.MinValue;
		m_LoginCompletedDate = System.DateTime.MinValue;

		Net.Instance.ClearSendPackage();
		Net.Instance.nRequestCount = 0;
		GameManager.Instance.SetNetWorking( false );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private WaitForSeconds delay = new WaitForSeconds( 0.1f);
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private void Start() {
		// Polling begins only when Unity calls Start, so nothing is ticked before then.
		StartCoroutine( UpdateCheck() );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private void Awake() {
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private void OnDestroy() {
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetGameServerLoginStart( bool _on ) {
		if( GameManager.Instance.IsIntro() ) {
			gameServerLogin_start = _on;
		}
		// The login clock restarts on every call, even outside the intro, so the next
		// SetStartLogin waits a full LoginWorkingTime.
		m_StartLoginDate = DateTime.Now;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetStopNetProcess( bool _on ) {
		m_bStopNetProcess = _on;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private IEnumerator UpdateCheck() {
		// This loop runs for as long as the object exists. Account and game updates run before the
		// login state machine in each tick.
		while( true ) {
			yield return delay;
			m_Account.OnUpdate();
			m_Game.OnUpdate();
			OnLoginProcess();
		}
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public VNetAccount GetAccount() { return m_Account; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public VNetGame GetGame() { return m_Game; }

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsActive() { return m_bActiveNet; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetActive( bool _enable ) {
		m_bActiveNet = _enable;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsNetPlay() {
		if( this.IsActive() == false ) return false;
		// An account type of 100 is treated as not network play, the same as an inactive manager.
		if( HFramework.Singleton<VAccountManager>.Instance.m_Local.m_AccountType == 100 ) return false;
		return true;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsLoginComplete() {
		// Without network play, login is reported as complete so callers never wait for it.
		if( this.IsNetPlay() == false ) return true;
		return m_bLoginCompleted;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsLoginWorking() { return m_bLoginWorking; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public int GetLoginProcess() { return m_LoginProcess; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetLoginProcess( int _process ) {
		// Every call restarts m_ProcessStartDate and notifies the UI callback, even when the step
		// is unchanged. OnLoginCompleted runs only on a change into LoginCompleted, so setting
		// that step twice in a row runs it once.
		int old = m_LoginProcess;
		m_LoginProcess = _process;
		m_ProcessStartDate = System.DateTime.Now;
		if( processCallback != null ) {
			processCallback( m_LoginProcess );
		}
		if( ( old != _process ) && ( m_LoginProcess == defVLoginProcess.LoginCompleted ) ) {
			OnLoginCompleted();
		}
		Debug.Log( "#############" + " -> m_LoginProcess   : " + m_LoginProcess );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetProcessUICallback( System.Action<int> _action ) { 
		processCallback = _action; 
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool NextLoginProcess() {
		// The step advances only while it is below LoginCompleted. For example, Try_AccountAuth
		// (1) becomes Wait_AccountAuth (2). At 5, or at the stopped value 100, this returns false
		// and changes nothing.
		if( m_LoginProcess < defVLoginProcess.LoginCompleted ) {
			SetLoginProcess( m_LoginProcess + 1 );
			return true;
		}
		return false;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsAutoLogin() { return defVNetworkSetup.AutoLogin; }

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public int GetVersionType() { return m_VersionType; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public string GetVersionName() {
		int version = GetVersionType();
		return defVersionType.GetStrName( version );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetVersionType( int _type ) {
		m_VersionType = _type;
		// The account's host IP is reloaded for the new type and its chosen server host is
		// cleared.
		m_Account.Load_HostIP( _type );
		m_Account.SetServerHost( string.Empty );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool SetVersionType( string _typename ) {
		int type = defVersionType.GetType( _typename );
		// A type result of 0 counts as an unknown name: the method returns false and the current
		// version type stays.
		if( type == 0 ) return false;
		SetVersionType( type );
		return true;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsServiceVersion() {
		// Only types 501 and 502 count as service versions. Every other value, including the 1 set
		// by OnInit, counts as a develop version.
		switch( GetVersionType() ) {
		case 501: return true;
		case 502: return true;
		}
		return false;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsDevelopVersion() { return IsServiceVersion() == false; }
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool IsGMVersion() {
		// GM features are on for any GM level other than None, or for any develop version.
		if( m_GmLv != GM.GMLv.None ) return true;
		if( IsDevelopVersion() == true ) return true;
		return false;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetGMLevel( int _level ) {
		m_GmLv = HFramework.ObjectExtend.ToEnum<GM.GMLv>( _level );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	private IEnumerator HttpGetFile() {
		Debug.Log( "HttpGetFile Start!!" );
		// The coroutine exits at once unless HttpGetJsonFile has prepared a send through SetSend.
		if( m_Http.m_bSend == false ) yield break;
		
		// The account is checked once a second until it is valid. If it is still not valid after
		// 10 seconds from m_sendDate, the request fails with code 2009.
		while( true ) {
			if( m_Account.IsValid() == true ) break;
			yield return new WaitForSeconds( 1.0f );
			System.TimeSpan diffTime = System.DateTime.Now - m_Http.m_sendDate;
			if( diffTime.TotalSeconds > 10.0f ) {
				m_Http.SetFail( 2009, "HttpTimeout" );
				yield break;
			}
		}
		string accountHostIP = m_Account.GetHostIP();
		Debug.Log( "accountHostIP = " + accountHostIP );

		// The "ddHHmmss" timestamp (day, hour, minute, second) changes the query string every
		// second, so repeated requests use different URLs.
		var www = new WWW( accountHostIP + "/" + m_Http.m_fileName + "?t=" + System.DateTime.Now.ToString( "ddHHmmss" ) );
		yield return www;

		// A response with no error text succeeds. Error text gives code 2007, and any other
		// incomplete result gives code 2008.
		if( www.isDone == true && string.IsNullOrEmpty( www.error ) ) {
			m_Http.SetSuccess( www.text );
		}
		else if( string.IsNullOrEmpty( www.error ) == false ) {
			m_Http.SetFail( 2007, www.error );
		}
		else {
			m_Http.SetFail( 2008, "HttpDataFailed" );
		}

		Debug.Log( "HttpGetFile Complete!!" );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool HttpGetJsonFile( string _fileName, HttpSuccessCallback _successCB, HttpFailCallback _failCB = null ) {
		// Only one HTTP request can run at a time. The method returns false while one is in
		// progress or when SetSend rejects the arguments; otherwise it starts the coroutine, and
		// results arrive later through the callbacks.
		if( m_Http.m_bSend == true ) {
			return false;
		}
		// A missing fail callback is replaced by OnHttpFail_Default, which only logs.
		if( _failCB == null ) _failCB = OnHttpFail_Default;
		if( m_Http.SetSend( _fileName, _successCB, _failCB ) == false ) {
			return false;
		}
		StartCoroutine( HttpGetFile() );
		return true;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void OnHttpFail_Default( int _errorCode, string _errorMsg ) {
		Debug.Log( "HttpFail! _errorCode=" + _errorCode + ", _errorMsg=" + _errorMsg );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetRestartLogin()	{}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetStartLogin() {
		Debug.Log( "SetStartLogin" );
		// The enable, active and working flags are set before the throttle, so they stay set even
		// on calls that return early below.
		if( m_bEnableLogin == false ) {
			m_bEnableLogin = true;
		}
		if( this.IsActive() == false ) {
			this.SetActive( true );
		}
		m_Account.SetActiveNet( true );
		if( m_bLoginWorking == false ) {
			m_bLoginWorking = true;
		}
#region GameServerLogin wait.
		DateTime time = DateTime.Now;
		TimeSpan diffTime = time - m_StartLoginDate;
		int workingTime = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "LoginWorkingTime", 5 ) );
		// With the default of 5, calls made within five seconds of m_StartLoginDate return here,
		// and the retry switch stays set so OnLoginProcess tries again later.
		if( diffTime.TotalSeconds < workingTime ) return;
#endregion GameServerLogin wait.

		// m_LoginStartCount counts only the attempts that got past the throttle.
		++m_LoginStartCount;

		if( m_bRetryLoginSwitch ) {
			SetRetryLogin( false );
			++m_retryLoginCount;
			// With the default limit of 10, retries 5 and 10 also reconnect the socket. Retry 11
			// exceeds the limit, resets the counter and shows a popup whose confirm button quits
			// the app.
			if( ( m_retryLoginCount % 5) == 0 ) {
				Net.Instance.ReconnectSocket();
			}
			int maxRetryLoginCount = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "MaxRetryLoginCount", 10 ) );
			if( m_retryLoginCount > maxRetryLoginCount ) {
				Debug.LogErrorFormat( "MaxRetryLoginCount!! count={0}", m_retryLoginCount );
				m_retryLoginCount = 0;
				CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, Localization.Get( "error_login_fail" ), GameManager.Instance.ApplicationQuit_Confirm );
				return;
			}
		}
		// Restarting the clock here makes the next attempt wait another LoginWorkingTime.
		m_StartLoginDate = time;
		SetLoginProcess( defVLoginProcess.Try_AccountAuth );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetLoginCompleted() {
		VNetManager.Instance.SetLoginProcess( defVLoginProcess.LoginCompleted );
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void OnLoginCompleted() {
		DateTime loginCompletedDate = DateTime.Now;
		// m_LoginCompletedDate records only the first completion, while m_LastLoginDate and
		// m_LoginCompleteCount record every completion.
		if( m_bLoginCompleted == false ) {
			m_bLoginCompleted = true;
			m_LoginCompletedDate = loginCompletedDate;
		}
		m_bLoginWorking = false;
		m_retryLoginCount = 0;
		// Clearing the retry switch also restarts the login clock through SetRetryLogin.
		SetRetryLogin( false );
		++m_LoginCompleteCount;
		m_LastLoginDate = loginCompletedDate;
		// At this point IsLoginComplete is true, because m_bLoginCompleted was just set, so
		// ReSendAllPackage is not refused.
		ReSendAllPackage(0);
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void SetRetryLogin( bool _set ) {
		// Clearing the switch restarts the login clock. Setting it keeps the current clock, so a
		// retry can fire as soon as the existing interval has passed.
		if( _set == false ) {
			m_StartLoginDate = DateTime.Now;
		}
		m_bRetryLoginSwitch = _set;
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void OnLoginProcess() {
		// While stopped, the whole tick is skipped, including the packet timeout checks. The
		// popup's OK handler below clears the stop.
		if( this.m_bStopNetProcess == true ) return;
		switch( m_LoginProcess ) {
		case defVLoginProcess.None: break;
		case defVLoginProcess.Try_AccountAuth:
			// Try_AccountAuth waits for a nonzero account type before sending. This method never
			// leaves the two wait states.
			if( HFramework.Singleton<VAccountManager>.Instance.GetAccountType() != 0 ) {
				m_Account.Send_LoginAuth();
				NextLoginProcess();
			}
			break;
		case defVLoginProcess.Wait_AccountAuth:
			break;
		case defVLoginProcess.Try_GameLogin:
			if( gameServerLogin_start == true ) {
				// The game login is sent only after the account manager reports a nonzero login
				// server ID.
				if( HFramework.Singleton<VAccountManager>.Instance.GetLoginServerID() != 0 ) {
					m_Game.Send_LoginGameAuth();
					NextLoginProcess();
				}
			}
			break;
		case defVLoginProcess.Wait_GameLogin:
			break;
		case defVLoginProcess.LoginCompleted:
			// The state machine stops at 100 after one tick at LoginCompleted. The value is
			// written directly, so the UI callback is not notified.
			m_LoginProcess = 100;
			break;
		}
		// Pending sends are tracked here. When requests were counted and packets are still queued,
		// the busy clock starts once. When the queue has drained, the request count resets and the
		// game's networking flag is cleared.
		if( Net.Instance.nRequestCount > 0 ) {
			if( Net.Instance.GetSendPackageCount() > 0 ) {
				if( m_bUseNetworking == false ) {
					m_bUseNetworking = true;
					m_UseNetStartDate = System.DateTime.Now;
				}
			}
			else {
				m_bUseNetworking = false;
				Net.Instance.nRequestCount = 0;
				GameManager.Instance.SetNetWorking( false );
			}
		}
		else {
			m_bUseNetworking = false;
		}
		if( m_bUseNetworking ) {
			System.TimeSpan diffTime = System.DateTime.Now - m_UseNetStartDate;
			int workingTime = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "PacketWorkingTime", 10 ) );
			// With the defaults of PacketWorkingTime 10 and MaxRetryNetworkCount 5, each 10 busy
			// seconds counts one retry and sets the retry switch. The sixth timeout, about 60
			// seconds in, drops all queued packets and, outside the intro, stops ticking and shows
			// a popup.
			if( diffTime.TotalSeconds > workingTime ) {
				m_UseNetStartDate = System.DateTime.Now;
				++m_RetryNetworkCount;
				int maxRetryNetworkCount = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "MaxRetryNetworkCount", 5 ) );
				if( m_RetryNetworkCount > maxRetryNetworkCount ) {
					Debug.LogWarningFormat( "MaxRetryNetworkCount!! count={0}", m_RetryNetworkCount );
					if( GameManager.Instance.IsIntro() == false ) {
						SetStopNetProcess( true );
						// Pressing OK on the popup restarts the app in service versions, then
						// resumes processing and resets the retry count.
						System.Action okCB = delegate () {
							if( VNetManager.Instance.IsServiceVersion() ) {
								GameManager.Instance.ApplicationRestart( );
							}
							SetStopNetProcess( false );
							m_RetryNetworkCount = 0;
						};
						CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, Localization.Get( "error_packet_sendfail" ), okCB );
					}
					Net.Instance.ClearSendPackage();
					m_bUseNetworking = false;
					Net.Instance.nRequestCount = 0;
					GameManager.Instance.SetNetWorking( false );
				}
				else {
					SetRetryLogin( true );
				}
			}
		}
		else {
			m_RetryNetworkCount = 0;
		}
		if( m_bRetryLoginSwitch ) {
			DateTime time = DateTime.Now;
			System.TimeSpan diffTime = time - m_StartLoginDate;
			int workingTime = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "LoginWorkingTime", 5 ) );
			// A retry starts only after LoginWorkingTime has passed and game server login is
			// allowed. SetStartLogin then clears the switch as it runs.
			if( diffTime.TotalSeconds > workingTime && gameServerLogin_start ) {
				SetStartLogin();
			}
		}
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool SendTcp( int _actionId, HFramework.Net.ActionParam _actionParam, bool _hasLoading, System.Action<eNetReceiveType, GameAction> _callback = null, System.Action<NetPackage> _successCallback = null, System.Action<NetPackage> _failCallback = null, object _userData = null ) {
		SocketPackage package = Net.Instance.CreateSendPackage( _actionId, _actionParam, _hasLoading, _callback, _successCallback, _failCallback, _userData );
		if( package == null ) return false;

		// Action IDs below 1100 skip every check below and go straight to SendPackage.
		if( ( _actionId >= 1100 ) ) {
			if( _hasLoading == true ) {
				// A loading package is passed to AddSendPackage before any check runs, so it is
				// added even when a check below returns false.
				Net.Instance.AddSendPackage( package );
			}
			if( this.IsLoginComplete() == false ) {
				Debug.LogErrorFormat( "sendTcp Failed. Is not Login!! actionId={0}", _actionId );
				return false;
			}
			// Without a user serial, only actions 1101 and 1105 may pass this check.
			if( ( HFramework.Singleton<VAccountManager>.Instance.GetUserSerial() == 0 ) && ( _actionId != 1101 ) && ( _actionId != 1105 ) ) {
				Debug.LogErrorFormat( "sendTcp Failed. Create not GameUser!! actionId={0}", _actionId );
				return false;
			}
			// During login, or with an invalid socket, the send is refused and a retry login is
			// requested.
			if( m_bLoginWorking == true ) {
				this.SetRetryLogin( true );
				return false;
			}
			if( Net.Instance.IsValidSocket() == false ) {
				this.SetRetryLogin( true );
				return false;
			}
			int packetCount = Net.Instance.GetSendPackageCount();
			int maxSendBuffer = HFramework.ObjectExtend.ToInt( HFramework.Singleton<VGConfig>.Instance.Get( "MaxSendBuffer", 10 ) );
			// With the default MaxSendBuffer of 10, sends are refused once the count reaches 10,
			// and the popup's confirm button quits the app.
			if( packetCount >= maxSendBuffer ) {
				Debug.LogErrorFormat( "MaxSendBuffer!! count={0}", packetCount );
				CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, Localization.Get( "error_network_fail" ), GameManager.Instance.ApplicationQuit_Confirm );
				return false;
			}
		}
		return Net.Instance.SendPackage( package );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool SendHttp( int _actionId, HFramework.Net.ActionParam _actionParam, bool _hasLoading, System.Action<eNetReceiveType, GameAction> _callback = null, System.Action<NetPackage> _successCallback = null, System.Action<NetPackage> _failCallback = null, object _userData = null ) {
		// HTTP sends pass straight to Net without any of the login or buffer checks that SendTcp
		// applies.
		return Net.Instance.SendHttp( _actionId, _actionParam, _hasLoading, _callback, _successCallback, _failCallback, _userData );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public bool ReSendAllPackage( Int64 _excludeGuid = 0 ) {
		// Queued packets are resent only once IsLoginComplete is true, which is always the case
		// without network play.
		if( this.IsLoginComplete() == false ) {
			return false;
		}
		return Net.Instance.ReSendAllPackage( _excludeGuid );
	}

	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public void ReqGameAuthLink( int _newAccountType, string _newAccountID ) {
		m_Game.ReqGameAccountLink( _newAccountType, _newAccountID );
	}

	static private VNetManager s_instance = null;

}//internal class VNetManager : MonoBehaviour {

} // namespace VGameData
