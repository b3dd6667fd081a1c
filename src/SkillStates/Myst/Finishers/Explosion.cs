/*
 * Runs a finisher that entangles the character and, at 45% of the duration, queues four blast orbs
 * at its position: three stunning pulses 0.1 s apart, then a larger final blast with positive and
 * upward force. OnEnter scales the timing by attack speed and applies the entangle on the server.
 * FixedUpdate calls Fire once fixedAge passes fireTime, and a flag limits Fire to one volley. The
 * authority returns to the main state after duration. All four orbs share one radius, which is
 * scaled by MagAll.
 */
using EntityStates;
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Orbs;
using RoR2.Projectile;
using UnityEngine.Networking;
using RoR2.Audio;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst.Spells.Orbs;
using MystMod.Modules;
using MystMod.CompatDLL;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class Explosion : BaseMagiciteSkill
    {
        public static float baseDamageCoefficient = Modules.Config.explosionDamage.Value;
        public static float baseRadius = 6f;

        public static float procCoefficient = MystMod.Modules.Config.explosionProc.Value;
        public static float baseDuration = 0.8f;

        /// <summary>
        /// The damage is split as three pulses of 1/6 plus a final 1/2, which is 3/6 + 3/6 = the
        /// whole coefficient.
        /// </summary>
        private float currentDamageCoefficient = baseDamageCoefficient;


        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private Transform muzzle;


        public override void OnEnter()
        {
            base.OnEnter();

            this.fixedAge = 0f;
            this.hasFired = false;

            float speedCoeff = 1f / this.attackSpeedStat;
            this.duration = Explosion.baseDuration * speedCoeff;
            // At attack speed 1 the orbs are queued at 0.36 s and the state ends at 0.8 s.
            this.fireTime = 0.45f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "HelmBreaker", "Slash.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));
            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // Entangle is used here instead of Slow50. It is added only on the server and
                // lasts exactly the duration.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, this.duration);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();

            }
        }
        private void Fire()
        {
            if (!this.hasFired)
            {
                // The flag is set on every instance, but only the authority builds orbs and
                // effects.
                this.hasFired = true;

                if (base.isAuthority)
                {
                    // For example, with MagAll at 1 the radius is 6 × 1.2 = 7.2.
                    float radius = Explosion.baseRadius * (1 + MagAll * 0.2f);

                    // With i = 0, 1 and 2, the pulses land at 0, 0.1 and 0.2 s.
                    for (int i = 0; i < 3; i++)
                    {
                        // Each pulse has a small negative force and Stun1s, and its crit is rolled
                        // separately.
                        OrbManager.instance.AddOrb(new MystDelayBlastDamage
                        {
                            attacker = base.gameObject,
                            baseForce = -100f,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = (DamageType.Stun1s),
                            damageValue = base.characterBody.damage * this.currentDamageCoefficient / 6,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            procChainMask = default,
                            procCoefficient = procCoefficient,
                            radius = radius,
                            position = base.characterBody.transform.position,
                            impactEffect = Modules.Assets.FinisherExplosionImpact,
                            blastDelay = 0.1f * i,
                        });
                    }

                    // The final blast lands at 0.3 s, just after the last pulse. It uses
                    // DamageType.AOE, a force with the opposite sign to the pulses, and half the
                    // coefficient.
                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = 1000f,
                        bonusForce = new Vector3(0f, 1500f, 0f),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.AOE),
                        damageValue = base.characterBody.damage * this.currentDamageCoefficient / 2,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = procCoefficient,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = Modules.Assets.FinisherExplosionImpact,
                        blastDelay = 0.3f,
                    });

                    EffectManager.SpawnEffect(Modules.Assets.FinisherExplosion, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rotation = base.characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll * 0.2f

                    }, true);
                }
            }
        }

        /// <summary>
        /// Only states at PrioritySkill or higher can interrupt this one.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
