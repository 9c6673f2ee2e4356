using UnityEngine;
using System.Collections;

// The game's sounds, on the scene's object tagged "sound": the background music, the effects of the UI and of the
// field (each a clip the scene wires), one-off sounds of the units (a temp sound may interrupt the one before) and
// voices, with the volumes of the options.
public class Sound_manager : MonoBehaviour
{
    public enum eSoundPlayType
    {
        None = 0,
    }

    public const float PauseModeTime = 1f;
    public const float PauseModeVolume = 0.3f;

    public AudioSource source_bgm;
    public AudioSource source_fx;
    public AudioSource source_temp;
    public AudioSource source_voice;

    public AudioClip sfx_openUI;
    public AudioClip sfx_closeUI;
    public AudioClip sfx_pick;
    public AudioClip sfx_getItem;
    public AudioClip sfx_fail;
    public AudioClip sfx_tryUpgrade;
    public AudioClip sfx_upgrade;
    public AudioClip sfx_attackMiss;
    public AudioClip sfx_battleStart;
    public AudioClip sfx_battleEnd;
    public AudioClip sfx_skillCast;
    public AudioClip sfx_teleport;
    public AudioClip sfx_destroyObj;
    public AudioClip sfx_waterDrink;
    public AudioClip sfx_waterPool;

    private float volume_bgm = 1f;
    private float volume_fx = 1f;
    private float volume_voice = 1f;
    private Coroutine pauseMode = null;

    void Awake()
    {
        volume_bgm = PlayerPrefs.GetFloat("Option_Volume_bgm", 0.5f);   // the options' default (UI_Option)
        volume_fx = PlayerPrefs.GetFloat("Option_Volume_sfx", 0.5f);
        volume_voice = PlayerPrefs.GetFloat("Option_Volume_voice", 0.5f);
        if (source_bgm != null)
        {
            source_bgm.loop = true;
            source_bgm.volume = volume_bgm;
        }
    }

    #region BGM

    public void SetBGM(AudioClip _clip)
    {
        if (source_bgm == null || (source_bgm.clip == _clip && source_bgm.isPlaying))
            return;
        source_bgm.clip = _clip;
        PlayBGM();
    }

    public void PlayBGM()
    {
        if (source_bgm == null)
            return;
        source_bgm.loop = true;
        source_bgm.volume = volume_bgm;
        source_bgm.Play();
    }

    // While an active skill shows, the music steps back for a moment.
    public void PauseModeOn()
    {
        if (source_bgm == null)
            return;
        if (pauseMode != null)
            StopCoroutine(pauseMode);
        pauseMode = StartCoroutine(PauseMode_Coroutine());
    }

    private IEnumerator PauseMode_Coroutine()
    {
        source_bgm.volume = volume_bgm * PauseModeVolume;
        yield return new WaitForSeconds(PauseModeTime);
        source_bgm.volume = volume_bgm;
        pauseMode = null;
    }

    #endregion

    #region VOLUME

    public void SetVolume_BGM(float _volume)
    {
        volume_bgm = Mathf.Clamp01(_volume);
        if (source_bgm != null)
            source_bgm.volume = volume_bgm;
    }

    public void SetVolume_Fx(float _volume)
    {
        volume_fx = Mathf.Clamp01(_volume);
    }

    public void SetVolume_Voice(float _volume)
    {
        volume_voice = Mathf.Clamp01(_volume);
    }

    #endregion

    #region ONE-OFF SOUNDS

    // A unit's sound; _loop keeps it on until the next temp sound; _randomPitch is not heard here.
    public void TempSound(AudioClip _clip, bool _loop = false, bool _randomPitch = false, eSoundPlayType _type = eSoundPlayType.None)
    {
        if (_clip == null || source_temp == null)
            return;
        if (_loop)
        {
            source_temp.clip = _clip;
            source_temp.loop = true;
            source_temp.volume = volume_fx;
            source_temp.Play();
            return;
        }
        source_temp.PlayOneShot(_clip, volume_fx);
    }

    // As TempSound, stopping the temp sound that plays.
    public void TempSoundInterrupt(AudioClip _clip, bool _loop = false, bool _randomPitch = false)
    {
        if (source_temp == null)
            return;
        source_temp.Stop();
        TempSound(_clip, _loop, _randomPitch);
    }

    // A voice: _interrupt stops the voice that speaks.
    public void TempSoundVoice(AudioClip _clip, bool _interrupt = true)
    {
        if (_clip == null || source_voice == null)
            return;
        if (!_interrupt && source_voice.isPlaying)
            return;
        source_voice.clip = _clip;
        source_voice.loop = false;
        source_voice.volume = volume_voice;
        source_voice.Play();
    }

    private void Fx(AudioClip _clip)
    {
        if (_clip != null && source_fx != null)
            source_fx.PlayOneShot(_clip, volume_fx);
    }

    public void OpenUI()		{ Fx(sfx_openUI); }
    public void CloseUI()		{ Fx(sfx_closeUI); }
    public void Pick()			{ Fx(sfx_pick); }
    public void GetItem()		{ Fx(sfx_getItem); }
    public void Fail()			{ Fx(sfx_fail); }
    public void TryUpgrade()	{ Fx(sfx_tryUpgrade); }
    public void Upgrade()		{ Fx(sfx_upgrade); }
    public void AttackMiss()	{ Fx(sfx_attackMiss); }
    public void BattleStart()	{ Fx(sfx_battleStart); }
    public void BattleEnd()		{ Fx(sfx_battleEnd); }
    public void SkillCast()		{ Fx(sfx_skillCast); }
    public void Teleport()		{ Fx(sfx_teleport); }
    public void DestroyObj()	{ Fx(sfx_destroyObj); }
    public void WaterDrink()	{ Fx(sfx_waterDrink); }
    public void WaterPool()		{ Fx(sfx_waterPool); }

    #endregion
}
