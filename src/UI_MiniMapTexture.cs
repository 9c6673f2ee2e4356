/*
 * Renders the 60×60 tile grid from GameManager into a point-filtered Texture2D shown on this
 * object's MeshRenderer material. DrawMap sets the base color, repaints every pixel and uploads
 * once. ReDrawMap changes one pixel and uploads. SetPixel maps each tile code to a color, and any
 * code it does not list becomes transparent.
 */
using UnityEngine;
public class UI_MiniMapTexture : MonoBehaviour
{
    Color baseColor;
    Color specialColor1;
    Color specialColor2;
    Color clearColor;
    Texture2D tex;
    Material mat;
    private void Awake()
    {
        mat = GetComponent<MeshRenderer>().material;
        tex = new Texture2D(60, 60);
        tex.wrapMode = TextureWrapMode.Clamp;
        // Point filtering and clamping keep each tile a hard-edged square with no bleed at the
        // borders.
        tex.filterMode = FilterMode.Point;
        mat.mainTexture = tex;

        specialColor1 = new Color(1, 0.4f, 0f, 1); // orange
        specialColor2 = Color.yellow;
        clearColor = Color.clear;
    }
    public void DrawMap(Color _color)
    {
        baseColor = _color;

        int maxNum = 60;
        for (int i = 0; i < maxNum; i++)
        {
            for (int j = 0; j < maxNum; j++)
            {
                int colorCode = GameManager.Instance.GetMiniMapTiles()[i, j];

                int y = j;
                int x = i;
                // Tile [i, j] goes to pixel (i, j) unchanged; Texture2D pixel rows count up from
                // the bottom.
                SetPixel(x, y, colorCode);
            }
        }
        // SetPixel only edits the CPU copy and Apply uploads it, so Apply is called once after the
        // whole loop.
        tex.Apply();
    }

    public void ReDrawMap(int x, int y, int index)
    {
        SetPixel(x, y, index);
        tex.Apply();
    }

    public void SetPixel(int x, int y, int index)
    {
        switch (index)
        {
            default:
                tex.SetPixel(x, y, clearColor);
                break;
            case (int)DPT.Map.Value.ERROR:
                tex.SetPixel(x, y, Color.gray);
                break;
            case (int)DPT.Map.Value.NORMAL:
                tex.SetPixel(x, y, baseColor);
                break;
            case (int)DPT.Map.Value.ITEM:
                tex.SetPixel(x, y, specialColor1);
                break;
            case (int)DPT.Map.Value.MULTIPLE:
                tex.SetPixel(x, y, specialColor1);
                break;
            case (int)DPT.Map.Value.FREE:
                tex.SetPixel(x, y, specialColor2);
                break;
        }
    }
}
