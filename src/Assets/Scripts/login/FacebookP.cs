/*
 * Implements Facebook sign-in for the login manager's platform abstraction. init only stores the
 * result callback. login initializes the Facebook SDK on first use, continuing in InitCallback, or
 * activates the app directly. loginProcess then reuses an existing session or asks for read
 * permissions, fetches the user's id and name through a Graph API call, stores them in _Id and
 * _Name and reports success with this platform's type. A login that leaves no session reports
 * false with a message, and logout ends the SDK session and clears _login.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookP : LoginMng.IPlatforms
{
    static string TAG = "-TEST:FacebookP-";

    public FacebookP()
    {
    }

    /// <summary>
    /// override =============================
    /// </summary>
    public override LoginMng.eType Type
    {
        get
        {
            return LoginMng.eType.FaceBook;
        }
    }

    /// <summary>
    /// SDK initialization is left to login; init must run first because loginProcess invokes
    /// _callback without a null check.
    /// </summary>
    public override void init(System.Action<bool, string, LoginMng.eType> callback)
    {
        Debug.Log
        (TAG + "init start. FB.IsInitialized : " + FB.IsInitialized)
        ;
        _callback = callback;

        Debug.Log
        (TAG+"init end.")
        ;
    }

    public override void login()
    {
        Debug.Log(TAG+"authentication start FB.IsLoggedIn:"+FB.IsLoggedIn) ;

        // On first use the flow continues asynchronously in InitCallback, so "authentication end"
        // can be logged before any result arrives.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);

        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();

            loginProcess();
        }

        Debug.Log(TAG+"authentication end") ;
    }

    public override void logout()
    {
        Debug.Log(TAG+"logout start ") ;
        FB.LogOut();

        // The local flag is cleared right after FB.LogOut, whatever the SDK reports.
        _login = false;

        Debug.Log(TAG+"logout end - authenticated:" + Social.localUser.authenticated + "_login:"+_login);
    }

    private void InitCallback()
    {
        // FB.Init can complete without initializing; in that case only a log line is written and
        // _callback is not invoked.
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();

            loginProcess();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Setting timeScale to 0 stops time-scaled updates while Facebook's UI covers the game; 1
        // restores normal speed when focus returns.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    void loginProcess()
    {
        Debug.Log(TAG+"loginProcess start ") ;

        // An existing session skips the permission dialog and goes straight to the profile
        // request.
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=id, name", HttpMethod.POST,
                response =>
                {
                    string tmp = "-isLogined-";
                    Debug.Log(TAG+tmp+"FB.API-ID:"+ response.ResultDictionary["id"]);
                    Debug.Log(TAG+tmp+"FB.API-Name:"+response.ResultDictionary["name"]);

                    // The `as string` cast yields null when the dictionary value is not a string.
                    _Id = response.ResultDictionary["id"] as string;
                    _Name = response.ResultDictionary["name"] as string;

                    // _callback runs before _login is set, so code inside the callback still sees
                    // the previous _login value.
                    _callback((true), string.Empty, this.Type);
                    _login = true;
                }
                );
            // Returning here skips the "loginProcess end" log line.
            return;
        }
        else
        {
            var permissions = new List<string>() { "public_profile", "email" };
            FB.LogInWithReadPermissions(permissions, result =>
            {
                // The outcome is judged by FB.IsLoggedIn rather than by the result object, so any
                // outcome that leaves no session, an error included, takes the cancelled branch
                // and reports false.
                if (FB.IsLoggedIn)
                {
                    // AccessToken class will have session details
                    var aToken = AccessToken.CurrentAccessToken;
                    Debug.Log(TAG + "FB.IsLoggedIn:" + FB.IsLoggedIn + ", aToken.UserId:" + aToken.UserId);

                    // Print current access token's granted permissions
                    foreach (string perm in aToken.Permissions)
                    {
                        Debug.Log(TAG + perm);
                    }

                    FB.API("/me?fields=id, name", HttpMethod.POST,
                        response =>
                        {
                            Debug.Log(TAG+"FB.API-ID:"+ response.ResultDictionary["id"]);
                            Debug.Log(TAG+"FB.API-Name:"+response.ResultDictionary["name"]) ;

                            _Id = response.ResultDictionary["id"] as string;
                            _Name = response.ResultDictionary["name"] as string;

                            _callback((true), string.Empty, this.Type);
                            _login = true;
                        }
                        );
                }
                else
                {
                    string log = ("User cancelled login");
                    Debug.Log(log);

                    _callback((false), log, this.Type);
                }

            }
            );

        }

        // Logged before the asynchronous login and API callbacks fire.
        Debug.Log(TAG+"loginProcess end ") ;
    }
}
