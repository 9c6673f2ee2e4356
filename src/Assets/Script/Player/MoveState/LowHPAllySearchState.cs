/*
 * Finds the ally with the lowest HP among searchGroup entries that are not hidden, not summons and
 * not the judging character, and passes it to attackAction; otherwise it calls exitAction.
 * SetSearchGroup refills searchGroup with the container's non-summon allies, and Update reads that
 * list.
 */
using UnityEngine;
using System;

namespace CharacterFarme.MoveSystem
{
	public class LowHPAllySearchState : SearchState {

		public LowHPAllySearchState(Player _player) : base(_player)
        {
			script_player = _player;
        }

		public override string ToString ()
		{
			return base.ToString() + "LowHp Ally Search State ";
		}

		public override void Update ()
		{
			// A dead judging character ends the state at once, without searching.
			if ( !judgeCha._life ) {
				exitAction(judgeCha);
				return;
			}

			Character searchCha = GetLowHpCharacter();

			if ( searchCha != null && searchCha != judgeCha ) {
				attackAction(searchCha);
			} 
			else exitAction(judgeCha);
		}

		public Character GetLowHpCharacter()
		{
			if ( searchGroup.Count <= 0 ) return null;

			int minHp = 9999999;
			int idx = -1;

			for ( int i = 0; i < searchGroup.Count; i++)
			{
				if ( searchGroup[i].bFlagHide ) continue;
				if ( searchGroup[i]._isSummon ) continue;
				if ( searchGroup[i] == judgeCha ) continue;

				// Strict less-than keeps the earliest entry on ties, e.g. HP values 30, 20, 20
				// select index 1.
				if ( searchGroup[i].GetHP() < minHp )
				{
					minHp = searchGroup[i].GetHP();
					idx = i;
				}
			}

			if ( idx == -1 ) return null;

			return searchGroup [idx];
		}

		public override void SetSearchGroup ()
		{
			searchGroup.Clear();
			var list = HFramework.Singleton<CharacterContainer>.Instance.GetAllies( judgeCha );
			for ( int i = 0; i < list.Count; i++)
			{
				if ( !list[i]._isSummon)
					searchGroup.Add ( list [i]);
			}
		}
	}
}
