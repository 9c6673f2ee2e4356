/*
 * Pairs an item's data record with the T_Item_Info asset that AssetManager finds for its asset ID,
 * and keeps the count within that asset's stack limit. The data-taking constructors, SetData,
 * SetCode and SetCount all run UpdateMemberData to resolve the asset and clamp the count. IsValid
 * needs a nonzero asset ID and a resolved asset, and the Get methods return 0 when it fails.
 * ClearData drops the asset, which makes the item invalid.
 */
using GameAsset;
using HFramework;

namespace VGameData
{
    public class VGItemInfo
    {
        public VGItemInfo()
        {
            m_Data = new VDataItemInfo();
            m_Asset = null;
        }

        public VGItemInfo(VDataItemInfo pItemInfo)
        {
            m_Data = new VDataItemInfo(pItemInfo);
            UpdateMemberData();
        }

        public VGItemInfo(int _invenType, long _uniqID, int _assetID, int _count)
        {
            m_Data = new VDataItemInfo(_invenType, _uniqID, _assetID, _count);
            UpdateMemberData();
        }

        public VDataItemInfo m_Data { get; private set; }

        public T_Item_Info m_Asset { get; private set; }

        public void ClearData()
        {
            m_Data.ClearData();
            m_Asset = null;
        }

        /// <summary>
        /// The asset is looked up when none is cached or when the cached one's ID no longer matches
        /// m_Data.m_assetID, and a failed lookup returns false. Only counts above the limit are
        /// clamped: with _max_stack 99, a count of 150 becomes 99, while a negative count is left
        /// as it is.
        /// </summary>
        public bool UpdateMemberData()
        {
            if (m_Asset == null)
            {
                m_Asset = Singleton<AssetManager>.Instance.item_Info.FindID(m_Data.m_assetID);

                if (m_Asset == null)
                {
                    return false;
                }
            }

            if (m_Data.m_assetID != m_Asset.ID)
            {
                m_Asset = Singleton<AssetManager>.Instance.item_Info.FindID(m_Data.m_assetID);

                if (m_Asset == null)
                {
                    return false;
                }
            }

            if (m_Data.m_count > m_Asset._max_stack)
            {
                m_Data.m_count = m_Asset._max_stack;
            }

            return true;
        }

        public bool IsValid()
        {
            if (m_Data.m_assetID == 0)
            {
                return false;
            }

            if (m_Asset == null)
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

        public bool SaveData()
        {
            return true;
        }

        /// <summary>
        /// If the new record does not resolve, the old one is put back and resolved again, so the
        /// item stays as it was; on success, _pData's own count may be clamped.
        /// </summary>
        public bool SetData(VDataItemInfo _pData)
        {
            VDataItemInfo vdataItemInfo = m_Data;

            m_Data = _pData;
            if (!UpdateMemberData())
            {
                m_Data = vdataItemInfo;
                UpdateMemberData();
                return false;
            }
            return true;
        }

        public bool SetCode(int _assetID)
        {
            T_Item_Info tassetItemInfo = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID);

            if (tassetItemInfo == null)
            {
                return false;
            }

            m_Data.m_assetID = _assetID;
            // The lookup above already succeeded, so this result is not checked; the call swaps in
            // the new asset and may lower the count to its stack limit.
            UpdateMemberData();
            return true;
        }

        /// <summary>
        /// A count over the limit is clamped rather than rejected: SetCount(120) with _max_stack 99
        /// stores 99 and returns true. If the asset cannot be resolved, the whole item is cleared.
        /// </summary>
        public bool SetCount(int _count)
        {
            m_Data.m_count = _count;
            if (!UpdateMemberData())
            {
                ClearData();
                return false;
            }
            return true;
        }

        /// <summary>
        /// A negative _count is allowed for removal, but the sum must stay within 0 to _max_stack;
        /// count 90 plus 15 gives 105, which fails against a limit of 99.
        /// </summary>
        public bool IsAddCount(int _count)
        {
            if (!IsValid())
            {
                return false;
            }

            int num = m_Data.m_count + _count;
            if (num < 0)
            {
                return false;
            }

            if (num > m_Asset._max_stack)
            {
                return false;
            }

            return true;
        }

        public bool AddCount(int _count)
        {
            if (!IsValid())
            {
                return false;
            }

            if (!IsAddCount(_count))
            {
                return false;
            }

            m_Data.m_count += _count;

            return true;
        }
    }
}
