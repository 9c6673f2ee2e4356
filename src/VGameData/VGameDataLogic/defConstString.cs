/*
 * Maps element stat names to the integer codes that VElementStat and VUnitElement switch on. Codes
 * 1–8 each select one stat, and 0 means no stat. Both lookups fall back to 0 for anything they do
 * not recognise.
 */
using System;
using System.Collections.Generic;

namespace VGameData
{
    /// <summary>
    /// elementStat Type define
    /// </summary>
    public static class defElementStatType
    {
        // none stat
        public const int None   = 0;

        public const int MaxHP  = 1;    // maxHP
        public const int MaxMP  = 2;    // maxMP
        public const int ATK    = 3;    // Atk
        public const int DEF    = 4;    // Def
        public const int EVA    = 5;    // Eva
        public const int ACC    = 6;    // Acc
        public const int MD     = 7;    // MD
        public const int CRI    = 8;    // Cri

        static Dictionary<string, int> typeTable;
        public static int GetType(string _strType)
        {
            // Matching is exact and case-sensitive, and a null string matches no case, so it also
            // returns None.
            switch (_strType)
            {
                case "ELEMENT_HP_UP":   return MaxHP;
                case "ELEMENT_MP_UP":   return MaxMP;
                case "ELEMENT_ATK_UP":  return ATK;
                case "ELEMENT_DEF_UP":  return DEF;
                case "ELEMENT_EVA_UP":  return EVA;
                case "ELEMENT_ACC_UP":  return ACC;
                case "ELEMENT_MD_UP":   return MD;
                case "ELEMENT_CRI_UP":  return CRI;
            }

            return None;
        }

        public static int GetType(GameAsset.T_Character_Element _assetData)
        {
            // A null asset yields None, which GetValue and GetStatValue turn into a zero
            // contribution.
            if (_assetData == null) return None;
            return GetType(_assetData._strID);
        }
    }
}
