// Stand-in for Unity's Standard Assets image effects: BloomOptimized, the glow of a camera's bright parts, on while the
// component is enabled. Nothing is rendered here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
    }
}
