/*
 * Turns an equipment skill box ID into its skill-box and skill assets from AssetManager, and keeps
 * the skill ID and level that the box names.
 */
using GameAsset;
using HFramework;
using UnityEngine;

namespace VGameData
{
    public class VEquipSkillData
    {
        public int aID;
        public int Level;

        public T_Item_Equip_Skill_Box AssetBox;

        public T_Skill_Info AssetSkill;

        public VEquipSkillData()
        {
            ClearData();
        }

        public void ClearData()
        {
            aID = 0;
            Level = 0;
            AssetBox = null;
            AssetSkill = null;
        }

        /// <summary>
        /// A missing box is logged and returns false, but a missing skill returns false silently.
        /// In that second case AssetBox stays set while aID and Level keep their earlier values, so
        /// callers should check the return value or IsValid.
        /// </summary>
        public bool SetData(int _skillBoxID)
        {
            AssetBox = Singleton<AssetManager>.Instance.item_Equip_SkillBox.FindID(_skillBoxID);

            if (AssetBox == null)
            {
                Debug.LogError("AssetError!! VEquipSkillData.T_Item_Equip_Skill_Box assetID=" + _skillBoxID);
                return false;
            }

            AssetSkill = Singleton<AssetManager>.Instance.skill_Info.FindID(AssetBox._skill_ID);
            if (AssetSkill == null)
            {
                return false;
            }

            aID = AssetBox._skill_ID;
            Level = AssetBox._skill_level;
            return true;
        }

        public bool IsValid()
        {
            if (aID == 0 || AssetBox == null || AssetSkill == null)
            {
                return false;
            }

            return true;
        }
    }
}
