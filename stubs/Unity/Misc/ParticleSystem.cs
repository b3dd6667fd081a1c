// Stand-in for Unity (ParticleSystem): plain replacement written for MystMod's host; not the real code.
namespace UnityEngine
{
    // No particles are drawn: play state and emission settings are stored; starting or stopping writes one log line.
    public sealed class ParticleSystem : Component
    {
        private bool emissionEnabled = true;
        private MinMaxCurve rate = 10f;

        public bool isPlaying { get; private set; } = true;
        public EmissionModule emission => new EmissionModule(this);

        public void Play() { if (!isPlaying) StandIn.Log($"particles {gameObject.name}: play"); isPlaying = true; }
        public void Stop() { if (isPlaying) StandIn.Log($"particles {gameObject.name}: stop"); isPlaying = false; }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
