/*
 * Keeps one live instance per area map out of three prefabs, spawning each on first load and
 * caching it so later loads only reactivate it. LoadMap hides every cached map, prunes area 1's
 * research desk and portal by progress, tints the ground per area and records the shown index.
 * GetDummyTransform and GetColliderSet then search inside the map LoadMap last showed, so LoadMap
 * must run first.
 */
using GameAsset;
using VGameData;
using HFramework;
using UnityEngine;

/// <summary>
/// 전방에 마을이 나타나도록 처리함. 결국 새로운 맵을 따로 처리하지 않고
/// 첫씬 맵의 구조를 쓰게 됨.
/// </summary>
public class Respawn_camp : MonoBehaviour
{
    const int MAXMAP = 3;
    Transform mainCam;
    int curIndex;
    Material groundMat;

    public Material mapTileMat;     // color변경을 위한...
    bool enableResearch;
    public Transform[] maps = new Transform[MAXMAP];

    /// <summary>
    /// Cache of spawned maps indexed like maps; a null slot means that area was never loaded.
    /// </summary>
    Transform[] curMap = new Transform[MAXMAP];
    public Transform pt_creatObj;
    Coroutine coroutine_colorChange;

    void Awake()
    {
        mainCam = Camera.main.transform;

        // The first child's renderer supplies the ground; .material gives it its own copy, so the
        // area tint leaves other users of the asset alone.
        var tr = transform.GetChild(0);
        tr.gameObject.SetActive(true);
        var meshRender = tr.GetComponent<MeshRenderer>();        // For Maincamera view.
        groundMat = meshRender.material;

        // research 지역은 최초 지역의 이하의 클리어 단계가 요구된다.
        enableResearch = VFieldRewardManager.Instance.clearAreas >= 1;
    }

    void Start()
    {
        // mapTileMat is the assigned material itself, so this black tint reaches every renderer
        // sharing it.
        mapTileMat.SetColor("_Color", Color.black);    // 보여지는 강도.
    }

    /// <summary>
    /// Load map focused at the camera position.
    /// </summary>
    public void LoadMap(int _areaIndex)
    {
        // 선택된 맵을 제외한 다른 맵등 비활성화.
        for (int i = 0; i < MAXMAP; i++)
        {
            if (curMap[i] != null)
            {
                curMap[i].gameObject.SetActive(false);
            }
        }
        
        // check curMap exist.
        if (curMap[_areaIndex] == null)
        {
            curMap[_areaIndex] = Instantiate(maps[_areaIndex]);

            if (_areaIndex == 1)
            {
                Transform tr_research = curMap[_areaIndex].Find("OBJ_desk");
                Transform tr_portal = curMap[_areaIndex].Find("obj_Teleport");

                if (enableResearch == false)
                {
                    Destroy(tr_research.gameObject);
                    Destroy(curMap[_areaIndex].Find("cols/col_desk").gameObject);
                }
                else
                {
                    Material mat = tr_research.GetComponent<MeshRenderer>().material;
                    // Slice 0 is the desk's resting value; ColorChangeObj animates the same
                    // property down from 1 when the help prompt applies.
                    mat.SetFloat(Hash.shader_slice, 0f);

                }

                //동적으로 on/off : tr_portal
                if (VFieldManager.Instance.IsOpenPortal() == false)
                {
                    Destroy(tr_portal.gameObject);
                    Destroy(curMap[_areaIndex].Find("cols/col_portal").gameObject);
                }
            }
        }

        // camp의 경우만 shader material color를 지역에 따라 다르게 적용하도록 한다.
        Color areaColor = Color.white;
        switch (_areaIndex)
        {
            case 0:     areaColor = new Color(0.1f, 0.2f, 0.3f, 1f);        break;
            case 1:
                areaColor = new Color(0.4f, 0.1f, 0f, 1f);
                    
                if(GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.research) == true && enableResearch == true)
                {
                    Transform obj_c = curMap[_areaIndex].Find("OBJ_desk");
                    // Stopping the old run keeps two coroutines from writing the slice each time
                    // area 1 is reloaded.
                    if(coroutine_colorChange != null)   StopCoroutine(coroutine_colorChange);
                    coroutine_colorChange = StartCoroutine(ColorChangeObj(obj_c));
                }                
                break;
            case 2:     areaColor = new Color(0.3f, 0.1f, 0.2f, 1f);        break;
        }
        groundMat.SetColor("_Color", areaColor);

        curMap[_areaIndex].gameObject.SetActive(true);

        curIndex = _areaIndex;
    }

    /// <summary>
    /// Coroutine Color Change obj
    /// </summary>
    System.Collections.IEnumerator ColorChangeObj(Transform _obj)
    {
        var meshRender = _obj.GetComponent<MeshRenderer>();
        var mat = meshRender.material;
        pt_creatObj.position = _obj.position + Vector3.up * 2.5f;
        pt_creatObj.GetComponent<ParticleSystem>().Play();

        float value = 1f;
        while(0 < value)
        {
            // Falls 0.5 per second, so the slice goes from 1 to 0 in about 2 seconds; the last
            // frame can leave it slightly below 0.
            value -= Time.deltaTime * 0.5f;
            mat.SetFloat(Hash.shader_slice, value);
            yield return null;
        }
    }

    /// <summary>
    /// Gets the dummy by name.
    /// </summary>
    public Transform GetDummyTransform(string dummyName)
    {
        // curIndex 대신 사용.
        int idx = 0;
        // Takes the first active cached map, falling back to slot 0 when none is active.
        for (int i = 0; i < MAXMAP; i++)
		{
            if (curMap[i] == null)
            {
                continue;
            }

            if (curMap[i].gameObject.activeSelf == true)
            {
                idx = i;
                break;
            }
        }

        return curMap[idx].FindChildByRecursive(dummyName);
    }

    public Transform GetColliderSet()
    {
        return curMap[curIndex].Find("cols");
    }
}
