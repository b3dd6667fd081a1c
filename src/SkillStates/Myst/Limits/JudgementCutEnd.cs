/*
 * Runs the Judgement Cut End limit as a 12.5 second entity state with three timed phases. On entry
 * it charges the limit cost unless WildMagicCast is set, roots and protects the caster, pulls the
 * camera back, plays the animation and effect and, for a local player, adds a volume fade. At 5.5
 * seconds Freeze gathers colliders in a sphere on the server, halts the AI, motor and animator of
 * each hostile body found and keeps the colliders in targets. At 10 seconds Fire restores camera
 * and sound, re-enables those same bodies and fires a blast numberOfHits times, and at 12.5
 * seconds the authority returns to the main state.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates;
using RoR2.Networking;
using MystMod.Modules;
using OrographicGambitBaseMod.Modules;
using OrographicGambitBaseMod.Modules.Components;
using MystMod.Modules.Components;

namespace MystMod.SkillStates.Myst.Limits
{
    /// <summary>
    /// As in the base class contract, passiveManager must already be set by base.OnEnter since the
    /// cost check reads it before this state assigns it.
    /// </summary>
    public class JudgementCutEnd : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;
        private float currentMagicCost = baseMagicCost;
        /// <summary>
        /// Static Config reads happen once, at first use of the class, so later config edits do not
        /// change these values.
        /// </summary>
        public static int baseLimitCost = Modules.Config.JCECost.Value;
        public static float baseDamageCoefficient = Modules.Config.JCEDamage.Value;
        /// <summary>
        /// Per-instance copy of the config coefficient, used for the blast damage in Fire.
        /// </summary>
        private float currentDamageCoefficient = baseDamageCoefficient;
        public static float procCoefficient = Modules.Config.JCEProc.Value;

        /// <summary>
        /// The state's timeline runs on this: Freeze at 5.5 s, Fire at 10 s, exit at 12.5 s.
        /// </summary>
        public static float baseDuration = 12.5f;

        /// <summary>
        /// Scaled by 1 + MagAll × 0.2 in both Freeze and Fire, e.g. MagAll 2 gives 25 × 1.4 = 35.
        /// </summary>
        public static float baseRadius = 25f;

        /// <summary>
        /// A float, so Fire's loop runs ceil(numberOfHits) times while each hit is divided by the
        /// exact value.
        /// </summary>
        public static float numberOfHits = Modules.Config.JCEnumberOfHits.Value;

        private float duration;
        private float fireTime;
        private float freezeTime;
        private bool hasFired = false;
        private bool hasFrozen = false;
        private Animator animator;
        private MystTracker tracker;
        private HurtBox target;
        private VolumeController volumeController;
        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;

        public static Vector3 limitCameraPosition = new Vector3(0f, 0f, -30f);
        CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 4f,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };

        private bool succeed = false;
        /// <summary>
        /// Filled by Freeze, walked again by Fire to undo the freeze, and cleared in OnExit; it
        /// stays null until Freeze runs on the server.
        /// </summary>
        private Collider[] targets = null;
        public override void OnEnter()
        {
            base.OnEnter();

            // Short-circuits: with WildMagicCast true, ResourceCost is not called and nothing is
            // charged.
            succeed = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);
            if (!succeed)
            {
                outer.SetNextStateToMain();
            }
            else
            {

                this.tracker = base.GetComponent<MystTracker>();
                
                this.target = tracker.GetTrackingTarget();

                // Restarting fixedAge makes every phase time count from this point.
                base.fixedAge = 0f;

                hasFired = false;
                hasFrozen = false;
                this.duration = JudgementCutEnd.baseDuration;
                // Fire at 10 s and freeze at 5.5 s, both within the 12.5 s duration set above.
                this.fireTime = 10f;
                this.freezeTime = 5.5f;
                base.characterBody.SetAimTimer(2f);

                this.animator = base.GetModelAnimator();
                this.passiveManager = base.GetComponent<MystPassiveManager>();
                this.passiveManager.isLimitBreaking = true;
                base.PlayAnimation("FullBody, Override", "Judgement Cut End");
                
                CameraTargetParams.CameraParamsOverrideRequest request = new CameraTargetParams.CameraParamsOverrideRequest
                {
                    cameraParamsData = limitCameraParams,
                    priority = 0f,
                };
                // Blends in over 0.5 s; the override is removed in Fire, not in OnExit.
                camOverrideHandle = base.cameraTargetParams.AddParamsOverride(request, 0.5f);
                
                // Keeps aim mode for the whole 12.5 s state.
                base.StartAimMode(base.GetAimRay(), duration, true);
                // Cleared here and again in OnExit so the caster counts as in combat at both ends.
                base.characterBody.outOfCombatStopwatch = 0f;
                animator.SetBool("attacking", true);

                this.characterMotor.enabled = false;
                this.characterDirection.enabled = false;
                
                if (NetworkServer.active)
                {
                    // Server-only: Entangle lasts the 12.5 s state, invincibility 3 s longer (15.5
                    // s) and LimitLock 20 s longer (32.5 s).
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, duration + 3f);
                    base.characterBody.AddTimedBuff(Modules.Buffs.LimitLock, duration + 20f);
                }
                base.characterBody.disablingHurtBoxes = true;

                if (base.isAuthority)
                {
                    // Only the authority spawns it, transmitted to others; scale 1 + MagAll × 0.2,
                    // e.g. MagAll 1 gives 1.2, placed half a unit below the body.
                    EffectManager.SpawnEffect(Modules.Assets.LimitJudgementCutEnd, new EffectData
                    {
                        origin = characterBody.transform.position + new Vector3(0f, -0.5f, 0f),
                        rotation = characterDirection.targetTransform.rotation,
                        scale = 1 + (MagAll * 0.2f)
                    }, true);
                }
                // The volume fade is local to the controlling player, so other peers and
                // AI-controlled bodies never get one.
                if (base.isAuthority && base.characterBody.isPlayerControlled)
                {
                    this.volumeController = base.gameObject.AddComponent<VolumeController>();
                    // Fade-out timing runs from 0 to 4 s and fade-in timing is set to 10 s,
                    // matching fireTime, where Fire also removes the component.
                    this.volumeController.fadeOutStartTime = 0f;
                    this.volumeController.fadeOutEndTime = 4f;
                    this.volumeController.fadeInStartTime = 10f;
                    this.volumeController.fadeInEndTime = 10f;
                    this.volumeController.fadeSFX = true;
                    this.volumeController.fadeMSX = true;
                }
            }
        }


        /// <summary>
        /// Same proc hooks as the berserk form change: an interaction event when MagUse is above
        /// zero, and a server-side death report built around a throwaway HealthComponent when
        /// MagKill is above zero.
        /// </summary>
        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<RoR2.Interactor>(), this.passiveManager.interactable, characterBody.gameObject);
            }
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

                Destroy(tempObject);
            }
        }

        /// <summary>
        /// Undoes OnEnter whether or not the cost succeeded; the volume controller is destroyed
        /// here only if Fire has not already done so.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            if (volumeController) {
                Destroy(this.volumeController);
            }
            this.characterMotor.enabled = true;
            if (succeed)
            {
                // Only on success, so the caster does not resume movement carrying vertical
                // velocity held in the motor from before it was disabled.
                this.characterMotor.velocity.y = 0f;
            }
            
            this.characterDirection.enabled = true;
            base.characterBody.disablingHurtBoxes = false;

            this.passiveManager.isLimitBreaking = false;
            base.characterBody.outOfCombatStopwatch = 0f;
            if (this.animator) {
                this.animator.SetBool("attacking", false);
            }
            // Drops the collider references collected by Freeze.
            targets = null;
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Freeze is checked before Fire so that, even if one tick passes both thresholds, targets
        /// is filled before Fire reads it; each method guards itself with its own flag.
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
                if ((base.fixedAge >= this.freezeTime))
                {
                    this.Freeze();
                }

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
        /// Runs once at 10 s; camera and volume are restored on every peer, while unfreezing and
        /// damage are server-only.
        /// </summary>
        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                if (this.volumeController) {
                    Destroy(this.volumeController);
                }
                base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 1f);

                if (succeed)
                {
                    //PROC METHOD
                    MagicCastProcMethod();

                    // Reuses the collider array from Freeze rather than querying again, so bodies
                    // frozen at 5.5 s are re-enabled even if they have moved off, and bodies that
                    // arrived later were never frozen.
                    if (base.characterBody.isServer)
                    {
                        // Any exception while unfreezing, including a null targets array, is
                        // caught and logged, and the finally block still fires the blast.
                        try
                        {
                            int i = 0;
                            while (i < targets.Length)
                            {

                                if (targets[i])
                                {
                                    Collider collider = targets[i];
                                    RoR2.HealthComponent hp = null;
                                    if (collider)
                                    {
                                        RoR2.HurtBox hurtBox = collider.GetComponent<HurtBox>();
                                        if (hurtBox)
                                        {
                                            hp = hurtBox.healthComponent;
                                        }
                                    }

                                    if (hp)
                                    {
                                        // Same team check as Freeze, so the set of bodies touched
                                        // here matches the set that was frozen.
                                        if (FriendlyFireManager.ShouldSplashHitProceed(hp, base.GetTeam()))
                                        {
                                            if (hp && hp.body && hp.body.modelLocator && hp.body.modelLocator.modelTransform)
                                            {
                                                if (hp.body.master)
                                                {
                                                    hp.body.master.enabled = true;

                                                    var aiComponents = hp.body.master.aiComponents;
                                                    for (int count = aiComponents.Length, j = 0; j < count; j++)
                                                    {
                                                        if (aiComponents[j]) { aiComponents[j].enabled = true; }
                                                    }
                                                }
                                                if (hp.body.characterMotor)
                                                {
                                                    hp.body.characterMotor.enabled = true;
                                                }
                                                var animator = hp.body.modelLocator.modelTransform.GetComponent<Animator>();
                                                if (animator)
                                                {
                                                    animator.enabled = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                i++;
                            }
                        }
                        catch
                        {
                            Debug.LogWarning("JCE failed to unfreeze everything");
                        }
                        finally
                        {
                            // Recomputed from the current MagAll, so the damage radius can differ
                            // from the freeze radius if MagAll changed in between.
                            float safeRadius = (JudgementCutEnd.baseRadius * (1 + (MagAll * 0.2f)));
                            BlastAttack blast = new BlastAttack
                            {
                                attacker = base.gameObject,
                                baseDamage = base.characterBody.damage * currentDamageCoefficient / numberOfHits,
                                baseForce = 0f,
                                bonusForce = new Vector3(0f, 0f, 0f),
                                crit = RoR2.Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                                damageColorIndex = RoR2.DamageColorIndex.Default,
                                damageType = DamageType.BypassOneShotProtection,
                                falloffModel = BlastAttack.FalloffModel.None,
                                inflictor = null,
                                position = base.characterBody.transform.position,
                                procChainMask = default(ProcChainMask),
                                procCoefficient = JudgementCutEnd.procCoefficient,
                                radius = safeRadius,
                                teamIndex = TeamComponent.GetObjectTeam(base.gameObject),
                            };

                            // With a fractional count the loop overshoots: numberOfHits 2.5 fires
                            // 3 blasts of damage / 2.5, totalling 1.2 × the coefficient's damage;
                            // crit was rolled once for all hits.
                            for (int i = 0; i < JudgementCutEnd.numberOfHits; i++)
                            {
                                blast.Fire();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once at 5.5 s and only on the server, storing its overlap result in targets for
        /// Fire.
        /// </summary>
        private void Freeze()
        {
            if (!this.hasFrozen)
            {
                this.hasFrozen = true;

                if (succeed)
                {
                    if (base.characterBody.isServer)
                    {
                        float safeRadius = (JudgementCutEnd.baseRadius * (1 + (MagAll * 0.2f)));
                        // Queries the entityPrecise layer, so each hurtbox collider in range is
                        // one entry and a body with several hurtboxes is processed once per
                        // collider.
                        this.targets = Physics.OverlapSphere(base.characterBody.transform.position, safeRadius, LayerIndex.entityPrecise.mask);
                        
                        int i = 0;
                        while (i < targets.Length)
                        {

                            if (targets[i])
                            {
                                Collider collider = targets[i];
                                RoR2.HealthComponent hp = null;
                                if (collider)
                                {
                                    RoR2.HurtBox hurtBox = collider.GetComponent<HurtBox>();
                                    if (hurtBox)
                                    {
                                        hp = hurtBox.healthComponent;
                                    }
                                }

                                if (hp)
                                {
                                    if (FriendlyFireManager.ShouldSplashHitProceed(hp, this.GetTeam()))
                                    {
                                        if (hp && hp.body && hp.body.modelLocator && hp.body.modelLocator.modelTransform)
                                        {
                                            // TimeLock lasts 6 s, from 5.5 to 11.5 s, covering the
                                            // 10 s fire time.
                                            hp.body.AddTimedBuff(Modules.Buffs.TimeLock, 6f);
                                            if (hp.body.master)
                                            {
                                                // Turns off the master and each AI component, then
                                                // the motor and model animator; Fire re-enables the
                                                // same pieces in the same order.
                                                hp.body.master.enabled = false;

                                                var aiComponents = hp.body.master.aiComponents;
                                                for (int count = aiComponents.Length, j = 0; j < count; j++)
                                                {
                                                    if (aiComponents[j]) { aiComponents[j].enabled = false; }
                                                }
                                            }
                                            if (hp.body.characterMotor)
                                            {
                                                hp.body.characterMotor.enabled = false;
                                            }
                                            var animator = hp.body.modelLocator.modelTransform.GetComponent<Animator>();
                                            if (animator)
                                            {
                                                animator.enabled = false;
                                            }
                                        }
                                    }
                                }
                            }
                            i++;
                        }
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only interrupts of Vehicle priority or higher can replace this state.
            return InterruptPriority.Vehicle;
        }
    }
}
