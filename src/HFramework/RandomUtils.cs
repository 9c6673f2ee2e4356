/*
 * Random integers and percent rolls from one shared generator, locked so that calls from several
 * threads never use it at once.
 */
using System;

namespace HFramework
{
    public static class RandomUtils
    {
        private static readonly Random s_random = new Random();

        // _min <= result < _max
        public static int GetRandom(int _min, int _max)
        {
            if (_max <= _min) return _min;
            lock (s_random) return s_random.Next(_min, _max);
        }

        // _min <= result <= _max
        public static int GetRandomMax(int _min, int _max)
        {
            if (_max <= _min) return _min;
            return GetRandom(_min, _max + 1);
        }

        // true with a chance of _pct percent
        public static bool IsHit(int _pct)
        {
            // Rolls 0 to 99, so 30 hits on 30 of the 100 values; 0 or less never hits, 100 or more
            // always does.
            return GetRandom(0, 100) < _pct;
        }
    }
}
