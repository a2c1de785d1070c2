// Stand-in for Unity's Animation, AnimationState and AnimationClip (engine not available here): clips with host-given lengths; Play, CrossFade and Blend record the clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float speed = 1f;
        /// <summary>
        /// Never advanced here, since only Play resets it to zero; Unity moves it on each frame
        /// while the clip plays.
        /// </summary>
        public float time;
        public float length { get { return clip.length; } }

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public static implicit operator bool(AnimationState s) { return s != null; }
    }

    public class Animation : Behaviour
    {
        AnimationClip[] m_Clips = new AnimationClip[0];
        string[] m_Names = new string[0];
        AnimationClip m_Clip;

        // States are not copied by Instantiate: a clone builds its own from the clips.
        [NonSerialized] Dictionary<string, AnimationState> m_States;

        public string playing { get; private set; }
        public string blending { get; private set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips = Append(m_Clips, clip);
            m_Names = Append(m_Names, newName);
            States[newName] = new AnimationState(clip, newName);
        }

        static T[] Append<T>(T[] a, T item) { T[] b = new T[a.Length + 1]; a.CopyTo(b, 0); b[a.Length] = item; return b; }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < m_Clips.Length; i++) m_States[m_Names[i]] = new AnimationState(m_Clips[i], m_Names[i]);
                }
                return m_States;
            }
        }

        public AnimationState this[string name]
        {
            get { AnimationState s; return name != null && States.TryGetValue(name, out s) ? s : null; }
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            s.time = 0f;
            playing = animation;
            return true;
        }
        /// <summary>
        /// Switches playing at once, without the fade Unity performs.
        /// </summary>
        public void CrossFade(string animation) { if (this[animation] != null) playing = animation; }
        /// <summary>
        /// targetWeight is ignored; only the name is recorded in blending.
        /// </summary>
        public void Blend(string animation, float targetWeight) { if (this[animation] != null) blending = animation; }
    }
}
