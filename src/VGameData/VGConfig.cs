using System.Collections.Generic;
using HFramework;
using UnityEngine;

namespace VGameData
{
    // The game's settings: the server's config list (key, value) read with a default when a key is not given.
    public partial class VGConfig : Singleton<VGConfig>
    {
        private Dictionary<string, string> m_configDic = new Dictionary<string, string>();

        public static string AppVersion
        {
            get { return Application.version; }
        }

        public void Set(string _key, string _value)
        {
            m_configDic[_key] = _value;
        }

        public object Get(string _key, object _default = null)
        {
            string value;
            if (m_configDic.TryGetValue(_key, out value))
                return value;
            return _default;
        }

        public int GetInt(string _key, int _default)
        {
            string value;
            if (m_configDic.TryGetValue(_key, out value))
                return value.ToInt();
            return _default;
        }
    }
}
