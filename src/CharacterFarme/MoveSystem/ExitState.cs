/*
 * Waits at the end of a character's move until every battle character has finished animating and
 * this character is idle, then calls exitAction. A call counter forces the exit after maxPauseCnt
 * updates, and a dead character exits at once; SetCharacter resets the counter and the recorded
 * laggard. Pause stops the check and keeps the given action; Resume restarts the check and resumes
 * the turn.
 */
using Assets.script.Turn;
using CharacterFarme;
using UnityEngine;

namespace CharacterFarme.MoveSystem
{
    /// <summary>
    /// Main move State Runner
    /// </summary>
    public class ExitState : State
    {
        public bool done;
        int pasueCnt = 0;       // to prevent infinit loop
        /// <summary>
        /// Counted in Update calls, not seconds: the exit is forced on the 1200th call made while
        /// idling is checked.
        /// </summary>
        const int maxPauseCnt = 1200;

        Character notAnimDone = null;

        public bool checkIdling = true;

        /// <summary>
        /// Initial State
        /// </summary>
        /// <param name="_script">Script Reference</param>
        public ExitState(Player _script)
        {
            script_player = _script;
        }

        public override string ToString()
        {
          return base.ToString() + "Exit State & wait count : " + pasueCnt + " || " + (notAnimDone != null ? notAnimDone.ObserverName : "");
        }

        public override void SetCharacter(Character c)
        {
            base.SetCharacter(c);
            pasueCnt = 0;
            notAnimDone = null;
        }

        public override void Update()
        {
            if (pause) return;

            if (checkIdling)
            {
                pasueCnt++;
                if (maxPauseCnt <= pasueCnt)
                {
                    exitAction(judgeCha);
                    return;
                }

                if(!judgeCha._life)
                {
                    exitAction(judgeCha);
                    return;
                }

                bool animDone = true;
                CharacterContainer.Instance.LoopAllBattleCharacter((iter) => 
                {
                    if (!iter.isAnimDone)
                    {
                        // Keeps the last unfinished character the loop visits so ToString can name
                        // what the wait is stuck on; it is not cleared once all finish.
                        notAnimDone = iter;
                        animDone = false;
                    }
                });

                if (animDone && judgeCha.IsIdleAnim())
                    exitAction(judgeCha);
            }
        }

        public override void Pause(System.Action _pauseAction)
        {
            pause = true;
            checkIdling = false;
            Debug.Log("Exit state pause action");
            skillPauseAction = _pauseAction;
        }

        public override void Resume()
        {
            pause = false;
            checkIdling = true;
            PawnHandler.Instance.ResumeTurn();
        }
    }
}
