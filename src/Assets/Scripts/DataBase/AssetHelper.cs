/*
 * Generic in-memory table of asset records of type T, indexed three ways: by ID through a
 * dictionary, and by position and Index value through two lists kept in step. Add and Refresh are
 * the writers that keep all three stores consistent. The JSON setters parse records, read their
 * ID, code and index through IAssetData, and route them through Refresh, which inserts new IDs via
 * Add. Each constructed helper registers its type name in AssetManager.s_tableNameList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HFramework;

namespace GameAsset
{
    /// <summary>
    /// T must also implement IAssetData for the JSON setters to read keys. A record with ID 0 is
    /// never stored.
    /// </summary>
    public class AssetHelper<T> where T : class, new()
    {
        /// <summary>
        /// Per-record keys, held at the same position as the record in m_dataList.
        /// </summary>
        protected class AssetContext
        {
            public int _ID;
            public int _Code;
            public int _Index;
        }

        protected string m_tableName;
        /// <summary>
        /// m_contextList and m_dataList are parallel: entry i of one describes entry i of the
        /// other, so they must only change together.
        /// </summary>
        protected List<AssetContext> m_contextList;
        protected List<T> m_dataList;
        protected Dictionary<int, T> m_dicData;

        public AssetHelper()
        {
            m_tableName = typeof(T).Name;
            m_contextList = new List<AssetContext>();
            m_dataList = new List<T>();
            m_dicData = new Dictionary<int, T>();

            // This is a virtual call from the base constructor, so an override runs before the
            // derived constructor body but after derived field initializers.
            RegistryDefaultData();
            // Every new instance adds its name, so two helpers for the same T add that name twice.
            AssetManager.s_tableNameList.Add(m_tableName);
        }

        public virtual void RegistryDefaultData()
        { }

        public virtual void Clear()
        {
            m_contextList.Clear();
            m_dataList.Clear();
            m_dicData.Clear();
        }

        public virtual int GetCount()
        {
            return m_dataList.Count;
        }

        public virtual bool isExist(int assetID)
        {
            T data = FindID(assetID);
            return (data != null);
        }

        public virtual bool isExistIndex(int assetIndex)
        {
            T data = FindIndex(assetIndex);
            return (data != null);
        }

        public virtual bool Add(int assetID, int assetCode, int assetIndex, T assetData)
        {
            if (assetID == 0)
            {
                Debug.LogErrorFormat("assetID is Zero. TableName={0}, ID={1}, Code={2}, Index={3}", m_tableName, assetID, assetCode, assetIndex);
                return false;
            }

            // A nonzero code is refused when a record already uses that value as its ID, since
            // isExist looks up by ID.
            if (assetCode != 0 && isExist(assetCode))
            {
                Debug.LogErrorFormat("Exists in the same assetCode. TableName={0}, ID={1}, Code={2}, Index={3}", m_tableName, assetID, assetCode, assetIndex);
                return false;
            }

            if (!m_dicData.ContainsKey(assetID))
            {
                m_dicData.Add(assetID, assetData);

                AssetContext context = new AssetContext();
                context._ID = assetID;
                context._Code = assetCode;
                context._Index = assetIndex;

                m_contextList.Add(context);
                m_dataList.Add(assetData);
            }
            else
            {
                Debug.LogErrorFormat("Exists in the same assetID. TableName={0}, ID={1}, Code={2}, Index={3}", m_tableName, assetID, assetCode, assetIndex);
                return false;
            }

            return true;
        }

        public virtual bool Refresh(int assetID, int assetCode, int assetIndex, T assetData)
        {
            // A known ID is replaced in place and keeps its list position. An unknown ID falls
            // through to Add and its checks, so ID 0 still fails.
            if (m_dicData.ContainsKey(assetID))
            {
                int index = m_contextList.FindIndex(item => item._ID == assetID);
                if (index != -1)
                {
                    m_contextList[index]._Code = assetCode;
                    m_contextList[index]._Index = assetIndex;
                    m_dataList[index] = assetData;
                }
                m_dicData[assetID] = assetData;
            }
            else
            {
                return Add(assetID, assetCode, assetIndex, assetData);
            }

            return true;
        }

        public virtual T Find(Predicate<T> match)
        {
            return m_dataList.Find(match);
        }

        public virtual List<T> FindAll(Predicate<T> match)
        {
            return m_dataList.FindAll(match);
        }

        public virtual T FindID(int assetID)
        {
            if (m_dicData.ContainsKey(assetID))
            {
                return m_dicData[assetID];
            }
            return null;
        }

        public virtual T FindIndex(int assetIndex)
        {
            // This is a linear scan. Index values are not checked for uniqueness, so the first
            // match in insertion order wins.
            int index = m_contextList.FindIndex(item => item._Index == assetIndex);
            if (index != -1)
            {
                return m_dataList[index];
            }
            return null;
        }

        public virtual T this[int index]
        {
            get
            {
                // An index past the end yields null rather than an exception.
                if (index >= m_dataList.Count)
                {
                    return null;
                }

                return m_dataList[index];
            }
        }

        /// <summary>
        /// Returns the live internal list, not a copy. Adding or removing through it leaves
        /// m_contextList and m_dicData out of step.
        /// </summary>
        public virtual List<T> GetList()
        {
            return m_dataList;
        }

        public string GetJsonData(int assetID)
        {
            // A missing ID produces an empty string, not a JSON null.
            T asset = FindID(assetID);
            if (asset == null)
            {
                return string.Empty;
            }

            string json = MathUtils.ToJson(asset);
            return json;
        }

        public string GetJsonList()
        {
            return MathUtils.ToJson(m_dataList);
        }

        public bool SetJsonData(string jsonData)
        {
            T asset = MathUtils.ParseJson<T>(jsonData);
            if (asset == null)
            {
                Debug.LogErrorFormat("SetJsonData. pasrseAsset is null. TableName={0}, jsonData={1}", m_tableName, jsonData);
                return false;
            }

            int assetID = (asset as IAssetData).GetAssetID();
            int assetCode = (asset as IAssetData).GetCode();
            int assetIndex = (asset as IAssetData).GetIndex();
            // A record parsed with ID 0 is rejected here before Refresh, which would also refuse
            // it through Add.
            if (assetID == 0)
            {
                Debug.LogErrorFormat("SetJsonData. assetID is null. TableName={0}, jsonData={1}", m_tableName, jsonData);
                return false;
            }

            bool success = Refresh(assetID, assetCode, assetIndex, asset);
            if (!success)
            {
                Debug.LogErrorFormat("SetJsonData. Refresh Failed. TableName={0}, jsonData={1}", m_tableName, jsonData);
            }

            return success;
        }

        public int SetJsonList(string jsonListData)
        {
            List<T> assetDataList = MathUtils.ParseJson<List<T>>(jsonListData);

            int successCount = 0;
            foreach (T assetData in assetDataList)
            {
                int assetID = (assetData as IAssetData).GetAssetID();
                int assetCode = (assetData as IAssetData).GetCode();
                int assetIndex = (assetData as IAssetData).GetIndex();
                // An entry with ID 0 is logged and skipped, and does not add to the count.
                if (assetID == 0)
                {
                    Debug.LogErrorFormat("SetJsonList. assetID is null. TableName={0}, assetID={1}, code={2}, index={3}", m_tableName, assetID, assetCode, assetIndex);
                    continue;
                }   

                bool success = Refresh(assetID, assetCode, assetIndex, assetData);
                if (!success)
                {
                    Debug.LogErrorFormat("SetJsonList. Refresh Failed. TableName={0}, assetID={1}, code={2}, index={3}", m_tableName, assetID, assetCode, assetIndex);
                }

                successCount++;
            }

            return successCount;
        }
    }
}
