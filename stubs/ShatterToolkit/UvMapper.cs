// Stand-in for the Shatter Toolkit (a Unity asset that splits meshes): UvMapper, the component that gives the new
// faces of a split their texture coordinates. Nothing splits meshes here; a mapper only maps when it is asked.
using System.Collections.Generic;
using UnityEngine;

public abstract class UvMapper : MonoBehaviour
{
    public abstract void Map(IList<Vector3> points, Vector3 planeNormal, out Vector2[] uvsA, out Vector2[] uvsB);
}
