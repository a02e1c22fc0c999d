// Stand-in for Unity (UnityEngine): Animator — states registered by the host with a clip length and one animation event.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Play(state) starts the state's clip; after its length (divided by speed) of game time the
    /// clip's event method is called on every component of the object that has it, with the int
    /// argument if the method takes one. Clips do not loop; deactivating the object resets the state.
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class Clip
        {
            public float length;
            public string eventMethod;
            public int eventArg;
        }

        Dictionary<string, Clip> _clips;
        [NonSerialized] Clip _playing;
        [NonSerialized] float _elapsed;

        public float speed = 1f;

        /// <summary>Stand-in only: registers a state, its clip length and its event.</summary>
        public void AddClip(string state, float length, string eventMethod = null, int eventArg = 0)
        {
            if (_clips == null)
                _clips = new Dictionary<string, Clip>();
            _clips[state] = new Clip { length = length, eventMethod = eventMethod, eventArg = eventArg };
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Clip clip = null;
            if (_clips != null)
                _clips.TryGetValue(stateName, out clip);
            _playing = clip != null && clip.eventMethod != null ? clip : null;
            _elapsed = clip == null || float.IsInfinity(normalizedTime) ? 0f : Math.Max(0f, normalizedTime) * clip.length;
        }

        internal void ResetState() => _playing = null;

        internal void Tick(float dt)
        {
            if (_playing == null)
                return;
            _elapsed += dt * speed;
            if (_elapsed + 1e-5f < _playing.length)
                return;
            Clip clip = _playing;
            _playing = null;
            foreach (Component c in gameObject.components.ToArray())
            {
                MethodInfo m = Life.Find(c.GetType(), clip.eventMethod, true);
                if (m != null)
                    Life.Invoke(m, c, m.GetParameters().Length == 1 ? new object[] { clip.eventArg } : null);
            }
        }
    }
}
