// Stand-in for NGUI (Tasharen's Unity UI plug-in): NGUITools.AddChild, RealTime (time that ignores timeScale) and
// Localization. Localization reads NGUI's "Localization" CSV from Resources (a KEY column, then a column per
// language); `language` picks the column (and is kept in PlayerPrefs "Language"); Get answers the key itself
// where the language has no entry.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static partial class NGUITools
{
    public static GameObject AddChild(GameObject parent) => Attach(parent, new GameObject());
    public static GameObject AddChild(GameObject parent, GameObject prefab) => Attach(parent, Object.Instantiate(prefab));

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return go;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}

public partial class RealTime : MonoBehaviour
{
    public static float time => Time.unscaledTime;
    public static float deltaTime => Time.unscaledDeltaTime;
}

public static partial class Localization
{
    static string[] mLanguages;
    static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string mLanguage;
    static int mLanguageIndex = -1;

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage)) Select(PlayerPrefs.GetString("Language", "English"));
            return mLanguage;
        }
        set
        {
            if (mLanguage == value) return;
            Select(value);
            PlayerPrefs.SetString("Language", value);
        }
    }

    static void Select(string value)
    {
        if (mLanguages == null)
        {
            TextAsset csv = Resources.Load<TextAsset>("Localization");
            if (csv != null) LoadCSV(csv.text);
        }
        mLanguage = value;
        mLanguageIndex = mLanguages == null ? -1 : System.Array.IndexOf(mLanguages, value) - 1;
    }

    // NGUI's CSV: fields split by commas, a field in quotes may hold commas, newlines and "" for a quote.
    static void LoadCSV(string text)
    {
        mDictionary.Clear();
        bool header = true;
        foreach (List<string> row in ReadCSV(text))
        {
            if (header) { header = false; mLanguages = row.ToArray(); continue; }
            if (row.Count < 2 || row[0].Length == 0) continue;
            mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
    }

    static IEnumerable<List<string>> ReadCSV(string text)
    {
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\n')
            {
                row.Add(field.ToString().TrimEnd('\r')); field.Clear();
                if (row.Count > 1 || row[0].Length > 0) yield return row;
                row = new List<string>();
            }
            else field.Append(c);
        }
    }

    public static bool Exists(string key)
    {
        if (language == null) return false;
        return mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out string[] vals) && mLanguageIndex < vals.Length && vals[mLanguageIndex].Length > 0;
    }

    public static string Get(string key) => Get(key, true);
    /// <summary>
    /// The warnIfMissing argument is ignored in this stub. NGUI's Localization.Get logs a warning
    /// in the editor for a missing key when it is true. Both answer the key itself.
    /// </summary>
    public static string Get(string key, bool warnIfMissing)
    {
        if (string.IsNullOrEmpty(key)) return null;
        return Exists(key) ? mDictionary[key][mLanguageIndex] : key;
    }
}
