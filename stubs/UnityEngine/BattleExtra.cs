// Stand-in for the Unity engine parts the battle units (AnimObj) use beyond the core: a cross fade to a state by
// hash, and an AnimatorOverrideController made over a controller, whose clips are replaced by clip or by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator
    {
        public void CrossFade(int stateNameHash, float transitionDuration) => Play(stateNameHash);
    }

    public partial class AnimatorOverrideController
    {
        readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public AnimationClip this[string name]
        {
            get => m_overrides.TryGetValue(name, out AnimationClip c) ? c : null;
            set => m_overrides[name] = value;
        }

        public AnimationClip this[AnimationClip clip]
        {
            get => clip == null ? null : this[clip.name];
            set { if (clip != null) this[clip.name] = value; }
        }
    }
}

namespace UnityEngine
{
    // The debug key by name (the units' toon texture by the shader property's id: ui's Material.SetTexture(int)).
    public static partial class Input
    {
        public static bool GetKeyDown(string name) => false;
    }
}
