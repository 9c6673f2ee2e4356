/*
 * Runs the camp scene: it places the party's characters into fixed slot transforms under chas,
 * turns mouse and touch presses into camera drags, area swipes and taps on camp objects, and
 * starts the stage. Party characters are found again through a ButtonHelper_Long holding their
 * unique ID on the slot's first child. Mannequins loaded by asset ID are kept in mannequinList
 * instead. Update runs a press/hold/release state machine over keyDown, clickUI and
 * disableRaycast. DisableControl resets that state and keeps control locked until LoadAllCha has
 * run. Area changes and the stage start run as coroutines that move the camera or hide characters,
 * then hand off to the map loader or the network.
 */
using UnityEngine;
using VGameData;
using System.Collections;
using System.Collections.Generic;
using GameAsset;



public class Player_camp : MonoBehaviour, iPlayerManager
{
    private UI_Camp script_ui;
    private Respawn_camp script_respawn;
    public Camera cam_UI;
    public Material shadowMat;
    public RuntimeAnimatorController controller;

    /// <summary>
    /// Parent of the character slots. Each slot holds at most one character as its first child, and
    /// a slot with no children is what LoadCha looks for.
    /// </summary>
    public Transform chas;
    /// <summary>
    /// Main camera transform. camPos_og is its resting position, captured in Awake; every drag and
    /// area move offsets from it, and the idle branch of Update eases back to it.
    /// </summary>
    private Transform mainCam;
    private Vector3 camPos_og;
    private Vector3 dragDir;

    /// <summary>
    /// Stays false until LoadAllCha finishes. While it is false, DisableControl forces control off
    /// whatever its argument.
    /// </summary>
    private bool loadChaComplete;


    private RaycastHit castHit;
    private Ray ray;
    /// <summary>
    /// True from the first frame of a press until its release, so Update can tell a new press from
    /// a held one.
    /// </summary>
    private bool keyDown;
    public LayerMask objLayer, guiLayer;
    private float dragX_start;
    private float dragX;
    /// <summary>
    /// Set when a press starts on open UI, on a GUI-layer hit or with Escape. The hold and release
    /// branches then ignore that press.
    /// </summary>
    private bool clickUI;
    private bool disableControl = true;
    /// <summary>
    /// Starts true and is cleared only when a press reaches the world. DisableControl sets it
    /// again, so a release after a lock does not act on camp objects.
    /// </summary>
    private bool disableRaycast = true;


    private Transform ef_moveTarget;
    private Coroutine coroutine_campos;
    /// <summary>
    /// True while ChangeArea_Coroutine runs, so the idle branch of Update does not pull the camera
    /// back during the area move.
    /// </summary>
    private bool moveArea_ing;



    /// <summary>
    /// Mannequins built by LoadCha(int) and LoadCha(string). FindPlayingCha searches them and
    /// RemoveLoadedMannequin removes them.
    /// </summary>
    private List<AnimObj> mannequinList = new List<AnimObj>();
    /// <summary>
    /// Unique IDs whose models RefreshAllCha must rebuild even though they are still in the party.
    /// The list is cleared at the end of every refresh.
    /// </summary>
    private List<long> updateRequsetUid = new List<long>();


    private void Awake()
    {
        GameManager.Instance.SceneStart_Camp();

        script_ui = GameObject.FindWithTag("ui").GetComponent<UI_Camp>();
        script_respawn = GameObject.FindWithTag("Respawn").GetComponent<Respawn_camp>();


        mainCam = Camera.main.transform;
        camPos_og = mainCam.position;
        // Camera offset per pixel of horizontal drag along x and -z. A drag of 100 pixels shifts
        // the camera by 0.3 on x and -0.3 on z.
        dragDir = new Vector3(0.003f, 0, -0.003f);

    }

    void Start()
    {
        UI_Control.Instance.GetSoundObj().PlayBGM();
    }

    /// <summary>
    /// Brings the slots in line with the party while reloading as little as possible. chaID and
    /// partyList are kept as parallel lists, so one index always names the same unit. Occupants not
    /// in the party are destroyed. Those listed in updateRequsetUid are destroyed but stay in both
    /// lists, so they are loaded again. All others are struck from both lists and left as they are.
    /// Whatever remains in the lists is then loaded into free slots.
    /// </summary>
    public void RefreshAllCha()
    {
        // Copied so that removing entries below leaves the manager's own list untouched.
        List<VPlayerUnit> partyList = new List<VPlayerUnit>(VPlayerManager.Instance.GetPartyList());
        List<long> chaID = new List<long>();

        // party에 있는거는 그대로 둔다.
        for (int i = 0; i < partyList.Count; ++i)
        {
            partyList[i].InitSkillAsset();
            chaID.Add(partyList[i].GetUniqID());
        }

        // 캐릭터 삭제
        for (int i = 0; i < chas.childCount; ++i)
        {
            
            if (chas.GetChild(i).childCount > 0)
            {
               // Every occupied slot is expected to carry the ButtonHelper_Long that
               // LoadCha(VPlayerUnit) adds.
               long instanceId =  chas.GetChild(i).GetChild(0).GetComponent<ButtonHelper_Long>().index;

                if (!chaID.Contains(instanceId))
                {
                    // 파티에 없으면 제거한다.
                    DestroyCha(instanceId);
                }
                else
                {
                    // Still in the party but flagged by MeshRefreshRequset. The model is destroyed
                    // and its ID left in chaID, so the last loop loads it again.
                    if (updateRequsetUid.Contains(instanceId))
                    {
                        DestroyCha(instanceId);
                    }
                    else
                    {
                        // 생성되어 있는 캐릭터는 다시 생성하지 않음
                        int vPlayerIdx = chaID.IndexOf(instanceId);

                        // Both removals use the same index so the lists stay aligned. For example,
                        // with IDs [7, 9] and 7 already placed, both lists shrink to the entry for
                        // 9.
                        chaID.Remove(instanceId);
                        partyList.RemoveAt(vPlayerIdx);
                    }
             
                }
            }
        }

        // 새로 추가된 캐릭터
        for (int i = 0; i < chaID.Count; ++i)
        {
            // The lists stay aligned, so this is i unless an ID repeats.
            int vPlayerIdx = chaID.IndexOf(chaID[i]);

            LoadCha(partyList[vPlayerIdx]);
        }

        updateRequsetUid.Clear();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the slots still report a child until then.
    /// DestroyCha, by contrast, detaches first.
    /// </summary>
    public void DestroyAllCha()
    {
        for (int i = 0; i < chas.childCount; ++i)
        {
            Transform chaParent = chas.GetChild(i);            

            if (chaParent.childCount > 0)
            {
                Destroy(chaParent.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Does nothing while the nickname is empty; loadChaComplete then stays false and control stays
    /// locked. Otherwise it places each party unit into the next free slot and then unlocks
    /// control.
    /// </summary>
    public void LoadAllCha()
    {
        if (string.IsNullOrEmpty(VUserManager.Instance.GetNickName()))
            return;

        List<VPlayerUnit> partyList = VPlayerManager.Instance.GetPartyList();

        for (int i = 0; i < partyList.Count; i++)
            LoadCha(partyList[i]);

        loadChaComplete = true;
        DisableControl(false);
    }

    /// <summary>
    /// Puts one party unit into the first empty slot under chas, or does nothing if every slot is
    /// full. A dead unit gets a grave prefab with a random yaw. A living unit gets its body, wings,
    /// weapon, random idle animation and a shadow. In both cases a ButtonHelper_Long with the
    /// unit's unique ID is added; RefreshAllCha, DestroyCha and OnUpdateChaStatus_ID use it to find
    /// the unit later.
    /// </summary>
    public void LoadCha(VPlayerUnit _playerUnit)
    {
        Transform chaPos = null;
        for (int i = 0; i < chas.childCount; i++)
        {
            Transform trans = chas.GetChild(i);

            if (trans.childCount == 0)
            {
                chaPos = trans;
                break;
            }
        }

        if (chaPos == null)
            return;

        Transform chaTr = null;

        if (_playerUnit.IsAliveType() == false)
        {
            chaTr = GameManager.Instance.ResourcesLoadGameObject("Map_obj/obj_cemetry");
            chaTr.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            chaTr.parent = chaPos;
            chaTr.localPosition = Vector3.zero;
        }
        else
        {
            chaTr = CharacterManager.Instance.CharacterLoader(_playerUnit);

            CharacterManager.Instance.WingLoader(_playerUnit, chaTr);

            // Points the model from its slot toward the world origin. Assigning the parent next
            // keeps this world rotation.
            chaTr.rotation = Quaternion.LookRotation(-chaPos.position);
            chaTr.parent = chaPos;
            chaTr.localPosition = Vector3.zero;

            Transform child = chaTr.GetChild(0);
            Animator animator = child.GetComponent<Animator>();
            animator.runtimeAnimatorController = controller;

            // Random.Range with ints excludes the upper bound, so Idle1 to Idle4 are used, or
            // Idle2 and Idle3 for KNUCKLE weapons.
            int max = 5;
            int min = 1;

            if (_playerUnit.m_AssetJob._weapon_type_strID == "KNUCKLE")
            {
                min = 2;
                max = 4;
            }

            StartCoroutine(RndMotion(animator, min, max));
            CharacterManager.Instance.WeaponLoader(_playerUnit, chaTr);

            // Clones the model's second child and gives it shadowMat. Reading material after that
            // assignment gives this renderer its own instance, so the light direction applies only
            // to this shadow. The light direction is the model's world position times five; a slot
            // at x 2, z -1 gives 10 and -5.
            Transform shadow = Instantiate(child.GetChild(1));
            SkinnedMeshRenderer skinnedMesh = shadow.GetComponent<SkinnedMeshRenderer>();
            skinnedMesh.material = shadowMat;
            skinnedMesh.material.SetFloat("_LightDirX", child.position.x * 5);
            skinnedMesh.material.SetFloat("_LightDirZ", child.position.z * 5);
            skinnedMesh.material.SetFloat(Hash.shader_planeHeight, 0);

            // Random value between 0 and 1 for the animator's offset parameter.
            animator.SetFloat("offset", Random.value);
            shadow.parent = chaTr;
        }

        ButtonHelper_Long buttonHelper = chaTr.gameObject.AddComponent<ButtonHelper_Long>();
        buttonHelper.index = _playerUnit.m_Data.m_uniqID;
    }

    /// <summary>
    /// Looks up character info by asset ID and builds a mannequin from it. Returns null when no
    /// info matches.
    /// </summary>
    public AnimObj LoadCha(int id)
    {
        T_Character_Info info = AssetManager.Instance.character_Info.Find(m => m.ID == id);
        if (info == null)
            return null;

        return LoadAnimObj(info);
    }

    /// <summary>
    /// Same as above, but matches the info by its resource name.
    /// </summary>
    public AnimObj LoadCha(string _chaResName)
    {
        T_Character_Info info = AssetManager.Instance.character_Info.Find(m => m._res_name == _chaResName);
        if (info == null)
            return null;

        return LoadAnimObj(info);
    }

    /// <summary>
    /// Loads a mannequin model, using the equipped skin's resource when a skin is enabled. Only two
    /// resource names have a slot: CHA_Vampire1_W goes to slot 1 and CHA_Musketeer2_W to slot 0.
    /// Any other name returns null. The result is wrapped in an AnimObj tagged with the info's ID
    /// and kept in mannequinList.
    /// </summary>
    private AnimObj LoadAnimObj(T_Character_Info _info)
    {
        string chaResName = _info._res_name;

        if (VMSkin.Instance.IsEnableSkin(_info._strID))
            chaResName = VMSkin.Instance.GetUsedSkinRes(_info._strID);

        Transform chaTr = CharacterManager.Instance.CharacterLoader(chaResName);
        chaTr.name = chaResName;

        Transform chaPos = null;
        if (chaTr.name == "CHA_Vampire1_W")
        {
            chaPos = chas.GetChild(1);
        }
        else if (chaTr.name == "CHA_Musketeer2_W")
        {
            chaPos = chas.GetChild(0);
        }

        if (chaPos == null)
            return null;

        chaTr.parent = chaPos;
        chaTr.localPosition = Vector3.zero;

        Transform child = chaTr.GetChild(0);
        Animator anim = child.GetComponent<Animator>();
        anim.runtimeAnimatorController = controller;

        int max = 5;
        int min = 1;
        // The random idle coroutine is not started while chapter 1 of the cut scene is playing.
        if (CutSceneReader.Instance.IsPlayingChapter1() == false)
            StartCoroutine(RndMotion(anim, min, max));


        // Set after parenting here, unlike in LoadCha(VPlayerUnit); either way the model faces the
        // world origin from its slot.
        chaTr.rotation = Quaternion.LookRotation(-chaPos.position);

        Transform shadow = Instantiate(child.GetChild(1));
        SkinnedMeshRenderer skinnedMesh = shadow.GetComponent<SkinnedMeshRenderer>();
        skinnedMesh.material = shadowMat;
        skinnedMesh.material.SetFloat("_LightDirX", child.position.x * 5);
        skinnedMesh.material.SetFloat("_LightDirZ", child.position.z * 5);
        skinnedMesh.material.SetFloat(Hash.shader_planeHeight, 0);

        Animator _animator = child.GetComponent<Animator>();
        _animator.SetFloat("offset", Random.value);
        shadow.parent = chaTr;

        AnimObj animObj = AnimObj.Creat(chaTr, anim);
        animObj.id = _info.ID;

        mannequinList.Add(animObj);

        return animObj;
    }

    /// <summary>
    /// Destroys the first mannequin with this asset ID and drops it from mannequinList. Unknown IDs
    /// are ignored.
    /// </summary>
    public void RemoveLoadedMannequin(int _id)
    {
        AnimObj anim = FindPlayingCha(_id);
        if (anim == null)
            return;

        Destroy(anim._trans.gameObject);
        mannequinList.Remove(anim);
    }

    /// <summary>
    /// Same as above, but matches the mannequin's name by substring, as FindPlayingCha(string)
    /// does.
    /// </summary>
    public void RemoveLoadedMannequin(string chaName)
    {
        AnimObj anim = FindPlayingCha(chaName);
        if (anim == null)
            return;

        Destroy(anim._trans.gameObject);
        mannequinList.Remove(anim);
    }

    public void OnAddNewPartyDeck(VPlayerUnit pUnit)
    {

    }

    /// <summary>
    /// Runs on this component rather than on the character, so it ends only once the animator is
    /// destroyed; Unity's null check then reports it as null. Each pass crossfades over 0.2 s into
    /// a random idle in [min, max) and then waits 2 to 10 seconds.
    /// </summary>
    private IEnumerator RndMotion(Animator _anim, int _minMotion, int _maxMotion)
    {
        while (true)
        {
            if (_anim == null)
                yield break;

            _anim.CrossFade("Idle" + UnityEngine.Random.Range(_minMotion, _maxMotion), 0.2f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 10f));
        }
    }

    public void DestroyCha(VPlayerUnit _playerUnit)
    {
        DestroyCha(_playerUnit.m_Data.m_uniqID);
    }

    /// <summary>
    /// Finds the slot whose occupant carries this unique ID. The occupant is detached before
    /// Destroy, so the slot is empty at once and RefreshAllCha can load a replacement into it in
    /// the same frame. Only the first match is removed.
    /// </summary>
    public void DestroyCha(long _id)
    {
        Transform chaTr = null;

        for (int i = 0; i < chas.childCount; i++)
        {
            Transform trans = chas.GetChild(i);

            if (trans.childCount == 0)
                continue;

            if (trans.GetChild(0).GetComponent<ButtonHelper_Long>().index == _id)
            {
                chaTr = trans.GetChild(0);
                trans.GetChild(0).parent = null;
                GameObject.Destroy(chaTr.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Locks or unlocks camp input, and the lock is forced on until LoadAllCha has finished. Drag
    /// tracking restarts from the current mouse x, and keyDown and disableRaycast are reset. A
    /// press held across the change is therefore treated as new, and its release does nothing.
    /// </summary>
    public void DisableControl(bool _on)
    {
        if (loadChaComplete == false)
            _on = true;

        disableControl = _on;
        dragX_start = Input.mousePosition.x;
        dragX = 0;
        disableRaycast = true;
        keyDown = false;
    }

    /// <summary>
    /// Loads the tap marker effect on first use and reuses that one instance afterwards.
    /// </summary>
    private Transform GetPickEf()
    {
        if (ef_moveTarget == null)
        {
            ef_moveTarget = GameManager.Instance.ResourcesLoadGameObject("Ef/ef_moveTarget");
        }

        return ef_moveTarget;
    }

    /// <summary>
    /// A press/hold/release state machine. On the first frame of a press it handles Escape, then
    /// decides whether the press belongs to the UI or to the world. While the press is held it
    /// drags the camera. On release it either swipes to another area or acts on the tapped camp
    /// object. With no press active, the camera eases back to its rest position.
    /// </summary>
    private void Update()
    {

        // Input.anyKey is also true for mouse buttons, which is how taps and drags arrive here.
        if (Input.anyKey)
        {
            if (keyDown == false)
            {
                // Escape closes the topmost UI, or quits if none was open. clickUI makes the
                // matching release do nothing.
                if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.IsDisableInput() == false)
                {
                    if (UI_Control.Instance.CloseLastUI() == false)
                        GameManager.Instance.ApplicationQuit();

                    clickUI = true;
                    keyDown = true;
                    return;
                }

                // Returns before keyDown is set, so while control is locked every frame of a held
                // press is handled as a fresh press.
                if (disableControl)
                    return;

                // With any UI open, or a hit on the GUI layer through the UI camera, the press is
                // left to the UI.
                if (UI_Control.Instance.GetOpenUICount() > 0)
                {
                    clickUI = true;
                }
                else
                {
                    ray = cam_UI.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out castHit, 30f, guiLayer))
                    {
                        clickUI = true;
                    }
                    else
                    {
                        // Only here does a press become a world press. The drag baseline is reset,
                        // and a layer-13 object under the pointer gets the marker and pick sound
                        // as feedback.
                        disableRaycast = false;
                        dragX_start = Input.mousePosition.x;
                        dragX = 0;
                        script_ui.KeyDown(true);

                        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out castHit, 150, objLayer.value))
                        {
                            Transform castTr = castHit.transform;
                            if (castTr.gameObject.layer == 13)
                            {
                                Transform eft = GetPickEf();
                                eft.position = castTr.position;
                                eft.gameObject.SetActive(true);
                                UI_Control.Instance.GetSoundObj().Pick();
                            }
                        }
                    }
                }
                keyDown = true;
            }
            else
            {
                if (clickUI)
                    return;

                // Positive when the pointer moves left. The camera lerps toward rest plus dragDir
                // times dragX; 250 px to the left gives an offset of 0.75 on x and -0.75 on z.
                dragX = dragX_start - Input.mousePosition.x;
                mainCam.position = Vector3.Lerp(mainCam.position, camPos_og + (dragDir * dragX), Time.deltaTime * 10);
            }
        }
        else
        {
            if (keyDown)
            {
                keyDown = false;

                if (clickUI)
                {
                    clickUI = false;
                    return;
                }

                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
         
                // A press that never reached the world does nothing on release.
                if (disableRaycast)
                {
                    
                }
                else
                {
                    // Drags beyond 200 px count as swipes to a neighbouring area if UI_Camp allows
                    // it. Control is then locked; ChangeArea_Coroutine is where it is unlocked
                    // again.
                    if (dragX > 200)
                    {
                        if (script_ui.JudgeRightArea())
                        {
                            DisableControl(true);
                        }
                    }
                    else if (dragX < -200)
                    {
                        if (script_ui.JudgeLeftArea())
                        {
                            DisableControl(true);
                        }
                    }
                    else if (Physics.Raycast(ray, out castHit, 150, objLayer.value))
                    {

                        Transform castTr = castHit.transform;

                        // Shorter drags are taps. A layer-13 object carries a CampObj whose
                        // objIndex selects the camp function.
                        if (castTr.gameObject.layer == 13)
                        {
                            switch (castTr.GetComponent<CampObj>().objIndex)
                            {
                                case 0: // 캐릭터 뽑기

                                    // In game mode 2 the character screen needs a dungeon in
                                    // progress.
                                    if (VUserManager.Instance.GameMode == 2 && VDungeonManager.Instance.HasPlayingDungeon() == false) {
                                        CommonPopupManager.Instance.SimpleError("error_noDungeon");

                                    } else {
                                        script_ui.UIOn_Character();
                                    }

                                    break;
                                case 1: // 용사 제단
                                    script_ui.UIOn_Coffin();
                                    break;
                                case 2: // 파티 스킬
                                    script_ui.UIOn_PartySkill();
                                    break;
                                case 3: // 영혼 추출
                                    script_ui.UIOn_SoulExtractor();
                                    break;
                                case 4: // 탐험 시작
                                    // 주인공 체크

                                    List<VPlayerUnit> m_partyList = VPlayerManager.Instance.GetDeck().RtnUnitList(false);
                                    // One pass over the deck notes the main character. Any other
                                    // unit with a negative human type marks the party as having a
                                    // dead member.
                                    bool hasMainChar = false;
                                    bool deadChar = false;

                                    for (int i = 0; i < m_partyList.Count; ++i)
                                    {
                                        if (m_partyList[i].m_Data.m_humanType == (int)PeopleType.Main)
                                        {
                                            hasMainChar = true;
                                            continue;
                                        }

                                        if (m_partyList[i].m_Data.m_humanType < 0)
                                        {
                                            deadChar = true;
                                        }
                                    }

                                    T_Field_Info fieldInfo = VFieldManager.Instance.GetFieldInfo().m_AssetField;
                                    T_Field_Zone_Info curZoneAsset = VFieldManager.Instance.GetFieldInfo().m_AssetZone;

                                    // Story fields add two checks. When
                                    // VAccountManager.IsLoadCharacter is true the main character
                                    // must be in the deck, and the deck may not exceed the zone's
                                    // _max_party_member. Each rejection calls KeyDown(false)
                                    // itself, because returning skips the cleanup after the
                                    // switch; the tap marker and sub menu are left as they are.
                                    if (VFieldManager.Instance.IsStoryMode(fieldInfo)) {
                                        if (VAccountManager.Instance.IsLoadCharacter() && !hasMainChar) {
                                            CommonPopupManager.Instance.SimpleError("warnig_MainCharacter");
                                            script_ui.KeyDown(false);
                                            return;
                                        }

                                        if (curZoneAsset != null && m_partyList.Count > curZoneAsset._max_party_member) {
                                            CommonPopupManager.Instance.SimpleError("error_overPartyMemberCount");
                                            script_ui.KeyDown(false);
                                            return;
                                        }
                                    }
                                    

                                    if (VPlayerManager.Instance.GetPartyCount() == 0)
                                    {
                                        // 파티멤버가 없습니다
                                        CommonPopupManager.Instance.SimpleError("error_noPartyMemeber");
                                        script_ui.KeyDown(false);
                                        return;
                                    }

                                    if (deadChar)
                                    {
                                        // 만약 죽은 파티원이 있다면
                                        CommonPopupManager.Instance.SimpleError("error_partyMemberDead");
                                        script_ui.KeyDown(false);
                                        return;
                                    } 
                                   

                                    // 주인공 체크 끝
                                    if (VFieldManager.Instance.GetFieldInfo().IsValidData())
                                    {


                                        string descKey = "";
                                        

                                        // In a darkness dungeon the title is the stage name, and
                                        // at least one item with effect type 1 REWARD_RETURN is
                                        // needed. Without one, a yes/no popup whose yes calls
                                        // UIOn_Shop(1) is shown, and the start stops here.
                                        if (VFieldManager.Instance.IsDarknessDungeon())
                                        {
                                            descKey = VFieldManager.Instance.GetStageName();
                                            List<VGItemInfo> infoList = VItemManager.Instance.FindEffectType(1, "REWARD_RETURN");
                                            
                                            if (infoList.Count == 0)
                                            {
                                                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("caution4"), delegate() 
                                                    { UI_Control.Instance.UIOn_Shop(1);}, null);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            descKey = Localization.Get("Tile_Set_Name_" + VFieldManager.Instance.GetFieldInfo().m_AssetZone._tile_set);
                                        }
                                        

                                       

                                        string ttltext = string.Format(Localization.Get("GoPortal"),
                                                descKey);

                                        // ContinueStageStart is passed to the explore-start dialog
                                        // as its callback.
                                        UI_Control.Instance.UIOn_ExploreStart(ttltext, ContinueStageStart);
                                    }

                                    break;
                                case 5: // PvP
                                    UI_Control.Instance.UIOn_PvPHistory();
                                    break;
                                case 6:

                                    UI_Control.Instance.UIOn_OutBox();
                                    break;
                            }
                        }
                    }

                }

                // Release cleanup shared by every world press that did not return early.
                script_ui.KeyDown(false);
                UIRefreshManager.Instance.ShowSubMenu(false);
                Transform et = GetPickEf();
                et.gameObject.SetActive(false);
            }
            else
            {
                // Idle: ease the camera back to rest unless an area move is driving it.
                if (moveArea_ing == false)
                    mainCam.position = Vector3.Lerp(mainCam.position, camPos_og, Time.deltaTime * 10);
            }
        }
    }


    private void ContinueStageStart()
    {
        StartCoroutine(ContinueStageStart_Coroutine());
    }

    /// <summary>
    /// Locks camp and global input, then every 0.2 s hides one slot with a feather burst and
    /// teleport sound, so five slots take one second. The single effect instance is moved and
    /// replayed for each slot. Global input is unlocked before the network call, but camp control
    /// stays locked. When the continue-field request answers, each party member's passives are
    /// reset, recovery is applied and Hp and Mp are saved. The torchlight is set to maximum before
    /// the Stage scene loads.
    /// </summary>
    private IEnumerator ContinueStageStart_Coroutine()
    {
        DisableControl(true);
        GameManager.Instance.DisableInput(true);

        Transform ef = GameManager.Instance.ResourcesLoadGameObject("Ef/pt_feather").transform;
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        int max = chas.childCount;

        for (int i = 0; i < max; i++)
        {
            yield return wait;
            Transform cha = chas.GetChild(i);
            if (cha.childCount > 0)
            {
                ef.position = cha.position;
                ef.GetComponent<ParticleSystem>().Play();
                UI_Control.Instance.GetSoundObj().Teleport();
                cha.gameObject.SetActive(false);
            }
        }

        GameManager.Instance.DisableInput(false);

        VFieldManager.Instance.NetContinueField(1, VFieldManager.Instance.GetZoneNum(), (_package) =>
        {
            for (int i = 0; i < VPlayerManager.Instance.m_partyList.Count; i++)
            {
                if (VPlayerManager.Instance.m_partyList[i] != null)
                {
                    VPlayerManager.Instance.m_partyList[i].ResetCharPassiveSkill();

                    VPlayerManager.Instance.m_partyList[i].SetRecovery();
                    VPlayerManager.Instance.NetSaveUnit(VPlayerManager.Instance.m_partyList[i].GetUniqID(), PlayerDataState.NONE, "Hp", "Mp");
                }
            }
            VFieldManager.Instance.SetMaxTorchlight();

            GameManager.Instance.MoveScene("Stage");
        });

    }


    // 캐릭터정보 용
    public AnimObj FindPlayingCha(int _id)
    {
       

        // Linear search; the first mannequin with this asset ID wins.
        for (int i = 0; i < mannequinList.Count; ++i)
        {
            if (mannequinList[i].id == _id)
                return mannequinList[i];
        }

        return null;
    }

    /// <summary>
    /// Matches by substring rather than equality, and the first match in load order wins.
    /// </summary>
    public AnimObj FindPlayingCha(string _chaName)
    {
        for (int i = 0; i < mannequinList.Count; ++i)
        {
            if (mannequinList[i].name.Contains(_chaName))
                return mannequinList[i];
        }

        return null;
    }

    #region 지역 이동

    /// <summary>
    /// Stops any area move in progress before starting the new one, so two coroutines never push
    /// the camera at once.
    /// </summary>
    public void ChangeArea(int _areaIndex, int _dir)
    {
        if (coroutine_campos != null)
            StopCoroutine(coroutine_campos);

        coroutine_campos = StartCoroutine(ChangeArea_Coroutine(_areaIndex, _dir));
    }

    // 0 = 광장
    private IEnumerator ChangeArea_Coroutine(int _areaIndex, int _dirFactor)
    {
        moveArea_ing = true;

        int speed = 60;
        Vector3 movePos = new Vector3(speed, 0, -speed) * _dirFactor;

        float delay = 0.0f;

        while (delay < 0.2f)
        {
            yield return null;

            delay += Time.deltaTime;
            mainCam.position += movePos * Time.deltaTime;
        }

        script_respawn.LoadMap(_areaIndex);

        Vector3 curPos = mainCam.position;
        curPos.x *= -1;
        curPos.z *= -1;

        mainCam.position = camPos_og + movePos * -0.1f;

        // Unlocks control, though DisableControl still keeps it locked if the characters never
        // finished loading.
        DisableControl(false);
        script_ui.SetArea(_dirFactor);

        // An open character select list is refreshed for the new area.
        if (UI_Control.Instance.IsOpenUI(eGUISetID.CharacterSelect))
        {
            (UI_Control.Instance.GetScriptObj(eGUISetID.CharacterSelect)).GetComponent<UI_CharSelectList>().RefreshUI();
        }

        moveArea_ing = false;
    }
    #endregion

    // 임의캐릭터 스토리 연출용
    public Transform FindMainCha()
    {
        for (int i = 0; i < chas.childCount; i++)
        {
            if (chas.GetChild(i).childCount == 0)
                continue;

            return chas.GetChild(i);
        }
        return null;
    }


    #region 캐릭터 관련 (이동, 부활, 전직, 재연결)

    public void StopMoveAll()
    {

    }


    /// <summary>
    /// Rebuilds a unit's mannequin from its asset ID. As with any LoadCha(int) call, only the two
    /// slotted resource names are placed again.
    /// </summary>
    private void Revive(VPlayerUnit _playerUnit)
    {
        RemoveLoadedMannequin(_playerUnit.m_AssetInfo.ID);
        LoadCha(_playerUnit.m_AssetInfo.ID);
    }



    /// <summary>
    /// Finds the slot holding this unique ID, reattaches its weapon and resets its passives. Slots
    /// without a ButtonHelper_Long are skipped, and only the first match is updated.
    /// </summary>
    public void OnUpdateChaStatus_ID(long uID)
    {
        VPlayerUnit playerInfo = VPlayerManager.Instance.FindUniqID(uID);

        for (int i = 0; i < chas.childCount; ++i)
        {
            if (chas.GetChild(i).childCount <= 0)
                continue;

            ButtonHelper_Long lb = chas.GetChild(i).GetChild(0).GetComponent<ButtonHelper_Long>();

            if (lb == null)
                continue;

            if (lb.index == uID)
            {
                CharacterManager.Instance.WeaponLoader(playerInfo, chas.GetChild(i).GetChild(0));
                playerInfo.ResetCharPassiveSkill();

                return;
            }
        }
    }

    /// <summary>
    /// Queues the ID and refreshes right away, so RefreshAllCha destroys and reloads that unit's
    /// model even though it is still in the party.
    /// </summary>
    public void MeshRefreshRequset(long uID)
    {
        updateRequsetUid.Add(uID);
        RefreshAllCha();
    }

    #endregion
}
