using UnityEngine;
using Assets.script.Turn;

namespace CharacterFarme.MoveSystem {
    public class BeginState : State {


        float dTime;
        float skipTime;
        /// <summary>
        /// 최소 행동양식후 다음 상태로 넘어가는 메서드
        /// </summary>
        public System.Action<Character> nextAction;


        public System.Action<Character> delayAction;
        public System.Action<Character, Character> counterAttackAction;

        public BeginState(Player _player) {
            this.script_player = _player;
        }

        public override string ToString() {
            return base.ToString() + "Begin State ";
        }

        public void InjectTurnType(PawnObserver.TurnType _type) {
            this.tType = _type;
            this.dTime = 0.0f;
        }

        public override void Update() {
            if (pause)
                return;
            if (!script_player.torchImpact)
                return;
            if (script_player.isSkillCastDoing)
                return;

            judgeCha.ActiveMove = false;

            BuffElement.BeginResult beginResult;
            bool isSkipTurn = false;

            if (this.tType == PawnObserver.TurnType.MainTargetTurn) {
                for (int i = judgeCha.BuffContainer.Count - 1; i >= 0; i--) {
                    beginResult = judgeCha.BuffContainer[i].BeginAction(this.tType); // 다음턴 카운트를 받았다 어떤 시스템을 타지 않고, 시작한 턴에 한해서만 ++
                    if (beginResult == BuffElement.BeginResult.SkipTurn) {
                        Debug.Log("###### Skip turn #######");
                        dTime += Time.deltaTime;
                        isSkipTurn = true;
                    }
                }
            }
       
            #region 스킵턴이 있다면 다른 코드 다 무시하고 탄환으로 대기한다는 의미
            if (isSkipTurn) {
                if (VGameData.VUserManager.Instance.GameMode == 1) {
                    if (script_player.AutoMode && judgeCha.campPosition == Character.defAllyCamp) {
                        int iChapId;
                        if (!script_player.IsContinueAutoExplore(out iChapId)) {
                            string logString = Localization.Get("warning_use_batscroll_2", true);
                            CommonPopupManager.Instance.SimpleError(logString);
                            script_player.EndAutoExplore();
                        }
                    }
                }

                judgeCha.isAnimDone = true;
                exitAction.Invoke(judgeCha);
                return;
            }
            #endregion
            //무덤 체력남아있는 확인 

            if (judgeCha._life == false) {
                exitAction.Invoke(judgeCha);
                return;
            }
           
            if (tType == PawnObserver.TurnType.CounterTurn) {
                Debug.Log("## counter turn");
                if (judgeCha._counterTarget == null) {
                    exitAction.Invoke(judgeCha);
                }
                counterAttackAction.Invoke(judgeCha, judgeCha._counterTarget);

            }
            else if (tType == PawnObserver.TurnType.DoubleTargetTurn) {
                Debug.Log("## Double target turn");
                counterAttackAction.Invoke(judgeCha, judgeCha._targetEnemy);
            }
            else if (tType == PawnObserver.TurnType.InstanceAttackTurn) {
                Debug.Log("## Support Attack turn");
                counterAttackAction.Invoke(judgeCha, judgeCha._targetEnemy);
            }
            else if (tType == PawnObserver.TurnType.ChainAttackTurn) {
                exitAction.Invoke(judgeCha);
            }
            else if (tType == PawnObserver.TurnType.ReservationTurn) {

                dTime += Time.deltaTime;
                if(dTime > 0.08f) {
                    Debug.Log("## Reservation Action done");
                    judgeCha.reservedAction.ApplyReserv();
                    exitAction.Invoke(judgeCha);
                }
            }
            else if (tType == PawnObserver.TurnType.InstanceSumonSupporterTurn) 
            {
                exitAction.Invoke(judgeCha);
            }
            else {
                //일반 턴

                Debug.Log("## Normal target turn");
                script_player.CheckDamageTile(judgeCha);
                script_player.UpdateExclude(judgeCha);
                judgeCha.ResetAttackAbleList();
                judgeCha.ResetMoveCount();
                script_player.SetMoveAreaAndAttackAbleList(judgeCha, true); // 턴동안 행동 영역뜨게 하는 함수
                judgeCha.OnCountTurnStart();
                judgeCha.OnTurnStart(script_player);
                script_player.RefreshSkillCooltime(judgeCha);
                script_player.ShowAreaEf_Move(judgeCha);
                NextPhase(judgeCha);
            }
                        

        }

       public void NextPhase(Character playCha) {
            nextAction.Invoke(playCha);
            if (pause == true) {
                this.Resume();
            }
        }

        public override void Pause(System.Action _pauseAction) {
            this.pause = true;
            PawnHandler.Instance.PauseTurn(null);
            this.skillPauseAction = _pauseAction;
        }
        public override void Resume() {
            this.pause = false;
            PawnHandler.Instance.ResumeTurn();
        }
    }
}
