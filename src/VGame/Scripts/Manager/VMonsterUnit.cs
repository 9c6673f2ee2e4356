using UnityEngine;
using GameAsset;

namespace VGameData
{
    // A monster on the field or in a dungeon wave: its saved data, its place, its table row and skills.
    public class VMonsterUnit : VShareUnit, VIFieldUnit
    {
        public VDataMonsterUnit m_Data { get; private set; }
        public VLocalMonsterUnit m_Local { get; private set; }
        public T_Field_Monster m_AssetInfo { get; private set; }

        public VMonsterUnit(VDataMonsterUnit _data, VLocalMonsterUnit _local) : base(2, _data.m_uniqID)
        {
            m_Data = _data;
            m_Local = _local;
            m_AssetInfo = AssetManager.Instance.monster_Info.FindID(_data.m_assetID);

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
            m_Local.m_uniqID = m_Data.m_uniqID;
            m_Local.SetPosition(_pos);
        }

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
            if (_index < 0 || _index >= 3) return null;
            return m_AssetSkill[_index];
        }

        private int GetSkillLevel(int _index)
        {
            switch (_index)
            {
                case 0: return m_AssetInfo._skill1_lv;
                case 1: return m_AssetInfo._skill2_lv;
                case 2: return m_AssetInfo._skill3_lv;
            }
            return 0;
        }

        public int GetSkillNeedMP(int _index)
        {
            T_Skill_Info skill = GetSkillAsset(_index);
            if (skill == null) return 0;
            return skill._need_MP_base + skill._need_MP_factor * Mathf.Max(0, GetSkillLevel(_index) - 1);
        }
    }
}
