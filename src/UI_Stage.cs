/*
 * Drives the in-stage HUD built on NGUI: party portraits with drag-to-reorder, the active-skill
 * highlight, stage title, quick-move shortcuts, skill and tile messages, boss HP, the turn
 * counter, the battle-order strip, follow icons, name cards, floating status text, damage numbers
 * and per-unit HP gauges. Most widgets are pooled: a method first reuses an inactive child of its
 * set_ container and only clones the matching og_ or bt_ prefab when none is free. The battleMode
 * flag, changed only through SetBattleMode, decides which panels show and blocks portrait dragging
 * and the pause button outside battle. Awake must run first, because it caches the tagged Player
 * and the battle-order mark that later calls use.
 */
using Assets.script.Turn;
using GameAsset;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VGameData;

public class UI_Stage : MonoBehaviour
{
    /// <summary>
    /// Portrait prefab; SetPortraits and SetPortrait clone it under set_portrait, which holds at
    /// most four through SetPortrait.
    /// </summary>
    public GameObject og_portrait;
    /// <summary>
    /// HP gauge prefab pooled under set_hpGauge, where a child named "0" is free and one named "1"
    /// is in use.
    /// </summary>
    public GameObject og_hpGauge;
    /// <summary>
    /// Prefabs cloned under set_followIcon, set_nameCard, set_statusCard and set_damage when those
    /// containers have no inactive child to reuse.
    /// </summary>
    public Transform og_followIcon,og_nameCard,og_statusCard,og_numDamage;
    public Transform baseUI,set_hpGauge,set_portrait,set_damage,set_followIcon,set_nameCard,set_statusCard;

    private string txt_skillState = string.Empty;

    /// <summary>
    /// Found by the "Player" tag in Awake; receives reorder requests, skill casts and auto-explore
    /// stops from this HUD.
    /// </summary>
    private Player script_player;

    public AudioClip sfx_title;
    public Transform set_stageTitle,set_moveShortCut,set_overKill;
    public GameObject bt_moveShortCut;

    public Transform set_skillMsg,set_battleOrder;
    public GameObject bt_battleOrder,txt_skillMsg;
    /// <summary>
    /// Character whose skill messages are listed now; a message for another ID clears the list, and
    /// HideSkillMsg resets it to 0.
    /// </summary>
    private long curSkillChaUniqID = 0;
    public Transform set_skillPortrait;

    public UIProgressBar gauge_bossHp;

    public Transform ef_activePortrait;

    /// <summary>
    /// Pending auto-hide timer for skill messages; ShowSkillMsg stops it before each new message so
    /// only the latest timer hides the list.
    /// </summary>
    private Coroutine skillMsgCoroutine;
    public Transform set_battleStart;

    private Color allyColor = Color.green,enemyColor = Color.red;
    /// <summary>
    /// Read by PressPortrait, ChangePosition_Coroutine, UIOn_Pause and UnuseUIOff; written only by
    /// SetBattleMode.
    /// </summary>
    private bool battleMode;

    public Transform set_turn;
    /// <summary>
    /// Mark in the battle-order strip, tinted green or red by RefreshBattleOrderUI for whoever acts
    /// first.
    /// </summary>
    private UISprite ef_mark;
    /// <summary>
    /// Set when a follow icon is shown so HideAllFollowIcon can skip the work when none is up.
    /// </summary>
    private bool helpMarkOn;

    /// <summary>
    /// One entry per running FlowCard, by unit ID; the count of matching entries staggers new cards
    /// for the same unit.
    /// </summary>
    List<long> followMsgUniqID = new List<long>();

    void Awake()
    {
        // Throws if no object tagged "Player" with a Player component exists, and every
        // player-facing call below relies on this reference.
        script_player = GameObject.FindWithTag("Player").GetComponent<Player>();

        // Base UI starts hidden; MainUIOn fades it in after the stage title.
        baseUI.gameObject.SetActive(false);

        // The font material is shared, so raising its render queue to 4000 makes every text using
        // this font draw after the default opaque and transparent queues.
        og_nameCard.GetChild(0).GetComponent<TextMesh>().font.material.renderQueue = 4000;

        ef_mark = set_battleOrder.Find("ef_mark").GetComponent<UISprite>();

        // The highlight's skill icon triggers the same press handler as the skill button on each
        // portrait.
        EventDelegate.Add(ef_activePortrait.GetChild(0).GetComponent<UIDragSimple>().onPress, OnPress_SkillStart);
    }

    void Start()
    {
        UIRefreshManager.Instance.ShowSideMenu(true);
        UIRefreshManager.Instance.RefreshMainLv();
        UIRefreshManager.Instance.GetItemShotcut();
        UIRefreshManager.Instance.ShowTopMenu(true);

        // Shows the crystal notification dot once when the scene starts; UnuseUIOff refreshes it
        // again when the UI returns.
        RefreshDotIcon();
    }

    /// <summary>
    /// 기본 UI On/Off
    /// </summary>
    public void MainUIOn(bool _on)
    {
        UIPanel panel = baseUI.GetComponent<UIPanel>();
        if (_on)
            GameManager.Instance.PanelFadeIn(panel, 3);
        else
            GameManager.Instance.PanelFadeOut(panel, 3);
    }

    /// <summary>
    /// 시작시 또는 팀원 완전 갱신때 초상화
    /// </summary>
    public void SetPortraits(List<VPlayerUnit> partyUnitList)
    {
        int dataCount = partyUnitList.Count;

        for (int i = 0; i < dataCount; i++)
        {
            // Each call appends new portraits and removes none, so calling twice duplicates the
            // party unless the children were cleared first.
            Transform trans = NGUITools.AddChild(set_portrait.gameObject, og_portrait).transform;
            // In setting mode portraits get no press handlers and are display-only.
            if (VUserManager.Instance.GameMode != (int)eGameModeType.setting)
            {
                EventDelegate.Add(trans.GetComponent<UIDragSimple>().onPress, PressPortrait);

                Transform skillTrans = trans.Find("set_alive/bt_skill");
                EventDelegate.Add(skillTrans.GetComponent<UIDragSimple>().onPress, OnPress_SkillStart);
            }

            // RereshPortrait and ChangePosition_Coroutine later look portraits up by
            // ButtonHelper_Long.index, which is expected to hold this unit's uniq ID.
            UIRefreshManager.Instance.RefreshPortrait(trans, partyUnitList[i].GetUniqID());
        }

        // Arranged once after every portrait exists, so spacing accounts for the full party.
        UIRefreshManager.Instance.PortraitArrange();
    }

    /// <summary>
    /// Portrait 추가
    /// </summary>
    public void SetPortrait(VPlayerUnit pUnit)
    {
        // Caps the list at four, matching the four-slot position array in
        // ChangePosition_Coroutine.
        if (set_portrait.childCount >= 4)
            return;

        Transform trans = NGUITools.AddChild(set_portrait.gameObject, og_portrait).transform;
        if (VUserManager.Instance.GameMode != (int)eGameModeType.setting)
            EventDelegate.Add(trans.GetComponent<UIDragSimple>().onPress, PressPortrait);
        UIRefreshManager.Instance.RefreshPortrait(trans, pUnit.GetUniqID());
    }

    /// <summary>
    /// 초상화 갱신
    /// </summary>
    public void RereshPortrait(Character pCha)
    {
        if (pCha == null)
            return;

        Transform pTrans = null;
        long uniqID = pCha.GetFieldUnitData().GetUniqID();
        // Linear search on ButtonHelper_Long.index; if no portrait matches, pTrans stays null and
        // is still passed on.
        for (int i = 0; i < set_portrait.childCount; i++)
        {
            Transform child = set_portrait.GetChild(i);

            if (child != null)
            {
                ButtonHelper_Long bnListHelper = child.GetComponent<ButtonHelper_Long>();

                if (bnListHelper.index == uniqID)
                {
                    pTrans = child;
                    break;
                }
            }
        }

        UIRefreshManager.Instance.RefreshPortrait(pTrans, pCha, uniqID);
    }

    public void PortraitTurnOff()
    {
        ef_activePortrait.gameObject.SetActive(false);
    }

    public void PortraitTurnOn(Character _cha)
    {
        Transform _target = _cha._portraitTrans;

        if (_target == null)
            return;

        // Activated before the refresh because RefreshPortraitTurn returns early while the
        // highlight is inactive.
        ef_activePortrait.gameObject.SetActive(true);
        RefreshPortraitTurn(_cha);
    }

    public void RefreshPortraitTurn(Character _cha)
    {
        Transform _target = _cha._portraitTrans;
        // No-op while the highlight is hidden, so callers may refresh every turn without showing
        // it.
        if (!ef_activePortrait.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_target == null)
        {
            ef_activePortrait.gameObject.SetActive(false);
            return;
        }

        T_Skill_Info skill = null;

        // Reparenting to the portrait makes the highlight move with it during reorder drags.
        ef_activePortrait.parent = _target;
        ef_activePortrait.localPosition = Vector3.zero;

        string sprname = string.Empty;
        int cTime = 0;
        // Uses the skill's resource name as the icon when the active skill slot is filled,
        // otherwise the "SKILL_EMPTY" sprite with a cooldown of 0.
        if (_cha.GetPlayerUnit().IsExistSkill(_cha._activeSkillIndex))
        {
            skill = _cha.GetUnitData().GetSkillAsset(_cha._activeSkillIndex);
            sprname = skill._res_name;
            cTime = _cha.ActiveSkillCoolTime;
        }
        else
            sprname = "SKILL_EMPTY";

        UISprite iconSpr = ef_activePortrait.GetChild(0).GetChild(0).GetComponent<UISprite>();
        ef_activePortrait.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = sprname;

        UILabel ef_label = ef_activePortrait.GetChild(1).GetComponent<UILabel>();

        // Ready state: white icon, the skill's localized name, the ready effect flashed for 1.5
        // seconds and no cooldown text.
        if (_cha.IsUseSkillActive() == Character.useSkillRemainType.Yes)
        {
            ef_activePortrait.GetChild(2).gameObject.SetActive(true);
            ef_label.text = Localization.Get(skill.ID + "_skill_name");
            iconSpr.color = Color.white;

            GameManager.Instance.ActiveGameObjectDuration(ef_activePortrait.GetChild(2).GetChild(0).gameObject, 1.5f);

            ef_activePortrait.GetChild(0).GetChild(1).GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            ef_activePortrait.GetChild(2).gameObject.SetActive(false);
            ef_label.text = string.Empty;
            // Not ready: icon dimmed to 20% gray and the remaining cooldown shown, e.g. 3 shows
            // "3" while 0 leaves the label blank.
            iconSpr.color = new Color(0.2f, 0.2f, 0.2f, 1);
            if (cTime > 0)
                ef_activePortrait.GetChild(0).GetChild(1).GetComponent<UILabel>().text = cTime.ToString();
            else
                ef_activePortrait.GetChild(0).GetChild(1).GetComponent<UILabel>().text = string.Empty;
        }
    }

    public void ShowSkillButton(bool _on)
    {
        for (int i = 0; i < set_portrait.childCount; i++)
        {
            Transform pTrans = set_portrait.GetChild(i);
            // Expects every portrait to keep bt_skill under its first child.
            Transform btTrans = pTrans.GetChild(0).Find("bt_skill");
            btTrans.gameObject.SetActive(_on);
        }
    }

    ///////////////////////////////////////////////////
    // Portrait Press
    void PressPortrait()
    {
        // UIDragSimple.current is the portrait whose press fired this handler.
        Transform pTrans = UIDragSimple.current.transform;
        if (battleMode)
        {//전투중
            return;
        }
            
        StartCoroutine(ChangePosition_Coroutine(pTrans));
    }

    IEnumerator ChangePosition_Coroutine(Transform _trans)
    {
        float[] dy = new float[4];
        List<Transform> portraitTrans = new List<Transform>();
        int count = 0;
        // Slot targets are computed from the active-portrait count with 96 units of spacing, one
        // per child of set_portrait.
        int total = GameManager.Instance.ActiveChildCount(set_portrait);

        for (int i = 0; i < set_portrait.childCount; i++)
        {
            Transform child = set_portrait.GetChild(i);
            // Only portraits whose first child is active join the drag list; inactive ones are
            // appended after the drag.
            if (child.GetChild(0).gameObject.activeSelf)
            {
                portraitTrans.Add(child);
                count++;
            }

            dy[i] = GameManager.Instance.SetIconArrayPosY(total, i, 96).y;
        }

        float delay = 0;
        bool change = false;

        // Runs once per frame while any key or mouse button is held, which is how the drag lasts
        // exactly as long as the press.
        while (Input.anyKey)
        {
            // Dragging past x 200 ends the drag early, and the release steps below run at once.
            if (_trans.localPosition.x > 200)
                break;

            // Sorting by current height, highest first, turns list index into slot index from the
            // top each frame.
            portraitTrans.Sort(delegate (Transform a, Transform b) 
            {
                if (a.localPosition.y > b.localPosition.y)
                    return -1;
                return 1;
            });

            for (int i = 0; i < portraitTrans.Count; i++)
            {
                if (portraitTrans[i] != _trans)
                    portraitTrans[i].localPosition = Vector3.Lerp(portraitTrans[i].localPosition, Vector3.up * dy[i], Time.deltaTime * 10);
                else
                {
                    Vector3 worldPos = Input.mousePosition;
                    Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(worldPos);
                    uiPos.z = 0;

                    portraitTrans[i].position = uiPos;
                }
            }

            // Accumulated hold time separates a tap from a drag after release.
            delay += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < set_portrait.childCount; i++)
        {
            Transform child = set_portrait.GetChild(i);
            if (portraitTrans.Contains(child) == false)
                portraitTrans.Add(child);
        }

        // Any difference between the sorted list and sibling order marks the order as changed.
        for (int i = 0; i < portraitTrans.Count; i++)
        {
            if (portraitTrans[i] != set_portrait.GetChild(i))
            {
                change = true;
                break;
            }
        }

        for (int i = 0; i < portraitTrans.Count; i++)
        {
            portraitTrans[i].localPosition = Vector3.up * dy[i];
            // Unparenting then reparenting moves each portrait to the last sibling, so doing it in
            // list order rebuilds sibling order to match the new visual order.
            portraitTrans[i].parent = null;
            portraitTrans[i].parent = set_portrait;
        }

        if (change == false && battleMode == false)
        {
            // A tap shorter than 0.3 seconds with no order change first tries to use the selected
            // item on that unit and opens member info if no item was used.
            if (delay < 0.3f)
            {
                //회복 및 상세 보기
                long uniqID = _trans.GetComponent<ButtonHelper_Long>().index;
                if(UIRefreshManager.Instance.UseItemPortrait(uniqID) == false)
                    UI_Control.Instance.UIOn_MemberInfo(uniqID);
            }
        }
        else
        {
            // The dragged portrait's index in the final list is sent to the player as the unit's
            // new order.
            script_player.ChangeOrder(_trans.GetComponent<ButtonHelper_Long>().index, portraitTrans.IndexOf(_trans));
        }//순서 바꾸기
    }

    /// <summary>
    /// 전투맵 타이틀
    /// </summary>
    public void ShowStageTitle()
    {
        StartCoroutine(ShowStageTitle_Coroutine());

        // Every shortcut button is hidden so SetMoveShortCut can repopulate the bar for the new
        // stage.
        for (int i = 0; i < set_moveShortCut.childCount; i++)
            set_moveShortCut.GetChild(i).gameObject.SetActive(false);
    }

    /// <summary>
    /// Callers must start this with StartCoroutine; it opens the opponent UI after half a second.
    /// </summary>
    public IEnumerator ShowOpponent()
    {
        yield return new WaitForSeconds(0.5f);

        UI_Control.Instance.UIOn_Opponent();
    }

    /// <summary>
    /// 퀵액션 바로가기 
    /// </summary>
    public void SetMoveShortCut(string _sprName, EventDelegate.Callback _callBack)
    {
        // Reuses a hidden button before creating a new one, so the bar never grows past the most
        // buttons shown at once.
        Transform child = GameManager.Instance.FindChild_InactiveTrans(set_moveShortCut);
        if (child == null)
            child = NGUITools.AddChild(set_moveShortCut.gameObject, bt_moveShortCut).transform;
        child.gameObject.SetActive(true);
        child.GetChild(0).GetComponent<UISprite>().spriteName = _sprName;
        // EventDelegate.Set replaces any earlier callback, so a reused button does not fire the
        // previous action.
        EventDelegate.Set(child.GetComponent<UIButton>().onClick, _callBack);

        int actCount = 0;
        for (int i = 0; i < set_moveShortCut.childCount; i++)
        {
            if (set_moveShortCut.GetChild(i).gameObject.activeSelf)
                actCount++;
        }

        int count = 0;
        // Active buttons are laid out left to right with 90 units spacing; with 3 active they take
        // positions 0, 1 and 2 of 3.
        for (int i = 0; i < set_moveShortCut.childCount; i++)
        {
            Transform trans = set_moveShortCut.GetChild(i);
            if (trans.gameObject.activeSelf)
            {
                trans.localPosition = GameManager.Instance.SetIconArrayPosX(actCount, count, 90);
                count++;
            }
        }
    }

    IEnumerator ShowStageTitle_Coroutine()
    {
        string stageName = string.Empty;
        // Field and return-home modes read the field manager's stage name, dungeon mode the
        // dungeon's; any other mode shows an empty title.
        if (VUserManager.Instance.GetGameMode() == (int)eGameModeType.field ||
            VUserManager.Instance.GetGameMode() == (int)eGameModeType.returntoathome)
        {//서머너 필드
            stageName = VFieldManager.Instance.GetStageName();
        }
        else if (VUserManager.Instance.GameMode == (int)eGameModeType.dungeon)
        {
            stageName = VDungeonManager.Instance.GetStageName();
        }

        yield return new WaitForSeconds(0.3f);//페이드인 시간 추가 전에 페이드아웃 되버림

        set_stageTitle.GetChild(0).GetComponent<UILabel>().text = stageName;
        UIPanel panel = set_stageTitle.GetComponent<UIPanel>();

        // Plays the title sound effect on the sound object's temporary channel.
        UI_Control.Instance.GetSoundObj().TempSoundInterrupt(sfx_title, false, false);

        // Title fades in, holds 1.5 seconds, fades out, and only then is the main UI faded in.
        GameManager.Instance.PanelFadeIn(panel, 1);

        yield return new WaitForSeconds(1.5f);

        GameManager.Instance.PanelFadeOut(panel, 1);

        MainUIOn(true);

        if (VFieldManager.Instance.IsValidData())
        {
            // The first-field shop helper shows only outside battle and only when the field data
            // is valid and is a mart field.
            if (battleMode == false && VFieldManager.Instance.IsMartField())
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.first_field_shop);
        }
        
    }

    /// <summary>
    /// 스킬 메시지일때
    /// </summary>
    /// <param name="_title">스킬 제목</param>
    /// <param name="_desc">스킬 설명</param>
    /// <param name="_iconName">아이콘 Sprite 명</param>
    /// <param name="_chaName">챠 명 (프리팹경로)</param>
    public void ShowSkillMsg(long _chaUniqID, string _title, string _desc, string _iconName, string _chaName, bool _isActive)
    {
        Debug.Log(_chaName + "++++++ UI skill msg " + _title);
        // A message for a different character, or any active-skill message, clears the previous
        // list and the portrait before this one is added.
        if (curSkillChaUniqID != _chaUniqID || _isActive)
        {
            curSkillChaUniqID = _chaUniqID;
            GameManager.Instance.ShowAllChildTrans(set_skillMsg, false);
            set_skillPortrait.gameObject.SetActive(false);
        }

        // Reuses a hidden message row before cloning a new one.
        Transform child = GameManager.Instance.FindChild_InactiveTrans(set_skillMsg);
        if (child == null)
        {
            child = NGUITools.AddChild(set_skillMsg.gameObject, txt_skillMsg).transform;
            
        }

        child.gameObject.SetActive(true);
        // Named "skillInfo" so it is never mistaken for the single "tileInfo" row.
        child.name = "skillInfo";

        // With more than three rows active one is hidden: the scan keeps the active row lowest
        // below y -100, falling back to child 0 when none is that low.
        if (GameManager.Instance.ActiveChildCount(set_skillMsg) > 3)
        {
            float compareValue = -100f;
            int compareId = 0;
            for (int i = 0; i < set_skillMsg.childCount; i++)
            {
                
                Transform _tempTrans = set_skillMsg.GetChild(i);
                if (!_tempTrans.gameObject.activeInHierarchy)
                    continue;
                if (compareValue > _tempTrans.localPosition.y)
                {
                    compareValue = _tempTrans.localPosition.y;
                    compareId = i;
                }
            }

            set_skillMsg.GetChild(compareId).gameObject.SetActive(false);
        }

        // Reflows the active rows with 90 units spacing after adding or hiding one.
        GameManager.Instance.SetIconArrayActive2(set_skillMsg, false, 90);
        if (skillMsgCoroutine != null)
            StopCoroutine(skillMsgCoroutine);

        LayoutSkillInfo(child, _title, _desc, _iconName, _chaName);

        // Active-skill messages stay until HideSkillMsg or CancelSkill; others hide themselves
        // after 1.5 seconds.
        if (!_isActive)
            skillMsgCoroutine = StartCoroutine(HideSkillMsg_Coroutine(child, 1.5f));
    }

    public void ShowTileMsg(long _chaUniqID, string _title, string _desc, string _iconName, string _chaName, bool _isActive = true)
    {
        // With at most one row active the portrait is hidden first; LayoutSkillInfo turns it back
        // on below.
        if(GameManager.Instance.ActiveChildCount(set_skillMsg) <= 1)
            set_skillPortrait.gameObject.SetActive(false);

        Debug.Log(_chaName + "++++++ UI skill msg " + _title);
        if (curSkillChaUniqID != _chaUniqID || _isActive)
        {
            curSkillChaUniqID = _chaUniqID;
            GameManager.Instance.ShowAllChildTrans(set_skillMsg, false);
            set_skillPortrait.gameObject.SetActive(false);
        }

        // A single child named "tileInfo" is reused, so at most one tile message exists; it has no
        // timer and HideTileInfoMsg removes it.
        Transform child = set_skillMsg.Find("tileInfo");
        if (child == null)
        {
            child = NGUITools.AddChild(set_skillMsg.gameObject, txt_skillMsg).transform;
            child.name = "tileInfo";
        }
        child.gameObject.SetActive(true);
        if (GameManager.Instance.ActiveChildCount(set_skillMsg) > 3)
        {
            float compareValue = -100f;
            int compareId = 0;
            for (int i = 0; i < set_skillMsg.childCount; i++)
            {

                Transform _tempTrans = set_skillMsg.GetChild(i);
                if (!_tempTrans.gameObject.activeInHierarchy)
                    continue;
                if (compareValue > _tempTrans.localPosition.y)
                {
                    compareValue = _tempTrans.localPosition.y;
                    compareId = i;
                }
            }

            set_skillMsg.GetChild(compareId).gameObject.SetActive(false);
        }

        GameManager.Instance.SetIconArrayActive2(set_skillMsg, false, 90);
        LayoutSkillInfo(child, _title, _desc, _iconName, _chaName);
    }

    void LayoutSkillInfo(Transform trans, string _title, string _desc, string _iconName, string _chaName)
    {
        // Rows are laid out as title label, icon sprite, description label under children 0, 1 and
        // 2.
        trans.GetChild(0).GetComponent<UILabel>().text = _title;
        trans.GetChild(1).GetComponent<UISprite>().spriteName = _iconName;
        trans.GetChild(2).GetComponent<UILabel>().text = _desc;

        set_skillPortrait.gameObject.SetActive(true);
        set_skillPortrait.GetChild(0).gameObject.SetActive(true);
        // The portrait texture is looked up from the character name passed in.
        set_skillPortrait.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = VPlayerManager.Instance.GetPortrait(_chaName);
    }

    public void HideTileInfoMsg()
    {
        Transform trans = set_skillMsg.Find("tileInfo");
        if (trans == null)
            return;
        trans.gameObject.SetActive(false);
        // Hides only the portrait image, leaving the set_skillPortrait container active.
        set_skillPortrait.GetChild(0).gameObject.SetActive(false);
    }

    private IEnumerator HideSkillMsg_Coroutine(Transform _trans, float _duration)
    {
        yield return new WaitForSeconds(_duration);

        // After the wait every message is hidden through HideSkillMsg, not only the row passed in.
        HideSkillMsg();
    }

    public void HideSkillMsg()
    {
        Debug.Log("HideSkillMsg");

        // Reset to 0 so the next message from any character starts a fresh list.
        curSkillChaUniqID = 0;
        GameManager.Instance.ShowAllChildTrans(set_skillMsg, false);
        set_skillPortrait.gameObject.SetActive(false);
    }

    public void ShowOverKill()
    {
        set_overKill.gameObject.SetActive(true);
        // HideOverKill is passed as the callback that turns the banner off when the shake ends.
        StartCoroutine(GameManager.Instance.ShakeTrans(set_overKill, new Vector3(40, 0, 0), 40, 30, HideOverKill, false, -0.8f));
    }

    public void HideOverKill()
    {
        set_overKill.gameObject.SetActive(false);
    }

    /// <summary>
    /// 보스 체력바 처리
    /// </summary>
    public void SetBossHp(int _level, string _name, int _hp, int _maxHp)
    {
        if (_hp > 0)
        {
            // Name and level are written only when the gauge first appears; later calls update
            // just the fill.
            if (!gauge_bossHp.gameObject.activeInHierarchy)
            {
                Transform txt = gauge_bossHp.transform.Find("txt_name");
                txt.GetComponent<UILabel>().text = Localization.Get(_name);
                txt.GetChild(0).GetComponent<UILabel>().text = "LV." + _level;
                gauge_bossHp.gameObject.SetActive(true);
            }

            // Fill is the HP fraction, e.g. 250 of 1000 gives 0.25; HP at or below 0 hides the
            // gauge and empties it.
            gauge_bossHp.value = (float)_hp / _maxHp;
        }      
        else
        {
            gauge_bossHp.gameObject.SetActive(false);
            gauge_bossHp.value = 0;
        }
    }

    public void ShowBattleTxt(string _title, string _subTitle, Color _color)
    {
        // Banner children: 0 title, 1 divider line, 2 subtitle, all tinted with the same color.
        UILabel title = set_battleStart.GetChild(0).GetComponent<UILabel>();
        UILabel subTitle = set_battleStart.GetChild(2).GetComponent<UILabel>();
        UISprite sprline = set_battleStart.GetChild(1).GetComponent<UISprite>();

        title.text = _title;
        subTitle.text = _subTitle;
        title.color = _color;
        sprline.color = _color;
        subTitle.color = _color;

        GameManager.Instance.PanelFadeInOut(set_battleStart.GetComponent<UIPanel>(), 4, 1f);
    }

    public void RefreshRound(int _curTurn, int _maxTurn)
    {
        // Turns are stored from 0 and shown from 1.
        set_turn.GetChild(0).GetComponent<UILabel>().text = (_curTurn + 1).ToString();

        const int _count = 6;
        // The warning gauge appears when fewer than six turns remain and fills as the end nears:
        // at 97 of 100, 3 remain and the value is (6 - 3) / 6 = 0.5; at 94, 6 remain and it stays
        // hidden.
        bool isLow = _maxTurn - _curTurn < _count;

        Transform ef_time = set_turn.GetChild(1);
        ef_time.gameObject.SetActive(isLow);
        if (isLow)
        {
            UIProgressBar gauge = ef_time.GetComponent<UIProgressBar>();
            gauge.value = (float)(_count - (_maxTurn - _curTurn)) / (float)_count;
        }
    }

    

    /// <summary>
    /// UI 표시 모드 (Battle Mode)
    /// </summary>
    public void SetBattleMode(bool _on)
    {
        // Stored first because RefreshItemHide and the branches below read the new value.
        battleMode = _on;

        UIRefreshManager.Instance.HideMainLvUI(_on);

        set_nameCard.gameObject.SetActive(!_on);
        UIRefreshManager.Instance.ShowSideMenu(!_on);

        set_battleOrder.gameObject.SetActive(_on);
        // The minimap is toggled only in field mode.
        if (VUserManager.Instance.GetGameMode() == (int)eGameModeType.field)
            UIRefreshManager.Instance.HideMiniMap(_on);   
        set_turn.gameObject.SetActive(_on);
        // Resets the counter to turn 1 of 100, which leaves the low-turn warning hidden.
        RefreshRound(0, 100);

        UIRefreshManager.Instance.RefreshItemHide(battleMode);

        if (battleMode == false)
        {
            // Leaving battle hides HP gauges, the active highlight and the battle banner, then
            // clears skill messages after 0.5 seconds.
            GameManager.Instance.HideAllChild(set_hpGauge);

            ef_activePortrait.gameObject.SetActive(false);

            set_battleStart.gameObject.SetActive(false);
            StartCoroutine(HideSkillMsg_Coroutine(null, 0.5f));
        }
        else
        {
            string title = string.Empty;
            string subTitle = string.Empty;
            Color titleColor = Color.white;
            // With the light on the banner reads a normal start in white, otherwise an ambush
            // start in red; the subtitle formats in the enemy count.
            if (script_player.IsLightOn())
            {
                title = Localization.Get("BattleStart");
                titleColor = Color.white;
            }
            else
            {
                title = Localization.Get("BattleStart_Ambush");
                titleColor = Color.red;
            }

            int total = CharacterContainer.Instance.GetBattleEnemiesCount();

            subTitle = string.Format(Localization.Get("FindEnemy"), total);
            ShowBattleTxt(title, subTitle, titleColor);
        }

        // Every status icon on the battle-order entries is hidden on both entering and leaving
        // battle.
        Transform holder = set_battleOrder.GetChild(0);
        for(int i = 0; i < holder.childCount; i++)
        {
            Transform child = holder.GetChild(i).Find("set_status");
            for (int j = 0; j < child.childCount; j++)
            {
                Transform eff = child.GetChild(j);
                if (eff == null)
                    continue;
                eff.gameObject.SetActive(false);
            }
        }
    }

    public void RefreshBattleOrderUI()
    {
        // The order strip is filled from the currently acting observer in the handler's linked
        // list.
        var LLnode = PawnHandler.Instance.GetPlayingObserverIdx;
        LinkedList<PawnObserver> lnlt = PawnHandler.Instance.GetPawnContainer;

        Transform holder = set_battleOrder.GetChild(0);
        for (int i = 0; i < holder.childCount; i++)
        {
            holder.GetChild(i).gameObject.SetActive(false);
        }

        int count = 0;
        Transform dotTrans = null;

        var orgNode = LLnode;
        // Walks at most six observers, wrapping from the end of the list to First and stopping on
        // reaching the start node again: with four observers and the third acting it shows 3, 4,
        // 1, 2.
        for (int i = 0,total = Mathf.Min(6, lnlt.Count); i < total; i++)
        {
            if (holder.childCount <= count)
                dotTrans = NGUITools.AddChild(holder.gameObject, bt_battleOrder).transform;
            else
                dotTrans = holder.GetChild(count);

            dotTrans.gameObject.SetActive(true);

            dotTrans.GetChild(0).GetComponent<UISprite>().spriteName = LLnode.Value.res_name + "_s";

            // Only the first entry decides the mark color, green if its ID is an ally and red
            // otherwise.
            if (i == 0)
            {
                if (CharacterContainer.Instance.GetAllyByUniqID(LLnode.Value.uID) != null)
                    ef_mark.color = allyColor;
                else
                    ef_mark.color = enemyColor;
            }                

            GameManager.Instance.InitActiveGameObject(ef_mark.gameObject);

            // Named by the unit ID so EndBuff can find the entry with Find.
            dotTrans.name = LLnode.Value.uID.ToString();

            var targetPos = GameManager.Instance.SetIconArrayPosY2(count, 50);

            // ani
            dotTrans.localPosition = targetPos + Vector3.up * -50f;
            StartCoroutine(MoveBattleOrderIcon_Coroutine(dotTrans, targetPos));

            count++;

            LLnode = LLnode.Next;

            if (LLnode == orgNode)
                break;

            if (LLnode == null)
                LLnode = lnlt.First;
        }
    }

    private IEnumerator MoveBattleOrderIcon_Coroutine(Transform _icon, Vector3 _targetPos)
    {
        float duration = 0.3f;

        // Eases for 0.3 seconds at ten times the frame time and then stops wherever the icon has
        // reached.
        while (duration > 0)
        {
            _icon.localPosition = Vector3.Lerp(_icon.localPosition, _targetPos, Time.deltaTime * 10);
            duration -= Time.deltaTime;
            yield return null;
        }
    }

    public void StartBuff(long _uniqID, int _ID, string _buffName)
    {
        // Only logs the buff name; no icon is shown here.
        Debug.Log("StartBuff    " + _buffName);
    }

    public void EndBuff(long _uniqID, int _ID)
    {
        Debug.Log("End Buff " + _uniqID + " // " + _ID);

        Transform bot = set_battleOrder.GetChild(0);
        // Looks up the order entry named by the unit ID, then its status icon named by the buff
        // ID, and returns quietly when either is missing.
        Transform ui = bot.Find(_uniqID + "/set_status");

        if( ui != null)
        {
            Transform up = ui.Find(_ID.ToString());
            if (up == null)
                return;
            up.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 주시 아이콘
    /// </summary>
    /// <param name="_target"></param>
    public void ShowFollowIcon(Transform _target, float _height = 1.5f)
    {
        if (_target == null)
            return;

        // Reused from the hidden pool if possible; the icon is placed in world space _height units
        // above the target, 1.5 by default.
        Transform icon = GameManager.Instance.FindChild_InactiveTrans(set_followIcon);
        if (icon == null)
        {
            icon = Instantiate(og_followIcon, set_followIcon);
        }

        icon.position = _target.position + Vector3.up * _height;
        icon.gameObject.SetActive(true);

        helpMarkOn = true;
    }

    public void HideAllFollowIcon()
    {
        if (!helpMarkOn)
            return;

        helpMarkOn = false;
        GameManager.Instance.HideAllChild(set_followIcon);
    }

    /// <summary>
    /// NameCard Show
    /// </summary>
    public Transform ShowNameCard(Vector3 _pos, Color _color, string _text, string _etc, Color _colorEtc)
    {
        // Pooled card; a reused one is reactivated, while a new one starts active from the clone.
        Transform newCard = GameManager.Instance.FindChild_InactiveTrans(set_nameCard);
        if (newCard == null)
        {
            newCard = Instantiate(og_nameCard, set_nameCard);

        }
        else
            newCard.gameObject.SetActive(true);

        TextMesh text1 = newCard.GetChild(0).GetComponent<TextMesh>();
        TextMesh text2 = newCard.GetChild(1).GetComponent<TextMesh>();
        // The card keeps the localization key as its name so RefreshUI can re-localize it later.
        newCard.name = _text;

        text1.text = Localization.Get(_text);
        text1.color = _color;

        newCard.position = _pos;

        // The second line shows only when _etc has text; otherwise it is hidden.
        if (!string.IsNullOrEmpty(_etc))
        {
            text2.gameObject.SetActive(true);
            text2.text = _etc;
            text2.color = _colorEtc;
        }
        else
            text2.gameObject.SetActive(false);

        return newCard;
    }

    void RefreshUI()
    {
        for (int i = 0; i < set_nameCard.childCount; i++)
        {
            Transform child = set_nameCard.GetChild(i);
            // Re-localizes every card, active or not, from the key stored in its name.
            child.GetChild(0).GetComponent<TextMesh>().text = Localization.Get(child.name);
        }
    }

    public void HideNameCard(Transform _nameCard)
    {
        // Null is ignored, so callers may pass a card they never received.
        if (_nameCard != null)
            _nameCard.gameObject.SetActive(false);
    }

    public void HideAllNameCard()
    {
        for (int i = 0; i < set_nameCard.childCount; i++)
            set_nameCard.GetChild(i).gameObject.SetActive(false);
    }

    /// <summary>
    /// besk Msg
    /// </summary>
    public void ShowSkillTxtCard(long _uniqID, Transform _target, Color _color, string _text)
    {
        StartCoroutine(FlowCard(_uniqID, _target, _color, _text));
    }

    IEnumerator FlowCard(long _uniqID, Transform _target, Color _color,string _text)
    {
        int count = 0;
        // Counts cards already running for this unit; each waits 0.4 seconds per earlier one, so
        // the third pending card waits 0.8 seconds.
        for (int i = 0; i < followMsgUniqID.Count; i++)
        {
            if (followMsgUniqID[i] == _uniqID)
                count++;
        }
        followMsgUniqID.Add(_uniqID);

        if (count > 0)
            yield return new WaitForSeconds(0.4f * count);

        var card = GameManager.Instance.FindChild_InactiveTrans(set_statusCard);
        if (card == null)
            card = NGUITools.AddChild(set_statusCard.gameObject, og_statusCard.gameObject).transform;

        var labelTrans = card.GetChild(0);

        var label = labelTrans.GetComponent<UILabel>();
        card.gameObject.SetActive(true);
        label.text = _text;
        label.color = _color;

        var follow = card.GetComponent<UIFollowTarget>();
        // The card tracks the target through UIFollowTarget while its label animates.
        follow.target = _target;


        float time = 0;
        labelTrans.localPosition = Vector3.zero;
        Vector3 targetPos = Vector3.up * 50f;

        label.alpha = 1f;
        // For one second the label eases toward 50 units up while alpha runs 2 - 2t, reaching 1 at
        // half a second and 0 at one second.
        while (time < 1f)
        {
            labelTrans.localPosition = Vector3.Lerp(labelTrans.localPosition, targetPos, Time.deltaTime * 4f);
            time += Time.deltaTime;
            label.alpha = 2f - time * 2f;

            yield return null;
        }

        labelTrans.localPosition = Vector3.zero;
        card.gameObject.SetActive(false);

        // Removes one matching entry, freeing a stagger slot for later cards of this unit.
        followMsgUniqID.Remove(_uniqID);
    }

    public void ResetSkillTxtCard(long _uniqID)
    {
        string uniqID = _uniqID.ToString();
        // Finds a card named by the unit ID, renames it "0" and hides it; nothing happens when
        // none matches.
        Transform card = set_statusCard.Find(uniqID);

        if (card != null)
        {
            card.name = "0";
            card.gameObject.SetActive(false);
        }
    }

    public void HudOn(Character _damageCha, Vector3 _hitPos, Color _color, string _txt)
    {
        // coHudOn is non-null only until a started ShowHud passes its first frame, so a second
        // call in the same frame gets a five-frame head delay; plain HUD text lingers 2 seconds.
        if(coHudOn == null)
        {
            coHudOn = ShowHud(_hitPos, _color, _txt, false, 2, 0);
            StartCoroutine(coHudOn);
        }
        else
        {
            coHudOn = ShowHud(_hitPos, _color, _txt, false, 2, 5);
            StartCoroutine(coHudOn);
        }
    }

    public void HudOn_Damage(Character _damageCha, Vector3 _hitPos, int _damage, bool _critical, bool isMiss, bool _continue, bool _absorb)
    {
        string txt = string.Empty;
        Color txtColor = Color.yellow;

        // Precedence is critical, then absorb, then miss, then the plain number; critical shows
        // the label above the damage value in red.
        if (_critical)
        {
            txt = Localization.Get("Critical") + "\n" + _damage;
            txtColor = Color.red;
        }
        else if (_absorb)
        {
            txt = Localization.Get("Absorb");
            txtColor = Color.gray;
        }
        else if (isMiss)
        {
            txt = Localization.Get("Miss1");
            txtColor = Color.gray;
        }
        else
            txt = _damage.ToString();

        // Hits on a boss also refresh the boss HP gauge with the unit's current values.
        if (_damageCha.IsBoss)
        {
            SetBossHp(_damageCha._level, _damageCha._name, _damageCha.GetHP(), _damageCha._maxHp);
        }

        if (coHudOn == null)
        {
            coHudOn = ShowHud(_hitPos, txtColor, txt, _continue, 0, 0);
            StartCoroutine(coHudOn);
        }
        else
        {
            coHudOn = ShowHud(_hitPos, txtColor, txt, _continue, 0, 5);
            StartCoroutine(coHudOn);
        }
    }

    public void HudOn_Damage(Character _damageCha, Vector3 _hitPos, int _damage, Player.dealHudType type)
    {
        string txt = string.Empty;
        Color txtColor = Color.yellow;
        bool _continue = false;

        // Same display as the bool overload, picked from one hit type; only Continue asks ShowHud
        // to merge into an existing number.
        switch (type)
        {
            case Player.dealHudType.Critical:
                txt = Localization.Get("Critical") + "\n" + _damage;
                txtColor = Color.red;
                break;
            case Player.dealHudType.Absorb:
                txt = Localization.Get("Absorb");
                txtColor = Color.gray;
                break;
            case Player.dealHudType.Miss:
                txt = Localization.Get("Miss1");
                txtColor = Color.gray;
                break;
            case Player.dealHudType.Continue:
                _continue = true;
                txt = _damage.ToString();
                break;
            case Player.dealHudType.Deal:
                txt = _damage.ToString();
                break;
        }

        if (_damageCha.IsBoss)
        {
            SetBossHp(_damageCha._level, _damageCha._name, _damageCha.GetHP(), _damageCha._maxHp);
        }

        if (coHudOn == null)
        {
            coHudOn = ShowHud(_hitPos, txtColor, txt, _continue, 0, 0);
            StartCoroutine(coHudOn);
        }
        else
        {
            coHudOn = ShowHud(_hitPos, txtColor, txt, _continue, 0, 5);
            StartCoroutine(coHudOn);
        }
    }

    IEnumerator coHudOn = null;

    private IEnumerator ShowHud(Vector3 _pos, Color _color, string _text, bool _continue,int _addDelay, int headDelay)
    {
        Transform trans = null;
        TextMesh num = null;

        // The first yield lets other calls in the same frame see coHudOn set before it is cleared.
        yield return null;

        coHudOn = null;
        for(int i = 0; i < headDelay; i++)
        {
            yield return null;
        }

        headDelay = 0;

        // A continued hit appends its text as a new line to an active number found by
        // FindChild_ActiveTrans for this position and ends without animating.
        if (_continue)
        {
            trans = GameManager.Instance.FindChild_ActiveTrans(set_damage, _pos);
            if (trans != null)
            {
                num = trans.GetChild(0).GetComponent<TextMesh>();
                num.text += "\n" + _text;
                trans.position = _pos;
                yield break;
            }
        }

        trans = GameManager.Instance.FindChild_InactiveTrans(set_damage);

        if (trans == null)
        {
            // New damage text gets render queue 6001 over 6000 for its background copy so the
            // number draws above its shadow.
            trans = Instantiate(og_numDamage, set_damage);
            trans.GetChild(0).GetComponent<MeshRenderer>().material.renderQueue = 6001;
            trans.GetChild(1).GetComponent<MeshRenderer>().material.renderQueue = 6000;
        }
        else
            trans.gameObject.SetActive(true);

        num = trans.GetChild(0).GetComponent<TextMesh>();
        num.text = _text;

        TextMesh num_bg = trans.GetChild(1).GetComponent<TextMesh>();
        num_bg.text = _text;

        num.color = _color;

        trans.position = _pos;
        Vector3 targetPos = _pos + Vector3.up * 0.4f;

        float targetY = targetPos.y - 0.02f;
        // Rises 0.4 units, easing at five times the frame time, until within 0.02 of the top; then
        // lingers _addDelay seconds and hides.
        while (trans.position.y < targetY)
        {
            trans.position = Vector3.Lerp(trans.position, targetPos, Time.deltaTime * 5);
            yield return null;
        }

        if (_addDelay > 0)
            yield return new WaitForSeconds(_addDelay);

        trans.gameObject.SetActive(false);
    }

    public void DisableHpGauge(Transform _trans)
    {
        // Naming it "0" returns the gauge to the free pool GetHpGauge searches.
        _trans.name = "0";
        _trans.gameObject.SetActive(false);
    }

    public Transform GetHpGauge(Transform _trans, bool _isAlly)
    {
        // Finds the first free gauge, else clones one; marked "1" while in use.
        Transform gauge = set_hpGauge.Find("0");
        if (gauge == null)
        {
            gauge = NGUITools.AddChild(set_hpGauge.gameObject, og_hpGauge).transform;
        }
        else
            gauge.gameObject.SetActive(true);

        gauge.name = "1";

        UIFollowTarget uiFollow = gauge.GetComponent<UIFollowTarget>();
        uiFollow.target = _trans;

        Transform byTrans = gauge.GetChild(0).GetChild(0);

        UIProgressBar gaugebar = byTrans.GetComponent<UIProgressBar>();
        // The bar starts full, white for allies and red for enemies.
        gaugebar.value = 1;

        if (_isAlly)
            byTrans.GetChild(0).GetComponent<UISprite>().color = Color.white;
        else
            byTrans.GetChild(0).GetComponent<UISprite>().color = Color.red;

        return gauge;
    }

    public void TorchOff(bool _on)
    {
        // Passing true disables the player's pet, false enables it.
        script_player.SetEnablePet(!_on);
    }

    /// <summary>
    /// 안 쓰는 UI Off
    /// </summary>
    public void UnuseUIOff(bool _on)
    {
        baseUI.gameObject.SetActive(!_on);

        // Name cards stay hidden during battle no matter what _on is.
        if (battleMode)
            set_nameCard.gameObject.SetActive(false);
        else
            set_nameCard.gameObject.SetActive(!_on);
        
        // Restoring the UI refreshes the crystal dot; hiding it closes speech events and stops
        // auto exploring on the next frame.
        if (!_on)
        {
            RefreshDotIcon();
        }
        else
        {
            UI_Control.Instance.UIOff_SpeechEvent();
            StartCoroutine(StopAutoMode());
        }
    }

    //대화중 or 팝업창이 열려있으면 오토 자동취소
    private IEnumerator StopAutoMode()
    {
        // Waits one frame so a chat or floor-reward popup opened this frame counts; auto explore
        // ends only when neither is open.
        yield return null;

        if (!UI_Control.Instance.IsOpenUI(eGUISetID.Chatting) && !UI_Control.Instance.IsOpenUI(eGUISetID.Popup_FloorReward))
        {
            script_player.EndAutoExplore();
        }
    }

    /// <summary>
    /// 달의 파편 사용 하상관련 dot 알림 갱신
    /// </summary>
    private void RefreshDotIcon()
    {
        // The dot is shown whenever the user has at least one crystal.
        bool crystalDot = VUserManager.Instance.GetCrystal() > 0;
        UIRefreshManager.Instance.ShowNewIcon_Soul(crystalDot);
    }

    /// <summary>
    /// Chatting
    /// </summary>
    public void UIOn_Chatting()
    {
        UI_Control.Instance.UIOn_Chatting();
    }

    /// <summary>
    /// 일시정지
    /// </summary>
    public void UIOn_Pause()
    {
        // Pause opens only in battle.
        if (battleMode == false)
            return;
        UI_Control.Instance.UIOn_Pause();
    }

    /// <summary>
    /// 부화
    /// </summary>
    public void UIOn_Breed()
    {
        UI_Control.Instance.UIOn_Breed();
    }

    /// <summary>
    /// Q,W,E,R : 기술사용
    /// </summary>
    public void CancelSkill()
    {
        script_player.SkillCastCancel();
        // Cancelling also clears every skill message row.
        HideSkillMsg();
    }

    /// <summary>
    /// Q,W,E,R키 누르면 사용
    /// </summary>
    public void OnPick_SkillStart()
    {
        script_player.ActiveSkillCast(null);
    }

    /// <summary>
    /// ActiveSkill 버튼 Press
    /// </summary>
    void OnPress_SkillStart()
    {//버튼 SKill Press, UI 이벤트로 연결
        // Ignored while a cast is already in progress; otherwise starts a cast with no target and
        // watches the pointer.
        if (script_player.activeSkillContext == null)
        {
            script_player.ActiveSkillCast(null);
            StartCoroutine(OnPress_SkillStart_Coroutine());
        }
    }

    IEnumerator OnPress_SkillStart_Coroutine()
    {
        Vector3 pos = Input.mousePosition;

        while (Input.anyKey)
        {
            // Moving more than 60 pixels on either axis while held cancels: pressed at (100,100)
            // and moved to (170,100), 70 > 60 cancels; releasing earlier casts.
            if (Mathf.Abs(Input.mousePosition.x - pos.x) > 60 || Mathf.Abs(Input.mousePosition.y - pos.y) > 60)
            {
                CancelSkill();
                yield break;
            }
            yield return null;
        }
        OnRelease_SkillStart();
    }

    /// <summary>
    /// 대상 Press 후 Release
    /// </summary>
    public void OnRelease_SkillStart()
    {
        script_player.SkillCast_Manual();
    }

    /// <summary>
    /// 순서바꾸기 클릭 함수
    /// </summary>
    public void OnClick_ChangePosition()
    {
        // Reads the player's own battle flag, not this HUD's, and does nothing outside battle.
        if (script_player.battleMode == false)
            return;

        CancelSkill();
    }


}
