// Stand-in for Unity's Animator and legacy Animation (engine stand-in, stubs/UnityEngine): nothing moves.
// An Animator remembers the last state played or triggered (and its parameters) and reports it as its
// current state, already finished (normalizedTime 1); an Animation plays its clip at once and is done.
// What the controller asset held can be given on the Animator in a view (stand-in fields): "defaultState"
// (entered on enable) and "states": [{ "name", "triggers": [...], "next", "events": [{ "functionName",
// "stringParameter", ... }] }]. A trigger then enters its state; a state entered sends its animation events
// (like Unity's, to the methods of that name on the object's MonoBehaviours) at the animator's next update,
// as the animation has finished at once, and then moves on to its "next" state, if any.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class Avatar : Object { }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float time;

        internal AnimatorStateInfo(string name, float normalized)
        {
            stateName = name ?? string.Empty;
            time = normalized;
        }

        public bool IsName(string name) => name == stateName || (name != null && name.EndsWith("." + stateName));

        public bool IsTag(string tag) => false;

        public float normalizedTime => time;

        /// <summary>
        /// Always 0 here, unlike Unity, which gives the playing state's length in seconds.
        /// </summary>
        public float length => 0f;

        public float speed => 1f;

        public float speedMultiplier => 1f;

        public bool loop => false;

        public int shortNameHash => Animator.StringToHash(stateName);

        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);

        public int nameHash => fullPathHash;

        public int tagHash => 0;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in data for one state of the controller: the triggers that enter it, what follows it, its events.</summary>
        [Serializable]
        public class State
        {
            public string name = string.Empty;
            public string[] triggers = new string[0];
            public string next = string.Empty;
            public AnimationEvent[] events = new AnimationEvent[0];
        }

        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, string> layerStates = new Dictionary<int, string>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly List<State> entered = new List<State>();
        bool enteredDefault;

        /// <summary>Stand-in: the state entered when the animator is enabled (the controller's default state).</summary>
        public string defaultState = string.Empty;

        /// <summary>Stand-in: the controller's states that have triggers, a following state or animation events.</summary>
        public List<State> states = new List<State>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public bool applyRootMotion;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        public bool keepAnimatorControllerStateOnDisable;
        public bool fireEvents = true;
        public bool logWarnings = true;

        /// <summary>The state last played or triggered on the base layer (empty at first): what the stand-in reports.</summary>
        public string CurrentState => layerStates.TryGetValue(0, out var s) ? s : string.Empty;

        /// <summary>Triggers set and not yet reset, in the order they were set.</summary>
        public IEnumerable<string> PendingTriggers => triggers;

        public bool isInitialized => true;

        public bool hasBoundPlayables => runtimeAnimatorController != null;

        public int layerCount => 1;

        public bool isHuman => false;

        public Vector3 deltaPosition => Vector3.zero;

        public Quaternion deltaRotation => Quaternion.identity;

        public static int StringToHash(string name)
        {
            // FNV-1a over the name: stable across runs, like Unity's hash of a state or parameter name.
            unchecked
            {
                uint h = 2166136261;
                foreach (var ch in name ?? string.Empty) { h ^= ch; h *= 16777619; }
                return (int)h;
            }
        }

        void Remember(string state, int layer)
        {
            layerStates[layer < 0 ? 0 : layer] = state ?? string.Empty;
            var data = StateNamed(state);
            if (data != null) entered.Add(data);
        }

        State StateNamed(string name) => states == null || string.IsNullOrEmpty(name) ? null : states.FirstOrDefault(x => x != null && x.name == name);

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(defaultState) && (!enteredDefault || !keepAnimatorControllerStateOnDisable))
            {
                enteredDefault = true;
                Remember(defaultState, 0);
            }
        }

        /// <summary>The animator's update: the states entered since the last one have finished, so their events are sent.</summary>
        void LateUpdate()
        {
            if (entered.Count == 0) return;
            var now = entered.ToArray();
            entered.Clear();
            foreach (var state in now)
            {
                if (destroyed || !isActiveAndEnabled) return;
                foreach (var e in state.events ?? new AnimationEvent[0]) e?.Send(gameObject);
                if (!string.IsNullOrEmpty(state.next) && state.next != state.name && CurrentState == state.name) Remember(state.next, 0);
            }
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        public void Play(string stateName, int layer, float normalizedTime) => Remember(stateName, layer);

        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);

        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);

        /// <summary>
        /// The hash is kept as its decimal text, so CurrentState and IsName see a number, not the
        /// state's name, and the events listed for that state are not sent; Unity instead plays the
        /// state the hash stands for.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => Remember(stateNameHash.ToString(), layer);

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) => Remember(stateName, layer);

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Remember(stateName, -1);

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Remember(stateName, layer);

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Remember(stateName, layer);

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Remember(stateName, -1);

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) => Remember(stateName, layer);

        /// <summary>
        /// A trigger moves the animator at once: into the state that lists it (the trigger is used up), or else
        /// the trigger's name becomes the current state.
        /// </summary>
        public void SetTrigger(string name)
        {
            var target = states?.FirstOrDefault(x => x != null && x.triggers != null && x.triggers.Contains(name));
            if (target != null)
            {
                triggers.Remove(name);
                parameters[StringToHash(name)] = false;
                Remember(target.name, 0);
                return;
            }
            triggers.Add(name);
            parameters[StringToHash(name)] = true;
            Remember(name, 0);
        }

        /// <summary>
        /// Unlike the string overload, the states list is not searched, so a listed trigger given
        /// by id never enters its state; the id's text becomes the current state instead.
        /// </summary>
        public void SetTrigger(int id)
        {
            parameters[id] = true;
            Remember(id.ToString(), 0);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
            parameters[StringToHash(name)] = false;
        }

        public void ResetTrigger(int id) => parameters[id] = false;

        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);

        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        /// <summary>
        /// The damping arguments are ignored and the value is set at once, where Unity moves it
        /// toward the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);

        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo(layerStates.TryGetValue(layerIndex, out var s) ? s : string.Empty, 1f);

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(string.Empty, 0f);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

        /// <summary>
        /// Always false and HasState always true here, where Unity reports real transitions and
        /// gives false for a state the layer does not hold.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        public bool HasState(int layerIndex, int stateID) => true;

        public float GetLayerWeight(int layerIndex) => 1f;

        /// <summary>
        /// Ignored, so GetLayerWeight stays 1, unlike Unity, which stores the weight.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }

        /// <summary>
        /// Always 0 here, where Unity gives -1 for a name that is not a layer.
        /// </summary>
        public int GetLayerIndex(string layerName) => 0;

        public string GetLayerName(int layerIndex) => "Base Layer";

        public void Rebind()
        {
            parameters.Clear();
            layerStates.Clear();
            triggers.Clear();
            entered.Clear();
            if (!string.IsNullOrEmpty(defaultState)) Remember(defaultState, 0);
        }

        public void Update(float deltaTime) { }

        public void StopPlayback() { }

        public void StartPlayback() { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        /// <summary>
        /// Does nothing, so events added at run time are never sent, unlike Unity, which adds them
        /// to the clip.
        /// </summary>
        public void AddEvent(AnimationEvent evt) { }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [Serializable]
    public class AnimationEvent
    {
        [SerializeField] string m_FunctionName = string.Empty;
        [SerializeField] float m_Time;
        [SerializeField] string m_StringParameter = string.Empty;
        [SerializeField] int m_IntParameter;
        [SerializeField] float m_FloatParameter;
        [SerializeField] Object m_ObjectReferenceParameter;
        [SerializeField] SendMessageOptions m_MessageOptions;

        public string functionName { get => m_FunctionName; set => m_FunctionName = value; }
        public float time { get => m_Time; set => m_Time = value; }
        public string stringParameter { get => m_StringParameter; set => m_StringParameter = value; }
        public int intParameter { get => m_IntParameter; set => m_IntParameter = value; }
        public float floatParameter { get => m_FloatParameter; set => m_FloatParameter = value; }
        public Object objectReferenceParameter { get => m_ObjectReferenceParameter; set => m_ObjectReferenceParameter = value; }
        public SendMessageOptions messageOptions { get => m_MessageOptions; set => m_MessageOptions = value; }
        public bool isFiredByAnimator => true;
        public bool isFiredByLegacy => false;

        /// <summary>Calls the event's function on each MonoBehaviour of the object that has it, with the parameter it takes.</summary>
        internal void Send(GameObject target)
        {
            if (target == null || string.IsNullOrEmpty(functionName)) return;
            bool received = false;
            foreach (var mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (var t = mb.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == functionName && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object arg = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (pt == typeof(string)) arg = stringParameter;
                    else if (pt == typeof(float)) arg = floatParameter;
                    else if (pt == typeof(int)) arg = intParameter;
                    else if (pt.IsEnum) arg = Enum.ToObject(pt, intParameter);
                    else if (pt == typeof(AnimationEvent)) arg = this;
                    else if (typeof(Object).IsAssignableFrom(pt)) arg = objectReferenceParameter;
                }
                try { m.Invoke(mb, ps.Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!received && messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError($"AnimationEvent '{functionName}' on animation of '{target.name}' has no receiver!");
        }
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public int layer { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string lastPlayed;

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;
        public AnimationCullingType cullingType;

        /// <summary>The name of the clip last played (empty when none): what the stand-in reports.</summary>
        public string LastPlayed => lastPlayed ?? string.Empty;

        /// <summary>How many times Play was called: each play finishes at once.</summary>
        public int PlayCount { get; private set; }

        /// <summary>Nothing keeps playing: a clip is over as soon as it starts.</summary>
        public bool isPlaying => false;

        public AnimationState this[string name] => State(name);

        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!states.TryGetValue(name, out var s))
            {
                var c = clip != null && clip.name == name ? clip : null;
                states[name] = s = new AnimationState(name, c);
            }
            return s;
        }

        public bool Play() => Play(PlayMode.StopSameLayer);

        public bool Play(PlayMode mode) => Play(clip != null ? clip.name : string.Empty, mode);

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        /// <summary>
        /// Returns true even when no clip has that name, where Unity returns false; an unknown name
        /// still gets an AnimationState with a null clip and length 0.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            lastPlayed = animation ?? string.Empty;
            PlayCount++;
            var s = State(lastPlayed);
            s.normalizedTime = 1f;
            s.time = s.length;
            return true;
        }

        public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }

        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return State(animation); }

        public void CrossFade(string animation) => Play(animation);

        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);

        public void Blend(string animation) => Play(animation);

        public void Blend(string animation, float targetWeight) => Play(animation);

        public void Blend(string animation, float targetWeight, float fadeLength) => Play(animation);

        /// <summary>
        /// Stop, Rewind and Sample do nothing here, as every played state is already at its end.
        /// </summary>
        public void Stop() { }

        public void Stop(string name) { }

        public void Rewind() { }

        public void Rewind(string name) { }

        public void Sample() { }

        public bool IsPlaying(string name) => false;

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState(newName, clip);
        }

        public void RemoveClip(string clipName) => states.Remove(clipName);

        public int GetClipCount() => states.Count;

        public AnimationClip GetClip(string name) => states.TryGetValue(name, out var s) ? s.clip : clip != null && clip.name == name ? clip : null;

        public IEnumerator GetEnumerator() => new List<AnimationState>(states.Values).GetEnumerator();
    }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
}
