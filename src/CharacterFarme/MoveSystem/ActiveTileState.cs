/*
 * Triggers the action tile under a character, then either passes that tile's first target to
 * attackTileAction or marks the animation done and leaves through exitAction; while paused, Update
 * does nothing.
 */
using UnityEngine;
using VGameData;

namespace CharacterFarme.MoveSystem
{
    public class ActiveTileState : State
    {
        public System.Action<Character, Character> attackTileAction;
        public bool done;

        public bool checkIdling = true;

        /// <summary>
        /// Initial State
        /// </summary>
        /// <param name="_script">Script Reference</param>
        public ActiveTileState(Player _script)
        {
            script_player = _script;
        }

        public override void Update()
        {   
            if (pause) return;

            // Matches on the character's current tile index; if no behaviour tile sits there,
            // curTile is null and the state exits below.
            ActionTile curTile = judgeCha.behaviourTile.Find(m => m.tileIndex == judgeCha._tileIndex);

            bool found = false;
            if (curTile != null)
            {   
                if (ActionTile.IsJobTypeTile(curTile.Type))
                    judgeCha.OnTileActive(curTile);
                
                curTile.ActiveTile();

                if (curTile.Target.Count > 0)
                {
                    attackTileAction(judgeCha, curTile.Target[0]);
                    found = true;
                }
            }
        
            if (!found)
            {
                judgeCha.isAnimDone = true;
                exitAction(judgeCha);
            }
        }

        /// <summary>
        /// Only the flag changes here; the pause action passed in is not kept.
        /// </summary>
        public override void Pause(System.Action _pauseAction)
        {
            pause = true;
        }

        public override void Resume()
        {
            pause = false;
        }
    }
}
