/*
 * Holds field-side game state in two parts. VFieldObject pairs a server data object and a local
 * data object with the map object asset row that its asset id points to. VFieldRewardManager
 * tracks cube reward progress for each zone in two lists. recordContainer holds the server's zone
 * records. cubeContainer holds, for each zone in the zone info table, the reward entries built
 * from the cube reward table. SetCubeRewardInfo must fill both lists before any lookup runs;
 * RefreshCubeRewardInfo, SetCubeCount and the two server requests then update counts in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using HFramework;
using GameAsset;

using VNetwork;
using PacketModel;

namespace VGameData
{
    public class VFieldObject
    {
        /// <summary>
        /// Starts with fresh data and local objects and no asset row.
        /// </summary>
        public VFieldObject() { ClearData(); }
        // 서버에서 데이타 받음
        public VFieldObject(VDataFieldObject _data, VLocalFieldObject _local)
        {
            m_Data = _data;
            m_Local = _local;
            // The asset row is looked up by the data's asset id and can be null if the table lacks
            // it; IsValid catches that case only for the OBJECT id type.
            m_AssetInfo = AssetManager.Instance.map_Object.FindID(_data.m_assetID);
        }
        // 플레이어가 생성
        public VFieldObject(long _uniqID, int _objType, int _assetID)
        {
            // Builds the object through Create and copies its three members. When Create returns
            // null, this constructor leaves all three properties null, so IsValid reports false.
            VFieldObject _newObject = VFieldObject.Create(_uniqID, _objType, _assetID);
            if(_newObject != null)
            {
                m_Data = _newObject.m_Data;
                m_Local = _newObject.m_Local;
                m_AssetInfo = _newObject.m_AssetInfo;
            }
        }

        public VDataFieldObject m_Data { get; private set; }
        public VLocalFieldObject m_Local { get; private set; }

        /// <summary>
        /// Unlike the two data properties, this one has a public setter.
        /// </summary>
        public T_Field_Map_Object m_AssetInfo { get; set; }

        public void ClearData()
        {
            m_Data = new VDataFieldObject();
            m_Local = new VLocalFieldObject();
            m_AssetInfo = null;
        }
        /// <summary>
        /// Any exception inside, including the one thrown for a missing asset row, is logged and
        /// turns into a null result. A _uniqID of 0 means a new id is generated from _idType
        /// converted to eUniqIDType; any nonzero id, such as one already in use, is kept as given.
        /// </summary>
        public static VFieldObject Create(long _uniqID, int _idType, int _assetID)
        {
            VFieldObject _newObject = new VFieldObject();
            try
            {
                T_Field_Map_Object _assetInfo = AssetManager.Instance.map_Object.FindID(_assetID);
                // Throwing here sends control to the catch block, so a bad asset id yields null
                // rather than a half-built object.
                if(_assetInfo == null) throw new ArgumentException(string.Format("Not found fieldObject _assetID:{0}", _assetID));
                if(_uniqID == 0) _uniqID = VGenerateID.NewUniqID(_idType.ToEnum<eUniqIDType>());

                _newObject.m_AssetInfo = _assetInfo;

                _newObject.m_Data = new VDataFieldObject();
                _newObject.m_Data.m_uniqID = _uniqID;
                _newObject.m_Data.m_idType = _idType;
                _newObject.m_Data.m_assetID = _assetID;

                Debug.Log("fieldObject _uniqID=" + _newObject.m_Data.m_uniqID + ", _assetID=" + _assetID);

                _newObject.m_Local = new VLocalFieldObject();
            }catch(Exception _e)
            {
                Debug.LogException(_e);
                return null;
            }
            return _newObject;
        }

        /// <summary>
        /// Both data objects and a nonzero unique id are always required. The asset id and asset
        /// row are checked only for the OBJECT id type, so other id types pass with an asset id of
        /// 0.
        /// </summary>
        public bool IsValid()
        {
            if(m_Data == null || m_Local == null) return false;
            if(m_Data.m_uniqID == 0) return false;
            if(m_Data.m_idType == (int)eUniqIDType.OBJECT)
            {
                if(m_Data.m_assetID== 0 || m_AssetInfo == null) return false;
            }
            return true;
        }

        /// <summary>
        /// Only the reference is replaced; m_AssetInfo is left as it was, even if the new data
        /// carries a different asset id.
        /// </summary>
        public void SetData(VDataFieldObject _objData)
        {
            m_Data = _objData;
        }
        public void SetLocalData(VLocalFieldObject _localData)
        {
            m_Local = _localData;
        }
    }


    // * 아이템 수령
    class VFieldRewardManager : Singleton<VFieldRewardManager>
    {
        /// <summary>
        /// One reward entry of a zone: the cube reward table id, how many times it was received,
        /// the table's maximum, and the item type, string id and quantity given per receipt.
        /// </summary>
        private class VCubeData
        {
            public int aID;
            public int count;     //  수령 횟수
            public int maxCount;  //  최대 수령 횟수
            public string itemType;    //  아이템 타입  gold, puri
            public string itemStrID;
            public int itemCountOnPack;// 실제 보상 아이템 수령 건수

            /// <summary>
            /// Restores an entry from a reward the server reported. The count comes from the
            /// server. If the table row is missing, the error is logged and maxCount and
            /// itemCountOnPack stay 0 while the item strings stay null.
            /// </summary>
            public VCubeData(VCubeReward cubeReward)// 기존 보상 아이템에서 수령조각 데이터 복원
            {
                var assetData = AssetManager.Instance.cube_reward.FindID(cubeReward.aID);
                aID = cubeReward.aID;
                count = cubeReward.Count;
                if (assetData == null)
                {
                    UnityEngine.Debug.LogError("not found cuebe reward info :" + cubeReward.aID);
                    return;
                }
                maxCount = assetData._max_count;
                itemType = assetData._reward_type;
                itemStrID = assetData._reward_strID;
                itemCountOnPack = assetData._reward_value;
            }
            /// <summary>
            /// Used for entries the server has not reported; the caller supplies the count, type
            /// and string id, and maxCount falls back to 0 when no table row matches.
            /// </summary>
            public VCubeData(int _aID, int _count, string _itemType, string _itemStrID)//최초 새 조각 보상 아이템 생성시
            {
                var assetData = AssetManager.Instance.cube_reward.Find(m => m.ID == _aID);
                aID = _aID;
                count = _count;
                if (assetData == null)
                {
                    maxCount = 0;
                }
                else
                {
                    maxCount = assetData._max_count;
                }
                itemType = _itemType;
                itemStrID = _itemStrID;
                itemCountOnPack = assetData._reward_value;
            }
        }

        /// <summary>
        /// One Pair per zone from the zone info table: item1 is the zone id and item2 holds its
        /// reward entries in cube reward table order. Positions in this list are the zone indexes
        /// that IsValid, GetClearCount and GetRewardTypeByZone take.
        /// </summary>
        private List<Pair<int/*전체장소AID*/, List<VCubeData>>> cubeContainer = new List<Pair<int, List<VCubeData>>>();
        /// <summary>
        /// Zone records as sent by the server, plus any that SetCubeCount adds locally. Lookups
        /// match them by AssetID, except RefreshCubeRewardInfo, which matches by uID.
        /// </summary>
        private List<VPacketZoneRecord> recordContainer = new List<VPacketZoneRecord>();

        /// <summary>
        /// 클리어한 장소
        /// </summary>
        public int clearAreas
        {
            // Counts records with ClearCnt above 0, so zones without a record count as not
            // cleared.
            get
            {
                if (cubeContainer == null)
                {
                    return 0;
                }
                int clearCount = 0;
                for (int i = 0; i < recordContainer.Count; i++)
                {
                    if (recordContainer[i].ClearCnt > 0)
                    {
                        clearCount++;
                    }
                }
                return clearCount;
            }
        }
        /// <summary>
        /// 조각을 수령한 횟수가 있는 장소
        /// </summary>
        public int hasCubeAreas
        {
            // Counts records whose CubeCount is above 0; GetZoneAssetIDxByExitCube indexes this
            // same set of records.
            get
            {
                if (cubeContainer == null)
                {
                    return 0;
                }
                int hasCountRecordItems = 0;
                for (int i = 0; i < recordContainer.Count; i++)
                {
                    if (recordContainer[i].CubeCount > 0)
                    {
                        hasCountRecordItems++;
                    }
                }
                return hasCountRecordItems;
            }
        }
        /// <summary>
        /// 최대 지역 값
        /// </summary>
        public int MaxAreas
        {
            // Counts only cubeContainer entries whose zone id is below the fixed threshold in the
            // check; entries at or above it and recordContainer are not counted.
            get
            {
                int count = 0;
                for (int i = 0; i < cubeContainer.Count; i++)
                {
                    if (cubeContainer[i].item1 < 490100)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// 수집조각보상정보 초기화
        /// </summary>
        public void ClearInfos()
        {
            // SetCubeRewardInfo appends to both lists, so calling it again without clearing first
            // would duplicate every record and zone.
            cubeContainer.Clear();
            recordContainer.Clear();
        }

        /// <summary>
        /// 수집조각보상정보 설정
        /// </summary>
        /// <param name="totalRecords">모든 지역 최고 기록</param>
        public void SetCubeRewardInfo(List<VPacketZoneRecord> totalRecords)
        {
            // Every record is stored as received, before the zone table is checked.
            for (int i = 0; i < totalRecords.Count; i++)
            {
                var iterRecord = totalRecords[i];
                recordContainer.Add(iterRecord);
            }

            // If the zone table is missing, the method returns after the records were added, so
            // cubeContainer stays empty and every zone-id lookup fails.
            List<T_Field_Zone_Info> fields = AssetManager.Instance.zoneInfo.GetList();
            if (fields == null)
            {
                UnityEngine.Debug.LogError("not founds zoneinfo assets");
                return;
            }
            for (int i = 0; i < fields.Count; i++)
            {
                List<VCubeData> cubeItems = new List<VCubeData>();
                // A zone's record is matched by AssetID. Its CubeReward field is a JSON list of
                // the rewards already received in that zone.
                var iterTable = totalRecords.Find(m => m.AssetID == fields[i].ID);
                // A zone's reward rows are those whose _str_ID equals the zone's _cube_type, so
                // zones sharing a cube type each get their own copies of the entries.
                List<T_Field_Cube_Reward> plus_cube = AssetManager.Instance.cube_reward.FindAll(m => m._str_ID == fields[i]._cube_type);
                List<VCubeReward> resultCube = null;
                if (iterTable != null)
                {
                    resultCube = iterTable.CubeReward.ParseJson<List<VCubeReward>>();
                }
                VCubeData cubePa = null;
                for (int j = 0; j < plus_cube.Count; j++)
                {
                    var iter = plus_cube[j];
                    // Example: a zone has rows 11, 12 and 13, and the server JSON lists only 12
                    // with Count 2. Entries 11 and 13 are created with count 0, and entry 12 is
                    // restored with count 2. A zone with no record gets every entry at 0.
                    if (resultCube != null)
                    {
                        var findedData = resultCube.Find(m => m.aID == iter.ID);
                        if (findedData == null)
                        {
                            cubePa = new VCubeData(plus_cube[j].ID, 0, plus_cube[j]._reward_type, plus_cube[j]._reward_strID);
                        }
                        else
                        {
                            cubePa = new VCubeData(findedData);
                        }
                    }
                    else
                    {
                        cubePa = new VCubeData(plus_cube[j].ID, 0, plus_cube[j]._reward_type, plus_cube[j]._reward_strID);
                    }
                    cubeItems.Add(cubePa);
                }
                cubeContainer.Add(new Pair<int, List<VCubeData>>(fields[i].ID, cubeItems));
            }
        }
        /// <summary>
        /// 수령조각보상정보 설정
        /// </summary>
        /// <param name="totalRecords">갱신된 지역 기록</param>
        public void RefreshCubeRewardInfo(List<VPacketZoneRecord> totalRecords)
        {
            for (int i = 0; i < totalRecords.Count; i++)
            {
                // Records are matched by uID. A known record is replaced at its position, and a
                // new one is appended.
                var result = recordContainer.Find(m => m.uID == totalRecords[i].uID);
                // 0 인 경우 - 신규 영역 ID인 경우 무조건 수집 
                if (result == null)
                {
                    recordContainer.Add(totalRecords[i]);
                }
                else
                {
                    recordContainer[recordContainer.IndexOf(result)] = totalRecords[i];
                }
                // The zone entry is found by AssetID, so the zone must already be in cubeContainer
                // from SetCubeRewardInfo.
                var plus = cubeContainer.Find(m => m.item1 == totalRecords[i].AssetID);
                var resultCube = totalRecords[i].CubeReward.ParseJson<List<VCubeReward>>();
                for (int j = 0; j < plus.item2.Count; j++)
                {
                    var iterCubeItem = plus.item2[j];
                    var finded = resultCube.Find(m => m.aID == iterCubeItem.aID);
                    // Every entry of the zone is overwritten. Example: with entries 11 and 12 and
                    // JSON listing only 11 with Count 3, entry 11 becomes 3 and entry 12 is reset
                    // to 0.
                    iterCubeItem.count = finded != null ? finded.Count : 0;
                }
            }
        }


        /// <summary>
        /// 큐브 개수 설정
        /// </summary>
        /// <param name="_zoneAID">지역AID</param>
        /// <param name="_value">큐브 개수</param>
        public void SetCubeCount(int _zoneAID, int _value)
        {
            // Zone ids that are not in cubeContainer are ignored.
            bool isValidAID = IsValidZoneAID(_zoneAID);
            if (!isValidAID)
            {
                return;
            }

            // With no record for the zone yet, a local record is added with uID 0, ClearCnt 1 and
            // empty reward JSON. Because RefreshCubeRewardInfo matches by uID, a later server
            // record for this zone is appended next to this record rather than replacing it.
            if (recordContainer.Find(m => m.AssetID == _zoneAID) == null)
            {
                var record = new VPacketZoneRecord();
                record.uID = 0;
                record.AssetID = _zoneAID;
                record.CubeCount = _value;
                record.CubeReward = string.Empty;
                record.ClearCnt = 1;
                recordContainer.Add(record);
            }
            else
            {
                // Only the first record for the zone changes. Example: ClearCnt 2 with _value 5
                // becomes ClearCnt 3 and CubeCount 5.
                foreach (var item in recordContainer)
                {
                    if (item.AssetID == _zoneAID)
                    {
                        item.ClearCnt++;
                        item.CubeCount = _value;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 지역 이름
        /// </summary>
        /// <param name="_idx">지역 인덱스</param>
        /// <returns>지역 이름</returns>
        public string GetZoneName(int _idx)
        {
            // _idx is checked only against the number of zones. The name comes from a localization
            // key built from the index, e.g. index 3 gives "Tile_Set_Name_3".
            if (cubeContainer.Count <= _idx)
            {
                return string.Empty;
            }
            string _zoneName = Localization.Get("Tile_Set_Name_" + _idx, true);
            return _zoneName;
        }

        /// <summary>
        /// 리워드 타입 정보
        /// </summary>
        /// <param name="_zoneIndex">지역 인덱스</param>
        /// <param name="_itemIndex">아이템 인덱스</param>
        /// <returns></returns>
        public string GetRewardTypeByZone(int _zoneIndex, int _itemIndex)
        {
            // Indexes by position without bounds checks, so the caller must have checked both
            // indexes with IsValid(int, int).
            VCubeData fieldItem = cubeContainer[_zoneIndex].item2[_itemIndex];
            return fieldItem.itemType;
        }

        public void SetItemIcon(int _aid, int _itemIndex, UISprite _img, UISprite _equipGrade, UISprite _grade, UILabel _level, UILabel _name)
        {
            // _aid is a zone id, and _itemIndex is a position in that zone's reward list.
            bool isValid = IsValidZoneAID(_aid, _itemIndex);
            if (!isValid)
            {
                return;
            }
            VCubeData findItem = null;
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _aid)
                {
                    findItem = cubeContainer[i].item2[_itemIndex];
                    break;
                }
            }
            // The entry's string id is used when it is non-empty, otherwise its table id as text,
            // together with the quantity per receipt. _name is not forwarded; null is passed in
            // its place.
            VRewardManager.Instance.SetItemIcon(findItem.itemType, !findItem.itemStrID.IsEmpty() ? findItem.itemStrID : findItem.aID.ToString(), findItem.itemCountOnPack, _img, _equipGrade, _grade, _level, null);
        }

        /// <summary>
        /// 지역별 조각수령 횟수 정보
        /// </summary>
        /// <param name="_zoneAID">지역AID</param>
        /// <param name="_itemIndex">아이템 인덱스</param>
        /// <returns>수령 횟수</returns>
        public int GetItemReceivedCount(int _zoneAID, int _itemIndex)
        {
            // Returns 0 both for an invalid zone or index and for a reward never received.
            bool isValid = IsValidZoneAID(_zoneAID, _itemIndex);
            if (!isValid)
            {
                return 0;
            }

            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    return cubeContainer[i].item2[_itemIndex].count;
                }
            }
            return 0;
        }
        /// <summary>
        /// 지역별 조각수령 존재여부 체크
        /// </summary>
        /// <param name="_zoneAID">지역AID</param>
        /// <returns>수령 존재 여부</returns>
        public bool IsAvailItemReceiveHistory(int _zoneAID)
        {
            // Reports true as soon as any reward entry of the zone has a count above 0.
            bool isValid = IsValidZoneAID(_zoneAID);
            if (!isValid)
            {
                return false;
            }
            var findedItems = cubeContainer.Find(m => m.item1 == _zoneAID).item2;
            for (int i = 0; i < findedItems.Count; i++)
            {
                if (findedItems[i].count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 지역별 아이템 최대 횟수 정보
        /// </summary>
        /// <param name="_zoneAID">지역AID</param>
        /// <param name="_itemIndex">아이템 인덱스</param>
        /// <returns>최대 수령 횟수</returns>
        public int GetItemMaxCountByZone(int _zoneAID, int _itemIndex)
        {
            // Returns 0 for an invalid zone or index, and also when the entry's table row was
            // missing.
            bool isValid = IsValidZoneAID(_zoneAID, _itemIndex);
            if (!isValid)
            {
                return 0;
            }
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    return cubeContainer[i].item2[_itemIndex].maxCount;
                }
            }
            return 0;
        }
        /// <summary>
        /// 지역별 수령조각 타입수
        /// </summary>
        /// <param name="_zoneAID">지역AID</param>        
        /// <returns></returns>
        public int GetItemTypesCountByZone(int _zoneAID)
        {
            // Skips the validity check; an unknown zone simply yields 0 types.
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    return cubeContainer[i].item2.Count;
                }
            }
            return 0;
        }
        /// <summary>
        /// 지역별 클리어 횟수
        /// </summary>
        /// <param name="_zoneIndex">지역 인덱스</param>
        /// <returns>클리어 횟수</returns>
        public int GetClearCount(int _zoneIndex)
        {
            // Takes a position in cubeContainer, not a zone id, and maps it to the zone id before
            // searching the records. Zones whose difficulty is STORY fail IsValid and report 0.
            bool valid = IsValid(_zoneIndex);
            if (!valid)
            {
                return 0;
            }
            return GetClearCountByAID(cubeContainer[_zoneIndex].item1);
        }

        /// <summary>
        /// 지역별 클리어 횟수
        /// </summary>
        /// <param name="_aid">지역AID</param>
        /// <returns>클리어 횟수</returns>
        public int GetClearCountByAID(int _aid)
        {
            // Reads the first record for the zone; a zone with no record yields 0.
            for (int i = 0; i < recordContainer.Count; i++)
            {
                if (recordContainer[i].AssetID == _aid)
                {
                    return recordContainer[i].ClearCnt;
                }
            }
            return 0;
        }
        /// <summary>
        /// 지역별 조각개수
        /// </summary>
        /// <param name="_aid">지역AID</param>
        /// <returns>조각 개수</returns>
        public int GetCubeCountByAID(int _aid)
        {
            for (int i = 0; i < recordContainer.Count; i++)
            {
                if (recordContainer[i].AssetID == _aid)
                {
                    return recordContainer[i].CubeCount;
                }
            }
            return 0;
        }

        // 조각개수를 가지고있는 지역을 찾아서 넘김. backing array 이며 실제 index와 살짝다름
        /// <summary>
        /// 실제 장소 인덱스
        /// </summary>
        /// <param name="_realIndex">어레이 인덱스</param>
        /// <returns>장소 AID</returns>
        public int GetZoneAssetIDxByExitCube(int _realIndex)
        {
            // The index is checked against cubeContainer, but the lookup itself walks
            // recordContainer.
            bool valid = IsValid(_realIndex);
            if (!valid)
            {
                return 0;
            }
            // Returns the AssetID of the record at position _realIndex among records with
            // CubeCount above 0, in recordContainer order. Example: CubeCounts 0, 4, 0, 2 with
            // _realIndex 1 give order 0 at the second record and 1 at the fourth, which is
            // returned. Leading records with a count of 0 keep order at -1, so they never match.
            int order = -1;
            for (int i = 0; i < recordContainer.Count; i++)
            {
                if (recordContainer[i].CubeCount > 0) //실제 배열순서
                {
                    order++;
                }

                // 가장낮은 ID부터 체크됨
                if (order == _realIndex)
                {
                    return recordContainer[i].AssetID;
                }
            }
            return 0;
        }
        /// <summary>
        /// 유효 여부
        /// </summary>
        /// <param name="_zoneIndex">지역 인덱스</param>
        /// <param name="_itemIndex">아이템 인덱스</param>
        /// <returns>유효 여부</returns>
        public bool IsValid(int _zoneIndex, int _itemIndex)
        {
            // Only upper bounds are tested; negative indexes are not rejected here.
            if (_zoneIndex >= cubeContainer.Count)
            {
                return false;
            }
            if (_itemIndex >= cubeContainer[_zoneIndex].item2.Count)
            {
                return false;
            }
            if (cubeContainer[_zoneIndex].item2[_itemIndex] == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 유효 지역 아이템 여부
        /// </summary>
        /// <param name="_zoneAID">지역 AID</param>
        /// <param name="_itemIndex">아이템 인덱스</param>
        /// <returns>유효 여부</returns>
        public bool IsValidZoneAID(int _zoneAID, int _itemIndex)
        {
            // Resolves the zone id to its first position, then applies the same item checks as
            // IsValid(int, int).
            int zoneIndex = -1;
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    zoneIndex = i;
                    break;
                }
            }
            if(zoneIndex < 0)
                return false;

            if(_itemIndex >= cubeContainer[zoneIndex].item2.Count)
                return false;

            if(cubeContainer[zoneIndex].item2[_itemIndex] == null)
                return false;

            return true;
        }

        /// <summary>
        /// Fails for a position past the end or a zone whose difficulty name is STORY; a zone
        /// missing from the zone table still counts as valid.
        /// </summary>
        public bool IsValid(int _zoneIndex)
        {
            if (_zoneIndex >= cubeContainer.Count)
            {
                return false;
            }

            var fieldAsset = AssetManager.Instance.zoneInfo.Find(m => m.ID == cubeContainer[_zoneIndex].item1);
            if(fieldAsset != null)
            {
                if (fieldAsset._difficulty_name == "STORY")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The only validator here that also rejects negative indexes; it bounds against
        /// recordContainer.
        /// </summary>
        public bool IsValidRecord(int _zoneIndex)
        {
            if (_zoneIndex < 0)
            {
                return false;
            }
            if (_zoneIndex >= recordContainer.Count)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports whether any cubeContainer entry carries this zone id.
        /// </summary>
        public bool IsValidZoneAID(int _zoneAID)
        {
            bool exist = false;
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }
        public void SendLoadCubeReward(int reqType)
        {
           
        }

        /// <summary>
        /// 리워드 수령
        /// </summary>
        /// <returns></returns>
        public bool ReceiveCubeReward(int _zoneAID, Action<int, int> _refreshCallBack)
        {
            // The zone's position is resolved before sending because the response handler indexes
            // cubeContainer with it. zoneIndex starts at 0 and takes the first matching position.
            int zoneIndex = 0;
            for (int i = 0; i < cubeContainer.Count; i++)
            {
                if (cubeContainer[i].item1 == _zoneAID)
                {
                    zoneIndex = i;
                    break;
                }
            }
            // The request carries the zone id as text in paramStr.
            VNetwork.CUserRewardPacket reserveReport = new VNetwork.CUserRewardPacket();
            reserveReport.reqType = eUserRewardReqType.BUY_CUBE_REWARD;
            reserveReport.paramStr = _zoneAID.ToString();

            // The success handler reads RewardJson: resultStr1 is the zone's new cube count,
            // resultStr2 the reward table id received, and resultStr3 that reward's new received
            // count.
            VRewardManager.Instance.SendRequest(reserveReport, netPackage =>
            {
                var ret = netPackage.GetResponseData();
                string rewardjson = ret.Get<string>("RewardJson");
                PacketModel.CUserRewardPacket cubeReward = rewardjson.ParseJson<PacketModel.CUserRewardPacket>();
                var zoneCubeCnt = cubeReward.resultStr1.ToInt();
                var rewardID = cubeReward.resultStr2.ToInt();
                var rewardCnt = cubeReward.resultStr3.ToInt();

                // The entry is located by reward id. Its position is passed to the callback with
                // the id, so a caller can refresh that one slot.
                var resutl = cubeContainer[zoneIndex].item2.FindIndex(m => m.aID == rewardID);
                VCubeData cubedata = cubeContainer[zoneIndex].item2[resutl];
                cubedata.count = rewardCnt;
                // The zone record's CubeCount is updated only when a record for the zone exists.
                var zoneRecord = recordContainer.Find(m => m.AssetID == _zoneAID);
                if (zoneRecord != null)
                    zoneRecord.CubeCount = zoneCubeCnt;

                _refreshCallBack.Invoke(rewardID, resutl);

            }, ret =>
            {
                var response = ret.GetResponseData();
            }, 2);
            // Returns true once the request is queued; the outcome arrives later through the
            // handlers.
            return true;
        }

        /// <summary>
        /// 리셋 수령 횟수
        /// </summary>
        /// <returns></returns>
        public bool ResetCubeReward(int _zoneAID, Action _refreshCallBack)
        {
            // On success, every reward count of the zone drops to 0, while the zone record's
            // CubeCount and ClearCnt are left unchanged.
            VNetwork.CUserRewardPacket reserveReport = new VNetwork.CUserRewardPacket();
            reserveReport.reqType = eUserRewardReqType.RESET_CUBE_COUNT;
            reserveReport.paramStr = _zoneAID.ToString();

            VRewardManager.Instance.SendRequest(reserveReport, netPackage =>
            {
                var ret = netPackage.GetResponseData();
                int mailCnt = ret.Get<int>("ReqType");
                
                var rewardItems = cubeContainer.Find(m => m.item1 == _zoneAID).item2;
                for (int i = 0; i < rewardItems.Count; i++)
                {
                    rewardItems[i].count = 0;
                }
                _refreshCallBack.Invoke();
            },
            ret =>
            {

            }, 1);
            return true;
        }
    }
}
