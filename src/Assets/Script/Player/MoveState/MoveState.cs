/*
 * Moves a character one tile per decision toward the tile from which it can attack its target.
 * BeforeDecision chooses the destination and a fallback route near a spare ally, and GetTargetPos
 * resolves the first path step into a world position. The caller should run UpdateExclude before
 * BeforeDecision so that occupied tiles are avoided. Update then steps the character toward
 * judgeCha._targetPos every frame until MoveDone hands control to searchAction. pathArray, isBreak
 * and isExited are shared between these calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CharacterFarme.MoveSystem
{
    public class MoveState : State
    {
        /// <summary>
        /// Update does nothing while the current animation state matches one of these hit hashes.
        /// </summary>
        protected List<int> anim_hit;
		public Respawn script_respawn;
		public Action<Character> searchAction;
		public Action<Character> restAction;
        public List<IntVector2> excludeTiles = new List<IntVector2>();

        /// <summary>
        /// Shared path buffer of 100 entries, reused by GetTargetPos and the fallback search.
        /// </summary>
        protected IntVector2[] pathArray = new IntVector2[100];
        /// <summary>
        /// Stays 1, so only the first step past the mover's own tile is taken per decision.
        /// </summary>
        protected int idx = 1;
        protected Character target;
        protected Character spareCha;
        protected IntVector2 moveDestPos;
        protected bool isBreak;
        /// <summary>
        /// Set when GetTargetPos has already called exitAction, so BeforeDecision stops instead of
        /// resting as well.
        /// </summary>
        private bool isExited;

        public MoveState(Player _player)
        {
            anim_hit = new List<int>()
        	{
        		Animator.StringToHash("Hit1"),
        		Animator.StringToHash("Hit2"),
        		Animator.StringToHash("Hit3")
        	};

			script_player = _player;
        }

		public override string ToString (){

			return base.ToString() + "Move State ";
		}
             
        public virtual void BeforeDecision( Character _targetCha )
        {
            target = _targetCha;
            spareCha = null;
            isExited = false;

            // For non-enemy characters, the spare ally is the other ally with the smallest sum of
            // distance to the mover plus distance to the target. For example, 2 + 3 = 5 beats 1 +
            // 6 = 7.
            if (judgeCha.IsEnemyCamp == false)
            {
                var allies = HFramework.Singleton<CharacterContainer>.Instance.GetAllies( judgeCha );
                var minDistIdx = 999;
                var idx = 0;
                HFramework.Singleton<CharacterContainer>.Instance.LoopAllies((Character iter, int i) =>
                {
                    if (iter == judgeCha) return;

                    if (IntVector2.Distance(iter._tileIndex, judgeCha._tileIndex) + IntVector2.Distance(iter._tileIndex, _targetCha._tileIndex) < minDistIdx)
                    {
                        idx = i;
                        minDistIdx = IntVector2.Distance(iter._tileIndex, judgeCha._tileIndex) + IntVector2.Distance(iter._tileIndex, _targetCha._tileIndex);
                    }
                });

                spareCha = allies[idx];
            }

            moveDestPos = _targetCha._tileIndex;

            // Among the attack-area tiles around the target, the one with the smallest cross
            // distance to the mover wins, and the later tile wins ties. If every tile is skipped,
            // the target's own tile remains the destination.
            var atkArea = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea( judgeCha._attack_range, moveDestPos );

            var minDist = 100;

            Debug.Log ("cha tileIndex  : " + _targetCha._tileIndex.x + "," + _targetCha._tileIndex.y );

            for ( int i = 0; i < atkArea.Count; i++)
            {
                //바닥에 타일이 없는 것은 pathfinder에서 적용되지 않아 거리 비교 시 최솟값으로 서버 다운된다.
                if(GameManager.Instance.GetTileTrans(atkArea[i]) == null)
                    continue;

                if ( excludeTiles.Contains( atkArea [i] ) )  continue;

                var d = IntVector2.DistanceCross ( judgeCha._tileIndex, atkArea [i] );

                if (d <= minDist)
                {					
                    minDist = d;
                    moveDestPos = atkArea[i];
                }
            }

            var targetPos = GetTargetPos( moveDestPos );
            if (isExited) return;

            // Fallback when no step toward the target exists: pick the nearest reachable tile
            // within range 3 of the spare ally.
            if ( targetPos == Vector3.zero && spareCha != null) {
                var atkArealSpList = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea(3, spareCha._tileIndex);
                var minDist2 = 100;

                for (int i = 0; i < atkArealSpList.Count; i++) {
					//바닥에 타일이 없는 것은 pathfinder에서 적용되지 않아 거리 비교 시 최솟값으로 서버 다운된다.
					if(GameManager.Instance.GetTileTrans(atkArealSpList[i]) == null)
						continue;

                    if (excludeTiles.Contains(atkArealSpList [i]))   continue;

                    // Tiles with no path within 100 steps are dropped, so the fallback only picks
                    // tiles the mover can reach.
                    var pathCount = GameManager.Instance.PathFinder (ref pathArray, judgeCha._tileIndex, atkArealSpList[i], true, false, excludeTiles, 100 );
                    if ( pathCount == 0 ) continue; // 지나갈 수 없는 곳 

                    var d = IntVector2.Distance ( judgeCha._tileIndex, atkArealSpList [i] );

                    if ( d < minDist2 ) {
                        minDist2 = d;
                        moveDestPos = atkArealSpList [i];
                    }
                }

                targetPos = GetTargetPos(moveDestPos);
                if (isExited) return;
            }

            // With no route at all, one move is consumed and restAction runs. _targetPos is left
            // unchanged.
            if (targetPos == Vector3.zero)
            {
				judgeCha.DecMoveCount();


				restAction(judgeCha);

				return;
            }

            judgeCha._targetPos = targetPos;
        
        }

        /// <summary>
        /// Returns Vector3.zero when no step is possible. Otherwise it returns the top surface of
        /// the next tile, after starting either the move animation or the break coroutine and
        /// moving the tile index ahead.
        /// </summary>
        private Vector3 GetTargetPos( IntVector2 destPosIndex)
        {
            var targetPos = Vector3.zero;

            var pathCount = GameManager.Instance.PathFinder(ref pathArray, judgeCha._tileIndex, destPosIndex, true, false, excludeTiles);

            //0이면 갈 길이 없고 1일 때 pathArray[0]이 자신의 포지션임.
            if (pathCount <= 0)
                return Vector3.zero;

            // Reversing the first pathCount entries puts the mover's tile at index 0, so idx 1 is
            // the next step.
            Array.Reverse(pathArray, 0, pathCount);

            //pause 시 위치 조정을 위해 break 체크
            isBreak = CheckBreakObj(pathArray[idx]);

			// 이동방식이 변경됨에 따라. 
			Transform curTileTrans = null;

			curTileTrans = GameManager.Instance.GetTileTrans( pathArray[idx] );

			// A breakable object on the next tile is handled by the player's BreakObj coroutine
			// instead of the move animation.
			if ( isBreak ) {

				script_player.StartCoroutine ( script_player.BreakObj ( judgeCha ) );
			}
			else {

				//이동코드 시작 idx가 0에 머물때가 있다.
			if( (pathArray[idx].x == 0) && (pathArray[idx].y == 0) || ( curTileTrans == null ) ) {
				Debug.Log ("exit Move");
				isExited = true;
				exitAction (judgeCha);
				return Vector3.zero;
			}

				judgeCha.PlayingMoveAnim (true,true);
				judgeCha.ActiveMove = true;
			}

            //다음 이동을 위해 tileIndex 갱신.
            judgeCha.SetTileIndex(pathArray[idx], false);

            targetPos = curTileTrans.position;

			// The Y coordinate is the top of the tile's BoxCollider, so the character stands on
			// the tile instead of at its pivot.
			targetPos.y = curTileTrans.GetComponent<BoxCollider> ().bounds.max.y;
					            
            return targetPos;
        }

        public bool IsMovingOn()
        {
            return judgeCha.GetAnimBool(Hash.animKey_moveMode);
        }

        /// <summary>
        /// A missing target consumes a move and leaves the state.
        /// </summary>
        public override void Update()
        {
			if (target == null)
            {
                judgeCha.DecMoveCount();
                exitAction(judgeCha);
                return ;
            }

            // Hit and break animations freeze the movement until they finish.
            if (anim_hit.Contains(judgeCha.CurrentAnimationStateHash()))
                return;

            if (judgeCha.CurrentAnimationStateHash() == Hash.anim_break)
                return;

            // The move animation is restarted once, on the first frame after a break animation
            // ends.
            if (isBreak)
            {
                isBreak = false;
				judgeCha.PlayingMoveAnim (true, true);
            }

            var targetPos = judgeCha._targetPos;
            // Speed is 5 units per second, so at 60 fps each frame covers about 0.083, and a
            // 1-unit step takes about 12 frames.
            var toPos = Vector3.MoveTowards(judgeCha._trans.position, targetPos, Time.deltaTime * 5f);

			// MoveTowards returns exactly targetPos once it is within one step, so equality marks
			// arrival.
			if ( toPos != targetPos ) {
				judgeCha.SetPosition(toPos, 0.01f);
				RotationTarget(judgeCha._trans, targetPos);
			
				// The child offset eases toward _sidePos at the same speed as the body.
				judgeCha.ChildLocalPosition = Vector3.MoveTowards(judgeCha.ChildLocalPosition, judgeCha._sidePos, Time.deltaTime * 5f);		
			}
			else { // 캐릭을 표현할 패스 이동이 완료가 될 시... 
				MoveDone();  
			}            
        }

		/// <summary>
		/// On arrival the move animation stops, one move count is spent, the damage tile check
		/// runs, and control returns to searchAction.
		/// </summary>
		protected virtual void MoveDone()
		{
			//이동 완료 시 애니 전환.
			judgeCha.PlayingMoveAnim (false, false);

			judgeCha.DecMoveCount();
			script_player.CheckDamageTile( judgeCha );
			//이동 완료 시 Move Count 하나 줄여준 뒤 서치 상태로 전환.
			searchAction(judgeCha);
		}

        /// <summary>
        /// A returned object with a null _trans means nothing breakable is there. Otherwise the
        /// player records it as the near object.
        /// </summary>
        protected bool CheckBreakObj(IntVector2 tileIdx)
        {
			var bObj = script_respawn.CheckBreakObj( tileIdx );
			if (bObj._trans != null)
			{
				script_player.SetNearObj (1,bObj._id, 0, bObj._tileIndex, bObj._trans );
				return true;
			}
			else return false;
        }

        public void UpdateExclude(List<Character> _ally, List<Character> _enemy, List<objStat> objs)
        {
            // The exclusion list is rebuilt from scratch on each call. Null lists are skipped, and
            // duplicate tiles are kept.
            excludeTiles.Clear();

            if (_ally != null)
            {
                for (int i = 0; i < _ally.Count; i++)
                {
                    excludeTiles.Add(_ally[i]._tileIndex);
                }
            }

            if (_enemy != null)
            {
                for (int i = 0; i < _enemy.Count; i++)
                {
                    excludeTiles.Add(_enemy[i]._tileIndex);
                }
            }

            if(objs != null)
            {
                for (int i = 0; i < objs.Count; i++)
                    excludeTiles.Add(objs[i]._tileIndex);
            }
        }

        protected void RotationTarget(Transform _trans, Vector3 _targetPos)
        {
            var relative = (_targetPos - _trans.position);
            // The height difference is removed so the turn is only around the vertical axis. The
            // zero check avoids calling LookRotation with a zero vector.
            relative.y = 0;
            if (relative != Vector3.zero)
            {
                // Only the first child turns, moving a fraction of Time.deltaTime × 10 of the way
                // toward the target rotation each frame.
                _trans.GetChild(0).localRotation = Quaternion.Lerp(_trans.GetChild(0).localRotation, Quaternion.LookRotation(relative), Time.deltaTime * 10f);
            }
        }
		 
		public override void Pause (Action _pauseAction)
		{
			// The callback is stored and the turn system is paused with no callback of its own.
			// Resume clears the flag and resumes the turn system.
			pause = true;
			skillPauseAction = _pauseAction;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PauseTurn (null);
		}

		public override void Resume ()
		{
			pause = false;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.ResumeTurn();
		}
    }
}
