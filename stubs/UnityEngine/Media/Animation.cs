// Stand-in for the Unity engine: Animator, RuntimeAnimatorController, AnimatorOverrideController, AnimationClip,
// Avatar and the legacy Animation component. Nothing moves: parameters are kept, Play remembers the
// current state, and a state's normalized time runs on game time over its clip's length (1 s without a clip).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Unlike Unity, where length is read-only and comes from the clip's curves, it can be set
        /// here.
        /// </summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// isLooping can be set here, but in Unity it is read-only and follows the clip's loop
        /// settings.
        /// </summary>
        public bool isLooping { get; set; }
    }

    public class Avatar : Object
    {
        /// <summary>
        /// isValid is always true here, but Unity reports false for an avatar that isn't a valid
        /// Mecanim avatar.
        /// </summary>
        public bool isValid => true;
    }

    /// <summary>A controller asset: the clips it plays and the parameters it declares (the start may fill both).</summary>
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();

        public virtual AnimationClip[] animationClips => clips.ToArray();
        /// <summary>
        /// Parameters is not a member of Unity's RuntimeAnimatorController, which lists only its
        /// clips; here it holds the declared parameters that Animator reads.
        /// </summary>
        public virtual List<AnimatorControllerParameter> Parameters => declared;
    }

    /// <summary>Another controller's states and parameters, with some clips replaced by name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out AnimationClip c) ? c : runtimeAnimatorController?.animationClips.FirstOrDefault(x => x.name == name);
            set => overrides[name] = value;
        }
        public AnimationClip this[AnimationClip clip]
        {
            get => this[clip.name];
            set => this[clip.name] = value;
        }

        public override AnimationClip[] animationClips =>
            (runtimeAnimatorController?.animationClips ?? new AnimationClip[0])
                .Select(c => overrides.TryGetValue(c.name, out AnimationClip o) && o != null ? o : c).ToArray();
        public override List<AnimatorControllerParameter> Parameters => runtimeAnimatorController?.Parameters ?? base.Parameters;
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] Avatar m_Avatar;
        [SerializeField] bool m_ApplyRootMotion;

        readonly Dictionary<string, (AnimatorControllerParameterType type, float value)> values = new Dictionary<string, (AnimatorControllerParameterType, float)>();
        readonly Dictionary<int, (string state, float started)> layers = new Dictionary<int, (string, float)>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; layers.Clear(); }
        }
        public Avatar avatar { get => m_Avatar; set => m_Avatar = value; }
        public bool applyRootMotion { get => m_ApplyRootMotion; set => m_ApplyRootMotion = value; }
        public float speed { get; set; } = 1f;
        public bool isInitialized => m_Controller != null && isActiveAndEnabled;

        // ---- parameters -------------------------------------------------------------------------------
        /// <summary>The controller's declared parameters, then any others that were set.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (AnimatorControllerParameter p in m_Controller?.Parameters ?? new List<AnimatorControllerParameter>())
                    list.Add(Describe(p.name, p.type, values.TryGetValue(p.name, out var v) ? v.value : Default(p)));
                foreach (var kv in values)
                    if (!list.Any(p => p.name == kv.Key)) list.Add(Describe(kv.Key, kv.Value.type, kv.Value.value));
                return list.ToArray();
            }
        }

        static float Default(AnimatorControllerParameter p) =>
            p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1f : 0f;

        static AnimatorControllerParameter Describe(string name, AnimatorControllerParameterType type, float value) => new AnimatorControllerParameter
        {
            name = name,
            type = type,
            defaultFloat = type == AnimatorControllerParameterType.Float ? value : 0f,
            defaultInt = type == AnimatorControllerParameterType.Int ? (int)value : 0,
            defaultBool = type != AnimatorControllerParameterType.Float && type != AnimatorControllerParameterType.Int && value != 0f,
        };

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            // Any non-null name is stored with the setter's type, even one the controller doesn't
            // declare, and a parameter's type changes with the setter used. Unity instead warns
            // that the parameter does not exist and changes nothing.
            if (name != null) values[name] = (type, value);
        }
        float Get(string name)
        {
            if (name != null && values.TryGetValue(name, out var v)) return v.value;
            AnimatorControllerParameter p = m_Controller?.Parameters.FirstOrDefault(x => x.name == name);
            return p == null ? 0f : Default(p);
        }

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => Get(name);
        /// <summary>A trigger stays set (no state machine consumes it here).</summary>
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);

        // ---- states -----------------------------------------------------------------------------------
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (string.IsNullOrEmpty(stateName)) return;
            float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            // A layer of -1 is kept as layer 0, though in Unity -1 plays the first state of that
            // name on any layer. Any non-empty name is stored, even one the controller lacks,
            // while Unity warns that the state could not be found.
            layers[Math.Max(0, layer)] = (stateName, Time.time - t * ClipLength(stateName) / Math.Max(0.0001f, speed));
        }

        float ClipLength(string state)
        {
            AnimationClip c = m_Controller?.animationClips.FirstOrDefault(x => x != null && x.name == state);
            return c != null && c.length > 0f ? c.length : 1f;
        }
    }

    /// <summary>The legacy Animation component: clips by name; a played clip ends after its length unless it loops.</summary>
    public class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] WrapMode m_WrapMode;

        AnimationClip playing;
        float startedAt;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

        IEnumerable<AnimationClip> Clips() => m_Animations.Concat(new[] { m_Animation }).Where(c => c != null).Distinct();

        public AnimationClip GetClip(string name) => Clips().FirstOrDefault(c => c.name == name);

        public bool Play() => m_Animation != null && Play(m_Animation.name);
        /// <summary>False when there is no clip of that name, as in Unity.</summary>
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null) return false;
            playing = c;
            startedAt = Time.time;
            return true;
        }
        public void Stop() => playing = null;

        public bool isPlaying => playing != null && IsPlaying(playing.name);
        public bool IsPlaying(string name)
        {
            if (playing == null || playing.name != name || !isActiveAndEnabled) return false;
            WrapMode mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : m_WrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || playing.isLooping) return true;
            if (Time.time - startedAt >= playing.length) { playing = null; return false; }
            return true;
        }
    }
}
