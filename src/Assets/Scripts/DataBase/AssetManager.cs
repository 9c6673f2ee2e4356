/*
 * Adds a static list of table name strings, shared by all instances.
 */
using System.Collections.Generic;

namespace GameAsset
{
    public partial class AssetManager
    {
        public static List<string> s_tableNameList = new List<string>();
    }
}
