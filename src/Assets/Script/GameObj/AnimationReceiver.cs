using UnityEngine;

// Put on a unit's model: the unit (its unique ID) whose animation events it receives, handed on to the stage's Player.
public class AnimationReceiver : MonoBehaviour
{
    public long uID;

    Player Stage
    {
        get
        {
            GameObject player = GameObject.FindWithTag("Player");
            return player == null ? null : player.GetComponent<Player>();
        }
    }

    // the attack clip's blow (the index of the blow in a combo)
    void AttackFire(int _idx)
    {
        if (Stage != null) Stage.AttackFire(uID, _idx);
    }

    void SkillImpact()
    {
        if (Stage != null) Stage.SkillImpact(GetComponent<Animator>(), uID);
    }

    // the leader's emotion as it picks up or puts down the torch
    void TorchImpact()
    {
        if (Stage != null) Stage.TorchImpact();
    }

    void BreakObjImpact()
    {
        if (Stage != null) Stage.BreakObjImpact();
    }
}
