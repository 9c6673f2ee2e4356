using Assets.script.Turn;

// What the turn order (PawnHandler through its PawnObserver) asks of a unit that takes turns.
public interface iPawn
{
    void StartTurn(PawnObserver.TurnType _turnType, PawnObserver _forceTarget);
    void RoundEnd();
    bool StartBeforeCheck(PawnObserver _observer);
    bool DeletePawn();
}

// The battle screen's script (Player, Player_camp) as the units know it.
public interface iPlayerManager
{
}

// The battle screen's script as the buffs (BuffElement) show themselves through it.
public interface iBuffPresenter
{
}
