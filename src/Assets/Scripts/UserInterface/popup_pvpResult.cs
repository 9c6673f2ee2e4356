/*
 * PvP result popup: Setup stores the outcome and the points before and after the match, and
 * OnStartUI builds the display from those values. It animates the total from the old value to the
 * new one and writes the signed change. It colors the title, labels, arrow and gold sprite with
 * winColor or loseColor.
 */
using UnityEngine;
using HFramework;
using VGameData;

public class popup_pvpResult : MonoBehaviour {

    bool win;
    int beforeRP;
    int afterRP;

    public Color winColor;
    public Color loseColor;

    public void Setup(bool _win, int _beforeRp, int _afterRp)
    {
        win = _win;
        beforeRP = _beforeRp;
        afterRP = _afterRp;
    }

    void OnStartUI()
    {
        UIRefreshManager.Instance.RefreshAutoAcitve(false);

        Transform tr = transform;
        UILabel totalRpLabel = tr.GetChild(0).GetComponent<UILabel>();
        UISprite arrowSprite = totalRpLabel.transform.GetChild(0).GetComponent<UISprite>();
        Transform changeRpObj = tr.GetChild(1);
        UILabel changeRpLabel = changeRpObj.GetChild(0).GetComponent<UILabel>();

        UISprite gold = tr.GetChild(3).GetComponent<UISprite>();
        UILabel title = tr.GetChild(2).GetComponent<UILabel>();

        // Going from 1200 to 1225 gives "+25", and 1225 to 1200 gives "-25" from ToString. No
        // change gives "0" without a sign.
        int deltaRp = afterRP - beforeRP;

        if (deltaRp > 0)
        {
            changeRpLabel.text = "+" + deltaRp.ToString();
        }
        else
        {
            changeRpLabel.text = deltaRp.ToString();
        }

        changeRpObj.gameObject.SetActive(false);

        GameManager.Instance.PointAnimation(totalRpLabel, 0.5f, 0.5f, beforeRP, afterRP, " LP");
        if (win)
        {
            gold.color = winColor;
            GameManager.Instance.ActiveAllChild(gold.transform);
            arrowSprite.flip = UIBasicSprite.Flip.Nothing;
            arrowSprite.color = winColor;
            title.text = Localization.Get("victory");
            title.color = winColor;
            changeRpLabel.color = winColor;
            totalRpLabel.color = winColor;
        }
        else
        {
            gold.color = loseColor;
            GameManager.Instance.HideAllChild(gold.transform);

            // On a loss the arrow points down only when points dropped. With no drop it is hidden.
            if (deltaRp < 0)
            {
                arrowSprite.flip = UIBasicSprite.Flip.Vertically;
            }
            else
            {
                arrowSprite.gameObject.SetActive(false);
            }
            arrowSprite.color = loseColor;
            title.text = Localization.Get("defeated");
            title.color = loseColor;
            changeRpLabel.color = loseColor;
            totalRpLabel.color = loseColor;
        }
    }

    public void OnClick_ShowStatic()
    {
        // Closes the last opened UI before opening the statistics view with this result's win
        // flag.
        UI_Control.Instance.CloseLastUI();
        UI_Control.Instance.UIOn_PvPStatics(win);
    }
}
