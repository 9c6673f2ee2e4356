/*
 * Defines the abstract base for move-system states, which track the player, the character being
 * judged, a pause flag and a pending skill-pause callback. Subclasses supply Update, Pause and
 * Resume. CopyToPause carries the pause flag and pending callback from one state to another, and
 * CallSkillPause runs that callback at most once.
 */
using UnityEngine;
using Assets.script.Turn;

namespace CharacterFarme.MoveSystem {
    public abstract class State {
        public Player script_player;

        public string name;
        public abstract void Update();
        public abstract void Pause(System.Action _pauseAction);
        public abstract void Resume();

        public System.Action<Character> exitAction;

        public Character judgeCha;
        public bool pause;
        protected System.Action skillPauseAction;

        protected PawnObserver.TurnType tType;

        public virtual void SetCharacter(Character c) {
            judgeCha = c;
        }

        /// <summary>
        /// A null source leaves this state's pause flag and callback unchanged.
        /// </summary>
        public void CopyToPause(State _rhs) {
            if (_rhs == null)
                return;

            pause = _rhs.pause;
            skillPauseAction = _rhs.skillPauseAction;
        }

        public void CallSkillPause() {
            if (skillPauseAction != null) {
                skillPauseAction.Invoke();
                // Cleared after invoking, so a repeated call does nothing until a new callback is
                // set.
                skillPauseAction = null;
            }
        }

        public override string ToString() {
            if (judgeCha == null)
                return "current Cha : empty";
            else
                return "current Cha: " + judgeCha.ObserverName;
        }
    }
}
