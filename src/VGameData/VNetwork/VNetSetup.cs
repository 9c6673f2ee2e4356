using UnityEngine;

namespace VGameData
{
    // The build's version range and package, as the player reports them (Application.version / identifier).
    public static class VNetSetup
    {
        public static string MinVersion
        {
            get { return Application.version; }
        }

        public static string MaxVersion
        {
            get { return Application.version; }
        }

        public static string PackageName
        {
            get { return Application.identifier; }
        }
    }
}
