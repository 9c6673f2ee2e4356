/*
 * Holds where the local player's unit sits: a unique ID, a map name, grid X/Y and an order value.
 * All of them can be changed through the public setters or the Set helpers. Clear resets the
 * numbers to 0 and the map name to an empty string rather than null.
 */
using UnityEngine;

using HFramework;
using HFramework.Net;

namespace VGameData
{
    public class VLocalPlayerUnit
    {
        public VLocalPlayerUnit()
        {
            Clear();
        }

        public long m_uniqID { get; set; }
        public int m_posX { get; set; }
        public int m_posY { get; set; }
        public int m_order { get; set; }
        public string m_mapName { get; set; }

        public void Clear()
        {
            m_uniqID = 0;
            m_posX = 0;
            m_posY = 0;
            m_order = 0;
            m_mapName = string.Empty;
        }

        public void SetMapName(string _mapName)
        {
            this.m_mapName = _mapName;
        }

        /// <summary>
        /// Only the two components are copied; the vector itself is not kept.
        /// </summary>
        public void SetPosition(IntVector2 posIndex)
        {
            this.m_posX = posIndex.x;
            this.m_posY = posIndex.y;
        }

        public void SetOrder(int _order)
        {
            this.m_order = _order;
        }
    }
}
