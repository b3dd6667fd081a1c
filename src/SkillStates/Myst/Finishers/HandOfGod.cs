/*
 * Runs a two-phase finisher. OnEnter starts a channelling animation and, on the authority, a
 * build-up effect attached to the body. At 40% of the duration, Fire switches to a release
 * animation and queues one short beam along the body's facing, together with a release effect. The
 * timing scales with attack speed, a slow is added on the server, and the authority returns to the
 * main state after duration. The beam radius and both effects are scaled by MagAll.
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
using MystMod.Modules;
using MystMod.SkillStates.Myst.Spells.Orbs;
using RoR2.Skills;
using MystMod.CompatDLL;
using UnityEngine.AddressableAssets;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class HandOfGod : BaseMagiciteSkill
    {
        /// <summary>
        /// This value is hardcoded rather than read from Config. The beam uses one sixth of it.
        /// </summary>
        public static float baseDamageCoefficient = 10f;
        public static float baseSlashRadius = 2f;
        public static float baseExplosionRadius = 6f;

        public static float procCoefficient = 1f;
        public static float baseDuration = 1.5f;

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
            this.duration = HandOfGod.baseDuration * speedCoeff;
            // At attack speed 1 the duration is 1.5 s and the beam fires at 0.6 s.
            this.fireTime = 0.4f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "ChannelCastU", "SpellCast.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));

            // Aim mode lasts 0.4 s beyond the state's duration.
            base.StartAimMode(0.4f + this.duration, true);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration);
            }
            // The build-up effect is spawned only on the authority and is tied to this body
            // through rootObject.
            if (base.isAuthority)
            {
                EffectManager.SpawnEffect(Modules.Assets.FinisherHandOfGodBuild, new EffectData
                {
                    origin = base.characterBody.transform.position,
                    rootObject = base.gameObject,
                    rotation = base.characterDirection.targetTransform.rotation,
                    scale = 1 + MagAll * 0.2f

                }, true);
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
                this.hasFired = true;
                // The release animation runs outside the authority check, so every instance plays
                // it. Its rate is recomputed from attackSpeedStat and floored at 0.1.
                this.PlayAnimation("FullBody, Override", "ChannelCastF", "SpellCast.playbackRate", Mathf.Max(0.1f, 1f * (1f / attackSpeedStat)));

                if (base.isAuthority)
                {
                    // For example, with MagAll at 1 the radius is 2 × 1.2 = 2.4.
                    float radius = HandOfGod.baseSlashRadius * (1 + MagAll * 0.2f);

                    // The ray follows characterDirection.forward, which is the body's facing, not
                    // the input aim direction.
                    var AimRay = new Ray(base.characterBody.corePosition, base.characterDirection.forward);

                    // A single beam with a fixed range of 4. With the coefficient at 10, it deals
                    // 10 / 6 ≈ 1.67 times the character's damage.
                    OrbManager.instance.AddOrb(new MystDelayBeamDamage
                    {
                        attacker = base.gameObject,
                        Aimray = AimRay,
                        baseForce = 0,
                        bonusForce = Vector3.zero,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s),
                        moddedDamageType = (DamageTypes.lunar),
                        damageValue = base.characterBody.damage * (this.currentDamageCoefficient / 6),
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = HandOfGod.procCoefficient,
                        range = 4,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = null,
                        blastDelay = 0f,
                    });

                    EffectManager.SpawnEffect(Modules.Assets.FinisherHandOfGodRelease, new EffectData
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
