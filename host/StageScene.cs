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
        static void BuildStage(Transform uiRoot)
        {
            Transform baseUI = Placeholder<Transform>(uiRoot, "baseUI", true);
            baseUI.gameObject.AddComponent<UIPanel>();
            foreach (string set in new[] { "set_TopLeft", "set_right", "set_BottomLeft", "set_TopRight", "set_Bottom" })
                Placeholder<Transform>(baseUI, set, true);
            // The main camera follows the party from above, looking down at it along its offset.
            Cam_Move cam = Camera.main.gameObject.AddComponent<Cam_Move>();
            cam.transform.rotation = Quaternion.LookRotation(-cam.offset);

            GameObject player = new GameObject("Player");
            player.tag = "Player";
            Player script = player.AddComponent<Player>();
            script.cam_UI = uiRoot.GetChild(0).GetComponent<Camera>();
            script.tileLayer = LayerMask.GetMask("map", "map_exit");
            script.guiLayer = 1 << 5;   // Unity's UI layer
            script.defaultLayer = 1;
            // Its first child: the zone's environment effect (SetTorchLightColor replaces it with the zone's own).
            Placeholder<Transform>(player.transform, "pt_envi", true);
            // The leader's torch: its model, its light and the flame it leaves on the ground in a battle; the light
            // that follows the leader (it runs its coroutines: active, with its light).
            script.torch = new GameObject("torch").transform;
            foreach (string part in new[] { "model", "light", "flame" })
                Placeholder<Transform>(script.torch, part);
            script.script_torchLight = new GameObject("script_torchLight").AddComponent<Light>().gameObject.AddComponent<TorchLight>();
            // The marks and effects of the party's moves and blows, with the parts the scripts get of them.
            script.ef_select = Placeholder<MeshRenderer>(player.transform, "ef_select").transform;
            foreach (string fx in new[] { "pt_hit", "pt_revive", "pt_bat_out", "pt_dash", "ef_footStep", "pt_heal" })
                typeof(Player).GetField(fx).SetValue(script, Placeholder<ParticleSystem>(player.transform, fx).transform);
            script.ef_swing = Placeholder<Transform>(player.transform, "ef_swing");
            Placeholder<Ef_ani_loop_simple>(script.ef_swing, "swing");
            script.set_hit = Placeholder<Transform>(player.transform, "set_hit");
            Placeholder<ParticleSystem>(script.set_hit, "pt");
            script.toonTex = new Texture[5];   // the scene's five toon shades (the torch lit: 0, out: 4)
            WireBlanks(script, player.transform);

            // The skills' effects (EffectManager): the battle screen it hands their hits on to.
            new GameObject("EffectManager").AddComponent<EffectManager>().script_player = script;

            GameObject respawn = new GameObject("Respawn");
            respawn.tag = "Respawn";
            respawn.AddComponent<MapCombine_Devide>();
            respawn.AddComponent<MapLoader>();
            Respawn spawn = respawn.AddComponent<Respawn>();
            spawn.rimLight = Placeholder<Light>(respawn.transform, "rimLight", true);
            // The sign over the exit: its text mesh first.
            spawn.txt_nextStage = Placeholder<Transform>(respawn.transform, "txt_nextStage");
            Placeholder<TextMesh>(spawn.txt_nextStage, "txt", true);
            // The field's common objects (the tombs it scatters on the ground tiles): the game's tomb, whose name the
            // party's blow looks for (Player.BreakObjImpact: "cemetry").
            spawn.obj_common.Add(Resources.Load<GameObject>("Map_obj/obj_cemetry").transform);
            // The field's critters that run off as the party nears (their model's Animation first).
            spawn.obj_fun = Placeholder<Transform>(respawn.transform, "obj_fun");
            Placeholder<Animation>(spawn.obj_fun, "model", true);
            spawn.bt_npcAction = Resources.Load<GameObject>("UI/bt_npcAction");   // a market NPC's button, copied for each
            WireBlanks(spawn, respawn.transform);

            GameObject ui = new GameObject("UI_Stage");
            ui.transform.SetParent(uiRoot, false);
            ui.tag = "ui";
            UI_Stage stage = ui.AddComponent<UI_Stage>();
            stage.baseUI = baseUI;
            // The templates copied for each unit, and where their copies go.
            stage.og_portrait = Resources.Load<GameObject>("UI/og_portrait");
            stage.og_hpGauge = Resources.Load<GameObject>("UI/og_hpGauge");
            stage.set_portrait = Placeholder<Transform>(ui.transform, "set_portrait", true);   // the party's portraits, shown
            stage.og_nameCard = Placeholder<Transform>(ui.transform, "og_nameCard");
            Placeholder<TextMesh>(stage.og_nameCard, "txt", true);
            Placeholder<TextMesh>(stage.og_nameCard, "etc", true);
            // The battle's order of turns (its icons' holder first, the mark of the unit in turn) and an icon's template
            // (its sprite first, its buffs' marks).
            stage.set_battleOrder = Parts(ui.transform, "set_battleOrder", typeof(Transform));
            Placeholder<UISprite>(stage.set_battleOrder, "ef_mark");
            stage.bt_battleOrder = Parts(ui.transform, "bt_battleOrder", typeof(UISprite)).gameObject;
            Placeholder<Transform>(stage.bt_battleOrder.transform, "set_status", true);
            // The round's counter (its number, the gauge of the last rounds), the battle's title (title, line, subtitle),
            // a skill's message (title, icon, text) and the portrait beside it, the boss's HP.
            stage.set_turn = Parts(ui.transform, "set_turn", typeof(UILabel), typeof(UIProgressBar));
            stage.set_battleStart = Parts(ui.transform, "set_battleStart", typeof(UILabel), typeof(UISprite), typeof(UILabel));
            stage.set_battleStart.gameObject.AddComponent<UIPanel>();
            stage.txt_skillMsg = Parts(ui.transform, "txt_skillMsg", typeof(UILabel), typeof(UISprite), typeof(UILabel)).gameObject;
            stage.set_skillPortrait = Parts(ui.transform, "set_skillPortrait", typeof(MeshRenderer));
            stage.gauge_bossHp = Placeholder<UIProgressBar>(ui.transform, "gauge_bossHp");
            Placeholder<UILabel>(stage.gauge_bossHp.transform, "txt_name", true);
            stage.ef_activePortrait = Placeholder<Transform>(ui.transform, "ef_activePortrait");
            // The stage's name shown as it starts (its label first, faded in and out).
            stage.set_stageTitle = Placeholder<UIPanel>(ui.transform, "set_stageTitle", true).transform;
            Placeholder<UILabel>(stage.set_stageTitle, "txt", true);
            // The portrait of the unit in turn: its skill button (icon, cooldown), the skill's name, the mark of a skill ready.
            Transform skill = Placeholder<UIDragSimple>(stage.ef_activePortrait, "bt_skill", true).transform;
            Placeholder<UISprite>(skill, "icon", true);
            Placeholder<UILabel>(skill, "txt_cool", true);
            Placeholder<UILabel>(stage.ef_activePortrait, "txt_name", true);
            Parts(stage.ef_activePortrait, "ef_ready", typeof(Transform));
            // The templates of a unit's status card (its label, following the unit) and of a damage's number (text, shade).
            stage.og_statusCard = Parts(ui.transform, "og_statusCard", typeof(UILabel));
            stage.og_statusCard.gameObject.AddComponent<UIFollowTarget>();
            stage.og_numDamage = Parts(ui.transform, "og_numDamage", typeof(TextMesh), typeof(TextMesh));
            foreach (Transform text in stage.og_numDamage) text.gameObject.AddComponent<MeshRenderer>();
            // The stage's own buttons: the chat, the pause.
            Button(baseUI.Find("set_BottomLeft"), "bt_chatting", stage, "UIOn_Chatting");
            Button(baseUI.Find("set_TopRight"), "bt_pause", stage, "UIOn_Pause");
            stage.bt_moveShortCut = Resources.Load<GameObject>("UI/bt_moveShortCut");   // the shortcuts to a market's NPCs
            WireBlanks(stage, ui.transform);
        }

        // A blank object with blank children, each with the component given, in that order (the scripts get them by index).
        static Transform Parts(Transform parent, string name, params Type[] children)
        {
            Transform node = Placeholder<Transform>(parent, name);
            foreach (Type type in children)
            {
                GameObject child = Placeholder<Transform>(node, type.Name, true).gameObject;
                if (type != typeof(Transform)) child.AddComponent(type);
            }
            return node;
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
