// Stand-in for the game's servers: the table data and the config the game receives from its server, read from the
// data folder given: Tables/<RowClassName>.json (one JSON list of a table's rows; the file's name is the table name
// AssetManager's indexer takes) and Config.json (one JSON object of the VGConfig key/values). Sent at the game login
// (1225 Load_AssetData, 1201 ResLoadConfigInfo, both as pushes) and as the answer of 1225.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        public const int ErrorNoData = 10022;   // the stand-in's own number: no such table or row

        readonly SortedDictionary<string, string> tables = new SortedDictionary<string, string>(StringComparer.Ordinal);
        readonly SortedDictionary<string, string> config = new SortedDictionary<string, string>(StringComparer.Ordinal);

        void LoadData(string folder)
        {
            if (string.IsNullOrEmpty(folder)) return;
            LoadEvents(folder);
            string tableFolder = Path.Combine(folder, "Tables");
            if (Directory.Exists(tableFolder))
                foreach (string file in Directory.GetFiles(tableFolder, "*.json"))
                    tables[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
            string configFile = Path.Combine(folder, "Config.json");
            if (!File.Exists(configFile)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(configFile)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    if (!p.Name.StartsWith("_"))   // "_note": the file's own remark, no config
                        config[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
        }

        /// <summary>A config value as the game reads it (VGConfig.Get(key, fallback)).</summary>
        int ConfigInt(string key, int fallback) => config.TryGetValue(key, out string v) && int.TryParse(v, out int n) ? n : fallback;
        float ConfigFloat(string key, float fallback) =>
            config.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : fallback;

        readonly Dictionary<string, List<JsonElement>> tableRows = new Dictionary<string, List<JsonElement>>();

        /// <summary>The rows of a table whose column holds the value; all for no column. A table's rows are the game's own in
        /// code (its GameAsset.T_*_Helper's default rows, in the game's assembly that the host and the tests load) and the
        /// data folder's, which the game's SetJsonList adds to them (AssetHelper.Refresh: a row of the same ID replaced).</summary>
        List<JsonElement> TableRows(string table, string column = null, object value = null)
        {
            if (!tableRows.TryGetValue(table, out List<JsonElement> rows))
            {
                Type helper = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("GameAsset." + table + "_Helper")).FirstOrDefault(t => t != null);
                rows = new List<JsonElement>();
                var at = new Dictionary<string, int>();   // a row's ID: its place
                foreach (string json in new[] { (string)helper?.GetMethod("GetJsonList").Invoke(Activator.CreateInstance(helper), null), tables.GetValueOrDefault(table) })
                    if (json != null)
                        using (JsonDocument doc = JsonDocument.Parse(json))
                            foreach (JsonElement row in doc.RootElement.EnumerateArray())
                                if (at.TryGetValue(Col(row, "ID"), out int i)) rows[i] = row.Clone();
                                else { at[Col(row, "ID")] = rows.Count; rows.Add(row.Clone()); }
                lock (tableRows) tableRows[table] = rows;
            }
            if (column == null) return new List<JsonElement>(rows);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return rows.FindAll(row => Col(row, column) == text);
        }

        /// <summary>The first row of a table whose column holds the value given, or null.</summary>
        JsonElement? TableRow(string table, string column, object value) => TableRows(table, column, value).Cast<JsonElement?>().FirstOrDefault();

        JsonElement? TableRow(string table, int id) => TableRow(table, "ID", id);

        /// <summary>A column of a row as text (a number's own text), or null.</summary>
        static string Col(JsonElement row, string column)
        {
            if (!row.TryGetProperty(column, out JsonElement v)) return null;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        static int ColInt(JsonElement row, string column) =>
            (int)double.Parse(Col(row, column) ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>The table data (1225) and the config (1201) pushed at the game login, before any user is loaded.</summary>
        void PushData(Request r)
        {
            Push(r, 1225, w => AssetList(w.Int(0).Str(string.Empty).Str(string.Empty), tables.Keys));
            Push(r, 1201, w => w.List(config, (c, kv) => c.Str(kv.Key).Str(kv.Value)));
        }

        static Writer AssetRecord(Writer w, string name, int type, string json) => w.Record(a => a.Str(name).Int(type).Str(json));

        Writer AssetList(Writer w, ICollection<string> names)
        {
            w.Int(names.Count);
            foreach (string name in names) AssetRecord(w, name, 1, tables[name]);
            return w;
        }

        [Action(1225)] // table data: CmdType 0 all tables; 1 the table StrParam1, its row StrParam2 alone unless 0
        byte[] AssetData(Request r)
        {
            int cmd = r.Int("CmdType");
            string name = r.Str("StrParam1"), id = r.Str("StrParam2");
            r.W.Int(cmd).Str(name).Str(id);
            if (cmd == 0) return AssetList(r.W, tables.Keys).Done();
            if (!tables.ContainsKey(name)) return r.W.Error(ErrorNoData, "NoSuchTable");
            int assetId = int.TryParse(id, out int n) ? n : 0;
            if (assetId == 0) return AssetList(r.W, new[] { name }).Done();
            JsonElement? row = TableRow(name, assetId);
            if (row == null) return r.W.Error(ErrorNoData, "NoSuchRow");
            return AssetRecord(r.W.Int(1), name, 2, row.Value.GetRawText()).Done();
        }
    }
}
