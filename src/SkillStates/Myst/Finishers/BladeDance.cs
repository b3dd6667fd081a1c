/*
 * Runs a 3 s spinning area attack. At 0.3 s it fires once: it parents a visual to the model,
 * starts seven looped sounds and, on the authority, builds a single BlastAttack. From then on each
 * fixed tick moves the body. Whenever the interval timer runs out, that blast is re-centred on the
 * body and fired again, so hits repeat at an attack-speed-scaled rate while swing sounds repeat at
 * the base rate. The authority returns to the main state at 3 s, and OnExit stops the stored
 * sounds.
 */
using EntityStates;
using EntityStates.Commando;
using MystMod.Modules;
using RoR2;
using UnityEngine;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class BladeDance : BaseMagiciteSkill
    {
        /// <summary>
        /// These config values are read once, when the class is first initialized, so later config
        /// changes don't reach these statics.
        /// </summary>
        public static float baseDamageCoefficient = Config.bladeDanceDamage.Value;
        public static float baseRadius = 5f;
        public static float procCoefficient = Config.bladeDanceProc.Value;
        public static float baseDuration = 3f;
        /// <summary>
        /// Seconds between slashes at attack speed 1, and also the unscaled gap between swing
        /// sounds.
        /// </summary>
        public static float baseInterval = Config.bladeDanceInterval.Value;

        private float currentDamageCoefficient = BladeDance.baseDamageCoefficient;
        private float duration;
        private float fireTime;
        private bool hasFired = false;

        private Animator animator;
        private Transform muzzle;
        private BlastAttack blastAttack;

        /// <summary>
        /// OnEnter overwrites this with the attack-speed-scaled gap between blasts.
        /// </summary>
        private float interval = 0.2f;
        private float intervalTimer;
        private float soundIntervalTimer;
        /// <summary>
        /// Holds the playing IDs of the seven loops started in Fire, so OnExit can stop each one.
        /// </summary>
        private uint[] BladeDanceSFX = new uint[7];

        /// <summary>
        /// Captured once in OnEnter. It picks CutMove's movement branch for the whole state, even
        /// if the body lands or leaves the ground later.
        /// </summary>
        private bool startedstategrounded;
        private Vector3 forwardDirection;
        private Vector3 upwardDirection;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            hasFired = false;
            // This is the inverse of attack speed, so double attack speed gives 0.5. Only the
            // slash interval uses it; the duration stays 3 s.
            float abilitySpeed = 1f / attackSpeedStat;
            duration = baseDuration;
            // Fire and the movement start at 0.3 s of the 3 s state.
            fireTime = 0.1f * duration;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();

            PlayAnimation("FullBody, Override", "SpinAttack", "Slash.playbackRate", 0.5f);
            StartAimMode(0f, false);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);

            // Example: baseInterval 0.2 at attack speed 2 gives 0.1 s between blasts, roughly 27
            // blasts over the 2.7 s after firing.
            interval = baseInterval * abilitySpeed;
            // Both timers only count down once hasFired is set, and they start far below zero, so
            // the first swing sound plays on the firing tick.
            intervalTimer = -50f;
            soundIntervalTimer = -50f;

            if (characterMotor)
            {
                startedstategrounded = characterMotor.isGrounded;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Stops each stored playing ID with a 2 ms linear fade.
            for (int i = BladeDanceSFX.Length - 1; i >= 0; i--)
            {
                AkSoundEngine.StopPlayingID(BladeDanceSFX[i], 2, AkCurveInterpolation.AkCurveInterpolation_Linear);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Fire only acts on its first call, but CutMove runs on every tick from fireTime
            // onward, so movement is applied for the rest of the state.
            if (base.fixedAge >= this.fireTime)
            {
                Fire();
                CutMove();
            }

            if (hasFired)
            {
                // This runs after Fire in the same tick, so the -5 that Fire sets makes the first
                // slash immediate.
                intervalTimer -= Time.fixedDeltaTime;
                if (intervalTimer <= 0f)
                {
                    CutSlash();
                }
                soundIntervalTimer -= Time.fixedDeltaTime;
                if (soundIntervalTimer <= 0f)
                {
                    CutSound();
                }
            }
            
            // Only the authority ends the state, replaying the spin animation at a different rate
            // on the way out.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                PlayAnimation("FullBody, Override", "SpinAttack", "Slash.playbackRate", 0.6f);
                outer.SetNextStateToMain();
            }
        }

        private void CutSound()
        {
            // Sound spacing uses the unscaled base interval, so unlike the blasts it does not
            // speed up with attack speed.
            soundIntervalTimer = BladeDance.baseInterval;
            Util.PlaySound("Play_merc_sword_swing", gameObject);
        }

        private void CutSlash()
        {
            intervalTimer = interval;
            // blastAttack exists only on the authority, where Fire built it. Each re-fire moves it
            // to the body but keeps the damage, crit and radius from that first build.
            if (isAuthority)
            {
                blastAttack.position = characterBody.transform.position;
                blastAttack.Fire();
            }
        }

        private void CutMove()
        {
            if (isAuthority)
            {
                if (inputBank && characterDirection)
                {
                    // Feeding the input move vector to characterDirection turns the body toward
                    // the input, and the resulting forward becomes the push direction. Without
                    // these components, forwardDirection keeps its last value.
                    characterDirection.moveVector = inputBank.moveVector;
                    forwardDirection = characterDirection.forward;
                }
                if (characterMotor)
                {
                    float speedCoefficient;
                    if (startedstategrounded)
                    {
                        // On the ground, the slide curve is sampled at a sixth of the state's age,
                        // so at the 3 s end it reads the curve at 0.5. The push per second is that
                        // value over 4, times move speed.
                        speedCoefficient = SlideState.forwardSpeedCoefficientCurve.Evaluate(fixedAge / 6f);
                        characterMotor.rootMotion += speedCoefficient / 4f * moveSpeedStat * forwardDirection * Time.fixedDeltaTime;
                    }
                    else
                    {
                        speedCoefficient = SlideState.forwardSpeedCoefficientCurve.Evaluate(fixedAge / 1.5f);
                        // In the air, zeroing vertical velocity each tick cancels falling. The
                        // curve sampled at age/1.5 (reaching 2 at the end) then lifts the body by
                        // a third of move speed, and a second sample at age/6 pushes it forward by
                        // a sixth.
                        characterMotor.velocity.y = 0f;
                        characterMotor.rootMotion += speedCoefficient / 3f * moveSpeedStat * characterBody.transform.up * Time.fixedDeltaTime;
                        speedCoefficient = SlideState.forwardSpeedCoefficientCurve.Evaluate(fixedAge / 6f);
                        characterMotor.rootMotion += speedCoefficient / 6f * moveSpeedStat * forwardDirection * Time.fixedDeltaTime;
                    }
                }
            }
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                // Setting the flag first makes later ticks skip this block. The visual is parented
                // to the model base and destroyed after 5 s.
                hasFired = true;
                intervalTimer = -5;
                PlayAnimation("FullBody, Override", "Vanish", "Slash.playbackRate", 3f);
                Object.Destroy(Object.Instantiate(Assets.FinisherBladeDance, characterBody.modelLocator.modelBaseTransform.position, characterBody.modelLocator.modelBaseTransform.rotation, modelLocator.modelBaseTransform), 5f);
                // Seven overlapping copies of the same loop are started, and their IDs are stored.
                for (int i = BladeDanceSFX.Length - 1; i >= 0; i--)
                {
                    BladeDanceSFX[i] = Util.PlaySound("Play_merc_R_slicingBlades_flight_loop", gameObject);
                }
                if (isAuthority)
                {
                    // The radius grows 20% per MagAll level, so MagAll 2 gives 5 × 1.4 = 7.
                    float radius = baseRadius * (1 + MagAll * 0.2f);

                    // The blast is built once and crit is rolled here, so every re-fire from
                    // CutSlash shares this crit result and the damage from the stats at this
                    // moment.
                    blastAttack = new BlastAttack
                    {
                        attacker = base.gameObject,
                        baseDamage = base.characterBody.damage * this.currentDamageCoefficient,
                        baseForce = 0f,
                        bonusForce = Vector3.zero,
                        crit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.BonusToLowHealth,
                        falloffModel = BlastAttack.FalloffModel.None,
                        inflictor = null,
                        position = base.characterBody.transform.position,
                        procChainMask = default(ProcChainMask),
                        procCoefficient = BladeDance.procCoefficient,
                        radius = radius,
                        impactEffect = EffectCatalog.FindEffectIndexFromPrefab(Assets.FinisherBladeDanceHit),
                        teamIndex = TeamComponent.GetObjectTeam(gameObject),
                    };
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }

    }
}
