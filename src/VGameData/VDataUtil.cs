using System.Collections.Generic;
using HFramework;

namespace VGameData
{
    public static class VDataUtil
    {
        // Picks an index at random, each weighted by its pdf; -1 when nothing can be picked.
        public static int GetRandBoxIndex(List<int> _pdfList)
        {
            int total = 0;
            for (int i = 0; i < _pdfList.Count; i++)
                total += (_pdfList[i] > 0) ? _pdfList[i] : 0;
            if (total <= 0)
                return -1;

            int rand = RandomUtils.GetRandom(0, total);
            for (int i = 0; i < _pdfList.Count; i++)
            {
                if (_pdfList[i] <= 0)
                    continue;
                if (rand < _pdfList[i])
                    return i;
                rand -= _pdfList[i];
            }
            return -1;
        }

        // Cuts a number down to a multiple of the unit (a price in units of 100...).
        public static int RtnClipNumber(int _value, int _unit)
        {
            if (_unit <= 0)
                return _value;
            return _value - (_value % _unit);
        }
    }
}
