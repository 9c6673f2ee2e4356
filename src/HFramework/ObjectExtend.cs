/*
 * Lenient conversions: each To* method turns null, a boxed value or a string into the target type,
 * parsing strings with the invariant culture and returning the type's default instead of throwing
 * when nothing fits. ToByte, ToBool and ToEnum go through ToInt, so its rules carry over to them.
 * QuickSort sorts a list in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace HFramework
{
    // Loose conversions of values read from packets, tables and settings (strings, boxed numbers, null).
    public static class ObjectExtend
    {
        public static int ToInt(this object _value)
        {
            if (_value == null) return 0;
            if (_value is int i) return i;
            if (_value is string s)
            {
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return n;
                // A string that is not a whole number is tried as a floating value and truncated
                // toward zero: "12.7" gives 12, "-3.9" gives -3, "1e3" gives 1000; anything else
                // gives 0.
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
            // Convert rounds to the nearest even integer instead of truncating, so a boxed 3.5
            // gives 4 where the string "3.5" gives 3. Overflow or an unconvertible type lands in
            // the catch and gives 0.
            try { return Convert.ToInt32(_value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0; }
        }

        public static long ToLong(this object _value)
        {
            if (_value == null) return 0L;
            // Only a boxed long matches here; a boxed int goes on to Convert.ToInt64.
            if (_value is long l) return l;
            if (_value is string s)
            {
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) return n;
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : 0L;
            }
            try { return Convert.ToInt64(_value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0L; }
        }

        public static float ToFloat(this object _value)
        {
            if (_value == null) return 0f;
            if (_value is float f) return f;
            if (_value is string s)
                return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0f;
            try { return Convert.ToSingle(_value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0f; }
        }

        public static byte ToByte(this object _value)
        {
            // The cast keeps the low eight bits in an unchecked context: 300 gives 44, -1 gives
            // 255.
            return (byte)ToInt(_value);
        }

        public static bool ToBool(this object _value)
        {
            if (_value == null) return false;
            if (_value is bool b) return b;
            if (_value is string s && bool.TryParse(s, out bool parsed)) return parsed;
            // Text that is not "true" or "false" counts as a number: "1" is true, "0.4" truncates
            // to 0 and is false, "yes" gives 0 and is false.
            return ToInt(_value) != 0;
        }

        public static string ToNotNullString(this object _value)
        {
            if (_value == null) return string.Empty;
            return Convert.ToString(_value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        public static string ToJson(this object _value)
        {
            return MathUtils.ToJson(_value);
        }

        public static T ToEnum<T>(this object _value) where T : struct, Enum
        {
            if (_value is T e) return e;
            if (_value is string s && Enum.TryParse(s, true, out T named)) return named;
            // The number need not name a member: 7 as eCharGrade yields (eCharGrade)7, and null
            // gives the zero value.
            return (T)Enum.ToObject(typeof(T), ToInt(_value));
        }

        public static void QuickSort<T>(this List<T> _list) where T : IComparable<T>
        {
            // An empty list gives a right bound of -1, so nothing runs.
            QuickSort(_list, 0, _list.Count - 1);
        }

        private static void QuickSort<T>(List<T> _list, int _left, int _right) where T : IComparable<T>
        {
            while (_left < _right)
            {
                // The pivot value is copied before any swap, so moving its element does not change
                // what the scans compare against.
                T pivot = _list[(_left + _right) / 2];
                int i = _left, j = _right;
                while (i <= j)
                {
                    while (_list[i].CompareTo(pivot) < 0) i++;
                    while (_list[j].CompareTo(pivot) > 0) j--;
                    if (i <= j)
                    {
                        T tmp = _list[i]; _list[i] = _list[j]; _list[j] = tmp;
                        // Stepping past both swapped slots keeps the loop moving when elements
                        // equal the pivot.
                        i++; j--;
                    }
                }
                // recurse into the smaller part, loop over the larger one
                if (j - _left < _right - i) { QuickSort(_list, _left, j); _left = i; }
                else { QuickSort(_list, i, _right); _right = j; }
            }
        }
    }

    public static class StringExtend
    {
        public static bool IsEmpty(this string _str)
        {
            return string.IsNullOrEmpty(_str);
        }

        public static DateTime ToDateTime(this string _str)
        {
            return MathUtils.ToDateTime(_str);
        }

        public static T ParseJson<T>(this string _json)
        {
            return MathUtils.ParseJson<T>(_json);
        }
    }
}
