/*
 * Finisher that pins the caster in place and repeatedly detonates one area blast around them.
 * OnEnter sets the timings, a pulled-back camera and server-side root and invincibility buffs.
 * FixedUpdate calls Fire once fireTime is reached. Fire disables the motor, spawns the effect and
 * builds the BlastAttack, and FixedUpdate then replays that same blast on the slash timer and a
 * swing sound on its own timer until duration ends. OnExit restores the idle animation, blends the
 * camera back and re-enables the motor.
 */
using MystMod.Modules;
using UnityEngine;
using EntityStates;
using RoR2;
using System.Security.Policy;
using System.Runtime.CompilerServices;
using RoR2.Orbs;
using MystMod.SkillStates.Myst.Spells.Orbs;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class JudgementCut : BaseMagiciteSkill
    {
        /// <summary>
        /// Config-backed statics read their value once, when the class's static fields initialize,
        /// so later config edits do not reach them.
        /// </summary>
        public static float baseDamageCoefficient = Modules.Config.judgementCutDamage.Value;
        public static float baseRadius = 11f;
        public static float procCoefficient = Modules.Config.judgementCutProc.Value;
        public static float baseDuration = 0.8f;
        public static float baseInterval = Modules.Config.judgementCutInterval.Value;

        private float currentDamageCoefficient = baseDamageCoefficient;
        private float duration;
        private float fireTime;
        private bool hasFired = false;

        private Animator animator;
        private Transform muzzle;

        private BlastAttack blastAttack;
        private float intervalTimer;
        private float soundIntervalTimer;
        /// <summary>
        /// The camera sits 20 units behind the pivot while the override below is active.
        /// </summary>
        public static UnityEngine.Vector3 limitCameraPosition = new UnityEngine.Vector3(0, 0, -20);
        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;

        private float interval = 0.2f;

        private bool succeed = false;

        CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = .1f,
        };
        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            hasFired = false;

            // speedCoeff is the inverse of attack speed and only shortens the slash interval;
            // duration stays 0.8s. Attack speed 2 with a base interval of 0.2 gives a slash every
            // 0.1s.
            float speedCoeff = 1f / attackSpeedStat;
            duration = baseDuration;
            // With duration fixed at 0.8s, fireTime is 0.1 × 0.8 = 0.08s, so Fire runs on the
            // first FixedUpdate at or past that age.
            fireTime = 0.1f * duration;
            this.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            this.muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "Jump", "", 1);
            CameraTargetParams.CameraParamsOverrideRequest limitCameraOverrideRequest = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = limitCameraParams,
                priority = 0,
            };
            // The camera blends into the limit parameters over fireTime / 2 (0.04s), and OnExit
            // removes the override with a 2s blend back.
            camOverrideHandle = cameraTargetParams.AddParamsOverride(limitCameraOverrideRequest, fireTime / 2);
            base.StartAimMode(0.5f + duration, false);
            characterBody.outOfCombatStopwatch = 0;

            animator.SetBool("attacking", true);
            interval = baseInterval * speedCoeff;
            // These timers are not counted down until hasFired is set, and their negative start
            // means the first sound plays on the same tick Fire runs.
            intervalTimer = -50;
            soundIntervalTimer = -50;

            // Buffs are added only on the server: Entangle roots the body and HiddenInvincibility
            // blocks damage, both for exactly the state's duration.
            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, duration);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            base.PlayAnimation("FullBody, Override", "IdleIn", "", 1);
            this.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 2f);
            var body = base.characterBody;
            // Fire turned the motor off, so it has to be turned back on here; zeroing vertical
            // velocity also keeps the body from resuming with leftover fall or jump speed.
            if (body.characterMotor)
            {
                body.characterMotor.enabled = true;
                body.characterMotor.velocity.y = 0f;
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // This runs on every tick past fireTime, but the hasFired guard inside Fire lets its
            // body run only once.
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }
            // Example with an interval of 0.2s: Fire and the first slash land near 0.08s, and
            // further slashes follow near 0.28, 0.48 and 0.68s before the state ends at 0.8s, give
            // or take a physics tick.
            if (hasFired)
            {
                intervalTimer -= Time.fixedDeltaTime;
                if (intervalTimer <= 0f)
                {
                    CutSlash();
                }
                soundIntervalTimer -= Time.fixedDeltaTime;
                if (soundIntervalTimer <= 0F)
                {
                    CutSound();
                }
            }
            // Only the authority ends the state; other instances follow its networked transition.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        private void CutSound()
        {        
            // Sound cadence uses the unscaled baseInterval, so at higher attack speed the slashes
            // come faster than the swing sounds.
            soundIntervalTimer = baseInterval;
            Util.PlaySound("Play_merc_m1_hard_swing", base.gameObject);
        }

        private void CutSlash()
        {
            intervalTimer = interval;
            // blastAttack is built only on the authority in Fire, and every slash re-fires that
            // same object. Position, damage and the crit roll therefore stay as they were when
            // Fire ran.
            if (base.isAuthority)
            {
                blastAttack.Fire();
            }
        }
        
        private void Fire()
        {
            if (!hasFired)
            {
                
                hasFired = true;
                // A negative timer makes the first CutSlash happen in this same FixedUpdate, right
                // after Fire returns.
                intervalTimer = -5f;

                var body = base.characterBody;
                if (body.characterMotor)
                {
                    // With the motor off, the body stays where it was for the rest of the state.
                    body.characterMotor.enabled = false;
                }

                PlayAnimation("FullBody, Override", "Vanish", "Slash.playbackRate", 1f);
                if (base.isAuthority)
                {

                    EffectManager.SpawnEffect(Modules.Assets.FinisherJudgementCut, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rotation = characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll * 0.2f

                    }, true);

                    // Radius grows 20% per MagAll point: MagAll 3 gives 11 × 1.6 = 17.6 units,
                    // matching the effect scale of 1.6.
                    float radius = baseRadius * (1 + MagAll * 0.2f);

                    // With falloff set to None, every target inside the radius takes the full base
                    // damage on each slash, with the bonus against low-health targets.
                    this.blastAttack = new BlastAttack
                    {
                        attacker = base.gameObject,
                        baseDamage = base.characterBody.damage * currentDamageCoefficient,
                        baseForce = 0f,
                        bonusForce = Vector3.zero,
                        crit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.BonusToLowHealth,
                        falloffModel = BlastAttack.FalloffModel.None,
                        inflictor = null,
                        position = base.characterBody.transform.position,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = JudgementCut.procCoefficient,
                        radius = radius,
                        impactEffect = EffectCatalog.FindEffectIndexFromPrefab(Modules.Assets.FinisherJudgementHit),
                        teamIndex = TeamComponent.GetObjectTeam(base.gameObject)
                    };
                }
            }
        }

        /// <summary>
        /// Only an interrupt of PrioritySkill or higher can cut the finisher short.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
