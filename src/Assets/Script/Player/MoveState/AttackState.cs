/*
 * Runs one attack step for the judged character on each Update. It looks up the action tile under
 * the character and fires chain-attack or position-change tiles. A range of tile types is routed
 * through the character's OnTileActive, and anything else calls attackAction. Pause and Resume
 * gate Update with the pause flag and also pause or resume the shared turn handler.
 */
using UnityEngine;
using System;

namespace CharacterFarme.MoveSystem
{
    public class AttackState : State
    {
        public Action<Character> attackAction;
		public Action<Character> doneAction;

        public AttackState(Player _player)
        {
			script_player = _player;
        }

		public override string ToString ()
		{
			return base.ToString() + "Attack State ";
		}

        public override void Update()
        {
			if(pause) return;

			// While a skill cast is running the step does nothing and is simply retried on a later
			// Update.
			if( script_player.isSkillCastDoing ) return;

			// Finds the first behaviour tile whose tileIndex equals the character's current tile,
			// or null when it stands on none.
			var activeTile = judgeCha.behaviourTile.Find ( delegate( ActionTile m ){
				return m.tileIndex == judgeCha._tileIndex;
			});

			if ( activeTile != null && activeTile.Type == ActionTile.TileType.ChainAttack ) {
				
				activeTile.ActiveTile ();


				doneAction (judgeCha);
				return ;
			}
			if ( activeTile != null && activeTile.Type == ActionTile.TileType.ChangePosition ) {
				
				activeTile.ActiveTile ();


				doneAction (judgeCha);
				return ;
			}

			if(activeTile != null) // 무투가 레벨 업 기술로 업데이트 된 내용. 
			{
				// Relies on enum order, so every TileType declared from Amagi_MoveSelf to
				// Amagi_Present inclusive lands here; reordering the enum changes which tiles take
				// this path, which returns without calling doneAction.
				if(((int)activeTile.Type >= (int)ActionTile.TileType.Amagi_MoveSelf)&&((int)activeTile.Type <= (int)ActionTile.TileType.Amagi_Present))
				{
					judgeCha.OnTileActive(activeTile);
					activeTile.ActiveTile();
					return;
				}
			}

			// The attack is issued before doneAction so the state advances only after attackAction
			// has run.
			attackAction(judgeCha);

			doneAction (judgeCha);
        }

		public override void Pause (Action _pauseAction)
		{
			pause = true;
			// The callback is kept for CallSkillPause, which Resume invokes.
			skillPauseAction = _pauseAction;
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PauseTurn( null );
		}

		public override void Resume ()
		{
			
			pause = false;
			CallSkillPause (); // 정지된 스킬 이펙트 리조튼 

			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.ResumeTurn();
		}
    }
}
