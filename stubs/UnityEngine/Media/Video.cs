// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): nothing is decoded; a clip plays for its length in game time.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; } // settable in the stand-in so a host or test can make a clip
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public double time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() { isPlaying = false; time = 0; }

        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (isLooping) time -= clip.length; else Stop();
        }

        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() => Stop();
    }
}
