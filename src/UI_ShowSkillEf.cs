/*
 * Plays a skill upgrade outcome. StartEf hides both result sets, sets the skill sprite, writes the
 * text into the matching set's Label child, then starts the coroutine. After 1.5 seconds the
 * success or fail set appears with its first child particle. Success steps the level label from
 * gray to gold and plays the upgrade sound. Failure shakes the sprite and plays the fail sound.
 * The popup closes one second after either branch.
 */
using UnityEngine;
using System.Collections;
using HFramework;

public class UI_ShowSkillEf : MonoBehaviour
{
    public ParticleSystem pt_start;
    public Transform set_success;
    public Transform set_fail;
    public UISprite spr;
    public UILabel lb_level;

    private void Awake()
    {
    }

    private void OnStartUI()
    {
        set_fail.gameObject.SetActive(false);
        set_success.gameObject.SetActive(false);
    }

    public void StartEf(bool _success, string _resName, int _newLevel, string _txt)
    {
        set_fail.gameObject.SetActive(false);
        set_success.gameObject.SetActive(false);
        spr.spriteName = _resName;
        if (_success)
        {
            set_success.Find("Label").GetComponent<UILabel>().text = _txt;
        }
        else
        {
            set_fail.Find("Label").GetComponent<UILabel>().text = _txt;
        }

        StartCoroutine(Impact(_success, _newLevel));
    }

    private IEnumerator Impact(bool _success, int _newLevel)
    {
        pt_start.Play();
        Singleton<UI_Control>.Instance.GetSoundObj().TryUpgrade();
        if (_success)
        {
            if (_newLevel > 0)
            {
                lb_level.gameObject.SetActive(true);
                // Before the reveal, a success shows the previous level in gray, so a _newLevel of
                // 3 reads LV.2 at first; a level of 0 or less hides the label.
                lb_level.text = "LV." + (_newLevel - 1).ToString();
            }
            else
            {
                lb_level.gameObject.SetActive(false);
            }
            lb_level.color = Color.gray;

            yield return new WaitForSeconds(1.5f);
            set_success.gameObject.SetActive(true);
            set_success.GetChild(0).GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.2f);
            
            if (_newLevel > 0)
            {
                set_success.GetChild(2).GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(0.2f);

                // The label is hidden for one frame, then shown again already gold with the new
                // level, e.g. LV.3.
                lb_level.gameObject.SetActive(false);
                yield return null;
                lb_level.gameObject.SetActive(true);
                lb_level.color = new Color(1.0f, 0.8f, 0.1f, 1.0f);
                lb_level.text = "LV." + _newLevel;
            }
            Singleton<UI_Control>.Instance.GetSoundObj().Upgrade();
        }
        else
        {
            if (_newLevel > 0)
            {
                lb_level.gameObject.SetActive(true);
                // A failure leaves the level unchanged, so the gray label shows _newLevel itself
                // rather than one less.
                lb_level.text = "LV." + _newLevel;
                lb_level.color = Color.gray;
            }
            else
            {
                lb_level.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(1.5f);

            set_fail.gameObject.SetActive(true);
            set_fail.GetChild(0).GetComponent<ParticleSystem>().Play();
            // The shake runs as its own coroutine, so the one-second wait below starts at once
            // instead of waiting for the shake to end.
            StartCoroutine(GameManager.Instance.ShakeTrans(spr.transform, new Vector3(40, 0, 0), 40, 30));

            Singleton<UI_Control>.Instance.GetSoundObj().Fail();
        }
        yield return new WaitForSeconds(1f);

        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_GetSkillEf, false);
    }
}
