/*
 * Plays the result sequence after a breeding bite and then lists every bitten unit. BreedOn is the
 * entry point: it applies the server experience result to the main unit, records the level and
 * gauge ratio before and after, and restarts BreedOn_Coroutine. That coroutine stages the main
 * character biting the first bitten unit, and the animation event on the main character calls
 * BiteImpact, which animates the level gauge and uses RefreshLevel as its callback. The coroutine
 * ends in SkipUI, which runs the stored action to show the portrait list, where ShowPortrait
 * starts one ShowEf effect per unit. CloseUI and OnDestroy release the player control lock and the
 * created characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HFramework;
using UnityEngine;
using VGameData;

public class UI_BreedResult : MonoBehaviour
{
    /// <summary>
    /// Main unit level and experience ratio captured before and after the server result, so the
    /// gauge can animate from one to the other.
    /// </summary>
    private int oldLevel = 1;

    private int newLevel = 1;

    private Transform myTransform;

    private Transform list;

    private WaitForSeconds wait;

    private WaitForSeconds wait_ef;

    public GameObject bt_vamp;

    private Transform ground;

    public Transform set_breed_og;

    private Transform set_breed;

    private Transform bt_close;

    private Transform set_levelUp;

    private ParticleSystem pt_bite;

    public AudioClip sfx_bite;

    public AudioClip sfx_result;

    private float oldRatio;

    private float newRatio;

    /// <summary>
    /// Number of levels gained, newLevel - oldLevel, passed to the gauge animation.
    /// </summary>
    private int lvUpCount;

    private Coroutine breedOn_Coroutine;

    /// <summary>
    /// Set by BreedOn_Coroutine to show the result list for the current bite list; SkipUI invokes
    /// it.
    /// </summary>
    private Action action;

    private Transform mainChaTrans;

    private Transform breedChaTrans;

    void Awake()
    {
        this.myTransform = base.transform;
        this.list = this.myTransform.GetChild(0);
        this.bt_close = this.myTransform.GetChild(1);
        this.set_levelUp = this.myTransform.GetChild(2);
        // The stage is a separate copy of set_breed_og, owned by this UI and destroyed in
        // OnDestroy.
        this.set_breed = UnityEngine.Object.Instantiate<Transform>(this.set_breed_og);
        this.ground = this.set_breed.GetChild(1);
        this.pt_bite = this.set_breed.GetChild(3).GetComponent<ParticleSystem>();

        // Wait objects are created once and reused: 0.2 s between portraits, 0.4 s before a
        // portrait's color burst.
        this.wait = new WaitForSeconds(0.2f);
        this.wait_ef = new WaitForSeconds(0.4f);
    }

    void OnStartUI()
    {
        this.list.gameObject.SetActive(false);
        this.bt_close.gameObject.SetActive(false);
        this.set_levelUp.gameObject.SetActive(false);

        if (this.set_breed != null)
        {
            this.set_breed.gameObject.SetActive(false);
        }

        // Player control stays disabled while this UI is open; CloseUI sends the matching
        // re-enable message.
        GameObject x = GameObject.FindWithTag("Player");

        if (x != null)
        {
            x.SendMessage("DisableControl", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void CloseUI()
    {
        UI_Control.Instance.CloseUI(eGUISetID.BreedResult, false);

        GameObject x = GameObject.FindWithTag("Player");

        if (x != null)
        {
            x.SendMessage("DisableControl", false, SendMessageOptions.DontRequireReceiver);
        }
        
        if ( mainChaTrans != null) 
        {
            mainChaTrans.gameObject.SetActive(false);
        }

        // Hides the main character rather than destroying it, so the next BreedOn reuses it.
        UI_Control.Instance.UIOn_CharSelect(2);
    }

    private void ShowResultList(List<VPacketResult_Bite> _biteInfoList)
    {
        this.set_breed.gameObject.SetActive(false);
        this.set_levelUp.gameObject.SetActive(false);
        this.list.gameObject.SetActive(true);

        base.StartCoroutine(this.ShowPortrait(_biteInfoList));
    }
    private IEnumerator ShowPortrait(List<VPacketResult_Bite> _biteInfoList)
    {
        // Earlier portraits are hidden first, and existing children are reused before new ones are
        // added, so the list only grows.
        GameManager.Instance.HideAllChild(this.list);

        int _max = _biteInfoList.Count;

        for (int i = 0; i < _max; i++)
        {
            yield return this.wait;

            VPlayerUnit player = VPlayerManager.Instance.FindUniqID(_biteInfoList[i].uID);
            Transform trans = null;

            if (this.list.childCount <= i)
            {
                trans = NGUITools.AddChild(this.list.gameObject, this.bt_vamp).transform;
            }
            else
            {
                trans = this.list.GetChild(i);
            }

            // The spacing widens as the count drops: 5 units give 230, 3 units give 230 + 2 * 30 =
            // 290.
            trans.localPosition = GameManager.Instance.SetIconArrayPosX(_max, i, 230 + (5 - _max) * 30);
            trans.gameObject.SetActive(true);
            // Each portrait's effect runs in its own coroutine, so the effects overlap while the
            // next portrait waits 0.2 s.
            base.StartCoroutine(this.ShowEf(player, trans));
        }

        // Shown once the last portrait has started; its effect may still be playing.
        this.bt_close.gameObject.SetActive(true);
    }
    private IEnumerator ShowEf(VPlayerUnit _player, Transform _trans)
    {
        HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(this.sfx_result, false);

        Material mat = _trans.GetChild(0).GetComponent<MeshRenderer>().material;
        mat.mainTexture = VPlayerManager.Instance.GetPortrait(_player.m_AssetInfo.ID);

        Transform panelTrans = _trans.GetChild(1);

        UIPanel panel = panelTrans.GetComponent<UIPanel>();

        panel.alpha = 0f;

        float edgeValue = 0f;

        mat.SetFloat(Hash.shader_edges, edgeValue);
        mat.SetFloat(Hash.shader_effectAmount, 0.01f);

        _trans.GetChild(2).gameObject.SetActive(false);

        UILabel lb_name = panelTrans.GetChild(0).GetComponent<UILabel>();
        Transform txt_vampire = panelTrans.GetChild(3);

        txt_vampire.gameObject.SetActive(false);

        lb_name.text = _player.GetChaNameString();

        Color nameColor = VPlayerManager.Instance.GetNameColor(0);
        Color targetNameColor = VPlayerManager.Instance.GetNameColor(1);

        lb_name.color = nameColor;

        panelTrans.GetChild(1).GetComponent<UISprite>().spriteName = "grade_" + _player.GetGrade();

        panelTrans.GetChild(2).GetComponent<UILabel>().text = "LV." + _player.GetLevel();

        GameManager.Instance.PanelFadeIn(panel, 1, 0.5f);

        // The edge value climbs from 0 to 1 at 1 per second, so the reveal takes about one second.
        while (edgeValue < 1f)
        {
            yield return null;

            edgeValue = Mathf.MoveTowards(edgeValue, 1f, Time.deltaTime * 1f);

            mat.SetFloat(Hash.shader_edges, edgeValue);
        }

        yield return wait_ef;

        mat.SetFloat(Hash.shader_effectAmount, 0);

        float delay = 0f;

        _trans.GetChild(2).gameObject.SetActive(true);

        base.StartCoroutine(GameManager.Instance.ShakeTrans(_trans, new Vector3(10, 0, 0), 40, 10, null, false, -0.8f));

        Color curColor = Color.red;

        mat.SetColor(Hash.shader_color, curColor);

        txt_vampire.gameObject.SetActive(true);
        txt_vampire.GetComponent<TweenLetters>().ResetToBeginning();
        txt_vampire.GetComponent<TweenLetters>().PlayForward();
        yield return wait;
        // For about one second the name color and the portrait tint move from red toward white,
        // each covering a share of Time.deltaTime * 3 of the remaining gap per frame.
        while (delay < 1f)
        {
            nameColor = Color.Lerp(nameColor, targetNameColor, Time.deltaTime * 3);
            lb_name.color = nameColor;

            curColor = Color.Lerp(curColor, Color.white, Time.deltaTime * 3);
            mat.SetColor(Hash.shader_color, curColor);

            delay += Time.deltaTime;
            yield return null;
        }
    }

    void OnDestroy()
    {
        if( mainChaTrans != null )
        {
            Destroy(mainChaTrans.gameObject);
        }

        if (breedChaTrans != null)
        {
            Destroy(breedChaTrans.gameObject);
        }

        if (set_breed != null)
        {
            Destroy(set_breed.gameObject);
        }
    }

    IEnumerator CamMove()
    {
        // The stage camera is the stage's first child; BiteImpact shakes the same transform.
        Camera cam = set_breed.GetChild(0).GetComponent<Camera>();

        float startFov = 40f;
        float targetFov = 14f;

        cam.fieldOfView = startFov;

        // MoveTowards lands exactly on 14, so the loop ends; at 20 per second the 26 degree zoom
        // takes 1.3 s.
        while( startFov != targetFov )
        {
            startFov = Mathf.MoveTowards(startFov, targetFov, Time.deltaTime * 20f);
            cam.fieldOfView = startFov;
            yield return null;
        }
    }

    public void BreedOn(List<VPacketResult_Bite> _biteInfoList, VPacketPlayerExp _expResult)
    {
        gameObject.SetActive(true);

        // 생성 타이밍 조절
        set_breed.gameObject.SetActive(true);

        // Levelup 정보 세팅
        oldLevel = VPlayerManager.Instance.GetMainLevel();
        oldRatio = VPlayerManager.Instance.GetMainExpRatio();
        set_levelUp.GetChild(1).GetComponent<UILabel>().text = oldLevel.ToString();

        // 경험치 정보 세팅
        VPlayerUnit mainChar = VPlayerManager.Instance.GetMainUnit();

        mainChar.SetExpStat(_expResult.Level, _expResult.Exp, _expResult.SkillPoint, _expResult.IncreasePoint);

        UIRefreshManager.Instance.RefreshMainLv();

        // 예상 Newlevel 세팅
        newLevel = VPlayerManager.Instance.GetMainLevel();
        newRatio = VPlayerManager.Instance.GetMainExpRatio();
        // For example, going from level 4 to level 6 gives lvUpCount 2.
        lvUpCount = newLevel - oldLevel;

        // Bite Info 세팅
        if (this.breedOn_Coroutine != null)
        {
            StopCoroutine(this.breedOn_Coroutine);
        } // 재시작

        // A running sequence is stopped first, so calling BreedOn again starts over.
        breedOn_Coroutine = StartCoroutine(BreedOn_Coroutine(_biteInfoList));
    }

    private IEnumerator BreedOn_Coroutine(List<VPacketResult_Bite> _biteInfoList)
    {
        HFramework.Singleton<UI_Control>.Instance.SetShowOn(this.myTransform);

        // Only the first bite entry is staged, so the list must hold at least one entry.
        VPlayerUnit pPlayerUnit = VPlayerManager.Instance.FindUniqID(_biteInfoList[0].uID);

        this.ground.gameObject.SetActive(false);

        GameObject ui = GameObject.FindWithTag("ui");

        ui.SendMessage("RefreshHumanType", pPlayerUnit.GetUniqID(), SendMessageOptions.DontRequireReceiver);

        // Captures this call's list, so SkipUI shows the result for the sequence that was started.
        this.action = delegate
        {
            this.ShowResultList(_biteInfoList);
        };

        GameManager.Instance.ShowBlackCurtain();

        yield return new WaitForSeconds(0.5f);

        this.ground.gameObject.SetActive(true);

        // 메인 유저 캐릭터 생성
        if ( mainChaTrans == null )
        {
            mainChaTrans = CharacterManager.Instance.LoadBreedCha(VPlayerManager.Instance.GetMainUnit().GetResName()) as Transform;
            mainChaTrans.parent = set_breed;
            mainChaTrans.rotation = Quaternion.identity;

            Transform center = mainChaTrans.GetChild(0);

            center.localRotation = Quaternion.Euler(0, 180, 0);

            AnimationListener listener = center.gameObject.AddComponent<AnimationListener>();
            listener.onEvent = BiteImpact;
        }

        mainChaTrans.gameObject.SetActive(true);

        // 서브 유저 캐릭터 생성
        breedChaTrans = CharacterManager.Instance.LoadBreedCha(pPlayerUnit.GetResName()) as Transform;

        Animator breedAnim = breedChaTrans.GetChild(0).GetComponent<Animator>();

        Animator mainAnim = mainChaTrans.GetChild(0).GetComponent<Animator>();

        breedChaTrans.parent = set_breed;
        breedChaTrans.localPosition = new Vector3(0, 0, 0);
        breedChaTrans.rotation = Quaternion.identity;
        breedChaTrans.GetChild(0).localRotation = Quaternion.Euler(0, 180, 0);

        Transform targetBone = breedChaTrans.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");

        // Both animators start at 0.02 speed for 0.3 s so their clips begin together, then switch
        // to normal speed.
        breedAnim.speed = 0.02f;
        mainAnim.speed = 0.02f; // 예열 프레임

        breedAnim.Play("Breed"); // 예열 프레임
        mainAnim.Play("Bite");
        
        yield return new WaitForSeconds(0.3f); // 예열 프레임

        breedAnim.speed = 1f;
        mainAnim.speed = 1f;

        Material mat = mainChaTrans.GetChild(0).Find("body").GetComponent<SkinnedMeshRenderer>().material;

        float delay = 2.5f;

        float mapcapLight = 0f;

        // For 2.5 s the main character follows the bitten character's head bone each frame while
        // its matcap light rises to 1 at 2 per second, reaching full after 0.5 s.
        while (delay > 0)
        {
            mapcapLight = Mathf.MoveTowards(mapcapLight, 1f, Time.deltaTime * 2);
            mat.SetFloat(Hash.shader_mapcapLight, mapcapLight);
            mainChaTrans.position = targetBone.position;
            delay -= Time.deltaTime;

            yield return null;
        }

        yield return new WaitForSeconds(2f);


        GameManager.Instance.ShowBlackCurtain();
        yield return new WaitForSeconds(0.5f);

        // SkipUI stops breedOn_Coroutine, which is this coroutine, so nothing after this call
        // would run.
        SkipUI();
    }

    private void SkipUI()
    {
        if (this.breedOn_Coroutine != null)
        {
            StopCoroutine(this.breedOn_Coroutine);
        }

        if ( breedChaTrans != null )
        {
            Destroy(breedChaTrans.gameObject);
        }

        if (this.action != null)
        {
            this.action();
        }

        // Releases the focus that BreedOn_Coroutine set at its start.
        HFramework.Singleton<UI_Control>.Instance.SetShowOn(null);
    }

    public void BiteImpact(int _value)
    {
        HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSound(this.sfx_bite, false, false);
        this.pt_bite.Play();

        
        StartCoroutine(GameManager.Instance.ShakeTrans(this.set_breed.GetChild(0), Vector3.up * 0.2f, 30, 8, null, false, -0.5f));

        set_levelUp.gameObject.SetActive(true);

        UIProgressBar bar = set_levelUp.GetChild(0).GetComponent<UIProgressBar>();// 임시로 0

        // The gauge runs from oldRatio to newRatio across lvUpCount level rollovers, calling
        // RefreshLevel to update the level label.
        GameManager.Instance.GaugeAnimation(bar, 0, 2f, oldRatio, newRatio, lvUpCount, RefreshLevel, 0);
    }

    public void RefreshLevel(long _id, int _value)
    {
        int netLevel = VPlayerManager.Instance.GetMainLevel();

        // Shows the current main level minus _value; with level 7 and a _value of 2 the label
        // reads 5.
        set_levelUp.GetChild(1).GetComponent<UILabel>().text = (netLevel - _value) + "";
    }

}
