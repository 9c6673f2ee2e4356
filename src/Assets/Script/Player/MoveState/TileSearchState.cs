/*
 * Extends the search step to choose among the action tiles around the judged character. A charmed
 * character attacks the nearest enemy inside its attack area, or exits if none is there. Otherwise
 * one pass over behaviourTile keeps the nearest candidate of each kind. The choice follows a fixed
 * priority: a chain attack tile is activated on the spot and the state exits, then a job tile,
 * then Battle_Attack, then Battle_Move; with none, the state exits.
 */
using UnityEngine;
using System;

namespace CharacterFarme.MoveSystem
{
	public class TileSearchState : SearchState {

		public TileSearchState(Player _player) : base(_player)
        {
		    script_player = _player;
        }

		public override string ToString ()
		{
			return base.ToString() + "Tile Search State ";
		}

		public override void Update ()
		{
			if(pause) return;

			if ( !judgeCha._life ) {
				exitAction(judgeCha);
				return;
			}

			if ( script_player.isSkillCastDoing ) return;

			if ( judgeCha.bFlagCharm ) {
				// The area check limits the search to enemies inside the attack area and ignores
				// the remembered _targetEnemy.
				Character searchCha = SearchAttackAbleTarget (judgeCha, true );
				if ( searchCha != null )  attackAction( searchCha );
				else exitAction(judgeCha);
				return;
			}

			ActionTile siegeTile = null;
			// 공격 타일 
			ActionTile amagiAttack = null;
			ActionTile amagiMove = null;
			ActionTile battleMoveTile = null;

			// Each category starts at 999 and uses less-or-equal, so a later tile wins a tie; two
			// chain tiles both at distance 2 select the second one.
			int siegeDist = 999;
			int amagiAtkDist = 999;
			int amagiMoveDist = 999;
			int battleMoveDist = 999;

			Character nearAllyCha = SearchNearAlly(judgeCha);

			for (int i = 0; i < judgeCha.behaviourTile.Count; i++) {
				if ( judgeCha.behaviourTile [i].Type == ActionTile.TileType.ChainAttack) {
					// Allied chain tiles are skipped when EnableChainAtk is off. Each monster
					// chain tile survives a separate 10% roll.
					if ( !judgeCha.IsEnemyCamp && !script_player.EnableChainAtk ) continue; // 네임드 XP 연쇄 베기 사용 유무 체크 

					if ( judgeCha.IsMonster && !HFramework.RandomUtils.IsHit(10) ) continue; // 몬스터는 신뢰도가 10% 

					var c = IntVector2.Distance(judgeCha.behaviourTile [i].tileIndex, judgeCha._tileIndex);
					if (c <= siegeDist) {
						siegeTile = judgeCha.behaviourTile [i];
						siegeDist = c;
					}
				}
				else if ( ActionTile.IsJobTypeTile( judgeCha.behaviourTile[i].Type ) ) {
					if ( judgeCha.GetPlayerUnit() != null ) {
						// Job 101025 measures tiles from the nearest ally, and only when that ally
						// is a non-monster of a different job. Other jobs measure from their own
						// tile, and a null player unit skips the tile.
						if ( judgeCha.GetPlayerUnit().m_AssetJob.ID == 101025 ) {
							if ( nearAllyCha == null ) continue;
							if ( nearAllyCha.IsMonster ) continue;
							if ( nearAllyCha.GetPlayerUnit().m_AssetJob.ID == 101025 ) continue;
							//일반 아군 캐릭터에게만 도둑캐릭이 접근한다.
							var talC = IntVector2.Distance(judgeCha.behaviourTile [i].tileIndex, nearAllyCha._tileIndex);
							if (talC <= amagiMoveDist ) {
								amagiMove = judgeCha.behaviourTile [i];
								amagiMoveDist = talC;
							}
						}
						else { // 그 외 직업은 일반 처리 
							var talC = IntVector2.Distance(judgeCha.behaviourTile [i].tileIndex, judgeCha._tileIndex);
							if (talC <= amagiMoveDist ) {
								amagiMove = judgeCha.behaviourTile [i];
								amagiMoveDist = talC;
							}
						}
					}
				}
				else if ( judgeCha.behaviourTile[i].Type == ActionTile.TileType.Battle_Attack ) {
					var c = IntVector2.Distance(judgeCha.behaviourTile [i].tileIndex, judgeCha._tileIndex);
					if (c <= amagiAtkDist ) {
						amagiAttack = judgeCha.behaviourTile [i];
						amagiAtkDist = c;
					}
				}
				else if ( judgeCha.behaviourTile[i].Type == ActionTile.TileType.Battle_Move ) {
					// A new enemy search runs for every Battle_Move tile, and the tile is measured
					// against that enemy's position.
					Character targetCha = SearchAttackAbleTarget( judgeCha );
					if ( targetCha == null ) continue;
					var c = IntVector2.Distance( judgeCha.behaviourTile [i].tileIndex, targetCha._tileIndex );
					if ( c <= battleMoveDist ) {
						battleMoveTile = judgeCha.behaviourTile [i];
						battleMoveDist = c;
					}
				}

			}

			// The order of these branches sets the priority, not the distances between categories.
			if ( siegeTile != null ) {
				siegeTile.ActiveTile ();
				exitAction( judgeCha );
			}
			else if ( amagiMove != null ) {
				moveToIndexAction( judgeCha, amagiMove.tileIndex );
			}
			else if ( amagiAttack != null ) {
				moveToIndexAction( judgeCha, amagiAttack.tileIndex );
			}
			else if ( battleMoveTile != null ) {
				moveToIndexAction( judgeCha, battleMoveTile.tileIndex );
			}
			else exitAction ( judgeCha );
		}
	}
}
