/*
 * A limit-break attack that pays its cost on entry, then locks the character in place behind a
 * cinematic camera for ten seconds. At 7.4 seconds it queues one large delayed blast fifty units
 * ahead. If the cost fails, the state goes straight back to main. The state changes several shared
 * switches, and OnExit must restore them: movement, facing, hurtboxes, the camera override and the
 * passive manager's limit-break flag. Before the blast, it can also raise the game's global
 * interaction and death events so handlers of those events run.
 */
using EntityStates;
using MystMod.SkillStates.Myst.Spells;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Limits
{
    public class BlastingZone : BaseMagiciteSkill
    {
        /// <summary>
        /// No magic cost; the price is paid in limit. The config values below are copied once when
        /// the class is first used, so later config changes do not reach these fields.
        /// </summary>
        public static float baseMagicCost = 0;
        public static int baseLimitCost = Modules.Config.blastingZoneCost.Value;
        public static float baseDamageCoefficient = Modules.Config.blastingZoneDamage.Value;
        public static float procCoefficient = Modules.Config.blastingZoneProc.Value;
        public static float baseDuration = 10f;

        private float duration;
        private float fireTime;
        private Animator animator;
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;
        private bool hasFired = false;

        /// <summary>
        /// Pulls the camera 100 units back with a 30-unit pivot offset, so the whole blast area is
        /// in view.
        /// </summary>
        public static Vector3 limitCameraPosition = new Vector3(0, 0, -100);
        CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;
        private CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 30,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };

        private Modules.Components.MystTracker tracker;
        private HurtBox target;

        private bool succeed = false;

        public override void OnEnter()
        {
            base.OnEnter();
            // A wild magic cast skips the cost entirely. Otherwise ResourceCost decides, using
            // zero magic and the configured limit cost.
            succeed = this.WildMagicCast || this.passiveManager.ResourceCost(currentMagicCost, baseLimitCost);

            if (!succeed)
            {
                outer.SetNextStateToMain();
            }
            else
            {
                this.tracker = this.GetComponent<Modules.Components.MystTracker>();
                this.target = tracker.GetTrackingTarget();
                
                base.fixedAge = 0f;
                this.hasFired = false;

                this.duration = BlastingZone.baseDuration;
                // Fire runs at 7.4 seconds and the blast adds 0.6 seconds of delay, so damage
                // arrives at about 8 seconds, two seconds before the state ends.
                this.fireTime = 7.4f;
                base.characterBody.SetAimTimer(2f);
                this.animator = base.GetModelAnimator();
                this.passiveManager = base.GetComponent<MystPassiveManager>();
                this.passiveManager.isLimitBreaking = true;

                base.PlayAnimation("FullBody, Override", "BlastingZone", "SpellCast.playbackRate", 10f);
                base.PlayAnimation("Camera", "BlastingZoneCamera");
                this.passiveManager.cameraTime = 6f;
                if (this.passiveManager.cinematicCam)
                {
                    this.passiveManager.cinematicCam.entryLerpDuration = 1;
                    this.passiveManager.cinematicCam.exitLerpDuration = 1;
                }

                CameraTargetParams.CameraParamsOverrideRequest request = new CameraTargetParams.CameraParamsOverrideRequest
                {
                    cameraParamsData = limitCameraParams,
                    priority = 0,
                };
                camOverrideHandle = base.cameraTargetParams.AddParamsOverride(request, 0.5f);

                base.StartAimMode(base.GetAimRay(), duration, true);
                base.characterBody.outOfCombatStopwatch = 0f;
                this.animator.SetBool("attacking", true);

                // The character is frozen in place and facing while the limit plays; OnExit turns
                // both back on.
                this.characterMotor.enabled = false;
                this.characterDirection.enabled = false;
                if (NetworkServer.active)
                {
                    // Entangle matches the ten-second duration, invincibility lasts three seconds
                    // longer, and LimitLock lasts thirty seconds in total. Timed buffs are applied
                    // on the server.
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, this.duration);
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, this.duration + 3f);
                    base.characterBody.AddTimedBuff(Modules.Buffs.LimitLock, this.duration + 20);
                }

                // Hurtboxes are disabled here; OnExit enables them again.
                base.characterBody.disablingHurtBoxes = true;

                if (base.isAuthority)
                {
                    EffectManager.SpawnEffect(Modules.Assets.LimitBlastingZone, new EffectData
                    {
                        origin = base.characterBody.transform.position + new Vector3(0, -1, 0),
                        rotation = base.characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll*0.2f,
                    }, true);
                }
            }
        }
        private void MagicCastProcMethod()
        {
            // Raises the global interaction event for the character's Interactor and the manager's
            // interactable when MagUse is positive.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(base.gameObject.GetComponent<Interactor>(), this.passiveManager.interactable, base.characterBody.gameObject);
            }
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo killDamageInfo = new DamageInfo
                {
                    attacker = base.gameObject,
                };
                // A temporary object with a HealthComponent, placed at the character's position,
                // serves as the victim in the report passed to the death event, and is destroyed
                // right after.
                GameObject obj = new GameObject();
                obj.transform.position = this.transform.position;
                var healthComp = obj.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(killDamageInfo, healthComp, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                EntityStates.EntityState.Destroy(obj);
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            base.characterBody.outOfCombatStopwatch = 0f;
            if (this.animator)
            {
                this.animator.SetBool("attacking", false);
            }

            this.characterMotor.enabled = true;
            // Vertical velocity is zeroed only after a successful cast, so motion does not resume
            // with whatever vertical speed the motor held.
            if (succeed)
            {
                this.characterMotor.velocity.y = 0f;
            }
            this.characterDirection.enabled = true;
            base.characterBody.disablingHurtBoxes = false;
            base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 1f);
            this.passiveManager.isLimitBreaking = false;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Repeats the exit on every tick in case the cost failed.
            if (!succeed)
            {
                outer.SetNextStateToMain();
                return;
            }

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
            // The guard keeps the blast to one per cast, even though FixedUpdate keeps calling
            // Fire.
            if (!hasFired)
            {
                hasFired = true;

                if (succeed)
                {
                    MagicCastProcMethod();

                    if (base.isAuthority)
                    {
                        // Radius 50 centered 50 units ahead, so the area reaches from the caster's
                        // position out to 100 units forward. The damage ignores armor and
                        // blocking.
                        OrbManager.instance.AddOrb(new SkillStates.Myst.Spells.Orbs.MystDelayBlastDamage
                        {
                            attacker = base.gameObject,
                            baseForce = 0f,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.BypassArmor | DamageType.BypassBlock,
                            damageValue = base.characterBody.damage * this.currentDamageCoefficient,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            procChainMask = default(ProcChainMask),
                            procCoefficient = BlastingZone.procCoefficient,
                            radius = 50,
                            position = base.characterBody.transform.position + base.characterDirection.forward * 50f,

                            blastDelay = 0.6f,
                        });
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Vehicle priority sits above stun and freeze, so those cannot cut the limit short.
            return InterruptPriority.Vehicle;
        }
    }
}
