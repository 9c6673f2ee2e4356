/*
 * Handles the end of a battle, the presentation of passive and buff skill effects, damage tiles,
 * loaded mannequin characters, the auto-explore toggles and mesh reloads for the Player component.
 * At battle end, OnBattleEnd resets the allies and the UI, locks control and sends a JSON summary
 * of the allies to VMonsterManager.OnBattleReward. Either that call returning 0 or its callbacks
 * lead to BattleEndDone, which settles dead members, recenters the camera, unlocks control and may
 * resume auto exploring. ShowPrecastingEffect shares activeSkillContext, skillContextStack and
 * playingSkillContext with OnBattleEnd, which forces the active context to Done. LoadCha,
 * FindPlayingCha and RemoveLoadedMannequin share the loadMannequinCha cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using VGameData;
using HFramework;
using GameAsset;
using System ;

using Assets.script.Turn;

public partial class Player : MonoBehaviour,  iPlayerManager ,iBuffPresenter  {

    #region Field,Properties 
    public enum dealHudType
    {
        Deal ,
        Miss ,
        Critical ,
        Continue ,
        Absorb
    }

    /// @brief Effect entry list found by tile index
    class DamageTileStat
    {
        public bool damageTile = false;
        /// <summary>
        /// Key that RemoveDamageTile and CheckDamageTile match against the tile a character stands
        /// on.
        /// </summary>
        public IntVector2 index;
        public float damageVal;
        public Character caster;
        /// <summary>
        /// Pooled effect object parented under set_damageTile. It is deactivated and nulled on
        /// removal so that AddDamageTile can pick it up again as an inactive child.
        /// </summary>
        public Transform efTrans;
    }
    #endregion

    #region Events.
    void OnBattleEnd()
    {
        Debug.Log("==== End battle ======");

        // In PVP the method returns before any cleanup, so the allies, UI, turn system and reward
        // call are left untouched here.
        if (Singleton<VUserManager>.Instance.GameMode == VGameData.VUserManager.eMode.PVP)
        {
            return;
        }

        if (!AutoMode)
        {
            pathLength = 0;
        }
        ChangeOrderInBattle = false;

        int turn, end;
        turn = Singleton<AssetManager>.Instance.thirst_Info.Find(m => m._strID == "BATTLE_TURN")._value;
        end = Singleton<AssetManager>.Instance.thirst_Info.Find(m => m._strID == "BATTLE_END")._value;
        ef_curTurn.gameObject.SetActive(false);
        ef_curTarget.gameObject.SetActive(false);

        // 전투 종료 시 우리편 상태 정리 (버프, 페시브, 스킬 쿨타임)
        Singleton<CharacterContainer>.Instance.LoopAllies(iter => {
          
            iter.OnBattleMode(false);
            // Records each ally's active skill cooldown as it stands at battle end, before the
            // result packet below reads ActiveSkillCoolTime.
            iter.BattleBeforeCoolTime = iter.ActiveSkillCoolTime;
            iter.SetAnimSpeed(1.0f);
            // Passes the current value of the battleMode field, not a literal false.
            iter.SetAnimBool(Hash.animKey_battleMode, battleMode);
        });
        

        script_ui.SetBattleMode(false);
        script_respawn.SetBattleMode(false ,battleEnemyID); 

        
        // Input and path changes stay locked until BattleEndDone calls DisableControl(false).
        DisableControl(true);

        PawnHandler.Instance.EndTurnSystem();

        // One record per ally from LoopTotalAllies (the loop above uses LoopAllies), holding
        // unique ID, HP, MP and cooldown. The list is serialized to JSON for the reward call.
        List<VPacketPlayerBattleResult> statusResult = new List<VPacketPlayerBattleResult>();
        Singleton<CharacterContainer>.Instance.LoopTotalAllies(iter=> {            
            statusResult.Add(new VPacketPlayerBattleResult { 
                                    uID = iter.GetUnitData().GetUniqID() ,  
                                    Hp = iter.GetHP() ,  
                                    Mp = iter.GetMP() ,  
                                    Cooltime = iter.ActiveSkillCoolTime
                                    }
                            );
        });

        string totalResult = HFramework.MathUtils.ToJson( statusResult ) ;
        // Both the success and failure callbacks route to BattleEndDone. When the call returns 0,
        // BattleEndDone runs directly below instead.
        int forcedSuccess = Singleton<VMonsterManager>.Instance.OnBattleReward(battleEnemyID ,  totalResult , AutoMode ,  ()=> { BattleEndDone() ;} , ()=> { BattleEndDone();} );

        if (forcedSuccess == 0)
        {
            BattleEndDone();
        }

        // Cleared only after script_respawn.SetBattleMode and OnBattleReward have been given the
        // enemy IDs.
        battleEnemyID.Clear();
        skillContextStack.Clear();

        // A skill presentation still running is finished by playing its control ops and marking it
        // Done, and queued contexts were dropped just above. Without this, ShowPrecastingEffect
        // would keep queuing new Default contexts behind a context that is not Done.
        if (activeSkillContext != null)
        {
            activeSkillContext.PlayControlOps();
            activeSkillContext.state = SkillDirectionContext.State.Done;
        }
        
        
        HideAreaEf(false);
    }
    void JudgeDeadMember()
    {
        // _humanType drives the handling: 100 is skipped, 1 or 2 schedules a revive, and 0 is
        // switched to -1 so later calls fall through both branches.
        if (deadAllies.Count > 0)
        {
            // 신전장비 팝업이 이미 떴다면 다시 안뜨게 할 목적
            bool okPopupIndicator = false;


            for (int i = 0; i < deadAllies.Count; i++)
            {
                
                // 훈련용 몬스터는 죽어도 그냥 사라짐.
                if (deadAllies[i]._humanType == 100)
                    continue;

                // 해당 캐릭터 넘버에 대한 리더가 됐는지 판정 ( 회복 가능한 리더 .)
                if (deadAllies[i]._humanType == 1 || deadAllies[i]._humanType == 2)
                {
                    if (deadAllies[i]._justDead == true)
                    {
                        // 단 한번만.
                        UIRefreshManager.Instance.ReviveDelay(deadAllies[i]);
                    }
                }
                else if (deadAllies[i]._humanType == 0)
                {
                    // Setting -1 makes this branch run at most once per character across calls,
                    // and the death popup appears at most once per call because of
                    // okPopupIndicator.
                    deadAllies[i]._humanType = -1;

                    if ( deadAllies[i]._justDead && !okPopupIndicator)
                           
                    {
                        okPopupIndicator = true;
                        CommonPopupManager.Instance.SimpleError("msg_death");
                    }
                }
                // Type 100 entries skip this reset through the continue above, so their _justDead
                // flag stays as it was.
                deadAllies[i]._justDead = false;
            }
        }
    }

    /// <summary>
    /// Turns every ally toward the given point, passing 10 as the second argument to
    /// RotationTarget.
    /// </summary>
    private void RotationTargetAll(Vector3 _targetPos)
    {
        Singleton<CharacterContainer>.Instance.LoopAllies(iter => {
            iter.RotationTarget(_targetPos, 10); ;
        });
    }
    #endregion
    #region skill

    /// <summary>
    /// Same as the full overload with _start set to true.
    /// </summary>
    public void ShowPrecastingEffect(Character _caster, List<Character> _target, int _ID, int _index, System.Action _action)
    {
        ShowPrecastingEffect(_caster , _target, _ID, _index, _action, true);
    }
    public void ShowPrecastingEffect(Character _caster, List<Character> _target, int _ID, int _index, System.Action _action ,bool _start)
    {
        try
        {
            // Each early exit that may belong to a battle-start skill pops one battle-start event
            // from PawnHandler. With no caster the skill type cannot be read, so this exit pops
            // unconditionally.
            if (_caster == null)
            {
                Debug.LogError("Not found caster");
                PawnHandler.Instance.PopBattleStartEvent();
                return;
            }
            bool battleStart = false;

            // If no row matches, reading _skill_type throws, and the catch block still invokes
            // _action so the caller's continuation runs.
            T_Skill_Info result = Singleton<AssetManager>.Instance.skill_Info.Find(m => m.ID == _ID);
            if (result._skill_type == "BY_START")
                battleStart = true;

            // The same caster and skill slot is already the active context. The method exits
            // without invoking _action; it only pops the battle-start event when the skill is
            // BY_START.
            if (activeSkillContext != null && activeSkillContext.caster == _caster && activeSkillContext.skillIdx == _index)
            {
                Debug.Log("Show precasting Call Exit");

                if (battleStart)
                    PawnHandler.Instance.PopBattleStartEvent();
                //누군가가 전투시작에 부여한 스킬체크.
                return;
            }
            Debug.Log("Passive Skill Cast : " + Localization.Get(_ID + "_skill_name", true) + "  (from : " + Localization.Get(_caster._name, true) + "   " + _index + ")");

            // A resource name of "0" means there is nothing to show. The continuation runs
            // immediately, after popping the battle-start event for BY_START skills.
            if (result._res_name.Equals("0"))
            {
                T_Skill_Info skillData = Singleton<AssetManager>.Instance.skill_Info.FindID(_ID);
                if (skillData._skill_type == "BY_START")
                    battleStart = true;

                if (battleStart)
                    PawnHandler.Instance.PopBattleStartEvent();
                _action.Invoke();
                return;
            }

            string resourceName = _caster.GetFieldUnitData().GetSkillResName(_index);



            // BY_START skills get a battle-start context; everything else gets a trigger context
            // that carries _start.
            SkillDirectionContext direction = null;
            if (battleStart)
            {
                direction = SkillDirectionContext.MakeBattleStartType(_caster, this, _index, _action);
            }
            else
            {
                direction = SkillDirectionContext.MakeTriggerType(_caster, this, _index, _action, _start);
            }

            // During battle the camera moves to the caster only when the caster is not the
            // character whose turn it is.
            if (curTurnCha != _caster && battleMode)
            {
                SetCamTarget(_caster._trans, 1f);
            }
            
            // While another context is still running, Default-fx contexts are queued with Enqueue
            // and wait in arrival order. Other fx types play at once alongside it and never take
            // the active slot.
            if (activeSkillContext != null)
            {
                Debug.Log("alreay active context // name : " + activeSkillContext.skillResName + "state : " + activeSkillContext.state);
                if (activeSkillContext.state != SkillDirectionContext.State.Done)
                {
                    if (direction.fxType == SkillDirectionContext.VfxType.Default)
                        skillContextStack.Enqueue(direction);
                    else
                        direction.Play();
                    return;
                }
            }

            // Only Default-fx contexts become activeSkillContext and are tracked in
            // playingSkillContext. Other types play without occupying the slot.
            if (direction.fxType == SkillDirectionContext.VfxType.Default)
            {
                activeSkillContext = direction;
                Debug.Log("Precasting added: " + direction.caster.name);
                playingSkillContext.Add(direction);
            }
            direction.Play();
        }
        catch (System.Exception message)
        {
            // The continuation is invoked first so the caller's flow proceeds even when the
            // presentation fails; the error is then logged.
            _action.Invoke();
            Debug.LogError("Exception :" + message);
            Debug.LogError("Except Skill ID: " + _ID + ", caster: " + _caster.AssetID);
        }
    }
    public void ShowHitActiveEffect(Character _target, int _ID, List<string> _option, int _index, int _val)
    {
        // Joins the options into one log string, for example "A // B // ".
        string a = string.Empty;
        for (int i = 0 ; i < _option.Count;i++)
        {
            a += _option[i] + " // ";
        }
        Debug.LogWarning("            Passive Effect On : " + (_target != null ? Localization.Get(_target._name, true) : string.Empty) + "   skill : " + Localization.Get(_ID + "_skill_name", true) + "   option : " + a + "   value : " + _val);
        // 이펙트表시 카드형태로 내남.
        if (_target._trans == null)
        {
            return;
        }
        if (!_target._life)
        {
            return;
        }
        // A localized status text of "0" means the skill has no text card for the target.
        string getString = Localization.Get(_ID + "_status_text", true);
        if (string.Compare(getString, "0") != 0)
        {
            script_ui.ShowSkillTxtCard(_target._uniqID, _target._trans, Color.cyan, getString);
        }

        // The status text card above may already be on screen when this lookup fails and the
        // method returns.
        T_Skill_Info result = Singleton<AssetManager>.Instance.skill_Info.FindID(_ID);

        if (result == null)
        {
            Debug.LogError("Not found Skill Asset ID: " + _ID);
            return;
        }

        // Empty options are skipped, and "DOT" goes to DotEf instead of producing a text card.
        foreach (string a1 in _option)
        {
            if (!string.IsNullOrEmpty(a1))
            {
                if (a1 == "DOT")
                {
                    DotEf( _target , true );
                }
                else
                {
                    string getString1 = Localization.Get(a1, true);
                    if (getString1.Contains("{1}"))
                    {
                        // The same value fills both placeholders: a text "A {0} B {1}" with _val
                        // 15 becomes "A 15 B 15".
                        getString1 = string.Format(getString1, _val, _val);
                    }
                    else if (getString1.Contains("{0}"))
                    {
                        getString1 = string.Format(getString1, _val);
                    }
                    script_ui.ShowSkillTxtCard(_target._uniqID, _target._trans, Color.white, getString1);
                }
            }
        }


        // A status type of "0" means the skill applies no lasting visual status.
        if (string.Compare(result._status_type, "0") != 0)
        {
            // Only allies get a buff icon in the UI, but the passive effect below is shown for
            // both camps. It is keyed by the target's unique ID string, the same key EndBuffEffect
            // uses to clear it.
            if (_target.campPosition == Character.defAllyCamp)
                script_ui.StartBuff(_target._uniqID, _ID, result._status_type);


            PassiveEffectManager.Instance.ShowSkillEffect(result._status_type, _target._trans, _target._uniqID.ToString());
            switch (result._status_type)
            {
                case "STATUS_HIDE":
                    {
                   
                        // Hiding swaps in mat_hide and deactivates the wing and the weapons at
                        // indexes 0 and 1, so _weaponTrans must hold at least two slots.
                        // EndBuffEffect undoes each step with defaultMat and SetActive(true).
                        _target._meshRenderer.material = mat_hide;

                        if (_target._weaponTrans != null)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                if (_target._weaponTrans[i] != null)
                                {
                                    _target._weaponTrans[i].gameObject.SetActive(false);
                                }
                            }
                        }

                        if (_target._wingAnim != null)
                        {
                            _target._wingAnim.gameObject.SetActive(false);
                        }
                    }
                    break;
            }
            
        }
    }

    public void DotEf(Character target ,   bool enable)
    {
    }

    /// <summary>
    /// Uses the same guards as ShowHitActiveEffect: no card when the target has no transform or is
    /// not alive.
    /// </summary>
    public void ShowBuffRemainLifeTime(Character _target ,  string msg)
    {
        // 이펙트表시 카드형태로 내남.
        if (_target._trans == null)
        {
            return;
        }
        if (!_target._life)
        {
            return;
        }
        script_ui.ShowSkillTxtCard(_target._uniqID, _target._trans, Color.white, msg);

    }

    public void EndBuffEffect(Character _victim, int _ID, int _index, BuffElement _buff)
    {
        Debug.LogWarning("End Buff Effect!!! ID: " + _ID);

        if (_victim == null)
        {
            return;
        }
        // The clear call uses the status type and unique ID string that ShowHitActiveEffect used
        // to show the effect.
        if (_buff.info != null)
        {
            PassiveEffectManager.Instance.ClearSkillEffect(_buff.info._status_type, _victim._uniqID.ToString());
            switch (_buff.info._status_type)
            {
                case "STATUS_HIDE":
                    {

                        _victim._meshRenderer.material = _victim.defaultMat;

                        if (_victim._weaponTrans != null)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                if (_victim._weaponTrans[i] != null)
                                {
                                    _victim._weaponTrans[i].gameObject.SetActive(true);
                                }
                            }
                        }

                        if (_victim._wingAnim != null)
                        {
                            _victim._wingAnim.gameObject.SetActive(true);
                        }
                    }
                    break;
            }
        }

        if (_buff.GetApplyComp<DoTComp>() != null)
        {
            DotEf( _victim, false);
        }

        // Returning here for an out-of-range slot also skips script_ui.EndBuff below.
        if (_victim._skillTrans.Length <= _index)
            return;

        // The skill effect object is finished only when both this buff's ID and the object's aID
        // match the ending skill. This keeps an effect from a different skill on the same slot
        // running.
        if (_victim._skillTrans[_index] != null && _buff.ID == _ID)
        {
            iSkillFinish skillFinish = _victim._skillTrans[_index].GetComponent<iSkillFinish>();
            //오직 현재 시전인 상태와 연관된가.
            //스킬 발동시 마다 이펙트 초기화 및 동일 스킬 방지.
            if (skillFinish != null && skillFinish.aID == _buff.ID)
            {
                skillFinish.FinishSkill();
            }
        }

        script_ui.EndBuff(_victim._uniqID, _ID);
    }
    public void SkillActiveFail(int _ID , string _option)
    {
    }
    #endregion
    #region API
    public void SetNpcPurchaseAction(System.Action _action)
    {
        // The action is kept after StartNpcPurchaseAction runs, so it can be triggered again until
        // replaced.
        npcPurchaseAction = _action;
    }
    public void StartNpcPurchaseAction()
    {
        Debug.Log("StartNpcPurchaseAction");
        if (npcPurchaseAction != null)
            npcPurchaseAction();
    }

    /// <summary>
    /// Entries are not checked for an existing one at the same index, so two entries can share a
    /// tile. RemoveDamageTile removes one entry per call, and CheckDamageTile applies only the
    /// first.
    /// </summary>
    public void AddDamageTile( IntVector2 _index , Character _caster , float damageVal)
    {
        DamageTileStat newStat = new DamageTileStat();
        newStat.damageTile = true;
        newStat.index = _index;
        newStat.caster = _caster;
        newStat.damageVal = damageVal;


        if (newStat.efTrans == null)
        {
            // Reuses an inactive child of set_damageTile when one exists, otherwise instantiates
            // damgeTileEf_og under it. Removed tiles are deactivated rather than destroyed, so
            // they feed this pool.
            Transform trans = GameManager.Instance.FindChild_InactiveTrans(set_damageTile);
            if (trans == null)
            {
                trans = Instantiate(damgeTileEf_og, set_damageTile);
            }
            else
            {
                trans.gameObject.SetActive(true);
            }
            newStat.efTrans = trans;
        }
        else
        {
            newStat.efTrans.gameObject.SetActive(true);
        }


        newStat.efTrans.position = GameManager.Instance.GetTileTransPos(_index);
        damageTileList.Add( newStat );
    }

    /// <summary>
    /// Removes only the first entry on the tile. Returning right after List.Remove avoids the index
    /// shift that would skip the next element.
    /// </summary>
    public void RemoveDamageTile(IntVector2 _index)
    {
        for (int i = 0; i < damageTileList.Count; i++)
        {
            if (damageTileList[i].index == _index)
            {
                damageTileList[i].efTrans.gameObject.SetActive(false);
                damageTileList[i].efTrans = null;

                damageTileList.Remove(damageTileList[i]);
                return;
            }
        }
    }

    public void ClearDamageTile()
    {
        // Every effect is deactivated back into the pool before the list is emptied.
        for (int i = 0; i < damageTileList.Count; i++)
        {
            if (damageTileList[i].efTrans != null)
            {
                damageTileList[i].efTrans.gameObject.SetActive(false);
                damageTileList[i].efTrans = null;
            }
        }
        damageTileList.Clear();
    }
    public void CheckDamageTile( Character cha)
    {
        for (int i = 0; i < damageTileList.Count; i++)
        {
        
            if (damageTileList[i].index == cha._tileIndex)
            {
                Character casterCha = damageTileList[i].caster;
                casterCha.GetAccData(2, 0);
                cha.GetEvaData(2);
                
                // 방어력 무시 데미지.

                VUnitAttackData attackData = casterCha.GetAttackDataByValue(atkType : 2, idx : 0 , _setValue : damageTileList[i].damageVal);
                // The defence side uses spidx 1 with attack type 2. Per the note above, this is
                // the armor-ignoring path.
                VUnitDefenceData defData = cha.GetDefenceData(atkType : 2 , spidx : 1 );

                VDamageData dmageData = cha._Damage.Create(attackData, defData);

                // With Dmg_1 set, whatever the computed damage was, the tile deals exactly 1.
                if(Dmg_1)
                {
                    dmageData.resultDamage = 1;
                }

                // 타일 데미지는 치명타가 걸리지 않지만.. 치명타로 판정하면 데미지가 뻥튀기 되므로.. 최종값으로만 설정
                OnDamage(    6
                                , dmageData.resultDamage
                                , false
                                , caster : casterCha
                                , target : cha 
                                , isEvade : false
                                , isPeel : false );

                // PVP의 경우 결과 정산을 위해 해당 데미지 데이터를 기록해 둔다.
                if(Singleton<VUserManager>.Instance.GameMode == VGameData.VUserManager.eMode.PVP )
                {
                    // The damage record goes to the PvP meter only after OnDamage has applied it.
                    Singleton<VPvPManager>.Instance.AddDamageMeter( dmageData );
                }

                // At most one tile damages the character per call, the first match in list order.
                return;
            }
        }

    }

    public Transform FindMainCha()
    {
        // The first ally is treated as the main character; with no allies this returns null.
        if (Singleton<CharacterContainer>.Instance.GetAlliesCount() > 0)
        {
            return Singleton<CharacterContainer>.Instance.GetAlly(0)._trans;
        }
        return null;
    }

    /// <summary>
    /// Searches allies first, then cached mannequins, then the remaining enemies, returning the
    /// first ID match.
    /// </summary>
    public AnimObj FindPlayingCha(int id)
    {
        Character character = Singleton<CharacterContainer>.Instance.GetAllyByID(id);

        if (character != null)
            return character;

        for (int i = 0; i < loadMannequinCha.Count; i++)
        {
            if (loadMannequinCha[i].id == id)
            {
                return loadMannequinCha[i];
            }
        }
        for (int i = 0; i < Singleton<CharacterContainer>.Instance.GetLeftEnemyCount(); i++)
        {
            if (Singleton<CharacterContainer>.Instance.GetEnemy(i).id == id)
            {
                return Singleton<CharacterContainer>.Instance.GetEnemy(i);
            }
        }

        return null;
    }
    public AnimObj FindPlayingCha(string chaName)
    {
        int max = Singleton<CharacterContainer>.Instance.GetAlliesCount();

        string findName = chaName;

        // Any name containing "MAIN" maps to the resource for sex type 0 or 1. Other sex values
        // keep the name as given.
        if (chaName.Contains("MAIN"))
        {
            switch (Singleton<VUserManager>.Instance.GetSexType())
            {
                case 0:
                    findName = "CHA_Vampire1";
                    break;
                case 1:
                    findName = "CHA_Vampire1_W";
                    break;
            }
        }

        for (int i = 0; i < max; i++)
        {
            if (Singleton<CharacterContainer>.Instance.GetAlly(i)._resName == findName)
            {
                return Singleton<CharacterContainer>.Instance.GetAlly(i);
            }
        }
        for (int i = 0; i < loadMannequinCha.Count; i++)
        {
            if (loadMannequinCha[i]._resName == findName)
            {
                return loadMannequinCha[i];
            }
        }
        // Enemies are compared against the original chaName, not findName, so a "MAIN" name
        // matches an enemy only literally.
        for (int i = 0; i < Singleton<CharacterContainer>.Instance.GetLeftEnemyCount(); i++)
        {
            if (Singleton<CharacterContainer>.Instance.GetEnemy(i)._resName == chaName)
            {
                return Singleton<CharacterContainer>.Instance.GetEnemy(i);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a cached mannequin when one exists. Otherwise it loads by the character table's ID
    /// and resource name, and caches only non-null results.
    /// </summary>
    public AnimObj LoadCha(int id)
    {
        for (int i = 0; i < loadMannequinCha.Count; i++)
        {
            if (loadMannequinCha[i].id == id)
            {
                return loadMannequinCha[i];
            }
        }

        T_Character_Info result = Singleton<AssetManager>.Instance.character_Info.Find(m => m.ID == id);
        if (result == null)
        {
            Debug.LogError("Not found anim obj : ID " + id);
            return null;
        }



        AnimObj loaded = script_respawn.LoadAnimObj(result.ID, result._res_name);
        if (loaded != null)
        {
          
            loadMannequinCha.Add(loaded);
        }
        return loaded;
    }
    public AnimObj LoadCha(string _chaResName)
    {

        for (int i = 0; i < loadMannequinCha.Count; i++)
        {
            if (loadMannequinCha[i]._resName == _chaResName)
            {
                return loadMannequinCha[i];
            }
        }

        T_Character_Info info = Singleton<AssetManager>.Instance.character_Info.Find(m => m._res_name== _chaResName);

        AnimObj loaded = null;

        // A resource name absent from the character table is still loaded, with ID 0, so it can
        // only be found again by name.
        if (info == null)
            loaded = script_respawn.LoadAnimObj(0, _chaResName);
        else
            loaded = script_respawn.LoadAnimObj(info.ID, info._res_name);

        if (loaded != null)
        {
            loadMannequinCha.Add(loaded);
        }
        return loaded;
    }
    

    public void RemoveLoadedMannequin(int _id)
    {
        AnimObj loaded = loadMannequinCha.Find(m => m.id == _id);
        if (loaded == null)
        {
            return;
        }
        Destroy(loaded._trans.gameObject);
        loadMannequinCha.Remove(loaded);
    }

    /// <summary>
    /// The lookup goes through FindPlayingCha, so a name matching an ally or enemy destroys that
    /// character's GameObject. List.Remove then finds nothing in loadMannequinCha.
    /// </summary>
    public void RemoveLoadedMannequin(string chaName)
    {
        AnimObj loaded = FindPlayingCha(chaName);
        if (loaded == null)
        {
            return;
        }
        Destroy(loaded._trans.gameObject);
        loadMannequinCha.Remove(loaded);
    }
    #endregion

    #region Unit Movement

    public void BattleEndDone()
    {
        // Dead members are settled first, while their _justDead flags still hold the state from
        // this battle.
        JudgeDeadMember();

        // Assumes at least one ally remains, since GetAlly(0) is dereferenced directly.
        SetCamTarget(Singleton<CharacterContainer>.Instance.GetAlly(0)._trans, 5.0f);
        DisableControl(false);
        
        // In auto mode exploring resumes right away; otherwise the previous target tile is
        // dropped.
        if (AutoMode)
        {
            AutoExploreStart();
        }
        else
        {
            targetTileTrans = null;
        }
    }
    public void DisableControl(bool _on)
    {
        // Both flags always move together with the UI lock.
        pathChange = _on;
        disableControl = _on;
        UIRefreshManager.Instance.DisableControl(_on);
    }
    public void SetMapBGM(int _zoneType)
    {
        PlayMapBGM();
    }

    public void PlayMapBGM()
    {
        // Field music is optional and is skipped when unset. PlayBattleBGM does no such check.
        if (bgm_field != null)
        {
            UI_Control.Instance.GetSoundObj().SetBGM(bgm_field);
        }
    }
    public void PlayBattleBGM()
    {
        UI_Control.Instance.GetSoundObj().SetBGM(bgm_battle);
    }

    private void ShowEf_Heal(Vector3 _pos)
    {
        StartCoroutine(ShowEf_Heal_Coroutine(_pos));
    }
    IEnumerator ShowEf_Heal_Coroutine( Vector3 _pos )
    {

        // heal_ing works as a lock over the single pt_heal particle system. Calls made while it is
        // held wait frame by frame, then each moves and plays it in turn, holding it for one
        // frame.
        while(heal_ing)
        {
            yield return null;
        }
        heal_ing = true;


        pt_heal.position = _pos;
        pt_heal.GetComponent<ParticleSystem>().Play();
    
        yield return null;
        heal_ing = false;
    }


    #endregion

    #region UI Call
    public void ResetAllBattleCharacterTargets()
    {
        // Clears the chosen targets of allies and battle enemies alike.
        Singleton<CharacterContainer>.Instance.LoopAllies(iter => { iter._targetEnemy = null; });
        Singleton<CharacterContainer>.Instance.LoopBattleEnemies(iter => { iter._targetEnemy = null; } ); 
    }
    public void OnClick_AutoMode()
    {
        if (AutoMode == false)
        {
            // In PVP auto mode starts without the scroll check or confirmation.
            if ( Singleton<VUserManager>.Instance.GameMode == VGameData.VUserManager.eMode.PVP)
            {
                AutoExploreStart();
                return;
            }

            int restCount = 0;
            if (IsContinueAutoExplore(out restCount) == false)
            {
                // AutoMode is false in this branch, so the EndAutoExplore call returns at its
                // first check.
                CommonPopupManager.Instance.SimpleError(Localization.Get("warning_use_batscroll_2", true));
                EndAutoExplore();
            }
            else
            {
                // The popup amount is restCount times 50; restCount 3 shows 150. Auto explore
                // starts only on YES.
                string getString = string.Format(Localization.Get("warning_use_batscroll_1", true), restCount * 50);
                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, getString, () => {
                    AutoExploreStart();
                }, null);
               
            }
        }
        else
        {
            EndAutoExplore();
        }
    }
    

    /// <summary>
    /// Same decision as OnClick_AutoMode but without the PVP branch or the confirmation popup.
    /// </summary>
    public void Process_AutoMode()
    {
        if (AutoMode == false)
        {
            int restCount = 0;
            if (IsContinueAutoExplore(out restCount) == false)
            {
                CommonPopupManager.Instance.SimpleError(Localization.Get("warning_use_batscroll_2", true));
                EndAutoExplore();
            }
            else
            {
                AutoExploreStart();
            }
        }
        else
        {
            EndAutoExplore();
        }
    }

    public void EndAutoExplore()
    {
        Debug.LogWarning("End Auto Explore==");
        // Does nothing when auto mode is already off, so repeated calls are harmless.
        if (AutoMode == false)
            return;

        autoPause = false;
        AutoMode = false;
        AutoSkill = false;

        AutoExploreCancel();
        // PVP and the field use separate UI refresh calls for the auto button.
        if (Singleton<VUserManager>.Instance.GameMode == VGameData.VUserManager.eMode.PVP)
            UIRefreshManager.Instance.RefreshAutoAcitve_PVP(false);
        else
            UIRefreshManager.Instance.RefreshAutoAcitve(false);
    }


    public void ShowDrawGizmo(Vector3 pos)
    {
        gizmoPos = pos;
    }
    public void OnDrawGizmos()
    {
        // Vector3.zero means no gizmo, so a cube at the world origin cannot be shown.
        if (gizmoPos != Vector3.zero)
        {
            Gizmos.DrawCube(gizmoPos, size);
        }
    }

    /// <summary>
    /// 티켓 이용시 캐릭터 객체 리로딩. ( 캐릭터 Status ID 변경시 또는 소모품 장비구매시 )
    /// </summary>
    public void OnUpdateChaStatus_ID(long uID)
    {
        List<Character> list = Singleton<CharacterContainer>.Instance.GetAllies();

        for (int i = 0; i < list.Count; i++)
        {
            // Skills are reset on every ally, not just the changed one, before party skill events
            // are reapplied to each of them below.
            list[i].ResetCharAllSkill();
            if (list[i].GetUnitData().GetUniqID() == uID)
            {
                list[i]._weaponTrans = CharacterManager.Instance.WeaponLoader(list[i].GetPlayerUnit(), list[i]._trans);
 
                list[i].GetPlayerUnit().InitPartySkillUpdate();
                list[i].OnUpdateChaStatus();
                
            }
            // 팀스킬 재적용.
            list[i].SetPartySkillEvent();
        }

    }
    #endregion

    public void MeshRefreshRequset(long uID)
    {
        Character refreshCharacter = Singleton<CharacterContainer>.Instance.GetAllyByUniqID(uID);
        bool isLeader = false;
        // The torch is detached from the leader before its GameObject is destroyed, since Destroy
        // also removes child objects.
        if (refreshCharacter == leaderCha)
        {
            isLeader = true;
            torch.parent = null;
            
        }

        Vector3 pos = refreshCharacter._trans.position;
        // The old model goes at the end of the frame. Its position was saved above so the newly
        // loaded model takes its place.
        Destroy(refreshCharacter._trans.gameObject, 0.0f);
        refreshCharacter._trans = CharacterManager.Instance.CharacterLoader(refreshCharacter.GetPlayerUnit());
        refreshCharacter._trans.position = pos;
        refreshCharacter._wingAnim = CharacterManager.Instance.WingLoader(refreshCharacter.GetPlayerUnit(), refreshCharacter._trans);
        refreshCharacter.SetAnimator(refreshCharacter.GetPlayerUnit().m_AssetJob._weapon_type_strID);
        refreshCharacter.shadowRenderer = null;
        script_respawn.LoadChaDefault(refreshCharacter, refreshCharacter.GetPlayerUnit().m_AssetInfo.ID, GameManager.Instance.ResourcesLoadGameObject("Attack/" + refreshCharacter.GetPlayerUnit().m_AssetJob._weapon_type_strID));
        refreshCharacter._weaponTrans = CharacterManager.Instance.WeaponLoader(refreshCharacter.GetPlayerUnit(), refreshCharacter._trans);
        refreshCharacter.SetShadowPosition(refreshCharacter.position, 0.01f);

        // The animation receiver goes on the first child of the new model and carries the unit's
        // unique ID.
        AnimationReceiver animationReceiver = refreshCharacter._trans.GetChild(0).gameObject.AddComponent<AnimationReceiver>();
        animationReceiver.uID = refreshCharacter.GetPlayerUnit().GetUniqID();

        refreshCharacter._resName = refreshCharacter.GetPlayerUnit().GetResName();
        // Voice clips are resolved from the unit's voice type and the gender that GetGender
        // derives from asset ID and camp, for example "SoundFX/voice/shout_<type>_<gender>".
        refreshCharacter._voice_atk = Resources.Load("SoundFX/voice/shout_" + refreshCharacter.GetPlayerUnit().m_AssetInfo._voice_type + "_" + VPlayerUnit.GetGender(refreshCharacter.GetPlayerUnit().GetAssetID(), refreshCharacter.GetPlayerUnit().IsEnemyCamp) ) as AudioClip;
        refreshCharacter._voice_dead = Resources.Load("SoundFX/voice/scream_" + refreshCharacter.GetPlayerUnit().m_AssetInfo._voice_type + "_" + VPlayerUnit.GetGender( refreshCharacter.GetPlayerUnit().GetAssetID(), refreshCharacter.GetPlayerUnit().IsEnemyCamp) ) as AudioClip;

        script_ui.RereshPortrait(refreshCharacter);


        // For the leader, the torch is reattached to the new model's left hand, the camera
        // refocused and the leader motion restored.
        if (isLeader)
        {
            Transform _leftHand = CharacterManager.Instance.GetLeftHand(refreshCharacter._trans);
            torch.parent = _leftHand;
            SetCamTarget(refreshCharacter._trans, 5.0f);
            SetLeaderMotion(true);

        }
    }
}
