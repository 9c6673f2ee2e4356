/*
 * Decides how the judged character starts its turn. Update keeps calling StartReady until
 * ReadyEventCnt reaches zero. It then exits for dead characters and advances provoked ones at
 * once. Enemy-camp and auto-skill units first try an automatic skill cast; other units either
 * advance at once or raise showBattleCommand for player input. NextPhase routes the hand-off to
 * notControlUnitNextAction or nextAction, and Pause/Resume gate Update and the shared turn
 * handler.
 */
using UnityEngine;
using System;

namespace CharacterFarme.MoveSystem
{
    public class BeginEventCallState : State
    {
		public Action<Character> nextAction;
		public Action<Character> notControlUnitNextAction;
		public Action<Character> delayAction;
		public Action<Character> lowHpFindAction;

		public bool showBattleCommand;

        public BeginEventCallState(Player _player)
        {
            script_player = _player;
        }

		public override string ToString ()
		{
			return base.ToString () + "Begin Event call State ";
		}

		public override void SetCharacter(Character c)
		{
			base.SetCharacter ( c );

			if ( judgeCha != null ) {
				// Hooks the character's ready callback so a character that is no longer alive
				// leaves this state through exitAction.
				judgeCha.startAllreadyAction = delegate(Character iter) {
					if ( !iter._life ) exitAction( iter );
				};	
			}

			// Cleared for every new character so a command-UI request from the previous character
			// does not carry over.
			showBattleCommand = false;
		}

        public override void Update()
        {
			if(pause) return;

            // Ready events must all be consumed first; while the count is positive each Update
            // only advances StartReady.
            if ( judgeCha.ReadyEventCnt <= 0 )
            {
				// 힐러인데, 이벤트 자리인 경우, 보유한 힐이 -1 
				if ( judgeCha._resName == "SKILL_MAGI_3" && lowHpFindAction != null ) {
					lowHpFindAction( judgeCha );
					return;
				}

				if ( judgeCha.GetHP() <= 0 ){ // dead skip
					exitAction(judgeCha);
					return;
				}

				if ( judgeCha.bFlagProvoke ) {
					if ( !script_player.isSkillCastDoing ) {
						NextPhase( judgeCha ); // 도발 상태면 바로 다음 
					}
					return;
				}

				if ( judgeCha.IsEnemyCamp ) {
					// ai 운영 
					if ( script_player.isSkillCastDoing ) return;

					// isUsedAutoSkill acts as a three-way marker: 0 means not yet tried, 1 means a
					// cast was started, 2 means no skill could be cast. Only 2 moves on to
					// NextPhase; with 1 this branch does nothing further.
					if ( judgeCha.isUsedAutoSkill == 0 ) {
						if ( script_player.ActiveSkillCast( judgeCha ) == false ) {
							judgeCha.isUsedAutoSkill = 2;
						}
						else {
							judgeCha.isUsedAutoSkill = 1;
							script_player.SkillCast_Manual();
							// 스킬 체크하고, 스킬 있으면 캐스팅 돌리고, 
							// 애니메이션 진행중에 체크를 돌리고 
							// 다음 틴으로 넘어감 
						}
					}
					else if ( judgeCha.isUsedAutoSkill == 2 ){
						NextPhase( judgeCha );
					}
					return;
				}
				else if ( script_player.AutoSkill ) {
					if ( script_player.isSkillCastDoing ) return;

					if ( judgeCha.isUsedAutoSkill == 0 ) {
						// Waits for a running skill animation before trying another cast, so one
						// skill is not stacked on another.
						if ( judgeCha.IsPlayingSkillAnim ) return;

						if ( script_player.ActiveSkillCast( judgeCha ) == false ) {
							judgeCha.isUsedAutoSkill = 2;
						}
					}
					else if ( judgeCha.isUsedAutoSkill == 2 ){
						NextPhase( judgeCha );
					}
					return;
				}
				else {
					if ( script_player.isSkillCastDoing ) return;

					if ( judgeCha.IsEnemyCamp || judgeCha.campPosition == Character.defAllySummons ) {
						NextPhase ( judgeCha );	
					}				
					else if ( judgeCha.IsMonster ) {
						NextPhase ( judgeCha );
					}
					else if ( script_player.AutoMode ) {
						NextPhase( judgeCha );	
					}
					else if ( judgeCha.bFlagUncontrol )  {
						NextPhase( judgeCha );
					}
					else {
						// 배틀 UI를 띄워준다
						if ( !showBattleCommand ) showBattleCommand = true;
					}
				}


			}
			else
			{
				judgeCha.StartReady();
			}
        }

		public void NextPhase( Character playCha ) {
			// These conditions mirror the branches above. Enemy camp, auto mode, uncontrolled and
			// monster units use notControlUnitNextAction, while a summoned ally reaches
			// nextAction.
			if ( playCha.IsEnemyCamp || script_player.AutoMode || playCha.bFlagUncontrol || playCha.IsMonster ) {
				notControlUnitNextAction( playCha );
			} else {
				nextAction( playCha );
			}

			// A paused state is resumed here so the turn handler is not left paused after the
			// hand-off.
			if ( pause ) Resume (); // 강제 종료 처리 					
		}
			

		public override void Pause( Action _pauseAction)
		{
			pause = true;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PauseTurn( null );
			skillPauseAction = _pauseAction;
		}

		public override void Resume ()
		{
			pause = false;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.ResumeTurn();
		}

    }
}
