// Stand-in for UnityEngine's Animation, AnimationState, AnimationClip, AnimationCurve and Keyframe (no skinning: states only keep time).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
        public AnimationClip() { name = ""; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1, weight;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 0; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        AnimationClip[] clips = new AnimationClip[0];
        string[] clipNames = new string[0];
        Dictionary<string, AnimationState> states;
        [System.NonSerialized] bool started;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new Dictionary<string, AnimationState>();
                if (clip != null) Add(clip, clip.name);
                for (int i = 0; i < clips.Length; i++) Add(clips[i], clipNames[i]);
                return states;
            }
        }

        void Add(AnimationClip c, string n)
        {
            var w = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
            states[n] = new AnimationState { name = n, clip = c, wrapMode = w };
        }

        public AnimationState this[string name] { get { AnimationState s; States.TryGetValue(name, out s); return s; } }

        public void AddClip(AnimationClip c, string newName)
        {
            var l = new List<AnimationClip>(clips) { c };
            var n = new List<string>(clipNames) { newName };
            clips = l.ToArray();
            clipNames = n.ToArray();
            if (states != null) Add(c, newName);
        }

        public bool isPlaying { get { foreach (var s in States.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            started = true;
            var s = this[name];
            if (s == null) return false;
            foreach (var o in States.Values) if (o != s) { o.enabled = false; o.time = 0; }
            s.enabled = true;
            s.weight = 1;
            return true;
        }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void Stop() { started = true; foreach (var s in States.Values) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

        protected internal override void EngineUpdate()
        {
            if (!started)
            {
                started = true;
                if (playAutomatically && !isPlaying) Play();
            }
            foreach (var s in States.Values)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                bool past = s.speed >= 0 ? s.time >= s.length : s.time <= 0;
                if (!past || s.wrapMode == WrapMode.ClampForever) continue;
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
                {
                    if (s.length > 0) s.time = ((s.time % s.length) + s.length) % s.length;
                }
                else { s.enabled = false; s.time = 0; }
            }
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        // Not readonly: Instantiate copies the keys with the curve.
        List<Keyframe> list = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set { list.Clear(); foreach (var k in value ?? new Keyframe[0]) AddKey(k); }
        }
        public int length { get { return list.Count; } }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }
        // Linear between keys, clamped outside them.
        public float Evaluate(float t)
        {
            if (list.Count == 0) return 0;
            if (t <= list[0].time) return list[0].value;
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe a = list[i - 1], b = list[i];
                if (t <= b.time) return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
            }
            return list[list.Count - 1].value;
        }
    }
}
