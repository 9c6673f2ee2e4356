/*
 * Holds the player's progress through a zone's sequence of fields, and builds that sequence from
 * game assets. VDataFieldInfo is the stored part: the zone, a 1-based field position, three
 * parallel ID lists (fields, stages, bosses) and some counters, all readable and writable by
 * string key. VGFieldInfo owns one VDataFieldInfo and one VGMartInfo. SetCreateField fills them
 * from AssetManager tables using weighted random picks, and RefreshData and RefreshAssetData then
 * derive a cache of IDs and asset objects from them. SetMoveField and LoadFieldData change or
 * replace the stored data and re-derive the cache before the object and monster managers are told
 * about the field. VNewFieldData bundles a created field's IDs and assets and checks that they are
 * complete.
 */
using UnityEngine;
using HFramework;
using GameAsset;
using System.Collections.Generic;

namespace VGameData
{
    /// <summary>
    /// 필드 정보를 관리해주는 클래스입니다.(Assetbundle 변경작업으로 기존 필드데이터들을 완전 제거함)
    /// Local과 Server 데이터 관리형으로 구성.
    /// </summary>
    public class VDataFieldInfo : VIDataEntiry
    {
        #region 변수,초기화정보.
        /// <summary>
        /// Runs ClearData so every list starts as an empty list and every string as empty rather
        /// than null, which the lookup methods below rely on when they read Count.
        /// </summary>
        public VDataFieldInfo() {
            ClearData();
        }
        /// <summary> 존의 인덱스입니다. </summary>
        public int ZoneIdx { get; set; }
        /// <summary> 필트의 인덱스입니다. </summary>
        public int FieldIdx { get; set; }
        /// <summary> 필드리스트 필드 AID가 들어가 있습니다. </summary>
        public List<int> FieldList { get; set; }
        /// <summary> 필드상에서 획득한 소울의 숫자입니다 </summary>
        public int SoulCount { get; set; }
        /// <summary> 필드상에서 획득한 묘비의 숫자입니다 </summary>
        public int TombCount { get; set; }
        /// <summary> 지형지물의 정보입니다 </summary>
        public string ObjectInfo { get; set; }
        /// <summary> 몬스터의 정보입니다 </summary>
        public string MonsterInfo { get; set; }
        /// <summary> 진행된 필드의 스테이지 정보입니다 </summary>
        public List<int> StageList { get; set; }
        /// <summary> 현재 필드의 보스몬스터 AID정보입니다 </summary>
        public List<int> BossList { get; set; }
        /// <summary> 토치라이트의 정보입니다 </summary>
        public int TorchLight { get; set; }
        /// <summary> 상태값입니다 </summary>        
        public int StateType { get; set; }

        /// <summary>
        /// Resets every stored value; the lists are replaced with new instances rather than
        /// cleared, so any outside reference to an old list keeps its contents.
        /// </summary>
        public void ClearData() {
            ZoneIdx = 0;
            FieldIdx = 0;
            FieldList = new List<int>();
            SoulCount = 0;
            TombCount = 0;
            ObjectInfo = string.Empty;
            MonsterInfo = string.Empty;
            StageList = new List<int>();
            BossList = new List<int>();
            TorchLight = 0;
            StateType = 0;
        }
        #endregion

        #region 데이터 엑세스.
        /// <summary>
        /// String-keyed access to the stored values, keyed by property name. The three lists travel
        /// as JSON text through MathUtils.ToJson and ParseJson, while numbers and strings pass
        /// through as they are. An unknown key reads as null and is ignored on write.
        /// </summary>
        public override object this[string index] {
            get {
                switch (index) {
                    case "ZoneIdx": return ZoneIdx;
                    case "FieldIdx": return FieldIdx;
                    case "FieldList": return MathUtils.ToJson(FieldList);
                    case "SoulCount": return SoulCount;
                    case "TombCount": return TombCount;
                    case "ObjectInfo": return ObjectInfo;
                    case "MonsterInfo": return MonsterInfo;
                    case "StageList": return MathUtils.ToJson(StageList);
                    case "BossList": return MathUtils.ToJson(BossList);
                    case "TorchLight": return TorchLight;
                    case "StateType": return StateType;
                }
                return null;
            }
            set {
                switch (index) {
                    case "ZoneIdx": ZoneIdx = MathUtils.ToInt(value); break;
                    case "FieldIdx": FieldIdx = MathUtils.ToInt(value); break;
                    // ToNotNullString turns a null value into a string before parsing; the parsed
                    // list replaces the current one rather than being merged into it.
                    case "FieldList": FieldList = MathUtils.ParseJson<List<int>>(MathUtils.ToNotNullString(value)); break;
                    case "SoulCount": SoulCount = MathUtils.ToInt(value); break;
                    case "TombCount": TombCount = MathUtils.ToInt(value); break;
                    case "ObjectInfo": ObjectInfo = MathUtils.ToNotNullString(value); break;
                    case "MonsterInfo": MonsterInfo = MathUtils.ToNotNullString(value); break;
                    case "StageList": StageList = MathUtils.ParseJson<List<int>>(MathUtils.ToNotNullString(value)); break;
                    case "BossList": BossList = MathUtils.ParseJson<List<int>>(MathUtils.ToNotNullString(value)); break;
                    case "TorchLight": TorchLight = MathUtils.ToInt(value); break;
                    case "StateType": StateType = MathUtils.ToInt(value); break;
                }
            }
        }
        #endregion

        #region 데이터 추가기능.
        /// <summary>
        /// Maps the 1-based FieldIdx onto FieldList. Example: FieldList [11, 12, 13] with FieldIdx
        /// 2 gives list index 1 and returns 12, while FieldIdx 0 or 4 returns 0. Zone 100 skips
        /// this mapping and always answers with the first entry.
        /// </summary>
        public int GetFieldAID() {
            // 임시 : 100존은 FieldList[0]이 진짜 fieldID.
            if (ZoneIdx == 100)
                return FieldList[0];

            // A FieldIdx of 0 means no current field.
            if (FieldIdx <= 0) return 0;

            int fieldListIdx = FieldIdx - 1;
            if (fieldListIdx < 0 || fieldListIdx >= FieldList.Count)
                return 0;
            return FieldList[fieldListIdx];
        }

        /// <summary>
        /// Same mapping as the parameterless overload, but for a caller-supplied 1-based position,
        /// so another field of the sequence can be read without moving FieldIdx.
        /// </summary>
        public int GetFieldAID(int _fieldIdx) {
            // 임시 : 100존은 FieldList[0]이 진짜 fieldID.
            if (ZoneIdx == 100)
                return FieldList[0];

            if (_fieldIdx <= 0) return 0;

            int fieldListIdx = _fieldIdx - 1;
            if (fieldListIdx < 0 || fieldListIdx >= FieldList.Count)
                return 0;
            return FieldList[fieldListIdx];
        }

        /// <summary>
        /// Classifies the current field by passing its ID to defFieldIDType.GetType; a position
        /// outside FieldList gives ID 0, and this method then returns type 0. Zone 100 returns the
        /// fixed value 1 without looking at the list.
        /// </summary>
        public int GetFieldType() {
            // 임시 : 100존은 필드타입.
            if (ZoneIdx == 100)
                return 1;

            int fieldAID = GetFieldAID();
            if (fieldAID == 0) return 0;
            return defFieldIDType.GetType(fieldAID);
        }

        /// <summary>
        /// Reads StageList at the same 1-based position GetFieldAID uses, which depends on
        /// StageList staying parallel to FieldList; mart positions hold 0 there, so they yield
        /// stage 0.
        /// </summary>
        public int GetStageAID() {
            // 임시 : 100존은 StageList[0]이 진짜 StageID.
            if (ZoneIdx == 100)
                return StageList[0];

            if (FieldIdx <= 0) return 0;
            
            int fieldListIdx = FieldIdx - 1;
            if (fieldListIdx < 0 || fieldListIdx >= StageList.Count)
                return 0;
            return StageList[fieldListIdx];
        }

        /// <summary>
        /// Explicit-position overload of GetStageAID, with the same bounds check and the same zone
        /// 100 rule.
        /// </summary>
        public int GetStageAID(int _fieldIdx) {
            // 임시 : 100존은 StageList[0]이 진짜 StageID.
            if (ZoneIdx == 100)
                return StageList[0];

            if (_fieldIdx <= 0) return 0;

            int fieldListIdx = _fieldIdx - 1;
            if (fieldListIdx < 0 || fieldListIdx >= StageList.Count)
                return 0;
            return StageList[fieldListIdx];
        }

        /// <summary>
        /// True for normal and extra fields, the two kinds that carry their own field and stage
        /// assets; a mart or an unresolved position gives false. Each Is… method calls GetFieldType
        /// again, so every call repeats the ID lookup.
        /// </summary>
        public bool IsFieldType() {
            int fieldType = GetFieldType();
            if (fieldType == (int)enFieldType.FD_NORMAL || fieldType == (int)enFieldType.FD_EXTRA)
                return true;
            return false;
        }

        public bool IsNormalFieldType() {
            int fieldType = GetFieldType();
            if (fieldType == (int)enFieldType.FD_NORMAL)
                return true;
            return false;
        }

        public bool IsExtraFieldType() {
            int fieldType = GetFieldType();
            if (fieldType == (int)enFieldType.FD_EXTRA)
                return true;
            return false;
        }

        public bool IsMartType() {
            int fieldType = GetFieldType();
            if (fieldType == (int)enFieldType.FD_MART)
                return true;
            return false;
        }		
        #endregion
    }

    /// <summary>
    /// 생성한 필드를 Asset과 바인딩 시키기 위한 클래스
    /// </summary>    
    public class VNewFieldData
    {
        public int m_fieldAID;                                  // 필드 AID (T_Field_Info, T_Field_Mart_Info)
        public int m_fieldStageID;                              // 필드 스테이지 AID (T_Field_Stage_Info, T_Field_Mart_Info)
        public List<int> m_stageList;                           // 필드 스테이지 AID (T_Field_Stage_Info)
        public List<int> m_martList;                            // 마트 AID (T_Field_Mart_Info)
        public List<int> m_bossList;                            // 보스 AID (T_Field_Monster)

        public GameAsset.T_Field_Info m_AssetField;             // 필드 Asset
        /// <summary>
        /// Alternative to m_AssetField; IsValidData and GetFieldIndex accept either one.
        /// </summary>
        public GameAsset.T_Story_Field_Info m_StoryField;       // 필드 Asset
        public GameAsset.T_Field_Stage_Info m_AssetStage;       // 필드 스테이지 Asset     

        public VNewFieldData() {
            m_fieldAID = 0;
            m_fieldStageID = 0;
            m_stageList = new List<int>();
            m_martList = new List<int>();
            m_bossList = new List<int>();

            m_AssetField = null;
            m_AssetStage = null;
        }

        /// <summary>
        /// Complete only when a field or story asset is present, a stage asset is present, and all
        /// three ID lists have at least one entry.
        /// </summary>
        public bool IsValidData() {
            if (m_AssetField == null && m_StoryField == null)
                return false;
            if (m_AssetStage == null)
                return false;
            if (m_stageList.Count <= 0 || m_martList.Count <= 0 || m_bossList.Count <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Prefers the regular field asset's index and falls back to the story asset's; with
        /// neither present it logs an error and returns 0.
        /// </summary>
        public int GetFieldIndex() {
            if (m_AssetField != null) {
                return m_AssetField._index;
            }else if (m_StoryField != null) {
                return m_StoryField._index;
            }

            Debug.LogError("field asset or story field asset is null");
            return 0;
        }
    }

    /// <summary>
    /// 필드정보들을 가지고 있는 클래스.(필드의 난이도 정보, 소울 정보, 쥐약 정보, 등등)
    /// 필드 Data, 마트 Data를 모두 담고 있음.
    /// </summary>
    public class VGFieldInfo
    {
        /// <summary>
        /// Both data objects are created once here; ClearData and ClearLocalData reset them in
        /// place, while LoadFieldData can swap m_Data for an object supplied by the caller.
        /// </summary>
        public VGFieldInfo() {
            m_Data = new VDataFieldInfo();
            m_Mart = new VGMartInfo();
            ClearLocalData();
        }

        public VDataFieldInfo m_Data { get; private set; }      // 분리된 Data 
        public VGMartInfo m_Mart { get; private set; }          // 분리된 마트 Data

        public int m_FieldType { get; set; }                    // 필드 타입 Idx
        public int m_FieldAID { get; set; }						// 필드 ID
		public int m_StageAID { get; set; }						// 스테이지 ID

		public int m_MartAID { get; set; }						// 마트 ID
		public int m_MartIndex { get; set; }					// 마트 idx(1부터)

		public int m_ExFieldAID { get; set; }                   // 엑스트라 필드 ID
		public int m_ExFieldIndex { get; set; }					// 엑스트라 필드 idx(1부터)

        public int CurrentFieldAID { get { return m_FieldAID; } }

        /// <summary>
        /// Resets the stored data and the derived cache; passing false keeps the mart state while
        /// everything else is reset.
        /// </summary>
        public void ClearData(bool _martClear) {
            m_Data.ClearData();
            if (_martClear) {
                m_Mart.ClearMart();
            }
            ClearLocalData();
        }

        /// <summary>
        /// Resets only the derived cache (IDs, assets, per-position lists, target soul count) and
        /// leaves m_Data and m_Mart untouched; the four lists become fresh instances.
        /// </summary>
        public void ClearLocalData() {
            m_FieldType = 0;
            m_FieldAID = 0;
            m_StageAID = 0;
            m_MartAID = 0;
            m_MartIndex = 0;
            m_ExFieldAID = 0;
            m_ExFieldIndex = 0;
            m_strAssetType = string.Empty;
            m_AssetZone = null;
            m_AssetField = null;
            m_AssetStage = null;
            m_ListFieldType = new List<int>();
            m_ListAssetField = new List<T_Field_Info>();
            m_ListAssetStage = new List<T_Field_Stage_Info>();
            m_ListAssetBoss = new List<T_Field_Monster>();
            m_targetSoulCount = 0;
        }

        /// <summary>
        /// Reports whether any of the four derived IDs is set, meaning a creation or refresh
        /// resolved something; it does not look at m_Data.
        /// </summary>
        public bool IsValidData() {
            if (m_FieldAID != 0)
                return true;
            if (m_StageAID != 0)
                return true;
            if (m_MartAID != 0)
                return true;
            if (m_ExFieldAID != 0)
                return true;
            return false;
        }

		public int GetZoneIdx() {
			return m_Data.ZoneIdx;
		}

		public int GetFieldIdx()
		{
			return m_Data.FieldIdx;
		}

		/// <summary>
		/// Takes a 1-based stage number; 0, a negative number, or a number past the end returns 0.
		/// Example: with StageList [501, 0, 502], number 2 returns 0 when position 2 is a mart.
		/// </summary>
		public int GetStageID(int _stageNum)
		{
			if (_stageNum <= 0 || _stageNum > m_Data.StageList.Count)
				return 0;

            return m_Data.StageList[_stageNum - 1];
		}

		public int GetMartID()
		{
			return m_MartAID;
		}

        /// <summary>
        /// Same 1-based lookup on BossList; a result of 0 can mean out of range or a position with
        /// no boss.
        /// </summary>
        public int GetBossID(int _stageNum) {
            if (_stageNum <= 0 || _stageNum > m_Data.BossList.Count)
                return 0;
            return m_Data.BossList[_stageNum - 1];
        }

        /// <summary>
        /// Returns the first FieldList ID that defFieldIDType classifies as a mart, or 0 if there
        /// is none; FindMartIndex returns that same entry's 1-based position.
        /// </summary>
        public int FindMartID() {
            foreach (int fieldMap in m_Data.FieldList) {
                int fieldType = defFieldIDType.GetType(fieldMap);
                if (fieldType == (int)enFieldType.FD_MART)
                    return fieldMap;
            }
            return 0;
        }

        /// <summary>
        /// Counts positions from 1, so a sequence typed [N, M, N] returns 2; 0 means no mart.
        /// </summary>
        public int FindMartIndex() {
            int idx = 0;
            foreach (int fieldMap in m_Data.FieldList) {
                idx++;
                int fieldType = defFieldIDType.GetType(fieldMap);
                if (fieldType == (int)enFieldType.FD_MART) {
                    return idx;
                }
            }
            return 0;
        }

        /// <summary> 엑스트라 필드 ID를 검색함. </summary>
        public int FindExFieldAID() {
            // Same scan as FindMartID but for the extra type; only the first match is returned.
            foreach (int fieldMap in m_Data.FieldList) {
                int fieldType = defFieldIDType.GetType(fieldMap);
                if (fieldType == (int)enFieldType.FD_EXTRA)
                    return fieldMap;
            }
            return 0;
        }

        /// <summary> 엑스트라 필드의 인덱스를 검색함. </summary>
        public int FindExFieldIndex() {
            // 1-based position of the first extra entry, or 0 when there is none.
            int idx = 0;
            foreach (int fieldMap in m_Data.FieldList) {
                idx++;
                int fieldType = defFieldIDType.GetType(fieldMap);
                if (fieldType == (int)enFieldType.FD_EXTRA) {
                    return idx;
                }
            }
            return 0;
        }

        // 한 존안의 모든 필드들의 스테이지 갯수가 일치하다는 전재가 있다.
        public int GetMaxStageCount(T_Field_Info _fieldAsset) {
            // The result is the number of field_Info rows whose zone matches the asset's zone; a
            // null asset gives 0.
            int maxStageCount = 0;
            if (_fieldAsset == null) {
                maxStageCount = 0;
            } else {
                int zoneID = _fieldAsset._zone;
                List<T_Field_Info> FindList
                    = AssetManager.Instance.field_Info.FindAll(m => m._zone == zoneID);
                maxStageCount = FindList.Count;
            }
            return maxStageCount;
        }

        // 한 존안의 모든 필드들의 스테이지 갯수가 일치하다는 전재가 있다.
        public int GetMaxStageCount(T_Story_Field_Info _fieldAsset) {
            // Story overload: takes the zone from the story asset but still counts regular
            // field_Info rows in that zone.
            int maxStageCount = 0;
            if (_fieldAsset == null) {
                maxStageCount = 0;
            } else {
                int zoneID = _fieldAsset._zone;
                List<T_Field_Info> FindList
                    = AssetManager.Instance.field_Info.FindAll(m => m._zone == zoneID);
                maxStageCount = FindList.Count;
            }
            return maxStageCount;
        }

        public int GetStageNumber(T_Field_Info _fieldAsset) {
            // Null-tolerant read of the asset's stage number.
            return _fieldAsset != null ? _fieldAsset._stage_number : 0;
        }

        public int GetStageNumber(T_Story_Field_Info _fieldAsset) {
            return _fieldAsset != null ? _fieldAsset._stage_number : 0;
        }

        /// <summary>
        /// Counts the stages reached up to and including the current position. A normal field
        /// counts once, a mart counts once, an extra field adds nothing, and a normal field
        /// directly after a mart is skipped, so the mart and that field share one number. Example:
        /// types [N, N, M, N, N] with FieldIdx 4: positions 1 and 2 give 2, the mart gives 3, and
        /// position 4 follows the mart and is skipped, so the result is 3. The i &gt; 1 test means
        /// position 2 is never skipped, even after a mart at position 1.
        /// </summary>
        public int GetStageNumber() {
            int stage = 0;
            for (int i = 0; i < m_Data.FieldList.Count; ++i) {
                // i is 0-based and FieldIdx is 1-based, so i < FieldIdx includes the current field
                // itself.
                if (i < m_Data.FieldIdx) {
                    int fieldType = defFieldIDType.GetType(m_Data.FieldList[i]);
                    switch ((enFieldType)fieldType) {
                        case enFieldType.FD_NORMAL: {
                                if (i > 1 && defFieldIDType.GetType(m_Data.FieldList[i - 1]) == (int)enFieldType.FD_MART)
                                    continue;
                                ++stage;
                            }break;

                        case enFieldType.FD_MART: {
                                ++stage;
                            }break;

                        case enFieldType.FD_EXTRA: {
                            }break;
                    }
                }
            }
            return stage;
        }

        /// <summary>
        /// Resource name of the current stage asset; empty when no stage asset is cached, as on a
        /// mart position, where RefreshData leaves it null.
        /// </summary>
        public string GetMapName() {
            if (m_AssetStage != null) {
                return m_AssetStage._res_name;
            }
            Debug.Log("Not initialize asset Field & story asset field");
            return string.Empty;
        }

		public int GetCurrentFieldIdx()
		{
            return m_Data.FieldIdx;			
		}

		public int GetNextFieldIdx()
		{
			// A FieldIdx of 0 (no current field) and a current field that is already last both
			// give 0. Example: FieldIdx 5 in a five-entry list gives 6, which exceeds the count,
			// so the result is 0.
			if (m_Data.FieldIdx == 0)
				return 0;

			int nextFieldIdx = m_Data.FieldIdx + 1;
			if (nextFieldIdx > m_Data.FieldList.Count) {
				return 0;
			}
			return nextFieldIdx;
		}

        /// <summary>
        /// Picks one stage for a field. It collects every stage_Box row whose string ID equals the
        /// field's box ID, uses their _pdf values as weights for VDataUtil.GetRandBoxIndex, and
        /// resolves the chosen stage ID in stage_Info. It logs and returns null when no row matches
        /// or the stage is missing. Every call draws again, so repeated calls can return different
        /// stages.
        /// </summary>
        public T_Field_Stage_Info GetStageBoxAsset(T_Field_Info _fieldInfo) {
            List<int> Percentage = new List<int>();
            T_Field_Stage_Info pStageInfo = null;
            int resultStageID = 0;
            List<int> stageAssetList = new List<int>();

            List<T_Field_Stage_Box> stageBoxList
                = AssetManager.Instance.stage_Box.FindAll(m => m._str_ID.CompareTo(_fieldInfo._stage_box_ID) == 0);
            if (stageBoxList.Count <= 0) {
                Debug.LogError("CreateField !!! stageBoxList.Count <= 0");
                return null;
            }

            for (int i = 0; i < stageBoxList.Count; ++i) {
                stageAssetList.Add(stageBoxList[i]._stage_ID);
                Percentage.Add(stageBoxList[i]._pdf);
            }

            int idx = VDataUtil.GetRandBoxIndex(Percentage);
            resultStageID = stageAssetList[idx];

            pStageInfo = AssetManager.Instance.stage_Info.FindID(resultStageID);
            if (pStageInfo == null) {
                Debug.LogError("CreateField !!! pStageInfo == null | resultStageID: " + resultStageID);
                return null;
            }

            return pStageInfo;
        }

        /// <summary>
        /// Same weighted stage pick, driven by a story field's stage box ID.
        /// </summary>
        public T_Field_Stage_Info GetStageBoxAsset(T_Story_Field_Info _fieldInfo) {
            List<int> Percentage = new List<int>();
            T_Field_Stage_Info pStageInfo = null;
            int resultStageID = 0;
            List<int> stageAssetList = new List<int>();

            List<T_Field_Stage_Box> stageBoxList
                = AssetManager.Instance.stage_Box.FindAll(m => m._str_ID.CompareTo(_fieldInfo._stage_box_ID) == 0);
            if (stageBoxList.Count <= 0) {
                Debug.LogError("CreateField !!! stageBoxList.Count <= 0");
                return null;
            }

            for (int i = 0; i < stageBoxList.Count; ++i) {
                stageAssetList.Add(stageBoxList[i]._stage_ID);
                Percentage.Add(stageBoxList[i]._pdf);
            }

            int idx = VDataUtil.GetRandBoxIndex(Percentage);
            resultStageID = stageAssetList[idx];

            pStageInfo = AssetManager.Instance.stage_Info.FindID(resultStageID);
            if (pStageInfo == null) {
                Debug.LogError("CreateField !!! pStageInfo == null | resultStageID: " + resultStageID);
                return null;
            }

            return pStageInfo;
        }

        /// <summary> 새로운 필드를 생성해줄때 존내의 엑스트라 필드 박스등을 세팅해준다. (500존에서 사용) </summary>
		public static int GetNewExFieldID(T_Field_Zone_Info _zoneAsset) {
			// Decides whether a new field sequence gets an extra field. An empty box name means
			// never. Otherwise RandomUtils.IsHit rolls against the zone's extra-dungeon
			// percentage, and on a hit one box row is chosen by _pdf weight, with zero-weight rows
			// excluded first. A result of 0 means no extra field.
			int exFiledID = 0;

            // 추가 던전 비율이 0에 의미없는 추가 필드박스 이름이 들어 있으면 생성하지 않는다(100보석으로 추가던전분기)
            if (string.IsNullOrEmpty(_zoneAsset._extra_dungeon_box))
                return 0;

			List<int> percentage = new List<int>();
            bool isHit = RandomUtils.IsHit(_zoneAsset._extra_dungeon_pct);
			if (isHit) {
                List<T_Field_Extra_Dungeon_Box> AssetBoxList
                    = AssetManager.Instance.exfield_Box.FindAll(m => m._strID.CompareTo(_zoneAsset._extra_dungeon_box) == 0 && m._pdf > 0);
				if (AssetBoxList.Count == 0) {
					Debug.LogErrorFormat("T_Field_Extra_Dungeon_Box is zero !!! boxName:{0}", _zoneAsset._extra_dungeon_box);
					return 0;
				}
				percentage = new List<int>();
				for (int i = 0; i < AssetBoxList.Count; ++i)
				{
					percentage.Add(AssetBoxList[i]._pdf);
				}

				int idx = VDataUtil.GetRandBoxIndex(percentage);
				// -1 from GetRandBoxIndex means no index was chosen, and it ends as 0, the same as
				// a missed roll.
				if (idx == -1)
				{
					Debug.LogErrorFormat("Find not GetNewExFieldID. rand fail! _mart_str_ID:{0}", 
                        _zoneAsset._extra_dungeon_box);
					return 0;
				}
				exFiledID = AssetBoxList[idx]._extra_dungeon_ID;
			}
			return exFiledID;
		}

        /// <summary>
        /// Builds a new field sequence for a zone and places the player at the given 1-based
        /// position. All lookups and random picks write into local lists first. Any failure logs
        /// and returns false before ClearData runs, so stored state changes only after the whole
        /// sequence has resolved. On success it resets data and cache, creates the mart, stores the
        /// lists and IDs, rebuilds the per-position asset lists and finally runs OnNewField.
        /// </summary>
        public bool SetCreateField(int _zoneIdx, int _fieldIdx) {
            if (_zoneIdx <= 0 || _fieldIdx <= 0) {
                Debug.LogErrorFormat("SetCreateField Invalid Param! _zoneIdx={0}, _fieldIdx={1}", _zoneIdx, _fieldIdx);
                return false;
            }

            T_Field_Zone_Info pZoneInfo = null;
            // The zone row is matched by its _zone number; without it nothing is built.
            pZoneInfo = AssetManager.Instance.zoneInfo.Find(m => m._zone == _zoneIdx);
            if (pZoneInfo == null) {
                Debug.LogErrorFormat("SetCreateField zone Asset! _zoneIdx={0}, _fieldIdx={1}", _zoneIdx, _fieldIdx);
                return false;
            }

            int currentFieldType = (int)enFieldType.FD_NULL;

            T_Field_Info newFieldAsset = null;
            T_Field_Stage_Info newFieldStageAsset = null;

            List<int> newFieldList = new List<int>();
            List<int> newStageList = new List<int>();
            List<int> newBossList = new List<int>();
            List<int> newFieldTypeList = new List<int>();

            int martFieldAID = 0;
            int martIndex = 0;
            int exFieldAID = 0;
            int exFieldIndex = 0;

            int fieldCount = 0;

            List<T_Field_Info> FindList
                = AssetManager.Instance.field_Info.FindAll(m => m._zone == _zoneIdx);
            fieldCount = FindList.Count;
            // A zone with no field_Info rows has no sequence to build.
            if (fieldCount <= 0) {
                // fieldAsset을 찾질 못했습니다. -> 아직 데이터가 없음.
                Debug.LogErrorFormat("SetCreateField fieldCount! _zoneIdx={0}, _fieldIdx={1}, fieldCount={2}", _zoneIdx, _fieldIdx, fieldCount);
                return false;
            }

            // The zone's field_Info rows, in table order, form the base sequence before any mart
            // or extra field is inserted.
            for (int i = 0; i < FindList.Count; ++i) {
                newFieldList.Add(FindList[i].ID);
            }

            //// 엑스트라 필드 생성 -> 현재존 필드들중에 마트가 포함되어 있는 존만 엑스트라 필드가 생성 되기 때문에
            //// 마트가 포함되지 않은 존은 엑스트라 생성 구문에 들어오지 않음.
            if (FindList.Count > 2) {
                // 마트 Count가 2 이하로 내려가는 존은 엑스트라 필드 자체를 만들 수 없다.
                // 마트를 생성해야하는지를 먼저 체크,
                T_Field_Mart_Info martAsset = VGMartInfo.GetMartBoxAsset(pZoneInfo);
                // Only zones with more than two base fields reach this point. GetMartBoxAsset may
                // return null, in which case no mart is inserted.
                if (martAsset != null) {
                    martFieldAID = martAsset.ID;
                    int randMin = 0;
                    // Inserting at randIndex + 1 keeps the zone's first field at position 1, so
                    // the sequence never opens with the mart. With 5 base fields, randMax is 3.
                    int randMax = newFieldList.Count - 2; // 계산시에 등호 포함안시킴 + 첫 필드가 마트가 아니 존은 인덱스가 1부터 시작해야함 (-1)
                    int randIndex = RandomUtils.GetRandomMax(randMin, randMax);
                    newFieldList.Insert(randIndex + 1, martFieldAID);
                }

                // 엑스트라 필드도 만들어줌. 추후에 필드 갯수에도 포함시켜줘야함.
                exFieldAID = GetNewExFieldID(pZoneInfo);
                if (exFieldAID != 0) {
                    int randMin = 0;
                    // Computed after the mart insert, so the range covers the longer list and the
                    // extra field can land before or after the mart.
                    int randMax = newFieldList.Count - 2; // 계산시에 등호 포함안시킴 + 첫 필드가 마트가 아니 존은 인덱스가 1부터 시작해야함 (-1)
                    int randIndex = RandomUtils.GetRandomMax(randMin, randMax);
                    newFieldList.Insert(randIndex + 1, exFieldAID);
                }                
            }

            // Walks the final sequence and builds the type, stage and boss lists position by
            // position. Mart positions receive 0 in both the stage and boss lists, so all three
            // lists stay the same length as newFieldList, which IsValidField checks.
            for (int i = 0; i < newFieldList.Count; ++i) {
                int fieldAID = newFieldList[i];
                int fieldType = defFieldIDType.GetType(fieldAID);
                // Every entry must map to a known type; an unknown one aborts the whole creation.
                if (fieldType == (int)enFieldType.FD_NULL) {
                    // fieldAsset을 찾질 못했습니다.?
                    Debug.LogErrorFormat("SetCreateField FieldIDType Error! _zoneIdx={0}, fieldAID={1}", _zoneIdx, fieldAID);
                    return false;
                }

                // Positions are 1-based to match FieldIdx; where the position equals the requested
                // index, its type and assets become the current ones.
                int inputIdx = i + 1;
                newFieldTypeList.Add(fieldType);

                if (inputIdx == _fieldIdx) {
                    currentFieldType = fieldType;
                }

                // The positions recorded for the mart and extra entries become m_MartIndex and
                // m_ExFieldIndex.
                if (fieldAID == martFieldAID) {
                    // 마트를 찾았습니다.
                    martIndex = inputIdx;
                } else if (fieldAID == exFieldAID) {
                    exFieldIndex = inputIdx;
                }

                // 마트일 경우 필드Info 데이터가 아닌 마트데이터가 값이 들어 있어야함.
                if (fieldType == (int)enFieldType.FD_MART) {
                    newStageList.Add(0);
                    newBossList.Add(0);
                } else {
                    T_Field_Info fieldAsset = AssetManager.Instance.field_Info.FindID(fieldAID);
                    if (fieldAsset == null) {
                    // fieldAsset을 찾질 못했습니다.?
                        Debug.LogErrorFormat("SetCreateField newFieldAsset Error! _zoneIdx={0}, FieldAID={1}", _zoneIdx, fieldAID);
                        return false;
                    }

                    if (inputIdx == _fieldIdx) {
                        newFieldAsset = fieldAsset;
                    }

                    // A stage is drawn for every non-mart position here, so the stages of the
                    // whole sequence are fixed at creation rather than on arrival.
                    T_Field_Stage_Info stageAsset = GetStageBoxAsset(fieldAsset);
                    if (stageAsset == null) {
                        Debug.LogErrorFormat("SetCreateField GetStageBoxAsset Error! _zoneIdx={0}, FieldAID={1}", _zoneIdx, fieldAsset.ID);
                        return false;
                    }
                    if (inputIdx == _fieldIdx) {
                        newFieldStageAsset = stageAsset;
                    }
                
                    newStageList.Add(stageAsset.ID);

                    // A missing boss asset leaves 0 in that slot instead of failing the creation.
                    T_Field_Monster newBossAsset = VMonsterManager.CreateBossAsset(fieldAsset);
                    if (newBossAsset != null) {
                        newBossList.Add(newBossAsset.ID);                        
                    } else {
                        newBossList.Add(0);
                    }
                }
            }

            // Checked after the loop: an index equal to or past the sequence length is rejected,
            // so the requested position must lie before the last entry.
            if (_fieldIdx >= newFieldList.Count) {
                Debug.LogErrorFormat("SetCreateField field Number Error! _zoneIdx={0}, _fieldIdx={1}", _zoneIdx, _fieldIdx);
                return false;
            }

            // Clears the mart as well, then rebuilds it only when a mart was inserted above.
            ClearData(true);

            if (martFieldAID != 0) {
                m_Mart.CreateMart(martFieldAID);
            }

            m_Data.ZoneIdx = _zoneIdx;
            m_Data.FieldIdx = _fieldIdx;
            m_Data.FieldList = newFieldList;
            m_Data.StageList = newStageList;
            m_Data.BossList = newBossList;

			m_FieldType = currentFieldType;          

			m_MartAID = martFieldAID;
			m_MartIndex = martIndex;        

			m_ExFieldAID = exFieldAID;
			m_ExFieldIndex = exFieldIndex;

			// ClearData nulled these cached assets, so they are assigned only after it.
			m_AssetZone = pZoneInfo;            
            m_AssetField = newFieldAsset;
            m_AssetStage = newFieldStageAsset;

			// Asset Data는 세팅된 데이터를 통해 마지막에 세팅되어야야 한다.
            RefreshAssetData();

            // 2016.03.18. Object나 Monster는 비트맵등의 정보를 가지고 있는 반면, 
            // FieldInfo정보를 통해 구성되는 요소이기 떄문에 해당 부분을 따로 구성해줌.
            OnNewField(_zoneIdx, _fieldIdx);

            return true;
        } // SetCreateField

        /// <summary>
        /// Re-derives the cache from m_Data after a move or a load. A null field type or a missing
        /// zone asset clears the cache and returns false. For normal and extra fields, a missing
        /// field or stage asset returns false with the IDs already written and RefreshAssetData not
        /// run. Mart positions skip the asset lookups, leaving m_AssetField and m_AssetStage null.
        /// </summary>
        public bool RefreshData() {
            int fieldType = m_Data.GetFieldType();
            if (fieldType == (int)enFieldType.FD_NULL) {
                // 필드를 찾을 수 없음.
                ClearLocalData();
                return false;
            }

            m_AssetZone = AssetManager.Instance.zoneInfo.Find(m => m._zone == m_Data.ZoneIdx);
            if (m_AssetZone == null) {
                // 필드를 찾을 수 없음.
                ClearLocalData();
                return false;
            }

            m_FieldType = fieldType;
			m_FieldAID = m_Data.GetFieldAID();
			m_StageAID = m_Data.GetStageAID();

        	// The mart and extra IDs come from scanning FieldList by type, not from the mart
        	// object.
        	m_MartAID = FindMartID();
			m_MartIndex = FindMartIndex();

        	m_ExFieldAID = FindExFieldAID();
			m_ExFieldIndex = FindExFieldIndex();

        	// Asset type is looked up by the current field ID.
        	m_strAssetType = AssetManager.Instance.GetAssetType(m_FieldAID);

            m_AssetField = null;
            m_AssetStage = null;   
			if (m_Data.IsFieldType()) {
                m_AssetField = AssetManager.Instance.field_Info.FindID(m_FieldAID);
                if (m_AssetField == null) {
                    return false;
                }

                m_AssetStage = AssetManager.Instance.stage_Info.FindID(m_StageAID);
                if (m_AssetStage == null) {
                    return false;
                }
			}
            RefreshAssetData();
            return true;
        }

        /// <summary>
        /// Rebuilds the per-position asset lists from the stored ID lists. Each FieldList entry
        /// adds one type and one field asset, and each StageList and BossList entry adds one asset.
        /// Mart positions, zero IDs and missing field or stage assets get empty placeholder
        /// objects, so a list index still matches a field position. Must run after m_Data's lists
        /// have been set.
        /// </summary>
        public void RefreshAssetData() {
            m_ListFieldType.Clear();
            m_ListAssetField.Clear();
            m_ListAssetStage.Clear();
            m_ListAssetBoss.Clear();

            foreach (var fieldAID in m_Data.FieldList) {
                int fieldType = defFieldIDType.GetType(fieldAID);
                m_ListFieldType.Add(fieldType);

                T_Field_Info newFieldAsset = null;
                if (fieldType == (int)enFieldType.FD_NORMAL || fieldType == (int)enFieldType.FD_EXTRA) {
                    newFieldAsset = AssetManager.Instance.field_Info.FindID(fieldAID);
                }
                if (newFieldAsset == null) {
                    newFieldAsset = new T_Field_Info(); // 새로 만들어서 원형유지해서 밀림을 방지
                }
                m_ListAssetField.Add(newFieldAsset);
            }

            foreach (var stageAID in m_Data.StageList) {
                T_Field_Stage_Info newStageAsset = AssetManager.Instance.stage_Info.FindID(stageAID);
                if (newStageAsset == null) {
                    newStageAsset = new T_Field_Stage_Info();
                }
                m_ListAssetStage.Add(newStageAsset);
            }

            foreach (var boss in m_Data.BossList) {
                if (boss == 0) {
                    m_ListAssetBoss.Add(new T_Field_Monster()); // 새 Boss -> 원형유지해서 밀림 방지
                } else {
                    // A nonzero boss ID is added with whatever FindID returns, so this slot holds
                    // null if the asset is absent.
                    T_Field_Monster newAssetBoss = AssetManager.Instance.monster_Info.FindID(boss);
                    m_ListAssetBoss.Add(newAssetBoss);
                }
            }
        }

        /// <summary>
        /// Checks that a move target exists in the stored sequence. Data must be set, the three
        /// lists must be non-empty and equal in length, the zone must match, and the 1-based index
        /// must be in range with a known type. A mart target also requires the mart object to hold
        /// that same ID, so a cleared or replaced mart can't be entered.
        /// </summary>
        public bool IsValidField(int _zoneIdx, int _fieldIdx) {
            if (m_Data.ZoneIdx == 0 || m_Data.FieldIdx == 0)
                return false;

            // 기본적인 유효성 체크
            if (m_Data.FieldList.Count <= 0
                || m_Data.FieldList.Count != m_Data.StageList.Count
                || m_Data.FieldList.Count != m_Data.BossList.Count)
                return false;

            if (m_Data.ZoneIdx != _zoneIdx)
                return false;

            if (_fieldIdx <= 0 || _fieldIdx > m_Data.FieldList.Count)
                return false;

            int findFieldAID = m_Data.FieldList[_fieldIdx - 1];
            int findFieldType = defFieldIDType.GetType(findFieldAID);
            if (findFieldType == (int)enFieldType.FD_NULL)
                return false;

            // 필드타입별 유효성 체크
            if (findFieldType == (int)enFieldType.FD_MART) {
                if (m_Mart.m_Data.MartID == 0 || m_Mart.m_Data.MartID != findFieldAID)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Moves to another position in the stored sequence; moving to the current position returns
        /// false. ZoneIdx and FieldIdx are written before RefreshData runs, so a failed refresh
        /// leaves them at the new values while OnNewField is skipped.
        /// </summary>
        public bool SetMoveField(int _zoneIdx, int _fieldIdx) {
            if (!IsValidField(_zoneIdx, _fieldIdx)) {
                // SetMove Invalid Field Error! _zoneIdx or _fieldIdx
                return false;
            }

            if (m_Data.FieldIdx == _fieldIdx)
                return false;

            m_Data.ZoneIdx = _zoneIdx;
            m_Data.FieldIdx = _fieldIdx;
            bool succeed = RefreshData();
            if (!succeed)
                return false;

            OnNewField(_zoneIdx, _fieldIdx);

            return true;
        }

		public void SetMaxTorchlight() {
			// Sets the torch to the value of the field_Common row whose string ID is
			// "TORCH_VALUE_MAX".
			int maxTorchValue = AssetManager.Instance.field_Common.Find(m => m._str_ID == "TORCH_VALUE_MAX")._value;
			m_Data.TorchLight = maxTorchValue;
		}

        /// <summary>
        /// Per-field setup after a creation or a move. The soul count restarts at 0, the tomb count
        /// comes from the current field asset (0 on a mart), and the torch refills only at position
        /// 1. The object and monster managers then build their data from this object, so m_Data and
        /// the cached assets must already be in place; the player manager's local state is cleared
        /// last.
        /// </summary>
        public void OnNewField(int _zoneIdx, int _fieldIdx) {
            // 소울 개수를 세팅
            m_Data.SoulCount = 0;

            // 필드에서 얻을수 있는 묘비개수 세팅
            m_Data.TombCount = 0;
            if (m_AssetField != null) {
                m_Data.TombCount = m_AssetField._tomb_count;
            }

            if (_fieldIdx == 1) {
                // 첫번째 필드이면 토치라이트 회복
                SetMaxTorchlight();
            }

            // 지형지물 정보 생성
            VFObjectManager.Instance.CreateFieldObject(this);

            // 몬스터 정보 생성
            VMonsterManager.Instance.CreateFieldMonster(this);

            VPlayerManager.Instance.ClearLocal();
        }

        /// <summary>
        /// Adopts saved field data. The passed object replaces m_Data by reference, so later
        /// changes go to the caller's instance. A zero zone or field means no saved field and
        /// returns true without touching state, except zone 100, which is loaded even with zeros.
        /// The object and monster managers load after RefreshData whatever it returns, and the
        /// method always returns true.
        /// </summary>
        public bool LoadFieldData(VDataFieldInfo _fieldData) {
            // ZoneIdx == 100(250스테이지의 임시 스토리존)은 0일일 때 넘어가지 말자.
            if (_fieldData.ZoneIdx == 100) {
                // 임시 스토리존이면 아무 검사 안함.
            } else if (_fieldData.ZoneIdx == 0 || _fieldData.FieldIdx == 0) {
                return true; // 필드정보 없음.
            }

            m_Data = _fieldData;
            RefreshData();

            // 지형지물 정보 생성
            VFObjectManager.Instance.LoadData(this);

            // 몬스터 정보 생성
            VMonsterManager.Instance.LoadData(this);

            return true;
        }

        public bool LoadFieldData(VPacketFMartInfo _fieldData) {
            return true;
        }

        #region local array
        /// <summary> 로컬에서 중복사용되는 데이터를 미리 뽑아놓음 (성능개선) </summary>
		public string m_strAssetType { get; private set; }						// ZoneType이나 Bg가 결정됨

        /// <summary>
        /// Set from zoneInfo by SetCreateField and RefreshData; unlike the other cached assets it
        /// has a public setter.
        /// </summary>
        public T_Field_Zone_Info m_AssetZone { get; set; }                      // AssetZone
        /// <summary>
        /// The current field's asset; null on a mart position and after ClearLocalData.
        /// </summary>
        public T_Field_Info m_AssetField { get; private set; }                  // AssetField
        public T_Field_Stage_Info m_AssetStage { get; private set; }            // AssetStage

        public int m_targetSoulCount { get; set; }                              // 필드의 목표 소울 갯수

        /// <summary>
        /// These four lists are filled by RefreshAssetData. The type and field lists have one entry
        /// per FieldList position, and the stage and boss lists have one per StageList and BossList
        /// entry, with placeholders keeping the positions aligned.
        /// </summary>
        public List<int> m_ListFieldType { get; set; }                          // 필드리스트 타입 List
        public List<T_Field_Info> m_ListAssetField { get; private set; }        // 필드리스트 Field asset
        public List<T_Field_Stage_Info> m_ListAssetStage { get; private set; }  // 필드리스트 Stage asset
        public List<T_Field_Monster> m_ListAssetBoss { get; private set; }      // 필드리스트 Boss asset
        #endregion
    }
} // namespace VGameData
