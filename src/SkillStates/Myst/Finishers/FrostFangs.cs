/*
 * Runs a finisher that entangles the character and, at 40% of the duration, queues six freezing
 * blast orbs centred on it, 0.1 s apart. OnEnter scales the timing by attack speed and applies the
 * entangle on the server. FixedUpdate calls Fire, which acts only once thanks to hasFired. The
 * authority returns to the main state after duration. The hit radius and the effect scale both
 * grow with MagAll.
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
    public class FrostFangs : BaseMagiciteSkill
    {
        public static float baseDamageCoefficient = Modules.Config.frostFangsDamage.Value;
        public static float baseSlashRadius = 4.5f;
        public static float baseExplosionRadius = 6f;

        public static float procCoefficient = MystMod.Modules.Config.frostFangsProc.Value;
        public static float baseDuration = 1f;

        /// <summary>
        /// Fire divides this coefficient into six equal hits, so the full volley deals the whole
        /// coefficient.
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
            this.duration = FrostFangs.baseDuration * speedCoeff;
            // At attack speed 1 the hits start at 0.4 s and the state ends at 1 s. The last hit is
            // due at 0.9 s.
            this.fireTime = 0.4f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "SwordCastU", "SpellCast.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));

            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // Entangle is added only on the server and lasts exactly the duration.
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
                // The flag is set on every instance, and the orbs are built only on the authority.
                this.hasFired = true;

                if (base.isAuthority)
                {
                    // The hits use the slash radius. For example, with MagAll at 2 it is 4.5 × 1.4
                    // = 6.3.
                    float radius = FrostFangs.baseSlashRadius * (1 + MagAll * 0.2f);

                    // With i running from 0 to 5, the hits land at 0, 0.1, …, 0.5 s after firing.
                    for (int i = 0; i < 6; i++)
                    {
                        // Each hit uses Freeze2s with no force and rolls its own crit.
                        OrbManager.instance.AddOrb(new MystDelayBlastDamage
                        {
                            attacker = base.gameObject,
                            baseForce = 0,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = (DamageType.Freeze2s),
                            damageValue = base.characterBody.damage * this.currentDamageCoefficient / 6,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            procChainMask = default,
                            procCoefficient = procCoefficient,
                            radius = radius,
                            position = base.characterBody.transform.position,
                            impactEffect = Modules.Assets.SpellConeOfFrostImpact,
                            blastDelay = 0.1f * i,
                        });
                    }

                    EffectManager.SpawnEffect(Modules.Assets.FinisherFrostFangs, new EffectData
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
