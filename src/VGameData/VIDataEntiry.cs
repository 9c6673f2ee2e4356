/*
 * Builds a new packet of type T and copies into it every column the packet lists, reading each
 * value through the entity's string indexer.
 */
using UnityEngine;

namespace VGameData
{
    public abstract class VIDataEntiry
    {
        public abstract object this[string index] { get; set; }

        //! 패킷을 만들지 않았을 경우에 컬럼 리스트에 있는 데이터만 패킷에 넣어준다
        public virtual T GetCreatePacket<T>() where T : class, new()
        {
            // T must also implement VIPacket: otherwise the casts below give null and the column
            // loop fails.
            T newPacket = new T();
            // 패킷으로부터 컬럼값을 가져온다 
            foreach (string refColumn in (newPacket as VIPacket).GetColumnList())
            {
                // A column whose packet value starts as null is logged and skipped.
                if ((newPacket as VIPacket)[refColumn] == null)
                {
                    Debug.LogError("GetCreatePacket Error! newPacket.col=" + refColumn + ", name=" + newPacket.GetType().Name);
                    continue;
                }

                if (this[refColumn] != null)
                {
                    // 길이가 0일 수 있다.
                    (newPacket as VIPacket)[refColumn] = this[refColumn];
                }
                else
                {
                    // A null entity value is logged, and the packet keeps its own value for that
                    // column.
                    Debug.LogError("GetCreatePacket Error! this.col=" + refColumn + ", name=" + this.GetType().Name);
                }
            }

            return newPacket;
        }
    }
} // namespace VGameData
