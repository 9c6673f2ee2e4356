/*
 * Wraps a stored equipment record (VDataEquipInfo) with the static table rows it refers to: the
 * equip info row, its equip type row, the part index derived from that type, and the skill list
 * built from the record's three skill slots. UpdateMemberData is the hub. The constructors and the
 * SetData, SetCode and SetCount setters call it to re-resolve these lookups after the record
 * changes. When called with _isCreate, it first rolls fresh stats and skill slots from the table
 * ranges. The ID, serial, count and inventory-type getters return 0 while IsValid fails.
 */
using GameAsset;
using HFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VGameData
{
    public class VGEquipInfo
    {
        /// <summary>
        /// Default construction leaves the lookups unresolved and m_partIndex at -1, so IsValid is
        /// false until data is set through SetData or SetCode.
        /// </summary>
        public VGEquipInfo()
        {
            m_Data = new VDataEquipInfo();
            m_Asset = null;
            this.m_AssetType = null;
            m_partIndex = -1;
            m_skillList = new List<VEquipSkillData>();
        }

        /// <summary>
        /// Builds the record from pItemInfo and resolves its lookups. With _isCreate true and the
        /// asset resolved, the record's stats and skill slots are replaced by a fresh roll.
        /// </summary>
        public VGEquipInfo(VDataEquipInfo pItemInfo, bool _isCreate = false)
        {
            m_Data = new VDataEquipInfo(pItemInfo);
            m_useAble = true;
            m_partIndex = -1;
            m_skillList = new List<VEquipSkillData>();
            UpdateMemberData(_isCreate);
        }

        /// <summary>
        /// Unlike the previous constructor, this one leaves m_useAble at its default of false until
        /// IsUseable runs.
        /// </summary>
        public VGEquipInfo(int _invenType, int _assetID, int _count, bool _isCreate)
        {
            m_Data = new VDataEquipInfo(_invenType, _assetID, _count);
            m_partIndex = -1;
            m_skillList = new List<VEquipSkillData>();
            UpdateMemberData(_isCreate);
        }

        public VDataEquipInfo m_Data { get; private set; }

        public T_Item_Equip_Info m_Asset { get; private set; }

        public T_Item_Equip_Type m_AssetType { get; private set; }

        public int m_partIndex { get; private set; }

        public List<VEquipSkillData> m_skillList { get; private set; }

        public bool m_useAble { get; set; }

        /// <summary>
        /// This is the required level after reductions. Each skill whose option is
        /// "REQUIRE_LV_DOWN" contributes its GetSkillATK value at its current level, and the total
        /// is subtracted from the table level. For example, a table level of 30 with one such skill
        /// worth 5 gives 25.
        /// </summary>
        public int NeedLevel
        {
            get
            {
                int num = 0;

                for (int i = 0; i < m_skillList.Count; i++)
                {
                    if (m_skillList[i].AssetSkill._skill_option == "REQUIRE_LV_DOWN")
                    {
                        num += Singleton<VSkillManager>.Instance.GetSkillATK(m_skillList[i].AssetSkill, m_skillList[i].Level, 1);
                    }
                }

                return m_Asset._need_level - num;
            }
        }

        /// <summary>
        /// This is the table level without skill reductions, for comparison with NeedLevel.
        /// </summary>
        public int AssetNeedLevel
        {
            get
            {
                return m_Asset._need_level;
            }
        }

        /// <summary>
        /// Resets the record and drops both table rows and the part index, so IsValid becomes
        /// false. m_skillList and m_useAble keep their previous contents.
        /// </summary>
        public void ClearData()
        {
            m_Data.ClearData();
            m_Asset = null;
            this.m_AssetType = null;
            m_partIndex = -1;
        }

        /// <summary>
        /// Returns false as soon as a lookup fails. Any lookups made before that point stay set,
        /// and both the stat roll and the skill rebuild are skipped.
        /// </summary>
        public bool UpdateMemberData(bool _isCreate)
        {
            // This is the first resolve, used when no row is cached yet.
            if (m_Asset == null)
            {
                m_Asset = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(m_Data.m_assetID);

                if (m_Asset == null)
                {
                    return false;
                }
            }

            // Re-resolves when the record's asset ID no longer matches the cached row, as after
            // SetCode or SetData. The type row is cleared so it is looked up again for the new
            // asset.
            if (m_Data.m_assetID != m_Asset.ID)
            {
                m_Asset = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(m_Data.m_assetID);

                if (m_Asset == null)
                {
                    return false;
                }

                this.m_AssetType = null;
            }

            // The type row is found by matching the asset's equip type string. The part index used
            // by IsValid and IsUseable is derived from that row's parts type.
            if (this.m_AssetType == null)
            {
                this.m_AssetType = Singleton<AssetManager>.Instance.item_Equip_Type.Find((T_Item_Equip_Type m) =>
                {
                    return m._equip_type.CompareTo(m_Asset._equip_type_strID) == 0;
                });

                if (this.m_AssetType == null)
                {
                    return false;
                }

                m_partIndex = VPlayerEquip.GetPartIndex(this.m_AssetType._parts_type);
            }

            // Rolls each stat by starting at the table minimum and adding GetRandom(0, range + 1).
            // For example, ATK 10..15 gives a range of 5. When the maximum is not above the
            // minimum, the stat stays at the minimum.
            if (_isCreate)
            {
                m_Data.m_ATK = m_Asset._ATK_min;
                int num = m_Asset._ATK_max - m_Asset._ATK_min;
                if (num > 0)
                {
                    m_Data.m_ATK += RandomUtils.GetRandom(0, num + 1);
                }

                m_Data.m_DEF = m_Asset._DEF_min;
                num = m_Asset._DEF_max - m_Asset._DEF_min;
                if (num > 0)
                {
                    m_Data.m_DEF += RandomUtils.GetRandom(0, num + 1);
                }

                m_Data.m_STR = m_Asset._STR_min;
                num = m_Asset._STR_max - m_Asset._STR_min;
                if (num > 0)
                {
                    m_Data.m_STR += RandomUtils.GetRandom(0, num + 1);
                }

                m_Data.m_AGI = m_Asset._AGI_min;
                num = m_Asset._AGI_max - m_Asset._AGI_min;
                if (num > 0)
                {
                    m_Data.m_AGI += RandomUtils.GetRandom(0, num + 1);
                }

                m_Data.m_INT = m_Asset._INT_min;
                num = m_Asset._INT_max - m_Asset._INT_min;
                if (num > 0)
                {
                    m_Data.m_INT += RandomUtils.GetRandom(0, num + 1);
                }

                // These hold the skill IDs already drawn, so later slots can exclude them.
                int boxSkillID1 = 0;
                int boxSkillID2 = 0;
                int boxSkillID3 = 0;

                // A box ID of "0" means the slot has no skill box, and the slot is left as it is.
                if (m_Asset._skillbox_strID_1.CompareTo("0") != 0)
                {
                    List<T_Item_Equip_Skill_Box> skillset_Pdf = Singleton<AssetManager>.Instance.item_Equip_SkillBox.FindAll((T_Item_Equip_Skill_Box m) =>
                    {
                        return m._strID.CompareTo(m_Asset._skillbox_strID_1) == 0;
                    });
                    if (skillset_Pdf.Count > 0)
                    {
                        List<int> list = new List<int>();

                        foreach (T_Item_Equip_Skill_Box tassetSkill_Box in skillset_Pdf)
                        {
                            list.Add(tassetSkill_Box._pdf);
                        }

                        // Picks one matching row, weighted by its _pdf value. A result of -1
                        // leaves the slot's previous value in place.
                        int randBoxIndex = VDataUtil.GetRandBoxIndex(list);
                        if (randBoxIndex > -1)
                        {
                            // The slot stores the box row's ID, not the skill ID; UpdateSkillData
                            // later passes it to VEquipSkillData.SetData. A row whose _skill_ID is
                            // 0 is an empty draw and clears the slot.
                            m_Data.m_skill_ID1 = skillset_Pdf[randBoxIndex].ID;
                            boxSkillID1 = skillset_Pdf[randBoxIndex]._skill_ID;
                            if (boxSkillID1 == 0)
                            {
                                m_Data.m_skill_ID1 = 0;
                            }
                        }
                    }
                }

                if (m_Asset._skillbox_strID_2.CompareTo("0") != 0)
                {
                    List<T_Item_Equip_Skill_Box> skillset_Pdf2 = Singleton<AssetManager>.Instance.item_Equip_SkillBox.FindAll((T_Item_Equip_Skill_Box m) =>
                    {
                        // Rows carrying the skill drawn for slot 1 are excluded, so slot 2 can't
                        // repeat it.
                        return m._strID.CompareTo(m_Asset._skillbox_strID_2) == 0 && (boxSkillID1 == 0 || boxSkillID1 != m._skill_ID);
                    });
                    if (skillset_Pdf2.Count > 0)
                    {
                        List<int> list2 = new List<int>();
                        foreach (T_Item_Equip_Skill_Box tassetSkill_Box2 in skillset_Pdf2)
                        {
                            list2.Add(tassetSkill_Box2._pdf);
                        }

                        int randBoxIndex2 = VDataUtil.GetRandBoxIndex(list2);
                        if (randBoxIndex2 > -1)
                        {
                            m_Data.m_skill_ID2 = skillset_Pdf2[randBoxIndex2].ID;
                            boxSkillID2 = skillset_Pdf2[randBoxIndex2]._skill_ID;

                            if (boxSkillID2 == 0)
                            {
                                m_Data.m_skill_ID2 = 0;
                            }
                        }
                    }
                }

                if (m_Asset._skillbox_strID_3.CompareTo("0") != 0)
                {
                    List<T_Item_Equip_Skill_Box> skillset_Pdf3 = Singleton<AssetManager>.Instance.item_Equip_SkillBox.FindAll((T_Item_Equip_Skill_Box m) =>
                    {
                        // The same exclusion applies here for the skills already drawn in slots 1
                        // and 2.
                        return m._strID.CompareTo(m_Asset._skillbox_strID_3) == 0 && (boxSkillID1 == 0 || boxSkillID1 != m._skill_ID) && (boxSkillID2 == 0 || boxSkillID2 != m._skill_ID);

                    });
                    if (skillset_Pdf3.Count > 0)
                    {
                        List<int> list3 = new List<int>();
                        foreach (T_Item_Equip_Skill_Box tassetSkill_Box3 in skillset_Pdf3)
                        {
                            list3.Add(tassetSkill_Box3._pdf);
                        }

                        int randBoxIndex3 = VDataUtil.GetRandBoxIndex(list3);
                        if (randBoxIndex3 > -1)
                        {
                            m_Data.m_skill_ID3 = skillset_Pdf3[randBoxIndex3].ID;
                            boxSkillID3 = skillset_Pdf3[randBoxIndex3]._skill_ID;

                            if (boxSkillID3 == 0)
                            {
                                m_Data.m_skill_ID3 = 0;
                            }
                        }
                    }
                }
            }

            // The skill list is rebuilt on every successful pass, whether or not stats were
            // rolled, so m_skillList follows the current slot values.
            UpdateSkillData();
            return true;
        }

        /// <summary>
        /// Replaces m_skillList with one entry per nonzero slot, in slot order. A slot that can't
        /// be resolved is logged and skipped, so list indexes can differ from slot numbers. For
        /// example, with slots 1 and 3 set and slot 2 empty, the list has two entries and slot 3's
        /// skill sits at index 1.
        /// </summary>
        public void UpdateSkillData()
        {
            m_skillList = new List<VEquipSkillData>();

            if (m_Data.m_skill_ID1 != 0)
            {
                var temp = new VEquipSkillData();
                if (temp.SetData(m_Data.m_skill_ID1))
                {
                    m_skillList.Add(temp);
                } 
                else
                {
                    Debug.LogError("not found skill 1 // AID" + m_Data.m_assetID);
                }
            }

            if (m_Data.m_skill_ID2 != 0)
            {
                var temp = new VEquipSkillData();
                if (temp.SetData(m_Data.m_skill_ID2))
                {
                    m_skillList.Add(temp);
                }
                else
                {
                    Debug.LogError("not found skill 2 // AID" + m_Data.m_assetID);
                }
            }

            if (m_Data.m_skill_ID3 != 0)
            {
                var temp = new VEquipSkillData();
                if (temp.SetData(m_Data.m_skill_ID3))
                {
                    m_skillList.Add(temp);
                }
                else
                {
                    Debug.LogError("not found skill 3 // AID" + m_Data.m_assetID);
                }
            }
        }

        /// <summary>
        /// Requires a nonzero serial and asset ID, both table rows, and a resolved part index. A
        /// default-constructed or cleared wrapper fails this check.
        /// </summary>
        public bool IsValid()
        {
            if (m_Data.m_uniqID == 0L || m_Data.m_assetID == 0)
            {
                return false;
            }

            if (m_Asset == null || this.m_AssetType == null)
            {
                return false;
            }

            if (m_partIndex == -1)
            {
                return false;
            }

            return true;
        }

        public int GetAssetID()
        {
            if (!IsValid())
            {
                return 0;
            }

            return m_Data.m_assetID;
        }

        public long GetUniqID()
        {
            if (!IsValid())
            {
                return 0L;
            }

            return m_Data.m_uniqID;
        }

        public int GetCount()
        {
            if (!IsValid())
            {
                return 0;
            }

            return m_Data.m_count;
        }

        public int GetInvenType()
        {
            if (!IsValid())
            {
                return 0;
            }

            return m_Data.m_invenType;
        }

        /// <summary>
        /// Returns true only for a valid item whose inventory type is 100 and whose owner ID is
        /// nonzero.
        /// </summary>
        public bool IsEquipItem()
        {
            if (!IsValid())
            {
                return false;
            }

            if (m_Data.m_invenType != 100)
            {
                return false;
            }

            if (m_Data.m_ownerID == 0L)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes only this item's inventory type on to VEquipManager.SavePrefs and returns its
        /// result.
        /// </summary>
        public bool SaveData()
        {
            return Singleton<VEquipManager>.Instance.SavePrefs(m_Data.m_invenType);
        }

        /// <summary>
        /// Stores _pData itself rather than a copy, so changes made through either reference are
        /// shared. If its lookups fail, the previous record is put back and re-resolved, and false
        /// is returned.
        /// </summary>
        public bool SetData(VDataEquipInfo _pData)
        {
            VDataEquipInfo vdataEquipInfo = m_Data;

            m_Data = _pData;
            if (!UpdateMemberData(false))
            {
                m_Data = vdataEquipInfo;
                UpdateMemberData(false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the ID first, then clears all three skill slots and rolls new stats and
        /// skills. The roll happens even when the ID equals the current one.
        /// </summary>
        public bool SetCode(int _assetID)
        {
            T_Item_Equip_Info tassetItemInfo = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(_assetID);

            if (tassetItemInfo == null)
            {
                return false;
            }

            m_Data.m_assetID = _assetID;
            m_Data.m_skill_ID1 = 0;
            m_Data.m_skill_ID2 = 0;
            m_Data.m_skill_ID3 = 0;
            UpdateMemberData(true);
            return true;
        }

        /// <summary>
        /// Unlike SetData, there is no rollback here: a failed lookup clears the whole record.
        /// </summary>
        public bool SetCount(int _count)
        {
            m_Data.m_count = _count;
            if (!UpdateMemberData(false))
            {
                ClearData();
                return false;
            }

            return true;
        }

        /// <summary>
        /// No upper limit or negative check is applied to the new count.
        /// </summary>
        public bool AddCount(int _count)
        {
            if (!IsValid())
            {
                return false;
            }

            m_Data.m_count += _count;

            return true;
        }

        /// <summary>
        /// Indexes into m_skillList, not into slot numbers. An out-of-range index or an invalid
        /// entry gives null, which the three getters below turn into 0 or null.
        /// </summary>
        public VEquipSkillData GetSkillData(int _index)
        {
            if (_index < 0 || _index >= m_skillList.Count)
            {
                return null;
            }

            if (!m_skillList[_index].IsValid())
            {
                return null;
            }

            return m_skillList[_index];
        }

        public int GetSkillID(int _index)
        {
            VEquipSkillData skillData = GetSkillData(_index);

            if (skillData == null)
            {
                return 0;
            }

            return skillData.aID;
        }

        public int GetSkillLevel(int _index)
        {
            VEquipSkillData skillData = GetSkillData(_index);

            if (skillData == null)
            {
                return 0;
            }

            return skillData.Level;
        }

        public T_Skill_Info GetSkillAsset(int _index)
        {
            VEquipSkillData skillData = GetSkillData(_index);
            if (skillData == null)
            {
                return null;
            }

            return skillData.AssetSkill;
        }

        /// <summary>
        /// For part indexes 0 to 3, the asset's equip type string is compared with the job's
        /// weapon, helmet, armor or boots type. Index 4 is always usable, and any other index keeps
        /// the previous m_useAble. The result is also stored in m_useAble.
        /// </summary>
        public bool IsUseable(T_Character_Job_Info jobInfo)
        {
            switch (m_partIndex)
            {
                case 0:
                    m_useAble = (m_Asset._equip_type_strID == jobInfo._weapon_type_strID);
                    break;
                case 1:
                    m_useAble = (m_Asset._equip_type_strID == jobInfo._helmet_type_strID);
                    break;
                case 2:
                    m_useAble = (m_Asset._equip_type_strID == jobInfo._armor_type_strID);
                    break;
                case 3:
                    m_useAble = (m_Asset._equip_type_strID == jobInfo._boots_type_strID);
                    break;
                case 4:
                    m_useAble = true;
                    break;
                default:
                    break;
            }

            return m_useAble;
        }
    }
}
