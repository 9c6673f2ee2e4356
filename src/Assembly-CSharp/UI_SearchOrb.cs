/*
 * Plays the soul-search cutscene. SearchOn activates the object, which makes OnEnable lock player
 * control, and starts SearchOn_Coroutine. The coroutine clears other UI, restarts the orb, loads
 * the main character once, plays its SearchOrb animation while fading in the matcap light, and
 * grows the orb for three seconds before SkipUI hides everything and opens the soul-search UI.
 * Animation events from the character call OrbImpact: event 0 starts the grab effect and sound,
 * and event 1 breaks the orb and starts RegenSoul_Coroutine, which plays one soul burst per
 * scouted character. Every event shakes the camera child.
 */
using System.Collections;
using UnityEngine;
using VGameData;

/// <summary>
/// 소울 서치 연출
/// </summary>
public class UI_SearchOrb : MonoBehaviour
{
    private Transform myTransform;
    public ParticleSystem orb;
    public ParticleSystem pt_destroy;
    
    public Texture toon_cha;
    public Transform ground;

    /// <summary>
    /// Particle main modules are Unity structs that write straight through to their particle
    /// system, so the copies cached in Awake can be set later and still take effect.
    /// </summary>
    private ParticleSystem.MainModule orbModule;
    private ParticleSystem.MainModule soulModule;

    /// <summary>
    /// Loaded lazily by the first search and then reused on every later run. OnDisable hides it.
    /// </summary>
    private Transform mainChaTrans = null; // 브리드실에서 사용하는 아이템만 포함된 캐릭터 트랜스폼

    private Coroutine coroutine;
    /// <summary>
    /// One 0.5-second wait object is shared by every yield in the search sequence.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(0.5f);

	public ParticleSystem pt_grab;
	public AudioClip sfx_orb;
	public ParticleSystem pt_soul;

    void Awake()
    {
        myTransform = transform;
        orbModule = orb.main;
        soulModule = pt_soul.main;
    }

    void OnEnable()
    {
        GameObject chaMgrObj = GameObject.FindWithTag("Player");
        if (chaMgrObj != null)
            chaMgrObj.SendMessage("DisableControl", true, SendMessageOptions.DontRequireReceiver);

        // Registers this transform as the currently shown object. SkipUI resets it to null.
        UI_Control.Instance.SetShowOn(myTransform);
    }

    void OnDisable()
    {
        GameObject chaMgrObj = GameObject.FindWithTag("Player");
        if (chaMgrObj != null)
            chaMgrObj.SendMessage("DisableControl", false, SendMessageOptions.DontRequireReceiver);

        // Hiding the character here means it only appears while the cutscene object is active.
        mainChaTrans.gameObject.SetActive(false);
    }

    public void SearchOn()
    {
        gameObject.SetActive(true);

        // The handle is kept so SkipUI can stop the sequence.
        coroutine = StartCoroutine(SearchOn_Coroutine());
    }

    /// <summary>
    /// Waits _delay seconds, then moves the child camera's field of view from _start to _target at
    /// _speed degrees per second. MoveTowards clamps at the target, so the loop ends exactly on it:
    /// 60 to 40 at speed 20 takes one second.
    /// </summary>
    IEnumerator CamMove(float _delay, float _start, float _target, int _speed)
    {
        yield return new WaitForSeconds(_delay);

        Camera cam = myTransform.GetChild(0).GetComponent<Camera>();

        float startFov = _start;
        float targetFov = _target;
        cam.fieldOfView = startFov;

        while (startFov != targetFov)
        {
            startFov = Mathf.MoveTowards(startFov, targetFov, Time.deltaTime * _speed);
            cam.fieldOfView = startFov;
            yield return null;
        }
    }

    IEnumerator SearchOn_Coroutine()
    {
        ground.gameObject.SetActive(false);

        UI_Control.Instance.CloseAllUI();
        var dimdObject = GameObject.FindWithTag("ui");
        dimdObject.SendMessage("UnuseUIOff", true, SendMessageOptions.DontRequireReceiver);

        GameManager.Instance.ShowBlackCurtain();

        // Stops the orb and clears any leftover destroy effect from a previous run before the
        // pause, so the orb restarts small at 0.4.
        orb.Stop();
        pt_destroy.Stop();
        pt_destroy.Clear();        
        yield return wait;        
        orbModule.startSize = 0.4f;
        orb.Play();

        ground.gameObject.SetActive(true);

        // The character is built only once. It is parented here and placed at one of two offsets
        // depending on the user's sex type. The AnimationListener routes the model's animation
        // events to OrbImpact.
        if (mainChaTrans == null)
        {
            mainChaTrans = CharacterManager.Instance.LoadBreedCha(VPlayerManager.Instance.GetMainUnit().GetResName());
            mainChaTrans.parent = myTransform;
            mainChaTrans.rotation = Quaternion.identity;

            if (VUserManager.Instance.GetSexType() == 0)
                mainChaTrans.localPosition = new Vector3(0, 0, 0.5f);
            else
                mainChaTrans.localPosition = new Vector3(0, 0.08f, 0.35f);

            Transform childTrans = mainChaTrans.GetChild(0);
            childTrans.localRotation = Quaternion.Euler(0, 180, 0);

            AnimationListener listener = childTrans.gameObject.AddComponent<AnimationListener>();
            listener.onEvent = OrbImpact;
        }
        mainChaTrans.gameObject.SetActive(true);

        Animator mainAnim = mainChaTrans.GetChild(0).GetComponent<Animator>();
        // A near-zero speed almost freezes the SearchOrb pose through the next half-second wait;
        // it is set back to 1 afterwards.
        mainAnim.speed = 0.02f;
        mainAnim.Play("SearchOrb");

        float mapcapLight = 0;
        // Renderer.material returns this renderer's own material instance, so the matcap changes
        // affect only this character.
        Material mat = mainChaTrans.GetChild(0).Find("body").GetComponent<SkinnedMeshRenderer>().material;
        mat.SetFloat(Hash.shader_mapcapLight, mapcapLight);
        mat.SetTexture(Hash.shader_matcapColor, toon_cha);

        yield return wait;

        mainAnim.speed = 1;
        // Raises the matcap light from 0 to 1 at two units per second, which takes about half a
        // second.
        while (mapcapLight < 1)
        {
            mapcapLight = Mathf.MoveTowards(mapcapLight, 1, Time.deltaTime * 2);
            mat.SetFloat(Hash.shader_mapcapLight, mapcapLight);
            yield return null;
        }

        int soulCount = VUserManager.Instance.GetScoutCharCnt();
        float targetSize = 0.6f;

        // The orb grows to 0.6 for zero or one scouted soul and to 1.2 for more than one.
        if (soulCount > 1)
        {
            targetSize = 1.2f;
        }

        float curSize = 0.2f;
        float delay = 0;
        // Size grows at one unit per second from 0.2, reaching 0.6 after 0.4 s or 1.2 after 1.0 s,
        // then holds until three seconds have passed.
        while (delay < 3)
        {
            yield return null;
            delay += Time.deltaTime;
            curSize = Mathf.MoveTowards(curSize, targetSize, Time.deltaTime * 1.0f);
            orbModule.startSize = curSize;
        }

        SkipUI();
    }

    void SkipUI()
    {
        // Deactivating first triggers OnDisable, which gives control back and hides the character,
        // before the soul-search UI opens.
        gameObject.SetActive(false);
        UI_Control.Instance.UIOn_SoulSearch();
        if (coroutine != null)
        { 
		    StopCoroutine(coroutine);
        }
        UI_Control.Instance.SetShowOn(null);
    }

    /// <summary>
    /// 실질적 타격 연출
    /// </summary>
    public void OrbImpact(int _value)
    {
        // Event 0 is the grab and event 1 the break. Any other value only shakes the camera.
        switch (_value)
        {
            case 0:
			    pt_grab.Play();

			    UI_Control.Instance.GetSoundObj().TempSound(sfx_orb);
                break;
            case 1:
                orb.Stop();
			    pt_grab.Stop();
                pt_destroy.Play();

				StartCoroutine(RegenSoul_Coroutine());
                Transform rightEff = CharacterManager.Instance.GetRightHand(mainChaTrans);
                break;
        }

		// Every event, whatever its value, shakes the camera child upward.
		StartCoroutine(GameManager.Instance.ShakeTrans(myTransform.GetChild(0), Vector3.up * 0.2f, 30, 8));
    }

    IEnumerator RegenSoul_Coroutine()
    {
        int soulCount = VUserManager.Instance.GetScoutCharCnt();

        // Plays one burst per scouted soul, one frame apart. Grade 3 or higher uses a yellow start
        // color and effect child 1; lower grades use cyan and child 0. With grades 1 then 4, a
        // cyan burst is followed by a yellow one.
        for (int i = 0; i < soulCount; i++)
        {
            yield return null;
            int grade = VUserManager.Instance.GetScoutGrade(i);
            if (grade >= 3)
            {
                soulModule.startColor = Color.yellow;
                pt_soul.transform.GetChild(0).gameObject.SetActive(false);
                pt_soul.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                soulModule.startColor = Color.cyan;
                pt_soul.transform.GetChild(0).gameObject.SetActive(true);
                pt_soul.transform.GetChild(1).gameObject.SetActive(false);
            }

            pt_soul.Play();
        }
    }
}
