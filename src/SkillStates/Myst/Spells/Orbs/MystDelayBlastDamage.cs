/*
 * Queues a delayed area blast through RoR2's orb system. Begin turns blastDelay into the orb's
 * duration, so the orb manager calls OnArrival that many seconds after the orb is added. OnArrival
 * then fires one BlastAttack on the attacker's team at position, offset from parent when one is
 * set. While the orb waits, FixedUpdate keeps lastKnownTargetPosition following the target.
 */
using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    class MystDelayBlastDamage : GenericDamageOrb, IOrbFixedUpdateBehavior
    {
        public float baseForce = 0f;
        public Vector3 bonusForce = Vector3.zero;
        public Vector3 position = Vector3.zero;
        public Transform parent = null;
        public float radius = 1f;
        public float blastDelay = 0;
        public GameObject impactEffect = null;

        public BlastAttack.FalloffModel falloffModel = BlastAttack.FalloffModel.None;
        public BlastAttack.LoSType losType = BlastAttack.LoSType.None;

        private Vector3 lastKnownTargetPosition;
        private static readonly float positionLockDuration = 0.3f;

        public override void Begin()
        {
            base.Begin();
            // Replaces the duration that base.Begin worked out, so the blast lands blastDelay
            // seconds after it is queued; Ultima passes 5.5.
            this.duration = this.blastDelay;

            // Use target position if it exists. Otherwise, use the position of the origin.
            if (target)
            {
                this.lastKnownTargetPosition = target.transform.position;
            }
            else
            {
                // Without a target, the attacker must carry a CharacterBody with a
                // characterDirection, because both are read here.
                this.lastKnownTargetPosition = this.attacker.transform.position + attacker.GetComponent<CharacterBody>().characterDirection.forward * 10;
            }
        }

        public override GameObject GetOrbEffect()
        {
            return null;
        }

        public override void OnArrival()
        {
            // If the attacker is gone, no blast fires: it supplies both ownership and team.
            if (this.attacker)
            {
                // position is absolute unless parent is set, and then it is an offset from the
                // parent's position at detonation: a parent at (0, 0, 10) plus (0, 2, 0) blasts at
                // (0, 2, 10).
                var blastAttack = new BlastAttack
                {
                    attacker = this.attacker,
                    baseDamage = this.damageValue,
                    baseForce = this.baseForce,
                    bonusForce = this.bonusForce,
                    crit = this.isCrit,
                    damageColorIndex = this.damageColorIndex,
                    damageType = this.damageType,
                    falloffModel = this.falloffModel,
                    losType = this.losType,
                    inflictor = null,
                    // Optionally add this to the target's position to simulate bullseye targeting or something similar
                    position = parent != null ? (this.parent.position + this.position) : this.position,
                    procChainMask = this.procChainMask,
                    procCoefficient = this.procCoefficient,
                    radius = this.radius,
                    impactEffect = EffectCatalog.FindEffectIndexFromPrefab(this.impactEffect),
                    teamIndex = TeamComponent.GetObjectTeam(this.attacker),
                };

                blastAttack.Fire();
            }
        }

        public void FixedUpdate()
        {
            // Updates stop once fewer than positionLockDuration seconds (read from
            // LightningStrikeOrb) remain before arrival, which freezes the stored position.
            if (this.target && this.timeUntilArrival >= LightningStrikeOrb.positionLockDuration)
            {
                this.lastKnownTargetPosition = this.target.transform.position;
            }
        }
    }
}
