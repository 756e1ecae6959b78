// Stand-in for the Unity engine (UnityEngine): Animation with blank clips that only have a length, AnimationState, AnimationCurve.
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank clip: a name and a length in seconds.
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference r) => !ReferenceEquals(r, null);
    }

    public class AnimationState : TrackedReference
    {
        public readonly AnimationClip clip;
        public bool enabled;
        public float time, speed = 1f, weight;
        internal AnimationState(AnimationClip clip) { this.clip = clip; }
        public string name => clip.name;
        public float length => clip.length;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    // A state plays (isPlaying) while its time, advanced by Time.deltaTime * speed each frame, is below the clip's
    // length; then it stops and its time goes back to 0 (wrap mode Once).
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips;
        List<AnimationState> states;

        List<AnimationState> States()
        {
            states ??= new List<AnimationState>();
            if (clip != null) Add(clip);
            if (clips != null) foreach (AnimationClip c in clips) if (c != null) Add(c);
            return states;
        }

        void Add(AnimationClip c)
        {
            foreach (AnimationState s in states) if (s.name == c.name) return;
            states.Add(new AnimationState(c));
        }

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in States()) if (s.name == name) return s; return null; }
        }

        public bool isPlaying { get { foreach (AnimationState s in States()) if (s.enabled) return true; return false; } }

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string name)
        {
            AnimationState st = this[name];
            if (st == null) return false;
            foreach (AnimationState s in states)
                if (s != st) { s.enabled = false; s.time = 0f; }
            if (!st.enabled)
            {
                st.enabled = true;
                st.weight = 1f;
                if (st.time >= st.length) st.time = 0f;
            }
            return true;
        }

        /// <summary>
        /// Empty in this stub, so nothing is applied; Unity's Sample applies the enabled states at
        /// their current times to the object.
        /// </summary>
        public void Sample() { }

        internal override void EngineUpdate()
        {
            if (states == null) return;
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;
    }

    // Linear between keys, clamped at the ends; 1 with no keys.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 1f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // A straight line between two keys in this stub; Unity's curves follow each
                    // key's tangents, so values between keys differ.
                    return b.time > a.time ? a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }
}
