/*
 * Chooses what the judged character does on its search step: attack a target in reach, move toward
 * it, or end the step through tileActiveAction. The character's _targetEnemy is kept while it
 * stays in attackAbleEnemyList; otherwise the nearest unhidden battle enemy is taken. If neither
 * yields a live target, the nearest member of searchGroup is the fallback. The nearest-search
 * helpers are reused by TileSearchState, and Pause/Resume gate Update and the shared turn handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CharacterFarme.MoveSystem
{
    public class SearchState : State
    {
        /// <summary>
        /// Snapshot of the battle enemies taken by SetSearchGroup; it is not refreshed on its own,
        /// and GetNearCharacter reads only this list.
        /// </summary>
        public List<Character> searchGroup;
        public Action<Character, Character, IntVector2> moveAction;
		public Action<Character, IntVector2> moveToIndexAction;
        public Action<Character> attackAction;
        public Action<Character> tileActiveAction;
        
        public SearchState(Player _player)
        {
			script_player = _player;
			searchGroup = new List<Character>();
        }

		public override string ToString ()
		{
			return base.ToString() + "Search State ";
		}

		public virtual void SetSearchGroup()
		{
			// Copied into a new list so removals made during Update change only this copy.
			searchGroup = new List<Character>(HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies( judgeCha ) );
			Debug.Log ("Call search group setup : " + searchGroup.Count + "// judgeCha " + Localization.Get( judgeCha.ObserverName, true ) );
		}

        public override void Update()
        {
			if(pause) return;

			if ( !judgeCha._life ) {
				exitAction(judgeCha);
				return;
			}

			if ( script_player.isSkillCastDoing ) return;

			Debug.Log ("Seearch State: x: " + judgeCha._tileIndex.x + "y: " + judgeCha._tileIndex.y );

			// 도적 볼트 중에서 50% 확률로 대기하는 경우 추가 
			if ( script_player.AutoMode && !judgeCha.IsMonster ) {
				// In auto mode a non-monster with job ID 101025 waits half the time when at least
				// two allies remain: it marks its animation done and ends the step.
				var iVolt = judgeCha.GetPlayerUnit().m_AssetJob.ID == 101025;
				if ( iVolt ) {
					if ( HFramework.Singleton<CharacterContainer>.Instance.GetAlliesCount() >= 2 ) {
						if ( HFramework.RandomUtils.IsHit(50) ) {
							judgeCha.isAnimDone = true;
							tileActiveAction(judgeCha);
							return ;
						}
					}
				}
			}

			// A remembered target that is no longer in attackAbleEnemyList is replaced by a fresh
			// search.
			Character searchCha = judgeCha._targetEnemy;
			if ( searchCha == null ) {
				searchCha = SearchAttackAbleTarget (judgeCha);
			}
			else if ( !judgeCha.attackAbleEnemyList.Contains(searchCha)) {
				searchCha = SearchAttackAbleTarget (judgeCha);
			}

			if ( searchCha != null ) {
				// A hidden target is dropped, which sends the step to the searchGroup fallback
				// below.
				if ( searchCha.bFlagHide ) {
					searchCha = null;
				}
			}
			//하이딩에 잡아서 null 처리 함 

			if ( searchCha != null && searchCha.IsLive ) {

				// 적으로 정해진 캐릭 타깃 위치로 이동함 
				if ( judgeCha.IsAttackAbleTarget( searchCha ) ) {
					
					// attackAction receives the target, not the attacker.
					attackAction(searchCha);
				}
				else if ( judgeCha.IsMoveAble(true) == true ) {
					moveAction(judgeCha, searchCha, searchCha._tileIndex );
				}
				else {
					// Neither in reach nor able to move, so the step ends with the animation
					// flagged as done.
					judgeCha.isAnimDone = true;
					tileActiveAction(judgeCha);
				}
			}
			else{
				// 적의 첫 시작 부분 
				var alliCha = GetNearCharacter(judgeCha._tileIndex);

				// The fallback target can be the character itself when it sits in its own group;
				// that case only ends the step.
				if ( alliCha != null && alliCha != judgeCha ) { 
					if ( judgeCha.IsMoveAble(true) == true ) {
						searchGroup.Remove ( judgeCha ); // 나를 없애는 부분										
						moveAction(judgeCha, alliCha, alliCha._tileIndex );
					}
					else {

						if ( judgeCha.IsAttackAbleTarget( alliCha ) ) {
							attackAction(alliCha);
						}
						else {
							judgeCha.isAnimDone = true;
							Debug.Log ("exit action" );
							tileActiveAction(judgeCha);
						}
					}
				}
				else if ( alliCha == judgeCha ) {
					// 죽은 캐릭의 경우 예외처리 
					judgeCha.isAnimDone = true;
					tileActiveAction( judgeCha );
				}
				// NULL 인 것은... 찾지 못 할 때 NULL 임 
				else if ( alliCha == null ) { 
					judgeCha.isAnimDone = true;
					tileActiveAction( judgeCha );
				}
			}			
			
        }

		/// <summary>
		/// Linear scan for the smallest IntVector2.Distance, skipping hidden members. The strict
		/// comparison keeps the earliest of equal distances, so distances 3, 1, 1 pick index 1. The
		/// result is null on an empty group or when every member is hidden or at distance 10000 or
		/// more.
		/// </summary>
		public Character GetNearCharacter(IntVector2 pos)
		{
			if ( searchGroup.Count <= 0 ) return null;

			int minDist = 10000;
			int idx = -1;

			for ( int i = 0; i < searchGroup.Count; i++)
			{
				if ( searchGroup[i].bFlagHide ) continue;

				var curDist = IntVector2.Distance ( searchGroup[i]._tileIndex, pos  );

				if ( curDist < minDist )
				{
					minDist = curDist;
					idx = i;
				}
			}

			if ( idx == -1 ) return null;

			return searchGroup [idx];
		}

		// 검색 액션 
		public Character SearchAttackAbleTarget( Character _searchCha, bool atkArealCheck = false )
		{
			Character searchCha = null;

			// Without the area check the current _targetEnemy is the starting result, so it is
			// returned when no unhidden enemy lies nearer than 10000. With the check the search
			// starts from null.
			if ( !atkArealCheck ) searchCha = _searchCha._targetEnemy;


			// A provoked character always gets the provoke caster, with no range or hiding check.
			if ( _searchCha.bFlagProvoke )
			{
				// 도발 조우 체크 
				var pr = _searchCha.AbnormalState as ProvokeAbnormalState;
				searchCha = pr._caster;
				return searchCha;
			}

			// The attack area is only consulted when atkArealCheck is true.
			var atkArea = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea( _searchCha._attack_range, _searchCha._tileIndex );

			var newSearchGroup = new List<Character>(HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies( _searchCha ));

			int minDist = 10000;
			for ( int i = 0; i < newSearchGroup.Count; i++)
			{
				if ( newSearchGroup[i].bFlagHide ) continue;

				if ( atkArealCheck ) {
					if (!atkArea.Contains( newSearchGroup[i]._tileIndex ) ) continue;
				}


				var curDist = IntVector2.Distance ( newSearchGroup[i]._tileIndex, _searchCha._tileIndex );

				// Strict less-than keeps the first enemy found at the minimum distance.
				if ( curDist < minDist ) {
					minDist = curDist;
					searchCha = newSearchGroup[i];
				}
			}

			return searchCha;
		}

		/// <summary>
		/// Nearest ally other than the character itself, skipping charmed allies. The sentinel here
		/// is 1000, so allies at distance 1000 or more are never returned, and ties keep the first
		/// ally found.
		/// </summary>
		public Character SearchNearAlly(Character _searchCha)
		{
			Character searchCha = null;

			var alliesGroup = HFramework.Singleton<CharacterContainer>.Instance.GetAllies(_searchCha );

			int minDist = 1000;
			for (int i = 0; i < alliesGroup.Count; i++) {

				if (alliesGroup [i].bFlagCharm)
					continue;

				//동일인물은 예외 처리 
				if ( alliesGroup[i] == _searchCha ) continue;
					
				int curDist = IntVector2.Distance (alliesGroup [i]._tileIndex, _searchCha._tileIndex);

				if (curDist < minDist) {
					minDist = curDist;
					searchCha = alliesGroup [i];
				}
			}

			return searchCha;
		}

		public override void Pause (System.Action _pauseAction)
		{
			pause = true;

			skillPauseAction = _pauseAction;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PauseTurn( null );
		}

		public override void Resume ()
		{
			pause = false;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.ResumeTurn();
		}
    }
}
