using System.Collections.Generic;

// A skill effect object (Skill_Mat, Skill_Summon, Skill_Change...) that a buff's end finishes.
public interface iSkillFinish {
    int aID { get; set; }
    void FinishSkill();
}

// A skill effect object whose summoned thing attacks for its caster.
public interface iSkillSummonAttack {
    void SummonObjAttack(Character _caster, List<Character> _target, System.Action _action);
}
