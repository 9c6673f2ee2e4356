// Stand-in for more of the Unity engine, for the battle field and stage screens: Camera's screen <-> world points
// (the perspective of the lead's WorldToViewportPoint/ScreenPointToRay), Material.SetTexture by property ID, and
// Mesh.CombineMeshes (the stand-in's meshes hold no vertices: a combined mesh keeps the parts it was made of).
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

        // screen.z: the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * screen.z;
            var local = new Vector3((screen.x / Screen.width * 2 - 1) * h * aspect, (screen.y / Screen.height * 2 - 1) * h, screen.z);
            return transform.position + transform.rotation * local;
        }
    }

    public partial class Material
    {
        public void SetTexture(int nameID, Texture value) => m_properties[nameID] = value;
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
