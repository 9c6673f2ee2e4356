/*
 * Sorts server error codes into login and system groups and handles network errors in one shared
 * place. OnErrorCommonCallback checks login errors first: before login completes it shows a
 * confirm popup whose button quits the app, and in either case it returns there. Other codes are
 * logged as system failures if they belong to that group, request a retry login for three specific
 * action IDs, and then show a localized popup keyed by "verror_" plus the code.
 */
using UnityEngine;

//==================================================================================================================================================================================================================
//==================================================================================================================================================================================================================
namespace VGameData {
public class VNetErrorMsg {
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public VNetErrorMsg() {
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public static bool IsSystemError( int _errorCode ) {
		switch( _errorCode ) {
		case 10011: return true;
		case 10012: return true;
		case 10013: return true;
		case 10014: return true;
		case 10015: return true;
		case 10018: return true;
		case 10019: return true;
		case 10021: return true;
		case 10023: return true;
		case 1004: return true;
		case 1005: return true;
		case 1006: return true;
		case 102: return true;
		case 1000: return true;
		}
		return false;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public static bool IsLoginError( int _errorCode ) {
		switch( _errorCode ) {
		case 10001: return true;
		case 10002: return true;
		case 10003: return true;
		case 10004: return true;
		case 10005: return true;
		case 10006: return true;
		case 10007: return true;
		case 10008: return true;
		case 10009: return true;
		case 10010: return true;
		}
		return false;
	}
	//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
	public static void OnErrorCommonCallback( HFramework.Net.NetPackage _package, int _errorCode, string _strMsg ) {
		int actionID = _package.ActionId;
		Debug.Log( string.Format( "Net actionId: {0}, error:{1}-{2}", actionID, _errorCode, _strMsg ) );
		if( IsLoginError( _errorCode ) ) {
			if( !VNetManager.Instance.IsLoginComplete() ) {
				CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, Localization.Get( "LogIn Fail" ), GameManager.Instance.ApplicationQuit_Confirm );
			}
			// Because of this return, a login error that arrives after login has completed is only
			// logged, with no popup and no retry.
			return;
		}
		if( IsSystemError( _errorCode ) ) {
			Debug.LogErrorFormat( "System Failed!! actionID={0}, _errorCode={1}", actionID, _errorCode );
		}
		// For these action IDs the retry switch is set, so OnLoginProcess calls SetStartLogin once
		// LoginWorkingTime has passed.
		if( ( actionID == 101 ) || ( actionID == 1001 ) || ( actionID == 1105 ) ) {
			VNetManager.Instance.SetRetryLogin( true );
		}
		// For example, code 10011 is first logged as a system failure and then shows the popup for
		// key "verror_10011".
		CommonPopupManager.Instance.SimpleError( "verror_" + _errorCode.ToString() );
	}

}//public class VNetErrorMsg {

} // namespace VGameData
