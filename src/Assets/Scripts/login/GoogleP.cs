/*
 * Implements Google Play Games sign-in for the login manager's platform abstraction, plus
 * pass-through achievement calls. init builds a client configuration that requests the email,
 * registers it, activates Play Games as Unity's social platform and stores the result callback.
 * login asks Play Games to authenticate and, if that fails, retries once through
 * Social.localUser.Authenticate. Either success copies the local user's id and name into _Id and
 * _Name and sets _login before reporting. An exception thrown during the Authenticate call is
 * reported as false with the message "exception".
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine.SocialPlatforms;
using System;

public class GoogleP : LoginMng.IPlatforms
{
    static string TAG = "-TEST:GoogleP-";

    public GoogleP()
    {
    }

    /// <summary>
    /// override =============================
    /// </summary>
    public override LoginMng.eType Type
    {
        get
        {
            return LoginMng.eType.Google;
        }
    }

    public override void init(System.Action<bool, string, LoginMng.eType> callback)
    {
        PlayGamesHelperObject.CreateObject();

        Debug.Log(TAG + "active start");

		PlayGamesClientConfiguration clientConfig = new PlayGamesClientConfiguration.Builder()
			.RequestEmail()
			.Build();

		Debug.Log(TAG + "hide popup : " + clientConfig.IsHidingPopups);

		// The configuration must be registered before Activate so that the activated platform uses
		// it.
		PlayGamesPlatform.InitializeInstance(clientConfig);

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		Debug.Log(TAG + "active end");

		// The callback is stored only after activation; login checks _callback for null before
		// every call.
		_callback = callback;
	}

	public override void login()
	{
		Debug.Log(TAG + "authentication start authenticated:" + Social.localUser.authenticated) ;
		try
		{
			PlayGamesPlatform.Instance.Authenticate((bool success) =>
			{
				if (success)
				{
					Debug.Log(TAG + "Authentication successful-1-");

					string userInfo = "username: " + Social.localUser.userName +
						"\nUser ID : " + Social.localUser.id;

					Debug.Log(TAG + userInfo);
					_Id = Social.localUser.id;
					_Name = Social.localUser.userName;
					_login = true;

					// On the first-attempt success path the message is always empty.
					if (_callback != null)
						_callback((success), string.Empty, this.Type);
				}
				else
				{
					Debug.Log(TAG + "Authentication failed -1- error - " );

					Debug.Log(TAG + "Authentication second start -2- " ) ;

					// Second attempt; after Activate, Social.localUser is served by the Play Games
					// platform.
					Social.localUser.Authenticate((bool success2) =>
					{
						if (success2)
						{
							Debug.Log(TAG + "Authentication successful-2-");

							string userInfo = "username: " + Social.localUser.userName +
								"\nUser ID : " + Social.localUser.id;

							Debug.Log(TAG + userInfo);
							_Id = Social.localUser.id;
							_Name = Social.localUser.userName;
							_login = true;
						}
						else
						{
							Debug.Log(TAG + "Authentication failed -2- error - " );
						}

						// Runs for both outcomes, passing success2 as the result with an empty
						// message.
						if (_callback != null)
							_callback((success2), string.Empty, this.Type);
					});

					Debug.Log(TAG + "Authentication second end -2- " ) ;
				}
			});
		}
		catch(Exception ex)
		{
			Debug.Log(TAG + "Authentication exception -1- ex:" + ex);

			if (_callback != null)
				_callback((false), "exception", this.Type);
		}

		Debug.Log(TAG + "authentication end");
    }

    public override void logout()
    {
        Debug.Log(TAG+"logout start ") ;

        PlayGamesPlatform.Instance.SignOut();
        _login = false;

        Debug.Log(TAG+"logout end - authenticated:" + Social.localUser.authenticated + "_login:" + _login);
    }

    public void showAchievement()
    {
        Debug.Log(TAG + "showAchievement - 1 - ");
        Social.ShowAchievementsUI();
        Debug.Log(TAG + "showAchievement - 2 - ");
    }

    /// <summary>
    /// inPercent is passed through unchanged; inCallbackResult receives the platform's success
    /// flag.
    /// </summary>
    public void ReportProgress(string inName, float inPercent, Action<bool> inCallbackResult)
    {
        PlayGamesPlatform.Instance.ReportProgress(inName, inPercent, inCallbackResult);
    }

    /// <summary>
    /// inSteps is added to the achievement's current step count by the platform.
    /// </summary>
    public void IncrementAchievement(string inName, int inSteps, Action<bool> inCallbackResult)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(inName, inSteps, inCallbackResult);
    }
}
