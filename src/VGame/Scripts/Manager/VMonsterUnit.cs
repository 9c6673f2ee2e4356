/*
 * Wraps a monster's saved data and local record, and looks up its table row and up to three skill
 * rows once, in the constructor. It then answers stat and skill queries: HP and MP live in the
 * saved data and are clamped to the table's maximums, while the other stats and the skill levels
 * come straight from the table row. Skill values and damage types are worked out by VSkillManager
 * from the stored skill rows.
 */
using UnityEngine;
using GameAsset;

namespace VGameData
{
    // A monster on the field or in a dungeon wave: its saved data, its place, its table row and skills.
    public class VMonsterUnit : VShareUnit, VIFieldUnit
    {
        public VDataMonsterUnit m_Data { get; private set; }
        public VLocalMonsterUnit m_Local { get; private set; }
        /// <summary>
        /// Null when the asset ID is unknown; IsBoss checks for this, but the stat getters expect
        /// it to be set.
        /// </summary>
        public T_Field_Monster m_AssetInfo { get; private set; }
        public bool ApplyPassiveSkill { get; set; }
        public bool IsEnemyCamp { get; set; }

        public VMonsterUnit(VDataMonsterUnit _data, VLocalMonsterUnit _local) : base(2, _data.m_uniqID)
        {
            // Every monster starts on the enemy side until a caller changes it.
            IsEnemyCamp = true;
            m_Data = _data;
            m_Local = _local;
            m_AssetInfo = AssetManager.Instance.monster_Info.FindID(_data.m_assetID);

            // Without a table row, no skills are looked up.
            if (m_AssetInfo != null)
            {
                m_AssetSkill[0] = AssetManager.Instance.skill_Info.FindID(m_AssetInfo._skill1_ID);
                m_AssetSkill[1] = AssetManager.Instance.skill_Info.FindID(m_AssetInfo._skill2_ID);
                m_AssetSkill[2] = AssetManager.Instance.skill_Info.FindID(m_AssetInfo._skill3_ID);
            }
        }

        // Placing the monster marks it placed (m_Local.m_uniqID is 0 until then).
        public void SetPosition(IntVector2 _pos)
        {
            // Copying the ID into m_Local is what lets the loaders pair this local record with its
            // data by m_uniqID.
            m_Local.m_uniqID = m_Data.m_uniqID;
            m_Local.SetPosition(_pos);
        }

        public long GetUniqID() { return m_Data.m_uniqID; }
        public int GetAssetID() { return m_Data.m_assetID; }
        public int GetUnitType() { return m_unitType; }
        public bool IsBoss() { return m_AssetInfo != null && m_AssetInfo._is_boss == 1; }
        public int GetLevel() { return m_AssetInfo._lv; }

        public int GetHP() { return m_Data.m_hp; }
        /// <summary>
        /// Clamped to 0..the table's maximum: with a maximum of 500, SetHP(-20) stores 0 and
        /// SetHP(600) stores 500.
        /// </summary>
        public void SetHP(int _hp) { m_Data.m_hp = Mathf.Clamp(_hp, 0, GetMaxHP()); }
        public int GetMaxHP() { return m_AssetInfo._hp; }
        public int GetMP() { return m_Data.m_mp; }
        public void SetMP(int _mp) { m_Data.m_mp = Mathf.Clamp(_mp, 0, GetMaxMP()); }
        public int GetMaxMP() { return m_AssetInfo._mp; }

        public int GetATK() { return m_AssetInfo._atk; }
        public int GetDefence() { return m_AssetInfo._def; }
        public int GetMagicDef() { return m_AssetInfo._magicdef; }
        public int GetAccuracy() { return m_AssetInfo._accuracy; }
        public int GetEvation() { return m_AssetInfo._evasion; }
        public int GetCritical() { return m_AssetInfo._critical; }
        public int GetCriticalDamage() { return m_AssetInfo._critical_damage; }

        public int GetSTR()
        {
            return m_AssetInfo._str;
        }

        public int GetAGI()
        {
            return m_AssetInfo._agi;
        }

        public int GetINT()
        {
            return m_AssetInfo._int;
        }

        public T_Skill_Info GetSkillAsset(int _index)
        {
            // Only slots 0 to 2 exist; any other index returns null instead of indexing the array.
            if (_index < 0 || _index >= 3) return null;
            return m_AssetSkill[_index];
        }

        public bool IsExistSkill(int _index)
        {
            return GetSkillAsset(_index) != null;
        }

        public int GetSkillLevel(int _index)
        {
            switch (_index)
            {
                case 0: return m_AssetInfo._skill1_lv;
                case 1: return m_AssetInfo._skill2_lv;
                case 2: return m_AssetInfo._skill3_lv;
            }
            // Slots other than 0 to 2 have level 0.
            return 0;
        }

        public int GetSkillNeedMP(int _index)
        {
            T_Skill_Info skill = GetSkillAsset(_index);
            if (skill == null) return 0;
            // The MP cost grows by the factor for each level above 1: base 10, factor 2 and level
            // 4 cost 10 + 2*3 = 16, while level 0 or 1 costs the base.
            return skill._need_MP_base + skill._need_MP_factor * Mathf.Max(0, GetSkillLevel(_index) - 1);
        }
    
        public int GetSkillATK(int _index, int _factor)
        {
            T_Skill_Info skill = GetSkillAsset(_index);
            if (skill == null) return 0;
            // The value comes from VSkillManager, given this unit, the skill row and the table's
            // skill level.
            return VSkillManager.Instance.SkillFactorValue(this, skill, GetSkillLevel(_index), _factor);
        }

        public int GetSkillDamageType(int _skillIndex)
        {
            T_Skill_Info skill = GetSkillAsset(_skillIndex);
            // Gives 0 when the slot has no skill.
            return (skill == null) ? 0 : VSkillManager.GetSkillDamageType(skill);
        }

        public string GetSkillResName(int _idx)
        {
            T_Skill_Info skill = GetSkillAsset(_idx);
            // Gives an empty string when the slot has no skill.
            return (skill == null) ? string.Empty : skill._res_name;
        }
    }
}
