/*
 * Paints a 60×60 minimap into the per-quad vertex colors of an NGUI sprite, using the tile codes
 * from GameManager. Awake hooks OnPostFillMiniMap to the widget's post-fill event, and OnDestroy
 * unhooks it. SetDrawMap marks the widget dirty and turns painting on, so the colors are written
 * on the next geometry refill. Each nonzero tile code picks one of three colors.
 */
using HFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
public class UI_MiniMapSprite : UISprite
{
    bool drawMap;
    Color baseColor;
    Color specialColor1;
    Color specialColor2;
    private void Awake()
    {
        specialColor1 = Color.cyan;
        specialColor2 = Color.yellow;
        this.onPostFill += OnPostFillMiniMap;
    }
    void OnEnable()
    {
    }
    private void OnDestroy()
    {
        this.onPostFill -= OnPostFillMiniMap;
    }
    void OnDisable()
    {
    }
    public void SetDrawMap()
    {
        this.mChanged = true;
        drawMap = true;
        // Every channel, alpha included, is scaled by 1.4, so a fog value of 0.5 becomes 0.7.
        baseColor = RenderSettings.fogColor * 1.4f;
    }
    void OnPostFillMiniMap(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        if (drawMap == false) return;
        int mapSize = 60;

        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                int colorCode = GameManager.Instance.GetMiniMapTiles()[i, j];
                if (colorCode == 0) continue;
                int invY = mapSize - 1 - j;
                // Both axes are flipped: tile [0,0] becomes pixel 59*60+59 = 3599, and tile
                // [59,59] becomes pixel 0.
                int pixelIndex = invY * mapSize + (mapSize - 1 - i);
                switch (colorCode)
                {
                    case (int)DPT.Map.Value.NORMAL:
                        SetColorIndex(cols, pixelIndex, baseColor);
                        break;
                    case (int)DPT.Map.Value.ITEM:
                        SetColorIndex(cols, pixelIndex, specialColor1);
                        break;
                    case (int)DPT.Map.Value.FREE:
                        SetColorIndex(cols, pixelIndex, specialColor2);
                        break;
                }
            }
        }
        Debug.Log("miniMap Setting Finish! " + Time.frameCount);
    }
    void SetColorIndex(List<Color> cols, int idx, Color _color)
    {
        // Each pixel owns four consecutive color entries, one per quad corner, so pixel 3599 uses
        // entries 14396-14399; if the list is shorter, the write is skipped.
        idx = idx * 4;
        if (cols.Count < idx + 4) return;
        cols[idx + 3] = cols[idx + 2] = cols[idx + 1] = cols[idx] = _color;
    }
}
