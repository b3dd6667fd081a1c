/*
 * Runs a short finisher state. Partway through the cast it drops one blast orb centred on the
 * character and spawns a matching effect, while the camera is pulled back. OnEnter scales the
 * timing by attack speed, then starts the animation, the camera override and a slow that is
 * applied on the server. FixedUpdate calls Fire once fixedAge passes fireTime and returns to the
 * main state once it passes duration. OnExit removes the camera override through the handle that
 * OnEnter stored. The orb radius and the effect scale both grow with MagAll.
 */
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
using EntityStates;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class ChallengingShout : BaseMagiciteSkill
    {
        public static float baseDamageCoefficient = 0f;
        public static float baseRadius = 20f;

        public static float procCoefficient = Modules.Config.challengingShoutProc.Value;
        public static float baseDuration = 0.8f;
        public static Vector3 limitCameraPosition = new Vector3(0f, 0f, -20f);

        /// <summary>
        /// This is copied from the static when the state is constructed. With the coefficient at 0,
        /// the orb's damageValue works out to zero whatever the character's damage is.
        /// </summary>
        private float currentDamageCoefficient = baseDamageCoefficient;


        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private Transform muzzle;

        /// <summary>
        /// AddParamsOverride returns this handle in OnEnter, and OnExit needs it to remove that
        /// same override.
        /// </summary>
        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;

        private CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };
        public override void OnEnter()
        {
            base.OnEnter();

            this.fixedAge = 0f;
            this.hasFired = false;

            float speedCoeff = 1f / this.attackSpeedStat;
            // For example, at attack speed 2 the duration is 0.8 / 2 = 0.4 s, fireTime is 0.18 s
            // and the camera blend is 0.09 s.
            this.duration = ChallengingShout.baseDuration * speedCoeff;
            this.fireTime = 0.45f * this.duration;

            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();

            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "BufferEmpty", "", 1f);
            base.PlayAnimation("Gesture, Override", "SwordCastO", "Slash.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));

            var limitCameraOverrideRequest = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = limitCameraParams,
                priority = 0,
            };
            // The camera blends in over half of fireTime, so it is fully pulled back by the time
            // the orb fires.
            camOverrideHandle = base.cameraTargetParams.AddParamsOverride(limitCameraOverrideRequest, fireTime/2);

            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // The slow is added only where the server is active, and it lasts exactly as long
                // as the state.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // The camera eases back over 2 s, even if the state ends early.
            base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 2f);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= this.fireTime)
            {
                // Fire is called on every tick after fireTime. The hasFired flag makes only the
                // first of those calls do anything.
                this.Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Only the authority moves the state machine on, and it does so on the first tick
                // at or past duration.
                this.outer.SetNextStateToMain();

            }
        }
        private void Fire()
        {
            if (!this.hasFired)
            {
                // The flag is set before the authority check, so instances without authority also
                // stop after their first call.
                this.hasFired = true;

                if (base.isAuthority)
                {
                    // For example, with MagAll at 2 the radius is 20 × 1.4 = 28, and the effect
                    // below scales by the same 1.4.
                    float radius = ChallengingShout.baseRadius * (1 + MagAll * 0.2f);

                    // The orb carries the Stun1s and WeakOnHit damage types, a negative base force
                    // and a downward bonus force. Crit is rolled once, when this orb is built.
                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = -3000f,
                        bonusForce = new Vector3(0f, -1000f, 0f),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = (DamageType.Stun1s | DamageType.WeakOnHit),
                        damageValue = base.characterBody.damage * this.currentDamageCoefficient,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default,
                        procCoefficient = ChallengingShout.procCoefficient,
                        radius = radius,
                        position = base.characterBody.transform.position,
                        impactEffect = null,
                        blastDelay = 0f,
                    });

                    EffectManager.SpawnEffect(Modules.Assets.FinisherChallengingShout, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rootObject = base.characterBody.gameObject,
                        rotation = base.characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll * 0.2f

                    }, true);
                }
            }
        }

        /// <summary>
        /// While this state runs, only states at PrioritySkill or higher can interrupt it.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
