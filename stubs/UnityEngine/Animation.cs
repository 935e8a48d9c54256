// Stand-in for the Unity engine's legacy Animation (states made on first use, play, cross-fade,
// blend, queue, stop, weights, wrap modes, layers, speed and clip events) and for the Animator's
// state, triggers and bools. Nothing is drawn; the states' times and weights are what the scripts
// and the root-motion stand-in read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
        public float length = 1;
        // The root motion the clip carries, per second, in the character's local space.
        public Vector3 averageSpeed;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class AnimationState
    {
        internal Animation owner;
        WrapMode explicitWrap;
        public string name;
        public AnimationClip clip;
        public int layer;
        public float speed = 1;
        public float weight;
        public float time;
        public bool enabled;
        internal float targetWeight, fadeRate;
        internal bool stopWhenFaded;

        public WrapMode wrapMode
        {
            get => explicitWrap != WrapMode.Default ? explicitWrap : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
            set => explicitWrap = value;
        }

        public float length => clip.length;
        public float normalizedTime { get => time / length; set => time = value * length; }

        internal void Start(float fromWeight)
        {
            if (!enabled) { time = 0; weight = fromWeight; }
            enabled = true;
            stopWhenFaded = false;
        }

        internal void FadeTo(float target, float fadeLength, bool stopAtZero)
        {
            targetWeight = target;
            fadeRate = fadeLength > 0 ? 1 / fadeLength : float.MaxValue;
            stopWhenFaded = stopAtZero;
        }

        public override string ToString() =>
            name + (enabled ? " playing" : " stopped") + (weight > 0 && weight < 1 ? " at weight " + weight.ToString("0.##") : "");

        internal void Stop()
        {
            enabled = false;
            weight = targetWeight = 0;
            time = 0;
        }
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        List<(string name, float fade)> queue = new List<(string, float)>();
        public AnimationClip clip;
        public WrapMode wrapMode;

        AnimationState State(string name)
        {
            // An unknown name makes a new state holding a fresh clip of that name, so this indexer
            // and GetClip never give null here, whereas Unity's give null for a name with no clip.
            AnimationState s = states.FirstOrDefault(x => x.name == name);
            if (s == null)
            {
                s = new AnimationState { owner = this, name = name, clip = new AnimationClip { name = name } };
                states.Add(s);
            }
            return s;
        }

        public AnimationState this[string name] => State(name);
        public AnimationClip GetClip(string name) => State(name).clip;

        // Stops the other states of the same layer; a state already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            foreach (AnimationState o in states.Where(o => o != s && o.layer == s.layer)) o.Stop();
            s.Start(1);
            s.weight = 1;
            s.FadeTo(1, 0, false);
            // This Play always returns true, even for a name with no clip, whereas Unity's returns
            // false when the animation cannot be played.
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            AnimationState s = State(animation);
            foreach (AnimationState o in states.Where(o => o != s && o.layer == s.layer && o.enabled)) o.FadeTo(0, fadeLength, true);
            s.Start(0);
            s.FadeTo(1, fadeLength, false);
        }

        public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f)
        {
            AnimationState s = State(animation);
            s.Start(0);
            s.FadeTo(targetWeight, fadeLength, false);
        }

        // Queued animations start once nothing else is playing.
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
        {
            queue.Add((animation, fadeLength));
            return State(animation);
        }

        public AnimationState PlayQueued(string animation)
        {
            queue.Add((animation, 0));
            return State(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in states) s.Stop();
            queue.Clear();
        }

        public void SyncLayer(int layer)
        {
            var playing = states.Where(s => s.enabled && s.layer == layer).ToList();
            if (playing.Count == 0) return;
            float t = playing.OrderByDescending(s => s.weight).First().normalizedTime;
            foreach (AnimationState s in playing) s.normalizedTime = t;
        }

        internal IEnumerable<AnimationState> Playing => states.Where(s => s.enabled);

        internal void Tick(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states.Where(s => s.enabled).ToList())
            {
                float before = s.time;
                s.time += dt * s.speed;
                foreach (AnimationEvent e in s.clip.events.Where(e => Crossed(before, s.time, e.time, s.length)).ToList())
                    gameObject.SendMessage(e.functionName);
                WrapMode mode = s.wrapMode;
                if (mode == WrapMode.Loop) s.time = Mathf.Repeat(s.time, s.length);
                else if (mode == WrapMode.PingPong) { if (s.time > 2 * s.length) s.time = Mathf.Repeat(s.time, 2 * s.length); }
                else if (mode == WrapMode.ClampForever) s.time = Mathf.Min(s.time, s.length);
                else if (s.time >= s.length) { s.Stop(); continue; }
                s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
                if (s.stopWhenFaded && s.weight <= 0) s.Stop();
            }
            if (queue.Count > 0 && !states.Any(s => s.enabled))
            {
                var next = queue[0];
                queue.RemoveAt(0);
                if (next.fade > 0) CrossFade(next.name, next.fade); else Play(next.name);
            }
        }

        static bool Crossed(float before, float after, float at, float length)
        {
            if (after - before >= length) return true;
            float a = Mathf.Repeat(before, length), b = a + (after - before);
            return a < at && at <= b || a < at + length && at + length <= b;
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animation)base.CloneFor(owner);
            copy.states = new List<AnimationState>();
            copy.queue = new List<(string, float)>();
            foreach (AnimationState s in states)
            {
                AnimationState c = copy.State(s.name);
                c.clip = s.clip;
                c.layer = s.layer;
                c.speed = s.speed;
                c.wrapMode = s.wrapMode;
            }
            return copy;
        }
    }

    public class Animator : Behaviour
    {
        string state;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();

        /// <summary>
        /// Play only records the name here and nothing reads it back, whereas Unity's Animator
        /// switches to that state of its controller.
        /// </summary>
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// Triggers are only collected here and never consumed, whereas Unity resets a trigger once
        /// a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Animator)base.CloneFor(owner);
            copy.bools = new Dictionary<string, bool>(bools);
            copy.triggers = new HashSet<string>(triggers);
            return copy;
        }
    }
}
