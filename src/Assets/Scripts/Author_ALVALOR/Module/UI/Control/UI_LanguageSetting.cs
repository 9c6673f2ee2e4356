/*
 * Builds a language picker with one button per key in GameManager's languageDic, laid out in a
 * grid by index. A check mark goes on the button whose dictionary value equals the active
 * Localization.language. Clicking a button switches the language to that key's value and stores
 * the key as the language code. It then moves the check mark from the previous button and sends
 * RefreshUI to the object tagged "ui".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_LanguageSetting : MonoBehaviour
{
    #region PRIVATE MEMBER

    private Transform myTransform;

    private int maxLocale;
    /// <summary>
    /// Button that currently shows the check mark. SetIcon and OnClick_Language set it so the next
    /// click can turn its mark off.
    /// </summary>
    private Transform beforeTrans;

    #endregion

    #region INSPECTOR PUBLIC

    public GameObject bt_Locale;

	#endregion

	void Awake ()
    {
        myTransform = transform;
        
		GameManager.Instance.SetLanguage();

		// The keys are copied into a list so index i names the i-th button. SetIconArrayPosXY
		// places each button by that same index.
		List<string> LanguageKeyList = new List<string>(GameManager.Instance.languageDic.Keys);
		maxLocale = GameManager.Instance.languageDic.Count;

        GameObject parent = myTransform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < maxLocale; i++)
        {
            Transform locale = NGUITools.AddChild(parent, bt_Locale).transform;
            EventDelegate.Add(locale.GetComponent<UIButton>().onClick, OnClick_Language);
			locale.name = LanguageKeyList[i];
            SetIcon(locale, i);
            locale.localPosition = GameManager.Instance.SetIconArrayPosXY(maxLocale, 4, i, 240, 76);
        }
	}

	public void SetIcon(Transform _trans, int i)
    {
		UISprite icon_language	= _trans.GetChild(0).GetComponent<UISprite>();
		UISprite icon_flag		= _trans.GetChild(1).GetComponent<UISprite>();

		string locale = string.Empty;
		// Any key containing "CN" shares the "CN" flag sprite, while the language icon still uses
		// the full key name.
		if (_trans.name.Contains("CN"))
			locale = "CN";
		else
			locale = _trans.name;

		icon_language.spriteName	= "icon_language_" + _trans.name;
		icon_flag.spriteName		= "icon_flag_" + locale;
	
		if(Localization.language == GameManager.Instance.languageDic[_trans.name])
		{
			_trans.GetChild(3).GetChild(0).gameObject.SetActive(true);
            beforeTrans = _trans;
		}
		else
		{
			_trans.GetChild(3).GetChild(0).gameObject.SetActive(false);
		}

    }
    
	public void OnClick_Language()
    {
        string temp = UIButton.current.gameObject.name;
		// Each button is named after its languageDic key, so its name looks up the locale value to
		// apply.
		string locale = GameManager.Instance.languageDic[temp];
        Localization.language = locale;
        HFramework.Singleton<VGameData.VGameSetting>.Instance.SetLanguageCode(temp);

        beforeTrans.Find("Toggle").GetChild(0).gameObject.SetActive(false);
        UIButton.current.transform.Find("Toggle").GetChild(0).gameObject.SetActive(true);

        beforeTrans = UIButton.current.transform;
        GameObject.FindWithTag("ui").SendMessage("RefreshUI", SendMessageOptions.DontRequireReceiver);
	}

    public void OnClick_Confirm()
    {
        HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.LanguageSetup);
    }
}
