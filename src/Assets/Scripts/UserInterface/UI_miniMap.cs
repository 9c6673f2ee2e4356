/*
 * Draws a mini map of the current run's fields as a chain of point buttons under the first child
 * transform, and marks progress along it. Awake builds the layout once: LoadData turns each field
 * into a type code in mapPoint, and SetCurve makes sure there are enough point children. SetCurve
 * then takes positions saved in encrypted prefs, or generates a random non-overlapping path and
 * saves it. SetDetail sizes and tags each point by its code. RefreshUI, run from OnStartUI, sets
 * the title, moves the current-field marker and colours the cleared points.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;
using GameAsset;
using VGameData;

public class UI_miniMap : MonoBehaviour
{
    #region 변수

    Transform curveLine;
    Transform ef_current;
    UILabel txt_title;
    public Transform bt_point;

    /// <summary>
    /// One code per field, in field order: 1 to 4 for stage size, negative when the stage has a
    /// boss, 100 plus the mart type for marts. SetDetail reads it by the same index as curveLine's
    /// children.
    /// </summary>
    List<int> mapPoint = new List<int>();
    int max;
    #endregion
    #region 유니티 스크립트

    void Awake()
    {
        Transform t = transform;
        txt_title = t.Find("txt_title").GetComponent<UILabel>();
        ef_current = t.Find("ef_current");
        curveLine = t.GetChild(0);

        SetCurve();
    }

    void Start()
    {
    }
    #endregion
    #region UI 반응 부분

    void OnStartUI()
    {
        RefreshUI();
    }
    #endregion
    #region 대분류 함수

    void LoadData()
    {
        int stageCount = VFieldManager.Instance.MaxStageCount;
        // Declared outside the loop, so a stage whose resource name matches no suffix, or whose ID
        // is not positive, keeps the value left by the previous field.
        int type = 1;

        for (int index = 0; index < stageCount; index++)
        {
            int fieldAID = VFieldManager.Instance.GetFieldAID(index);
            switch (defFieldIDType.GetType(fieldAID))
            {
                case 1:     //stage
                    int stageAID = VFieldManager.Instance.GetStageAssetID(index);
                    T_Field_Stage_Info stage = AssetManager.Instance.stage_Info.FindID(stageAID);

                    if (stage == null)
                    {
                        continue;
                    }
                    if (stage.ID > 0)
                    {
                        // "_BL" is tested before "_L", since a name containing "_BL" also contains
                        // "_L".
                        if (stage._res_name.Contains("_BL"))
                        {
                            type = 4;
                        }
                        else if (stage._res_name.Contains("_L"))
                        {
                            type = 3;
                        }
                        else if (stage._res_name.Contains("_M"))
                        {
                            type = 2;
                        }
                        else if (stage._res_name.Contains("_S"))
                        {
                            type = 1;
                        }
                    }

                    T_Field_Monster boss = VFieldManager.Instance.GetBoss(index);
                    if (boss != null)
                    {
                        type *= -1;
                    }
                    break;
                case 2:     //mart
                    // Mart codes start at 100, which SetDetail detects with Mathf.Abs(...) >= 100.
                    type = (100 + VFieldManager.Instance.GetFieldMartType());
                    break;
                case 3:     //random
                    type = (1);
                    break;
                default:
                    break;
            }

            mapPoint.Add(type);
        }

        max = mapPoint.Count;
    }

    void SetCurve()
    {
        LoadData();

        // Hides every existing point first; only points that get a position in LoadCurve or
        // CreatCurve are shown again.
        for (int index = 0; index < curveLine.childCount; index++)
        {
            curveLine.GetChild(index).gameObject.SetActive(false);
        }

        for (int index = 0; index < max; index++)
        {
            // Each Instantiate adds a child, so after this loop there are at least max children.
            if (curveLine.childCount <= index)
            {
                Instantiate(bt_point, curveLine);
            }
        }

        // A saved layout is reused only while its point count equals max; otherwise a new path is
        // generated and it overwrites the save.
        if (!LoadCurve())
        {
            CreatCurve();
        }

        SetDetail();
    }

    void SetDetail()
    {
        for (int index = 0; index < max; index++)
        {
            Transform tar = curveLine.GetChild(index);
            Transform child = tar.GetChild(2);

            int scale = 40;
            // The mart test comes first, so marts get the fixed 40 size and the green icon. Other
            // codes size the point to 30 + 15 × |code|: a normal code 3 gives 75, and a boss code
            // -2 gives 60 with the red icon.
            if (Mathf.Abs(mapPoint[index]) >= 100)
            {
                child.gameObject.SetActive(true);
                UISprite sprite = child.GetComponent<UISprite>();
                sprite.color = Color.green;
                sprite.spriteName = "icons_main16";
                scale = 40;
            }
            else if (mapPoint[index] < 0)
            {
                child.gameObject.SetActive(true);
                UISprite sprite = child.GetComponent<UISprite>();
                sprite.color = Color.red;
                sprite.spriteName = "icons_main6";
                scale = 30 - mapPoint[index] * 15;
            }
            else
            {
                child.gameObject.SetActive(false);
                scale = 30 + mapPoint[index] * 15;
            }

            tar.GetChild(1).GetComponent<UISprite>().SetDimensions(scale, scale);
        }
    }

    bool LoadCurve()
    {
        string mapdata = Crypto.GetPrefsString("miniMapPoint", string.Empty);

        if (string.IsNullOrEmpty(mapdata))
        {
            return false;
        }

        // The saved string is a JSON list of the final local positions that CreatCurve wrote.
        List<Vector3> list = MathUtils.ParseJson<List<Vector3>>(mapdata);

        if (list.Count != max)
        {
            return false;
        }

        for (int index = 0; index < list.Count; index++)
        {
            Transform tar = curveLine.GetChild(index);
            tar.localPosition = list[index];
            tar.gameObject.SetActive(true);
        }

        return true;
    }

    /// <summary>
    /// Builds a random walk on an integer grid from (0,0) that never revisits a cell. It then
    /// centres and scales the walk into about 600 units and saves the result.
    /// </summary>
    void CreatCurve()
    {
        List<IntVector2> list = new List<IntVector2>();

        IntVector2 pos = new IntVector2(0, 0);
        list.Add(pos);

        for (int index = 0; index < max - 1; index++)
        {
            List<IntVector2> next = new List<IntVector2>();

            IntVector2 up = new IntVector2(pos.x, pos.y + 1);
            IntVector2 down = new IntVector2(pos.x, pos.y - 1);
            IntVector2 right = new IntVector2(pos.x + 1, pos.y);
            IntVector2 left = new IntVector2(pos.x - 1, pos.y);

            if (!list.Contains(up))
            {
                next.Add(up);
            }
            if (!list.Contains(down))
            {
                next.Add(down);
            }
            if (!list.Contains(right))
            {
                next.Add(right);
            }
            if (!list.Contains(left))
            {
                next.Add(left);
            }

            // When all four neighbours are taken, the walk jumps two cells in any free direction.
            if (next.Count == 0)
            {
                IntVector2 bup = new IntVector2(pos.x, pos.y + 2);
                IntVector2 bdown = new IntVector2(pos.x, pos.y - 2);
                IntVector2 bright = new IntVector2(pos.x + 2, pos.y);
                IntVector2 bleft = new IntVector2(pos.x - 2, pos.y);

                if (!list.Contains(bup))
                {
                    next.Add(bup);
                }
                if (!list.Contains(bdown))
                {
                    next.Add(bdown);
                }
                if (!list.Contains(bright))
                {
                    next.Add(bright);
                }
                if (!list.Contains(bleft))
                {
                    next.Add(bleft);
                }
            }

            // Runs only when the two-cell jumps are also blocked. It climbs upward one more cell
            // per pass until it finds a free cell, so next is never empty when it is indexed.
            for (int step = 3; next.Count == 0; step++)
            {
                IntVector2 far = new IntVector2(pos.x, pos.y + step);
                if (!list.Contains(far))
                {
                    next.Add(far);
                }
            }

            pos = next[Random.Range(0, next.Count)];
            list.Add(pos);
        }

        for (int index = 0; index < max; index++)
        {
            Transform tar = curveLine.GetChild(index);
            tar.localPosition = new Vector3(list[index].x, list[index].y, 0);

            // Points on odd rows shift right and points on odd columns shift up by 0.3 grid units.
            // The % result is -1 for odd negatives, so those shift too.
            if (list[index].y % 2 != 0)
            {
                tar.localPosition += Vector3.right * 0.3f;
            }
            if (list[index].x % 2 != 0)
            {
                tar.localPosition += Vector3.up * 0.3f;
            }
        }

        // Sorting is used only to read the extreme coordinates. Positions were already copied to
        // the children, so reordering list does not affect them.
        list.Sort((IntVector2 a, IntVector2 b) => { return a.x.CompareTo(b.x); });
        float xcenter = (list[0].x + list[max - 1].x) * 0.5f;
        int xlen = list[max - 1].x - list[0].x;

        list.Sort((IntVector2 a, IntVector2 b) => { return a.y.CompareTo(b.y); });
        float ycenter = (list[0].y + list[max - 1].y) * 0.5f;
        int ylen = list[max - 1].y - list[0].y;

        // Scales the larger bounding extent to fit within 600. For example, xlen 4 and ylen 2 give
        // max(3, 2) + 2 = 5, so the scale is 120.
        int scale = 600 / (Mathf.Max(xlen - 1, ylen) + 2);
        List<Vector3> savelist = new List<Vector3>();

        for (int index = 0; index < max; index++)
        {
            Transform tar = curveLine.GetChild(index);
            tar.localPosition *= scale;
            // Subtracts the scaled bounding-box centre so the path sits centred on curveLine's
            // origin.
            tar.localPosition += new Vector3(xcenter * scale, ycenter * scale, 0) * -1;
            tar.gameObject.SetActive(true);

            savelist.Add(tar.localPosition);
        }

        string json = MathUtils.ToJson(savelist);
        Crypto.SetPrefsString("miniMapPoint", json);
    }
    #endregion
    #region UI함수

    void RefreshUI()
    {
        txt_title.text = VFieldManager.Instance.GetStageName();

        // Used as a 1-based position: the marker goes to child index - 1, and every point before
        // it is drawn as cleared.
        int index = VFieldManager.Instance.CurrentFieldIndex();
        Vector3 tar = Vector3.zero;

        // In a darkness dungeon the marker is not placed on a point and goes to world origin
        // instead.
        if (!VFieldManager.Instance.IsDarknessDungeon())
        {
            tar = curveLine.GetChild(index - 1).position;
        }
        ef_current.position = tar;
         ef_current.GetChild(0).gameObject.SetActive(true);

        for (int i = 0; i < max; i++)
        {
            UISprite sprite = curveLine.GetChild(i).GetChild(0).GetComponent<UISprite>();

            if (i < index - 1)
            {
                sprite.spriteName = "bg_roundBox_w";
                sprite.color = Color.green;
            }
            else
            {
                sprite.spriteName = "btn_slider";
                sprite.color = Color.white;
            }
        }
    }

    public void OnClickResumeBattle()
    {
        // Returns to the battle by loading the "Stage" scene.
        GameManager.Instance.MoveScene("Stage");
    }

    public void OnClickResetBattle()
    {
        // Leaves the run through GameManager's retreat to camp.
        GameManager.Instance.RetreatCamp();
    }
    #endregion
}
