// Stand-in for the game (RoR2.Orbs: Orb, OrbManager, GenericDamageOrb, LightningStrikeOrb): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Orbs
{
    public interface IOrbFixedUpdateBehavior { void FixedUpdate(); }

    public abstract class Orb
    {
        public Vector3 origin;
        public HurtBox target;
        public float duration;
        public float timeUntilArrival;

        public float distanceToTarget => target ? Vector3.Distance(target.transform.position, origin) : 0f;

        public virtual void Begin() { }
        public virtual void OnArrival() { }
    }

    // Carries every orb to its arrival, one fixed step at a time.
    public class OrbManager
    {
        public static OrbManager instance = new OrbManager();
        private readonly List<Orb> travelling = new List<Orb>();

        public OrbManager() => StandIn.FixedStep += FixedStep;

        public void AddOrb(Orb orb)
        {
            if (orb == null) return;
            orb.Begin();
            orb.timeUntilArrival = orb.duration;
            travelling.Add(orb);
        }

        private void FixedStep()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Orb orb in travelling.ToArray())
            {
                (orb as IOrbFixedUpdateBehavior)?.FixedUpdate();
                orb.timeUntilArrival -= dt;
                if (orb.timeUntilArrival > 0f) continue;
                travelling.Remove(orb);
                orb.OnArrival();
            }
        }
    }

    public class GenericDamageOrb : Orb
    {
        public float speed = 60f, damageValue, procCoefficient = 0.2f, scale = 1f;
        public GameObject attacker, inflictor;
        public bool isCrit;
        public ProcChainMask procChainMask;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;

        public override void Begin()
        {
            duration = speed > 0f ? distanceToTarget / speed : 0f;
            var data = new EffectData { origin = origin, scale = scale };
            data.SetHurtBoxReference(target);
            GameObject effect = GetOrbEffect();
            if (effect) EffectManager.SpawnEffect(effect, data, true);
            else StandIn.Log($"orb {GetType().Name} to {(target && target.healthComponent ? target.healthComponent.name : "nothing")}");
        }

        public virtual GameObject GetOrbEffect() => null;

        /// <summary>
        /// Only TakeDamage runs on arrival in this stub, unlike the game's orb, which also calls
        /// the global on-hit handlers, so item effects that trigger on hitting an enemy never fire
        /// here.
        /// </summary>
        public override void OnArrival()
        {
            if (!target) return;
            HealthComponent victim = target.healthComponent ? target.healthComponent : target.GetComponentInParent<HealthComponent>();
            if (!victim) return;
            victim.TakeDamage(new DamageInfo
            {
                damage = damageValue, attacker = attacker, inflictor = inflictor, force = Vector3.zero, crit = isCrit,
                procChainMask = procChainMask, procCoefficient = procCoefficient, position = target.transform.position,
                damageColorIndex = damageColorIndex, damageType = damageType,
            });
        }
    }

    // Only the value the mod reads: how long before a strike its position stops following the target.
    public class LightningStrikeOrb
    {
        public static float positionLockDuration = 0.3f;
    }
}
