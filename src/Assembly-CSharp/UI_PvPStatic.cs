/*
 * Runs the post-match PvP result screen. Awake adds four hidden slots to each of two grid columns.
 * Start runs Show, which reveals one slot pair every 0.1 s, shows the close hint after 1.5 s, and
 * then waits for any key to call CloseUI. CloseUI clears PvP data and sends the player back to
 * camp. OnStartUI has the PvP manager run its damage calculation, then SetPvPStaticInfo picks
 * victory or defeat and fills both scoreboards. SetScoreBoard fills each slot through
 * SetStaticInfo and, on the winning board, marks the top-damage unit as MVP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VGameData;

public class UI_PvPStatic : MonoBehaviour
{
    private Transform myTransform;
    private Transform staticsGrid;
    public GameObject bt_static;

    /// <summary>
    /// OffIndicateColor tints unlit kill points, and DeadIndicateColor tints the portrait of a dead
    /// unit. The kill and alive colors are fixed to red and white.
    /// </summary>
    public Color OffIndicateColor;
    public Color DeadIndicateColor;
    private Color KillIndicateColor = Color.red;
    private Color AliveIndicateColor = Color.white;

    /// <summary>
    /// Result flag. Positive means victory and negative means defeat. Zero decides by whether
    /// CharacterContainer still counts any allies.
    /// </summary>
    public int isWin;

    void Awake()
    {
        myTransform = transform;
        staticsGrid = myTransform.GetChild(0);

        // 전투 스태틱
        for (int index = 0; index < 4; index++)
        {
            // Column 0 holds the ally slots and column 1 the opponent slots. The four slots per
            // column match the four indexes SetScoreBoard walks.
            GameObject temp_a = NGUITools.AddChild(staticsGrid.GetChild(0).gameObject, bt_static);
            GameObject temp_b = NGUITools.AddChild(staticsGrid.GetChild(1).gameObject, bt_static);
            temp_a.SetActive(false);
            temp_b.SetActive(false);
        }
    }

    void Start()
    {
        StartCoroutine(Show());
        UIRefreshManager.Instance.RefreshAutoAcitve(false);
    }

    IEnumerator Show()
    {
        Transform setA = staticsGrid.GetChild(0);
        Transform setB = staticsGrid.GetChild(1);
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        // Reveals by setA's child count and assumes setB has at least as many slots.
        for (int index = 0; index < setA.childCount; index++)
        {
            yield return wait;
            setA.GetChild(index).gameObject.SetActive(true);
            setB.GetChild(index).gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1.5f);
        transform.Find("txt_close").gameObject.SetActive(true);

        // Polls once per frame and leaves after the first key press, so CloseUI runs only once.
        while (true)
        {
            if (Input.anyKeyDown)
            {
                CloseUI();
                break;
            }
            yield return null;
        }
    }

    public void OnStartUI()
    {
        VPvPManager.Instance.CalcDmgStatic();

        SetPvPStaticInfo();
    }

    /// <summary>
    /// Needs an object tagged Player that carries a Player component. If either is missing, it logs
    /// an error and returns before clearing any PvP data.
    /// </summary>
    private void CloseUI()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Debug.LogError("not found player game object, Check to tag name argument");
            return;
        }

        var ortEntity = player.GetComponent<Player>();
        if (ortEntity == null)
        {
            Debug.LogError("not found player Component, Check game object");
            return;
        }

        VPvPManager.Instance.ClearData();
        ortEntity.ComebackCamp();
    }

    public void SetPvPStaticInfo()
    {
        var allyUnitList = VPlayerManager.Instance.GetPartyList();
        var opponentUnitList = VPvPManager.Instance.OpponentUnitList;

        Transform trans = myTransform.GetChild(1);
        var resultText = trans.GetComponent<UILabel>();

        // With isWin at 0, the outcome comes from whether any allies remain.
        if(isWin == 0)
        {
            if (CharacterContainer.Instance.GetAlliesCount() > 0)
            {
                resultText.text = Localization.Get("victory");

                trans.GetChild(0).gameObject.SetActive(true);
                trans.GetChild(1).gameObject.SetActive(false);

                // Argument order is (win, ally). On victory the ally column gets the winner flag
                // and the MVP mark.
                SetScoreBoard(true, true, VUserManager.Instance.GetNickName(), allyUnitList);
                SetScoreBoard(false, false, VPvPManager.Instance.pvpInfo.nickName, opponentUnitList);
            }
            else
            {
                resultText.text = Localization.Get("defeated");

                trans.GetChild(0).gameObject.SetActive(false);
                trans.GetChild(1).gameObject.SetActive(true);

                // On defeat the opponent fills the opponent column with win set, so the MVP mark
                // goes to the opponent's side. The player's own board is not marked.
                SetScoreBoard(true, false, VPvPManager.Instance.GetOpponentNickName(), opponentUnitList);
                SetScoreBoard(false, true, VUserManager.Instance.GetNickName(), allyUnitList);
            }
        }
        else if(isWin > 0)
        {
            resultText.text = Localization.Get("victory");

            trans.GetChild(0).gameObject.SetActive(true);
            trans.GetChild(1).gameObject.SetActive(false);

            SetScoreBoard(true, true, VUserManager.Instance.GetNickName(), allyUnitList);
            SetScoreBoard(false, false, VPvPManager.Instance.pvpInfo.nickName, opponentUnitList);
        }
        else
        {
            resultText.text = Localization.Get("defeated");

            trans.GetChild(0).gameObject.SetActive(false);
            trans.GetChild(1).gameObject.SetActive(true);

            SetScoreBoard(true, false, VPvPManager.Instance.GetOpponentNickName(), opponentUnitList);
            SetScoreBoard(false, true, VUserManager.Instance.GetNickName(), allyUnitList);
        }
    }

    /// <summary>
    /// The ally flag selects name label child 3 or 4 and grid column 0 or 1. The win flag only
    /// decides whether an MVP is marked.
    /// </summary>
    private void SetScoreBoard(bool win, bool ally, string _userName, List<VPlayerUnit> _unitList)
    {
        UILabel userName = ally ? myTransform.GetChild(3).GetComponent<UILabel>() : myTransform.GetChild(4).GetComponent<UILabel>();
        userName.text = _userName;

        Transform staticSet = ally ? staticsGrid.GetChild(0) : staticsGrid.GetChild(1);

        int topDmg = 0;
        int mvpIndex = 0;
        for (int index = 0; index < 4; index++)
        {
            Transform spaceTrans = staticSet.GetChild(index);

            // Slots beyond the unit count show the empty placeholder (child 1) instead of the unit
            // form (child 0).
            if (_unitList.Count <= index)
            {
                spaceTrans.GetChild(0).gameObject.SetActive(false);
                spaceTrans.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                spaceTrans.GetChild(0).gameObject.SetActive(true);
                spaceTrans.GetChild(1).gameObject.SetActive(false);

                var report = VPvPManager.Instance.GetPvPReportNode(_unitList[index].GetUniqID());
                bool isDead = VPvPManager.Instance.IsDeadCha(_unitList[index].GetUniqID());

                if (report != null)
                {
                    // Only a strictly higher damage replaces the leader, so ties keep the earlier
                    // slot. With damages 120, 300, 300, mvpIndex ends at 1. With no reports or
                    // all-zero damage it stays at slot 0.
                    if (topDmg < report.Damage)
                    {
                        topDmg = report.Damage;
                        mvpIndex = index;
                    }
                }

                SetStaticInfo(spaceTrans, _unitList[index], report, isDead);
            }
        }

        if (win)
        {
            SetMVPMark(staticSet.GetChild(mvpIndex));
        }
    }

    /// <summary>
    /// Fills one slot's form: name, level, job, portrait, grade, damage gauge, kill points and dead
    /// state. It hides the MVP text first, so only the later SetMVPMark call can show it.
    /// </summary>
    private void SetStaticInfo(Transform _staticTrans, VPlayerUnit _unit, VPvPManager.VDamageReportNode _report, bool isDead)
    {
        Transform formTrans = _staticTrans.GetChild(0);

        UISprite jobSpr = formTrans.Find("icon_job").GetComponent<UISprite>();
        UITexture charSpr = formTrans.Find("icon_cha").GetComponent<UITexture>();
        Transform chaStatus = formTrans.Find("set_status");
        UILabel nameLabel = chaStatus.GetChild(0).GetComponent<UILabel>();
        UILabel levelLabel = chaStatus.GetChild(1).GetComponent<UILabel>();
        UISprite gradeSpr = chaStatus.GetChild(2).GetComponent<UISprite>();

        Transform scoreStatus = formTrans.GetChild(1);
        UILabel label_num = scoreStatus.GetChild(0).GetChild(2).GetComponent<UILabel>();
        UIProgressBar gauge_num = scoreStatus.GetChild(0).GetComponent<UIProgressBar>();

        Transform kill_checker = formTrans.Find("point_kill");
        Transform dead_checker = formTrans.Find("icon_dead");

        Transform mvp_checker = formTrans.Find("txt_mvp");
        mvp_checker.gameObject.SetActive(false);

        string unitName = string.Empty;

        unitName = _unit.GetChaNameString();

        // Hero-type units on the enemy side are labelled with the opponent's nickname instead of
        // the character name.
        if (_unit.IsEnemyCamp && _unit.m_Data.m_humanType == eHumanType.HeroHuman)
        {
            unitName = VPvPManager.Instance.GetOpponentNickName();
        }
        nameLabel.text = unitName;
        levelLabel.text = _unit.GetLevelString();

        jobSpr.spriteName = _unit.m_AssetJob.ID.ToString();
        charSpr.mainTexture = VPlayerManager.Instance.GetPortrait(_unit.GetResName());
        gradeSpr.spriteName = "grade_" + _unit.GetGrade();

        // A unit with no damage report shows 0 damage, an empty gauge and every kill point unlit.
        if (_report == null)
        {
            label_num.text = "0";
            gauge_num.value = 0;

            for (int index = 0; index < kill_checker.childCount; index++)
            {
                UISprite kill_point = kill_checker.GetChild(index).GetComponent<UISprite>();
                if (kill_point == null)
                {
                    continue;
                }

                kill_point.color = OffIndicateColor;
            }
        }
        else
        {
            GameManager.Instance.PointAnimation(label_num, 0.5f, 0.7f, 0, _report.Damage);

            // The gauge is this unit's share of the highest damage dealt. For example, 450 against
            // a top of 900 gives 0.5, and the top dealer itself gets 1.
            float dmgPer = (float)_report.Damage / VPvPManager.Instance.GetHighestDeal;
            GameManager.Instance.GaugeAnimation(gauge_num, 0.5f, 0.7f, 0, dmgPer);
            // The gauge value is also set directly to the final ratio, so it ends there once the
            // animation is done.
            gauge_num.value = dmgPer;

            for (int index = 0; index < kill_checker.childCount; index++)
            {
                UISprite kill_check = kill_checker.GetChild(index).GetComponent<UISprite>();
                if (kill_check == null)
                {
                    continue;
                }

                // Lights the first KillCount points red and leaves the rest off. With KillCount 2
                // and three points, two are red and one is off. Counts above the point total light
                // them all.
                if (index < _report.KillCount)
                {
                    kill_check.color = KillIndicateColor;
                }
                else
                {
                    kill_check.color = OffIndicateColor;
                }
            }
        }

        // Dead units get a tinted portrait and the dead icon. Living units are reset to white,
        // which clears any tint a reused slot may carry.
        if (isDead)
        {
            charSpr.color = DeadIndicateColor;
            dead_checker.gameObject.SetActive(true);
        }
        else
        {
            charSpr.color = AliveIndicateColor;
            dead_checker.gameObject.SetActive(false);
        }
    }

    private void SetMVPMark(Transform _staticTrans)
    {
        Transform mvp_checker = _staticTrans.GetChild(0).Find("txt_mvp");
        mvp_checker.gameObject.SetActive(true);
    }
}
