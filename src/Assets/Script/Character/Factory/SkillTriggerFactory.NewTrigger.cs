using System;
using System.Collections.Generic;
using System.Reflection;
using GameAsset;
using VGameData;

// The factory's registry and the start of every trigger its pieces build. A skill names its maker by its
// _skill_option: the trigger makers (skill info, battle screen, unit, level, index, ally/enemy getters) and the
// passives (unit, skill info, level) are the factory's own methods of those names; the passives that end in
// _ALL are those a party skill gives.
public partial class SkillTriggerFactory
{
    private readonly Dictionary<string, Func<T_Skill_Info, Player, Character, int, int, SkillTrigger.TargetGetter, SkillTrigger.TargetGetter, SkillTrigger>> triggerFacDic
        = new Dictionary<string, Func<T_Skill_Info, Player, Character, int, int, SkillTrigger.TargetGetter, SkillTrigger.TargetGetter, SkillTrigger>>();
    private readonly Dictionary<string, Action<VIFieldUnit, T_Skill_Info, int>> passiveFacDic = new Dictionary<string, Action<VIFieldUnit, T_Skill_Info, int>>();
    private readonly Dictionary<string, Action<VIFieldUnit, T_Skill_Info, int>> partyPassiveFacDic = new Dictionary<string, Action<VIFieldUnit, T_Skill_Info, int>>();

    public SkillTriggerFactory()
    {
        foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            if (m.ReturnType == typeof(SkillTrigger) && Is(m, typeof(T_Skill_Info), typeof(Player), typeof(Character), typeof(int), typeof(int), typeof(SkillTrigger.TargetGetter), typeof(SkillTrigger.TargetGetter)))
            {
                triggerFacDic[m.Name] = (Func<T_Skill_Info, Player, Character, int, int, SkillTrigger.TargetGetter, SkillTrigger.TargetGetter, SkillTrigger>)
                    m.CreateDelegate(typeof(Func<T_Skill_Info, Player, Character, int, int, SkillTrigger.TargetGetter, SkillTrigger.TargetGetter, SkillTrigger>), this);
            }
            else if (m.ReturnType == typeof(void) && Is(m, typeof(VIFieldUnit), typeof(T_Skill_Info), typeof(int)))
            {
                var passive = (Action<VIFieldUnit, T_Skill_Info, int>)m.CreateDelegate(typeof(Action<VIFieldUnit, T_Skill_Info, int>), this);
                passiveFacDic[m.Name] = passive;
                if (m.Name.EndsWith("_ALL"))
                    partyPassiveFacDic[m.Name] = passive;
            }
        }
    }

    private static bool Is(MethodInfo _m, params Type[] _types)
    {
        ParameterInfo[] pars = _m.GetParameters();
        if (pars.Length != _types.Length)
            return false;
        for (int i = 0; i < pars.Length; i++)
        {
            if (pars[i].ParameterType != _types[i])
                return false;
        }
        return true;
    }

    SkillTrigger NewTrigger(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, bool hasPreCue = true)
    {
        SkillTrigger trigger = hasPreCue ? new SkillTrigger(skillInfo, script_player) : new SkillTrigger(skillInfo, script_player, false);
        trigger.triggerOwner = charInfo;
        trigger.skillLv = skillLv;
        trigger.Idx = idx;
        trigger.SetFactorValue(skillInfo, skillLv);
        return trigger;
    }
}
