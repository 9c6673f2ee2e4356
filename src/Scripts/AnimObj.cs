/*
 * Wraps a character's root transform together with either a Mecanim Animator or a legacy Animation
 * component. It gives callers one set of play, speed, parameter and state-query methods, each
 * routed to whichever of the two is present. Most methods check for the component they need and do
 * nothing, or return a neutral value such as false, 1 or 0, when it is null. Creat builds an
 * Animator-backed instance, while SetAnimator, SetAnimation and SetChangeAnimation attach
 * components later. The object also owns one lazily created emotion icon, which ShowEmotion
 * positions and retextures and HideEmotion deactivates.
 */
using System;
using System.Linq;
using UnityEngine;

public class AnimObj
{
    /// <summary>
    /// Root of the character; the model itself is expected as child 0, which ChildLocalPosition,
    /// Creat and SetAnimator all read through GetChild(0).
    /// </summary>
    public Transform _trans;
    protected Animator _anim;
    protected Animation _animation;
    public Animation _wingAnim;
    public Transform[] _weaponTrans;
    /// <summary>
    /// When non-null, HitMotion and PlayOverrideMotion swap clips through this controller instead
    /// of playing legacy clips by name.
    /// </summary>
    public AnimatorOverrideController _overrideAnim;

    public SkinnedMeshRenderer shadowRenderer;
    public SkinnedMeshRenderer _meshRenderer;

    public string _resName;

    /// <summary>
    /// Stays null until the first successful ShowEmotion and is reused after that, so HideEmotion
    /// does nothing before any emotion has been shown.
    /// </summary>
    Ef_ani_loop_simple emotionMark = null;

    public int id;

    public Color baseColor;
	
    /// <summary>
    /// Returns an empty string instead of touching a missing transform; gameObject and position
    /// below have no such guard.
    /// </summary>
    public string name
    {
        get
        {
            if (_trans == null)
                return string.Empty;
            return _trans.name;
        }
    }

    public GameObject gameObject
    {
        get
        {
            return _trans.gameObject;
        }
    }

    public bool HasAnimator
    {
        get 
        {
            return _anim != null;
        }
    }

    public bool HasAnimation
    {
        get
        {
            return _animation != null;
        }
    }

    /// <summary>
    /// Moves the model relative to the root by reading and writing the first child's local
    /// position, leaving _trans itself in place.
    /// </summary>
    public Vector3 ChildLocalPosition
    {
        get
        {
            return _trans.GetChild(0).localPosition;
        }
        set
        {
            _trans.GetChild(0).localPosition = value;
        }
    }
    /// <summary>
    /// Reference comparison that tells whether the given Animator is the one this wrapper drives.
    /// </summary>
    public bool EqualAnimator(Animator _rhsAnim)
    {
        return _anim == _rhsAnim;
    }

    /// <summary>
    /// 애니메이터 기반의 유닛 컨트롤
    /// </summary>
    /// <param name="_trans"></param>
    /// <param name="_anim"></param>
    /// <returns></returns>
    public static AnimObj Creat(Transform _trans, Animator _anim)
    {
        // Requires _trans.GetChild(0) to have a direct child named "body" that carries a
        // SkinnedMeshRenderer.
        AnimObj _modelObj = new AnimObj();
        _modelObj._trans = _trans;
        Transform body = _trans.GetChild(0).Find("body");
        _modelObj._meshRenderer = (SkinnedMeshRenderer)body.GetComponent<SkinnedMeshRenderer>();
        _modelObj._anim = _anim;
        // Wraps the animator's current controller so that HitMotion and PlayOverrideMotion have an
        // override target; this method does not assign it to _anim.
        _modelObj._overrideAnim = new AnimatorOverrideController(_anim.runtimeAnimatorController);
        return _modelObj;
    }

    public void SetAnimator(string weaponType)
    {
        // Replaces any Animator stored earlier with the one on the first child, then loads the
        // base controller from Resources at "Animator/" followed by the weapon type string.
        _anim = (Animator)_trans.GetChild(0).GetComponent<Animator>();
        RuntimeAnimatorController _runTime = Resources.Load("Animator/"+weaponType) as RuntimeAnimatorController;
        _overrideAnim = new AnimatorOverrideController(_runTime);
        // The override wrapper, not the raw controller, is assigned, so clip swaps made later
        // through _overrideAnim affect this animator.
        _anim.runtimeAnimatorController = _overrideAnim;
    }

    public void SetAnimation(Transform trans)
    {
        _animation = (Animation)trans.GetComponent(typeof(Animation));
    }

    public void SetChangeAnimation(Animation _anim)
    {
        _animation = _anim;
    }

    public bool IsPlayingAnimation(string _name)
    {
        if (_animation != null)
        {
            return _animation.IsPlaying(_name);
        }
        return false;
    }

    public void LookTarget(float _value, Vector3 _targetPos)
    {
        if (_anim != null)
        {
            // Unity applies look-at position and weight only during the animator's IK pass; calls
            // made outside it have no visible effect.
            _anim.SetLookAtPosition(_targetPos);
            _anim.SetLookAtWeight(_value);
        }
    }

    public float GetAnimSpeed()
    {
        if (_anim != null)
        {
            return _anim.speed;
        }
        // Falls back to 1, normal speed, when there is no Animator, so callers that scale timings
        // by this value get them unchanged.
        return 1.0f;
    }

    public Vector3 position
    {
        get
        {
            return _trans.position;
        }
        set
        {
            _trans.position = value;
        }
    }

    public void SetAnimSpeed(float speed)
    {
        if (_anim != null)
        {
            _anim.speed = speed;
        }
    }

    public void SetAnimSpeed(string animKey, float speed)
    {
        if(_animation != null)
        {
            // The clip is looked up first because the Animation indexer yields null for an unknown
            // name, and setting speed on that would throw.
            AnimationClip clip = _animation.GetClip(animKey);
            if (clip == null)
                return;
            
            _animation[animKey].speed = speed;
        }
    }

    public void SetAnimLayer(string animKey, int val)
    {
        if (_animation != null)
        {
            _animation[animKey].layer = val;
        }
    }

    public bool GetAnimBool(int animHash)
    {
        if (_anim != null)
        {
            return _anim.GetBool(animHash);
        }
        return false;
    }

    public bool GetAnimBool(string animName)
    {
        if (_anim != null)
        {
            return _anim.GetBool(animName);
        }
        return false;
    }

    public void SetAnimBool(int id, bool value)
    {
        if(_anim != null)
        {
            _anim.SetBool(id, value);
        }
    }

    public void SetAnimFloat(int animKey, float value)
    {
        if(_anim != null)
        {
            _anim.SetFloat(animKey, value);
        }
    }

    public bool IsInTransition(int layer)
    {
        if(_anim != null)
        {
            return _anim.IsInTransition(layer);
        }
        return false;
    }

    /// <summary>
    /// The legacy Animation takes priority, and only three hashes map to legacy clips there; any
    /// other hash does nothing on that path.
    /// </summary>
    public void CrossFadeAnimation(int _animHash, float _duration = 0.1f)
    {
        if(_animation != null)
        {
            // Chain for an attack: "Attack" plays at full speed, then "Attack_i" is queued at 0.6
            // speed and "Idle2" at 0.2 speed, so the unit settles into a slowed idle.
            if (_animHash == Hash.anim_attack)
            {
				 
                _animation.Play("Attack");
                AnimationState _state = _animation.PlayQueued("Attack_i");
                _state.speed = 0.6f;
                _state = _animation.PlayQueued("Idle2");
                _state.speed = 0.2f;
            }
            else if (_animHash == Hash.anim_Skill)
            {
				 
                // The skill chain runs only when a "Skill" clip exists; otherwise nothing is
                // played.
                if(_animation.GetClip("Skill") != null)
                {
                    _animation.Play("Skill");
                    AnimationState _state = _animation.PlayQueued("Skill_i");
                    _state.speed = 0.6f;
                    _state = _animation.PlayQueued("Idle2");
                    _state.speed = 0.2f;
                }
            }
            else if (_animHash == Hash.anim_move1)
            {
                _animation.Play("Move1");
            }
        }
        else if (_anim != null)
        {
            // Reached only when no legacy Animation is set, and it blends over a fixed 0.1
            // seconds.
            _anim.CrossFade(_animHash, 0.1f);
        }
    }
   
    /// <summary>
    /// Jumps to the state at once with Play, or blends over 0.1 seconds when _crossFade is true;
    /// does nothing without an Animator.
    /// </summary>
    public void PlayAnimation(int _hash, bool _crossFade = false)
    {
        if (_anim != null)
        {
            if (!_crossFade)
            {
                _anim.Play(_hash);
            }
            else
            {
                _anim.CrossFade(_hash, 0.1f);
            }
        }
    }

    /// <summary>
    /// With an override controller, clip _a is replaced by _b and state _hash is restarted so the
    /// swapped clip plays. Otherwise the legacy clip _clipName plays, followed by "Idle2" queued at
    /// 0.2 speed. With no override controller and an empty name, nothing happens.
    /// </summary>
    public void HitMotion(AnimationClip _a, AnimationClip _b, int _hash, string _clipName)
    {
        if (_overrideAnim != null)
        {
            _overrideAnim[_a] = _b;
            _anim.Play(_hash);
        }
        else if(!string.IsNullOrEmpty(_clipName))
        {
            _animation.Play(_clipName);
            AnimationState _state = _animation.PlayQueued("Idle2");
            _state.speed = 0.2f;
        }
    }

    /// <summary>
    /// _b는 비워놓을 수도 있따.
    /// </summary>
    /// <param name="_a"></param>
    /// <param name="_b"></param>
    /// <param name="_hash"></param>
    /// <param name="_clipName"></param>
    public void PlayOverrideMotion(AnimationClip _a, AnimationClip _b, int _hash, string _clipName = null)
    {
        // Same routing as HitMotion, but without the queued idle. Setting an override entry to
        // null makes the controller fall back to the original clip _a.
        if (_overrideAnim != null)
        {
            _overrideAnim[_a] = _b;
            _anim.Play(_hash);
        }
        else if (!string.IsNullOrEmpty(_clipName))
        {
            _animation.Play(_clipName);
        }
    }

    /// <summary>
    /// The Animator path plays the state by name. The legacy path substitutes "Attack_i" when no
    /// clip has the requested name.
    /// </summary>
    public void PlayAnimation(string _name)
    {
        if (_anim != null)
        {
            _anim.Play(_name);
        }
        else
        {
            AnimationClip clip = _animation.GetClip(_name);
            if(clip == null)
            {
                _animation.Play("Attack_i");
            }
            else
            {
                _animation.Play(_name);
            }
        }
    }

    /// <summary>
    /// Stopping means switching to the "Idle1" state or clip, not halting playback.
    /// </summary>
    public void StopAnimation()
    {
        if (_anim != null)
        {
            _anim.Play("Idle1");
        }
        else
        {
            _animation.Play("Idle1");
        }
    }

    public bool IsIdleAnim()
    {
        if (_animation != null)
        {
			 
            // A legacy Animation counts as idle when it plays nothing at all, or when any of
            // "Idle", "Idle1" or "Idle2" is playing.
            if (_animation.isPlaying == false)
                return true;
            else return _animation.IsPlaying("Idle2") || _animation.IsPlaying("Idle1") || _animation.IsPlaying("Idle");
        }
        else if (_anim != null)
        {
            // The Animator path compares the base layer's current short-name hash with the two
            // idle hashes.
            return CurrentAnimationStateHash() == Hash.animKey_idle || CurrentAnimationStateHash() == Hash.animKey_idle2;
        }
        return false;
    }

    /// <summary>
    /// Return codes: on the legacy path, Hash.anim_attack or Hash.anim_hit only for the "Attack" or
    /// "Hit" clips and 0 for anything else; on the Animator path, the base layer's shortNameHash;
    /// -1 when neither component exists.
    /// </summary>
    public int CurrentAnimationStateHash()
    {
        if (_animation != null)
        {
            if (_animation.IsPlaying("Attack"))
            {
                return Hash.anim_attack;
            }
            else if (_animation.IsPlaying("Hit"))
            {
                return Hash.anim_hit;
            }
            return 0;
        }
        else if (_anim != null)
        {
            return this._anim.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }
        return -1;
    }

    /// <summary>
    /// Both components are updated independently, so an object with both gets the legacy clip
    /// change and the Animator's moveMode bool together.
    /// </summary>
    public void PlayingMoveAnim(bool isEnable, bool _battleMove = false)
    {
        if(_animation != null)
        {
            if (isEnable)
            {
                _animation.Play("Move1");
            }
            else
            {
                _animation.CrossFade("Idle2", 0.1f);
            }
        }

        if (_anim != null)
        {
            _anim.SetBool(Hash.animKey_moveMode, isEnable);
            if (_battleMove && isEnable)
            {
                // Battle moves additionally blend straight into anim_move2 when movement starts;
                // stopping only clears the bool.
                _anim.CrossFade(Hash.anim_move2, 0.1f);
            }
        }
    }
    /// <summary>
    /// 현재 이동상태 여부
    /// </summary>
    public bool isMoving
    {
        // Reads only the Animator's moveMode bool, so it is false for any object without an
        // Animator.
        get
        {
            if (_anim == null)
                return false;
            return _anim.GetBool(Hash.animKey_moveMode);
        }
    }

    /// <summary>
    /// The legacy path reports 0. The Animator path returns the length in seconds of the current
    /// base-layer state.
    /// </summary>
    public float GetCurrentAnimLength()
    {
        if (HasAnimation)
        {
            return 0;
        }
        else if(HasAnimator)
        {
            return _anim.GetCurrentAnimatorStateInfo(0).length;
        }
        return 0;
    }

    public void ShowEmotion(string name)
    {
        if(string.IsNullOrEmpty(name))
            return;

        // On first use the prefab is loaded and instantiated, and the component is taken from the
        // instance's first child.
        if(emotionMark == null)
        {
            GameObject _effect = Resources.Load("UI/icon_emotion") as GameObject;
            if (_effect == null)
            {
                Debug.LogWarning("emotiron prefab has not founded");
                return;
            }
             
            Transform _effectTrans = GameObject.Instantiate(_effect.transform) as Transform;
            emotionMark = _effectTrans.GetChild(0).GetComponent<Ef_ani_loop_simple>();
        }

        // Still null if that child lacks the component; nothing is shown, and the next call tries
        // to instantiate again.
        if(emotionMark == null)
            return;

        // Repositioned on every call to 1.2 world units above the character's root.
        emotionMark.transform.position = _trans.position + Vector3.up * 1.2f; 
        // Reading .material gives this renderer its own material instance, so the texture change
        // does not alter the shared material.
        MeshRenderer _meshRenderer  = (MeshRenderer)emotionMark.transform.GetComponent<MeshRenderer>();
        
        Texture _tex = null;
        _tex = Resources.Load("Emotion/" + name) as Texture;
        // A missing texture logs and returns before the mark is activated, leaving the icon's
        // previous texture and visibility as they were.
        if(_tex == null)
        {
            Debug.Log("----- Not found emotions : " + name);
            return;
        }

        _meshRenderer.material.mainTexture = _tex;

        // Any name containing "loop", for example "angry_loop", sets the loop flag; every other
        // name clears it.
        if(name.Contains("loop"))
        {
            emotionMark.loop = true;
        }
        else
        {
            emotionMark.loop = false;
        }
        emotionMark.gameObject.SetActive(true);
    }

    public void HideEmotion(){
        if(emotionMark != null){
            emotionMark.gameObject.SetActive(false);
        }
    }
}
