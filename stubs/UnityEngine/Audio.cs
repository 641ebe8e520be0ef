// Plain stand-in for Unity's audio: a clip is a blank placeholder (the sound files are missing),
// a source keeps its clip, volume, playing state and the effects played; there is no sound device.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }

        /// <summary>Stand-in only, not Unity API: each PlayOneShot's clip and volume, in order, as nothing is heard.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volume * volumeScale));
        }
    }
}
