// Plain stand-in for Unity's audio: a clip is a blank placeholder (the sound files are missing),
// a source keeps its clip, volume and playing state; there is no sound device.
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

        /// <summary>Stand-in only, not Unity API: the clip of the last PlayOneShot, as nothing is heard.</summary>
        public AudioClip lastOneShot;

        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
