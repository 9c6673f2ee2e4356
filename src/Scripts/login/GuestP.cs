/*
 * Guest login with no external service: init stores the callback, login at once sets _login and
 * reports success, and logout clears the flag. The id comes only from setUserId, which stores a
 * server-supplied value.
 */
using UnityEngine;

public class GuestP : LoginMng.IPlatforms
{
    static string TAG = "-TEST:GuestP-";
    
    public GuestP()
    {
    }

    /// <summary>
    /// override =============================
    /// </summary>
    public override LoginMng.eType Type
    {
        get
        {
            return LoginMng.eType.Guest;
        }
    }

    public override void init(System.Action<bool, string, LoginMng.eType> callback)
    {
        _callback = callback;
    }

    public override void login()
    {
        Debug.Log(TAG+"authentication start") ;
        _login = true;
        // The callback runs synchronously, with _login already true.
        _callback((true), string.Empty, this.Type);

        Debug.Log(TAG+"authentication end") ;
    }

    public override void logout()
    {
        Debug.Log(TAG+"logout start ") ;
        
        _login = false;
        
        Debug.Log(TAG+"logout end - authenticated:" + Social.localUser.authenticated + "_login:" + _login);
    }

    public override void setUserId(string inGetServerUserId)
    {
        _Id = inGetServerUserId;
    }
}
