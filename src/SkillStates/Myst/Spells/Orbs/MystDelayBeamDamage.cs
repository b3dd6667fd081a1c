using RoR2;
using RoR2.Orbs;
using UnityEngine;
using R2API;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    /// <summary>
    /// Delayed hit with no travel visual. After blastDelay seconds it fires one zero-spread bullet
    /// along Aimray, which the creator must set. The bullet starts from Aimray, not from the target
    /// position.
    /// </summary>
    class MystDelayBeamDamage : GenericDamageOrb, IOrbFixedUpdateBehavior
    {
        public float baseForce = 0f;
        public Vector3 bonusForce = Vector3.zero;
        public Vector3 position = Vector3.zero;
        public float range = 1f;
        public float radius = 1f;
        public float blastDelay = 0;
        public GameObject impactEffect = null;

        public int moddedDamageType = 0;

        private Vector3 lastKnownTargetPosition;

        private static readonly float positionLockDuration = 0.3f;

        public Ray Aimray;

        public override void Begin()
        {
            base.Begin();
            // The orb's duration is the wait before OnArrival.
            this.duration = this.blastDelay;

            // Use target position if it exists. Otherwise, use the position of the origin.
            if (target)
            {
                this.lastKnownTargetPosition = target.transform.position;
            }
            else
            {
                // With no target, the point is 10 units ahead of the attacker. The attacker must
                // have a CharacterBody here.
                this.lastKnownTargetPosition = this.attacker.transform.position + attacker.GetComponent<CharacterBody>().characterDirection.forward * 10;
            }
        }

        public override GameObject GetOrbEffect()
        {
            return null;
        }

        public override void OnArrival()
        {
            if (this.attacker)
            {
                // A stopperMask of 0 lets no layer stop the bullet, so it hits every entity within
                // range along the ray.
                var bulletAttack = new BulletAttack
                {
                    owner = attacker,
                    weapon = attacker,
                    origin = Aimray.origin,
                    aimVector = Aimray.direction,
                    maxDistance = range,
                    minSpread = 0f,
                    maxSpread = 0f,
                    radius = this.radius,
                    falloffModel = BulletAttack.FalloffModel.None,
                    stopperMask = default(LayerMask),
                    hitMask = LayerIndex.entityPrecise.mask,
                    smartCollision = false,
                    damage = this.damageValue,
                    damageType = this.damageType,
                    procCoefficient = this.procCoefficient,
                    force = this.baseForce,
                    isCrit = this.isCrit,
                    hitEffectPrefab = impactEffect != null ? impactEffect : null // If we want to display an explosion effect where we hit
                };

                // You can set a custom modded damage type so that you can get the damage value when it hits and do funky stuff.
                switch (this.moddedDamageType)
                {
                    // Only DamageTypes.lunar adds a modded type, Blind15s; any other value adds none.
                    case CompatDLL.DamageTypes.lunar: // status
                        bulletAttack.AddModdedDamageType(Modules.Buffs.Blind15s);
                        break;
                }

                // Actually fire the bullet.
                bulletAttack.Fire();
            }
        }

        public void FixedUpdate()
        {
            // Follows the target until LightningStrikeOrb's lock time remains before arrival, then
            // the stored position stays fixed.
            if (this.target && this.timeUntilArrival >= LightningStrikeOrb.positionLockDuration)
            {
                this.lastKnownTargetPosition = this.target.transform.position;
            }
        }
    }
}
