/*
 * Runs one cast of a dispel spell as an entity state. On entry it snapshots enemy and ally targets
 * from the MystTracker, scales its timing by attack speed and prices the cast from the Mag
 * modifier fields. Once the fire time passes, FixedUpdate calls Fire, which pays the cost through
 * the passive manager and runs the item proc and syphon hooks. Fire then cleanses the caster on
 * the server and has the authority send purge messages for enemies and dispel messages for allies.
 * After a paid cast, the authority chains into a fresh instance until spellComboIndex reaches
 * MagMulti.
 */
using EntityStates;
using EntityStates.Merc;
using MystMod.Modules.Components;
using MystMod.SkillStates.BaseStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using RoR2.Projectile;

namespace MystMod.SkillStates.Myst.Spells
{
    public class DispelMagic : BaseMagiciteSkill
    {
        /// <summary>
        /// Read from config once, when the type's static fields initialize, so later changes to
        /// that config entry do not reach this field. The per-cast price is derived from it in
        /// MagicSupportMethod.
        /// </summary>
        public static float baseMagicCost = Modules.Config.dispelMagicMagic.Value;
        /// <summary>
        /// Passed as the limit part of ResourceCost, so this spell charges magic only.
        /// </summary>
        public static int baseLimitCost = 0;
        private float currentMagicCost = baseMagicCost;
        public static float baseDuration = 0.65f;

        private float duration;
        private float fireTime;
        /// <summary>
        /// Guards Fire, which FixedUpdate calls on every tick past fireTime, so the cast resolves
        /// only once per state.
        /// </summary>
        private bool hasFired = false;
        /// <summary>
        /// Set only when Fire resolves a cast. It decides whether FixedUpdate chains another combo
        /// cast, so a failed payment ends the chain.
        /// </summary>
        private bool succeed = false;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        private HurtBox target;
        /// <summary>
        /// Secondary enemy list from the tracker. The MagAll loop in Fire reads from index 1 upward
        /// and never uses index 0.
        /// </summary>
        private HurtBox[] targets;
        private HurtBox Allytarget;
        private HurtBox[] Allytargets;
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();
            this.tracker = base.GetComponent<Modules.Components.MystTracker>();
            this.target = this.tracker.GetTrackingTarget();
            this.targets = this.tracker.GetSecondaryTargets();
            this.Allytarget = this.tracker.GetAllyTarget();
            this.Allytargets = this.tracker.GetAllyTargets();
            base.fixedAge = 0f;
            hasFired = false;
            // Follow-up combo casts run five times faster. For example, with attackSpeedStat 2,
            // the first cast gets 0.5 and a follow-up gets 0.1.
            float animationSpeed = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            this.duration = baseDuration * animationSpeed;
            // With attackSpeedStat 2 on the first cast, duration is 0.65 × 0.5 = 0.325 s and the
            // spell resolves at 0.195 s.
            this.fireTime = 0.6f * this.duration;
            base.characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();
            // The price is fixed here at entry, so Fire charges and syphons from this value even
            // if the modifiers change mid-state.
            MagicSupportMethod();

            base.PlayAnimation("Gesture, Override", "SwordCastO",
                "SpellCast.playbackRate", 1f * animationSpeed);
            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            // Scales the base by turbo (+20% each), thrift (−10% each) and multi (+50% plus 50%
            // each), then adds flat surcharges for MagUse and MagKill that start at 10 and fall by
            // 1 per level, floored at 0. For example, base 20 with MagTurbo 1, MagMulti 2 and
            // MagUse 3 gives 20 × 2.7 + 8 = 62.
            currentMagicCost = (baseMagicCost * (1 + .20f * MagTurbo + -.10f * MagThrift + (MagMulti > 0 ? .50f + .50f * MagMulti: 0f)) + (Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0)) + (Mathf.Max(MagKill > 0 ? 11f + -1f * MagKill : 0f, 0f)));
        }

        private void MagicCastProcMethod()
        {
            if(MagUse > 0)
            {
                // Reports an interaction with the passive manager's interactable, so handlers
                // subscribed to interactions run on each cast.
                GlobalEventManager.instance.OnInteractionBegin(base.gameObject.GetComponent<Interactor>(), passiveManager.interactable, base.characterBody.gameObject);
            }

            if (NetworkServer.active && MagKill > 0)
            {
                // Server only: builds a death report for a throwaway object so that on-kill
                // handlers run without anything dying.
                DamageInfo damageInfo  = new DamageInfo();
                damageInfo.attacker = base.gameObject;

                GameObject dummyBody = new GameObject();
                // The throwaway victim sits at the caster's position, so any position the handlers
                // take from the victim is the caster's.
                dummyBody.transform.position = base.transform.position;
                HealthComponent victim = dummyBody.AddComponent<HealthComponent>();
                
                DamageReport damageReport = new DamageReport(damageInfo, victim, 1f, base.healthComponent.combinedHealth);

                GlobalEventManager.instance.OnCharacterDeath(damageReport);

                // The object is destroyed only after OnCharacterDeath returns, so it exists while
                // the handlers run.
                Destroy(dummyBody);
            }
        }

        private void MagicSyphonMethod()
        {
            //convert into healing
            if (NetworkServer.active)
            {
                // Heals in proportion to the price paid. For example, cost 50, MagHsyphon 1 and
                // body damage 12 give 50 / 25 × 1 × 12 = 24 health.
                base.healthComponent.Heal((currentMagicCost / 25) * MagHsyphon * base.characterBody.damage, default, true);
            }

            //convert into mana
            passiveManager.GrantNetworkedLimit((currentMagicCost / 50) * MagLsyphon, false);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // This can be true on many ticks; the hasFired check inside Fire keeps the cast to one
            // resolution.
            if (base.fixedAge >= this.fireTime)
            {
                Fire();
            }
            // Only the authority picks the next state. With MagMulti 2, indices 0, 1 and 2 run,
            // for three casts in all, and only the first is paid.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                if (succeed && spellComboIndex < MagMulti)
                {
                    // A fresh state reruns OnEnter, so the follow-up re-reads targets and reprices
                    // itself with its higher combo index.
                    this.outer.SetNextState(new DispelMagic
                    {
                        MagMulti = MagMulti,
                        spellComboIndex = spellComboIndex + 1
                    });
                    
                }
                else
                {
                    this.outer.SetNextStateToMain();
                }

            }

        }

        private void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;

                succeed = false;

                //run this again in case the target died before this skill resolved
                if (!target)
                {
                    // Only the enemy targets are refreshed here. The ally target and ally list
                    // stay as snapshotted in OnEnter.
                    target = tracker.GetTrackingTarget();
                    targets = tracker.GetSecondaryTargets();
                }

                // Follow-up combo casts skip payment. For the first cast, a false result from
                // ResourceCost leaves succeed false, so nothing fires and the chain stops.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    //initial explosion around caster
                    if (base.isAuthority)
                    {
                        // The burst effect is anchored to the caster's own body at its feet,
                        // whether or not any target exists.
                        EffectData effectData = new EffectData
                        {
                            origin = this.characterBody.healthComponent.body.footPosition,
                            rootObject = this.characterBody.healthComponent.body.gameObject,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f
                        };
                        EffectManager.SpawnEffect(Assets.SpellDispelMagic, effectData, true);
                    }
                    if (NetworkServer.active)
                    {
                        // Server-side cleanse of the caster's own body, using the given set of
                        // flags.
                        Util.CleanseBody(this.characterBody, true, false, false, true, true, false);
                    }
                    // Enemy targets get the purge flag. The message goes to the server, which
                    // applies the effect, while the visual spawns here on the authority.
                    if (base.isAuthority && target != null)
                    {
                        EffectData effectData = new EffectData
                        {
                            origin = target.healthComponent.body.footPosition,
                            rootObject = target.healthComponent.body.gameObject,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f
                        };
                        EffectManager.SpawnEffect(Assets.SpellDispelMagic, effectData, true);
                        new MystTargetEffect
                        {
                            attacker = this.characterBody.gameObject,
                            target = target.healthComponent.body.gameObject,
                            purge = true,
                        }.Send(R2API.Networking.NetworkDestination.Server);

                        if (MagAll > 0)
                        {
                            // Caps the extra hits at MagAll, limited by the list length. For
                            // example, with MagAll 2 and five targets, indices 1 and 2 are hit;
                            // with two targets, only index 1 is hit.
                            for (int i = 0; i < MagAll && i + 1 < targets.Length; i++)
                            {
                                HurtBox NextTarget = targets[i + 1];
                                if (NextTarget)
                                {
                                    EffectData nexteffectData = new EffectData
                                    {
                                        origin = NextTarget.healthComponent.body.footPosition,
                                        rootObject = NextTarget.healthComponent.body.gameObject,
                                        rotation = base.characterDirection.targetTransform.rotation,
                                        scale = 1f
                                    };
                                    EffectManager.SpawnEffect(Assets.SpellDispelMagic, nexteffectData, true);
                                    new MystTargetEffect
                                    {
                                        attacker = this.characterBody.gameObject,
                                        target = NextTarget.healthComponent.body.gameObject,
                                        purge = true,
                                    }.Send(R2API.Networking.NetworkDestination.Server);
                                }
                            }

                        }
                    }

                    // This block is independent of the enemy block, so allies are dispelled even
                    // when no enemy target exists.
                    if (base.isAuthority && Allytarget != null)
                    {
                        EffectData effectData = new EffectData
                        {
                            origin = Allytarget.healthComponent.body.footPosition,
                            rootObject = Allytarget.healthComponent.body.gameObject,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f
                        };
                        EffectManager.SpawnEffect(Assets.SpellDispelMagic, effectData, true);
                        // Allies get the dispel flag rather than purge, so the server can treat
                        // allies and enemies differently.
                        new MystTargetEffect
                        {
                            attacker = this.characterBody.gameObject,
                            target = Allytarget.healthComponent.body.gameObject,
                            dispel = true,
                        }.Send(R2API.Networking.NetworkDestination.Server);

                        if (MagAll > 0)
                        {
                            for (int i = 0; i < MagAll && i + 1 < Allytargets.Length; i++)
                            {
                                HurtBox NextTarget = Allytargets[i + 1];
                                if (NextTarget)
                                {
                                    EffectData nexteffectData = new EffectData
                                    {
                                        origin = NextTarget.healthComponent.body.footPosition,
                                        rootObject = NextTarget.healthComponent.body.gameObject,
                                        rotation = base.characterDirection.targetTransform.rotation,
                                        scale = 1f
                                    };
                                    EffectManager.SpawnEffect(Assets.SpellDispelMagic, nexteffectData, true);
                                    new MystTargetEffect
                                    {
                                        attacker = this.characterBody.gameObject,
                                        target = NextTarget.healthComponent.body.gameObject,
                                        dispel = true,
                                    }.Send(R2API.Networking.NetworkDestination.Server);
                                }
                            }

                        }

                    }
                    
                    
                }
            }


        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only states of PrioritySkill priority or higher can interrupt this cast.
            return InterruptPriority.PrioritySkill;
        }
    }
}
