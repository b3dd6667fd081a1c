/*
 * Runs a finisher that fires three beam-damage orbs along the player's aim, 0.1 s apart, with the
 * last beam carrying most of the damage. OnEnter scales the timing by attack speed, starts the
 * animation and the build-up sound, and turns characterDirection off. FixedUpdate reaches Fire at
 * half the duration. On the authority, Fire queues the orbs and the effect and turns
 * characterDirection back on. OnExit turns it back on for every instance. The state returns to
 * main once duration has passed.
 */
using EntityStates;
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Orbs;
using RoR2.Projectile;
using UnityEngine.Networking;
using RoR2.Audio;
using MystMod.Modules;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst.Spells.Orbs;
using MystMod.CompatDLL;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class DarkPassenger : BaseMagiciteSkill
    {
        public static float baseDamage = Modules.Config.darkPassengerDamage.Value;
        public static float baseRange = 24f;
        public static float baseRadius = 3f;
        public static float procCoefficient = Config.darkPassengerProc.Value;
        public static float baseDuration = 1;

        /// <summary>
        /// Fire splits this coefficient into 1/6, 1/6 and 1/1.5, which add up to the whole value.
        /// For example, a coefficient of 6 gives hits of 1, 1 and 4.
        /// </summary>
        private float currentDamageCoefficient = baseDamage;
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
            this.duration = DarkPassenger.baseDuration * speedCoeff;
            // At attack speed 1 the beams fire at 0.5 s and the state ends at 1 s. At attack speed
            // 2 these times are 0.25 s and 0.5 s.
            this.fireTime = 0.5f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "HelmBreaker", "Slash.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));

            // Aim mode uses the current aim ray and lasts 80% of the duration, which is the same
            // window as the slow below.
            base.StartAimMode(base.GetAimRay(), this.duration * 0.8f, true);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            Util.PlaySound("Finisher_DarkPassengerBuildUp", base.gameObject);

            // so for some reason, there's a few frames at the start where the player's full body model will rotate to face the camera
            // there's no hook to correct for that im aware of, so instead we just disable the direction component during this skill
            // and then re-enable it to the correct direction when the skill ends.
            this.characterDirection.enabled = false;
            if (NetworkServer.active)
            {
                // The slow is added only on the server and runs out at 0.8 × duration, before the
                // state itself ends.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration * 0.8f);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // This covers instances where Fire never turns it back on, such as non-authority
            // instances, or a state that is interrupted before fireTime.
            this.characterDirection.enabled = true;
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
            // Fire runs every tick after fireTime, and this flag limits the beams to a single
            // volley.
            if (!this.hasFired)
            {
                this.hasFired = true;

                if (base.isAuthority)
                {
                    // Unlike the effect's scale, the beam radius is not scaled by MagAll.
                    float radius = DarkPassenger.baseRadius;

                    // The ray is built once from corePosition and the current aim. Ray is a value
                    // type, so each orb gets its own copy, and all three beams keep this line even
                    // if the player turns during the delays.
                    var Aimray = new Ray(characterBody.corePosition, inputBank.aimDirection);

                    // The first beam has no delay. Util.CheckRoll runs separately for each orb, so
                    // each beam can crit on its own.
                    OrbManager.instance.AddOrb(new MystDelayBeamDamage
                    {
                        attacker = base.gameObject,
                        Aimray = Aimray,
                        baseForce = 0,
                        bonusForce = Vector3.zero,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s),
                        moddedDamageType = (DamageTypes.lunar),
                        damageValue = base.characterBody.damage * (this.currentDamageCoefficient / 6),
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = DarkPassenger.procCoefficient,
                        range = DarkPassenger.baseRange,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = Modules.Assets.FinisherDarkPassengerImpact,
                        blastDelay = 0f,
                    });

                    // The second beam is the same as the first but lands 0.1 s later.
                    OrbManager.instance.AddOrb(new MystDelayBeamDamage
                    {
                        attacker = base.gameObject,
                        Aimray = Aimray,
                        baseForce = 0,
                        bonusForce = Vector3.zero,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s),
                        moddedDamageType = (DamageTypes.lunar),
                        damageValue = base.characterBody.damage * (this.currentDamageCoefficient / 6),
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = DarkPassenger.procCoefficient,
                        range = DarkPassenger.baseRange,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = Modules.Assets.FinisherDarkPassengerImpact,
                        blastDelay = 0.1f,
                    });

                    // The third beam lands at 0.2 s and carries 1/1.5, or two thirds, of the
                    // coefficient.
                    OrbManager.instance.AddOrb(new MystDelayBeamDamage
                    {
                        attacker = base.gameObject,
                        Aimray = Aimray,
                        baseForce = 0,
                        bonusForce = Vector3.zero,
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s),
                        moddedDamageType = (DamageTypes.lunar),
                        damageValue = base.characterBody.damage * (this.currentDamageCoefficient / 1.5f),
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = DarkPassenger.procCoefficient,
                        range = DarkPassenger.baseRange,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = Modules.Assets.FinisherDarkPassengerImpact,
                        blastDelay = 0.2f,
                    });

                    // The effect points along the shared beam direction and sets no rootObject.
                    EffectManager.SpawnEffect(Modules.Assets.FinisherDarkPassenger, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rotation = Quaternion.LookRotation(Aimray.direction),
                        scale = 1 + MagAll * 0.2f

                    }, true);

                    // Turning characterDirection back on once the beams are queued lets the body
                    // turn again for the rest of the state.
                    this.characterDirection.enabled = true;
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
