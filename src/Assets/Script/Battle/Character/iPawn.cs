using UnityEngine;
using Assets.script.Turn;

// What the turn order (PawnHandler through its PawnObserver) asks of a unit that takes turns.
public interface iPawn
{
    void StartTurn(PawnObserver.TurnType _turnType, PawnObserver _forceTarget);
    void RoundEnd();
    bool StartBeforeCheck(PawnObserver _observer);
    bool DeletePawn();
}

// The scene's player script (Player, Player_camp) as the story (CutSceneReader) uses it: the story's characters
// (mannequins, loaded once), the party's leader, a unit that joins the party.
public interface iPlayerManager
{
    AnimObj LoadCha(int id);
    AnimObj LoadCha(string _chaResName);
    void RemoveLoadedMannequin(int _id);
    Transform FindMainCha();
    void OnAddNewPartyDeck(VGameData.VPlayerUnit pUnit);
}

// The battle screen's script as the buffs (BuffElement) show themselves through it.
public interface iBuffPresenter
{
}
