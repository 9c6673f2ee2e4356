// Stand-in for more of the Unity engine, for the battle field and stage screens: Camera.WorldToScreenPoint (the
// lead's WorldToViewportPoint in pixels) and Mesh.CombineMeshes (the stand-in's meshes hold no vertices: a combined
// mesh keeps the parts it was made of).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera
    {
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public partial class Mesh
    {
        public List<CombineInstance> combinedParts { get; } = new List<CombineInstance>();
        public void CombineMeshes(CombineInstance[] combine)
        {
            combinedParts.Clear();
            combinedParts.AddRange(combine);
        }
    }
}
