using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // The camp (the lobby): the lobby frame's places under the UI Root (baseUI: UI_Camp hides it while the
        // story plays and a UI is open, and shows it again once the player is named), the camp's screen UI_Camp (tag "ui"), its Player_camp (tag "Player": the party's slots, the
        // cameras) and Respawn_camp (tag "Respawn": the ground and the three areas, Resources/Camp/area_<n>). UI_Camp
        // and Player_camp look each other up in Awake: they wake once the scene is built, as in Unity.
        static void BuildCamp(Transform uiRoot)
        {
            Transform baseUI = Placeholder<Transform>(uiRoot, "baseUI", true);
            foreach (string set in new[] { "set_TopLeft", "set_right", "set_BottomLeft", "set_TopRight", "set_Bottom" })
                Placeholder<Transform>(baseUI, set, true);

            GameObject ui = new GameObject("UI_Camp");
            ui.transform.SetParent(uiRoot, false);
            ui.tag = "ui";
            UI_Camp camp = ui.AddComponent<UI_Camp>();
            camp.baseUI = baseUI.gameObject;
            // The areas' start buttons, one set an area (0 the darkness, 1 the adventure, 2 PvP), and the arrows between.
            camp.set_battleMenu = Placeholder<Transform>(ui.transform, "set_battleMenu", true);
            Button(Placeholder<Transform>(camp.set_battleMenu, "area_darkness"), "bt_Darkness", camp, "DarknessStart");
            Button(Placeholder<Transform>(camp.set_battleMenu, "area_adventure"), "bt_Adventure", camp, "StageStart");
            Button(Placeholder<Transform>(camp.set_battleMenu, "area_pvp"), "bt_PvP", camp, "StageStart_PvP");
            camp.set_btsSide = Placeholder<Transform>(ui.transform, "set_btsSide", true);
            Button(camp.set_btsSide, "bt_left", camp, "ClickLeftArea");
            Button(camp.set_btsSide, "bt_right", camp, "ClickRightArea");
            // The buildings' names over the camp: copies of objName_og (a panel following its building, a label).
            camp.set_objName = Placeholder<Transform>(ui.transform, "set_objName", true);
            camp.objName_og = Placeholder<UIPanel>(ui.transform, "objName_og").gameObject;
            camp.objName_og.AddComponent<UIFollowTarget>();
            Placeholder<UILabel>(Placeholder<Transform>(camp.objName_og.transform, "bg", true), "txt_name", true);
            // The camp's own buttons: the mail (its "new" mark second), the chat, the party, the quests.
            Transform mail = Button(baseUI.Find("set_TopRight"), "bt_mail", camp, "UIOn_MailBox");
            Placeholder<UISprite>(mail, "icon", true);
            Placeholder<UISprite>(mail, "icon_new");
            Button(baseUI.Find("set_BottomLeft"), "bt_chatting", camp, "UIOn_Chatting");
            Button(baseUI.Find("set_Bottom"), "bt_party", camp, "UIOn_Party");
            Button(baseUI.Find("set_Bottom"), "bt_quest", camp, "UIOn_Quest");

            GameObject player = new GameObject("Player_camp");
            player.tag = "Player";
            Player_camp playerCamp = player.AddComponent<Player_camp>();
            playerCamp.cam_UI = uiRoot.GetChild(0).GetComponent<Camera>();
            playerCamp.shadowMat = new Material((Shader)null);
            playerCamp.controller = new RuntimeAnimatorController();
            playerCamp.objLayer = 1 << 13;   // the buildings (CampObj) stand on layer 13 (Player_camp's own test)
            playerCamp.guiLayer = 1 << 5;    // Unity's UI layer
            // The party's places around the camp fire, one a deck slot (four, as the deck's slots).
            playerCamp.chas = Placeholder<Transform>(player.transform, "chas", true);
            for (int i = 0; i < 4; i++)
                Placeholder<Transform>(playerCamp.chas, "cha" + i, true).position = new Vector3(Mathf.Cos(i * 1.57f) * 2f, 0f, Mathf.Sin(i * 1.57f) * 2f);

            GameObject respawn = new GameObject("Respawn_camp");
            respawn.tag = "Respawn";
            Placeholder<MeshRenderer>(respawn.transform, "ground");
            Respawn_camp spawn = respawn.AddComponent<Respawn_camp>();
            spawn.mapTileMat = new Material((Shader)null);
            for (int i = 0; i < spawn.maps.Length; i++)
                spawn.maps[i] = Resources.Load<GameObject>("Camp/area_" + i).transform;
            spawn.pt_creatObj = Placeholder<ParticleSystem>(respawn.transform, "pt_creatObj", true).transform;

            // The skill effects (the member info's skill preview): no battle screen or tiles in the camp.
            new GameObject("EffectManager").AddComponent<EffectManager>();

            Camera.main.transform.position = new Vector3(0f, 10f, -10f);
            Camera.main.transform.rotation = Quaternion.Euler(45f, 0f, 0f);   // looking down on the camp's buildings
        }

        /// <summary>The lobby frame is up: the camp's baseUI shows the top menu (UI_Camp.Start shows it).</summary>
        public static bool LobbyFrameUp()
        {
            GameObject root = GameObject.FindWithTag("uiRoot");
            Transform menu = root != null ? root.transform.Find("baseUI/set_TopLeft/set_topMenu(Clone)") : null;
            return menu != null && menu.gameObject.activeInHierarchy;
        }

        // A button of the scene wired to a handler of the scene's script (a tap: its OnClick runs it).
        static Transform Button(Transform parent, string name, MonoBehaviour target, string method)
        {
            UIButton button = Placeholder<UIButton>(parent, name, true);
            button.onClick.Add(new EventDelegate(target, method));
            return button.transform;
        }
    }
}
