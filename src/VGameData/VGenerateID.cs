using HFramework;

namespace VGameData
{
    public enum eUniqIDType
    {
        None = 0,
        CHARACTER = 1,
        EQUIPITEM = 2,
        ITEM = 3,
        MATERIAL = 4,
        OBJECT = 5,
        PARTY_SKILL = 6,
    }

    // Unique IDs made by the client: the type in the top digit, then the time in seconds and a running number.
    public static class VGenerateID
    {
        private const long TypeUnit = 1000000000000000000L;   // 10^18
        private const long SeqPerSecond = 100000L;
        private static long s_last;
        private static readonly object s_lock = new object();

        public static long NewUniqID(eUniqIDType _type)
        {
            lock (s_lock)
            {
                long seq = NetTimeUtil.NowTimeStamp * SeqPerSecond;
                s_last = seq > s_last ? seq : s_last + 1;
                return (long)_type * TypeUnit + s_last;
            }
        }

        public static eUniqIDType GetUniqIDType(long _uniqID)
        {
            return (eUniqIDType)(_uniqID / TypeUnit);
        }
    }
}
