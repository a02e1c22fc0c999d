// Stand-in for Unity (UnityEngine): AudioClip and AudioSource (no sound; a source counts what it played).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public AudioClip(string name)
        {
            this.name = name;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool loop;
        public AudioClip clip;

        /// <summary>Stand-in only: clips played while not muted (Play and PlayOneShot), and the last one.</summary>
        public int PlayedCount;
        public AudioClip LastPlayed;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Heard(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Heard(clip);
        }

        void Heard(AudioClip played)
        {
            if (mute || played == null)
                return;
            PlayedCount++;
            LastPlayed = played;
        }
    }
}
