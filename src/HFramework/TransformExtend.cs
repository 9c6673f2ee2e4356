using UnityEngine;

namespace HFramework
{
    // Lookups in a transform's hierarchy.
    public static class TransformExtend
    {
        // The first descendant (depth first) of that name; null if none.
        public static Transform FindChildByRecursive(this Transform _trans, string _name)
        {
            foreach (Transform child in _trans)
            {
                if (child.name == _name)
                    return child;
                Transform found = child.FindChildByRecursive(_name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
