using GameAsset;

// The start of every trigger the factory's pieces build: a SkillTrigger of the skill, owned by the unit,
// at the skill's level and index, its effect values reckoned.
public partial class SkillTriggerFactory
{
    SkillTrigger NewTrigger(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx)
    {
        SkillTrigger trigger = new SkillTrigger(skillInfo, script_player);
        trigger.triggerOwner = charInfo;
        trigger.skillLv = skillLv;
        trigger.Idx = idx;
        trigger.SetFactorValue(skillInfo, skillLv);
        return trigger;
    }
}
