/*
 * Builds the playable stage once a map prefab has loaded, then answers per-move queries about what
 * lies around the party. Awake loads the party characters first. It then chooses a finish callback
 * by game mode (1 and 4 explore or story, 2 dungeon waves, 3 PvP) and passes it to MapLoader. Each
 * callback sets ambient and fog colours, removes a safe area around the start tile from the
 * valid-tile set, places allies, and spawns the boss, special objects, monsters and breakable
 * objects into CharacterContainer and the GameManager tile sets. After that, IsEncountArea runs
 * for the leader's tile to show or hide nearby things, track the nearest pickable object and
 * gather battle enemies. Update walks a roaming boss from tile to tile, and loadingDone keeps
 * encounter checks off until a load has finished.
 */
using Assets.script.Turn;
using GameAsset;
using HFramework;
using HFramework.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VGameData;

/// <summary>
/// Awake needs a Player-tagged object and a "ui"-tagged UI_Stage in the scene, and a MapLoader
/// component on this same GameObject.
/// </summary>
public class Respawn : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// Caches enemy prefabs by resource name, so Resources.Load runs once per name; every summon
    /// still calls Instantiate on the cached prefab.
    /// </summary>
    Dictionary<string, GameObject> dicEnemyPool = new Dictionary<string, GameObject>();

    Player script_player;
	UI_Stage script_ui;
    public List<Character> summonCharacters = new List<Character>();

    /// <summary>
    /// Breakable objects placed by SummonObj; AddObj keeps this list and the GameManager break-tile
    /// set in step, and CheckBreakObj and RemoveBreakObj search it.
    /// </summary>
    private List<objStat> mapObjs = new List<objStat>();
    /// <summary>
    /// Pooled decoration objects; SummonAnimObj reuses entries by index between stages instead of
    /// instantiating new ones.
    /// </summary>
    private List<objStat_etc> mapObjs_anim = new List<objStat_etc>();
    /// <summary>
    /// Special objects still on the map, each with its tile; monsters are clustered around them and
    /// IsEncountArea picks the nearest one as a pickup target.
    /// </summary>
    private List<objStat_special> mapObjs_special = new List<objStat_special>();
    /// <summary>
    /// Special objects already picked up; RemoveSpecialObj moves entries here so DeleteStage can
    /// still hide their name cards.
    /// </summary>
    private List<objStat_special> usedmapObjs_special = new List<objStat_special>();
    /// <summary>
    /// Prefabs for breakable objects; SummonAroundObj picks one by a random index in [0, Count).
    /// </summary>
    public List<Transform> obj_common = new List<Transform>();

    Transform map;
	Transform exitTrans;
    public Transform soul_og;
    [SerializeField]
    public Transform txt_nextStage;

    /// <summary>
    /// When true, explore maps spawn no regular monsters because monsterCount stays 0; the boss and
    /// special objects are still placed.
    /// </summary>
    public bool removeEnemy;
    int mapIndex;

    /// <summary>
    /// Editor test switch: map name, zone, tile set and folder come from the mapTest* fields, and
    /// saved unit positions are ignored so everything is placed at random.
    /// </summary>
    public bool mapTest;
    public string mapTestName = string.Empty;
    public int mapTestZone = 1;
    public string mapTestTileSet = string.Empty;
    /// <summary>
    /// Monster count in test mode; a value of zero or less falls back to the full monster unit
    /// list.
    /// </summary>
    public int testEnemyCount;

    /// <summary>
    /// Shader property IDs are resolved once in Awake so per-frame SetFloat calls avoid string
    /// lookups.
    /// </summary>
    int shader_dissolve;
    int shader_planeHeight;

    CharacterFarme.MoveSystem.CharMoveManager moveManager;

    Respawn_Scenario scenarioLoader;

    private Transform startPos;

    public bool loadingDone;

    private Transform bossTrans;
    /// <summary>
    /// Boss stored in CharacterContainer; assigning through this property also gives a fresh, empty
    /// move history. SummonBoss calls SetBoss directly, which leaves the history untouched.
    /// </summary>
    private Character boss
    {
        get
        {
            return CharacterContainer.Instance.GetBoss();
        }
        set
        {
            CharacterContainer.Instance.SetBoss(value);

            // A new history means tiles visited under the previous boss, including a null
            // assignment, no longer block FindBossMonMoveTile.
            bossMoveHistory = new Queue<IntVector2>();
        }
    }

    /// <summary>
    /// Every NPC prefab SummonNPC places; HideRoof forwards enter and leave events to them and
    /// DestroyMartCharacter searches them by name.
    /// </summary>
    public List<Transform> npcList = new List<Transform>();
    private List<IntVector2> visionArea = new List<IntVector2>();

    /// <summary>
    /// Only its length is read: EncountBattle allocates path buffers of Length - 3, which is 12
    /// tiles.
    /// </summary>
    private IntVector2[] enemyPath = new IntVector2[15];

    // ----- 환경광 -----
    public Light rimLight;
    Color envColor;
    Color fogColor;

    public Transform ef_exit;
    public GameObject bt_npcAction;

    public Material mat_EnemyDun;

    /// <summary>
    /// Counts breakable objects placed by SummonAroundObj; SummonObj resets it before each stage.
    /// </summary>
    private int totalTombCount = 0;
    private int targetTombCount = 0;

    public Transform obj_fun;

    /// <summary>
    /// Whether the encounter-range highlight is showing, so VisionPathOff hides it only once.
    /// </summary>
    bool visionOn;
    int pathLength;

    /// <summary>
    /// A single instance overwritten on every IsEncountArea call; GetNearObj returns this same
    /// object, so a held reference changes with later moves.
    /// </summary>
    objStat_base nearObj;
    /// <summary>
    /// Returned by CheckBreakObj when no break object matches, so callers get an object rather than
    /// null.
    /// </summary>
    objStat emptyObj = new objStat();
    public Material deathMat;
    int shader_sliceVal;
    Transform set_areaMark;

    /// <summary>
    /// True while the roaming boss walks toward moveTile; Update moves the boss only while this
    /// holds.
    /// </summary>
    bool isBossMove;
    IntVector2 moveTile;
    /// <summary>
    /// Tiles the roaming boss has stepped on; FindBossMonMoveTile skips them. Update does nothing
    /// while this is null.
    /// </summary>
    Queue<IntVector2> bossMoveHistory;
    #endregion


    /// <summary>
    /// LoadUserPartyCharacter must run before LoadMap, because every finish callback places the
    /// allies already held in CharacterContainer.
    /// </summary>
    void Awake()
    {
        script_player = GameObject.FindWithTag("Player").GetComponent<Player>();
		script_ui = GameObject.FindWithTag ("ui").GetComponent<UI_Stage> ();

        shader_dissolve = Shader.PropertyToID("_SliceAmount");
        shader_sliceVal = Shader.PropertyToID("_SliceVal");
        shader_planeHeight = Shader.PropertyToID("_PlaneHeight");

        moveManager = script_player.MoveManager;

        // Gives the move manager a back-reference to this spawner.
        script_player.MoveManager.script_respawn = this;

        scenarioLoader = new Respawn_Scenario(script_player, this);

        nearObj = new objStat_base();

        Debug.Log("Load map start - 1");
        LoadUserPartyCharacter();

        // Modes 1 and 4 share the explore callback. For them the rim light is dimmer on field type
        // 3 (IsDungeon), while mode 2 and PvP use fixed settings.
        int gameMode = VUserManager.Instance.GameMode;
        switch (gameMode)
        {
            case 1:
            case 4:
                LoadMap(LoadMapFinish_Explore);
                if (IsDungeon() == false)
                {
                    rimLight.intensity = 2f;
                }
                else
                {
                    rimLight.intensity = 0.5f;
                }
                rimLight.color = new Color(0.99f, 1f, 0.75f);
                rimLight.transform.rotation = Quaternion.Euler(3f, -130f, 0f);
                break;
            case 2:
                LoadMap(LoadMapFinish_Dungeon);
                rimLight.intensity = 2f;
                rimLight.color = new Color(0.99f, 1f, 0.75f);
                rimLight.transform.rotation = Quaternion.Euler(3f, -130f, 0f);
                break;
            case 3:
                LoadMap(LoadMapFinish_PvP);
                rimLight.intensity = 1f;
                rimLight.color = new Color(0f, 0.8f, 1f);
                rimLight.transform.rotation = Quaternion.Euler(10f, -130f, -67f);
                break;
            // An unknown mode loads no map and sends the player back to the Camp scene.
            default:
                Debug.LogError("Map loading is fail");
                GameManager.Instance.MoveScene("Camp");
                break;
        }

        // The mode is saved even when the default branch has just left the scene.
        PlayerPrefs.SetInt("LastGameMode", gameMode);

    }
    /// <summary>
    /// If the scene already holds a MapEditor-tagged map, it is finished at once with
    /// LoadMapFinish_Explore whatever _action was passed, and the loading gauge is forced to full.
    /// Otherwise MapLoader loads folder/name/zone and calls _action with the map root.
    /// </summary>
    private void LoadMap(Action<Transform> _action)
    {
        // Clearing the flag makes IsEncountArea return false until the new map has finished, which
        // covers reloads through DestroyMap.
        loadingDone = false;

        GameObject localMap = GameObject.FindWithTag("MapEditor");
        if (localMap != null)
        {
            Debug.Log("map exist");
            LoadMapFinish_Explore(localMap.transform);
            GameManager.Instance.LoadSceneFinish();
            GameManager.Instance.SetLoadingGauge(1f);
            return;
        }

        Debug.Log("Load map start - 2");
        // The BGM is chosen from the tile set before the load starts, so it plays during loading.
        script_player.SetMapBGM(ZoneTileSet);
        GetComponent<MapLoader>().LoadMap(ResourceFolderName, MapName, ZoneNum, _action);
    }

    /// <summary>
    /// Scales the stored colours without changing them, so repeated calls do not compound. For
    /// example, factor 0.7 on fog (0.15, 0.23, 0.29) gives (0.105, 0.161, 0.203); Unity's
    /// Color*float also scales alpha to 0.7. Needs map to be set already.
    /// </summary>
    public void SetEnvironmentColor(float _factor = 1f)
    {
        RenderSettings.ambientSkyColor = (envColor * _factor);

        Color f = (fogColor * _factor);
        RenderSettings.fogColor = f;

        Camera.main.backgroundColor = f;

        MeshRenderer mr = map.GetComponentInChildren<MeshRenderer>();
        // The change goes to sharedMaterial, so every renderer using the map's first material
        // takes the tinted _Color.
        mr.sharedMaterial.SetColor("_Color", f);
    }

    public Color GetEnvironmentColor()
    {
        return fogColor;
    }
    /// <summary>
    /// Shared by all three finish callbacks. It stores the map, applies lighting and fog (start 20,
    /// end _fogEndValue), registers with GameManager and places allies at a start dummy. The
    /// returned safe area has been removed from the valid-tile set so spawns avoid the start, and
    /// callers add it back afterwards.
    /// </summary>
    List<IntVector2> LoadMapFinish_Default(Transform _map, string _startPosName, int _fogEndValue)
    {
        map = _map;

        SetEnvironmentColor(0.7f);
        RenderSettings.fogStartDistance = 20f;
        RenderSettings.fogEndDistance = _fogEndValue;

        script_player.SetTorchLightColor(GetLightColor(), ZoneTileSet);

        GameManager.Instance.SetMap(this);

        // ----- 시작 위치 정보 -----
        Transform startDummy = map.Find(_startPosName);
        int rndNum = UnityEngine.Random.Range(0, startDummy.childCount - 1);
        // A start dummy with no children is itself the start position; otherwise one of its
        // children is chosen at random.
        if (startDummy.childCount > 0)
        {
            startPos = startDummy.GetChild(rndNum);
        }
        else
        {
            startPos = startDummy;
        }

        Vector3 pos = startPos.position;
        IntVector2 startTile = GameManager.Instance.GetTileIndexByVector3(pos, script_player.tileLayer);
        // The start tile is added by hand to the area for range index 8 around it, so the tile the
        // leader stands on is also kept free.
        List<IntVector2> safeArea = VSkillManager.Instance.GetAttackArea(8, startTile);
        safeArea.Add(startTile);

        // Only tiles that exist on the map are removed; the callers add them back with the same
        // GetTileTrans filter.
        for (int i = 0; i < safeArea.Count; i++)
        {
            if (GameManager.Instance.GetTileTrans(safeArea[i]) != null)
            {
                GameManager.Instance.RemoveValidTile(safeArea[i]);
            }
        }

        // Allies are placed only after the safe area has been marked.
        SetStartPos(startTile);

        return safeArea;
    }

    /// <summary>
    /// The explore and story load. depth counts finished stages so that a failure report shows how
    /// far loading got. Any exception clears local object, player and pawn data, reports the
    /// failure with the exception text, and the callback returns the player to camp.
    /// </summary>
    public void LoadMapFinish_Explore(Transform _map)
    {
        int depth = 0;
        try
        {
            T_Field_Stage_Info stageInfo = null;
            // Test mode looks up stage info by the test map name (or by the map's own name if none
            // is set); otherwise a fixed "scenario_3" entry is used. A missing entry throws, and
            // the catch handles it.
            if (mapTest == true)
            {
                if (mapTestName.IsEmpty())
                {
                    mapTestName = _map.name;
                }
                stageInfo = AssetManager.Instance.stage_Info.Find(stage => stage._res_name == mapTestName);
            }
            else
            {
                stageInfo = AssetManager.Instance.stage_Info.Find(stage => stage._res_name == "scenario_3");
            }
            // Picks one of four colour slots from the 1-based stage index: index 6 gives (6-1)%4 =
            // 1. Index 0 gives -1, which matches no case, so both colours stay black.
            int _mapIndex = (stageInfo._index - 1) % 4;
            envColor = GetAmibientColor(_mapIndex);
            fogColor = GetFogColor(_mapIndex);

            // Map
            List<IntVector2> safeArea = LoadMapFinish_Default(_map, "start", stageInfo._fog_value);
            depth++;

            // check cutScene
            if (VFieldManager.Instance.IsStoryMode() == true)
            {
                // Prefers a story trigger that matches both this map and the user's chapter, and
                // falls back to any trigger for the map. If neither exists, data.ID throws into
                // the catch.
                T_Story_Trigger_Table data = AssetManager.Instance.story_trigger.Find(m => m._scene_condition == MapName && (m._chapter_index == CutSceneReader.Instance.GetChapterByUserInfo) == true);
                if (data == null)
                {
                    data = AssetManager.Instance.story_trigger.Find(m => m._scene_condition == MapName);
                }
                CutSceneReader.Instance.Init(data.ID);
                CutSceneReader.Instance.StartCutScene();
            }
            depth++;

            Transform exitDummy = GameManager.Instance.GetExitTileTrans();
            if(exitDummy != null)
            {
                txt_nextStage.gameObject.SetActive(false);
                txt_nextStage.position = exitDummy.position;
                // An exit facing mostly along x (|forward.x| > 0.6) gets text facing world
                // forward; otherwise the text faces world right. It stays hidden until OpenExit.
                if (Mathf.Abs(exitDummy.forward.x) > 0.6f)
                {
                    txt_nextStage.forward = Vector3.forward;
                }
                else
                {
                    txt_nextStage.forward = Vector3.right;
                }

                txt_nextStage.GetChild(0).GetComponent<TextMesh>().text = Localization.Get("NextStage", true);
            }

            // Story maps are filled by the scenario loader with no random monsters. Otherwise
            // spawning runs only when CurrentMartType is 0, so shop and rest maps get none.
            if (VFieldManager.Instance.IsStoryMode() == true)
            {
                scenarioLoader.LoadScenarioScene(map);
                depth++;
            }
            else if (VFieldManager.Instance.CurrentMartType == 0)
            {
                int monsterCount = 0;
                if (mapTest)
                {
                    if (!removeEnemy)
                    {
                        monsterCount = testEnemyCount;
                        if (monsterCount <= 0)
                            monsterCount = VMonsterManager.Instance.m_UnitList.Count;
                    }
                }
                else
                {
                    if (!removeEnemy)
                        monsterCount = VMonsterManager.Instance.m_UnitList.Count;
                }

                // The inner area has to exist before SummonBoss, which draws a new boss position
                // from it.
                GameManager.Instance.SetInnerArea();
                depth++;
                // Summon Boss first
                SummonBoss();
                depth++;
                // Special Objects (ex. golem, quest object)
                int enemycountForSpecial = SummonSpecialObj(monsterCount);
                depth++;
                
                Debug.Log("Spawn monster count max " + monsterCount + " // pre Enemy Count: " + enemycountForSpecial);
                // Summon Monsters
                for (int i = enemycountForSpecial; i < monsterCount; i++)
                {
                    if (VMonsterManager.Instance.m_UnitList.Count <= i)
                        continue;

                    VMonsterUnit monsterUnit = VMonsterManager.Instance.m_UnitList[i];

                    if (monsterUnit.m_AssetInfo._is_boss == 1)
                        continue;

                    IntVector2 summonTile = new IntVector2((int)monsterUnit.m_Local.m_posX, (int)monsterUnit.m_Local.m_posY);
                    // A unit with no saved identity (uniqID 0), or any unit in test mode, gets a
                    // random tile that is written back to the unit. A saved unit returns to its
                    // stored tile.
                    if (monsterUnit.m_Local.m_uniqID == 0 || mapTest == true)
                    {
                        summonTile = GameManager.Instance.GetRndTileIndex();
                        monsterUnit.SetPosition(summonTile);
                        SummonEnemy(i, summonTile);
                    }
                    else
                    {
                        SummonEnemy(i, summonTile);
                    }

                    // A clash with a special object's tile is only logged; the monster stays where
                    // it is.
                    for (int s = 0; s < mapObjs_special.Count; s++)
                    {
                        objStat_special obj = mapObjs_special[s];
                        if (obj._tileIndex == summonTile)
                        {
                            Debug.LogError("Monster spawn positon is overwrapped position");
                            break;
                        }
                    }
                }
                // Saves the positions just given to new units so a reload puts them back in the
                // same place.
                VMonsterManager.Instance.SaveData();
                depth++;
                // 주위 일반 오브젝트, 환경
                SummonObj();
                SummonAnimObj();
                depth++;
                // The tiles around the boss that SummonBoss blocked are valid again once spawning
                // is over.
                if (boss != null)
                {
                    List<IntVector2> tilesBossStand = VSkillManager.Instance.GetAttackArea(3, boss._tileIndex);
                    for (int i = 0; i < tilesBossStand.Count; i++)
                    {
                        GameManager.Instance.AddValidTile(tilesBossStand[i]);
                    }
                }
                depth++;
            }

            // The start safe area, blocked only during spawning, becomes walkable again.
            for (int i = 0; i < safeArea.Count; i++)
            {
                if (GameManager.Instance.GetTileTrans(safeArea[i]) != null)
                {
                    GameManager.Instance.AddValidTile(safeArea[i]);
                }
            }
            depth++;

            // Party
            PawnHandler.Instance.Clear();
            CharacterContainer.Instance.LoopAllies((iter) =>
            {
                iter.ResetCharAllSkill();
                iter.OnUpdateChaStatus();
                iter.GetFieldUnitData().ApplyPassiveSkill = true;
                script_player.RegistAlly(iter);
            });
            depth++;

            CharacterContainer.Instance.LoopEnemy((iter)=>
            {
                iter.ResetCharAllSkill();
                iter.OnUpdateChaStatus();
                iter.GetFieldUnitData().ApplyPassiveSkill = true;
            });

            depth++;
            script_player.RespawnLoadDone();
            depth++;
        }
        catch (Exception e)
        {
            Debug.LogError("Catch Exception Loadmap Explorer :" + e.ToString());
            CommonPopupManager.Instance.SimpleError(Localization.Get("error_MapLoadFail"));
            // 여기에서 로컬 데이터 초기화
            VFieldManager.Instance.ClearLocalObjData();
            VPlayerManager.Instance.ClearLocal();
            PawnHandler.Instance.Clear();
            VGFieldInfo fieldInfo = VFieldManager.Instance.GetFieldInfo();
            T_Field_Zone_Info stageInfo = fieldInfo.m_AssetZone;


            string sClientLog = $"GMode: {VUserManager.Instance.GameMode}lDepth = {depth}";
            VFieldManager.Instance.NetMapLoadedFail(sClientLog, e.ToString(), (package) =>
            {
                script_player.ComebackCamp();
            });
            return;
        }

        // In story mode the exit stays closed, since the scenario controls when it opens.
        if (!VFieldManager.Instance.IsStoryMode())
            script_player.OpenExit();
        Debug.Log("====Map loading is finishing!====");

        // With no living allies the method returns before loadingDone is set, so IsEncountArea
        // keeps returning false.
        if (CharacterContainer.Instance.GetAlliesCount() == 0)
        {
            Debug.LogError("not loaded allies");
            return;
        }

        // After loading a map, the respawn must be send to loading done flag.
        loadingDone = true;

        // If the leader starts inside an enemy encounter area, battle starts after a delay. The
        // delay is longer (2.85 versus 1.25) when a boss monster exists.
        if (IsEncountArea(CharacterContainer.Instance.GetAlly(0)._tileIndex) == true)
        {
            if (VMonsterManager.Instance.IsExistBossMonster() == true)
            {
                script_player.DelayBattleMode(2.85f);
            }
            else
            {
                script_player.DelayBattleMode(1.25f);
            }
        }

        script_player.SetLightType(IsDungeon());

        UI_Control.Instance.CloseUI(eGUISetID.Popup_FloorReward);
        UIRefreshManager.Instance.RefreshMiniMapFloor();


    }

    /// <summary>
    /// The dungeon-wave load: fixed fog end 34 and colour slot 2. It has no try/catch, so an
    /// exception here is not turned into a server report.
    /// </summary>
    void LoadMapFinish_Dungeon(Transform _map)
    {
        map = _map;

        int fogIndex = 34;

        // goto next stage
        Transform exitDummy = GameManager.Instance.GetExitTileTrans();
        if (exitDummy != null)
        {
            txt_nextStage.gameObject.SetActive(false);
        }

        // ----- 환경광 -----
        envColor = GetAmibientColor(2);
        fogColor = GetFogColor(2);
        List<IntVector2> safeArea = LoadMapFinish_Default(_map, "start", fogIndex);
        
        // spawn point
        if (VDungeonManager.Instance.isInitSporArea == false)
        {
            for (int i = 1; i <= 4; i++)
            {
                Vector3 pos = map.Find("d/d_spot" + i).position;
                VDungeonManager.Instance.SetSpawnPoint(i - 1, pos);
            }
        }

        // Waves are placed after LoadMapFinish_Default, so they avoid the start safe area, which
        // is never added back on this path.
        RespawnWave();

        // Party
        CharacterContainer.Instance.LoopAllies((iter) =>
        {
            iter.OnUpdateChaStatus();
            script_player.RegistAlly(iter);
        });
        loadingDone = true;

        script_player.RespawnLoadDone();
    }



    /// <summary>
    /// The PvP load. Allies start at d/d_spot2 and opponents are built from the defence team, each
    /// at a clamped tile. Failures clear PvP data as well before the report.
    /// </summary>
    public void LoadMapFinish_PvP(Transform _map)
    {
        int depth = 0;
        try
        {
            map = _map;

            int fogIndex = 34;

            script_player.DisableControl(false);

            // Map indexes 1 to 5 set their own colours; any other index keeps whatever envColor
            // and fogColor already held.
            switch (VPvPManager.Instance.MapIndex)
            {
                case 1:
                    envColor = new Color(0.4f, 0.5f, 0.63f);
                    fogColor = new Color(0.04f, 0.1f, 0.18f);
                    break;
                case 2:
                    envColor = new Color(0.48f, 0.41f, 0.51f);
                    fogColor = new Color(0.18f, 0.04f, 0.14f);
                    break;
                case 3:
                    envColor = new Color(0.63f, 0.52f, 0.4f);
                    fogColor = new Color(0.06f, 0.04f, 0.18f);
                    break;
                case 4:
                    envColor = new Color(0.63f, 0.4f, 0.4f);
                    fogColor = new Color(0.04f, 0.05f, 0.18f);
                    break;
                case 5:
                    envColor = new Color(0.37f, 0.51f, 0.35f);
                    fogColor = new Color(0.18f, 0.04f, 0.04f);
                    break;
            }
            depth++;

            List<IntVector2> safeArea = LoadMapFinish_Default(_map, "d/d_spot2", fogIndex);
            PawnHandler.Instance.Clear();
            CharacterContainer.Instance.LoopAllies((iter) =>
            {
                // friend side
                script_player.RegistAlly(iter);
                iter.ResetCharAllSkill();
                iter.GetFieldUnitData().ApplyPassiveSkill = true;
                iter.OnUpdateChaStatus();
                iter.ResetMaxHP();
            });


            depth++;
            Vector3 enemyPosDummy = map.Find("d/d_spot1").position;
            IntVector2 enemyStartTile = GameManager.Instance.GetTileIndexByVector3(enemyPosDummy, script_player.tileLayer);
            // Stored defence positions are clamped before use, and a list shorter than
            // GetDefenceCharCount throws into the catch.
            List<IntVector2> defenceTiles = VPvPManager.Instance.GetDefencePos();
            depth++;
            // opponent 
            for (int i = 0; i < VPvPManager.Instance.GetDefenceCharCount(); i++)
            {
                VPlayerUnit vPlayer = VPvPManager.Instance.GetOpponentDefenceChar(i);

                // x is clamped to [-8, 3] and y to [-2, 3]; a stored (5, -4) becomes (3, -2). The
                // pair is read as world x/z at height 1 and then turned into a tile index.
                int posx = defenceTiles[i].x;
                int posy = defenceTiles[i].y;
                if (defenceTiles[i].x > 3)
                {
                    posx = 3;
                }
                else if (defenceTiles[i].x < -8)
                {
                    posx = -8;
                }

                if (defenceTiles[i].y > 3)
                {
                    posy = 3;
                }
                else if (defenceTiles[i].y < -2)
                {
                    posy = -2;
                }

                Vector3 startPos = new Vector3(posx, 1f, posy);
                IntVector2 startTile = GameManager.Instance.GetTileIndexByVector3(startPos, script_player.tileLayer);
                Character newCha = LoadCharModelAndAnim(vPlayer);
                newCha.SetPlayerUnit(vPlayer);
                newCha.SetCampPosition(false, true);
                newCha.SetAnimBool(Hash.animKey_battleMode, true);
                newCha._life = true;
                newCha.SetTileIndex(startTile);
                
				newCha.SetPosition(startPos, 0.01f);


                // A random flat facing; the zero check is there because LookRotation of a zero
                // vector is invalid.
                Vector3 randomDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                randomDir.y = 0f;
                Vector3 lookTarget = randomDir;
                if(lookTarget != Vector3.zero)
                    newCha._trans.GetChild(0).localRotation = Quaternion.LookRotation(lookTarget);
                // Opponents use encounter range index 11 around their start tile.
                List<IntVector2> encountList = VSkillManager.Instance.GetAttackArea(11, startTile);
                newCha._encountArea = encountList;
                newCha.ResetCharAllSkill();
                newCha.OnUpdateChaStatus();
                script_player.SetActiveSkill(newCha);
                // Opponents start with the active skill on full cooldown, so it has to charge
                // before its first use.
                if (newCha._activeSkillIndex >= 0 && newCha.IsExistSkill(newCha._activeSkillIndex) == true)
                {
                    newCha.ActiveSkillCoolTime = newCha.GetMaxCoolTime;
                }
                newCha.ResetMaxHP();

                CharacterContainer.Instance.AddEnemy(newCha);
                newCha.isAutoSkill = true;
                newCha.GetFieldUnitData().ApplyPassiveSkill = true;
                // Each opponent becomes a battle enemy at once, and EncountBattle also pulls in
                // other enemies within its help range.
                EncountBattle(newCha);
            }
            depth++;

        }
        catch (Exception e)
        {
            Debug.LogError("Catch Exception Loadmap Explorer :" + e.ToString());
            CommonPopupManager.Instance.SimpleError(Localization.Get("error_MapLoadFail"));
            // 여기에서 로컬 데이터 초기화
            VFieldManager.Instance.ClearLocalObjData();
            VPlayerManager.Instance.ClearLocal();
            VPvPManager.Instance.ClearData();
            PawnHandler.Instance.Clear();
            VGFieldInfo fieldInfo = VFieldManager.Instance.GetFieldInfo();
            T_Field_Zone_Info stageInfo = fieldInfo.m_AssetZone;


            string sClientLog = $"GMode: {VUserManager.Instance.GameMode}lDepth = {depth}";
            VFieldManager.Instance.NetMapLoadedFail(sClientLog, e.ToString(), (package) =>
            {
                script_player.ComebackCamp();
            });
            return;
        }

        // Torch off, the flag set and a battle delay of 4 run only on success, because the catch
        // returns early.
        UIRefreshManager.Instance.RefreshTorchLight(false);

        // After loading a map, the respawn must be send to loading done flag.
        loadingDone = true;
        script_player.RespawnLoadPvPDone();

        script_player.DelayBattleMode(4);
    }

    #region Utility
    /// <summary>
    /// The map resource name comes from the test field or from the manager for the current mode;
    /// unknown modes give an empty string.
    /// </summary>
    public string MapName
    {
        get
        {
            if (mapTest == true)
            {
                return mapTestName;
            }
            else
            {
                switch (VUserManager.Instance.GameMode)
                {
                    case 1:
                    case 4:
                        return VFieldManager.Instance.GetMapName();
                    case 2:
                        return VDungeonManager.Instance.m_dungeonInfo.m_mapResName;
                    case 3:
                        return VPvPManager.Instance.pvpInfo.GetPvpMapName();
                    default:
                        return string.Empty;
                }
            }

        }
    }

    /// <summary>
    /// Field type 3 counts as a dungeon. ResourceFolderName checks this before the mode, so type 3
    /// always uses the "dungeon" folder.
    /// </summary>
    public bool IsDungeon()
    {
        return VFieldManager.Instance.GetCurrentFieldType() == 3;
    }

    /// <summary>
    /// In the default branch the folder is the tile-set number as text: tile set 4 gives "4". Test
    /// mode uses mapTestTileSet.
    /// </summary>
    public string ResourceFolderName
    {
        get
        {
            if (IsDungeon() == true)
            {
                return "dungeon";
            }
            else
            {
                switch (VUserManager.Instance.GameMode)
                {
                    case 2: // dungeon
                        return "gold";
                    case 3: // pvp
                        return "pvp";
                    default:
                        if (mapTest == true)
                        {
                            return mapTestTileSet;
                        }
                        else
                        {
                            return ZoneTileSet + "";
                        }
                }
            }
        }
    }

    /// <summary>
    /// In test mode ZoneNum and ZoneTileSet both return mapTestZone; modes 3 and 4 always use zone
    /// 3.
    /// </summary>
    public int ZoneNum
    {
        get
        {
            if (mapTest == true)
            {
                return mapTestZone;
            }
            else
            {
                switch (VUserManager.Instance.GameMode)
                {
                    case 1:
                        return VFieldManager.Instance.GetZoneNum();
                    case 2:
                        return 1;
                    case 3:
                    case 4:
                        return 3;
                    default:
                        return 1;
                }
            }

        }
    }

    /// <summary>
    /// The tile set drives the colour tables, the torch colour and the BGM; only mode 1 reads it
    /// from the field manager.
    /// </summary>
    public int ZoneTileSet
    {
        get
        {
            if (mapTest == true)
            {
                return mapTestZone;
            }
            else
            {
                switch (VUserManager.Instance.GameMode)
                {
                    case 1:
                        return VFieldManager.Instance.GetTileSet();
                    case 2:
                        return 1;
                    case 3:
                    case 4:
                        return 3;
                    default:
                        return 1;
                }
            }

        }
    }

    #endregion
    #region SetMonsters

    /// <summary>
    /// PvP places allies in a column from y-2 to y+1 by loop index. Other modes put the leader on
    /// the start tile and the others on distinct random neighbours, unless an ally's saved tile can
    /// be restored. Local player data is saved at the end.
    /// </summary>
    public void SetStartPos(IntVector2 _startTile)
    {
        if(VUserManager.Instance.GameMode == 3)
        {
            List<IntVector2> rndPos = new List<IntVector2>()
			{
				new IntVector2(_startTile.x, _startTile.y -2),
				new IntVector2(_startTile.x, _startTile.y-1),
				new IntVector2(_startTile.x, _startTile.y),
				new IntVector2(_startTile.x, _startTile.y+1)				
			};
            // Ally loop index i selects the slot: index 0 at y-2, up to index 3 at y+1; the list
            // has four slots.
            CharacterContainer.Instance.LoopAllies((iter, i) =>
            {
                SetChaPosition(iter, rndPos[i], false);
            });

            rndPos.Clear();
        }
        else
        {
			List<IntVector2> rndPos = new List<IntVector2>()
			{
				new IntVector2(_startTile.x+1, _startTile.y),
				new IntVector2(_startTile.x-1, _startTile.y),
				new IntVector2(_startTile.x, _startTile.y+1),
				new IntVector2(_startTile.x, _startTile.y-1)
			};
			CharacterContainer.Instance.LoopAllies((iter, i) =>
			{
				// Restoring only happens outside test and story modes. The ally's saved map name
				// is updated first; an ally with a saved identity whose tile still exists goes
				// back there and skips SetOrder.
				if (mapTest == false 
                    && VFieldManager.Instance.IsStoryMode() == false)
				{
                    VPlayerUnit unit = iter.GetPlayerUnit();
                    if (unit != null)
                    {

                        unit.m_Local.SetMapName(VPlayerManager.Instance.m_MapResName);
                        if (unit.m_Local.m_uniqID != 0)
                        {
                            IntVector2 localStartIndex = new IntVector2(unit.m_Local.m_posX, unit.m_Local.m_posY);
                            if (GameManager.Instance.GetTileTrans(localStartIndex) != null)
                            {
                                SetChaPosition(iter, localStartIndex, false);
                                return;
                            }
                        }
                    }
				}

                iter.SetOrder(i);
				// The leader (i == 0) takes the start tile. Each other ally takes a random
				// remaining neighbour, which is then removed, so no two allies share a tile.
				int rndNum = UnityEngine.Random.Range(0, rndPos.Count);
                if (i == 0)
					SetChaPosition(iter, _startTile, false);
                else
                {
                    SetChaPosition(iter, rndPos[rndNum], false);
                    rndPos.Remove(rndPos[rndNum]);
                }
				
			});

            rndPos.Clear();
        }

        VPlayerManager.Instance.SaveLocal();
    }

    /// <summary>
    /// Places a character on a tile without moving it there. _targetPos equals the new position so
    /// movement code sees it as arrived, and the walk animation is stopped. SetStartPos passes
    /// isSave false.
    /// </summary>
    void SetChaPosition(Character targetChar, IntVector2 posIndex, bool isSave = true)
    {
        targetChar.SetTileIndex(posIndex, isSave);
        Vector3 posTarget = GameManager.Instance.GetTileTransPos(posIndex);
        targetChar.SetPosition(posTarget, 0.01f);

        // The random direction is flattened to the ground plane, so only the yaw of child 0 is
        // random.
        Vector3 randomDir = UnityEngine.Random.onUnitSphere;
        randomDir.y = 0f;
        targetChar._trans.GetChild(0).localRotation = Quaternion.LookRotation(randomDir);

        targetChar._targetPos = posTarget;

        targetChar.PlayingMoveAnim(false);
    }

    /// <summary>
    /// Places a dungeon wave around the wave position. Candidate tiles are the range-5 area, kept
    /// only where valid. A new unit takes a random candidate, which leaves both the candidate list
    /// and the valid set so no two share a tile. A saved unit uses its stored tile.
    /// </summary>
    public void RespawnWave()
    {
        // 현재 위치 주변에 사방으로 주요 클리어 지점 외곽에 몬스터 배치
        Debug.Log("Make a monster wave");
        IntVector2 _startPos = GameManager.Instance.GetTileIndexByVector3(VDungeonManager.Instance.GetWavePosition(), script_player.tileLayer);

        VDungeonManager.Instance.SaveLocalData();
        List<IntVector2> aroundTiles = VSkillManager.Instance.GetAttackArea(5, _startPos, true);

        // Invalid tiles are gathered first and removed in a second pass, because removing inside
        // the index loop would skip the element after each removal.
        List<IntVector2> remove = new List<IntVector2>();
        for (int i = 0; i < aroundTiles.Count; i++)
        {
            if (GameManager.Instance.IsValidTile(aroundTiles[i]) == false)
            {
                remove.Add(aroundTiles[i]);
            }
        }

        for (int i = 0; i < remove.Count; i++)
        {
            aroundTiles.Remove(remove[i]);
        }

        GameManager.Instance.SetInnerArea();
        int monsterCount = VDungeonManager.Instance.m_UnitList.Count;
        for (int i = 0; i < monsterCount; i++)
        {
            if(VDungeonManager.Instance.m_UnitList.Count <= i)
            {
                continue;
            }
            VMonsterUnit targetUnit = VDungeonManager.Instance.m_UnitList[i];
            // Bosses are not part of waves and are skipped.
            if (targetUnit.m_AssetInfo._is_boss == 1)
            {
                continue;
            }

            IntVector2 _tile = new IntVector2((int)targetUnit.m_Local.m_posX, (int)targetUnit.m_Local.m_posY);
            if (targetUnit.m_Local.m_uniqID == 0 || mapTest == true)
            {
                // 화살표 앞에 우선 배치
                int rndNum = UnityEngine.Random.Range(0, aroundTiles.Count);
                GameManager.Instance.RemoveValidTile(aroundTiles[rndNum]);
                targetUnit.SetPosition(aroundTiles[rndNum]);
                _tile = aroundTiles[rndNum];
                aroundTiles.Remove(_tile);
            }
           
            SummonEnemy(targetUnit, _tile);

        }

        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
           iter.OnUpdateChaStatus();
        });
    }

    #endregion
    #region "Let loots on the map"
    public Transform GetBossTrans()
    {
        return bossTrans;
    }

    public Color GetCurrentAmbientColor()
    {
        return envColor;
    }
    /// <summary>
    /// Dungeons always get a dark blue. Tile set 1 picks one of four colours by _index, other sets
    /// have one fixed colour, and an unknown set gives black. Tile set 6 also sets the rim light to
    /// white at intensity 2, replacing whatever it had when this is called.
    /// </summary>
    Color GetAmibientColor(int _index)
    {
        Color color = Color.black;
        if (IsDungeon() == true)
        {
            return new Color(0.05f, 0f, 0.2f);
        }

        switch (ZoneTileSet)
        {
            case 1:
                switch (_index)
                {
                    case 0:
                        color = new Color(0.33f, 0.44f, 0.54f);
                        break;
                    case 1:
                        color = new Color(0.63f, 0.49f, 0.4f);
                        break;
                    case 2:
                        color = new Color(0.52f, 0.38f, 0.6f);
                        break;
                    case 3:
                        color = new Color(0.72f, 0.37f, 0.37f);
                        break;
                }
                break;
            case 2:
                color = new Color(0.5f, 0.37f, 0.3f);
                break;
            case 3:
                color = new Color(0.3f, 0.27f, 0.32f);
                break;
            case 4: // 사막
                color = new Color(0.5f, 0.37f, 0.3f);
                break;
            case 5: // 툭툭섬
                color = new Color(0.55f, 0.48f, 0.48f);
                break;
            case 6:
                color = new Color(0.214f, 0.214f, 0.214f);
                rimLight.intensity = 2f;
                rimLight.color = Color.white;
                break;
        }
        return color;
    }

    public Color GetCurrentFogColor()
    {
        return fogColor;
    }
    /// <summary>
    /// Same structure as GetAmibientColor. Dungeons use pure black fog, tile set 1 is chosen by
    /// _index, and an unknown set leaves black.
    /// </summary>
    Color GetFogColor(int _index)
    {
        Color color = Color.black;

        if (IsDungeon() == true)
        {
            return new Color(0f, 0f, 0f);
        }

        switch (ZoneTileSet)
        {
            case 1:
                switch (_index)
                {
                    case 0:
                        color = new Color(0.15f, 0.23f, 0.29f);
                        break;
                    case 1:
                        color = new Color(0.25f, 0.24f, 0.2f);
                        break;
                    case 2:
                        color = new Color(0.25f, 0.2f, 0.28f);
                        break;
                    case 3:
                        color = new Color(0.3f, 0.17f, 0.17f);
                        break;
                }
                break;
            case 2:
                color = new Color(0.4f, 0.33f, 0.2f);
                break;
            case 3:
                color = new Color(0.27f, 0.28f, 0.32f);
                break;
            case 4:
                color = new Color(0.35f, 0.15f, 0.12f);
                break;
            case 5:
                color = new Color(0.23f, 0.17f, 0.31f);
                break;
            case 6:
                color = new Color(0.167f, 0.167f, 0.167f);
                break;

        }
        return color;
    }



    /// <summary>
    /// Torch light colour for the player. Dungeons are red-orange and unknown tile sets give black.
    /// </summary>
    Color GetLightColor()
    {
        if (IsDungeon() == true)
        {
            return new Color(1f, 0.2f, 0f);
        }

        Color color = Color.black;
        switch (ZoneTileSet)
        {
            case 1:
                color = new Color(1f, 0.6f, 0.227f);
                break;
            case 2:
                color = new Color(0.69f, 0.74f, 0.49f);
                break;
            case 3:
                color = new Color(0.5f, 0.5f, 0.5f);
                break;
            case 4:
                color = new Color(1f, 0.6f, 0.227f);
                break;
            case 5:
                color = new Color(0.77f, 0.63f, 0.77f);
                break;
            case 6:
                color = new Color(0.65f, 0.65f, 0.65f);
                break;
        }
        return color;
    }

    /// <summary>
    /// Places the exit effect 16 units behind the exit (against its forward) and builds the exit
    /// tile model under it, using the map's own shared material so it matches the tile set.
    /// </summary>
    public void SetExit(Transform _exitTrans)
    {
        exitTrans = _exitTrans;
        ef_exit.position = exitTrans.position + exitTrans.forward * -16f;
        ef_exit.rotation = exitTrans.rotation;

        string exitTileName = "0map_End_1_1";
        if (IsDungeon() == true)
        {
            exitTileName = "0map_End_1_3";
        }
        else
        {
           
            // Outside darkness dungeons the model follows the previous stage: stage index 5 reads
            // stage 4, and index 0 is clamped to stage 0. A previous resource name containing
            // "dun" selects the second variant.
            int stageIndex = VFieldManager.Instance.CurrentFieldIndex();
            if (VFieldManager.Instance.IsDarknessDungeon() == false)
            {
                T_Field_Stage_Info stageInfo = VFieldManager.Instance.GetStageAsset(Mathf.Max(0, stageIndex - 1));
                if (stageInfo._res_name.Contains("dun"))
                {
                    exitTileName = "0map_End_1_2";
                }
            }
        }

        Transform obj = GameManager.Instance.ResourcesLoadGameObject("Tile/" + exitTileName);
        obj.GetComponent<MeshRenderer>().material = map.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        obj.parent = exitTrans;
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
    }

    public Transform GetExitTrans()
    {
        return exitTrans;
    }

    /// <summary>
    /// Waits one frame and then grows the effect's z scale from 0 toward 1 at 1 per second. The
    /// loop stops once z reaches 0.95, after about 0.95 s, so z ends near 0.95 rather than exactly
    /// 1.
    /// </summary>
    public IEnumerator OpenExit()
    {

        yield return null;
        ef_exit.localScale = new Vector3(1f, 1f, 0f);
        ef_exit.gameObject.SetActive(true);
        txt_nextStage.gameObject.SetActive(true);

        while (ef_exit.localScale.z < 0.95f)
        {
            ef_exit.localScale = Vector3.MoveTowards(ef_exit.localScale, Vector3.one, Time.deltaTime * 1f);
            yield return null;
        }
    }

    /// <summary>
    /// Builds ally characters from the party list. In mode 4 an empty party triggers a deck reload
    /// and selection of deck 0. If the party is still empty nothing loads and portraits are not
    /// set.
    /// </summary>
    private void LoadUserPartyCharacter()
    {
        List<VPlayerUnit> playerList = VPlayerManager.Instance.GetPartyList();
        if (playerList.Count == 0 && VUserManager.Instance.GameMode == 4)
        {
            VPlayerManager.Instance.m_partyDeck.LoadData();
            VPlayerManager.Instance.SetSelectDeck(VUserManager.Instance.GetGameMode(), 0,false, false);

            playerList = VPlayerManager.Instance.GetPartyList();

            if (playerList.Count == 0)
            {
                return;
            }
        }
        if (playerList.Count == 0)
        {
            return;
        }
        // Sorting by saved order happens only when the first unit has saved data (non-zero
        // uniqID); a fresh party keeps the manager's order.
        if (playerList[0].m_Local.m_uniqID != 0)
        {
            playerList.Sort(
            (x, y) => x.m_Local.m_order.CompareTo(y.m_Local.m_order)
            );
        }

        for (int i = 0; i < playerList.Count; i++)
        {
            LoadAllyCha(playerList[i], i);
        }

        script_ui.SetPortraits(playerList);
        script_player.SetLeaderMotion(false);
    }

    /// <summary>
    /// Loads the model and sounds for a party unit and adds it to CharacterContainer. A humanType
    /// of -1 marks the unit dead, so it is hidden and filed as a dead ally. Returns whether it is
    /// alive.
    /// </summary>
    public bool LoadAllyCha(VPlayerUnit _pPlayerUnit, int _order)
    {
        Character newCha = LoadCharModelAndAnim(_pPlayerUnit);
        newCha.id = _pPlayerUnit.m_AssetInfo.ID;
        newCha.SetPlayerUnit(_pPlayerUnit);
        newCha.Order = _order;
        newCha.SetCampPosition(false, false);
        script_player.SetActiveSkill(newCha);

        if (_pPlayerUnit.m_Data.m_humanType == -1)
        {
            
            newCha._life = false;
            newCha._trans.gameObject.SetActive(false);
            CharacterContainer.Instance.DeadAlly(newCha);
        }
        else
        {
            newCha._life = true;
            CharacterContainer.Instance.AddAlly(newCha);
        }

        // In PvP allies use skills on their own and start with the active skill on full cooldown,
        // the same as opponents.
        if (VUserManager.Instance.GameMode == 3)
        {
            newCha.isAutoSkill = true;
            if (newCha._activeSkillIndex >= 0 && newCha.IsExistSkill(newCha._activeSkillIndex) == true)
            {
                newCha.ActiveSkillCoolTime = newCha.GetMaxCoolTime;
            }
        }
        // Keeps the cooldown as it stood before battle.
        newCha.BattleBeforeCoolTime = newCha.ActiveSkillCoolTime;
        return newCha._life;
    }

    /// <summary>
    /// Puts a shop NPC prefab on a map dummy; the dummy's name picks the shop. The campfire shows
    /// up to three character models around it and the mini shop takes its prefab and menu from slot
    /// 2. Any other dummy opens the menu for the current mart type. A missing slot returns before
    /// anything loads.
    /// </summary>
    public void SummonNPC(string _resName, Transform _dummy)
    {
        string dummyName = _dummy.name;
        VMart_Slot1 slot1 = VFieldManager.Instance.GetMartSlot1();
        VMart_Slot2 slot2 = VFieldManager.Instance.GetMartSlot2();
        Action action = null;
        string nameCard = string.Empty;
        Transform extraDummy = null;
        switch (dummyName)
        {
            case "npc_campfire":
                if (slot1 == null)
                {
                    return;
                }
                action = UI_Control.Instance.UIOn_Market_Character;
                nameCard = slot1.m_Asset._name;
                int itmeCnt = slot1.m_itemList.Count;
                // Three fixed offsets around the dummy (behind, left, in front) at 0.8 units; item
                // i uses offset i.
                Vector3[] posList = new Vector3[3]
                {
                    -_dummy.forward * 0.8f,
                    -_dummy.right * 0.8f,
                    _dummy.forward * 0.8f
                };
                extraDummy = new GameObject("extraDummy").transform;
                for (int i = 0; i < itmeCnt; i++)
                {
                    if (slot1.m_itemList[i].IsValid() == false)
                    {
                        continue;
                    }
                    VDataMartSlot1 data = slot1.m_itemList[i].m_Data;
                    // Only items whose count is zero or less show a character model; the others
                    // are skipped.
                    if (data.m_count > 0)
                    {
                        continue;
                    }
                    VPlayerUnit summonChar = VPlayerManager.Instance.FindIndex(11, i);
                    if (summonChar != null)
                    {
                        Transform cha = CharacterManager.Instance.LoadBreedCha(summonChar.GetResName());
                        cha.parent = extraDummy;
                        cha.localPosition = posList[i];
                        cha.forward = -cha.localPosition;
                        // The model is named by its unit's unique ID so DestroyMartCharacter can
                        // find it at "extraDummy/<uniqID>".
                        cha.name = summonChar.GetUniqID() + "";

                        SkinnedMeshRenderer mr = CharacterManager.Instance.ShadowLoader(cha.GetChild(0).Find("body"));
                        // The shadow plane sits 0.01 above the dummy's height, just over the
                        // floor.
                        mr.material.SetFloat(shader_planeHeight, _dummy.position.y + 0.01f);
                    }
                }
                break;
            case "npc_miniShop":
                if (slot2 == null)
                {
                    return;
                }
                _resName = slot2.m_Asset._name;
                switch (slot2.m_SlotData.m_npcType)
                {
                    case 1: // wanderer
                        action = UI_Control.Instance.UIOn_Market_Wanderer;
                        break;
                    case 2: // teleport
                        action = UI_Control.Instance.UIOn_Market_Teleport;
                        break;
                    // NPC type 3 gets no menu action; it still receives a name card.
                    case 3: // soul change
                        break;
                }
                nameCard = _resName;
                
                break;
            default:
                switch (VFieldManager.Instance.CurrentMartType)
                {
                    case 1:
                        action = UI_Control.Instance.UIOn_Market_Item;
                        break;
                    case 2:
                        action = UI_Control.Instance.UIOn_Market_Inn;
                        break;
                    case 3:
                        action = UI_Control.Instance.UIOn_Market_Forge;
                        break;
                }
                nameCard = VFieldManager.Instance.GetMartStrType();
                break;
        }


        // The prefab is loaded through the map and then reparented to the dummy at zero local
        // offset and rotation, so the dummy alone decides where it stands.
        Transform prefab = GameManager.Instance.ResourcesLoadGameObject(map, "Map_obj/" + _resName);
        if (extraDummy != null)
        {
            extraDummy.parent = prefab;
            extraDummy.localPosition = Vector3.zero;
            extraDummy.localRotation = Quaternion.identity;
        }
        prefab.parent = _dummy;
        prefab.name = _resName;
        prefab.localRotation = Quaternion.identity;
        prefab.localPosition = Vector3.zero;

        Transform npc = prefab.Find("npc");
        if(npc != null)
        {
            SkinnedMeshRenderer mr = CharacterManager.Instance.ShadowLoader(npc);
            mr.material.SetFloat(shader_planeHeight, prefab.position.y + 0.01f);
        }
        // The prefab is listed before the NpcAction check, so NPCs without the component still
        // hear roof events through HideRoof's null check.
        npcList.Add(prefab);

        if(prefab.GetComponent<NpcAction>() == null)
        {
            return;
        }

        prefab.GetComponent<NpcAction>().SetNpc(action, nameCard, bt_npcAction);
    }

    /// <summary>
    /// Finds the campfire entry in npcList by name; since SummonNPC names prefabs after _resName,
    /// this only matches a prefab whose resource name is "npc_campfire".
    /// </summary>
    void DestroyMartCharacter(string _name)
    {
        Transform mart = npcList.Find(m => m.name == "npc_campfire");
        if (mart != null)
        {
            Transform obj = mart.Find("extraDummy/" + _name);
            if (obj != null)
            {
                Destroy(obj.gameObject);
            }
        }
    }

    // 던전이나 스테이지 재 시작, 다음 스테이지 할 때 사용
    public void DestroyMap()
    {
        if (map != null)
        {
            Destroy(map.gameObject);
        }
        StartCoroutine(LoadMap_Coroutine());

    }

    IEnumerator LoadMap_Coroutine()
    {
        yield return null;

        LoadMap(LoadMapFinish_Explore);
    }


    #region EnemyManager

    /// <summary>
    /// Finds a monster unit by list position and summons it. An index at or past the list count is
    /// logged and returns false without spawning.
    /// </summary>
    public bool SummonEnemy(int _monsterIndex, IntVector2 _tile)
    {
		GameAsset.T_Field_Monster asset = null;
		VMonsterUnit pMonUnit = null;
        int unitCount = VMonsterManager.Instance.m_UnitList.Count;
        if (unitCount > 0 && unitCount > _monsterIndex)
        {
            pMonUnit = VMonsterManager.Instance.m_UnitList[_monsterIndex];
            asset = pMonUnit.m_AssetInfo;
        }
        else
        {
            Debug.LogError("InitEnemy Error!!! _monsterIndex:" + _monsterIndex + ", maxAssetCount:" + unitCount);
            return false;
        }

        SummonEnemy(pMonUnit, _tile);

        return true;
    }

    /// <summary>
    /// Spawns one instance of the unit's enemy prefab. The prefab is loaded on first use of its
    /// resource name and served from the cache after that. The tile leaves the valid set before the
    /// enemy is added, so later random picks cannot reuse it.
    /// </summary>
    public bool SummonEnemy(VMonsterUnit pMonUnit, IntVector2 _tile)
    {

        if (pMonUnit == null)
		{
			Debug.LogErrorFormat("pMonUnit is null.");
			return false;
		}
		GameAsset.T_Field_Monster asset = pMonUnit.m_AssetInfo;
		if (asset == null)
        {
            Debug.LogError("Not found Asset monster : " + pMonUnit.m_AssetInfo);
            return false;
        }
		// 없으면 로드로 해서 풀에 저장
		GameObject loadEnemy = null;
        if (dicEnemyPool.ContainsKey(asset._res_name))
        {
            loadEnemy = dicEnemyPool[asset._res_name];
        }
		if (loadEnemy == null)
		{	
            loadEnemy = Resources.Load("Enemy/" + asset._res_name) as GameObject;
			dicEnemyPool.Add(asset._res_name, loadEnemy);
        }
		Transform enemyTrans = Instantiate(loadEnemy.transform);


        GameManager.Instance.RemoveValidTile(_tile);
        CharacterContainer.Instance.AddEnemy(NewEnemy(pMonUnit, enemyTrans, _tile));

        return true;
    }

    /// <summary>
    /// Two phases. Field objects are placed first, each kept apart from those already placed;
    /// monsters are then grouped around those objects. Returns the index after the last monster
    /// placed here, where the caller's general loop resumes.
    /// </summary>
    private int SummonSpecialObj(int _maxEnemyCount)
    {
        int objCount = VFObjectManager.Instance.m_ObjList.Count;
        int enemyCount = 0;

        // The spawn area is rebuilt here and again whenever random draws use it up.
        GameManager.Instance.SetObjSpawnArea();
        int distance = 3;

        Debug.Log("int loop idx");
        int loopDepth = 0;
        // spots of object plus monster
        for (int i = 0; i < objCount; i++)
        {
            VFieldObject objectData = VFObjectManager.Instance.m_ObjList[i];
            T_Field_Map_Object asset = objectData.m_AssetInfo;

            IntVector2 summonTile = new IntVector2((int)objectData.m_Local.m_posX, (int)objectData.m_Local.m_posY);
            // Saved objects keep their tile. New ones, or all of them in test mode, search random
            // spawn-area tiles.
            if (objectData.m_Local.m_uniqID == 0 || mapTest == true)
            {
                bool searchTile = true;
                while (searchTile == true)
                {
                    // When the spawn area runs out after at least one object is placed, it is
                    // refilled and the required spacing drops by one. At spacing 0 the next
                    // candidate is accepted.
                    if (GameManager.Instance.RemainsObjSpawnArea() <= 0
                        && mapObjs_special.Count > 0)
                    {
                        GameManager.Instance.SetObjSpawnArea();
                        distance--;
                        if (distance == 0)
                        {
                            searchTile = false;
                        }
                    }
                    summonTile = GameManager.Instance.GetRandSpawnArea();
                    // The first object has nothing to keep apart from, so its first draw is
                    // accepted.
                    if (mapObjs_special.Count == 0)
                    {
                        searchTile = false;
                        loopDepth++;
                    }
                    else
                    {
                        // A candidate is accepted only when every placed object lies farther than
                        // distance in cross distance. With distance 3, a candidate 2 away from any
                        // object breaks out and the while loop draws again.
                        for (int j = 0; j < mapObjs_special.Count; j++)
                        {
                            if (IntVector2.DistanceCross(summonTile, mapObjs_special[j]._tileIndex) <= distance)
                            {
                                break;
                            }

                            if (j == mapObjs_special.Count - 1)
                            {
                                searchTile = false;
                                GameManager.Instance.RemoveSpawnSpot(summonTile);
                            }
                            loopDepth++;
                        }
                    }
                }
                // The position is written to local data so later loads take the saved branch.
                objectData.m_Local.m_uniqID = objectData.m_Data.m_uniqID;
                objectData.m_Local.m_posX = summonTile.x;
                objectData.m_Local.m_posY = summonTile.y;
            }
            GameManager.Instance.SetMapSpecialObj(summonTile);

            SummonSpecialObj(objectData, summonTile);
        }
        Debug.Log("Loop Index: " + loopDepth);
        // At least 1 avoids dividing by zero. With 20 units and 4 objects, Range(1, 5) gives an
        // interval of 1 to 4, because the integer upper bound is exclusive.
        int monsterCount = Mathf.Max(mapObjs_special.Count, 1);
        int interval = UnityEngine.Random.Range(1, VMonsterManager.Instance.m_UnitList.Count / monsterCount);
        int specialTileIndex = 0;

        int depth = 0;
        int nextUnitIndex = 0;
        for (int i = 0; i < VMonsterManager.Instance.m_UnitList.Count; i++)
        {
            VMonsterUnit pMonUnit = VMonsterManager.Instance.m_UnitList[i];
			if (pMonUnit == null)
			{
				continue;
			}

			if (pMonUnit.m_AssetInfo == null)
			{
				continue;
			}

			if (pMonUnit.m_AssetInfo._is_boss == 1)
            {
                continue;
            }
            IntVector2 summonTile = new IntVector2(0, 0);
            // Saved monsters go straight to their stored tile and do not advance the cluster
            // counter.
            if (pMonUnit.m_Local.m_uniqID != 0 && mapTest == false)
            {
                summonTile.x = (int)pMonUnit.m_Local.m_posX;
                summonTile.y = (int)pMonUnit.m_Local.m_posY;
            }
            else
            {
                if (specialTileIndex < mapObjs_special.Count)
                {
                    IntVector2 currSpecialTile = mapObjs_special[specialTileIndex]._tileIndex;
                    List<IntVector2> sampleList = VSkillManager.Instance.GetAttackArea(5, currSpecialTile, false);
                    bool searchTile = true;
                    while (searchTile == true)
                    {
                       
                        // If no usable tile is left around the current object, summonTile stays
                        // (0,0), which ends this phase below. A real tile at (0,0) would be read
                        // the same way.
                        if (sampleList.Count <= 0)
                            break;
                        int rndIndex = UnityEngine.Random.Range(0, sampleList.Count);
                        if (GameManager.Instance.IsValidTile(sampleList[rndIndex]) == true)
                        {
                            Transform tile = GameManager.Instance.GetTileTrans(sampleList[rndIndex]);
                            if (tile != null)
                            {
                                summonTile = sampleList[rndIndex];
                                searchTile = false;
                            }
                            else
                            {
                                sampleList.RemoveAt(rndIndex);
                            }
                        }
                        else
                        {
                            sampleList.RemoveAt(rndIndex);
                        }
                    }

                    // depth counts monsters around the current object. With interval 2 they are
                    // placed at depth 0, 1 and 2, and the third moves on to the next object with a
                    // new interval, so each group has interval + 1 monsters.
                    if (interval <= depth)
                    {
                        depth = 0;
                        specialTileIndex++;
                        int monsterCountTemp = mapObjs_special.Count == 0 ? 1 : mapObjs_special.Count;
                        interval = UnityEngine.Random.Range(1, VMonsterManager.Instance.m_UnitList.Count / monsterCountTemp);
                    }
                    else
                    {
                        depth++;
                    }

                }
                else
                {
                    // Once every special object has its group, new monsters stop here and the
                    // caller's loop places the rest.
                    break;
                }
            }
            if (summonTile != IntVector2.zero())
            {
                SummonEnemy(i, summonTile);
                enemyCount++;
                nextUnitIndex = i + 1;
            }
            else
                break;
        }

        // Positions are saved only for lists that may have changed.
        if (objCount > 0)
        {
            VFObjectManager.Instance.SaveData();
        }

        if (enemyCount > 0)
        {
            VMonsterManager.Instance.SaveData();
        }
        return nextUnitIndex;
    }

    // add special objects but hold the body to pick up
    public void SummonSpecialObj(VFieldObject _objectData, IntVector2 _summonTile)
    {
        try
        {
            Transform prefab = GameManager.Instance.ResourcesLoadGameObject(map, "Map_obj/" + _objectData.m_AssetInfo._res_name);

            Vector3 pos = GameManager.Instance.GetTileTransPos(_summonTile);
            pos.y += 0.5f;
            prefab.position = pos;
            prefab.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 4) * 90, 0);
            string createName = _objectData.m_Data.m_assetID + "_map_object_name";
            AddSpecialObj(prefab, _summonTile, _objectData, createName);
        }
        catch (Exception e)
        {
            Debug.LogError("Summon Exception : " + e.ToString());
            Debug.LogError("Obj Asset Info: " + _objectData.m_AssetInfo._res_name);
            CommonPopupManager.Instance.SimpleError("error_MapLoadFail_makeSpecialobj"); 
        }
    }

	/// <summary>
	/// Places the floor boss. A new boss gets a random inner-area tile that is written to its local
	/// data, and the range-3 area around it leaves the valid set until the explore load adds it
	/// back. Always returns false on a missing unit or asset, and on an exception after showing a
	/// popup.
	/// </summary>
	private bool SummonBoss()
    {
        try
        {

            GameAsset.T_Field_Monster asset = null;
            int monsterCount = VMonsterManager.Instance.m_UnitList.Count;
            VMonsterUnit pMonsterUnit = VMonsterManager.Instance.GetBossUnit((int)MONSTER_BOSS.FLOOR);

            if (pMonsterUnit == null)
            {
                return false;
            }
            else
            {
                asset = pMonsterUnit.m_AssetInfo;
                if (asset == null)
                {
                    return false;
                }
            }

            IntVector2 _bossPos = new IntVector2((int)pMonsterUnit.m_Local.m_posX, (int)pMonsterUnit.m_Local.m_posY);


            if (pMonsterUnit.m_Local.m_uniqID == 0)
            {
                _bossPos = GameManager.Instance.GetRndInnerArea();
                pMonsterUnit.m_Local.m_uniqID = pMonsterUnit.m_Data.m_uniqID;
                pMonsterUnit.m_Local.m_posX = _bossPos.x;
                pMonsterUnit.m_Local.m_posY = _bossPos.y;
            }


            // 보스 짜리 영역 비워두기


            List<IntVector2> tiles = VSkillManager.Instance.GetAttackArea(3, _bossPos);
            monsterCount = tiles.Count;
            for (int i = 0; i < monsterCount; i++)
            {
                GameManager.Instance.RemoveValidTile(tiles[i]);
            }
            // 보스몬스터는 항상 생성하게
            bossTrans = GameManager.Instance.ResourcesLoadGameObject("Enemy/" + asset._res_name);
            Character bossChar = NewEnemy(pMonsterUnit, bossTrans, _bossPos);
            bossChar.SetCampPosition(true, true);
            // Goes straight to the container and not through the boss property, so the move
            // history is not created here; Update stays idle until MoveBossTransform runs.
            CharacterContainer.Instance.SetBoss(bossChar);


            return true;
        }
        catch (Exception)
        {
            CommonPopupManager.Instance.SimpleError("error_MapLoadFail_makeBoss");
            return false;
        }
    }


    private void OnUpdateEnemyStatus(Character _enemy, GameAsset.T_Field_Monster _asset)
    {
        _enemy._acq_exp = _asset._acq_exp;
        _enemy._help_range = _asset._help_range;
    }

    /// <summary>
    /// Expects the model at child 0 with a "body" skinned mesh. Keeps that renderer's material as
    /// the default and creates its shadow renderer. A given bullet transform is hidden until used
    /// and gets speed 50.
    /// </summary>
    public void LoadChaDefault(Character _loadCha, int _ID, Transform _bulletT)
    {
        string name = _ID + "_name";
        _loadCha._name = name;

        // enemy의  타겟 확보
        _loadCha._targetEnemy = new Character();

        Transform model = _loadCha._trans.GetChild(0).Find("body");
        _loadCha._meshRenderer = model.GetComponent<SkinnedMeshRenderer>();
        _loadCha.defaultMat = _loadCha._meshRenderer.material;

        _loadCha.shadowRenderer = CharacterManager.Instance.ShadowLoader(model);

        if (_bulletT != null)
        {
            _loadCha._attackTrans = _bulletT;
            _loadCha._attackTrans.gameObject.SetActive(false);
            _loadCha._bulletSpeed = 50;
        }

    }

    /// <summary>
    /// Builds a Character from a player unit. Swing, fire and impact sounds come from the weapon
    /// type string, voices from voice type and gender, and attack range from the equip-type row
    /// matching that weapon. The model, wings, weapon and an animation receiver carrying the unit
    /// ID are attached.
    /// </summary>
    public Character LoadCharModelAndAnim(VPlayerUnit _pPlayerUnit)
    {
        Character newCha = new Character();

        GameAsset.T_Character_Info cha_info = _pPlayerUnit.m_AssetInfo;
        GameAsset.T_Character_Job_Info job_info = _pPlayerUnit.m_AssetJob;

        string weaponType = job_info._weapon_type_strID;

        GameAsset.T_Item_Equip_Type equip_Type = AssetManager.Instance.item_Equip_Type.Find(m => m._equip_type == weaponType);

        /* 캐릭터 보이스 관련 */
        newCha._sfx_swing = Resources.Load("SoundFX/swing_" + weaponType) as AudioClip;
        newCha._sfx_fire = Resources.Load("SoundFX/fire_" + weaponType) as AudioClip;
        newCha._sfx_impact = Resources.Load("SoundFX/impact_" + weaponType) as AudioClip;

        newCha._voice_atk = Resources.Load("SoundFX/voice/shout_" + VPlayerUnit.GetVoiceType(cha_info.ID, _pPlayerUnit.IsEnemyCamp) + "_" + VPlayerUnit.GetGender(_pPlayerUnit.GetAssetID(), _pPlayerUnit.IsEnemyCamp)) as AudioClip;
        newCha._voice_dead = Resources.Load("SoundFX/voice/scream_" + VPlayerUnit.GetVoiceType(cha_info.ID, _pPlayerUnit.IsEnemyCamp) + "_" + VPlayerUnit.GetGender(_pPlayerUnit.GetAssetID(), _pPlayerUnit.IsEnemyCamp)) as AudioClip;
        newCha._FieldUnit = _pPlayerUnit;
        newCha._weaponTypeStr = _pPlayerUnit.m_AssetJob._weapon_type_strID;
        newCha._attack_range = equip_Type._attack_range;

        newCha._resName = _pPlayerUnit.GetResName();

        newCha._trans = CharacterManager.Instance.CharacterLoader(_pPlayerUnit);
        newCha._wingAnim = CharacterManager.Instance.WingLoader(_pPlayerUnit, newCha._trans);

        LoadChaDefault(newCha, _pPlayerUnit.m_AssetInfo.ID, GameManager.Instance.ResourcesLoadGameObject("Attack/" + weaponType));
        newCha.SetAnimator(weaponType);

        AnimationReceiver ar = newCha._trans.GetChild(0).gameObject.AddComponent<AnimationReceiver>();
        newCha._skillTrans = new Transform[4];
        ar.uID = _pPlayerUnit.GetUniqID();

        // Ranged weapon types get bullet speed 50; every other type gets 10, replacing the 50 that
        // LoadChaDefault set.
        switch (weaponType)
        {
            case "BOWGUN":
            case "LONGBOW":
            case "MUSKET":
                newCha._bulletSpeed = 50;
                break;
            default:
                newCha._bulletSpeed = 10;
                break;
        }

        newCha._weaponTrans = CharacterManager.Instance.WeaponLoader(_pPlayerUnit, newCha._trans);

        return newCha;
    }

    /// <summary>
    /// Loads a camp-animated model by resource name. A name containing "MAIN" is swapped for the
    /// vampire model matching the user's sex type 0 or 1; any other sex type keeps the given name.
    /// </summary>
    public AnimObj LoadCharModelAndAnim(string chaName)
    {
        if (chaName.Contains("MAIN"))
        {

            switch (VUserManager.Instance.GetSexType())
            {
                case 0:
                    chaName = "CHA_Vampire1";
                    break;
                case 1:
                    chaName = "CHA_Vampire1_W";
                    break;
            }
        }
        Transform loadCha = CharacterManager.Instance.CharacterLoader(chaName);
        loadCha.name = chaName;

        Animator loadAnim = loadCha.GetChild(0).GetComponent<Animator>();
        loadAnim.runtimeAnimatorController = Resources.Load("Animator/Zcamp") as RuntimeAnimatorController;

        AnimObj newObj = AnimObj.Creat(loadCha, loadAnim);

        return newObj;
    }


    /// <summary>
    /// Returns null for an empty name. Otherwise the shadow plane is set 0.01 above the model's
    /// current height and the shadow renderer is switched on.
    /// </summary>
    public AnimObj LoadAnimObj(int assetID, string res_name)
    {
        if (string.IsNullOrEmpty(res_name))
        {

            Debug.LogError("Not found anim obj");
            return null;
        }

        AnimObj newChar = LoadCharModelAndAnim(res_name);
        newChar._resName = res_name;
        newChar.id = assetID;

        Transform model = newChar._trans.GetChild(0).Find("body");
        SkinnedMeshRenderer mr = CharacterManager.Instance.ShadowLoader(model);
        mr.material.SetFloat(Hash.shader_planeHeight, newChar._trans.position.y + 0.01f);
        mr.gameObject.SetActive(true);
        newChar.shadowRenderer = mr;
        return newChar;
    }
    /// <summary>
    /// Turns a spawned enemy transform into a Character. Sounds and an optional bullet come from
    /// the InitEnemy component, "BOSS" models shrink to 70% in darkness dungeons, and animation
    /// speeds are slower for bosses. Dungeons swap in mat_EnemyDun, and a summon tile with no tile
    /// object under it falls back to a random tile.
    /// </summary>
    public Character NewEnemy(VMonsterUnit pMonUnit, Transform _trans, IntVector2 summonTile, int _monsterIndex = 0)
    {
		GameAsset.T_Field_Monster asset = pMonUnit.m_AssetInfo;
        InitEnemy ie = _trans.GetComponent<InitEnemy>();
        Character newEnemy = new Character();

        newEnemy._voice_atk = ie.voice_attack;
        newEnemy._voice_dead = ie.voice_dead; 
        newEnemy._sfx_impact = ie.sfx_impact;

        newEnemy._FieldUnit = pMonUnit;// 이제 enemy도 플레이어 유닛을 가지고 있게 한다.
        newEnemy.id = asset.ID;
        newEnemy.SetMonsterUnit(pMonUnit);

        OnUpdateEnemyStatus(newEnemy, pMonUnit.m_AssetInfo);

        string _name = asset.ID + "_name";
        newEnemy._resName = asset._res_name;
        newEnemy._name = _name;

        if (asset._res_name.Contains("BOSS"))
        {
            if (VFieldManager.Instance.IsDarknessDungeon())
            {
                Vector3 scale = _trans.GetChild(0).localScale * 0.7f;
                _trans.GetChild(0).localScale = scale;
            }
        }
        newEnemy._trans = _trans;
        newEnemy.SetCampPosition(true, true);

        Transform bullet = null;
        if (ie.bullet != null)
        {
            bullet = Instantiate(ie.bullet);
        }

        LoadChaDefault(newEnemy, asset.ID, bullet);

        newEnemy.SetAnimation(_trans.GetChild(0));
        newEnemy.PlayAnimation("Idle1");

        newEnemy.SetAnimSpeed("Idle1", 0.2f);
        newEnemy.SetAnimSpeed("Attack", 0.6f);
        newEnemy.SetAnimSpeed("Idle2", 0.2f);
        newEnemy.SetAnimSpeed("Idle2", 0.2f);
        newEnemy.SetAnimSpeed("Hit", 0.3f);
        // Bosses die and move at 0.2 and 0.4 playback speed against 0.5 and 0.8 for other enemies.
        if (newEnemy.IsBoss == false)
        {
            newEnemy.SetAnimSpeed("Die", 0.5f);
            newEnemy.SetAnimSpeed("Move1", 0.8f);
        }
        else
        {
            newEnemy.SetAnimSpeed("Die", 0.2f);
            newEnemy.SetAnimSpeed("Move1", 0.4f);
        }
        if (newEnemy._isSummon == false)
        {
            newEnemy.SetAnimSpeed("Skill", 0.3f);
        }
        if (IsDungeon())
        {
            newEnemy._meshRenderer.material = mat_EnemyDun;
            newEnemy.defaultMat = mat_EnemyDun;
        }
        newEnemy.SetAnimLayer("Die", 2);

        Vector3 pos = GameManager.Instance.GetTileTransPos(summonTile);
        Transform tileTrans = GameManager.Instance.GetTileTransByVector3(pos, script_player.tileLayer);
        // The fallback changes both the stored tile index and the world position, so the two stay
        // consistent.
        if (tileTrans == null)
        {
            Debug.LogError("!!!!!!!! Not found summon tiles !!!!!!!!!!!");
            summonTile = GameManager.Instance.GetRndTileIndex();
            pos = GameManager.Instance.GetTileTransPos(summonTile);
        }
        newEnemy._attack_range = asset._attack_range;

        newEnemy.SetTileIndex(summonTile);
        newEnemy.SetPosition(pos, 0.01f);

        newEnemy._skillTrans = new Transform[4];
        Vector3 lookTarget;
        Vector3 randomDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
        randomDir.y = 0f;
        lookTarget = randomDir;
        if (lookTarget != Vector3.zero)
            newEnemy._trans.GetChild(0).localRotation = Quaternion.LookRotation(lookTarget);

        newEnemy._life = true;
        script_player.SetActiveSkill(newEnemy);
        newEnemy.ResetCharAllSkill();
        return newEnemy;
    }

	/// <summary>
	/// Creates a fresh monster unit for assetID, builds it like an enemy and marks it as summoned.
	/// summonCharacters keeps it so SetBattleMode(false) can remove it after battle.
	/// </summary>
	public Character SummonCharObj(int assetID, Transform trans, IntVector2 summonPos)
    {
        VMonsterUnit pSummonedCharUnit = VMonsterManager.Instance.NewUnit(0, assetID);

        Character summonedChar = NewEnemy(pSummonedCharUnit, trans, summonPos);

        summonedChar._isSummon = true;
        summonCharacters.Add(summonedChar);
        return summonedChar;
    }

    public void RegistSummonObj(Character summon)
    {
        script_player.RegistAlly(summon);
    }
    #endregion

    #region "Manage map object (breakable tomb, rock...)"
    /// <summary>
    /// Places one breakable object per tomb slot. A saved tile (not -1) is reused whether or not
    /// placement succeeds. An empty slot draws random tiles until one accepts an object, then saves
    /// it, and all slots are written back at the end.
    /// </summary>
    void SummonObj()
    {
        totalTombCount = 0;
        targetTombCount = 0;
        VFieldManager.Instance.LoadObjLocalData();

        for (int i = 0; i < VFieldManager.Instance.TombCount; i++)
        {
            IntVector2 summonTile = VFieldManager.Instance.GetLocalTileIndex(i);
            if (summonTile.x != -1 && summonTile.y != -1)
            {
                SummonAroundObj(UnityEngine.Random.Range(0, obj_common.Count), summonTile);
            }
            else
            {
                bool summonSuccess = false;
                while (summonSuccess == false)
                {
                    summonTile = GameManager.Instance.GetRndTileIndex();
                    summonSuccess = SummonAroundObj(UnityEngine.Random.Range(0, obj_common.Count), summonTile);
                }
                VFieldManager.Instance.AddLocalTileIndex(summonTile);
            }
        }
        VFieldManager.Instance.SaveLocalObjTileIndex();
        targetTombCount = 0;
    }

    /// <summary>
    /// Hides and retires every pooled decoration, then places one per current special object on a
    /// random tile. Existing pool entries are moved and revived and missing ones are created with
    /// random yaw and scale 1 to 1.5. IsEncountArea later shows them by distance.
    /// </summary>
    void SummonAnimObj()
    {
        int animObjCount = mapObjs_anim.Count;
        for (int i = 0; i < animObjCount; i++)
        {
            objStat_etc anim = mapObjs_anim[i];
            anim._trans.gameObject.SetActive(false);
            anim._life = false;
        }

        animObjCount = mapObjs_special.Count;
        for (int i = 0; i < animObjCount; i++)
        {
            IntVector2 summonTile = GameManager.Instance.GetRndTileIndex();
            Vector3 pos = GameManager.Instance.GetTileTransPos(summonTile);

            if (mapObjs_anim.Count <= i)
            {
                Transform obj = Instantiate(obj_fun, pos, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
                obj.localScale = Vector3.one * UnityEngine.Random.Range(1f, 1.5f);
                objStat_etc anim = new objStat_etc();

                anim._trans = obj;
                anim._tileIndex = summonTile;
                anim._life = true;

                mapObjs_anim.Add(anim);
            }
            else
            {
                objStat_etc anim = mapObjs_anim[i];
                anim._life = true;
                mapObjs_anim[i]._trans.position = pos;
            }
        }
    }

    /// <summary>
    /// Rolls Range(0, 8) for each tile in the range-4 area and places an object only on 0 or 1, a
    /// 2-in-8 chance per tile.
    /// </summary>
    void SummonAroundObj(IntVector2 _enemyTile)
    {
        List<IntVector2> summonTiles = VSkillManager.Instance.GetAttackArea(4, _enemyTile);
        for (int i = 0; i < summonTiles.Count; i++)
        {
            int rndNum = UnityEngine.Random.Range(0, 8);
            if (rndNum > 1)
            {
                continue;
            }

            IntVector2 _tile = summonTiles[i];

            SummonAroundObj(UnityEngine.Random.Range(0, obj_common.Count), _tile);

        }
    }


    /// <summary>
    /// Places an object only on an existing tile whose name contains "Tiles_1" or "hill", and
    /// returns false otherwise. The object sits on the top face of the tile's BoxCollider and is
    /// parented under the map.
    /// </summary>
    bool SummonAroundObj(int assetID, IntVector2 summonTile)
    {
        Transform summonTrans = GameManager.Instance.GetTileTrans(summonTile);
        if (summonTrans == null)
            return false;

        if (summonTrans.name.Contains("Tiles_1") == false
            && (summonTrans.name.Contains("hill") == false))
            return false;

        Transform obj = Instantiate(obj_common[assetID], map);
        Vector3 position = summonTrans.position;
        position.y = summonTrans.GetComponent<BoxCollider>().bounds.max.y;
        obj.position = position;

        obj.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 4) * 90, 0);
        
        AddObj(obj, summonTile);
        totalTombCount++;

        return true;
    }

    /// <summary>
    /// Records a special object with its asset and unique IDs and no name card yet, and removes its
    /// tile from GameManager.
    /// </summary>
    public void AddSpecialObj(Transform _trans, IntVector2 _tiles, VFieldObject _objData, string _name)
    {
        objStat_special newItem = new objStat_special();

        newItem._trans = _trans;
        newItem._tileIndex = _tiles;
        newItem._id = _objData.m_Data.m_assetID;
        newItem._name = _name;

        newItem._nameCard = null;
        newItem._uniqID = _objData.m_Data.m_uniqID;

        mapObjs_special.Add(newItem);
        GameManager.Instance.RemoveTile(_tiles);
    }

    /// <summary>
    /// Pairs the list entry with the GameManager break-tile mark; CheckBreakObj and RemoveBreakObj
    /// check that mark before scanning this list.
    /// </summary>
    public void AddObj(Transform _trans, IntVector2 _tiles)
    {
        objStat newItem = new objStat();

        newItem._trans = _trans;
        newItem._tileIndex = _tiles;

        mapObjs.Add(newItem);
        GameManager.Instance.AddBreakTile(_tiles);
    }

    /// <summary>
    /// Returns Vector3.zero when no special object stands on the tile.
    /// </summary>
    public Vector3 FindSpecialObjectPos(IntVector2 _tile)
    {
        for (int i = 0; i < mapObjs_special.Count; i++)
        {
            if (mapObjs_special[i]._tileIndex == _tile)
            {
                return mapObjs_special[i]._trans.position;
            }
        }
        return Vector3.zero;
    }

    public List<objStat_special> GetSpecialObj()
    {
        return mapObjs_special;
    }

    public void VisionPathOff()
    {
        if (visionOn == true)
        {
            visionOn = false;
            script_player.HideAreaEf();
            visionArea.Clear();
        }
    }

    /// <summary>
    /// Highlights encounter tiles near _startTile. Only enemies within distance 13 are checked, and
    /// of their encounter tiles only those within 7 of the start, with duplicates dropped.
    /// </summary>
    public void VisionPath(bool _on, IntVector2 _startTile)
    {
        if (_on == true)
        {
            visionOn = true;
            visionArea.Clear();

            CharacterContainer.Instance.LoopEnemy((iter) =>
            {
                if (IntVector2.Distance(iter._tileIndex, _startTile) > 13)
                {
                    return;
                }
                for (int j = iter._encountArea.Count, k = 0; k < j; k++)
                {
                    if (IntVector2.Distance(iter._encountArea[k], _startTile) > 7)
                    {
                        continue;
                    }
                    if (visionArea.Contains(iter._encountArea[k]) == false)
                    {
                        visionArea.Add(iter._encountArea[k]);
                    }
                }
            });
            script_player.ShowAreaEf(visionArea, ActionTile.TileType.Incount_Range);
        }
        else
        {
            VisionPathOff();
        }
    }

    /// <summary>
    /// Clears per-stage object lists and hides their name cards. Decorations are only deactivated,
    /// because mapObjs_anim is a pool reused across stages; break objects were instantiated under
    /// the map, which DestroyMap destroys.
    /// </summary>
    public void DeleteStage()
    {
        txt_nextStage.gameObject.SetActive(false);
        int objCount = 0;
        mapObjs.Clear();
        objCount = mapObjs_special.Count;

        for (int i = 0; i < objCount; i++)
        {
            if (mapObjs_special[i]._nameCard != null)
            {
                script_ui.HideNameCard(mapObjs_special[i]._nameCard);
            }
        }
        mapObjs_special.Clear();

        objCount = usedmapObjs_special.Count;

        for (int i = 0; i < objCount; i++)
        {
            if (usedmapObjs_special[i]._name != null)
            {
                script_ui.HideNameCard(usedmapObjs_special[i]._nameCard);
            }
        }
        usedmapObjs_special.Clear();

        for (int i = 0; i < mapObjs_anim.Count; i++)
        {
            mapObjs_anim[i]._trans.gameObject.SetActive(false);
        }

        npcList.Clear();
        ef_exit.gameObject.SetActive(false);
    }

    public List<objStat_special> GetSpecialObjects()
    {
        return mapObjs_special;
    }

    public List<objStat> GetBreakObjs()
    {
        return mapObjs;
    }

    public List<IntVector2> GetBattleEnemyTile()
    {
        List<IntVector2> tileList = new List<IntVector2>();

        for (int i = 0; i < CharacterContainer.Instance.GetBattleEnemiesCount(); i++)
        {
            tileList.Add(CharacterContainer.Instance.GetBattleEnemy(i)._tileIndex);
        }

        return tileList;
    }

    /// <summary>
    /// Returns the help range of the enemy on the tile, or CIRCLE_0 when none; if several share the
    /// tile, the last one looped wins.
    /// </summary>
    public int GetEnemyHelpIndex(IntVector2 _tile)
    {
        int retVal = (int)RANGE_INDEX.CIRCLE_0;
        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
            if (iter._tileIndex == _tile)
            {
                retVal = iter._help_range;
            }
        });

        return retVal;
    }

    /// <summary>
    /// Starts a fight only with an enemy standing exactly on the tile; battle enemies are cleared
    /// first so the list holds only this encounter.
    /// </summary>
    public bool IsBattleStartDirect(IntVector2 _tileIndex)
    {
        CharacterContainer.Instance.ClearBattleEnemies();

        for (int i = 0; i < CharacterContainer.Instance.GetLeftEnemyCount(); i++)
        {
            Character iter = CharacterContainer.Instance.GetEnemy(i);
            if (iter == null)
            {
                continue;
            }

            if (iter._tileIndex == _tileIndex)
            {
                EncountBattle(iter);
                txt_nextStage.gameObject.SetActive(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A preview that shows follow icons without registering battle enemies. An enemy closer than 5
    /// (cross distance) whose encounter area holds the tile gets an icon. Every other enemy inside
    /// its coverage with a simple path to it gets one too. Shop maps never report an encounter.
    /// </summary>
    public bool IsEncountArea_Simple(IntVector2 _tileIndex)
    {
        if (VFieldManager.Instance.CurrentMartType != 0)
        {
            return false;
        }

        bool encounter = false;
        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
            if (IntVector2.DistanceCross(_tileIndex, iter._tileIndex) < 5
                && iter._encountArea.Contains(_tileIndex))
            {
                // With the player's light on, coverage is the enemy's own help range; in darkness
                // it widens to range index 11.
                int colverageArea = script_player.IsLightOn() ? iter._help_range : 11;
                List<IntVector2> coverageList = VSkillManager.Instance.GetAttackArea(colverageArea, iter._tileIndex);
                script_ui.ShowFollowIcon(iter._trans, 1.5f);
                for (int i = 0; i < CharacterContainer.Instance.GetLeftEnemyCount(); i++)
                {
                    Character targetCha = CharacterContainer.Instance.GetEnemy(i);
                    if (targetCha == null)
                    {
                        continue;
                    }

                    if (coverageList.Contains(targetCha._tileIndex))
                    {
                        bool isFind = GameManager.Instance.PathFinderSimple(targetCha._tileIndex, iter._tileIndex);
                        if (isFind == true)
                        {
                            script_ui.ShowFollowIcon(targetCha._trans, 1.5f);
                        }
                    }
                }
                encounter = true;
            }
        });

        return encounter;
    }

    /// <summary>
    /// The main per-move check, and false until loading is done. Nearby enemies are shown, and any
    /// whose encounter area holds the tile start a battle. The nearest special or break object
    /// within 15 becomes nearObj, and decorations play out or show by distance. Returns whether an
    /// encounter happened.
    /// </summary>
    public bool IsEncountArea(IntVector2 _tileIndex)
    {
        if (loadingDone == false)
        {
            return false;
        }

        CharacterContainer.Instance.ClearBattleEnemies();
        bool lightMode = script_player.IsLightOn();

        // 몬스터의 경우
        bool exist = false;
        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
            int d = IntVector2.Distance(_tileIndex, iter._tileIndex);
            // Within distance 8 an enemy is shown, and gets a name card only while the light is on
            // and it is not the boss. Farther enemies lose their card and, except the boss, are
            // hidden.
            if (d < 8)
            {
                iter.gameObject.SetActive(true);
                if (lightMode == true)
                {
                    if (iter._nameCard == null && iter._trans != bossTrans)
                    {
                        string creatName = iter._name;
                        iter._nameCard = script_ui.ShowNameCard(iter._trans.position, new Color(1f, 0.43f, 0f),
                            creatName, "Lv" + iter._level, Color.gray);
                    }
                }
                else
                {
                    script_ui.HideNameCard(iter._nameCard);
                    iter._nameCard = null;
                }

                // 지나가는 곳이 전투 몬스터들의 교전 타일영역 일 경우 true
                if (iter._encountArea.Contains(_tileIndex) == true)
                {
                    EncountBattle(iter);
                    exist = true;
                    if (iter.IsBoss == true) // boss
                    {
                        script_ui.SetBossHp(iter._level, iter._name, iter.GetHP(), iter._maxHp);
                    }
                }
            }
            else
            {
                if (iter.IsBoss == false)
                {
                    iter.gameObject.SetActive(false);
                }
                script_ui.HideNameCard(iter._nameCard);
                iter._nameCard = null;
            }


        });

        script_ui.HideAllFollowIcon();
        int objCount = mapObjs_special.Count;
        bool pickUpObj = false;

        // The 100 sentinel is above the 15 cutoff, and nearObj is zeroed first, so type 0 means
        // nothing pickable is in range.
        int nearestDist = 100;
        nearObj._id = 0;
        nearObj._type = 0;
        nearObj._uniqID = 0;
        nearObj._trans = null;
        nearObj._tileIndex = new IntVector2(0, 0);

        // Special objects are scanned before break objects and a later one wins only when strictly
        // nearer, so on a tie the special object (type 2) beats the break object (type 1).
        for (int i = 0; i < objCount; i++)
        {
            objStat_special iter = mapObjs_special[i];
            if (iter == null)
            {
                Debug.LogError("Not found special obj " + iter._name);
                continue;
            }
            int d = IntVector2.Distance(_tileIndex, mapObjs_special[i]._tileIndex);
            if (d < 15)
            {
                if (d < nearestDist)
                {
                    nearestDist = d;
                    nearObj._type = 2;
                    nearObj._id = mapObjs_special[i]._id;
                    nearObj._uniqID = mapObjs_special[i]._uniqID;
                    nearObj._trans = mapObjs_special[i]._trans;
                    nearObj._tileIndex = mapObjs_special[i]._tileIndex;
                }

                if (iter._nameCard == null)
                {
                    const float textYOffset = 0.5f;
                    iter._nameCard = script_ui.ShowNameCard(iter._trans.position - Vector3.up * textYOffset, Color.cyan,
                        iter._name, string.Empty, Color.white);
                }
                pickUpObj = true;
                iter._trans.gameObject.SetActive(true);
            }
            else
            {
                script_ui.HideNameCard(iter._nameCard);
                iter._nameCard = null;
                if(iter._trans == null)
                {
                    Debug.LogError("Not fouond special obj " + iter._name);
                }
                else
                {
                    iter._trans.gameObject.SetActive(false);
                }
            }
        }

        objCount = mapObjs.Count;
        for (int i = 0; i < objCount; i++)
        {
            objStat iter = mapObjs[i];
            if (iter == null)
            {
                continue;
            }
            int d = IntVector2.Distance(_tileIndex, mapObjs[i]._tileIndex);
            if (d < 15)
            {
                if (d < nearestDist)
                {
                    nearestDist = d;
                    nearObj._type = 1;
                    nearObj._id = mapObjs[i]._id;
                    nearObj._uniqID = 0;
                    nearObj._trans = mapObjs[i]._trans;
                    nearObj._tileIndex = mapObjs[i]._tileIndex;
                }
                pickUpObj = true;
                iter._trans.gameObject.SetActive(true);
            }
            else
            {
                iter._trans.gameObject.SetActive(false);
            }
        }

        objCount = mapObjs_anim.Count;
        for (int i = 0; i < objCount; i++)
        {
            objStat_etc iter = mapObjs_anim[i];
            if (iter == null)
            {
                continue;
            }

            if (iter._life == false)
            {
                continue;
            }

            int d = IntVector2.Distance(_tileIndex, iter._tileIndex);
            if (d < 8)
            {
                // A decoration within 4 plays its "End" clip and is retired (_life false) so later
                // calls skip it until SummonAnimObj revives it; from 4 to 7 it is only shown.
                if (d < 4)
                {
                    iter._trans.GetChild(0).GetComponent<Animation>().Play("End");
                    iter._life = false;
                    GameManager.Instance.ActiveGameObjectDuration(iter._trans.gameObject, 1f);
                }
                else
                {
                    iter._trans.gameObject.SetActive(true);
                }
            }
            else
            {
                iter._trans.gameObject.SetActive(false);
            }
        }
        return exist;
    }

    public objStat_base GetNearObj()
    {
        return nearObj;
    }

    /// <summary>
    /// Returns emptyObj, not null, when the tile is not marked as breakable or no entry sits on it.
    /// </summary>
    public objStat CheckBreakObj(IntVector2 _tileIndex)
    {
        if (GameManager.Instance.IsBreakTile(_tileIndex) == true)
        {

            for (int i = 0; i < mapObjs.Count; i++)
            {
                if (mapObjs[i]._tileIndex == _tileIndex)
                {
                    return mapObjs[i];
                }
            }
        }

        return emptyObj;
    }

    /// <summary>
    /// Unmarks the tile, removes it from saved tomb positions (saving only if it was there) and
    /// drops the entry. The transform is returned for the caller to deal with, and null when
    /// nothing matched.
    /// </summary>
    public Transform RemoveBreakObj(IntVector2 _tileIndex)
    {
        if (GameManager.Instance.IsBreakTile(_tileIndex) == true)
        {
            for (int i = 0; i < mapObjs.Count; i++)
            {
                if (mapObjs[i]._tileIndex == _tileIndex)
                {
                    GameManager.Instance.RemoveBreakTile(_tileIndex);
                    if (VFieldManager.Instance.RemoveLocalTileIndex(_tileIndex) == true)
                    {
                        VFieldManager.Instance.SaveLocalObjTileIndex();

                    }

                    Transform retObmj = mapObjs[i]._trans;
                    mapObjs.Remove(mapObjs[i]);
                    return retObmj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike CheckBreakObj, this returns null when no special object is on the tile.
    /// </summary>
    public objStat_special CheckSpecialObj(IntVector2 _tileIndex)
    {
        for (int i = 0; i < mapObjs_special.Count; i++)
        {
            if (mapObjs_special[i]._tileIndex == _tileIndex)
            {
                return mapObjs_special[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by unique ID, hides the name card and moves the object to the used list, so
    /// IsEncountArea and target searches stop seeing it.
    /// </summary>
    public void RemoveSpecialObj(objStat_base _target)
    {
        objStat_special target = mapObjs_special.Find(m => m._uniqID == _target._uniqID);
        script_ui.HideNameCard(target._nameCard);
        target._nameCard = null;

        mapObjs_special.Remove(target);
        usedmapObjs_special.Add(target);

    }

    /// <summary>
    /// Registers an enemy for battle once, then pulls in every enemy inside its coverage (help
    /// range when lit, range 11 in darkness). Each of them needs a path of length above zero from
    /// the first enemy, found with a 12-slot buffer, before it joins and enters battle mode.
    /// </summary>
    void EncountBattle(Character _enemy)
    {
        if (CharacterContainer.Instance.HasContainBattleEnemy(_enemy) == true)
        {
            return;
        }

        CharacterContainer.Instance.AddBattleReadyEnemy(_enemy);
        int colverageArea = script_player.IsLightOn() ? _enemy._help_range : 11;
        List<IntVector2> helpArea = VSkillManager.Instance.GetAttackArea(colverageArea, _enemy._tileIndex);

        VMonsterUnit pMonUnit = VMonsterManager.Instance.FindUniqID(_enemy._uniqID);
        script_ui.ShowFollowIcon(_enemy._trans, 1.5f);

        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
            if (helpArea.Contains(iter._tileIndex) == true)
            {
                IntVector2[] path = new IntVector2[enemyPath.Length - 3];
                int pathLength = GameManager.Instance.PathFinder(ref path, _enemy._tileIndex, iter._tileIndex, false, true, null, 10, true);

                if (pathLength > 0)
                {
                    CharacterContainer.Instance.AddBattleReadyEnemy(iter);
                    iter.OnBattleMode(true);
                }
            }
        });

    }

    /// <summary>
    /// Outside PvP, battle enemies are shown and all other monsters hidden; in PvP, battle enemies
    /// switch from move to battle animation. For one second every battle enemy then turns toward
    /// the player at a lerp rate of 10 times the frame time, and the follow icons are hidden.
    /// </summary>
    IEnumerator BattleReady()
    {
        Transform player = script_player.transform;

        float delay = 1.0f;
        if (VUserManager.Instance.GameMode != 3)
        {

            CharacterContainer.Instance.LoopEnemy((iter) =>
            {
                if (CharacterContainer.Instance.HasContainBattleEnemy(iter) == true)
                {
                    iter.gameObject.SetActive(true);
                }
                else
                {

                    if (iter.IsMonster)
                    {
                        iter.gameObject.SetActive(false);
                    }
                }
            });
        }
        else
        {
            CharacterContainer.Instance.LoopBattleEnemies((iter) =>
            {
                iter.SetAnimBool(Hash.animKey_moveMode, false);
                iter.SetAnimBool(Hash.animKey_battleMode, true);
            });
        }



        while (delay > 0)
        {
            delay -= Time.deltaTime;
            CharacterContainer.Instance.LoopBattleEnemies((iter) =>
            {
                Transform enemy = iter._trans;
                Vector3 checkLookAt = player.position - enemy.position;
                checkLookAt.y = 0;

                if (checkLookAt != Vector3.zero)
                {
                    enemy.GetChild(0).localRotation = Quaternion.Lerp(enemy.GetChild(0).localRotation, Quaternion.LookRotation(checkLookAt), Time.deltaTime * 10f);
                }
            });

            yield return null;

        }

        script_ui.HideAllFollowIcon();

    }

    /// <summary>
    /// Sets _LightPower to 8 for 0.14 seconds and then back to 1.
    /// </summary>
    IEnumerator ColorChange(Material _mat)
    {
        _mat.SetFloat("_LightPower", 8f);
        yield return new WaitForSeconds(0.14f);
        _mat.SetFloat("_LightPower", 1f);
    }

    /// <summary>
    /// Finds the cheapest enemy tile: tile distance plus 4 times the rounded height difference.
    /// Distance 5 with a 1.6 height gap scores 5 + 2*4 = 13, and the lowest score wins. With no
    /// enemies it falls back to the exit tile.
    /// </summary>
    public IntVector2 GetNextEnemyTile(Vector3 _pos, IntVector2 _tile)
    {
        int num = 1000;
        int _enemyNum = -1;
        for (int i = CharacterContainer.Instance.GetLeftEnemyCount(), j = 0; j < i; j++)
        {
            Character iter = CharacterContainer.Instance.GetEnemy(j);
            if (iter == null)
            {
                continue;
            }
            int flow = Mathf.RoundToInt(_pos.y - iter._trans.position.y);
            flow = Mathf.Abs(flow) * 4;
            int dist = IntVector2.Distance(_tile, iter._tileIndex) + flow;

            if (dist < num)
            {
                num = dist;
                _enemyNum = j;
            }
        }

        if (_enemyNum >= 0)
        {
            return CharacterContainer.Instance.GetEnemy(_enemyNum)._tileIndex;
        }

        // 출구로 간다.
        return GameManager.Instance.GetExitTileTrans().GetComponent<TileIndex>().GetIndex();
    }

    /// <summary>
    /// Scores special objects the same way as GetNextEnemyTile and compares the best with the plain
    /// distance to the exit, which is 500 when there is no exit. The exit wins only when strictly
    /// nearer; otherwise the chosen object is pushed to the player as its near object.
    /// </summary>
    public Transform GetNextSpecialTile(Vector3 _pos, IntVector2 _tile)
    {
        int num = 1000;
        int index = -1;
        for (int i = mapObjs_special.Count, j = 0; j < i; j++)
        {
            objStat_special iter = mapObjs_special[j];
            if (iter == null || iter._trans == null)
            {
                continue;
            }

            int flow = Mathf.RoundToInt(_pos.y - iter._trans.position.y);
            flow = Mathf.Abs(flow) * 4;
            int dist = IntVector2.Distance(_tile, iter._tileIndex) + flow;

            if (dist < num)
            {
                num = dist;
                index = j;
            }
        }

        Transform exit = GameManager.Instance.GetExitTileTrans();
        int dist2 = 500;
        if (exit != null)
        {
            IntVector2 exitIndex = exit.GetComponent<TileIndex>().GetIndex();
            dist2 = IntVector2.Distance(_tile, exitIndex);
        }
        if (dist2 < num)
        {
            return exit;
        }
        else
        {
            script_player.SetNearObj(
                (int)TargetRangeAbility.EnemyType.SPECIAL_OBJ,
                mapObjs_special[index]._id,
                mapObjs_special[index]._uniqID,
                mapObjs_special[index]._tileIndex,
                mapObjs_special[index]._trans);
            return mapObjs_special[index]._trans;
        }
    }

    /// <summary>
    /// Entering (_on true) turns off the rim light, slices the shop roof away and tells each NPC
    /// with an NpcAction. Maps without the roof path skip only the slice.
    /// </summary>
    public void HideRoof(bool _on)
    {
        rimLight.gameObject.SetActive(!_on);
        Transform roof = map.Find("etc/map_Shop/roof");
        if (roof != null)
        {
            StartCoroutine(HideRoof_Coroutine(roof, _on));
        }

        for (int i = 0; i < npcList.Count; i++)
        {
            if (npcList[i].GetComponent<NpcAction>() != null)
            {
                npcList[i].GetComponent<NpcAction>().EnterInside(_on);
            }
        }
    }

    /// <summary>
    /// Sweeps _SliceVal through 16 units at 30 per second, about 0.53 s: up from -8 to 8 when
    /// leaving and down from 8 to -8 when entering. _Center is set to the roof's negated z.
    /// </summary>
    IEnumerator HideRoof_Coroutine(Transform _roof, bool _on)
    {
        float val = -8f;
        Material mat = _roof.GetComponent<MeshRenderer>().material;
        mat.SetFloat("_Center", -_roof.position.z);
        mat.SetFloat(shader_sliceVal, val);
        if (_on == false)
        {
            val = -8f;
            while (val < 8f)
            {
                val += Time.deltaTime * 30f;
                mat.SetFloat(shader_sliceVal, val);
                yield return null;
            }

        }
        else
        {
            val = 8f;
            while (val > -8f)
            {
                val -= Time.deltaTime * 30f;
                mat.SetFloat(shader_sliceVal, val);
                yield return null;

            }
        }

    }

    /// <summary>
    /// Entering battle runs BattleReady. Leaving it removes every summoned character through the
    /// player, drops each listed dead enemy unit from the monster manager and clears the boss move
    /// history so visited tiles can be used again.
    /// </summary>
    public void SetBattleMode(bool _on, List<long> deadEnemyIDs)
    {
        if (_on)
        {
            StartCoroutine(BattleReady());
        }
        else
        {
            for (int i = 0; i < summonCharacters.Count; i++)
            {
                script_player.SummonObjDead(summonCharacters[i]);
            }

            summonCharacters.Clear();

            for (int i = 0; i < deadEnemyIDs.Count; i++)
            {
                VMonsterManager.Instance.RemoveUnit(deadEnemyIDs[i], true);
            }
            if (bossMoveHistory != null)
            {
                bossMoveHistory.Clear();
            }

        }
    }

    /// <summary>
    /// Clears enemy triggers before emptying the container, since LoopEnemy would find nothing
    /// afterwards.
    /// </summary>
    void OnDestroy()
    {
        CharacterContainer.Instance.LoopEnemy((iter) =>
        {
            iter.ClearTrigger();
        });

        CharacterContainer.Instance.ClearEnemies();
        CharacterContainer.Instance.ClearBattleEnemies();

        script_player = null;

        moveManager = null;
    }
    #endregion
    #endregion
    #region Etc

    public void SetAreaMark(Transform _trans)
    {
        set_areaMark = _trans;
    }

    /// <summary>
    /// Prefixes the map's dummy folder: "d_spot1" becomes "d/d_spot1".
    /// </summary>
    public Transform GetDummyTransform(string _dummyName)
    {
        _dummyName = "d/" + _dummyName;
        return map.Find(_dummyName);
    }

    public Transform GetStartDummyTransfom()
    {
        return startPos;
    }

    public void OnNextStageText(bool isOn)
    {
        txt_nextStage.gameObject.SetActive(isOn);
    }


    /// <summary>
    /// Only a boss whose asset movement index equals MONSTER_BOSS.MOVE roams.
    /// </summary>
    public bool IsGoMoveBoss()
    {
        if (boss == null)
            return false;

        if (boss.GetMonsterUnit().m_AssetInfo._movement_index == (int)MONSTER_BOSS.MOVE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a roaming sequence. A boss with no transform or no life is cleared through the
    /// property, which also resets history. The move count is drawn from the two config values
    /// (upper bound exclusive) before the first tile is chosen.
    /// </summary>
    public void MoveBossTransform()
    {
        if (IsGoMoveBoss() == false)
            return;
        if (boss == null)
        {
            return;
        }
        if (boss._trans == null)
        {
            boss = null;
            return;
        }
        if (boss._life == false)
        {
            boss = null;
            return;
        }
        if (bossMoveHistory == null)
        {
            // The capacity of 7 is only an initial size; entries are never dequeued, so visited
            // tiles stay excluded until the history is cleared or the boss is reassigned.
            bossMoveHistory = new Queue<IntVector2>(7);
        }

        int randMin = VGameData.VGConfig.Instance.Get("MOVEMENT_TYPE2_MIN ").ToInt();
        int randMax = VGameData.VGConfig.Instance.Get("MOVEMENT_TYPE2_MAX").ToInt();
        boss.FieldMoveCount = UnityEngine.Random.Range(randMin, randMax);
        FindBossMonMoveTile();
       
    }

    /// <summary>
    /// Tries random tiles in the range-3 area around the boss, dropping invalid ones, visited ones
    /// and those with no tile object. The first accepted tile becomes the walk target on its
    /// collider's top face. The boss's tile index changes at once, before it arrives. If none
    /// qualifies, nothing changes.
    /// </summary>
    void FindBossMonMoveTile()
    {
        List<IntVector2> tilesBossStand = VSkillManager.Instance.GetAttackArea(3, boss._tileIndex, false);

        while (tilesBossStand.Count > 0)
        {
            int rndNum = UnityEngine.Random.Range(0, tilesBossStand.Count - 1);
            if (GameManager.Instance.IsValidTile(tilesBossStand[rndNum]) == false
                || bossMoveHistory.Contains(tilesBossStand[rndNum]) == true)
            {
                tilesBossStand.RemoveAt(rndNum);
                continue;
            }
            Transform targetTile = GameManager.Instance.GetTileTrans(tilesBossStand[rndNum]);
            if (targetTile == null)
            {
                tilesBossStand.RemoveAt(rndNum);
                continue;
            }

            Vector3 bossTilePos = targetTile.position;
            bossTilePos.y = targetTile.GetComponent<BoxCollider>().bounds.max.y;
            isBossMove = true;
            boss._moveOn = true;
            boss._movespeed = 3f;
            moveTile = tilesBossStand[rndNum];
            bossMoveHistory.Enqueue(tilesBossStand[rndNum]);
            boss.SetTileIndex(moveTile, true);
            boss._targetPos = bossTilePos;
            boss.SetShadowPosition(bossTilePos, 0.01f);
            boss.PlayingMoveAnim(true);

            return;
        }
    }

    /// <summary>
    /// Moves the roaming boss at 1.5 times its speed, 4.5 units per second at the 3 set by
    /// FindBossMonMoveTile. MoveTowards lands exactly on the target, so the equality check detects
    /// arrival. On arrival the boss stops if IsMoveAble(false) is false; otherwise it uses up a
    /// move and picks the next tile.
    /// </summary>
    void Update()
    {
        if (bossMoveHistory == null)
            return;

        if (isBossMove == true)
        {
            if (boss == null)
                return;

            if (boss._life != true)
                return;
            if (boss._moveOn != true)
                return;
            if (boss._trans == null)
            {
                return;
            }
            Vector3 pos = boss._trans.position;
            Vector3 target_pos = boss._targetPos;
            pos = Vector3.MoveTowards(pos, target_pos, Time.deltaTime * boss._movespeed * 1.5f);
            boss.position = pos;

            RotationTarget(boss._trans, boss._targetPos);
            if (pos == target_pos)
            {
                if (boss.IsMoveAble(false) == false)
                {
                    isBossMove = false;
                    boss._moveOn = false;
                    boss.PlayingMoveAnim(false);
                }
                else
                {
                    boss.FieldMoveCount--;
                    FindBossMonMoveTile();
                }
            }
        }
    }

    /// <summary>
    /// Turns child 0 toward the target on the ground plane only, lerping at 10 times the frame
    /// time; a zero offset is skipped because LookRotation cannot use it.
    /// </summary>
    private void RotationTarget(Transform _trans, Vector3 _targetPos)
    {
        Vector3 target_Rot = _targetPos - _trans.position;
        target_Rot.y = 0;
        if (target_Rot != Vector3.zero)
        {
            _trans.GetChild(0).localRotation = Quaternion.Lerp(_trans.GetChild(0).localRotation,
            Quaternion.LookRotation(target_Rot), Time.deltaTime * 10f);
        }
    }
    #endregion
}
