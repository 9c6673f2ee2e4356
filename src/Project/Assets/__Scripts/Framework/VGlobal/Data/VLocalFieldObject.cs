using UnityEngine;
using HFramework;


namespace VGameData
{
    /// <summary>
    /// 지형지물이 가지고 있는 클라 로컬 Data
    /// </summary>
    public class VLocalFieldObject {
        public VLocalFieldObject() {
            m_uniqID = 0L;
            m_posX = 0;
            m_posY = 0;
        }

        /// <summary> 오브젝트의 고유 인덱스 </summary>        
        public long m_uniqID { get; set; }
        /// <summary> 오브젝트의 지형지물의 x좌표 </summary>
        public int m_posX { get; set; }
        /// <summary> 오브젝트의 지형지물의 y좌표 </summary>
        public int m_posY { get; set; }


    }
} // namespace VGameData
