/*
 * Tracks one pawn's turn state and forwards turn calls to its iPawn, while PawnHandler owns the
 * ordering. The handler calls AliveCheck and StartTurn when the pawn's turn comes. The pawn ends
 * it through NotifyTurnEnd, which marks it done and hands back to PawnHandler.TurnEnd. Ready
 * clears the flags between rounds, and ReadyForRound also tells the pawn the round ended.
 */
using UnityEngine;
using HFramework;
namespace Assets.script.Turn
{
    public class PawnObserver
    {

        /// <summary>
        /// Any value other than NormalTurn marks the observer as an injected one-off; see instant.
        /// </summary>
        public enum TurnType
        {
            NormalTurn = 0,
            CounterTurn,
            DoubleTargetTurn,
            InstanceTurn,
            InstanceAttackTurn,
            InstanceSumonSupporterTurn,
            SuddenAttackTurn,
            ReservationTurn,
            ChainAttackTurn,
            MainTargetTurn,
            MAX,
        }

        public int order;
        private bool activeDone;
        private bool isPlaying;
        
        public long uID;
        public string name;
        public string res_name;
        public TurnType turnType;

        public int callCount;

        public PawnObserver targetObserver;

        private iPawn pawn;

        public PawnObserver()
        {
            name = string.Empty;
            res_name = string.Empty;
            pawn = null;

            callCount = 0;
            activeDone = false;
            isPlaying = false;
            uID = 0;
        }

        /// <summary>
        /// Copies identity and the iPawn only. order, turnType and targetObserver keep their
        /// defaults, so the caller sets what it needs.
        /// </summary>
        public PawnObserver(PawnObserver _lhs)
        {
            uID = _lhs.uID;
            name = _lhs.name;
            res_name = _lhs.res_name;
            pawn = _lhs.pawn;
            callCount = 0;
            activeDone = false;
            isPlaying = false;
        }

        /// <summary>
        /// True only while the observer has neither started nor finished this round.
        /// </summary>
        public bool StartReady
        {
            get
            {
                return !(activeDone || isPlaying);
            }
        }

        public bool IsActiveDone
        {
            get
            {
                return activeDone;
            }
        }

        public void SetDone()
        {
            activeDone = true;
            isPlaying = true;
        }

        public bool instant
        {
            get
            {
                return turnType != TurnType.NormalTurn;
            }
        }

        public void SetEvent(iPawn c)
        {
            pawn = c;
        }

        /// <summary>
        /// activeDone is set before TurnEnd runs, so the handler sees this pawn as done.
        /// </summary>
        public bool NotifyTurnEnd()
        {
            if (Singleton<PawnHandler>.Instance.DebugLog)
            {
                Debug.Log(Localization.Get(name, true) + "  turn end");
            }
            activeDone = true;
            return Singleton<PawnHandler>.Instance.TurnEnd(this);
        }

        /// <summary>
        /// A failing check also deletes the pawn before returning false.
        /// </summary>
        public bool AliveCheck()
        {
            if (!this.pawn.StartBeforeCheck(this))
            {
                this.pawn.DeletePawn();
                return false;
            }
            return true;
        }

        public void StartTurn()
        {
            isPlaying = true;
            callCount++;
            pawn.StartTurn(this.turnType, this.targetObserver);
        }

        /// <summary>
        /// Passing true also resets callCount, which StartTurn increments.
        /// </summary>
        public void Ready(bool isEnd = false)
        {
            activeDone = false;
            isPlaying = false;
            if (isEnd)
            {
                callCount = 0;
            }
        }

        public void ReadyForRound()
        {
            Ready();
            pawn.RoundEnd();
        }
    }
}
