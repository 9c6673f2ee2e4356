using System;
using System.Reflection;
using GameAsset;

// Makes the skill component a skill names in its _skill_option (the class name: HEAL, DAMAGE_MAGIC_AREA...;
// null for an option no class implements: the caller falls back to SkillDealDamage),
// and gives a skill's two effect values at the caster's skill level.
public class SkillComponentFactory : HFramework.Singleton<SkillComponentFactory>
{
    public SkillCompoenent GetSkillComponet(T_Skill_Info _info, Character _caster)
    {
        SkillCompoenent comp = Create(_info._skill_option);
        if (comp != null)
            comp.Setup(_info, _caster);
        return comp;
    }

    private static SkillCompoenent Create(string _name)
    {
        if (string.IsNullOrEmpty(_name))
            return null;
        Type type = typeof(SkillCompoenent).Assembly.GetType(_name);
        if (type == null || !typeof(SkillCompoenent).IsAssignableFrom(type) || type.IsAbstract)
            return null;
        ConstructorInfo ctor = type.GetConstructors()[0];
        ParameterInfo[] pars = ctor.GetParameters();
        object[] args = new object[pars.Length];
        for (int i = 0; i < pars.Length; i++)
            args[i] = pars[i].HasDefaultValue ? pars[i].DefaultValue : (pars[i].ParameterType.IsValueType ? Activator.CreateInstance(pars[i].ParameterType) : null);
        return (SkillCompoenent)ctor.Invoke(args);
    }

    // The skill's effects 1 and 2 at the caster's level of its active skill (as SkillTrigger.SetFactorValue reckons them).
    public void SetFactorValue(T_Skill_Info _info, Character _caster, out int _value1, out int _value2)
    {
        VGameData.VIFieldUnit unit = _caster.GetFieldUnitData();
        int lv = Math.Max(1, unit.GetSkillLevel(_caster._activeSkillIndex));
        _value1 = VGameData.VSkillManager.Instance.SkillFactorValue(unit, _info, lv, 1);
        _value2 = VGameData.VSkillManager.Instance.SkillFactorValue(unit, _info, lv, 2);
    }
}
