/*
 * Hides each pressed sign button and, on the second sign press, records the signed state and
 * closes the terms UI; the other two handlers open the terms pages in a browser.
 */
using UnityEngine;

using HFramework;
using VGameData;

public class UI_Terms : MonoBehaviour {
    int cnt = 0;

    public void OnClick_TermsSign() {
        UIButton.current.gameObject.SetActive(false);

        cnt++;
        // Each call increments twice. The first call tests 1 and leaves cnt at 2 without closing;
        // the second call tests 3 and closes.
        if (cnt++ >= 2) {
			Singleton<VUserManager>.Instance.sign = 2;

			PlayerPrefs.SetInt("Signed", 2);

			Singleton<UI_Control>.Instance.CloseUI( eGUISetID.UserTerms, false );
		}
    }

	// 이용약관 보이기.
	public void OnClick_ShowTerms()
	{
		Application.OpenURL("http://terms.example:11501/Html/service/terms/terms.html"); 
	}

	// 개인정보 취급방침 보이기.
	public void OnCLick_ShowPersonalInformationTerms()
	{
		Application.OpenURL("http://terms.example:11501/Html/service/policy/policy.html"); 
	}
}
