/*
 * Two plain data holders for monsters: VDataMonsterUnit carries a unit's ID, asset ID, HP, MP and
 * cooldown behind IUnitData, while VLocalMonsterUnit pairs an ID with a grid position that
 * SetPosition copies from an IntVector2.
 */
using UnityEngine;

namespace VGameData
{
	public class VDataMonsterUnit : IUnitData
	{
		public VDataMonsterUnit()
		{
			m_uniqID = 0;
			m_assetID = 0;
			m_hp = 0;
			m_mp = 0;
			m_cooltime = 0;
		}
	
	// Filed
		public long m_uniqID{get; set;}
		public int m_assetID{get; set;}
		public int m_hp{get; set;}
		public int m_mp{get; set;}
		public int m_cooltime{get; set;}
	}

	public class VLocalMonsterUnit
	{
		public VLocalMonsterUnit()
		{
			m_uniqID = 0;
			m_posX = 0;
			m_posY = 0;
		}
		
		// Filed
		public long m_uniqID{get; set;}
		public int m_posX{get; set;}
		public int m_posY{get; set;}
		
		public void SetPosition(IntVector2 posIndex)
		{
			m_posX = posIndex.x;
			m_posY = posIndex.y;
		}
	}
}
