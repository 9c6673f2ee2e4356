using GameAsset;

namespace VGameData
{
    // A unit on the field as skills see it: its stats, buffs and skills.
    public interface VIFieldUnit
    {
        CharacterBuffStatPack buffStat { get; }

        int GetSTR();
        int GetAGI();
        int GetINT();

        T_Skill_Info GetSkillAsset(int _index);
        int GetSkillNeedMP(int _index);
    }
}
