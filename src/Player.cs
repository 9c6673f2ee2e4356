/*
 * Runs the player-side flow of a dungeon run: stage failure cleanup, auto exploration, per-frame
 * party movement during exploration, and active or other skill casting with its effects and
 * motions. Auto exploration finds the next special tile, builds a path into finalPath, and hands
 * off to SetMovePath; Update then walks each living ally tile by tile, and the leader (ally index
 * 0) decides whether to continue, enter the next stage, or run arrivalAction. The fields
 * pathChange, objImpact and pathLength are shared stop signals that Update reads when an ally
 * reaches its target tile. Skill casting goes ActiveSkillCast, then SkillReadyOn and
 * ShowActiveSkillInfo, then the context's Play, with SkillCastCancel undoing the ready state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VGameData;
using GameAsset;
using CharacterFarme.MoveSystem;
using Assets.script.Turn;
using HFramework;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter {

    /// <summary>
    /// Tears down the field, dungeon, characters and pawns before any result UI is opened. In
    /// GameMode 3 no result screen is shown; in every other mode the explorer result opens in its
    /// fail step with beforeFailGold and ComebackCamp as its callback.
    /// </summary>
    public void OnStageFail() {
        Debug.LogWarning("================ Stage Fail ===================");

        UIRefreshManager.Instance.ShowMsg("StageFail", string.Empty);
        GameManager.Instance.BlurOn(true);
        CharacterContainer.Instance.Clear();
        VFieldManager.Instance.ResetFieldData();
        
        VFieldManager.Instance.SetClearField(false);

        VDungeonManager.Instance.ClearData();
        PawnHandler.Instance.Clear();

        if(VUserManager.Instance.GameMode != 3) {
            if(VUserManager.Instance.GameMode == 4) {
                // Steps back one chapter from the user's current chapter and takes that chapter's
                // last scenario ID as the current one.
                VUserManager.Instance.CurrentScenarioID = VUserManager.Instance.GetLastSenarioID(CutSceneReader.Instance.GetChapterByUserInfo - 1);
                // 튜토리얼에서 스테이지는 스테이지 실패 2번째 부터 인던이 고정되므로, 무조건 장비실에서 보여지는 스테이지 단계로 이동해야 한다.
            }
            UI_Control.Instance.UIOn_ExplorerResult(AlphaStep.STEP_FAIL, beforeFailGold, ComebackCamp);
        }
    }

    #region AutoMode
    /// <summary>
    /// Recomputed by CalculateAutoSkill; read by ActiveSkillCast to decide whether an ally casts
    /// without player input.
    /// </summary>
    public bool AutoSkill { get; set; }
    /// <summary>
    /// Backed by the auto field; every assignment is logged, so toggles can be traced in the
    /// console.
    /// </summary>
    public bool AutoMode {
        get { return auto; }
        set { auto = value;
            Debug.LogWarning("Set auto value: " + value);
        }
    } 

    /// <summary>
    /// Set only through CalculateAutoChainAttack in the code shown here.
    /// </summary>
    public bool EnableChainAtk { get; set; }
    #endregion

    /// <summary>
    /// Passing true stops a running auto explore and remembers that it was interrupted; passing
    /// false restarts it only if that flag was set, so a pause call made while auto was already off
    /// does nothing on resume.
    /// </summary>
    public void PauseAutoExplore(bool _on) {
        if(_on) {
            if(AutoMode) {
                this.EndAutoExplore();
                autoPause = true;
            }
        } else {
            if(autoPause) {
                AutoExploreStart();
            }
        }
    }

    #region AutoMode
    /// <summary>
    /// Outside GameMode 3 auto explore needs at least one auto scroll; with zero or fewer it is
    /// ended and a yes/no popup is shown whose confirm opens the shop's currency tab. autoPause is
    /// cleared only on the non-mode-3 path.
    /// </summary>
    private void AutoExploreStart() {
        Debug.LogWarning("Start Auto Explore==");
        if(VUserManager.Instance.GameMode == 3) {
            AutoExploreStartConfirm();
            return;
        }
        autoPause = false;
        if(VMaterialManager.Instance.GetAutoScrollCount() <= 0) {
            EndAutoExplore();
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("error_shortBat"), () => UI_Control.Instance.UIOn_Shop(ShopView.eTabStep.CURRENCY)); 
            return;
        }
        AutoExploreStartConfirm();
    }
    /// <summary>
    /// AutoMode is set even in battle, but the path-finding coroutine only starts outside battle.
    /// Any previous coroutine is stopped first so two path searches never run at once.
    /// </summary>
    private void AutoExploreStartConfirm() {
        AutoMode = true;
        if(!battleMode) {
            Debug.Log("AutoExploreStartConfirm");
            if(coAutoExplore != null) {
                StopCoroutine(coAutoExplore);
            }
            coAutoExplore = StartCoroutine(AutoExploreStart_Coroutine());
        }
        if(VUserManager.Instance.GameMode == 3) {
            UIRefreshManager.Instance.RefreshAutoAcitve_PVP(true);
        } else {
            UIRefreshManager.Instance.RefreshAutoAcitve(true);
        }

        StartCoroutine(ShowBat(true));
    }

    /// <summary>
    /// Lazily creates the bat effect on first use, giving it a FollowTargetLerp with offset 1.4,
    /// 1.2 and leaving it hidden. Later calls fetch the existing follower; it exits early in
    /// GameMode 3, when either piece is missing, or when there is no leaderCha.
    /// </summary>
    private IEnumerator ShowBat(bool _on) {
        if(VUserManager.Instance.GameMode == 3) {
            yield break;
        }
        FollowTargetLerp follow = null;
        if(bat == null) {
            bat = GameManager.Instance.ResourcesLoadGameObject("Ef/pet_bat");
            follow = bat.gameObject.AddComponent<FollowTargetLerp>();
            follow.SetOffset(1.4f, 1.2f);
            bat.gameObject.SetActive(false);
        }
        // Only reached with follow still null when the bat was created on an earlier call.
        if(follow == null) {
            follow = bat.GetComponent<FollowTargetLerp>();
        }
        if(follow == null || bat == null) {
            yield break;
        }

        if(leaderCha == null) {
            yield break;
        }

        // Follows the leader's first child rather than the root transform.
        follow.SetTarget(leaderCha._trans.GetChild(0));

        // A hidden bat is placed 5 units above the leader, so on showing it starts from above and
        // lerps toward its offset.
        if(!bat.gameObject.activeInHierarchy) {
            bat.position = leaderCha.position + Vector3.up * 5f;
        }
        // Activation waits one frame, after target and position are already set.
        yield return null;
        bat.gameObject.SetActive(_on);
    }

    /// <summary>
    /// Waits one frame, then takes ally 0 as leader and asks the respawn script for the next
    /// special tile from the leader's position. Any failure along the chain (no leader, no special
    /// tile, no tile under it, no path) ends auto explore.
    /// </summary>
    private IEnumerator AutoExploreStart_Coroutine() {
        Debug.Log("AutoExploreStart_Coroutine");
        yield return null;
        Character leader = CharacterContainer.Instance.GetAlly(0);
        if(leader == null) {
            Debug.Log("Not found leader characater at characterContainer, Check logic");
            EndAutoExplore();
            yield break;
        }
        targetTileTrans = null;

        // The target tile is resolved against the "map" and "map_exit" layers from the special
        // tile's world position.
        Transform targetObj = script_respawn.GetNextSpecialTile(leader._trans.position, leader._tileIndex);
        LayerMask layerMask = LayerMask.GetMask(new string[] { "map", "map_exit" });

        if(targetObj == null) {
            EndAutoExplore();
            yield break;
        }

        targetTileTrans = GameManager.Instance.GetTileTransByVector3(targetObj.position, layerMask);
        if(targetTileTrans == null) {
            Debug.Log("targetTileTrans is null");
            EndAutoExplore();
            yield break;
        }
        pathChange = false;
        // Fills finalPath and returns its length; a value of zero or below means no usable path.
        pathLength = GameManager.Instance.PathFinder(ref finalPath, leader._tileIndex, targetTileTrans.GetComponent<TileIndex>().GetIndex(), false, true, null, 2000, true, PathFeildType.NONE);
        if(pathLength <= 0) {
            // No path to an entrance tile while not already moving on still counts as reaching it:
            // enemies are cleared and the stage is deleted, which is the same exit Update takes
            // when the leader steps onto an entrance.
            if(!moveNextField && CheckEntrance(targetTileTrans)) {
                this.ClearEnemy();
                script_respawn.DeleteStage();
                yield break;
            }
            EndAutoExplore();
            yield break;
        }
        DrawLine();
        SetMovePath();
    }

    /// <summary>
    /// Setting pathChange makes Update stop each moving ally when it reaches its current tile
    /// instead of taking the next path step. The line, pending arrival callback and target tile are
    /// dropped, every ally's isAutoSkill flag is cleared, and the bat is hidden.
    /// </summary>
    private void AutoExploreCancel() {
        this.pathChange = true;
        this.line_path.positionCount = 0;
        this.arrivalAction = null;
        this.targetTileTrans = null;
        CharacterContainer.Instance.LoopAllies((iter, i) =>
        {
            iter.isAutoSkill = false;
        });
        StartCoroutine(ShowBat(false));
    }

    /// <summary>
    /// Index is interpreted by CalculateAutoSkill: 0 always, 1 only against a boss, 2 never.
    /// </summary>
    public void SetAutoSkill(int _index) {
        this.autoSkillIndex = _index;
        CalculateAutoSkill();
    }

    /// <summary>
    /// Index 0 enables chain attacks and 1 disables them; other values leave the current setting
    /// unchanged.
    /// </summary>
    public void SetAutoChainAttack(int _index) {
        this.autoChainAttack = _index;
        CalculateAutoChainAttack();
    }

    /// <summary>
    /// Outside battle and outside GameMode 3, AutoSkill keeps whatever value it last had, as does
    /// an autoSkillIndex other than 0, 1 or 2.
    /// </summary>
    private void CalculateAutoSkill() {
        if(!AutoMode) {
            AutoSkill = false;
            return;
        }

        // GameMode 3 always auto-casts while auto mode is on, ignoring autoSkillIndex.
        if(VUserManager.Instance.GameMode == 3) {
            AutoSkill = true;
            return;
        }


        if(battleMode)
            switch(autoSkillIndex) {
                case 0:
                    AutoSkill = true;
                    break;
                // True if at least one enemy in the current battle reports IsBoss; with no bosses
                // it stays false.
                case 1:
                    AutoSkill = false;
                    CharacterContainer.Instance.LoopBattleEnemies((iter) =>
                    {
                        if(iter.IsBoss) {
                            AutoSkill = true;
                        }
                    });
                    break;
                case 2:
                    AutoSkill = false;
                    break;
            }
    }

    private void CalculateAutoChainAttack() {
        switch(autoChainAttack) {
            case 0:
                this.EnableChainAtk = true;
                break;
            case 1:
                this.EnableChainAtk = false;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Does nothing while moving to the next field. In battle, only ControlStart and the pawn
    /// handler run; otherwise allies walk their path, the cart trails the party, and the walk speed
    /// factor is eased.
    /// </summary>
    private void Update() {
        if(moveNextField) {
            return;
        }

        // Pressing the "u" key destroys the current map.
        if(Input.GetKeyDown("u")) {
            script_respawn.DestroyMap();
        }

        ControlStart();
        if(battleMode) {
            PawnHandler.Instance.Update();
            return;
        }

        int allyCount = CharacterContainer.Instance.GetAlliesCount();

        // Dead allies and allies without a move order are skipped, so only walking members advance
        // or reach arrival logic.
        CharacterContainer.Instance.LoopAllies((iter, i) => {
            if(!iter._life) {
                return;
            }

            if(!iter._moveOn) {
                return;
            }

            Vector3 current = iter.position;
            Vector3 target = iter._targetPos;

            // Step length scales with the character's speed and the shared speedFactor; a
            // movespeed of 2 with speedFactor 0.5 covers 1 unit per second.
            current = Vector3.MoveTowards(current, target, Time.deltaTime * iter._movespeed * speedFactor);
            iter.position = current;
            // The child model drifts toward its side offset at one unit per second, independent of
            // walk speed.
            iter.ChildLocalPosition = Vector3.MoveTowards(iter.ChildLocalPosition, iter._sidePos, Time.deltaTime);
            iter.SetShadowPosition(current);

            // MoveTowards lands exactly on the target, so this equality marks arrival at the
            // current tile.
            if(current == target) {

                ef_footStep.position = iter.position + Vector3.up * 0.2f;
                ef_footStep.GetComponent<ParticleSystem>().Play();
                // Any of the three stop signals halts this ally at its current tile; pathLength is
                // zeroed by StopMoveAll.
                if(pathChange || objImpact || pathLength == 0) {
                    iter._moveOn = false;
                    if(!moveNextField) {
                        SetMoveMotion(iter, false);
                    }

                    // 이동하는 도중에 타겟타일이 설정되지 않은 상태에서 이벤트 / 끝 처리가 될 수도 있기 때문에, 타겟이 없으면 아무것도 처리 x 
                    if(targetTileTrans == null) {
                        return;
                    }
                    // Only the leader fires arrivalAction, turning to targetLookDir first, and the
                    // callback is cleared so it runs once.
                    if(i == 0 && arrivalAction != null) {
                        iter._trans.GetChild(0).localRotation = Quaternion.LookRotation(targetLookDir);
                        arrivalAction();
                        arrivalAction = null;
                    }
                } else {

                    // Followers do not advance on their own; the leader's arrival calls
                    // MoveStartAll for the party.
                    if(i == 0) {
                        // The next tile is read at allyCount + pathIndex; with 3 allies and
                        // pathIndex 2 that is finalPath[5], and running past the end leaves the
                        // leader standing.
                        if(finalPath.Length <= (allyCount + pathIndex)) {
                            return;
                        }
                        IntVector2 fin_p = finalPath[allyCount + pathIndex];
                        Transform nextTile = GameManager.Instance.GetTileTrans(fin_p);

                        // Stepping onto an entrance tile ends the stage instead of moving,
                        // clearing enemies and deleting the stage.
                        if(nextTile != null && !moveNextField && CheckEntrance(nextTile)) {
                            ClearEnemy();
                            script_respawn.DeleteStage();
                            return;
                        }
                        MoveStartAll();
                    }
                }
            }
            // Maps speedFactor to animation speed: 0.5 gives 0, 1 gives 1, and 1.1 gives 1.2.
            float speedX = (speedFactor - 0.5f) * 2;
            SetMoveSpeed(iter, speedX);
            iter.RotationTarget(target, 5);
        });

        //Cart
        if(allyCount > 0) {
            // The player's own transform follows the leader each frame; RefreshMiniMapPos reads
            // this position.
            Transform MyLeaderCharTrans = CharacterContainer.Instance.GetAlly(0)._trans;
            myTransform.position = MyLeaderCharTrans.position;

            if(cart != null) {
                Transform target = null;
                Character last = CharacterContainer.Instance.GetAlly(allyCount - 1);
                if(last != null) {
                    target = last._trans.GetChild(0);
                }


                if(target != null) {
                    // The cart aims one unit behind the last ally's model, along that model's
                    // forward direction.
                    Vector3 pos = target.position - target.forward;
                    cart.position = Vector3.Lerp(cart.position, pos, Time.deltaTime * 3f);
                    cart.rotation = Quaternion.LookRotation(target.position - cart.position);

                    // Squared distance above 0.1 (about 0.32 units) plays the run animation,
                    // otherwise idle.
                    float dist = Vector3.SqrMagnitude(cart.position - pos);
                    if(dist > 0.1f) {
                        cart.GetComponent<Animation>().Play("Run");
                    } else {
                        cart.GetComponent<Animation>().Play("Idle");
                    }
                }
            }
        }

        // With enemies present the party eases up to 1.1 at 2 per second.
        if(existEnemy) {
            speedFactor = Mathf.MoveTowards(speedFactor, 1.1f, Time.deltaTime * 2);
        } else {
            // Remaining tiles are pathLength minus pathIndex; with 10 and 6 and 3 allies, 4 is
            // below 5, so the party slows toward 0.5 before the path ends; otherwise it eases back
            // to 1.
            int tile_index = pathLength - pathIndex;
            if(tile_index < allyCount + 2 || tile_index < 0 || pathChange || objImpact) {
                speedFactor = Mathf.MoveTowards(speedFactor, 0.5f, Time.deltaTime);
            } else {
                speedFactor = Mathf.MoveTowards(speedFactor, 1f, Time.deltaTime * 2);
            }
        }
    }

    /// <summary>
    /// World x and z are divided by 60 and sent to the minimap material; x 30 becomes 0.5.
    /// </summary>
    void RefreshMiniMapPos() {
        if(mat_minimap != null) {
            Vector3 pos = myTransform.position;
            float x = pos.x / 60;
            float y = pos.z / 60;
            mat_minimap.SetFloat(Hash.shader_posX, x);
            mat_minimap.SetFloat(Hash.shader_posY, y);
        }
    }

    /// <summary>
    /// Zeroing pathLength makes Update halt each ally at its next tile arrival. A pending
    /// arrivalAction runs immediately with the leader turned to targetLookDir; if the leader is
    /// missing it returns before ally move motions are stopped.
    /// </summary>
    public void StopMoveAll() {
        pathLength = 0;

        if(AutoMode) {
            this.EndAutoExplore();
        }

        if(arrivalAction != null) {
            Character leader = CharacterContainer.Instance.GetAlly(0);
            if(leader == null) {
                Debug.LogError("Leader is Null");
                return;
            }
            leader._trans.GetChild(0).localRotation = Quaternion.LookRotation(targetLookDir);
            arrivalAction();
            arrivalAction = null;
        }

        CharacterContainer.Instance.LoopAllies((iter) => {
            SetMoveMotion(iter, false);
        });
    }

    /// <summary>
    /// Only applies in shop mode; a tile tagged "tile_inner" counts as inside, any other tag as
    /// outside.
    /// </summary>
    private void JudgeGroundType(Transform _tile, bool _force = false) {
        if(!isShop) {
            return;
        }

        if(_tile == null) {
            return;
        }

        switch(_tile.tag) {
            case "tile_inner":
                this.EnterInside(true, _force);
                break;
            default:
                this.EnterInside(false, _force);
                break;
        }
    }

    /// <summary>
    /// Unless forced, repeating the current state is a no-op, so lighting is only switched on a
    /// real change.
    /// </summary>
    private void EnterInside(bool _on, bool _force = false) {
        if(!_force && enterInside == _on) {
            return;
        }
        enterInside = _on;
        script_respawn.HideRoof(enterInside);

        // Inside, the roof is hidden, ambient becomes a dim blue and camera background and fog use
        // 60 percent of it, the torch goes off and myTransform's first child is hidden; outside
        // reverses the torch and child but sets no ambient colors here.
        if(enterInside) {
            Color error = new Color(0.31f, 0.31f, 0.4f, 1);
            RenderSettings.ambientSkyColor = error;
            Camera.main.backgroundColor = error * 0.6f;
            RenderSettings.fogColor = error * 0.6f;
            script_torchLight.LightOff();
            if(myTransform.childCount > 0) {
                myTransform.GetChild(0).gameObject.SetActive(false);
            }
        } else {
            script_torchLight.LightOn();
            RefreshTorchLight(false);
            if(myTransform.childCount > 0) {
                myTransform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    #region Active Skill Direction
    /// <summary>
    /// Assigning null is allowed but logged.
    /// </summary>
    private Character skillCha { get { return _skillCha; } set { if(value == null) { Debug.Log("Skill Character null Set"); } _skillCha = value; } }

    /// <summary>
    /// Loads the move-target marker on first call and then only toggles and repositions it.
    /// </summary>
    public void MoveDirectArrow(bool isAble, Vector3 pos) {
        Debug.Log("Move Arrow Ef");
        if(ef_moveTarget == null) {
            ef_moveTarget = GameManager.Instance.ResourcesLoadGameObject("Ef/ef_moveTarget");
        }
        if(isAble) {
            ef_moveTarget.gameObject.SetActive(true);
            ef_moveTarget.position = pos;
        } else {
            ef_moveTarget.gameObject.SetActive(false);
        }
    }

    #region skillCast
    /// <summary>
    /// With no character given, falls back to curTurnCha, or fails when there is none. Enemies and
    /// allies under AutoSkill that have not yet auto-cast (isUsedAutoSkill 0) cast at once; others
    /// only enter the ready state and wait for SkillCast_Manual.
    /// </summary>
    public bool ActiveSkillCast(Character _judgeCha) {
        if(_judgeCha == null) {
            if(curTurnCha == null) {
                return false;
            } else {
                _judgeCha = curTurnCha;
            }
        }

        Character.SkillUseAvail _validatedResult = _judgeCha.IsUseSkillActive();
        bool isAutoTarget = false;
        // Enemy casters are always auto-targeted, regardless of AutoSkill.
        if(_judgeCha.IsEnemyCamp) {
            isAutoTarget = true;
        } else if(AutoSkill && _judgeCha.isUsedAutoSkill == 0) {
            isAutoTarget = true;
        }

        // In the auto path all three checks run before any visual state changes, so a refused cast
        // leaves no ready effects behind.
        if(isAutoTarget) {
            bool isAble = _judgeCha.GetFieldUnitData().IsExistSkill(_judgeCha._activeSkillIndex);
            if(!isAble) {
                return false;
            }
            SkillDirectionContext context = SkillDirectionContext.MakeActiveType(_judgeCha, this);
            if(context == null) {
                return false;
            }

            if(_validatedResult != Character.SkillUseAvail.skillOK) {
                return false;
            }

            // Marks the auto cast as used, which blocks another auto cast by this character while
            // the flag stays at 1.
            _judgeCha.isUsedAutoSkill = 1;
            _judgeCha.useActiveSkill = true;

            activeSkillContext = context;
            Debug.Log("ActiveSkill added: " + context.caster.name);
            playingSkillContext.Add(context);
            SkillReadyOn(context);
            context.Play();

            return true;
        } else {
            // In the manual path ready effects are shown before validation, so a failing result
            // must undo them below.
            bool isAble = _judgeCha.GetFieldUnitData().IsExistSkill(_judgeCha._activeSkillIndex);
            if(!isAble) {
                Debug.Log("not open skill");
                return false;
            }
            SkillDirectionContext context = SkillDirectionContext.MakeActiveType(_judgeCha, this);
            if(context == null) {
                Debug.Log("valid check");
                return false;
            } else {
                SkillReadyOn(context);

                #region Message 표시
                // Failure reasons are only shown to allied casters; enemy-camp casters never reach
                // this branch.
                if(!_judgeCha.IsEnemyCamp)
                    switch(_validatedResult) {
                        case (Character.SkillUseAvail.NotActiveCoolTime):
                            int cool = _judgeCha.ActiveSkillCoolTime;
                            UIRefreshManager.Instance.ShowMsg(Localization.Get("tip_skillCool"), cool.ToString(), "icon_x");
                            break;
                        case (Character.SkillUseAvail.SkillNone):
                        case (Character.SkillUseAvail.NotAvailSkill):
                            UIRefreshManager.Instance.ShowMsg(Localization.Get("tip_noSkill"), "icon_x");
                            break;
                        case (Character.SkillUseAvail.NotEnoughMP):
                            int needMp = _judgeCha.GetFieldUnitData().GetSkillNeedMP(_judgeCha._activeSkillIndex);
                            UIRefreshManager.Instance.ShowMsg(Localization.Get("tip_skillShortMp"), needMp.ToString(), "icon_x");
                            break;
                        case (Character.SkillUseAvail.skillOK):
                            break;
                        case (Character.SkillUseAvail.TargetNone):
                            UIRefreshManager.Instance.ShowMsg(Localization.Get("tip_noTarget"), "icon_x");
                            break;
                    }
                #endregion
            }

            // Any non-OK result clears the ready effects and control lock; on success the context
            // is kept in activeSkillContext for SkillCast_Manual or SkillCastCancel.
            if(_validatedResult != Character.SkillUseAvail.skillOK) {
                ResetActiveSkillReadyEf(_judgeCha);
                return false;
            }
            activeSkillContext = context;
            Debug.Log("ActiveSkill added: " + context.caster.name);
            return true;
        }
    }

    /// <summary>
    /// Plays the context prepared by ActiveSkillCast and marks its caster as having used the skill;
    /// with none prepared, the UI skill selection is cancelled.
    /// </summary>
    public void SkillCast_Manual() {
        if(activeSkillContext != null) {
            playingSkillContext.Add(activeSkillContext);
            activeSkillContext.Play();

            activeSkillContext.caster.isUsedAutoSkill = 1;
            activeSkillContext.caster.useActiveSkill = true;
        } else {
            script_ui.CancelSkill();
        }
    }

    /// <summary>
    /// Null contexts are ignored. Tints the caster, puts the cast particle 0.3 above it, switches
    /// torch and sound into their skill state, and shows range and description via
    /// ShowActiveSkillInfo.
    /// </summary>
    public void SkillReadyOn(SkillDirectionContext _context) {
        if(_context == null) {
            return;
        }

        ColorChangeInstance(_context.caster, Character.COLOR_TYPE_LIST.ACTIVE.GetHashCode());
        pt_skillCast.position = _context.caster._trans.position + Vector3.up * 0.3f;
        pt_skillCast.gameObject.SetActive(true);
        script_torchLight.LightChangeOn();
        UI_Control.Instance.GetSoundObj().PauseModeOn();
        ShowActiveSkillInfo(_context);
    }

    public void ResetActiveSkillReadyEf(Character _cha) {
        if(_cha != null)
            ColorChangeInstance(_cha, Character.COLOR_TYPE_LIST.NORMAL.GetHashCode());

        script_torchLight.LightChangeOff();
        pt_skillCast.gameObject.SetActive(false);
        // Passing false here releases the control lock taken by DisableControl(true) during
        // casting.
        DisableControl(false);
    }

    /// <summary>
    /// Null contexts are not queued; only the debug counts change.
    /// </summary>
    public void StackSkillEvent(SkillDirectionContext _context) {
        Debug.Log("Stack event count :" + skillContextStack.Count);
        if(_context != null) {
            skillContextStack.Enqueue(_context);
        }
        Debug.Log("Stack done event count :" + skillContextStack.Count);
    }

    public void PlaySkillInfo(SkillDirectionContext _context) {
        T_Skill_Info skillInfo = _context.caster.GetFieldUnitData().GetSkillAsset(_context.skillIdx);
        string sprName = string.Empty;
        // Monsters share the generic enemy portrait; others use their own resource name. The final
        // flag marks active-type contexts.
        if(!_context.caster.IsMonster) {
            sprName = _context.caster._resName;
        } else {
            sprName = Character.ENEMY_RES;
        }
        script_ui.ShowSkillMsg(_context.caster._uniqID, Localization.Get(skillInfo.ID + "_skill_name"), Localization.Get(skillInfo.ID + "_skill_simple_desc"), skillInfo._res_name, sprName, _context.type == SkillDirectionContext.ContextType.ActiveType);
    }

    /// <summary>
    /// Null or dead casters are ignored. Active contexts pay MP, start the cooldown, lock control
    /// and start the cast motion; other contexts cast from their own tile and either play a motion
    /// or go straight to SkillImpact. Both end by turning the caster toward the skill tile.
    /// </summary>
    public void PlaySkillEffectAndAnimation(SkillDirectionContext _context) {
        if(_context == null) {
            Debug.LogError("Not found leader characater at characterContainer, Check logic");
            return;
        }

        Character _cha = _context.caster;
        int skillIdx = _context.skillIdx;

        #region Check valid verify

        if(_cha == null) {
            return;
        }

        if(!_cha._life) {
            return;
        }
        #endregion

        // Stored for later steps such as UnhideCha, which act on the last caster.
        skillCha = _cha;

        VIFieldUnit _data = _cha.GetFieldUnitData();
        T_Skill_Info _skillInfo = _data.GetSkillAsset(skillIdx);

        if(_context.type == SkillDirectionContext.ContextType.ActiveType) {
            Debug.Log("Start cast acitve skill // caster[" + _cha.name + "] Context caster:" + _context.caster.name + " IDX: " + _context.skillIdx);
            // A caster still on cooldown gets no cost, motion or effect.
            if(_cha.ActiveSkillCoolTime > 0) {
                return;
            }

            int needMp = _data.GetSkillNeedMP(skillIdx);
            // Cost scales by NeedMpRate as a percent and truncates; 33 MP at 75 gives 24.75,
            // charged as 24.
            needMp = (int)(needMp * (_cha.NeedMpRate / 100f));

            #region Cost subtraction
            _cha.LifeStatChangeHudOn(-needMp, false);
            _cha.ChangeMp(needMp * -1, false);
            #endregion

            //Cha Skill Call Event;
            _cha.OnCastSkill(_cha, needMp);
            _cha.skillComponent.BeforeActive(this);

            #region turn Decrease
            // Cooldown restarts at the full maximum every cast.
            _cha.ActiveSkillCoolTime = _cha.GetMaxCoolTime;
            #endregion

            #region Setup for Active
            Vector3 targetPos = GameManager.Instance.GetTileTransPos(_cha._targetSkillTile);
            SetCamTargetPos(targetPos);

            // Status and cooldown UI are refreshed only for casters in the ally camp.
            if(_cha.campPosition == Character.defAllyCamp) {
                UIRefreshManager.Instance.RefreshStatus(_cha);
                RefreshSkillCooltime(_cha);
            }
            DisableControl(true);
            #endregion

            #region character, sound Effect
            SkillStat skillStat = _cha._skillTrans[_cha._activeSkillIndex].GetComponent<SkillStat>();
            // Voices are skipped for monsters and for _humanType 2.
            if(skillStat.voice != null && !_cha.IsMonster && _cha._humanType != 2) {
                UI_Control.Instance.GetSoundObj().TempSoundVoice(skillStat.voice);
            }

            EffectManager.Instance.SkillCast(_cha._trans.GetChild(0), skillStat.castType);
            #endregion
            Debug.Log(string.Format("Left Cooltime {0} / skillInfo : {1} / decTurn : {2}", _cha.ActiveSkillCoolTime, _skillInfo._cool_time, _cha.GetFieldUnitData().buffStat.SkillTurnDec));

            ColorChangeInstance(_cha, Character.COLOR_TYPE_LIST.NORMAL.GetHashCode());
            pt_skillCast.gameObject.SetActive(false);

            #region Skill Animation / Effect
            // NonAnim contexts play no motion here; otherwise animator characters use
            // StartMotionDelay with the skill's jump setting and the others use MobSkillOn.
            if(_context.fxType == SkillDirectionContext.VfxType.NonAnim) {
                Debug.LogWarning("not found animation clip info");
            } else {
                bool jump = skillStat.jumpPosition;
                if(_cha.HasAnimator) {
                    StartCoroutine(StartMotionDelay(_cha, skillStat.motionName, jump));
                } else {
                    StartCoroutine(MobSkillOn(_cha));
                }
            }
            #endregion
        } else {
            // Non-active skills target the caster's own tile, so the final rotation below faces
            // that tile.
            _cha._targetSkillTile = _cha._tileIndex;

            string sprName = string.Empty;
            if(!_cha.IsMonster) {
                sprName = _cha._resName;
            } else {
                sprName = Character.ENEMY_RES;
            }
            ColorChangeInstance(_cha, Character.COLOR_TYPE_LIST.NORMAL.GetHashCode());
            script_ui.ShowSkillMsg(_cha._uniqID, Localization.Get(_skillInfo.ID + "_skill_name"), Localization.Get(_skillInfo.ID + "_skill_simple_desc"), _skillInfo._res_name, sprName, false);

            // Only Default effect types play a motion at animation speed 1.4; every other type
            // applies its impact directly with no motion.
            if(_context.fxType == SkillDirectionContext.VfxType.Default) {
                _cha.SetAnimSpeed(1.4f);
                SkillStat skillStat = _cha._skillTrans[skillIdx].GetComponent<SkillStat>();
                skillStat.casterUID = _cha._uniqID;
                #region character, sound Effect
                if(skillStat.voice != null && !_cha.IsMonster && _cha._humanType != 2) {
                    UI_Control.Instance.GetSoundObj().TempSoundVoice(skillStat.voice);
                }

                EffectManager.Instance.SkillCast(_cha._trans.GetChild(0), skillStat.castType);
                #endregion

                pt_skillCast.gameObject.SetActive(false);
                #region characterMotion / Effect
                if(_cha.HasAnimator) {
                    // A jump skill places the caster on its target enemy at once, and
                    // StartMotionDelay is passed false so there is no return leg.
                    if(skillStat.jumpPosition) {
                        _cha.position = _cha._targetEnemy.position;
                    }
                    StartCoroutine(StartMotionDelay(_cha, skillStat.motionName, false));
                } else {
                    StartCoroutine(MobSkillOn(_cha));
                }
                #endregion
            } else {
                SkillImpact(_context);
            }
        }

        // A rotation speed of 100 makes the turn toward the skill tile nearly immediate.
        Vector3 hitPos = GameManager.Instance.GetTileTransPos(_cha._targetSkillTile);
        if(_cha != null) {
            _cha.RotationTarget(hitPos, 100);
        }
    }

    /// <summary>
    /// The counter runs from 10 down to -1, so the character is turned for 11 frames.
    /// </summary>
    private IEnumerator coRotationTarget(Character _rotCha, Vector3 _pos) {
        int stepCount = 10;
        while(stepCount >= 0) {
            stepCount--;
            _rotCha.RotationTarget(_pos, 10);
            yield return null;
        }
    }

    /// <summary>
    /// Lazily builds the caster's skill component from the factory, falling back to
    /// SkillDealDamage, then sets it up and takes its target tile and area. Allied casters see the
    /// area drawn as disabled or in range depending on whether the skill can be used now.
    /// </summary>
    public void ShowActiveSkillInfo(SkillDirectionContext _context) {
        Debug.Log("Show active skill info");

        Character _cha = _context.caster;
        T_Skill_Info _skillInfo = _cha.GetUnitData().GetSkillAsset(_context.skillIdx);
        Vector3 targetV3 = Vector3.zero;

        int skillIdx = _context.skillIdx;

        if(_cha.skillComponent == null) {
            _cha.skillComponent = SkillComponentFactory.Instance.GetSkillComponet(_skillInfo, _cha);
        }

        if(_cha.skillComponent == null) {
            Debug.LogWarning("active skill not implement: " + Localization.Get(_cha._name));
            _cha.skillComponent = new SkillDealDamage();
        }
        _cha.skillComponent.Setup(_skillInfo, _cha);
        _cha._targetSkillTile = _cha.skillComponent.GetTargetTile();

        Debug.Log("Caster targetTile: " + _cha._targetSkillTile);

        List<IntVector2> areaList = new List<IntVector2>();

        if(_cha.skillComponent != null) {
            areaList = _cha.skillComponent.SkillArea;
        } else {
            Debug.LogError("Error - Skill Component Null ");
            areaList.Add(_cha._tileIndex);
        }

        if(_cha.campPosition == Character.defAllyCamp) {
            if(_cha.IsUseSkillActive() != Character.SkillUseAvail.skillOK) {
                ShowAreaEf(areaList, ActionTile.TileType.Disable, false);
            } else {
                ShowAreaEf(areaList, ActionTile.TileType.Skill_Range, false);
            }
        }
        string skillInfo_DescID = _skillInfo.ID + "_skill_desc";
        // The description's two placeholders receive the skill's ATK values for arguments 1 and 2,
        // each wrapped in yellow color tags.
        string desc_txt = GameManager.Instance.StringFormat(Localization.Get(skillInfo_DescID),
                "[c][ffff00]" + _cha.GetUnitData().GetSkillATK(_context.skillIdx, 1) + "[-][/c]", "[c][ffff00]" + _cha.GetUnitData().GetSkillATK(_context.skillIdx, 2) + "[-][/c]");

        string sprName = (!_cha.IsMonster) ? _cha._resName : Character.ENEMY_RES;
        script_ui.ShowSkillMsg(_cha._uniqID, Localization.Get(_skillInfo.ID + "_skill_name"), desc_txt, _skillInfo._res_name, sprName, true);
    }

    /// <summary>
    /// Does nothing without a current turn character. Restores its move area and camera, turns it
    /// back toward its target enemy, and drops the pending context from playingSkillContext.
    /// </summary>
    public void SkillCastCancel() {
        if(curTurnCha == null)
            return;

        pt_skillCast.gameObject.SetActive(false);

        ShowAreaEf_Move(curTurnCha);
        SetCamTargetPos(curTurnCha.position);
        if(atkRotationRoutine != null) {
            StopCoroutine(atkRotationRoutine);
        }
        // A target with _uniqID 0 is treated as no target; the previous rotation coroutine is
        // stopped first so two never run together.
        if(curTurnCha._targetEnemy != null && curTurnCha._targetEnemy._uniqID != 0) {
            atkRotationRoutine = coRotationTarget(curTurnCha, GameManager.Instance.GetTileTransPos(curTurnCha._targetEnemy._tileIndex));
            StartCoroutine(atkRotationRoutine);
        }

        UI_Control.Instance.GetSoundObj().PauseModeOn();

        Debug.Log("Skill cancle Removed: " + curTurnCha.name);
        playingSkillContext.Remove(activeSkillContext);
        ResetActiveSkillReadyEf(curTurnCha);
        activeSkillContext = null;
    }

    //카탈리나 스텔스 (바스라지고, 다시 등장)
    public void UnhideCha() {
        // Puts the "unhide" clip into the emotion slot of the last caster set by
        // PlaySkillEffectAndAnimation, then plays the emotion state.
        if(skillCha._overrideAnim != null) {
            skillCha._overrideAnim["0_Basic_emotion"] = CharacterManager.Instance.FindAnimationClip("unhide");
        }
        skillCha.PlayAnimation(Hash.animKey_emotion, false);
    }

    /// <summary>
    /// Lets non-MonoBehaviour callers start CoStartEmotionDelay on this component.
    /// </summary>
    public void StartEmotionDelay(AnimObj _overrideAnim, string _animCha) {
        this.StartCoroutine(CoStartEmotionDelay(_overrideAnim, _animCha));
    }

    #endregion
    #endregion

    #region ActiveMotion

    //==========================  skill Motion ================================
    private IEnumerator StartMotionDelay(Character _cha, string _name, bool _jump) {
        // Animator characters wait for any skill or hit state to finish before swapping the
        // "0_Basic" clip and playing the skill state; characters with legacy animation instead
        // play the named clip after a one-frame stop.
        if(_cha.HasAnimator) {
            
            while(_cha.CurrentAnimationStateHash() == Hash.animKey_skill) {
                Debug.Log("Skill anim play: " + _name);
                yield return null;
            }

            while(_cha.CurrentAnimationStateHash() == Hash.anim_hit) {
                yield return null;
            }

            Debug.Log("Clip hit pass");

            // Lands 1.2 units short of the target tile on the caster's side; from (5,0,0) toward
            // (0,0,0) it lands at (1.2,0,0), with the dash particle facing the target.
            if(_jump) {
                Vector3 originTgPos = GameManager.Instance.GetTileTransPos(_cha._targetSkillTile);
                Vector3 dir = Vector3.Normalize(_cha.position - originTgPos);
                Vector3 tgPos = originTgPos + dir * 1.2f;
                _cha.position = tgPos;
                pt_dash.position = tgPos;
                pt_dash.forward = -dir;
                pt_dash.GetComponent<ParticleSystem>().Play();
            }

            // The clip is swapped into the override slot before the skill state starts, so the
            // state plays the named motion.
            if(_cha._overrideAnim != null) {
                _cha._overrideAnim["0_Basic"] = CharacterManager.Instance.FindAnimationClip(_name);
            }
            _cha.PlayAnimation(Hash.animKey_skill, false);
            while(_cha.CurrentAnimationStateHash() == Hash.animKey_skill) {
                Debug.Log("Playing skill");
                yield return null;
            }
        } else if(_cha.HasAnimation) {
            if(!_cha._trans.gameObject.activeInHierarchy) {
                _cha._trans.gameObject.SetActive(true);
            }
            Debug.Log("Monster skill Anim Play" + _name);
            _cha.StopAnimation();
            yield return null;
            _cha.PlayAnimation(_name);
        }

        if(_jump) {
            
            // Movement is paused for the return leg and resumed at the end, after which the turn
            // continues.
            moveManager.Pause();
            yield return null;
            while(_cha.CurrentAnimationStateHash() == Hash.animKey_skill) {
                yield return null;
            }
            // The "Skill_Magic7" clip is used for the return motion.
            if(_cha._overrideAnim != null) {
                _cha._overrideAnim["0_Basic"] = CharacterManager.Instance.FindAnimationClip("Skill_Magic7");
            }
            _cha.PlayAnimation(Hash.animKey_skill, false);

            Vector3 targetPos = GameManager.Instance.GetTileTransPos(_cha._tileIndex);
            // After half a second the caster lerps back to its own tile for as long as the skill
            // state plays.
            yield return new WaitForSeconds(0.5f);
            while(_cha.CurrentAnimationStateHash() == Hash.animKey_skill) {
                _cha.position = Vector3.Lerp(_cha.position, targetPos, Time.deltaTime * 4f);
                
                yield return null;
            }
            // The current-turn effect is shown again before movement and the turn resume.
            ShowEf_CurTurn();
            moveManager.Resume();
            PawnHandler.Instance.ResumeTurn();
        }
    }
    #endregion
}
