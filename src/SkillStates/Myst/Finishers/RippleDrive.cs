/*
 * Finisher that briefly roots the caster and sets off a single shocking, upward-launching area
 * blast above them. OnEnter scales the duration by attack speed and starts the slash animation,
 * the camera override and a server-side Entangle. FixedUpdate runs Fire once fireTime is reached
 * and hands control back to the main state at duration. OnExit blends the camera back over 2s.
 */
using System.Linq;
using MystMod.Modules;
using UnityEngine;
using EntityStates;
using RoR2;
using MystMod.SkillStates.Myst.Spells.Orbs;
using UnityEngine.Networking;
using RoR2.Orbs;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class RippleDrive : BaseMagiciteSkill
    {
        /// <summary>
        /// Config-backed values are read once, at static initialization.
        /// </summary>
        public static float baseDamageCoefficient = Modules.Config.rippleDriveDamage.Value;
        public static float baseRadius = 18f;
        public static float procCoefficient = Modules.Config.rippleDriveProc.Value;
        public static float baseDuration = 0.8f;

        private float currentDamageCoefficient = baseDamageCoefficient;
        private float duration;
        private float fireTime;
        private bool hasFired = false;
       
        private Animator animator;
        private Transform muzzle;
        public static UnityEngine.Vector3 limitCameraPosition = new UnityEngine.Vector3(0, 0, -20);
        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;

        CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = .1f,
        };

        private bool succeed = false;
        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            hasFired = false;

            float speedCoeff = 1f / attackSpeedStat;
            // Attack speed shortens the whole state: at attack speed 2, duration = 0.8 × 0.5 =
            // 0.4s and fireTime = 0.45 × 0.4 = 0.18s.
            duration = baseDuration * speedCoeff;
            fireTime = 0.45f * duration;
            this.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            this.muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = base.GetComponent<MystPassiveManager>();
            
            // The playback-rate parameter receives speedCoeff, floored at 0.1 so it never reaches
            // zero.
            PlayAnimation("FullBody, Override", "UpperSlash", "Slash.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));
            CameraTargetParams.CameraParamsOverrideRequest limitCameraOverrideRequest = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = limitCameraParams,
                priority = 0,
            };
            // The camera blends in over half of fireTime and stays until OnExit removes the
            // override.
            camOverrideHandle = cameraTargetParams.AddParamsOverride(limitCameraOverrideRequest, fireTime / 2);
            base.StartAimMode(0.5f + duration, false);
            characterBody.outOfCombatStopwatch = 0;

            animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // The root is added on the server and lasts exactly the scaled duration, so it
                // expires as the state ends.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }
        
        public override void OnExit()
        {
            base.OnExit();
            this.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 2f);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Fire is reached on every tick past fireTime, but its hasFired guard lets its body
            // run only once.
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }

            // Only the authority transitions back to the main state.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;
                // Only the authority queues the orb and spawns the effect; the effect reaches
                // other clients through the transmit flag.
                if (base.isAuthority)
                {
                    // Example: MagAll 2 gives a radius of 18 × 1.4 = 25.2 units and an effect
                    // scale of 1.4.
                    float radius = baseRadius * (1 + MagAll * 0.2f);
                    // The orb is placed 4.5 units above the body's position with zero blastDelay.
                    // It carries 1000 base force plus 1500 upward bonus force and Shock5s, and its
                    // crit is rolled once here.
                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = 1000f,
                        bonusForce = new Vector3(0f, 1500f, 0f),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.Shock5s,
                        damageValue = base.characterBody.damage * currentDamageCoefficient,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default(ProcChainMask),
                        procCoefficient = procCoefficient,
                        radius = radius,
                        position = base.characterBody.transform.position + Vector3.up * 4.5f,
                        impactEffect = Modules.Assets.FinisherExplosionImpact,
                        blastDelay = 0f
                    });

                    EffectManager.SpawnEffect(Modules.Assets.FinisherRippleDrive, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rotation = characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll * 0.2f
                    }, true);
                }
            }
        }

        /// <summary>
        /// Only an interrupt of PrioritySkill or higher can end the finisher early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
