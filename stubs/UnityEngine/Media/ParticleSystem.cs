// Stand-in for Unity's ParticleSystem and its modules (UnityEngine): nothing is drawn; play state, time and the live particle count follow the main, emission and shape settings in game time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxCurve size = 1, life = 5, rate = 10;
        float dur = 5, radius = 1, t, emitEnd = float.PositiveInfinity, cleared;
        bool looping = true, awake = true;
        int state; // 0 stopped, 1 playing, 2 paused

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve(v);
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve startSize { get => ps.size; set => ps.size = value; }
            public MinMaxCurve startLifetime { get => ps.life; set => ps.life = value; }
            public float duration { get => ps.dur; set => ps.dur = value; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
            public bool playOnAwake { get => ps.awake; set => ps.awake = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float radius { get => ps.radius; set => ps.radius = value; }
        }

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public float startSize { get => size.constant; set => size = value; }
        public bool loop { get => looping; set => looping = value; }

        float EmitEnd => looping ? emitEnd : Mathf.Min(emitEnd, dur);
        public bool isPlaying => state == 1;
        public bool isStopped => state == 0;
        public bool isEmitting => state == 1 && t < EmitEnd;
        public float time => looping ? t % dur : Mathf.Min(t, dur);
        /// <summary>
        /// An estimate from time alone: with rate 10 and lifetime 5, t = 2 gives 20, and from t = 5
        /// on it holds at 50; unlike Unity, there is no maxParticles cap.
        /// </summary>
        public int particleCount =>
            (int)Mathf.Max(0, rate.constant * (Mathf.Min(t, EmitEnd) - Mathf.Max(t - life.constant, cleared)));

        // As in Unity, these act on the child systems too.
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.Begin(); }
        public void Pause() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p.state == 1) p.state = 2; }
        public void Clear() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.cleared = p.t; }
        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p.state != 0) p.emitEnd = Mathf.Min(p.emitEnd, p.t);
                p.state = 0;
            }
        }

        void Begin()
        {
            if (state == 0) { t = cleared = 0; emitEnd = float.PositiveInfinity; }
            state = 1;
        }

        internal override void EngineUpdate()
        {
            if (state == 2 || state == 0 && particleCount == 0) return;
            t += Time.deltaTime;
            if (state == 1 && !isEmitting && particleCount == 0) state = 0;
        }

        internal override void EngineEnable() { if (awake) Begin(); }
        internal override void EngineDisable() { state = 0; cleared = t; }
    }
}
