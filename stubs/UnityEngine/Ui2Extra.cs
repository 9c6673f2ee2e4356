// Stand-in for the Unity engine's Resources: the assets a build carries. The art is absent here (a prefab loads as a
// blank placeholder); the player (host/) gives the setup texts and the content of the few prefabs whose children the
// game digs into.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        /// <summary>The player's part (not a Unity API): the asset at this path of Resources from now on (it replaces
        /// one loaded before). A prefab is built inactive (no behaviour wakes); it becomes an asset: active, out of
        /// the frame loop, copied by Instantiate.</summary>
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject prefab)
            {
                var stack = new Stack<Transform>();
                stack.Push(prefab.transform);
                while (stack.Count > 0)
                {
                    Transform t = stack.Pop();
                    PlayerLoop.Unregister(t.gameObject);
                    foreach (Transform child in t.m_children) stack.Push(child);
                }
                prefab.m_activeSelf = true;
            }
            asset.name = System.IO.Path.GetFileName(path);
            s_loaded[typeof(Object).FullName + ":" + path] = asset;
            s_loaded[asset.GetType().FullName + ":" + path] = asset;
        }
    }
}
