using System.Collections.Generic;
using UnityEngine;
using VGameData;

namespace CharacterFarme.MoveSystem
{
    /// <summary>
    /// PathFind State for Character
    /// When created it find a path for execution and dection
    //// if not find, it start moving with animation for waiting job change.
    /// </summary>
    public class PathFindMoveState : MoveState
    {
        public IntVector2 destTile;
        /// <summary>
        /// Walks from the last path entry down to 0. Entry 0 is the far end; the fallback path puts
        /// the target tile first and the own tile last.
        /// </summary>
        int index;
        int pathLength;
        
        public PathFindMoveState(Player _player) : base(_player)
        {
            destTile = IntVector2.zero();
        }

        public override string ToString()
        {
            return base.ToString() + "PathFinder Move Search State ";
        }

        /// <summary>
        /// In the main thread, pathfind and get possition for move
        /// Result set pathLength & Nextpos
        /// </summary>
        /// <param name="_targetCha">Set with Destination</param>
        public override void BeforeDecision(Character _targetCha)
        {
            // Pathfinding
            pathLength = GameManager.Instance.PathFinder(ref pathArray, judgeCha._tileIndex, destTile, true, false, excludeTiles);

            // Save Target
            target = _targetCha;

            // Handle Path find fail
            if (pathLength <= 0)
            {
                // With no path the target is the current position, so Update arrives at once and
                // MoveDone runs searchAction.
                judgeCha._targetPos = judgeCha.position;
                return;
            }

            #region Exclude Exceed path 

            // Exceed path 때문에 resource에 해당 타일을 담아둔다.

            var mPathlength = 2;
            // Reach is 2, or MoveCount when larger, e.g. MoveCount 4 gives 4.
            if (judgeCha.MoveCount > 2)
                mPathlength += judgeCha.MoveCount - 2;
            // Add Path if in range
            List<IntVector2> res = new List<IntVector2>();

            var chainFlag = false;
            #region 피해야 할 타일 추가
            var cnt = 0;

            // Tile type at the destination decides whether ally-occupied tiles may be passed.
            var actionTile = judgeCha.behaviourTile.Find(m => m.tileIndex == destTile);

            // 마지막 동행 공격 타일에 있는 경우 다른 아군이 있는 칸도 넘어가게 지정
            for (int i = 0; i < pathLength; i++)
            {
                // 체인 공격 허용은 최초 일회에만
                if (CharacterContainer.Instance.GetAlly(judgeCha, pathArray[i]) != null && cnt == 0)
                {
                    // Ally tiles block only before any tile is accepted (cnt 0) or while a blocked
                    // run continues. Once a tile is accepted, later ally tiles pass, and with a
                    // ChainAttack destination they never block.
                    if(actionTile.Type != ActionTile.TileType.ChainAttack)
                        chainFlag = true;
                }
                else if (CharacterContainer.Instance.GetAlly(judgeCha, pathArray[i]) != null && chainFlag)
                {
                    if (actionTile.Type != ActionTile.TileType.ChainAttack)
                        chainFlag = true;
                }
                else
                {
                    chainFlag = false;
                }

                // Blocked tiles feed the retry PathFinder call and the fallback search below.
                if (chainFlag)
                    excludeTiles.Add(pathArray[i]);

                // Keeps tiles within reach of the current tile, in the order PathFinder returned
                // them.
                if (IntVector2.Distance(judgeCha._tileIndex, pathArray[i]) <= mPathlength && !chainFlag)
                {
                    cnt++;
                    res.Add(pathArray[i]);
                }

                // Entries are zeroed as they are read, so slots past res.Count hold zero after the
                // copy back.
                pathArray[i] = IntVector2.zero();
            }

            // Excpetion
            if (res.Count <= 2 && IntVector2.Distance(judgeCha._tileIndex, destTile) > mPathlength)
            {
                Debug.Log("Try re-pathfinding");

                cnt = 0;

                // 경로가 이상한 거면, 다른 곳으로 한 번 더 찾도록 
                pathLength = GameManager.Instance.PathFinder(ref pathArray, judgeCha._tileIndex, destTile, false, false, excludeTiles);
                res.Clear();
        
                for (int i = 0; i < pathLength; i++)
                {
                    // 체인 공격 허용은 최초 일회에만
                    if (CharacterContainer.Instance.GetAlly(judgeCha, pathArray[i]) != null && cnt == 0)
                    {
                        if (actionTile.Type != ActionTile.TileType.ChainAttack)
                            chainFlag = true;
                    }
                    else if (CharacterContainer.Instance.GetAlly(judgeCha, pathArray[i]) != null && chainFlag)
                    {
                        if (actionTile.Type != ActionTile.TileType.ChainAttack)
                            chainFlag = true;
                    }
                    else
                    {
                        chainFlag = false;
                    }

                    if (chainFlag)
                        excludeTiles.Add(pathArray[i]);

                    if (IntVector2.Distance(judgeCha._tileIndex, pathArray[i]) <= mPathlength && !chainFlag)
                    {
                        cnt++;
                        res.Add(pathArray[i]);
                    }

                    pathArray[i] = IntVector2.zero();
                }
            }
            #endregion
  
            // 정 못가는 길이면 수동으로 경로에 지정해준다. (예외처리 못해두고 이전에 그냥 종료해버린 임시처리임)
            if (res.Count == 0)
            {
                // Fallback: pick a free attack-area tile, skipping excluded, missing and ally-held
                // tiles, closest to the target, or to destTile if the target is gone. With <= a
                // tie goes to the later candidate. If none qualifies, both entries are the own
                // tile.
                List<IntVector2> attackArea = VSkillManager.Instance.GetAttackArea(3, judgeCha._tileIndex);

                int dist = 100;
                IntVector2 targetTile = judgeCha._tileIndex;
                for (int i = 0; i < attackArea.Count; i++)
                {
                    // 제외 타일
                    if (excludeTiles.Contains(attackArea[i]))
                        continue;

                    // 타일 null check
                    if (GameManager.Instance.GetTileTrans(attackArea[i]) == null)
                        continue;

                    // 타 아군 유무 체크
                    if (CharacterContainer.Instance.GetAlly(attackArea[i]) != null)
                        continue;

                    // 가능한 타일들 중 몬스터와 가장 짧은 거리가 나오는 타일을 pathfind함
                    if (target != null)
                    {
                        int distance = IntVector2.Distance(target._tileIndex, attackArea[i]);
                        if (distance <= dist)
                        {
                            dist = distance;
                            targetTile = attackArea[i];
                        }
                    }
                    else
                    {
                        // 몬스터 위치가 사라졌으면 이전에 적이 있었던 곳과 가장 짧은 거리가 나오는 타일을 pathfind함
                        // 이 부분은 적이 사실상 도망가거나 전투불능 상태이므로 무조건 공격을 하는 상태라고 보면 됨
                        // 공격 타일 중 이전에 있던 적 위치와 가장 가까운 타일에 pathfind 하는 방식
                        int distance = IntVector2.Distance(destTile, attackArea[i]);
                        if (distance <= dist)
                        {
                            dist = distance;
                            targetTile = attackArea[i]; 
                        }
                    }
                }
                res.Add(targetTile);
                res.Add(judgeCha._tileIndex);
            }

            for (int i = 0; i < res.Count; i++)
            {
                // pathArray must hold at least res.Count entries.
                pathArray[i] = res[i];
            }

            pathLength = res.Count;
            // Start from the last entry, the end nearest the character.
            index = pathLength - 1;

            #endregion

            // Set next possition
            IntVector2 nextPos = pathArray[index];
            Transform nextTile = GameManager.Instance.GetTileTrans(nextPos);

            // Shoot fail to Get Next Tile
            if (nextTile == null)
            {
                // Scans toward entry 0 for the first tile that has a transform.
                for (int i = index; i >= 0; i--)
                {
                    nextPos = pathArray[i];
                    nextTile = GameManager.Instance.GetTileTrans(nextPos);

                    if (nextTile != null)
                    {
                        index = i;
                        break;
                    }
                }
            }
            
            Vector3 v = nextTile.position;
            // Aims 0.2 above the top of the tile's collider so the character stands on the
            // surface.
            v.y = nextTile.GetComponent<BoxCollider>().bounds.max.y + 0.2f;
            judgeCha._targetPos = v;
            judgeCha.PlayingMoveAnim(true, true);
        }

        /// <summary>
        /// Main thread for moving
        /// </summary>
        public override void Update()
        {
            // Movement waits while a hit or break animation plays; isBreak restarts the move
            // animation afterwards.
            if (anim_hit.Contains(judgeCha.CurrentAnimationStateHash()))
                return;

            if (judgeCha.CurrentAnimationStateHash() == Hash.anim_break)
                return;

            if (isBreak)
            {
                isBreak = false;
                judgeCha.PlayingMoveAnim(true, true);
            }

            var _targetPos = judgeCha._targetPos;
            // 5 units per second regardless of frame rate. MoveTowards returns the target exactly
            // once within one step, so the equality test detects arrival.
            Vector3 moveValue = Vector3.MoveTowards(judgeCha._trans.position, _targetPos, Time.deltaTime * 5f);
            if (moveValue != _targetPos)
            {
                judgeCha.SetPosition(moveValue, .01f);
                RotationTarget(judgeCha._trans, _targetPos);

                // char move
                judgeCha.ChildLocalPosition = Vector3.MoveTowards(judgeCha.ChildLocalPosition, judgeCha._sidePos, Time.deltaTime * 5f);
                return;
            }

            // End navigation
            MoveDone();
        }

        /// <summary>
        /// 해당 위치에 모두 도달했을 때 발화
        /// Execute Every Move by Character Class
        /// </summary>
        protected override void MoveDone()
        {
            // 이동 가능한 타일이 없을 때
            if (pathLength <= 0)
            {
                judgeCha.PlayingMoveAnim(false, false);
                searchAction.Invoke(judgeCha);
                return;
            }

            bool moveDone = false;
            // Reach here is one more than in BeforeDecision: 3, or MoveCount + 1 above 2, e.g.
            // MoveCount 4 gives 5. Walking stops when the next entry is at least that far.
            var mPathlength = 3;

            if (judgeCha.MoveCount > 2)
            mPathlength += judgeCha.MoveCount - 2;


            // End path
            if (index == 0 )
            {
                moveDone = true;
            }
            else if (IntVector2.Distance(judgeCha._tileIndex, pathArray[Mathf.Max(0, index - 1)]) >= mPathlength)
            {
                Debug.Log("move to Out of range");
                Debug.Log("Dist " + IntVector2.Distance(judgeCha._tileIndex, pathArray[Mathf.Max(0, index - 1)]));
                Debug.Log("Able dist " + mPathlength);
                moveDone = true;
            }
            else if (CharacterContainer.Instance.GetAlly(judgeCha, pathArray[Mathf.Max(0, index - 1)]) != null)
            {
                // 동행 공격자 대비해두긴 함
                index--;
            }
            else
            {
                index--;
            }

            if (moveDone)
            {
                // 액티브 체크
                if (pathLength > 1)
                    judgeCha.ActiveMove = true;

                Debug.Log("Done path find in battle");
                // Snaps tile index and position to the reached entry and clears the side offset.
                judgeCha.SetTileIndex(pathArray[Mathf.Max(index, 0)], false);
                judgeCha.position = GameManager.Instance.GetTileTransPos(pathArray[Mathf.Max(index, 0)]);
    

                judgeCha.ChildLocalPosition = Vector3.zero;

                judgeCha.PlayingMoveAnim(false, true);

                restAction.Invoke(judgeCha);
            }
            else
            {
                IntVector2 nextPos = pathArray[index];
                Transform nextTile = GameManager.Instance.GetTileTrans(nextPos);
   
                Debug.Log("NextPath: " + index + " / Path Length : " + pathLength);

                Vector3 v = nextTile.position;
                v.y = nextTile.GetComponent<BoxCollider>().bounds.max.y + 0.2f;
                judgeCha._targetPos = v;
       
                // A breakable object on the next tile starts the break coroutine; Update then
                // waits out anim_break.
                isBreak = CheckBreakObj(nextPos);
                judgeCha._sidePos = Vector3.zero;
                if (isBreak)
                    script_player.StartCoroutine(script_player.BreakObj(judgeCha));
            }
        }
    }
}
