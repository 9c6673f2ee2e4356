using UnityEngine;
using HFramework;

namespace VGameData
{
    /// <summary>
    /// 지형지물이 가지고 있는 서버,로컬 통합 Data
    /// </summary>
    public class VDataFieldObject {
        public VDataFieldObject() {
            m_uniqID = 0L;
            m_assetID = 0;
        }

        /// <summary> 오브젝트의 고유 인덱스 </summary>
        public long m_uniqID { get; set; }
        /// <summary> 오브젝트의 지형지물 AID </summary>        
        public int m_idType { get; set; }
        /// <summary> 오브젝트의 지형지물 ID </summary>
        public int m_assetID { get; set; }
    }
}
