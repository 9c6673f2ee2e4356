// Stat bonuses that party skills, friendship, skins and PvP cards give to units; packs add up.
// A stat is named by its field name (the tables' option type) or by its stat id (1 = STR ... in field order).
public class CharacterBuffStatPack
{
    public float STR;
    public float AGI;
    public float INT;
    public float AllStatUp;
    public float AllStatUpFactor;
    public float MAX_HP;
    public float MAX_HP_RATE;
    public float MAX_MP;
    public float MAX_MP_RATE;
    public float Norm_ATK;
    public float Norm_ATK_Factor;
    public float Skill_ATK_Factor;
    public float Norm_DEF;
    public float Norm_DEF_Factor;
    public float Skill_DEF;
    public float Skill_DEF_Factor;
    public float ACC;
    public float ACC_Factor;
    public float EVA;
    public float EVA_Factor;
    public float CRI;
    public float CRI_Factor;
    public float CRI_DMG;
    public float CounterRatio;
    public float HpRegenInc;
    public float Rest_HpRegen;
    public float Rest_MpRegen;
    public float EndRegenHp;
    public float EndRegenMp;
    public float KillRegenHp;
    public float KillRegenMp;
    public float SkillTurnDec;
    public float ExpGainRatio;
    public float GoldGainRatio;
    public float DamageDecFactor;
    public float SkillDmgDecFactor;
    public float NormDecFactor;
    public float MeleeDmgFactor;
    public float MeleeDefFactor;
    public float RangeDmgFactor;
    public float BossDmgIncFactor;
    public float PVP_DmgFactor;
    public float PVE_DmgFactor;

    private static readonly System.Reflection.FieldInfo[] s_fields = typeof(CharacterBuffStatPack).GetFields();

    private static System.Reflection.FieldInfo Field(string _name)
    {
        for (int i = 0; i < s_fields.Length; i++)
        {
            if (s_fields[i].Name == _name)
                return s_fields[i];
        }
        return null;
    }

    // An unknown option type reads 0 and is not kept.
    public float this[string _optionType]
    {
        get
        {
            System.Reflection.FieldInfo f = Field(_optionType);
            return f != null ? (float)f.GetValue(this) : 0f;
        }
        set
        {
            System.Reflection.FieldInfo f = Field(_optionType);
            if (f != null)
                f.SetValue(this, value);
        }
    }

    // By the fields' order (the stat viewer lists them); past the last one reads 0.
    public float this[int _index]
    {
        get { return _index >= 0 && _index < s_fields.Length ? (float)s_fields[_index].GetValue(this) : 0f; }
    }

    public void ApplyUnitStatID(int _statID, int _value)
    {
        if (_statID < 1 || _statID > s_fields.Length)
            return;
        System.Reflection.FieldInfo f = s_fields[_statID - 1];
        f.SetValue(this, (float)f.GetValue(this) + _value);
    }

    public static CharacterBuffStatPack operator +(CharacterBuffStatPack _a, CharacterBuffStatPack _b)
    {
        CharacterBuffStatPack sum = new CharacterBuffStatPack();
        for (int i = 0; i < s_fields.Length; i++)
        {
            float v = (_a != null ? (float)s_fields[i].GetValue(_a) : 0f) + (_b != null ? (float)s_fields[i].GetValue(_b) : 0f);
            s_fields[i].SetValue(sum, v);
        }
        return sum;
    }
}
