/*
 * Runs a battle's turn order. Pawns sit in a linked list sorted by order, highest first, and a
 * cursor walks it one turn per step, driven from Update each frame. Update first runs queued
 * battle-start events one at a time, then honours pause and delay, then either closes the round or
 * starts the next turn. TurnStart picks who acts, and chain-attack, instant, summoned and stolen
 * turns go ahead of the cursor's pawn. Each pawn's observer calls TurnEnd when done, which re-arms
 * TurnStart. StartTurnSystem must run after pawns are registered, and EndTurnSystem strips enemies
 * and injected copies afterwards.
 */
using HFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.script.Turn
{
    public class PawnHandler : Singleton<PawnHandler>
    {
        /// <summary>
        /// Gate checked at the top of TurnStart. Returning false skips the turn start without
        /// clearing TurnStartFlag, so the gate is asked again on the next Update.
        /// </summary>
        public delegate bool checkGamePlay();

        /// <summary>
        /// Run once by Update while paused, then dropped; each PauseTurn call replaces it.
        /// </summary>
        private System.Action pauseAction;
	    /// <summary>
	    /// Cursor into pawnContainer for ordinary turns. Null means the list has been walked past
	    /// its end, which TurnStart turns into a round end.
	    /// </summary>
	    private LinkedListNode<PawnObserver> _iterator;
	    private bool isPause;
		/// <summary>
		/// Set together by StealTurn. When the cursor reaches the target, TurnStart gives that
		/// slot's turn to the stealer first.
		/// </summary>
		private PawnObserver stealerObserver;
		private PawnObserver stealTargetObserver;
		public int BattleStartStackCnt;
		public bool DebugLog = true;
		/// <summary>
		/// Allies only. EndTurnSystem keeps these nodes and removes all others from pawnContainer.
		/// </summary>
		private List<PawnObserver> _allyContainer = new List<PawnObserver>();
		/// <summary>
		/// Turn order, highest order value first, holding both registered pawns and injected
		/// copies.
		/// </summary>
		private LinkedList<PawnObserver> pawnContainer = new LinkedList<PawnObserver>();
		/// <summary>
		/// Sudden-attack copies waiting for StartTurnSystem to put them at the head of the list.
		/// </summary>
		private List<PawnObserver> firstInsertList = new List<PawnObserver>();
		/// <summary>
		/// Registered battle-start callbacks, kept sorted by ally index. StartTurnSystem copies the
		/// eligible ones into startEventQueue, and Update runs them one at a time.
		/// </summary>
		private List<Pair<EventObj.Event_Char, Character>> battleStartEvents = new List<Pair<EventObj.Event_Char, Character>>();
		private Queue<Pair<EventObj.Event_Char, Character>> startEventQueue = new Queue<Pair<EventObj.Event_Char, Character>>();
		/// <summary>
		/// Summoned-supporter turns, taken last-in first-out by TurnStart.
		/// </summary>
		private Stack<PawnObserver> instantSummonObserver = new Stack<PawnObserver>();
		/// <summary>
		/// Seconds Update waits between steps. delay counts down by frame time and is reloaded from
		/// delayTime each time it runs out.
		/// </summary>
		private float delayTime;
		private float delay;
		/// <summary>
		/// Set by TurnStart when the cursor is null; the next Update after that calls RoundEnd.
		/// </summary>
		private bool roundEndFlag;
		/// <summary>
		/// Single slot for counter, double-target and reservation turns, so a new injection
		/// replaces a pending one.
		/// </summary>
		private PawnObserver instantObserver;

		/// <summary>
		/// Highest-priority pending turn in TurnStart; TurnEnd clears it once it ends.
		/// </summary>
		private PawnObserver chainAttackObserver;
		private bool _turnStartFlag = false;
		private bool _isAllyTurn = true;

		public PawnHandler.checkGamePlay PlayingCheck;
		public Action TurnStartEvent;

		/// <summary>
		/// Counts nested PauseTurn calls. ResumeTurn lifts the pause only when the count drops to
		/// zero or below, so two pauses need two resumes.
		/// </summary>
		private int pauseCount = 0;
		private bool isPlaying;

		/// <summary>
		/// Called by RoundEnd with the new CurRound and MaxRound; it alone decides what the round
		/// limit means.
		/// </summary>
		private System.Action<int, int> outOfRound;

		/// <summary>
		/// These are the same values 0, 1 and 2 that bPopBattleStartEvent takes in StartTurnSystem,
		/// PopBattleStartEvent and Update.
		/// </summary>
		private const int defEventNone = 0;
		private const int defEventPopReady = 1;
		private const int defEventFinishReady = 2;


		private LinkedListNode<PawnObserver> iterator
		{
			get
			{
				return this._iterator;
			}
			set
			{
				this._iterator = value;
			}
		}

		public int BattleStartCnt
		{
			get
			{
				if (this.battleStartEvents == null)
				{
					return 0;
				}
				return this.battleStartEvents.Count;
			}
		}

		public LinkedList<PawnObserver> GetPawnContainer
		{
			get
			{
				return this.pawnContainer;
			}
		}

		
        /// <summary>
        /// Resource names of pawns in turn order, skipping injected copies whose turnType is not
        /// NormalTurn.
        /// </summary>
        public List<string> GetPawnList
		{
			get
			{
				List<string> list = new List<string>();
				for (LinkedListNode<PawnObserver> linkedListNode = this.pawnContainer.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
				{
					if(!linkedListNode.Value.instant) {
                        list.Add(linkedListNode.Value.res_name);
                    }
				}
				return list;
			}
		}

		/// <summary>
		/// Returns the cursor node itself, not an index.
		/// </summary>
		public LinkedListNode<PawnObserver> GetPlayingObserverIdx
		{
			get
			{
				return iterator;
			}
		}
		public bool TurnStartFlag
		{
			get
			{
				return this._turnStartFlag;
			}
			set
			{
				this._turnStartFlag = value;
			}
		}
		public bool IsAllyTurn
		{
			get
			{
				return this._isAllyTurn;
			}
		}

		/// <summary>
		/// Starts at -1 and is overwritten by StartTurnSystem, whose default is also -1. It is only
		/// passed on to outOfRound and never checked here.
		/// </summary>
		public int MaxRound
		{
			get;
			set;
		}

		public int CurRound
		{
			get;
			set;
		}

		public PawnHandler()
		{
			this.MaxRound = -1;
		}

		/// <summary>
		/// Sorts allies by order descending, matching the direction of pawnContainer.
		/// </summary>
		public void AllySortByOrder()
		{
			this._allyContainer.Sort(delegate(PawnObserver x, PawnObserver y)
			{
				return -1 * x.order.CompareTo(y.order);
			});
		}

		/// <summary>
		/// Inserts so that order never increases from head to tail, and a newcomer goes ahead of
		/// existing pawns with the same order. Example: with orders 9, 5, 2 and a new 5, the 9 node
		/// fails the head test but passes the fourth test because its next is 5 &lt;= 5, giving 9,
		/// 5(new), 5, 2.
		/// </summary>
		private void RegisterPawn(PawnObserver observer)
		{
			int order = observer.order;
			if (this.pawnContainer.Count == 0)
			{
				this.pawnContainer.AddFirst(observer);
				return;
			}
			// The four tests cover a new head, a new tail, and the boundary between a higher and a
			// not-higher neighbour, checked from either side of it.
			for (LinkedListNode<PawnObserver> linkedListNode = this.pawnContainer.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				if (linkedListNode.Value.order <= order && linkedListNode == this.pawnContainer.First)
				{
					this.pawnContainer.AddBefore(linkedListNode, observer);
					break;
				}
				if (linkedListNode.Value.order > order && linkedListNode == this.pawnContainer.Last)
				{
					this.pawnContainer.AddAfter(linkedListNode, observer);
					break;
				}
				if (linkedListNode.Value.order <= order && linkedListNode.Previous.Value.order > order)
				{
					this.pawnContainer.AddBefore(linkedListNode, observer);
					break;
				}
				if (linkedListNode.Value.order > order && linkedListNode.Next.Value.order <= order)
				{
					this.pawnContainer.AddAfter(linkedListNode, observer);
					break;
				}
			}
		}

		/// <summary>
		/// If the cursor sits on the pawn being removed, it moves on first so it never holds a
		/// detached node.
		/// </summary>
		private void UnregisterPawn(PawnObserver observer)
		{
			if (this.pawnContainer.Contains(observer))
			{
				if (this.iterator != null && this.iterator.Value == observer)
				{
					this.iterator = this.GetNext();
				}
				this.pawnContainer.Remove(observer);
				// Removing the last pawn in the list leaves the cursor null, so it is rewound to
				// the head instead of being left to signal a round end.
				if (this.iterator == null)
				{
					this.iterator = this.pawnContainer.First;
				}
				return;
			}
		}

		/// <summary>
		/// Queues a one-off turn for observer according to type. Most types store a copy made by
		/// the copy constructor, so order and targetObserver are not carried over.
		/// Summoned-supporter and chain-attack turns store the original object.
		/// </summary>
		public void InjectTurn(PawnObserver observer, PawnObserver.TurnType type)
		{
			Debug.Log("/////Turn Injecting ///// " + Localization.Get(observer.name, true) + " Turn tye : " + type.ToString());
			switch (type) {
                // The copy is placed right after the observer's own node so it plays next. If the
                // observer is not listed, RegisterPawn sorts the copy in using its order of 0.
                case PawnObserver.TurnType.InstanceTurn: {
                        PawnObserver item = new PawnObserver(observer) {
                            turnType = type
                        };
                        LinkedListNode<PawnObserver> node = this.pawnContainer.Find(observer);
                        if (node == null) {
                            this.RegisterPawn(item);
                        } else {
                            this.pawnContainer.AddAfter(node, item);
                        }
                        break;
                    }
                // Counter, double-target and reservation turns all share instantObserver, which
                // TurnStart runs before the cursor's pawn without moving the cursor.
                case PawnObserver.TurnType.CounterTurn: {
                        this.instantObserver = new PawnObserver(observer);
                        this.instantObserver.turnType = type;
                        break;
                    }
                case PawnObserver.TurnType.DoubleTargetTurn: {
                        this.instantObserver = new PawnObserver(observer);
                        this.instantObserver.turnType = type;
                        break;
                    }
                // Held until StartTurnSystem puts it at the head of the list.
                case PawnObserver.TurnType.SuddenAttackTurn: {
                        PawnObserver item2 = new PawnObserver(observer) {
                            turnType = type
                        };
                        this.firstInsertList.Add(item2);
                        break;
                    }
                case PawnObserver.TurnType.InstanceAttackTurn: {
                        PawnObserver item3 = new PawnObserver(observer) {
                            turnType = type
                        };
                        LinkedListNode<PawnObserver> node2 = this.pawnContainer.Find(observer);
                        if (node2 == null) {
                            this.RegisterPawn(item3);
                        } else {
                            this.pawnContainer.AddAfter(node2, item3);
                        }
                        break;
                    }
                case PawnObserver.TurnType.ReservationTurn: {
                        this.instantObserver = new PawnObserver(observer);
                        this.instantObserver.turnType = type;
                        break;
                    }
                // The stack holds the caller's own object. TurnEnd returns early for this type, so
                // ending this turn does not move the cursor.
                case PawnObserver.TurnType.InstanceSumonSupporterTurn: {
                        this.instantSummonObserver.Push(observer);
                        break;
                    }
                case PawnObserver.TurnType.ChainAttackTurn: {
                        this.chainAttackObserver = observer;
                        break;
                    }
            }
        }
        /// <summary>
        /// Same as InjectTurn, but the instance copies of injectObserver are anchored after
        /// destObserver's node. For chain attacks it also sets turnType on the injected object
        /// itself, which makes that object's instant property true.
        /// </summary>
        public void InjectTrun(PawnObserver destObserver, PawnObserver injectObserver, PawnObserver.TurnType type) {

            Debug.Log("/////Turn Injecting ///// " + Localization.Get(injectObserver.name, true) + " Turn tye : " + type.ToString());
			switch (type) {
                case PawnObserver.TurnType.InstanceTurn: {
                        PawnObserver item = new PawnObserver(injectObserver) {
                            turnType = type
                        };
                        LinkedListNode<PawnObserver> node = this.pawnContainer.Find(destObserver);
                        if (node == null) {
                            this.RegisterPawn(item);
                        } else {
                            this.pawnContainer.AddAfter(node, item);
                        }
                        break;
                    }
                case PawnObserver.TurnType.CounterTurn: {
                        this.instantObserver = new PawnObserver(injectObserver);
                        this.instantObserver.turnType = type;
                        break;
                    }
                case PawnObserver.TurnType.DoubleTargetTurn: {
                        this.instantObserver = new PawnObserver(injectObserver);
                        this.instantObserver.turnType = type;
                        break;
                    }
                case PawnObserver.TurnType.SuddenAttackTurn: {
                        PawnObserver item2 = new PawnObserver(injectObserver) {
                            turnType = type
                        };
                        this.firstInsertList.Add(item2);
                        break;
                    }
                case PawnObserver.TurnType.InstanceAttackTurn: {
                        PawnObserver item3 = new PawnObserver(injectObserver) {
                            turnType = type
                        };
                        LinkedListNode<PawnObserver> node2 = this.pawnContainer.Find(destObserver);
                        if (node2 == null) {
                            this.RegisterPawn(item3);
                        } else {
                            this.pawnContainer.AddAfter(node2, item3);
                        }
                        break;
                    }
                case PawnObserver.TurnType.ReservationTurn: {
                        this.instantObserver = new PawnObserver(injectObserver);
                        this.instantObserver.turnType = type;
                        break;
                    }
                case PawnObserver.TurnType.InstanceSumonSupporterTurn: {
                        this.instantSummonObserver.Push(injectObserver);
                        break;
                    }
                case PawnObserver.TurnType.ChainAttackTurn: {
                        this.chainAttackObserver = injectObserver;
                        this.chainAttackObserver.turnType = type;
                        break;
                    }
            }
        }

		/// <summary>
		/// Puts the pawn in both the turn list and the ally list; EndTurnSystem keeps it only if it
		/// is in both.
		/// </summary>
		public void RegistAlly(PawnObserver observer)
		{
			this.RegisterPawn(observer);
			this._allyContainer.Add(observer);
		}

		/// <summary>
		/// Builds a fresh observer for the character, replacing any it had, and registers it as an
		/// ally. The new observer has no iPawn until SetEvent is called on it.
		/// </summary>
		public void RegistAlly(Character _cha, int order)
		{

            Debug.Log("Ally cha:" + Localization.Get(_cha._name, true));

			_cha.Observer = new PawnObserver();
			_cha.Observer.name = _cha._name;
			_cha.Observer.uID = _cha._uniqID;
			_cha.Observer.res_name = _cha._resName;
			_cha.Observer.order = order;
			RegisterPawn(_cha.Observer);
			this._allyContainer.Add(_cha.Observer);
		}

		/// <summary>
		/// Removes the pawn and clears every pending special turn whose uID matches, so TurnStart
		/// will not pick a removed pawn.
		/// </summary>
		public void UnregistAlly(PawnObserver observer)
		{
			this.UnregisterPawn(observer);
            if (this.chainAttackObserver != null && this.chainAttackObserver.uID == observer.uID) {
                this.chainAttackObserver = null;
            }

            if (observer.turnType == PawnObserver.TurnType.InstanceSumonSupporterTurn) {
            }
            if (this.instantObserver != null && this.instantObserver.uID == observer.uID) {
                this.instantObserver = null;
            }

            // The steal pair is cleared as a whole when either side leaves, because TurnStart
            // reads stealerObserver once the cursor reaches the target.
            if (this.stealerObserver != null && this.stealerObserver.uID == observer.uID) {
                this.stealerObserver = null;
                this.stealTargetObserver = null;
            }
            if (this.stealTargetObserver != null && this.stealTargetObserver.uID == observer.uID) {
                this.stealerObserver = null;
                this.stealTargetObserver = null;
            }
			this._allyContainer.Remove(observer);
		}

		/// <summary>
		/// Enemies go only into pawnContainer, so EndTurnSystem removes them.
		/// </summary>
		public void RegistEnemy(PawnObserver observer)
		{
			this.RegisterPawn(observer);
		}

		public void RegistEnemy(Character _cha, int order)
		{
			PawnObserver observer = new PawnObserver();
			_cha.Observer = observer;
			_cha.Observer.order = order;
			_cha.Observer.uID = _cha._uniqID;
			_cha.Observer.name = _cha._name;
			_cha.Observer.res_name = _cha._resName;
			this.RegisterPawn(_cha.Observer);
		}

		/// <summary>
		/// Null is ignored. Like UnregistAlly, it clears the instant slot and the steal pair when
		/// their uID matches.
		/// </summary>
		public void UnregistEnemy(PawnObserver observer)
		{
			if (observer == null)
			{
				return;
			}
			this.UnregisterPawn(observer);
            if (this.instantObserver != null && this.instantObserver.uID == observer.uID) {
                this.instantObserver = null;
            }

            if (observer.turnType == PawnObserver.TurnType.InstanceSumonSupporterTurn) {
            }

            if (this.stealerObserver != null && this.stealerObserver.uID == observer.uID) {
                this.stealerObserver = null;
                this.stealTargetObserver = null;
            }
            if (this.stealTargetObserver != null && this.stealTargetObserver.uID == observer.uID) {
                this.stealerObserver = null;
                this.stealTargetObserver = null;
            }
        }

		/// <summary>
		/// Empties the lists and event queues and stops Update from running turns. Round counters,
		/// MaxRound and PlayingCheck keep their values.
		/// </summary>
		public void Clear()
		{
			Debug.Log("==Pawn Handler Clear!!==");
			this._allyContainer.Clear();
			this.pawnContainer.Clear();
			this.firstInsertList.Clear();
			this.iterator = null;
            pauseAction = null;

			this.stealerObserver = null;
			this.stealTargetObserver = null;

			this.startEventQueue.Clear();
			this.battleStartEvents.Clear();

			this.BattleStartStackCnt = 0;

			this.isPlaying = false;
			this.TurnStartEvent = null;

		}

		/// <summary>
		/// Readies every pawn for a new round, which also calls each pawn's RoundEnd, then rewinds
		/// the cursor to the head.
		/// </summary>
		private void AllReset()
		{
			for (LinkedListNode<PawnObserver> linkedListNode = this.pawnContainer.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				linkedListNode.Value.ReadyForRound();
			}

			this.iterator = this.pawnContainer.First;
		}

		/// <summary>
		/// Strips the list back to ordinary ally entries for the next battle and stops Update. A
		/// node that is both instant and not an ally is collected twice, and the Contains check
		/// skips the second removal.
		/// </summary>
		public void EndTurnSystem()
		{
			List<LinkedListNode<PawnObserver>> list = new List<LinkedListNode<PawnObserver>>();
			for (LinkedListNode<PawnObserver> linkedListNode = this.pawnContainer.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				if (linkedListNode.Value.instant)
				{
					list.Add(linkedListNode);
				}
				if (!this._allyContainer.Contains(linkedListNode.Value))
				{
					list.Add(linkedListNode);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (this.pawnContainer.Contains(list[i].Value))
				{
					this.pawnContainer.Remove(list[i].Value);
				}
			}
			this.isPlaying = false;
			this.BattleStartStackCnt = 0;
		}

		/// <summary>
		/// Ready(true) also zeroes callCount. The cursor is cleared, so a TurnStart before
		/// StartTurnSystem would treat the round as over.
		/// </summary>
		public void AllyReset()
		{
			for (int i = 0; i < this._allyContainer.Count; i++)
			{
				this._allyContainer[i].Ready(true);
			}
			this.iterator = null;
		}

		/// <summary>
		/// Called through PawnObserver.NotifyTurnEnd. It sets the flag for the next TurnStart and
		/// decides whether the cursor moves; every path returns true.
		/// </summary>
		public bool TurnEnd(PawnObserver observer)
		{
			this.TurnStartFlag = true;
			// Chain-attack and instant turns interrupt the cursor's pawn. Ending one clears its
			// slot and leaves the cursor where it was.
			if (observer.Equals(this.chainAttackObserver)) {
				this.chainAttackObserver = null;
			} else if (observer.Equals(this.instantObserver)) {
                this.instantObserver = null;
            } else {
                if (observer.turnType == PawnObserver.TurnType.InstanceSumonSupporterTurn)
                {
                    return true;
                }
                // When the stealer ends while the cursor is on the target, the steal is spent.
                // Unless the target is already done, the branch below leaves the cursor in place,
                // so the target then takes its own turn.
                if(this.stealerObserver == observer && this.iterator.Value == this.stealTargetObserver) {
                    this.stealerObserver = null;
                    this.stealTargetObserver = null;
                }
                if (this.iterator == null) {
                    this.iterator = this.GetNext();
                } else if (this.iterator.Value == null) {
                    this.iterator = this.GetNext();
                } else if (this.iterator.Value == observer || this.iterator.Value.IsActiveDone) {
                    this.iterator = this.GetNext();
                } else {
                    return true;
                }
            }

			return true;
		}

		/// <summary>
		/// Nested pauses are counted, and the latest pauseAction replaces any earlier one.
		/// </summary>
		public void PauseTurn(System.Action _pauseAction = null)
		{
			Debug.Log("################## Pause turn");
			this.isPause = true;
            pauseAction = _pauseAction;
            pauseCount++;
        }

		public void ResumeTurn()
		{
			Debug.Log("################## Resume turn");
            pauseCount--;
            if(pauseCount <= 0) {
                this.isPause = false;
            }
		}

		/// <summary>
		/// Chooses who acts, in priority order: chain attack, instant turn, top of the summon
		/// stack, the stealer when the cursor is at the steal target, and otherwise the cursor's
		/// pawn.
		/// </summary>
		private void TurnStart()
		{
			if (this.PlayingCheck != null && !this.PlayingCheck())
			{
				Debug.Log("out of playing check");
				return;
			}

			// A null cursor means every pawn in the list has had its turn.
			if (this.iterator == null)
			{
				Debug.Log("round clear ");
				this.roundEndFlag = true;
				return;
			}

			PawnObserver pawnObserver = null;
			if (this.chainAttackObserver != null) {
				this.chainAttackObserver.Ready();
				pawnObserver = this.chainAttackObserver;
			} else if (this.instantObserver != null) {
                Debug.Log("Instant char start: " + this.instantObserver.name);
                this.instantObserver.Ready();
                pawnObserver = this.instantObserver;
            } else if (this.instantSummonObserver != null && this.instantSummonObserver.Count > 0) {
                pawnObserver = this.instantSummonObserver.Pop();
                pawnObserver.Ready();
                Debug.Log("Get stack Summon Observer start: " + pawnObserver.name);
            } else if (this.iterator.Value == this.stealTargetObserver) {
                Debug.Log("steal turn: stoler : " + this.stealerObserver.name + "victim : " + this.iterator.Value.name);
                this.stealerObserver.Ready();
                pawnObserver = this.stealerObserver;
            } else {
                pawnObserver = this.iterator.Value;
            }

			if (TurnStartEvent != null)
			{
				Debug.Log("Call Turn Start Events");
				TurnStartEvent();
			}

			// AliveCheck deletes the pawn when it fails. A pending instant turn is dropped, and a
			// dead pawn that is not at the cursor just returns. In both cases TurnStartFlag stays
			// true, so the next Update tries again.
			if (!pawnObserver.AliveCheck())
			{
                if (this.instantObserver != null) {
                    this.instantObserver = null;
                    return;
                }

                if (this.iterator == null || pawnObserver != this.iterator.Value)
                {
                    pawnObserver = null;
                    return;
                }
                // Walks forward at most one list length looking for a live pawn; running off the
                // end marks the round over.
                for (int i = 0; i < pawnContainer.Count; i++)
                {
                    this.iterator = this.GetNext();
                    if (this.iterator == null)
                    {
                        this.roundEndFlag = true;
                        return;
                    }
                    if (this.iterator.Value.AliveCheck())
                    {
                        pawnObserver = this.iterator.Value;
                        break;
                    }
                }
				// Cleared before StartTurn because the pawn may end its turn inside that call, and
				// TurnEnd sets the flag back to true. Clearing it afterwards would lose that.
				this.TurnStartFlag = false;
				pawnObserver.StartTurn();
				return;
			}
			Debug.Log("start turn: " + Localization.Get(pawnObserver.name, true) + " /tType :" + pawnObserver.turnType.ToString());
			this.TurnStartFlag = false;
			pawnObserver.StartTurn();
		}

		/// <summary>
		/// Runs on the Update after roundEndFlag is set. Example: the first round end after
		/// StartTurnSystem(3, cb) calls cb(1, 3).
		/// </summary>
		private void RoundEnd()
		{
			this.AllReset();
			this.roundEndFlag = false;
			this.CurRound++;
			if (this.outOfRound != null)
			{
                outOfRound(this.CurRound, MaxRound);
			}
		}

		/// <summary>
		/// Arms a battle. Sudden-attack copies are sorted ascending and each is added at the head,
		/// so the highest order ends up first: orders 3 then 7 give 7, 3, then the rest. With ally
		/// false, the cursor and TurnStartFlag are left untouched. A monster's battle-start event
		/// is queued only while CharacterContainer still holds that enemy in battle; ally events
		/// are always queued.
		/// </summary>
		public void StartTurnSystem(int maxRound = -1, System.Action<int, int> _outOfRoundAction = null, bool ally = true)
		{
            startReady = 0;
			if (this.firstInsertList.Count > 0)
			{
				this.firstInsertList.Sort(delegate (PawnObserver lhs, PawnObserver rhs)
				{
					if (lhs.order > rhs.order)
					{
						return 1;
					}
					if (lhs.order < rhs.order)
					{
						return -1;
					}
					return 0;
				});
				for (int i = 0; i < this.firstInsertList.Count; i++)
				{
					this.pawnContainer.AddFirst(this.firstInsertList[i]);
				}
				this.firstInsertList.Clear();
			}
			if (this._allyContainer.Count == 0)
				Debug.LogError("Not contains ally");

			if (ally)
			{
				this.iterator = this.pawnContainer.First;
                
				this.TurnStartFlag = true;
			}

			for (int j = 0; j < this.battleStartEvents.Count; j++)
			{
				Pair<EventObj.Event_Char, Character> pair = this.battleStartEvents[j];

				Debug.Log("B Start Event enqueue :"+ Localization.Get(pair.item2.ObserverName, true));
				bool flag = false;
				if (pair.item2.IsMonster) {
                    flag = Singleton<CharacterContainer>.Instance.HasContainBattleEnemy(pair.item2);
                } else {
                    flag = true;
                }
				if (flag)
				{
                    Debug.Log("Enqueue : " + pair.item2.name);
					this.startEventQueue.Enqueue(pair);
				}
			}
			// State 1 makes the next Update run the first queued event; state 0 lets turns
			// proceed.
			if (this.startEventQueue.Count > 0)
			{
				Debug.Log("Event Pop ready Call # 1");
				this.bPopBattleStartEvent = 1;
			}
			else
			{
				this.bPopBattleStartEvent = 0;
			}
            
			// The round count restarts at 0, and pending instant, summon and steal turns from an
			// earlier battle are discarded.
			this.isPlaying = true;
			this.CurRound = 0;
			this.outOfRound = _outOfRoundAction;
			this.MaxRound = maxRound;
			this.instantObserver = null;
			this.instantSummonObserver.Clear();
			this.stealerObserver = null;
			this.stealTargetObserver = null;

		}

		/// <summary>
		/// Adds the callback and re-sorts the whole list by CharacterContainer's ally index, lower
		/// index first.
		/// </summary>
		public void RegistBattleStartEvent(EventObj.Event_Char _action, Character _cha)
		{
			Debug.Log("======= Regsit Battle Start Event=========== Cha : name " + Localization.Get(_cha.ObserverName, true)+"Order: "+_cha.Order);
			int ord = _cha.Order;
			if (this.battleStartEvents == null)
			{
				this.battleStartEvents = new List<Pair<EventObj.Event_Char, Character>>();
			}
			this.battleStartEvents.Add(new Pair<EventObj.Event_Char, Character>(_action, _cha));
			this.battleStartEvents.Sort(delegate (Pair<EventObj.Event_Char, Character> lhs, Pair<EventObj.Event_Char, Character> rhs)
			{
				int allyIdx = Singleton<CharacterContainer>.Instance.GetAllyIdx(lhs.item2);

				int allyIdx2 = Singleton<CharacterContainer>.Instance.GetAllyIdx(rhs.item2);
				if (allyIdx > allyIdx2)
				{
					return 1;
				}
				return -1;
			});
		}

		/// <summary>
		/// The loop keeps the last matching pair, so only that one entry is removed when the same
		/// callback and character were added twice. No match does nothing.
		/// </summary>
		public void RemoveBattleStartEvent(EventObj.Event_Char _action, Character _cha)
		{
			Pair<EventObj.Event_Char, Character> item = null;
			for (int i = 0; i < this.battleStartEvents.Count; i++)
			{
				Pair<EventObj.Event_Char, Character> pair = this.battleStartEvents[i];
				if (pair.item1 == _action && pair.item2 == _cha)
				{
					item = pair;
				}
			}
			if (item == null)
			{
				return;
			}
			this.battleStartEvents.Remove(item);
		}

		/// <summary>
		/// Hands control back after a battle-start event. State 1 runs the next queued event on the
		/// next Update, and state 0 lets turns proceed. Until this is called, Update stays in state
		/// 2 and runs no turns.
		/// </summary>
		public void PopBattleStartEvent()
		{
			if (this.startEventQueue.Count > 0)
			{
				this.bPopBattleStartEvent = 1;
				return;
			}
			this.bPopBattleStartEvent = 0;
		}

        /// <summary>
        /// Rebuilds battleStartEvents from every ally's battle-on events. The queue StartTurnSystem
        /// has already built is not touched.
        /// </summary>
        public void RefreshOrder()
        {
            Debug.Log("======== Refresh Order ============");
            battleStartEvents.Clear();

            Singleton<CharacterContainer>.Instance.LoopAllies(delegate (Character iter)
            {
                for (int i = 0; i < iter.GetBattleOnEvents.Count; i++)
                {
                    EventObj.Event_Char _action = iter.GetBattleOnEvents[i];
                    this.RegistBattleStartEvent(_action, iter);
                }
            });

        }

		/// <summary>
		/// Each step returns early, so at most one thing happens per frame, in this order: the next
		/// battle-start event, waiting for it to finish, pause, delay, round end, turn start.
		/// </summary>
		public void Update()
		{
            try
            {
                if (!this.isPlaying)
                {
                    return;
                }
                if (this.bPopBattleStartEvent == 1)
                {
                    startReady = 0;
                    // State moves to 2 before the callback runs, so a PopBattleStartEvent call
                    // made inside the callback is not overwritten.
                    Pair<EventObj.Event_Char, Character> pair = this.startEventQueue.Dequeue();
                    this.bPopBattleStartEvent = 2;
                    pair.item1(pair.item2);
                    return;
                }
                if (this.startEventQueue.Count > 0)
                {
                    return;
                }
                if (this.bPopBattleStartEvent != 0)
                {
                    return;
                }
                if (this.isPause)
                {
                    // pauseAction runs once for the pause, not every frame.
                    if (pauseAction != null)
                    {
                        pauseAction();
                        pauseAction = null;
                    }
                    return;
                }
                if (this.delay > 0f)
                {
                    this.delay -= Time.deltaTime;
                    return;
                }
                this.delay = this.delayTime;
                if (this.roundEndFlag)
                {
                    this.RoundEnd();
                    return;
                }
                if (this.TurnStartFlag)
                {
                    this.TurnStart();
                }
            }
            catch (Exception e)
            {
                // The exception is logged, then the loop is pushed on by ending the cursor's turn,
                // or by closing the round when there is no cursor.
                Debug.Log(e.ToString());

                LinkedListNode<PawnObserver> linkedListNode = this.GetNext();

                if (this.iterator != null)
                {
                    this.TurnEnd(this.iterator.Value);
                }
                else
                {
                    this.RoundEnd();
                }
            }
		}

		/// <summary>
		/// Returns the node after the cursor without moving the cursor; callers assign the result.
		/// A null cursor yields the head. Next is read before any removal, because a removed node
		/// no longer links into the list.
		/// </summary>
		public LinkedListNode<PawnObserver> GetNext()
		{
			LinkedListNode<PawnObserver> next = null;
			if (this.iterator == null)
			{
				next = this.pawnContainer.First;
				return next;
			}
			next = this.iterator.Next;
			if (this.iterator.Value == null)
			{
				this.pawnContainer.Remove(this.iterator);
			}
			// Injected copies are one-off, so leaving one removes it from the list.
			if (this.iterator.Value.instant)
			{
				this.pawnContainer.Remove(this.iterator);
			}
			return next;
		}

		/// <summary>
		/// Returns the node after observer's node, or null when observer is last or absent, because
		/// the loop stops before the tail.
		/// </summary>
		private LinkedListNode<PawnObserver> GetNext(PawnObserver observer)
		{
			LinkedListNode<PawnObserver> result = null;
			for (LinkedListNode<PawnObserver> linkedListNode = this.pawnContainer.First; linkedListNode != this.pawnContainer.Last; linkedListNode = linkedListNode.Next)
			{
				if (linkedListNode.Value == observer)
				{
					result = linkedListNode.Next;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Takes effect when the cursor reaches stealTarget. The pair is cleared by TurnEnd once
		/// the stealer ends there, by unregistering either pawn, or by Clear and StartTurnSystem.
		/// </summary>
		public void StealTurn(PawnObserver stealer, PawnObserver stealTarget)
		{
			this.stealerObserver = stealer;
			this.stealTargetObserver = stealTarget;
		}

		
		/// <summary>
		/// 0 means no event is pending, 1 means run the next queued event on the next Update, and 2
		/// means an event is running and turns wait for PopBattleStartEvent.
		/// </summary>
		private int bPopBattleStartEvent = 0;

        private int startReady = 0;
        private int startEventReadyCount = 1000;
	}
}
