/*
 * Plays the job-change reveal for one asset ID. The name label is filled at once from the
 * localized key, while the icon keeps its glow sprite. One second later the icon switches to the
 * ID's sprite and the impact set appears. A label particle follows 0.2 seconds later, and the
 * popup closes 1.5 seconds after that.
 */
using UnityEngine;
using System.Collections;
using HFramework;
using GameAsset;

public class UI_ShowJobChangeEf : MonoBehaviour
{
    public ParticleSystem pt_start;
    public Transform set_impact;
    public UISprite spr_jobIcon;
    public UILabel lb_name;

    private void Awake()
    {
    }

    private void OnStartUI()
    {
        spr_jobIcon.spriteName = "ef_glow";
    }

    public void StartEf(int _assetID)
    {
        set_impact.gameObject.SetActive(false);
        // The asset ID doubles as the sprite name and key prefix, so ID 1203 uses sprite "1203"
        // and key "1203_name".
        string spr = _assetID.ToString();
        lb_name.text = Localization.Get(_assetID + "_name", true);
        StartCoroutine(Impact(spr));
    }

    private IEnumerator Impact(string _sprName)
    {
        pt_start.Play();
        Singleton<UI_Control>.Instance.GetSoundObj().TryUpgrade();
        yield return new WaitForSeconds(1f);
        //assume impact
        spr_jobIcon.spriteName = _sprName;
        set_impact.gameObject.SetActive(true);
        set_impact.GetChild(0).GetComponent<ParticleSystem>().Play();
        Singleton<UI_Control>.Instance.GetSoundObj().Upgrade();

        yield return new WaitForSeconds(0.2f);
        lb_name.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1.5f);

        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_JobChangeEf, false);
    }
}
