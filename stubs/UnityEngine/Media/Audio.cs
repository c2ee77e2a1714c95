// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): no sound is played; isPlaying and time follow the clip's length in unscaled game time, as Unity's audio clock ignores timeScale.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, maxDistance = 500;
        public bool loop, mute, playOnAwake = true;
        float p = 1, start, pos, oneShotEnd = float.NegativeInfinity;
        int state; // 0 stopped, 1 playing, 2 paused

        static float Now => Time.unscaledTime;
        float Raw => state == 1 ? pos + (Now - start) * p : pos;

        public float pitch { get => p; set { pos = Raw; start = Now; p = value; } }
        public float time
        {
            get { float l = clip != null ? clip.length : 0; return loop && l > 0 ? Raw % l : Mathf.Min(Raw, l); }
            set { pos = value; start = Now; }
        }
        public bool isPlaying => Now < oneShotEnd || state == 1 && clip != null && (loop || Raw < clip.length);

        // As in Unity, Play on a source with no clip plays nothing.
        public void Play() { state = clip != null ? 1 : 0; pos = 0; start = Now; }
        public void Stop() { state = 0; pos = 0; oneShotEnd = float.NegativeInfinity; }
        public void Pause() { if (state == 1) { pos = Raw; state = 2; } }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + c.length / p);
        }

        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    using System.Collections.Generic;

    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        // Stand-in: the snapshot last transitioned to, read by hosts and tests.
        public AudioMixerSnapshot activeSnapshot { get; internal set; }
        /// <summary>
        /// Stores any name and returns true; Unity returns false for a name that is not an exposed
        /// parameter.
        /// </summary>
        public bool SetFloat(string n, float v) { values[n] = v; return true; }
        public bool GetFloat(string n, out float v) => values.TryGetValue(n, out v);
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer audioMixer) { this.audioMixer = audioMixer; }
        public AudioMixer audioMixer { get; }
        /// <summary>
        /// Only records the snapshot; unlike Unity, no value blends toward it, and timeToReach is
        /// ignored.
        /// </summary>
        public void TransitionTo(float timeToReach) => audioMixer.activeSnapshot = this;
    }
}
