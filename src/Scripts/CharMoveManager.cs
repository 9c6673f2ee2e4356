/*
 * Drives each active character's turn as a state machine. The constructor wires every state's
 * outgoing delegates (nextAction, exitAction, attackAction and others) to phase methods here, so
 * states hand control back by invoking them instead of switching themselves. BeginTurn resets to
 * the begin state, binds the character and starts a coroutine on coroutineParent that calls Update
 * on the current state once per frame until currentState becomes null. Phase methods set the
 * judged character, often pass the outgoing state to CopyToPause, and replace currentState.
 * coroutineParent must be set before the first BeginTurn, and TurnEnd or SetBattleEnd stop the
 * loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CharacterFarme.MoveSystem;
using static Assets.script.Turn.PawnObserver;

namespace CharacterFarme.MoveSystem
{
	public class CharMoveManager : MoVLog.LogReporter
	{
		public MonoBehaviour coroutineParent;
		public Player script_player;
        public Respawn script_respawn;

        public bool autoMove = true;
        private BeginState begin;
        private BeginEventCallState beginEvents;
		private SearchState search;
        private LowHPAllySearchState lowHpAllySearch;
		private PathFindMoveState pathMove;
		private ExitState exit;
		private ActiveTileState activeTile;
		private AttackState attack;

        private State _currentState;
		/// <summary>
		/// Every state change goes through this setter. Replacing a MoveState whose movement is
		/// still running logs an error, but the assignment still happens.
		/// </summary>
		private State currentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                if (_currentState is MoveState)
                {
                    MoveState _moveState = _currentState as MoveState;
                    if (_moveState.IsMovingOn())
                    {
                        Debug.LogError(string.Format("!!!!Find change error !!!"));
                    }
                }

                _currentState = value;
            }
        }

        public Character curActiveCha;

		public CharMoveManager(Player _player)
		{
            // Each state receives delegates back into this manager; the state decides when to fire
            // them and the manager performs the switch. Exits converge on two handlers: WaitStand
            // ends the turn through the player, and RestStand marks the character resting and
            // moves to the active-tile state.
            begin = new BeginState(_player)
            {
                nextAction = BeginEventCallPhase, exitAction = WaitStand, counterAttackAction = AttackPhase
            };

            beginEvents = new BeginEventCallState(_player)
            {
                nextAction = PathfindMovePhase, 
                notControlUnitNextAction = SearchPhase,
                exitAction = WaitStand, 
                lowHpFindAction = LowAllySearchPhase,
            };

			// The search field is typed as SearchState but holds a TileSearchState.
			search = new TileSearchState(_player)
			{
				attackAction = AttackPhase,
				moveAction = PathfindMovePhase,
                moveToIndexAction = PathfindMovePhase,
				tileActiveAction = RestStand,
				exitAction = WaitStand	
			};

            lowHpAllySearch = new LowHPAllySearchState(_player)
            {
                attackAction = AttackPhase,
                moveAction = PathfindMovePhase,                
                exitAction = RestStand,
            };
			
			pathMove = new PathFindMoveState(_player)
			{
				searchAction = RestStand, exitAction = WaitStand, restAction = RestStand
			};
			
			// The attack state's attackAction calls straight into the player, not into a phase
			// method of this manager.
			attack = new AttackState(_player)
			{
				attackAction = _player.StartAttack, doneAction = AttackDonePhase, exitAction = RestStand
			};
			
			activeTile = new ActiveTileState(_player)
			{
				exitAction = ExitTileActiveDone, attackTileAction = AttackPhase
			};
			
			exit = new ExitState(_player)
			{
				exitAction = WaitStand
			};

			script_player = _player;
            // Starts in the begin state, but no Update runs until StartUpdate launches the
            // coroutine.
            currentState = begin;
		}

        public void MoveAll(List<Character> allmoveCha)
        {
        }
		
		/// <summary>
		/// Ignored outside battle mode. This overload always uses the normal turn type; the next
		/// one takes it as a parameter.
		/// </summary>
		public void BeginTurn(Character activeCharacter, bool battleMode)
		{
			if(!battleMode) return;
			
			Debug.Log("### Begin turn start ###");            
            begin.InjectTurnType(Assets.script.Turn.PawnObserver.TurnType.NormalTurn);
			currentState = begin;
			curActiveCha = activeCharacter;
			currentState.SetCharacter(activeCharacter);

			StartUpdate();
		}

        public void BeginTurn(Character activeCharacter, Assets.script.Turn.PawnObserver.TurnType turnType, bool battleMode)
        {
            if (!battleMode) return;

            Debug.Log("### Begin turn start ###");
            begin.InjectTurnType(turnType);
            currentState = begin;
            curActiveCha = activeCharacter;
            currentState.SetCharacter(activeCharacter);

            StartUpdate();
        }
		
		public void StartUpdate()
		{
			// Only one update loop runs at a time. A call while one is already running just logs,
			// and the running loop picks up the new currentState on its next frame.
			if(updateCoroutine == null)
			{
				updateCoroutine = UpdateState();
				coroutineParent.StartCoroutine(updateCoroutine);
			}
            else
            {
                Debug.Log("!!!!!!!!!!");
            }
		}
		
		public void BeginEventCallPhase(Character judgeCha)
		{
			Debug.Log("Begin Event Call : " + Localization.Get(judgeCha.ObserverName, true));
			beginEvents.CopyToPause(currentState); // pause current state
			currentState = beginEvents;
			currentState.SetCharacter(judgeCha);
		}
		
		public void SearchPhase(Character judgeCha)
		{
            Debug.Log("SearchPhase Call : " + Localization.Get(judgeCha.name, true));
			// The outgoing state is handed over before the switch, the character is bound, and
			// then the search group is set up.
			search.CopyToPause(currentState);
			currentState = search;
			currentState.SetCharacter(judgeCha);
            search.SetSearchGroup();
            script_player.AnyActionStart();
		}

        public void LowAllySearchPhase(Character judgeCha)
        {
            lowHpAllySearch.CopyToPause(currentState);
            currentState = lowHpAllySearch;
            currentState.SetCharacter(judgeCha);
            lowHpAllySearch.SetSearchGroup();
            script_player.AnyActionStart();
        }
		
		/// <summary>
		/// The attacker is the judged character of the state being left, yet the target is written
		/// onto curActiveCha. The two match only when the turn's active character is the one
		/// attacking.
		/// </summary>
		public void AttackPhase(Character targetCha)
		{
			attack.CopyToPause(currentState);
			attack.SetCharacter(currentState.judgeCha);
			currentState = attack;
			curActiveCha._targetEnemy = targetCha;
			script_player.AnyActionStart();
		}
		
		/// <summary>
		/// Uses an explicit attacker, so the target goes onto that character rather than onto
		/// curActiveCha.
		/// </summary>
		public void AttackPhase(Character judgeCha, Character targetCha)
		{
			attack.CopyToPause(currentState);
			attack.SetCharacter(judgeCha);
			currentState = attack;
			judgeCha._targetEnemy = targetCha;
			script_player.AnyActionStart();
		}

		public void AttackDonePhase(Character targetCha)
		{
			Debug.Log("AttackDonePhase) Attack done, move to Exit state");
			// The character passed in becomes the exit state's judged character.
			exit.SetCharacter(targetCha);
			currentState = exit;
		}
		
		public void PathfindMovePhase(Character judgeCha)
		{
			Debug.Log("PathfindMovePhase) Pathfinding move phases state");
			// Uses whatever destTile the path state already holds. The respawn reference is copied
			// into the path state only if it has none yet.
			pathMove.SetCharacter(judgeCha);
			pathMove.BeforeDecision(judgeCha);
            if (pathMove.script_respawn == null)
            {
                pathMove.script_respawn = script_respawn;
            }
			currentState = pathMove;
		}
		
		/// <summary>
		/// 이동하고나서 대상에게 스킬을 쓰기.
		/// </summary>
		/// <param name="moveCha"></param>
		/// <param name="targetCha"></param>
		public void PathfindMovePhase(Character moveCha, Character targetCha, IntVector2 _tileIndex)
        {
            if (pathMove.script_respawn == null)
            {
                pathMove.script_respawn = script_respawn;
            }
            
			moveCha.DontMove();	// 이 캐릭터는 아무행동도 하지 않았다. 이동을 제외한 상태로 전환할것.


            // A tile index equal to IntVector2.zero() is treated as "no tile given" and replaced
            // with the mover's current tile.
            if (_tileIndex == IntVector2.zero())
                _tileIndex = moveCha._tileIndex;

			pathMove.destTile = _tileIndex;
				
			// 타겟이 스킬을 사용할 수 있도록 타겟의 위치를 타일오브젝트에 저장한다.
			if(targetCha != null)
			{
				moveCha._targetEnemy = targetCha;
				// 타겟 위치로부터 idealAttackRange , attackableRange 만큼을 이미 피처리한 원형탐색을 통해 유효범위 리스트를 만든다
                List<IntVector2> vResult = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea(moveCha._attack_range, _tileIndex);
				// Starts at 100, so only candidates nearer than 100 can be picked. If none
				// qualifies, destTile keeps the value set above. For candidates at distances 5 and
				// 3, the one at 3 is chosen.
				int disCalc = 100;
				// 리스트를 순회하며 moveCha.tileIndex 로 갈수있는 가장 가까운 공간을 찾음.
				for(int i = 0; i<vResult.Count; i++)
				{
					// If the mover already stands on a tile within attack range, that tile wins
					// immediately and the search stops.
					if(vResult[i] == moveCha._tileIndex){
						pathMove.destTile = vResult[i];
						break;
					}
					if(pathMove.excludeTiles.Contains(vResult[i]))
						continue;

                    //체크할 타일의 정보가 없는 경우는 체크하지 않는다.
                    if (GameManager.Instance.GetTileTrans(vResult[i]) == null)
                        continue;

					// The strict comparison keeps the first of several equally near tiles in
					// vResult order.
					int samplingDis = IntVector2.Distance(moveCha._tileIndex, vResult[i]);		
					if(samplingDis < disCalc){
						pathMove.destTile = vResult[i];
						disCalc = samplingDis;
					}
				}	
			}
			else
			{
				pathMove.destTile = moveCha._tileIndex; // 원위치로 되돌아가기.
			}

			pathMove.SetCharacter(moveCha);
			// The target, which may be null, is passed to the path state's decision step after the
			// destination and character are set.
			pathMove.BeforeDecision(targetCha);
			currentState = pathMove;
		}
		
		/// <summary>
		/// Tile move without a target: the body matches the two-argument PathfindMovePhase overload
		/// below, and the target argument is not passed on.
		/// </summary>
		public void PathfindTileMovePhase(Character moveCha, Character targetCha, IntVector2 _tileIndex)
		{
            if (pathMove.script_respawn == null)
            {
                pathMove.script_respawn = script_respawn;
            }
            moveCha.DontMove();	// 이 캐릭터는 아무행동도 하지 않았다. 이동을 제외한 상태로 전환할것.

            if (_tileIndex == IntVector2.zero())
                _tileIndex = moveCha._tileIndex;

			pathMove.destTile = _tileIndex;
			pathMove.SetCharacter(moveCha);
			pathMove.BeforeDecision(null);
			currentState = pathMove;
		}

        public void PathfindMovePhase(Character moveCha, IntVector2 _tileIndex)
        {
            if (pathMove.script_respawn == null)
            {
                pathMove.script_respawn = script_respawn;
            }
            moveCha.DontMove();	// 이 캐릭터는 아무행동도 하지 않았다. 이동을 제외한 상태로 전환할것.

            if (_tileIndex == IntVector2.zero())
                _tileIndex = moveCha._tileIndex;

            pathMove.destTile = _tileIndex;
            pathMove.SetCharacter(moveCha);
            pathMove.BeforeDecision(null);
            currentState = pathMove;
        }


		/// <summary>
		/// 이동하고나서 대상에게 스킬을 쓰기.
		/// </summary>
		/// <param name="moveCha"></param>
		/// <param name="targetCha"></param>
		public void MoveStartBattle(Character moveCha, Character targetCha, ActionTile _tileIndex)
		{
            //자동이동 비활성
            autoMove = false;
			moveCha.DontMove();	// 이 캐릭터는 아무행동도 하지 않았다. 이동을 제외한 상태로 전환할것.

            //타일 타입이 체인어택인 경우는 미리 트리거를 작동시킨다.
            if(_tileIndex.Type == ActionTile.TileType.ChainAttack)
            {
                _tileIndex.ActiveTile();
            }

			// Only stores the destination and target. The move itself starts only if
			// NextBeginState finds the begin-events state current.
			pathMove.destTile = _tileIndex.tileIndex;	

			// 타겟이 스킬을 사용할 수 있도록 타겟의 위치를 타일오브젝트에 저장한다.
			if(targetCha != null)
			{
				moveCha._targetEnemy = targetCha;
			}
			else
			{
                moveCha._targetEnemy = null;
			}
            NextBeginState();
		}

		private IEnumerator updateCoroutine = null;
		/// <summary>
		/// The loop ends once currentState is null. It then clears updateCoroutine so that
		/// StartUpdate can launch a fresh loop.
		/// </summary>
		private IEnumerator UpdateState()
		{
			while(currentState != null)
			{
				currentState.Update();
				yield return null;
			}
			updateCoroutine = null;
		}

		public void TurnEnd(Character endChar)
		{
			// Only logs; the turn still ends.
			if(currentState == null) Debug.Log("not found state");

			Debug.Log("Turn end target character : " + endChar.name);
			currentState = null;
			if(updateCoroutine != null)
				coroutineParent.StopCoroutine(updateCoroutine);
			// Cleared explicitly because a coroutine stopped from outside never reaches its own
			// cleanup line.
			updateCoroutine = null;
			
			endChar.NotifyTurnEnd();
		}

		public void UpdateExclude(List<Character> _ally, List<Character> _enemy, List<objStat> objs)
		{
			pathMove.UpdateExclude(null, _enemy, objs);
		}

		public List<IntVector2> GetExcludeArea()
		{
			return pathMove.excludeTiles;
		}
		
		private void WaitStand(Character endChar)
		{
			if(currentState is ExitState)
			{
				// Resets the exit state's done flag so it can run again next turn, then hands the
				// end of the turn to the player.
				ExitState exitState = currentState as ExitState;
				exitState.done = false;
			}
			script_player.OnEndTurn(endChar);
		}
		
		private void ExitTileActiveDone(Character endChar)
		{
			exit.SetCharacter(endChar);
			currentState = exit;
		}
		
		private void RestStand(Character endChar)
		{
			// The rest flag is set before the active-tile state takes over the character.
			endChar.isRest = true;
			activeTile.SetCharacter(endChar);
			currentState = activeTile;
		}
		
		public void ActiveTileState(Character judgeCha)
		{
			activeTile.SetCharacter(judgeCha);
			currentState = activeTile;
		}

		public void Pause()
		{
			if(currentState == null)
				return;

			// Forwards a pause with no state argument; does nothing when no state is active.
			currentState.Pause(null);
		}
		
		public void Resume()
		{
			if(currentState == null)
                return;

            Debug.Log("Resuming State: " + currentState.ToString());
			currentState.Resume();
		}
		
		public void Reset()
		{
			// Only reassigns the begin state; it neither binds a character nor starts the update
			// loop.
			currentState = begin;	
		}

        /// <summary>
        /// 현재 State가 Begin인지 체크한다.
        /// </summary>
        public bool IsCurrentStateBegin
        {
            get
            {
                // Compares against beginEvents, not begin.
                return currentState == beginEvents;
            }
        }

        public bool IsCurrentStateMove
        {
            get
            {
                // Attack and exit states count as move states here.
                return currentState is MoveState || currentState is AttackState || currentState is ExitState;
            }
        }

        /// <summary>
        /// 전투 끝날시 업데이트 종료
        /// </summary>
        public void SetBattleEnd()
        {
            // Stops the loop and clears the state, then clears the pause flag on six of the states
            // so the next battle's states start unpaused.
            if (updateCoroutine != null)
                coroutineParent.StopCoroutine(updateCoroutine);

            currentState = null;
            updateCoroutine = null;

            begin.pause = false;
            search.pause = false;
            pathMove.pause = false;
			activeTile.pause = false;
			attack.pause = false;
			exit.pause = false;

            //다음 전투준비에 들어가기전에 마무리 체크하기.
            exit.checkIdling = true;
        }

        public void NextBeginState()
        {
            // Ignored unless the begin-events state is current.
            if (currentState != beginEvents)
                return;

            beginEvents.NextPhase(beginEvents.judgeCha);
        }

        public bool ExitForce()
        {
            if (currentState != null)
            {
                // Fires the current state's exit delegate with its own character. Depending on the
                // state, this ends the turn through WaitStand or routes to resting through
                // RestStand.
                currentState.exitAction(currentState.judgeCha);
                return true;
            }
            return false;
        }

        //검색한 반환오브젝트
        public Character GetAttackDestTarget(Character turnCha, List<Character> battleEnemies)
        {
            //공격가능한 오브젝트 검색으로 찾는다.
            Character checkCha = search.SearchAttackAbleTarget(turnCha, false);
            //검색결과가 없을 시 직접 가장 가까이에 위치한 타겟을 검색한다.
            if(checkCha == null)
            {
                // Fallback: picks the nearest enemy by tile distance. Enemies 100 or more tiles
                // away are never picked, and the result stays null for an empty list. For enemies
                // at distances 4 and 2, the second one is returned.
                float temp = 100;
                for(int i = 0; i < battleEnemies.Count; i++)
                {
                    float result = IntVector2.Distance(turnCha._tileIndex, battleEnemies[i]._tileIndex);
                    if(temp > result)
                    {
                        temp = result;
                        checkCha = battleEnemies[i];
                    }
                }
            }
            return checkCha;
        }

        public string GetCurrentState()
        {
            if(currentState == null)
            {
                return "empty State";
            }
            return currentState.ToString();
        }
	}
}
