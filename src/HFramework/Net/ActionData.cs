using System;
using System.Collections.Generic;
using System.Globalization;

namespace HFramework.Net
{
	/// <summary>Named values of a request (ActionParam) or of a decoded answer (ActionResult), by their names in any case (the
	/// callers spell one name both ways: "RewardJson", "rewardJson").</summary>
	public abstract class ActionData
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object this[string key]
		{
			get { object value; return values.TryGetValue(key, out value) ? value : null; }
			set { values[key] = value; }
		}

		public bool IsExist(string key)
		{
			return values.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			return Get<T>(key, default(T));
		}

		/// <summary>The value under key as T (converted when stored as another number type), or defaultValue when absent.</summary>
		public T Get<T>(string key, T defaultValue)
		{
			object value;
			if (!values.TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			if (value is T)
			{
				return (T)value;
			}
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type.IsEnum)
			{
				return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public class ActionParam : ActionData
	{
	}

	public class ActionResult : ActionData
	{
	}
}
