/*
 * Runs a spinning finisher that queues two blast orbs at the character's position. The first is an
 * immediate slash with a negative force and a stun. The second is a larger blast that lands one
 * second later with outward and upward force. OnEnter scales the timing by attack speed and adds a
 * slow on the server. FixedUpdate fires once at 40% of the duration, and the authority exits after
 * duration. The two blasts use separate damage coefficients and separate base radii, and both are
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
    public class FatedCircle : BaseMagiciteSkill
    {
        public static float baseSlashDamageCoefficient = Modules.Config.fatedCircleSlashDamage.Value;
        public static float baseExplosionDamageCoefficient = Modules.Config.fatedCircleBlastDamage.Value;
        public static float baseSlashRadius = 4.5f;
        public static float baseExplosionRadius = 6f;

        public static float procCoefficient = MystMod.Modules.Config.fatedCircleProc.Value;
        public static float baseDuration = 1f;

        /// <summary>
        /// Each coefficient is copied from its config-backed static when the state is constructed,
        /// so the slash and the blast can be tuned independently.
        /// </summary>
        private float currentSlashDamageCoefficient = baseSlashDamageCoefficient;
        private float currentExplosionDamageCoefficient = baseExplosionDamageCoefficient;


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
            this.duration = FatedCircle.baseDuration * speedCoeff;
            // At attack speed 1, Fire runs at 0.4 s and the state ends at 1 s.
            this.fireTime = 0.4f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "SpinAttack", "Slash.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));

            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // The slow is added only on the server and lasts for the state's duration.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration);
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
                // Fire is called on every tick after fireTime. This flag limits it to one pair of
                // orbs.
                this.hasFired = true;

                if (base.isAuthority)
                {
                    // For example, with MagAll at 1 the slash radius is 4.5 × 1.2 = 5.4.
                    float radius = FatedCircle.baseSlashRadius * (1 + MagAll * 0.2f);

                    // The slash lands at once and its crit is rolled separately from the blast's.
                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = -1100f,
                        bonusForce = Vector3.zero,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s),
                        damageValue = base.characterBody.damage * this.currentSlashDamageCoefficient,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = procCoefficient,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = Modules.Assets.MystBasicImpact,
                        blastDelay = 0f,
                    });

                    // Reusing the variable is fine here because the first orb's initializer has
                    // already copied the float value.
                    radius = FatedCircle.baseExplosionRadius * (1 + MagAll * 0.2f);

                    // This blast sets no impactEffect. Its 1 s delay is counted from firing and is
                    // not scaled by attack speed, so at attack speed 1 it is due at 0.4 + 1 = 1.4
                    // s, which is later than the state's 1 s duration.
                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = 1500f,
                        bonusForce = new Vector3(0f, 1500f, 0f),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.AOE),
                        damageValue = base.characterBody.damage * this.currentExplosionDamageCoefficient,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = procCoefficient,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        blastDelay = 1f,
                    });
                    EffectManager.SpawnEffect(Modules.Assets.FinisherFatedCircle, new EffectData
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
