/*
 * Keeps one CharacterManager alive across scenes and uses it to load character prefabs and attach
 * parts to them: wings and weapons on fixed Bip001 bone paths, planar shadow copies of meshes, and
 * a breed animator setup. Every bone lookup goes through the body's first child, so character
 * prefabs must keep their rig there. Animation clips come from two holder objects under the
 * manager: child 0 holds the extra clips and child 1 the emotion clips. The clip holders, shadow
 * material and search orb are each loaded on first use and then cached in fields.
 */
using UnityEngine;
using VGameData;

public class CharacterManager : MonoBehaviour
{
    private static CharacterManager s_instance = null;

    private ExtraAnimationClip script_clip;
    ExtraAnimationClip GetScriptClips()
    {
        if (script_clip == null)
        {
            // Expects child 0 to carry ExtraAnimationClip; Instance attaches it only to a manager
            // it creates, so a manager already placed in a scene must have it.
            script_clip = transform.GetChild(0).GetComponent<ExtraAnimationClip>();
        }
        return script_clip;
    }

    //it use acccessory 
    private EmotionAnimationClip emotion_clip;
    EmotionAnimationClip GetEmotionClips()
    {
        if (emotion_clip == null)
        {
            // With fewer than two children the emotion holder is missing, so it is loaded here;
            // with the extra holder already at index 0, it lands at index 1, where the else branch
            // looks on later calls.
            if (transform.childCount < 2)
            {
                Transform tf = GameManager.Instance.ResourcesLoadGameObject("Animator/EmotionAnimationClip");
                tf.parent = transform;

                emotion_clip = tf.GetComponent<EmotionAnimationClip>();
            }
            else
            {
                emotion_clip = transform.GetChild(1).GetComponent<EmotionAnimationClip>();
            }
        }
        return emotion_clip;
    }

    public static CharacterManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(CharacterManager)) as CharacterManager;

                if (s_instance == null)
                {
                    GameObject go = new GameObject("CharacterManager");
                    s_instance = go.AddComponent(typeof(CharacterManager)) as CharacterManager;
                    Transform tf = GameManager.Instance.ResourcesLoadGameObject("Animator/ExtraAnimationClip");
                    tf.parent = go.transform;
                }
            }
            return s_instance;
        }
    }
    void Awake()
    {
        // Keeps the manager and its clip holders alive across scene loads, so the cached singleton
        // stays valid.
        DontDestroyOnLoad(this);
    }

    public AnimationClip FindAnimationClip(string _name)
    {
        // Holder clip names carry a 0_ prefix, so a request for Attack searches for 0_Attack; the
        // linear search returns the first exact match, or null if none matches.
        _name = "0_" + _name;

        int clipLength = GetScriptClips().clip.Length;
        for (int i = 0; i < clipLength; i++)
        {
            if (GetScriptClips().clip[i].name == _name)
            {
                return GetScriptClips().clip[i];
            }
        }
        return null;
    }

    //it use acccessory 
    public AnimationClip FindEmotionClip(string _name)
    {
        // Same prefix rule and search as FindAnimationClip, over the emotion holder, which this
        // call may load.
        _name = "0_" + _name;

        int clipLength = GetEmotionClips().clip.Length;
        for (int i = 0; i < clipLength; i++)
        {
            if (GetEmotionClips().clip[i].name == _name)
            {
                return GetEmotionClips().clip[i];
            }
        }
        return null;
    }


    public Transform CharacterLoader(VPlayerUnit _playerUnit)
    {
        return CharacterLoader(_playerUnit.GetResName());
    }
    public Transform CharacterLoader(string resName)
    {
        Transform tf = GameManager.Instance.ResourcesLoadGameObject("Character/" + resName).transform;
        // The new instance starts at y = -100 until the caller positions it.
        tf.position = new Vector3(0f, -100f, 0f);

        return tf;
    }

    public Animation WingLoader(VPlayerUnit _playerUnit, Transform _bodyTrans)
    {
        int type = _playerUnit.m_Data.m_humanType;
        // Only m_humanType above zero gets a wing; otherwise null is returned. Scale is 0.7 + 0.4
        // * type, so type 1 gives 1.1 and type 2 gives 1.5.
        if (type > 0)
        {
            Transform tran = GameManager.Instance.ResourcesLoadGameObject("Wing/wing1").transform;
            tran.parent = _bodyTrans.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
            tran.localPosition = Vector3.up * 0.2f;
            tran.localRotation = Quaternion.Euler(-90f, 0f, 90f);
            tran.localScale = Vector3.one * (0.7f + (type * 0.4f));
            return tran.GetComponent<Animation>();
        }

        return null;
    }

    public Transform[] WeaponLoader(VPlayerUnit _playerUnit, Transform _body)
    {
        string item_res = string.Empty;
        string weapon = _playerUnit.m_AssetJob._weapon_type_strID;
        // Only equipment slot 0 is read; an equipped item supplies its own resource name,
        // otherwise the type's default is used, e.g. KNUCKLE loads Weapon/KNUCKLE_1.
        VGEquipInfo wp = _playerUnit.m_Equip.m_equipList[0];

        if (wp.IsEquipItem())
        {
            item_res = _playerUnit.m_Equip.m_equipList[0].m_Asset._res_name;
        }
        else
        {
            //무기비슷한 레어리티 아이템이 제작되지 않았기에 무기장착이 없을때 기본으로 준다
            item_res = weapon + "_1";
        }

        Transform hand_l = _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/d_weapon_L");
        Transform hand_r = _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/d_weapon");

        // Old weapons are destroyed before new ones attach; Destroy takes effect at the end of the
        // frame. The right attach point must exist, while the left one is optional.
        if (hand_r.childCount > 0)
        {
            Destroy(hand_r.GetChild(0).gameObject);
        }

       

        if (hand_l != null)
        {
            if (hand_l.childCount > 0)
            {
                Destroy(hand_l.GetChild(0).gameObject);
            }
        }

        Transform[] childs = new Transform[2];
        childs[0] = GameManager.Instance.ResourcesLoadGameObject("Weapon/" + item_res);

        if (childs[0] == null)
        {
            Debug.Log("Not found wepons res)) " + _playerUnit.m_Equip.m_equipList[0].m_Asset._res_name);
            childs[0] = GameManager.Instance.ResourcesLoadGameObject("Weapon/" + weapon + "_1");
        }
        childs[0].parent = hand_r;
        childs[0].localRotation = Quaternion.identity;
        childs[0].localPosition = Vector3.zero;

        // Only KNUCKLE gets a copy in the left hand; for every other type childs[1] stays null, so
        // callers must handle an empty second slot.
        if (string.Compare(weapon, "KNUCKLE") == 0)
        {
            childs[1] = (Transform)Instantiate(childs[0]);
            childs[1].parent = hand_l;
            childs[1].localScale = Vector3.one;
            childs[1].localRotation = Quaternion.identity;
            childs[1].localPosition = Vector3.zero;
        }
        return childs;
    }

    public Transform[] FindWeapon(Transform _body)
    {
        // Returns the attach points rather than the weapons, with index 0 the left and index 1 the
        // right, the reverse of WeaponLoader, whose index 0 is the right-hand weapon.
        Transform[] childs = new Transform[2];
        childs[0] = _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/d_weapon_L");
        childs[1] = _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/d_weapon");

        return childs;
    }

    public void HideWeaponTrans(Character _cha, bool _hide)
    {
        // Null slots are skipped, and hiding deactivates the objects instead of destroying them.
        for (int i = 0; i < _cha._weaponTrans.Length; i++)
        {
            if (_cha._weaponTrans[i] != null)
            {
                _cha._weaponTrans[i].gameObject.SetActive(!_hide);
            }
        }
    }

    public void HideWingTrans(Character _cha, bool _hide)
    {
        if (_cha._wingAnim != null)
        {
            _cha._wingAnim.gameObject.SetActive(!_hide);
        }
    }

    public Transform GetRightHand(Transform _body)
    {
        return _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
    }

    public Transform GetLeftHand(Transform _body)
    {
        return _body.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
    }

    // 그림자 ///////////////////////////////////////////////////////////////////////////////////////////

    Material shadowMat;
    Material GetShadowMat()
    {
        if (shadowMat == null)
        {
            shadowMat = Resources.Load("Material/PlanarShadowMat") as Material;
        }
        return shadowMat;
    }

    /// <summary>
    /// Clones the mesh as a sibling, raises it 0.1 units and gives it the cached planar shadow
    /// material; the returned renderer belongs to the clone, and the original stays unchanged.
    /// </summary>
    public SkinnedMeshRenderer ShadowLoader(Transform _mesh)
    {
        Transform tran = (Transform)Instantiate(_mesh, _mesh.parent);
        tran.localPosition = Vector3.up * 0.1f;
        SkinnedMeshRenderer rd = tran.GetComponent<SkinnedMeshRenderer>();
        rd.material = GetShadowMat();
        return rd;
    }


    Transform set_search;

    public void SoulSearchOn()
    {
        // The first call loads the orb and later calls reactivate it; if loading fails, set_search
        // stays null and the next call tries again.
        if (set_search == null)
        {
            set_search = GameManager.Instance.ResourcesLoadGameObject("Ef/set_searchOrb");
        }
        else
        {
            set_search.gameObject.SetActive(true);
        }

        if (set_search != null)
        {
            set_search.GetComponent<UI_SearchOrb>().SearchOn();
        }
    }

    public Transform LoadBreedCha(string _resName)
    {
        Transform tTransform = GameManager.Instance.ResourcesLoadGameObject("Character/" + _resName).transform;
        Animator anim = tTransform.GetChild(0).GetComponent<Animator>();

        // Swaps in the ZBreed controller and adds an AnimationReceiver on the animated first
        // child.
        anim.runtimeAnimatorController = Resources.Load("Animator/ZBreed") as RuntimeAnimatorController;

        tTransform.GetChild(0).gameObject.AddComponent<AnimationReceiver>(); 

        return tTransform;
    }
}
