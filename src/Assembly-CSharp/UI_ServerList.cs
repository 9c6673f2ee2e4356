/*
 * Shows the game-server selection list. Awake pools six server buttons in a wrap content, wires
 * each button's click to OnClick_SelectServer, and registers SetServerItem as the row filler.
 * OnStartUI reads the recommended server ID and sizes the scroll to the account's server list.
 * SetServerItem fills each row from the server list by realIndex and looks up the account's
 * character on that server by ServerID. A click reads the ServerID stored on the button, refuses
 * crowded or full servers where the account has no character, then sets the game server, closes
 * the list and messages the ui-tagged object.
 */
using System.Collections.Generic;
using UnityEngine;
using VGameData;

public class UI_ServerList : MonoBehaviour
{
    public GameObject bt_server;

    private Transform myTrans;
    private Transform noServer;

    private UIWrapContent serverWarpContent;
    private int maxServer;
    private int recommendServerID;

    void Awake()
    {
        myTrans = transform;
        // The no-server placeholder, which OnStartUI always hides.
        noServer = myTrans.GetChild(0).GetChild(0).GetChild(1);

        serverWarpContent = myTrans.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
        
        for (int index = 0; index < 6; index++)
        {
            // Six reusable rows; the wrap content recycles them for longer lists.
            Transform temp = NGUITools.AddChild(serverWarpContent.gameObject, bt_server).transform;

            UIButton btnServer = temp.GetComponent<UIButton>();
            EventDelegate.Add(btnServer.onClick, OnClick_SelectServer);
        }

        serverWarpContent.InitScroll();
        serverWarpContent.onInitializeItem = SetServerItem;
    }

    void OnStartUI()
    {
        // Reads the recommended ID before the scroll starts, since SetServerItem compares each row
        // against it.
        RefreshServerData();

		noServer.gameObject.SetActive(false);
		List<VPacketServerInfo> serverData = VNetManager.Instance.GetAccount().m_gameServerList;

		maxServer = serverData.Count;

        serverWarpContent.SetMaxIndex(maxServer);
        serverWarpContent.StartScroll();
    }

    private void RefreshServerData()
    {
        recommendServerID = VNetManager.Instance.GetAccount().GetRecommendServerID();
    }

    void OnCloseUI()
	{
	}

    private void SetServerItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Indexes at or past the server count hide the row.
        if (realIndex < maxServer)
        {
            go.SetActive(true);

            var serverUser = VNetManager.Instance.GetAccount();
            var realServerData = serverUser.m_gameServerList[realIndex];
            var userInfo = serverUser.m_gameUserList.Find(m => m.ServerID == realServerData.ServerID);

            // Test servers stay hidden unless the build is a GM version or the account already has
            // a character there.
            if (realServerData.ServerState == (int)e_E_ServerState.eSS_Test && !VNetManager.Instance.IsGMVersion() && userInfo == null)
            {
                go.SetActive(false);
                return;
            }

            UILabel lblServerName = go.transform.GetChild(0).GetComponent<UILabel>();
            UILabel lblCharNameLevel = go.transform.GetChild(1).GetComponent<UILabel>();
            UILabel lblServerStatus = go.transform.GetChild(2).GetComponent<UILabel>();
            Transform recommend = go.transform.GetChild(3);
            Transform crowd = go.transform.GetChild(4);
            Transform newServer = go.transform.GetChild(5);

            crowd.gameObject.SetActive(realServerData.ServerState == (int)e_E_ServerState.eSS_Crowd);
            recommend.gameObject.SetActive(realServerData.ServerID == recommendServerID);
            newServer.gameObject.SetActive(realServerData.MarkType != 0);

            // The status text key is "serverFull" plus the user-state number, so state 2 looks up
            // "serverFull2".
            lblServerStatus.text = Localization.Get("serverFull" + realServerData.UserState);
            // Stores the ServerID rather than the list position, so the click handler finds the
            // server by ID.
            go.GetComponent<ButtonHelper>().index = realServerData.ServerID;
            string serverName = string.Format(Localization.Get("serverName"), realServerData.ServerName);
            lblServerName.text = serverName;
            if (userInfo != null)
            {
                // Shows the existing character as, for example, "LV.12 " followed by the nickname.
                // Rows without a character get an empty label, which clears text left on reused
                // rows.
                lblCharNameLevel.text = "LV." + userInfo.Level + " " + userInfo.Nickname;
            }
            else
            {
                lblCharNameLevel.text = string.Empty;
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    public void OnClick_SelectServer()
    {
        int buttonIndex = UIButton.current.GetComponent<ButtonHelper>().index;
        var server = VNetManager.Instance.GetAccount().m_gameServerList.Find(m => m.ServerID == buttonIndex);
        var serverUser = VNetManager.Instance.GetAccount().m_gameUserList.Find(m => m.ServerID == buttonIndex);

        // Clicks on an ID that is no longer in the server list are ignored.
        if (server == null)
        {
            return;
        }

        // Crowded and full servers only block accounts without a character there; accounts with
        // one can still enter. Both cases show the same error.
        if (server.ServerState == (int)e_E_ServerState.eSS_Crowd && serverUser == null)
        {
            CommonPopupManager.Instance.SimpleError("error_creatCharecter");
            return;
        }

        if (server.UserState == (int)e_E_ServerUserState.eSU_Full && serverUser == null)
        {
            CommonPopupManager.Instance.SimpleError("error_creatCharecter");
            return;
        }

        // 서버 선택
        VNetManager.Instance.GetAccount().SetGameServer(server);
        UI_Control.Instance.CloseUI(eGUISetID.ServerList);

        var serverChange = GameObject.FindWithTag("ui");
        // Uses the SendMessage overload that passes no argument and does not require a receiver.
        serverChange.SendMessage("ShowServerSeletButton", SendMessageOptions.DontRequireReceiver);
    }
}
