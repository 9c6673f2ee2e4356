using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace HFramework
{
    // Conversions of packet / table column values and the JSON form of the game's data.
    public static class MathUtils
    {
        // lists and objects that a constructor fills are replaced by the JSON's, not added to
        private static readonly JsonSerializerSettings s_parseSettings =
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        // the engine's structs (Vector3 ...) written as their fields, x, y, z, as Unity writes them (their normalized loops)
        private static readonly JsonSerializerSettings s_writeSettings =
            new JsonSerializerSettings { ContractResolver = new EngineStructFields() };

        private sealed class EngineStructFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type _type)
            {
                if (_type.IsValueType && _type.Namespace == "UnityEngine")
                    return _type.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
                return base.GetSerializableMembers(_type);
            }
        }

        public static int ToInt(object _value) { return _value.ToInt(); }
        public static long ToLong(object _value) { return _value.ToLong(); }
        public static float ToFloat(object _value) { return _value.ToFloat(); }
        public static string ToNotNullString(object _value) { return _value.ToNotNullString(); }

        // A date column comes as a DateTime, a date string ("2016-12-16 10:00:00") or a unix timestamp in seconds.
        public static DateTime ToDateTime(object _value)
        {
            if (_value == null) return DateTime.MinValue;
            if (_value is DateTime dt) return dt;
            if (_value is string s)
            {
                if (s.Length == 0) return DateTime.MinValue;
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime parsed)) return parsed;
                return long.TryParse(s, out long stamp) ? NetTimeUtil.TimeFromTimestamp(stamp) : DateTime.MinValue;
            }
            return NetTimeUtil.TimeFromTimestamp(_value.ToLong());
        }

        public static string ToJson<T>(T _obj)
        {
            return JsonConvert.SerializeObject(_obj, s_writeSettings);
        }

        public static T ParseJson<T>(string _json)
        {
            return JsonConvert.DeserializeObject<T>(_json, s_parseSettings);
        }
    }
}
