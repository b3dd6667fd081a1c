/*
 * A spinning multi-hit attack for the berserk form that steers the character toward the tracked
 * target when started in the air. Partway through its duration, the authority queues five delayed
 * blasts around the character: four quick non-lethal ticks and one heavy downward hit, along with
 * a visual effect. Whether the character steers depends on grounding at entry, while the follow-up
 * depends on grounding at the end. A finisher that ends on the ground with the buttons held and
 * the berserk buff present chains into BerserkImpact, and one that ends in the air chains into
 * another spin.
 */
using System.Linq;
using EntityStates;
using MystMod.Modules.Components;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Formchanges.Berserk
{
    public class BerserkReave : BaseMagiciteSkill
    {
        /// <summary>
        /// Speed of the airborne dash toward a target that is more than 7 units away.
        /// </summary>
        public static float dashSpeed = 10f;
        private bool buttonHold = true;
        public static float baseDamageCoefficient = 14f;
        private float currentDamageCoefficient = baseDamageCoefficient;
        /// <summary>
        /// Radius shared by all five queued blasts.
        /// </summary>
        public static float baseRadius = 8.5f;
        public static float procCoefficient = 1f;
        public static float baseDuration = 0.65f;
        private float duration;
        private float fireTime;
        private Animator animator;
        private Transform muzzle;
        private bool hasFired = false;
        public bool BerserkFinisher = false;
        private bool succeed = false;

        public static Vector3 limitCameraPosition = new Vector3(0, 0, -23);
        CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;
        private CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };

        /// <summary>
        /// Supplies the tracked HurtBox. It is read at entry and queried again during airborne
        /// movement whenever no target is held.
        /// </summary>
        MystTracker tracker;
        HurtBox target;

        /// <summary>
        /// Captured once at entry. Only a spin that starts in the air steers the character, even if
        /// it lands partway through.
        /// </summary>
        bool grounded = false;

        public override void OnEnter()
        {
            base.OnEnter();

            tracker = this.GetComponent<MystTracker>();
            this.target = tracker.GetTrackingTarget();

            buttonHold = true;
            base.fixedAge = 0f;
            this.hasFired = false;

            float abilitySpeed = 1f / this.attackSpeedStat;

            // Attack speed shortens the spin. At attack speed 1.3 the reciprocal is about 0.77,
            // giving a 0.5-second spin with the hit at 0.2 seconds.
            this.duration = BerserkReave.baseDuration * abilitySpeed;
            this.fireTime = 0.4f * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            this.grounded = base.isGrounded;
            this.passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "BSK_Spin", "Slash.playbackRate", Mathf.Max(0.1f, 1f * abilitySpeed));
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);

            CameraTargetParams.CameraParamsOverrideRequest request = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = limitCameraParams,
                priority = 0,
            };
            camOverrideHandle = base.cameraTargetParams.AddParamsOverride(request, 0.2f / abilitySpeed);
            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 2f);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            this.Movement();

            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }

            // Releasing both primary and secondary ends any chance of a follow-up for this spin.
            if (!base.inputBank.skill1.down && !base.inputBank.skill2.down)
            {
                this.buttonHold = false;
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Only the finisher variant continues, and the states it creates keep the default
                // flag, so they end in the main state. Grounding is read fresh here, not taken
                // from the value captured at entry.
                if(this.BerserkFinisher && this.buttonHold && this.characterBody.HasBuff(Modules.Buffs.FormchangeBerserk))
                {
                    if (base.isGrounded)
                    {
                        outer.SetNextState(new BerserkImpact());
                    }
                    else
                    {
                        outer.SetNextState(new BerserkReave());
                    }
                }
                else
                    this.outer.SetNextStateToMain();
            }
        }
        private void Movement()
        {
            // Velocity is written on the authority every tick, replacing whatever the motor would
            // otherwise carry for the whole spin.
            if (base.isAuthority)
            {
                if (!this.grounded)
                {
                    if (!this.target)
                    {
                        this.target = tracker.GetTrackingTarget();
                    }
                    if (this.target)
                    {
                        Vector3 targetDir;
                        // Beyond 7 units the character flies straight at the target at dashSpeed.
                        // Within 7 units it stops moving horizontally and drifts upward at 3 units
                        // per second.
                        if (Vector3.Distance(this.transform.position, this.target.transform.position) > 7f)
                        {
                            targetDir = (this.target.transform.position - this.transform.position).normalized * dashSpeed;
                        }
                        else
                        {
                            targetDir = new Vector3(0, 3, 0);
                        }
                        base.characterMotor.velocity = targetDir;

                        // Turns the character to face along its new velocity.
                        base.characterDirection.forward = base.characterMotor.velocity.normalized;
                    }
                    else
                    {
                        // With no target, only the vertical speed is set to 5, which keeps
                        // horizontal momentum and gives a slight lift.
                        base.characterMotor.velocity.y = 5f;
                    }
                }
            }
        }
        private void Fire()
        {
            // Runs once per state, even though FixedUpdate calls it on every tick after fireTime.
            if (!this.hasFired)
            {
                this.hasFired = true;

                if (base.isAuthority)
                {
                    float radius = BerserkReave.baseRadius;
                    // Four light blasts at delays of 0, 0.1, 0.2 and 0.3 seconds, each worth one
                    // eighth of the coefficient: 14 / 8 = 1.75 times base damage per tick, 7 in
                    // total. They are non-lethal, so these ticks cannot kill.
                    for (int i = 0; i < 4; i++)
                    {
                        OrbManager.instance.AddOrb(new SkillStates.Myst.Spells.Orbs.MystDelayBlastDamage
                        {
                            attacker = base.gameObject,
                            baseForce = -200f,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.Stun1s | DamageType.NonLethal, 
                            damageValue = base.characterBody.damage * this.currentDamageCoefficient / 8f,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            procChainMask = default(ProcChainMask),
                            procCoefficient = BerserkReave.procCoefficient,
                            radius = radius,
                            parent = base.characterBody.transform,

                            impactEffect = Modules.Assets.FormchangeBerserkHit,
                            blastDelay = 0.1f * i,
                        });
                    }
                    // The closing blast at 0.5 seconds carries the other half, 14 / 2 = 7 times
                    // base damage, bringing the spin to 14. It pushes hit targets hard downward.
                    // Each blast rolls crit separately.
                    OrbManager.instance.AddOrb(new SkillStates.Myst.Spells.Orbs.MystDelayBlastDamage
                    {
                        attacker = base.gameObject,
                        baseForce = 1500f,
                        bonusForce = new Vector3(0, -3500f, 0),
                        damageColorIndex = DamageColorIndex.Default,
                        damageType = DamageType.Stun1s,
                        damageValue = base.characterBody.damage * this.currentDamageCoefficient / 2f,
                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                        procChainMask = default(ProcChainMask),
                        procCoefficient = BerserkReave.procCoefficient,
                        radius = radius,
                        parent = base.characterBody.transform,

                        impactEffect = Modules.Assets.FormchangeBerserkHit,
                        blastDelay = 0.5f,
                    });

                    // The effect is tied to the body through rootObject and its scale grows by 0.2
                    // per MagAll.
                    EffectManager.SpawnEffect(Modules.Assets.FormchangeBerserkReave, new EffectData
                    {
                        origin = base.characterBody.transform.position,
                        rootObject = base.characterBody.gameObject, 
                        rotation = base.characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll * 0.2f,
                    }, true);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
