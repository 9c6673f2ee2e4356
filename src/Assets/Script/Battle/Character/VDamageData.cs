using UnityEngine;

namespace VGameData
{
    // One blow as the attacker gives it.
    public class VUnitAttackData
    {
        public long m_unitID;
        public int m_atkType;
        public int m_distance;
        public int m_atkValue;
        public float m_critical;
        public float m_criticalDamage;
    }

    // What the one hit sets against a blow.
    public class VUnitDefenceData
    {
        public long m_unitID;
        public int m_defValue;
        public float m_decDmgRate;
    }

    public class AccData
    {
        public int atkType;
        public float value;

        public AccData(int _atkType, float _value)
        {
            atkType = _atkType;
            value = _value;
        }
    }

    public class EvaData
    {
        public int atkType;
        public float value;

        public EvaData(int _atkType, float _value)
        {
            atkType = _atkType;
            value = _value;
        }
    }

    // The outcome of one blow.
    public class VDamageData
    {
        public long atkUnitID;
        public long defUnitID;
        public bool isCritical;
        public float realDamage;
        public int resultDamage;
        public float decDmgValue;
    }

    // A unit's damage reckoning (Character._Damage).
    public class VDamageCalc
    {
        // The attack less the defence (at least 1), raised by a critical hit, lowered by the damage decrease (%; a
        // negative one, as a damage-down debuff gives, raises it).
        public VDamageData Create(VUnitAttackData _atk, VUnitDefenceData _def)
        {
            VDamageData data = new VDamageData();
            data.atkUnitID = _atk.m_unitID;
            data.defUnitID = _def.m_unitID;
            float damage = Mathf.Max(1, _atk.m_atkValue - _def.m_defValue);
            data.isCritical = _atk.m_critical > 0f && Random.Range(0f, 100f) < _atk.m_critical;
            if (data.isCritical)
                damage = damage * Mathf.Max(100f, _atk.m_criticalDamage) / 100f;
            data.realDamage = damage;
            data.decDmgValue = Mathf.Min(_def.m_decDmgRate, 100f);
            data.resultDamage = Mathf.Max(1, (int)(damage * (100f - data.decDmgValue) / 100f));
            return data;
        }

        // The blow misses by the chance the evasion exceeds the accuracy (%).
        public bool CheckEvade(AccData _acc, EvaData _eva)
        {
            float chance = Mathf.Clamp(_eva.value - _acc.value, 0f, 100f);
            return chance > 0f && Random.Range(0f, 100f) < chance;
        }
    }
}
