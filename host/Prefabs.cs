using UnityEngine;

namespace Host
{
    /// <summary>The prefabs of the build's Resources that the login path digs into (the art is absent: any other
    /// prefab stays a blank placeholder). Only the children the game's code looks up, by their order.</summary>
    public static class Prefabs
    {
        public static void Add()
        {
            // The guide and size buttons beside an open UI set (UIRefreshManager.GetGuideButton).
            Transform guide = Root("set_guideBt");
            Child<UIButton>(guide, "bt_guide");
            Child<UISprite>(Child<UIButton>(guide, "bt_size").transform, "icon");
            Resources.Add("UI/set_guideBt", guide.gameObject);

            // The sign-in choice (UI_Intro.AccountTypeChange): the buttons of set_type, each with its sign-in kind.
            Transform account = Root("set_account");
            Transform set_type = Child<Transform>(account, "set_type");
            SignInButton(set_type, "bt_google", SocialTool.NetworkType.GOOGLE);
            SignInButton(set_type, "bt_gameCenter", SocialTool.NetworkType.GAMECENTER);
            SignInButton(set_type, "bt_guest", SocialTool.NetworkType.GUEST);
            Resources.Add("UI/set_account", account.gameObject);
        }

        static void SignInButton(Transform parent, string name, SocialTool.NetworkType type)
        {
            Child<ButtonHelper>(parent, name).index = (int)type;
            parent.Find(name).gameObject.AddComponent<UIButton>();
        }

        // Built inactive: no behaviour of a prefab wakes (Resources.AddPrefab makes it an asset).
        static Transform Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go.transform;
        }

        static T Child<T>(Transform parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        }
    }
}
