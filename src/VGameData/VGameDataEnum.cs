/*
 * Holds integer constants for the login state machine and boolean network setup flags. The login
 * steps run from None (0) to LoginCompleted (5) in order, so NextLoginProcess can advance a step
 * by adding one.
 */
using UnityEngine;

//==================================================================================================================================================================================================================
//==================================================================================================================================================================================================================
namespace VGameData {
public class defVLoginProcess {
	public const int None						= 0;
	public const int Try_AccountAuth			= 1;
	public const int Wait_AccountAuth			= 2;
	public const int Try_GameLogin				= 3;
	public const int Wait_GameLogin				= 4;
	public const int LoginCompleted				= 5;
}

//------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
public class defVNetworkSetup {
	/// <summary>
	/// ClearData copies these into m_bAutoLogin, m_bRetryAuth and m_bAutoReconnect, and IsAutoLogin
	/// returns the AutoLogin constant directly.
	/// </summary>
	public const bool AutoLogin				= true;
	public const bool AutoRetryAuth			= true;
	public const bool AutoReconnect			= true;
}


} // namespace VGameData
