/*
 * Popup that lets the player pick a 1 to 5 star rating for the unit set by Setup and sends it
 * through VRecvUser.ReqUnitBoardRating. OnStartUI resets the grade to 5, and the add and decrease
 * buttons step it within that range. Every change updates the star sprite and the label together.
 */
using UnityEngine;
using HFramework.Net;
using VGameData;
using HFramework;

public class popup_CharacterRate : MonoBehaviour {

    UISprite star;
    UILabel gradeLabel;
    int grade;
    int aID;

    void Awake()
    {
        // Child paths are fixed: the star is at child 1/0 and the grade label at child 1/3 of this
        // popup.
        this.star = this.transform.GetChild(1).GetChild(0).GetComponent<UISprite>();
        this.gradeLabel = this.transform.GetChild(1).GetChild(3).GetComponent<UILabel>();
    }

    public void OnStartUI()
    {
        this.grade = 5;
        this.star.spriteName = "gradeL_" + this.grade;
        this.gradeLabel.text = this.grade.ToString();
    }

    public void Setup(int _aID)
    {
        this.aID = _aID;
    }

    public void OnClick_Confirm()
    {
        // The success and failure callbacks are identical: the popup closes and the assessment
        // view refreshes either way.
        VRecvUser.ReqUnitBoardRating(this.aID, this.grade, delegate (NetPackage package)
        {
            UI_Control.Instance.CloseUI(eGUISetID.Popup_CharacterRate);
            UI_Control.Instance.UIOn_RefreshAssess();
        }, delegate (NetPackage package)
        {
            UI_Control.Instance.CloseUI(eGUISetID.Popup_CharacterRate);
            UI_Control.Instance.UIOn_RefreshAssess();
        });
    }

    public void OnClick_Add()
    {
        this.grade = Mathf.Min(5, this.grade + 1);
        this.star.spriteName = "gradeL_" + this.grade;
        this.gradeLabel.text = this.grade.ToString();
    }

    public void OnClick_Dec()
    {
        this.grade = Mathf.Max(1, this.grade - 1);
        this.star.spriteName = "gradeL_" + this.grade;
        this.gradeLabel.text = this.grade.ToString();
    }
}
