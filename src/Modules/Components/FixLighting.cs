/*
 * Two particle helpers. CustomParticleEnd waits for its duration, then stops emission on every
 * child particle system and destroys each one after the fade time, so live particles can finish.
 * DetachOnDestroy unparents a particle object and keeps it copying its former root's pose. Once
 * that root is gone, it stops the particles and destroys itself eight seconds later.
 */
using RoR2;
using UnityEngine;

namespace MystMod.Modules.Components
{
    internal class CustomParticleEnd : MonoBehaviour
    {
        /// <summary>
        /// The 99999-second defaults keep the effect running until a caller sets a shorter duration
        /// or calls EndEffect directly.
        /// </summary>
        public float ParticleDuration = 99999;
        public float ParticleFadeTime = 99999;

        private ParticleSystem[] particles;
        private float Stopwatch = 0.0f;
        private bool Fired = false;

        void Awake()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
        }

        void FixedUpdate()
        {
            Stopwatch += Time.fixedDeltaTime;
            // Fired makes the timed end run once; without it a new DestroyOnTimer would be added
            // to each particle every tick.
            if(!Fired && Stopwatch >= ParticleDuration)
            {
                Fired = true;
                EndEffect(ParticleFadeTime);
            }
        }

        public void EndEffect(float duration)
        {
            foreach(var particle in particles)
            {
                var emission = particle.emission;
                emission.rateOverTime = 0f;
                // The timer goes on each particle's own object, so each child system is destroyed
                // separately rather than the whole effect.
                particle.gameObject.AddComponent<DestroyOnTimer>().duration = duration;
            }
        }
    }

    public class DetachOnDestroy : MonoBehaviour
    {
        private ParticleSystem main;
        private GameObject root;
        private bool destroying;

        void Awake()
        {
            main = GetComponent<ParticleSystem>();
            // The root has to be read before unparenting, because afterwards transform.root would
            // be this object itself.
            root = transform.root.gameObject;
            transform.parent = null;
        }

        void FixedUpdate()
        {
            if (root)
            {
                transform.position = root.transform.position;
                transform.rotation = root.transform.rotation;
            }
            else
            {
                if (!destroying)
                {
                    destroying = true;
                    Destroy(gameObject, 8);
                    main.Stop();
                }
            }
        }
    }
}
