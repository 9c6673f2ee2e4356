/*
 * Plays a two-stage item effect. It starts a particle with the try-upgrade sound, then 1.5 seconds
 * later an impact particle with the upgrade sound, and 0.5 seconds after that it finishes.
 */
using UnityEngine;
using System.Collections;
using HFramework;

public class UI_ShowItemEf : MonoBehaviour
{
    public ParticleSystem pt_start;
    public ParticleSystem pt_impact;

    private void Awake()
    {
    }

    private void OnStartUI()
    {
    }

    public void StartEf(System.Action _action)
    {
        StartCoroutine(Impact(_action));
    }

    private IEnumerator Impact(System.Action _action)
    {
        pt_start.Play();
        Singleton<UI_Control>.Instance.GetSoundObj().TryUpgrade();
        yield return new WaitForSeconds(1.5f);
        //assume impact
        pt_impact.Play();
        Singleton<UI_Control>.Instance.GetSoundObj().Upgrade();
        yield return new WaitForSeconds(0.5f);

        // The callback runs before the Popup_GetItemEf popup closes; a null callback throws here,
        // so CloseUI is never reached.
        _action.Invoke();
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_GetItemEf, false);
    }
}
