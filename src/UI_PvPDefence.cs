/*
 * Lets the player pick one of five arena maps and drag up to four party portraits onto a grid of
 * standable cells to set the arena defence formation. OnStartUI copies the party list and the
 * manager's defence info. LoadMap then fills the map header and starts a coroutine that reads the
 * map JSON, builds tileArr and runs ShowTiles to lay out the grid cells and portrait cards. Each
 * grid cell carries two indices: its ButtonHelper encodes its tileArr cell, and its
 * ButtonHelper_Long holds the id of the unit placed there, or 0. Dragging a portrait runs
 * ChangePosition_Coroutine, which writes the new cell into defInfo.pos and redraws the grid, and
 * OnCloseUI sends the formation to the manager only when something changed.
 */
using GameAsset;
using HFramework;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using VGameData;

/// <summary>
/// 아레나 모드 방어설정 UI
/// </summary>
public class UI_PvPDefence : MonoBehaviour {
    /// <summary>
    /// Prefab instantiated for each grid cell under set_position.
    /// </summary>
    public GameObject mapGrid;

    private Transform myTrans;

    private Transform set_position;

    private Transform set_cha;

    private Transform dummy;

    private UILabel mapName;

    private UILabel mapDesc;

    private UISprite mapImg;

    private int mapIdx = 1;

    private int beforeMapIdx;

    private int beforeSkillIdx;

    private bool isDirty;

    /// <summary>
    /// Entry i of pos is the map coordinate of party unit i, and also of portrait card i.
    /// </summary>
    private VPvPManager.DefenceInfo defInfo;

    private List<VPlayerUnit> partyUnitList = new List<VPlayerUnit>();

    /// <summary>
    /// Caches loaded tile prefabs by name, so each prefab is loaded only once per LoadMap.
    /// </summary>
    private Dictionary<string, GameObject> dicResources = new Dictionary<string, GameObject>();

    private List<TileInfo> tileList = new List<TileInfo>();

    /// <summary>
    /// Offset from map coordinates to tileArr indices: map x=-8 becomes index 22, and x=0 becomes
    /// 30.
    /// </summary>
    private int halfXY = 30;

    /// <summary>
    /// These size the shown grid: ShowTiles walks yPad rows, six in all, in each column from index
    /// 33 down to 23.
    /// </summary>
    private int xPad = 12;
    private int yPad = 6;

    /// <summary>
    /// One baked map object on the grid; isTile marks a cell where a unit can stand.
    /// </summary>
    public class TileInfo {
        public IntVector2 p;
        public int layer;
        public bool isTile;
        public string res;

        public TileInfo(IntVector2 _p, int _layer, bool _isTile) {
            this.p = _p;
            this.isTile = _isTile;
        }
    }

    /// <summary>
    /// 60 by 60 lookup indexed by map coordinate plus halfXY; an entry stays null where no object
    /// lies.
    /// </summary>
    private TileInfo[,] tileArr;

    const int map_xy = 60; // 60 * 60

    /// <summary>
    /// Map area whose objects are read from the JSON; objects outside it are skipped.
    /// </summary>
    const int pvp_area_x_min = -8;
    const int pvp_area_x_max = 4;
    const int pvp_area_y_min = -2;
    const int pvp_area_y_max = 4;

    /// <summary>
    /// True when a position edit set isDirty, or when the manager's map or skill differs from the
    /// values captured in OnStartUI.
    /// </summary>
    private bool IsDirty {
        get {
            bool isDirty = this.isDirty;
            if (Singleton<VPvPManager>.Instance.GetDefenceInfo().mapRes != beforeMapIdx) {
                isDirty = true;
            }

            if (Singleton<VPvPManager>.Instance.GetDefenceInfo().skillId != beforeSkillIdx) {
                isDirty = true;
            }

            return isDirty;

        }
    }

    /// <summary>
    /// Relies on a fixed child order: the first child holds the map info, and the second holds the
    /// grid (set_position), the drag marker (dummy) and the card parent (set_cha).
    /// </summary>
    private void Awake() {
        myTrans = this.transform;
        set_position = myTrans.GetChild(1).GetChild(0).GetChild(0);
        dummy = myTrans.GetChild(1).GetChild(0).GetChild(1);
        set_cha = myTrans.GetChild(1).GetChild(1);

        Transform set_info = myTrans.GetChild(0).GetChild(0);
        mapImg = set_info.GetChild(0).GetComponent<UISprite>();
        mapName = set_info.GetChild(1).GetComponent<UILabel>();
        mapDesc = set_info.GetChild(2).GetComponent<UILabel>();

        // Makes the four portrait cards up front; pressing any of them starts a drag through
        // PressPortrait.
        for (int i = 0; i < 4; i++) {
            chaCard.Add(NGUITools.AddChild(set_cha.gameObject, bt_defenseCha).transform);
            EventDelegate.Add(chaCard[i].GetComponent<UIDragSimple>().onPress, new EventDelegate.Callback(this.PressPortrait));
        }
    }

    /// <summary>
    /// Must run before the map buttons or drags are used, since it fills partyUnitList and defInfo,
    /// which the other methods read.
    /// </summary>
    public void OnStartUI() {
        partyUnitList.Clear();

        defInfo = Singleton<VPvPManager>.Instance.GetDefenceInfo();

        List<VPlayerUnit> list = Singleton<VPlayerManager>.Instance.GetPartyList();
        for (int i = 0; i < list.Count; i++) {
            partyUnitList.Add(list[i]);
        }

        // Baselines that IsDirty compares against.
        beforeMapIdx = defInfo.mapRes;
        beforeSkillIdx = defInfo.skillId;

        string strMapName = "pvp" + defInfo.mapRes;
        mapIdx = defInfo.mapRes;
        LoadMap(strMapName);
    }

    public void OnCloseUI() {
        if (this.IsDirty) {
            Singleton<VPvPManager>.Instance.SetBattlePosition();
        }

        // Clears the baselines so the next OnStartUI captures fresh ones.
        beforeMapIdx = 0;
        beforeSkillIdx = 0;
        isDirty = false;
    }

    /// <summary>
    /// Resets the caches and tileArr, then shows the arena entry for level 1 whose resource name
    /// matches, e.g. "pvp3".
    /// </summary>
    public void LoadMap(string _mapName) {
        dicResources.Clear();
        tileList.Clear();

        tileArr = new TileInfo[map_xy, map_xy];

        int level = 1;
        T_PVP_Arena arenaInfo = Singleton<AssetManager>.Instance.pvp_arena.Find((T_PVP_Arena m) => m._res_name == _mapName && m._arena_level == level);

        mapName.text = Localization.Get(arenaInfo.ID + "_name");
        string desc = string.Format(Localization.Get(arenaInfo.ID + "_arena_desc"), arenaInfo._value);
        mapDesc.text = desc;
        mapImg.spriteName = _mapName;

        // Cards stay hidden until ShowTiles places them again.
        for (int i = 0; i < chaCard.Count; i++) {
            if (chaCard[i] != null)
                chaCard[i].gameObject.SetActive(false);
        }

        StartCoroutine(LoadMap_Coroutine(_mapName));
    }
    /// <summary>
    /// Reads the map JSON from Resources at "Map/&lt;name&gt;"; each entry's m array holds the
    /// prefab name, x, y and z, and slot 5 must be non-empty for the object to count. A missing
    /// asset ends the coroutine with no grid drawn.
    /// </summary>
    private IEnumerator LoadMap_Coroutine(string _mapName) {
        string folderName = "pvp";
        GameObject gpTile = new GameObject();
        TextAsset textAsset = Resources.Load("Map/" + _mapName) as TextAsset;
        if (textAsset == null) {

            yield break;
        }

        List<MapTileInfo> mapTileInfo = JsonConvert.DeserializeObject<List<MapTileInfo>>(textAsset.text);

        yield return null;

        int maxCount = mapTileInfo.Count;
        int count = 0;

        if (string.IsNullOrEmpty(folderName)) {
            Debug.LogError("Tile Folder Name is Null");
            yield break;
        }

        string finalFolderName = "Tile/" + folderName + "/";
        for (int i = 0; i < maxCount; ++i) {
            bool isTile = false;
            string tileName = mapTileInfo[i].m[0];
            bool isBake = !string.IsNullOrEmpty(mapTileInfo[i].m[5]);
            Vector3 position = new Vector3(HFramework.ObjectExtend.ToFloat(mapTileInfo[i].m[1]), HFramework.ObjectExtend.ToFloat(mapTileInfo[i].m[2]), HFramework.ObjectExtend.ToFloat(mapTileInfo[i].m[3]));

            // Only prefabs whose name contains "1map_Tiles" count as standable ground.
            if (tileName.Contains("1map_Tiles")) {
                isTile = true;
            }

            if (!isBake) {
                continue;
            }

            if (position.x < pvp_area_x_min || position.x > pvp_area_x_max)
                continue;

            if (position.z < pvp_area_y_min || position.z > pvp_area_y_max)
                continue;

            // Prefabs are instantiated only to read their layer; the instances are parented to
            // gpTile and destroyed along with it below.
            Transform trnTile = null;

            if (dicResources.ContainsKey(tileName)) {
                trnTile = Instantiate(dicResources[tileName].transform);
            } else {
                GameObject resTile = Resources.Load(finalFolderName + tileName) as GameObject;
                if (resTile != null) {
                    dicResources.Add(tileName, resTile);
                    trnTile = Instantiate(resTile.transform);
                }
            }

            if (trnTile != null) {
                trnTile.parent = gpTile.transform;
                IntVector2 pos;
                pos = new IntVector2();

                // Layer 13 objects keep their isTile flag, layer 14 objects are recorded as not
                // standable, and other layers are ignored. Positions are truncated, so x=-1.6
                // gives -1.
                if (trnTile.gameObject.layer == 13) {
                    pos.x = (int)position.x;
                    pos.y = (int)position.z;

                    tileList.Add(new TileInfo(pos, trnTile.gameObject.layer, isTile));
                }
                else if (trnTile.gameObject.layer == 14) {
                    pos.x = (int)position.x;
                    pos.y = (int)position.z;

                    tileList.Add(new TileInfo(pos, trnTile.gameObject.layer, false));

                }
            }
        }
        yield return null;
        DestroyObject(gpTile);

        // Folds tileList into tileArr, e.g. map (0,1) goes to tileArr[30,31]. A second object on
        // the same cell clears isTile, so a tile with something stacked on it cannot hold a unit.
        for (int i = 0; i < tileList.Count; i++) {
            int x = tileList[i].p.x + halfXY;
            int y = tileList[i].p.y + halfXY;
            if (tileArr[x, y] != null) {
                tileArr[x, y].isTile = false;
            }
            else {

                tileArr[x, y] = tileList[i];
            }

        }

        // Stops any ShowTiles run still in progress before starting a fresh one.
        if (coShowTile != null)
            StopCoroutine(coShowTile);
        coShowTile = StartCoroutine(ShowTiles(true));
    }

    Coroutine coShowTile;

    private List<Transform> chaCard = new List<Transform>();

    public GameObject bt_defenseCha;

    /// <summary>
    /// Moves card _index under grid cell _slot, centres it, sets its sprite, and stores the unit id
    /// on the card so PressPortrait can find its cell.
    /// </summary>
    private void LoadCha(int _index, string _resName, Transform _slot, long _uID) {
        chaCard[_index].gameObject.SetActive(true);

        chaCard[_index].parent = _slot;
        chaCard[_index].localPosition = Vector3.zero;

        chaCard[_index].GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = _resName;
        chaCard[_index].GetComponent<ButtonHelper_Long>().index = _uID;
    }

    List<IntVector2> chaPos = new List<IntVector2>();

    /// <summary>
    /// Sorts the cards by world y, descending, so the top card gets depth 5, the next gets 6, and
    /// so on; cards lower on screen draw over the ones above.
    /// </summary>
    private void ArangePortrait() {
        List<Transform> tempList = new List<Transform>();
        for (int i = 0; i < chaCard.Count; i++) {
            if (chaCard[i] == null) continue;
            if (!chaCard[i].gameObject.activeInHierarchy) continue;

            tempList.Add(chaCard[i].GetChild(0));
        }

        tempList.Sort((Transform a, Transform b) => {
            if (a.position.y > b.position.y)
                return -1;

            return 1;
        });

        for (int i = 0; i < tempList.Count; i++) {
            tempList[i].GetComponent<UIPanel>().depth = 5 + i;
        }
    }

    /// <summary>
    /// Lays out the grid, then places the cards. With _regen true, all cells are hidden first and
    /// each column appears after 0.05 s; with false, the whole redraw happens in one pass.
    /// </summary>
    private IEnumerator ShowTiles(bool _regen) {
        if (_regen) //지형 새로 그릴 때만 초기화
        {
            for (int i = 0; i < set_position.childCount; i++) {
                set_position.GetChild(i).gameObject.SetActive(false);
            }
        }

        int count = 0;
        float alpha = 2f;

        var lineCount = 0;
        var wait = new WaitForSeconds(0.05f);
        var chaCount = 0;

        // Walks columns from tileArr x=33 down to 23 (11 columns), each with rows 28 to 33. Cells
        // are matched by count, so the nth cell always stands for the same coordinate and is
        // created only on first use; its name is the map coordinate, e.g. "3_-2".
        for (int i = pvp_area_x_min + halfXY + xPad - 1; i > pvp_area_x_min + halfXY; i--) {
            if (_regen) yield return wait; //캐릭터 배치후에는 정렬시 소환하지 않는다.

            for (int j = pvp_area_y_min + halfXY; j < pvp_area_y_min + halfXY + yPad; j++) {
                Transform trn = null;
                if (set_position.childCount <= count) {
                    trn = NGUITools.AddChild(set_position.gameObject, mapGrid).transform;
                    trn.localPosition = GameManager.Instance.SetIconArrayPosXY(yPad * xPad, 6, count, -80, 80);
                    trn.name = (i - halfXY) + "_" + (j - halfXY);
                }
                else {
                    trn = set_position.GetChild(count);
                }
                trn.gameObject.gameObject.SetActive(true);
                UISprite spr = trn.GetChild(0).GetComponent<UISprite>();
                ButtonHelper_Long bh_l = trn.GetComponent<ButtonHelper_Long>();
                ButtonHelper bh = trn.GetComponent<ButtonHelper>();

                // Clears every occupant; the loop below re-seats units from defInfo.pos.
                bh_l.index = 0;

                if (tileArr[i, j] != null && tileArr[i, j].isTile) {
                    // Encodes the tileArr cell as x*1000 + y*10, so [30,29] becomes 30290; 0 marks
                    // a cell with no standable tile.
                    bh.index = i * 1000 + j * 10;

                    spr.color = Color.white;
                    spr.spriteName = "btn_base4";

                    // The first six columns (tileArr x 33 to 28) are tinted white and the rest
                    // red; ChangePosition_Coroutine refuses columns below 28.
                    if (lineCount < 6) {
                        spr.color = Color.white;
                    }
                    else {
                        spr.color = Color.red;
                    }
                }
                else {
                    bh.index = 0;
                    spr.spriteName = "btn_base3_1";
                    spr.color = Color.gray;
                }
                // Alpha starts at 2 and drops by 0.2 per column, so the first six columns show at
                // 1.0 and later ones fade to 0.8, 0.6, 0.4 and 0.2, with the last clamped at 0.2.
                spr.alpha = Mathf.Clamp(alpha, 0.2f, 1.0f);
                count++;
            }

            lineCount++;
            alpha -= 0.2f;
        }

        // Seats unit i at its saved position when that cell is standable and empty. Otherwise the
        // unit goes to the first free standable cell in child order, pos i is rewritten and the
        // formation is marked dirty. Saved positions beyond the party size are ignored.
        for (int i = 0; i < defInfo.pos.Count; i++) {
            IntVector2 pos = defInfo.pos[i];

            if (partyUnitList.Count <= i)
                break;

            Transform trn = set_position.Find(pos.x + "_" + pos.y);
            var playerUniqID = partyUnitList[i].GetUniqID();

            var bh = trn.GetComponent<ButtonHelper>();
            var bh_l = trn.GetComponent<ButtonHelper_Long>();

            bool isBatchable = bh.index != 0 && bh_l.index == 0;
            if (isBatchable) {
                trn.GetComponent<ButtonHelper_Long>().index = playerUniqID;
                LoadCha(i, partyUnitList[i].GetResName(), trn, playerUniqID);
            }
            else {
                for (int child = 0; child < set_position.childCount; child++) {
                    Transform target_posTrans = set_position.GetChild(child);
                    var tbh = target_posTrans.GetComponent<ButtonHelper>();
                    var tbh_l = target_posTrans.GetComponent<ButtonHelper_Long>();

                    if (tbh.index != 0 && tbh_l.index == 0) {
                        tbh_l.index = playerUniqID;

                        // Decodes, e.g., 30290: 30290/1000 = 30, remainder 290, 290/10 = 29, which
                        // gives map (0,-1).
                        int loc = tbh.index;
                        int dev1000 = loc / 1000;
                        loc -= dev1000 * 1000;
                        int dev10 = loc / 10;
                        defInfo.pos[i] = new IntVector2(dev1000 - halfXY, dev10 - halfXY);
                        LoadCha(i, partyUnitList[i].GetResName(), target_posTrans, playerUniqID);
                        isDirty = true;
                        break;
                    }
                }
            }
        }

        ArangePortrait();
    }


    #region SwitchBtn
    public void OnClick_NextDefenceSkill() {
    }

    public void OnClick_PrevDefenceSkill() {
    }
    #endregion

    #region Position Change
    /// <summary>
    /// Called when a card is pressed; finds the grid cell whose occupant id matches the card's id
    /// and starts the drag from that cell.
    /// </summary>
    public void PressPortrait() {
        var dragTrn = UIDragSimple.current.transform;
        var pID = dragTrn.GetComponent<ButtonHelper_Long>().index;

        Transform targetTrn = null;
        for (int i = 0; i < set_position.childCount; i++) {
            var trn = set_position.GetChild(i);
            if (trn.GetComponent<ButtonHelper_Long>().index == pID) {
                targetTrn = trn;
                break;
            }
        }

        StartCoroutine(ChangePosition_Coroutine(targetTrn, dragTrn));
    }

    #endregion

    /// <summary>
    /// Maps run from pvp1 to pvp5; the new index goes into defInfo.mapRes, which IsDirty compares
    /// with the baseline.
    /// </summary>
    public void OnClick_NextMap() {
        if (mapIdx >= 5)
            return;
        mapIdx++;

        string strMapName = "pvp" + mapIdx;
        LoadMap(strMapName);
        defInfo.mapRes = mapIdx;
    }

    public void OnClick_PrevMap() {
        if (mapIdx <= 1)
            return;

        mapIdx--;

        string strMapName = "pvp" + mapIdx;
        LoadMap(strMapName);
        defInfo.mapRes = mapIdx;
    }

    /// <summary>
    /// Restores four default positions in map column 2, rows 1 to -2, then redraws.
    /// </summary>
    public void OnClicK_Reset() {
        defInfo.pos.Clear();
        defInfo.pos.Add(new IntVector2(2, 1));
        defInfo.pos.Add(new IntVector2(2, 0));
        defInfo.pos.Add(new IntVector2(2, -1));
        defInfo.pos.Add(new IntVector2(2, -2));

        isDirty = true;
        StartCoroutine(ShowTiles(true));
    }

    /// <summary>
    /// Drag loop that runs while any key or button stays down. The card follows the pointer,
    /// keeping the offset taken on the first frame, and dummy marks the nearest candidate cell; on
    /// release the card moves to that cell.
    /// </summary>
    private IEnumerator ChangePosition_Coroutine(Transform _trans, Transform _chaCard) {
        if (_chaCard == null || _trans == null)
            yield break;

        bool creatGap = false;
        Vector3 gap = Vector3.zero;

        dummy.gameObject.SetActive(true);
        long uID = _chaCard.GetComponent<ButtonHelper_Long>().index;

        Transform target = null;

        while (Input.anyKey) {

            Vector3 pos = Input.mousePosition;
            Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(pos);
            worldPos.z = 0;

            if (!creatGap) {
                gap = _chaCard.position - worldPos;
                creatGap = true;
            }

            _chaCard.position = worldPos + gap;

            // A candidate must be standable, in column 28 or higher, and empty or held by this
            // unit; the nearest by x plus y distance under 200 world units wins. target keeps its
            // last value across frames.
            float minD = 200f;

            for (int child = 0; child < set_position.childCount; child++) {
                Transform posTrans = set_position.GetChild(child);
                var pbh_l = posTrans.GetComponent<ButtonHelper_Long>();
                var pbh = posTrans.GetComponent<ButtonHelper>();

                long posUniqID = pbh_l.index;
                if (posUniqID != uID && posUniqID > 0) {
                    continue;
                }

                int loc = pbh.index;

                if (loc == 0)
                    continue;

                int dev1000 = loc / 1000;
                if (dev1000 < 28)
                    continue;


                float dis = Mathf.Abs(posTrans.position.x - _chaCard.position.x) + Mathf.Abs(posTrans.position.y - _chaCard.position.y);
                if (minD > dis) {
                    minD = dis;
                    target = posTrans;
                }
            }

            if (target != null) {
                dummy.localPosition = target.localPosition;
            }

            yield return null;
        }

        dummy.gameObject.SetActive(false);
        // Frees the original cell before the target cell is checked.
        if (target != null) {
            _chaCard.parent = target;
            _chaCard.localPosition = Vector3.zero;
            dummy.localPosition = _trans.localPosition;

            _trans.GetComponent<ButtonHelper_Long>().index = 0;

            var bh_l_target = target.GetComponent<ButtonHelper_Long>();
            var bh_target = target.GetComponent<ButtonHelper>();

            // Stops here when the target cell still records a unit.
            if (bh_l_target.index > 0) {
                yield break;
            }

            var playerUniqID = _chaCard.GetComponent<ButtonHelper_Long>().index;
            //target 적에게로 나의 index 를넣어준다.
            bh_l_target.index = playerUniqID;

            //이제 target 에게서 나의 순번을 빼온다~
            int loc = bh_target.index;
            // Decodes the target's tileArr indices, which are checked below before the map
            // coordinate is read.
            int dev1000 = loc / 1000;
            loc = loc - dev1000 * 1000;
            int dev10 = loc / 10;

            if (tileArr[dev1000, dev10] == null) {
                CommonPopupManager.Instance.SimpleError("error_batchObj");
                yield break;
            }

            if (dev1000 < 28) {
                CommonPopupManager.Instance.SimpleError("error_batchRestrict");
                yield break;
            }

            // The unit's slot in partyUnitList is also its slot in defInfo.pos, which receives the
            // cell's map coordinate.
            var index = partyUnitList.FindIndex((VPlayerUnit m) => (m.GetUniqID() == playerUniqID));
            defInfo.pos[index] = tileArr[dev1000, dev10].p;

            if (coShowTile != null)
                StopCoroutine(coShowTile);
            // Redraws without the fade, so occupancy and card positions are rebuilt from pos.
            coShowTile = StartCoroutine(ShowTiles(false));

            isDirty = true;
        }
    }
}
