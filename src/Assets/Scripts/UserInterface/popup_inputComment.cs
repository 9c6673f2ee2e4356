/*
 * Popup that sends the typed comment text for the unit set by Setup through
 * VRecvUser.ReqUnitBoardWriteText, then closes and refreshes the assessment view.
 */
using UnityEngine;
using HFramework.Net;
using VGameData;
using HFramework;

public class popup_inputComment : MonoBehaviour
{
    int aID;

    public void Setup(int _aID)
    {
        this.aID = _aID;
    }

    public void OnClick_CommentDone()
    {
        UILabel label = transform.GetChild(0).GetChild(0).GetComponent<UILabel>();

        // Empty text shows an error popup and sends nothing.
        if (label.text.Length <= 0)
        {
            CommonPopupManager.Instance.SimpleError("error_emptyComment");
            return;
        }

        // Both callbacks close the popup and refresh, whether or not the request succeeded.
        VRecvUser.ReqUnitBoardWriteText(aID, label.text, delegate (NetPackage package)
                {
                    UI_Control.Instance.CloseUI(eGUISetID.Popup_inputComment);
                    UI_Control.Instance.UIOn_RefreshAssess();
                }, delegate (NetPackage package)
                {
                    UI_Control.Instance.CloseUI(eGUISetID.Popup_inputComment);
                    UI_Control.Instance.UIOn_RefreshAssess();
                });
    }
}
