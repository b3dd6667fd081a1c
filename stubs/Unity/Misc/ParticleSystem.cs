// Stand-in for Unity (ParticleSystem): plain replacement written for MystMod's host; not the real code.
namespace UnityEngine
{
    // No particles are drawn: play state and emission rate are stored; stopping writes one log line.
    public sealed class ParticleSystem : Component
    {
        private MinMaxCurve rate = 10f;

        public bool isPlaying { get; private set; } = true;
        public EmissionModule emission => new EmissionModule(this);

        public void Stop() { if (isPlaying) StandIn.Log($"particles {gameObject.name}: stop"); isPlaying = false; }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
        }

        public struct MinMaxCurve
        {
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve();
        }
    }
}
