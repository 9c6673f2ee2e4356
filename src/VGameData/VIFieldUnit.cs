/*
 * Declares what battle code can ask of a unit without knowing its concrete type: identity and
 * level, HP and MP with setters, combat stats, and skill queries picked by an index. The skill
 * members take a slot index, and IsExistSkill reports whether that slot holds a skill.
 */
using GameAsset;

namespace VGameData
{
    // A unit on the field as the battle sees it (VPlayerUnit, VMonsterUnit): its stats, state, buffs and skills.
    public interface VIFieldUnit
    {
        CharacterBuffStatPack buffStat { get; }
        bool ApplyPassiveSkill { get; set; }
        bool IsEnemyCamp { get; set; }

        long GetUniqID();
        int GetAssetID();
        int GetUnitType();
        int GetLevel();

        /// <summary>
        /// HP and MP have setters, but their maxima are read-only here, so any clamping to GetMaxHP
        /// or GetMaxMP is left to the implementer.
        /// </summary>
        int GetHP();
        void SetHP(int _hp);
        int GetMaxHP();
        int GetMP();
        void SetMP(int _mp);
        int GetMaxMP();
        void SetOverKill(bool _isOverKill);

        int GetSTR();
        int GetAGI();
        int GetINT();
        int GetATK();
        int GetDefence();
        int GetMagicDef();
        int GetAccuracy();
        int GetEvation();
        int GetCritical();
        int GetCriticalDamage();

        bool IsExistSkill(int _index);
        T_Skill_Info GetSkillAsset(int _index);
        int GetSkillLevel(int _index);
        int GetSkillNeedMP(int _index);
        /// <summary>
        /// Takes an extra factor beside the skill index, so the attack value depends on both.
        /// </summary>
        int GetSkillATK(int _index, int _factor);
        int GetSkillDamageType(int _skillIndex);
        string GetSkillResName(int _idx);
    }
}
