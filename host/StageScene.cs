using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // A stage (a field of the adventure): the same UI Root with its baseUI, the main camera following the party
        // (Cam_Move), the scene's Player (tag "Player": the battle's and the field's wired parts), its Respawn (tag
        // "Respawn": the map loader, MapLoader with MapCombine_Devide, the exit's sign, the rim light) and UI_Stage
        // (tag "ui": the portraits, gauges, name cards and the battle order). Player wakes first (Respawn reads its
        // move manager in Awake). What the scripts only hold, show or play gets a blank placeholder.
        static partial void BuildStage(Transform uiRoot)
        {
            Transform baseUI = Placeholder<Transform>(uiRoot, "baseUI", true);
            baseUI.gameObject.AddComponent<UIPanel>();
            foreach (string set in new[] { "set_TopLeft", "set_right", "set_BottomLeft", "set_TopRight", "set_Bottom" })
                Placeholder<Transform>(baseUI, set, true);
            Camera.main.gameObject.AddComponent<Cam_Move>();

            GameObject player = new GameObject("Player");
            player.tag = "Player";
            Player script = player.AddComponent<Player>();
            script.cam_UI = uiRoot.GetChild(0).GetComponent<Camera>();
            script.tileLayer = LayerMask.GetMask("map", "map_exit");
            script.guiLayer = 1 << 5;   // Unity's UI layer
            script.defaultLayer = 1;
            WireBlanks(script, player.transform);

            GameObject respawn = new GameObject("Respawn");
            respawn.tag = "Respawn";
            respawn.AddComponent<MapCombine_Devide>();
            respawn.AddComponent<MapLoader>();
            Respawn spawn = respawn.AddComponent<Respawn>();
            spawn.rimLight = Placeholder<Light>(respawn.transform, "rimLight", true);
            // The sign over the exit: its text mesh first.
            spawn.txt_nextStage = Placeholder<Transform>(respawn.transform, "txt_nextStage");
            Placeholder<TextMesh>(spawn.txt_nextStage, "txt", true);
            WireBlanks(spawn, respawn.transform);

            GameObject ui = new GameObject("UI_Stage");
            ui.transform.SetParent(uiRoot, false);
            ui.tag = "ui";
            UI_Stage stage = ui.AddComponent<UI_Stage>();
            stage.baseUI = baseUI;
            Button(baseUI.Find("set_TopRight"), "bt_pause", stage, "UIOn_Pause");
            // The templates copied for each unit, and where their copies go.
            stage.og_portrait = Resources.Load<GameObject>("UI/og_portrait");
            stage.og_hpGauge = Resources.Load<GameObject>("UI/og_hpGauge");
            stage.og_nameCard = Placeholder<Transform>(ui.transform, "og_nameCard");
            Placeholder<TextMesh>(stage.og_nameCard, "txt", true);
            stage.set_battleOrder = Placeholder<Transform>(ui.transform, "set_battleOrder");
            Placeholder<UISprite>(stage.set_battleOrder, "ef_mark");
            stage.ef_activePortrait = Placeholder<Transform>(ui.transform, "ef_activePortrait");
            Placeholder<UIDragSimple>(stage.ef_activePortrait, "bt_skill", true);
            WireBlanks(stage, ui.transform);
        }

        // The scene's wired fields still empty (objects, components, materials, textures, clips, and their arrays):
        // blank placeholders, inactive children named after the fields.
        static void WireBlanks(MonoBehaviour script, Transform owner)
        {
            for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) continue;
                    if (!f.FieldType.IsArray) { if (f.GetValue(script) == null) f.SetValue(script, Blank(type, owner, f.Name)); continue; }
                    var items = (Array)f.GetValue(script);
                    for (int i = 0; items != null && i < items.Length; i++)
                        if (items.GetValue(i) == null) items.SetValue(Blank(type, owner, f.Name + i), i);
                }
        }

        static UnityEngine.Object Blank(Type type, Transform owner, string name)
        {
            if (type == typeof(GameObject)) return Placeholder<Transform>(owner, name).gameObject;
            if (type == typeof(Transform)) return Placeholder<Transform>(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Placeholder<Transform>(owner, name).gameObject;
                return go.AddComponent(type);
            }
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1);
            UnityEngine.Object blank = type.IsAbstract ? null : (UnityEngine.Object)Activator.CreateInstance(type, true);
            if (blank != null) blank.name = name;
            return blank;
        }
    }
}
