/*
 * Runs the berserk form-change limit as a short entity state. On entry it charges the limit cost
 * (skipped when WildMagicCast is set), freezes the caster's motor and facing, grants invincibility
 * on the server, pulls the camera back and plays the entry effect. Half a second in, Fire runs
 * once: it triggers the magic proc hooks, attaches sword and root effects to the model, queues a
 * flat-health blast orb on the authority, applies the form buff on the server and hands everything
 * to MystPassiveManager.EnterFormchange. After two seconds the authority returns to the main
 * state, and OnExit restores motor, facing, hurtboxes, camera and the limit-breaking flag.
 */
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates;
using System;
using RoR2.Networking;
using MystMod.Modules;
using MystMod.SkillStates.Myst.Spells.Orbs;

namespace MystMod.SkillStates.Myst.Limits
{
    /// <summary>
    /// The base class's OnEnter must already have set passiveManager, because the cost check reads
    /// it before this state assigns it; WildMagicCast, MagUse, MagKill and MagAll from the base
    /// drive cost skipping, proc hooks and effect scaling.
    /// </summary>
    public class FormChangeBerserk : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;
        /// <summary>
        /// Copied from baseMagicCost when each instance is constructed, so with the static at 0
        /// only the limit cost passed to ResourceCost varies.
        /// </summary>
        private float currentMagicCost = baseMagicCost;
        /// <summary>
        /// Static initializers read the Config values once, when the class is first used, so config
        /// changes made after that do not reach this state.
        /// </summary>
        public static int baseLimitCost = Modules.Config.berserkFormCost.Value;
        public static float baseDamageCoefficient = 0.5f;
        public static float procCoefficient = 1f;

        public static float baseDuration = 2.0f;
        private float duration;
        private float fireTime;
        public static float formchangeDuration = Modules.Config.berserkFormDuration.Value;
        public static float moveSpeedModifier = Modules.Config.berserkFormSpeed.Value;
        public static float jumpPowerModifier = Modules.Config.berserkFormJump.Value;
        public static float armourModifier = Modules.Config.berserkFormArmor.Value;
        /// <summary>
        /// Guards Fire, which FixedUpdate calls on every tick past fireTime, so the form change
        /// happens exactly once per entry.
        /// </summary>
        private bool hasFired = false;
        private Animator animator;
        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;
        public static Vector3 limitCameraPosition = new Vector3(0f, 0f, -15f);
        /// <summary>
        /// Holds the camera 15 units behind the pivot with pitch clamped to ±70 degrees while the
        /// limit plays.
        /// </summary>
        CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1f,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };

        /// <summary>
        /// Set once in OnEnter and read by FixedUpdate and Fire, so a failed cost keeps every later
        /// step from running.
        /// </summary>
        private bool succeed = false;
        public override void OnEnter()
        {
            base.OnEnter();

            // The || short-circuits: when WildMagicCast is true ResourceCost is never called and
            // nothing is charged.
            succeed = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);
            if (!succeed)
            {
                // On failure the rest of OnEnter is skipped, but OnExit still runs its restore
                // steps unconditionally.
                outer.SetNextStateToMain();
            }
            else
            {
                // Restarting fixedAge makes the 0.5 s fire time and 2 s duration count from this
                // point.
                base.fixedAge = 0f;

                hasFired = false;
                this.duration = FormChangeBerserk.baseDuration;
                this.fireTime = 0.5f;
                
                base.characterBody.SetAimTimer(2f);
                this.animator = GetModelAnimator();
                this.passiveManager = base.GetComponent<MystPassiveManager>();
            
                this.passiveManager.isLimitBreaking = true;
                base.PlayAnimation("Body", "BerserkEnter", "", 1f);
                
                CameraTargetParams.CameraParamsOverrideRequest request = new CameraTargetParams.CameraParamsOverrideRequest
                {
                    cameraParamsData = limitCameraParams,
                    priority = 0f,
                };
                // Blends in over 0.2 s; OnExit removes it with a 1 s blend out using this handle.
                camOverrideHandle = base.cameraTargetParams.AddParamsOverride(request, 0.2f);
                
                // Motor and facing stay off for the whole state and are switched back on in
                // OnExit.
                characterMotor.enabled = false;
                characterDirection.enabled = false;
                
                if (NetworkServer.active)
                {
                    // Buffs are server-only; invincibility lasts the 2 s state, while LimitLock
                    // runs 26 s and outlives it.
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, duration);
                    base.characterBody.AddTimedBuff(Modules.Buffs.LimitLock, 26f);
                }
                // Set on every peer, not only the server, and cleared in OnExit.
                base.characterBody.disablingHurtBoxes = true;

                if (base.isAuthority)
                {
                    // Only the authority spawns the effect, with transmit set so other clients see
                    // it; scale grows 0.2 per MagAll, e.g. MagAll 3 gives 1 + 0.6 = 1.6, and it
                    // sits one unit below the body.
                    EffectManager.SpawnEffect(Assets.FormchangeBerserkEnter, new EffectData
                    {
                        origin = characterBody.transform.position + new Vector3(0f, -1f, 0f),
                        rotation = characterDirection.targetTransform.rotation,
                        scale = 1 + (MagAll * 0.2f)
                    }, true);
                }
            }
        }

        /// <summary>
        /// Raises the global interaction and death events on the caster's behalf so that listeners
        /// of those events react to the cast, each only when its counter is above zero.
        /// </summary>
        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<RoR2.Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // The death event only fires on the server; the report names this object as attacker,
            // a throwaway HealthComponent as victim, 1 as damage and the caster's combined health.
            if (NetworkServer.active && MagKill > 0)
            {
                var attackerInfo = new DamageInfo();
                attackerInfo.attacker = this.gameObject;

                // we don't need this but the damage report creations errors without it
                var tempObject = new GameObject();
                tempObject.transform.position = base.transform.position;
                var damageReportVictim = tempObject.AddComponent<HealthComponent>();

                var damageReport = new DamageReport(attackerInfo, damageReportVictim, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);

                // The throwaway object exists only to build the report and is removed once the
                // event has run.
                Destroy(tempObject);
            }
        }

        /// <summary>
        /// Runs whether or not the cost succeeded, so every step here must be harmless when OnEnter
        /// bailed out early.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            characterMotor.enabled = true;
            characterDirection.enabled = true;
            base.characterBody.disablingHurtBoxes = false;
            
            base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 1f);
            this.passiveManager.isLimitBreaking = false;
        }

        /// <summary>
        /// On failure it asks for the main state every tick until the machine switches; otherwise
        /// only the authority ends the state at 2 s and other peers follow its state change.
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (!succeed)
            {
                outer.SetNextStateToMain();
            }
            else
            {
                if ((base.fixedAge >= this.fireTime))
                {
                    this.Fire();
                }
                if (base.fixedAge >= this.duration && isAuthority)
                {
                    this.outer.SetNextStateToMain();
                }
            }
        }

        /// <summary>
        /// Runs at most once; effects and the formchange handoff happen on every peer, while the
        /// orb and buff are limited to authority and server.
        /// </summary>
        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                if (succeed)
                {
                    //PROC METHOD
                    MagicCastProcMethod();

                    // Starts empty so EnterFormchange still receives a non-null array when the
                    // model has no ChildLocator.
                    var areaIndicator = Array.Empty<GameObject>();

                    var childLocator = base.modelLocator.modelTransform.GetComponent<ChildLocator>();
                    if (!childLocator)
                    {
                        Debug.LogWarning("[FORMCHANGE UNABLE TO FIND CHILD LOCATOR]");
                    }
                    else
                    {
                        // Each effect is parented to a model child (SwordTipRight, SwordTipLeft,
                        // Root) so it follows the model; the array is handed to EnterFormchange
                        // and this state keeps no other reference.
                        areaIndicator = new GameObject[] {
                        UnityEngine.Object.Instantiate<GameObject>(Assets.FormchangeBerserkSwordFX, childLocator.FindChild("SwordTipRight")),
                        UnityEngine.Object.Instantiate<GameObject>(Assets.FormchangeBerserkSwordFX, childLocator.FindChild("SwordTipLeft")),
                        UnityEngine.Object.Instantiate<GameObject>(Assets.FormchangeBerserkRootFX, childLocator.FindChild("Root")),
                   
                    };
                    }

                    // Only the authority queues the orb, so one blast is made per cast rather than
                    // one per peer.
                    if (this.isAuthority)
                    {
                        var orbManager = RoR2.Orbs.OrbManager.instance;
                        // Damage is body damage × 0.5, e.g. 20 gives 10, over a 24-unit radius
                        // with a negative base force and a 1200 upward bonus force; crit is rolled
                        // once and blastDelay is zero.
                        var blast = new MystDelayBlastDamage {
                            attacker = base.gameObject,
                            damageValue = base.characterBody.damage * baseDamageCoefficient,
                            baseForce = -300f,
                            bonusForce = new Vector3(0f, 1200f, 0f),
                            radius = 24f,
                            parent = base.characterBody.transform,
                            procChainMask = default(ProcChainMask),
                            procCoefficient = FormChangeBerserk.procCoefficient,
                            damageColorIndex = RoR2.DamageColorIndex.Default,
                            isCrit = RoR2.Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            impactEffect = Modules.Assets.MystBasicImpact,
                            damageType = DamageType.FlatHealth, //flat health damage
                            blastDelay = 0,
                        };

                        orbManager.AddOrb(blast);
                    }

 

                    if (NetworkServer.active)
                    {
                        // Added without a timer here; this state does not remove it.
                        base.characterBody.AddBuff(Modules.Buffs.FormchangeBerserk);
                    }

                    // Passes the config duration, the form buff, the three form skills plus the
                    // revert skill, red for both colours and the effect objects created above.
                    this.passiveManager.EnterFormchange(formchangeDuration, Modules.Buffs.FormchangeBerserk, this.BerserkFang, this.OmegaFinale, this.BerserkersWit, this.ExitFormchange, Color.red, Color.red, areaIndicator);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interrupts of Vehicle priority or higher can replace this state.
            return InterruptPriority.Vehicle;
        }

        /// <summary>
        /// These SkillDefs are instance field initializers, so every new FormChangeBerserk builds
        /// fresh definitions through Skills.CreateSkillDef, even when the cost later fails; all
        /// four share one stock, zero recharge, restock on assign and the Weapon state machine.
        /// </summary>
        private SkillDef BerserkFang = Skills.CreateSkillDef(new SkillDefInfo
        {
            skillName = "VALRODOR_MYST_MAGICITE_FORM_BSKFANG_NAME",
            skillNameToken = "VALRODOR_MYST_MAGICITE_FORM_BSKFANG_NAME",
            skillDescriptionToken = "VALRODOR_MYST_MAGICITE_FORM_BSKFANG_DESCRIPTION",
            skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconBSKFang"),
            activationState = new SerializableEntityStateType(typeof(Formchanges.Berserk.BerserkFang)),
            activationStateMachineName = "Weapon",
            baseMaxStock = 1,
            baseRechargeInterval = 0f,
            beginSkillCooldownOnSkillEnd = false,
            canceledFromSprinting = false,
            forceSprintDuringState = false,
            fullRestockOnAssign = true,
            interruptPriority = InterruptPriority.Any,
            resetCooldownTimerOnUse = false,
            isCombatSkill = false,
            mustKeyPress = false,
            cancelSprintingOnActivation = false,
            rechargeStock = 1,
            requiredStock = 1,
            stockToConsume = 1
        });

        /// <summary>
        /// Same settings as BerserkFang, activating Formchanges.Berserk.OmegaFinale.
        /// </summary>
        private SkillDef OmegaFinale = Skills.CreateSkillDef(new SkillDefInfo
        {
            skillName = "VALRODOR_MYST_MAGICITE_FORM_BSKOMEGA_NAME",
            skillNameToken = "VALRODOR_MYST_MAGICITE_FORM_BSKOMEGA_NAME",
            skillDescriptionToken = "VALRODOR_MYST_MAGICITE_FORM_BSKOMEGA_DESCRIPTION",
            skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconBSKOmega"),
            activationState = new SerializableEntityStateType(typeof(Formchanges.Berserk.OmegaFinale)),
            activationStateMachineName = "Weapon",
            baseMaxStock = 1,
            baseRechargeInterval = 0f,
            beginSkillCooldownOnSkillEnd = false,
            canceledFromSprinting = false,
            forceSprintDuringState = false,
            fullRestockOnAssign = true,
            interruptPriority = InterruptPriority.Any,
            resetCooldownTimerOnUse = false,
            isCombatSkill = false,
            mustKeyPress = false,
            cancelSprintingOnActivation = false,
            rechargeStock = 1,
            requiredStock = 1,
            stockToConsume = 1
        });

        /// <summary>
        /// Activates EmptySlot, so choosing this slot starts that state on the Weapon machine.
        /// </summary>
        private SkillDef BerserkersWit = Skills.CreateSkillDef(new SkillDefInfo
        {
            skillName = "VALRODOR_MYST_MAGICITE_FORM_BSKWIT_NAME",
            skillNameToken = "VALRODOR_MYST_MAGICITE_FORM_BSKWIT_NAME",
            skillDescriptionToken = "VALRODOR_MYST_MAGICITE_FORM_BSKWIT_DESCRIPTION",
            skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconBSKWit"),
            activationState = new SerializableEntityStateType(typeof(EmptySlot)),
            activationStateMachineName = "Weapon",
            baseMaxStock = 1,
            baseRechargeInterval = 0f,
            beginSkillCooldownOnSkillEnd = false,
            canceledFromSprinting = false,
            forceSprintDuringState = false,
            fullRestockOnAssign = true,
            interruptPriority = InterruptPriority.Any,
            resetCooldownTimerOnUse = false,
            isCombatSkill = false,
            mustKeyPress = false,
            cancelSprintingOnActivation = false,
            rechargeStock = 1,
            requiredStock = 1,
            stockToConsume = 1
        });

        /// <summary>
        /// Activates Formchanges.ExitFormchange with the same stock settings as the other three.
        /// </summary>
        private SkillDef ExitFormchange = Skills.CreateSkillDef(new SkillDefInfo
        {
            skillName = "VALRODOR_MYST_MAGICITE_FORM_REVERT_NAME",
            skillNameToken = "VALRODOR_MYST_MAGICITE_FORM_REVERT_NAME",
            skillDescriptionToken = "VALRODOR_MYST_MAGICITE_FORM_REVERT_DESCRIPTION",
            skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconFormRevert"),
            activationState = new SerializableEntityStateType(typeof(Formchanges.ExitFormchange)),
            activationStateMachineName = "Weapon",
            baseMaxStock = 1,
            baseRechargeInterval = 0f,
            beginSkillCooldownOnSkillEnd = false,
            canceledFromSprinting = false,
            forceSprintDuringState = false,
            fullRestockOnAssign = true,
            interruptPriority = InterruptPriority.Any,
            resetCooldownTimerOnUse = false,
            isCombatSkill = false,
            mustKeyPress = false,
            cancelSprintingOnActivation = false,
            rechargeStock = 1,
            requiredStock = 1,
            stockToConsume = 1
        });
    }
}
