/*
 * Plays a long locked-in cinematic and, at its climax, applies damage of 1.5× full combined health
 * to every body on any team other than the caster's. OnEnter pays the cost, then freezes movement
 * and turning, disables hurtboxes, grants invincibility and starts the sequence camera and effect.
 * FixedUpdate calls Fire once at 11.75 s and leaves at 14 s. Fire runs the shared procs and then
 * the damage loop, which is server-side only. OnExit restores motor, direction, hurtboxes and the
 * passive manager's limit-break flag.
 */
using EntityStates;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.CharacterAI;
using MystMod.Modules;
using MystMod.Modules.Components;
using RoR2.Audio;
using EntityStates.Loader;
using RoR2.Projectile;
using UnityEngine.Networking;
using R2API.Networking.Interfaces;

namespace MystMod.SkillStates.Myst.Limits
{
    public class Pyroclasm : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;

        public static int baseLimitCost = Config.pyroclasmCost.Value;

        /// <summary>
        /// The sequence lasts 14 s and the damage lands at fireTime = 11.75 s, leaving 2.25 s of
        /// aftermath.
        /// </summary>
        public static float baseDuration = 14f;

        float duration;
        float fireTime;

        Animator animator;
        private MystTracker tracker;
        private HurtBox target;

        private CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;
        public static Vector3 limitCameraPosition = new Vector3(0, 0, -100);
        public override void OnEnter()
        {
            base.OnEnter();

            // The cost is paid before any setup, so a failed payment exits without touching the
            // motor, camera or buffs.
            succeed = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);

            if (!succeed)
            {
                outer.SetNextStateToMain();
                return;
            }

            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();

            fixedAge = 0f;

            hasFired = false;

            duration = baseDuration;

            fireTime = 11.75f;

            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();

            passiveManager = GetComponent<MystPassiveManager>();
            // Set for the length of the sequence and cleared in OnExit.
            passiveManager.isLimitBreaking = true;

            PlayAnimation("FullBody, Override", "PyroclasmSequence", "", 0.5f);
            PlayAnimation("Camera", "Pyroclasm Camera");

            passiveManager.cameraTime = 14f;

            if (passiveManager.cinematicCam)
            {
                passiveManager.cinematicCam.entryLerpDuration = 1.5f;
                passiveManager.cinematicCam.exitLerpDuration = 3f;
            }

            StartAimMode(GetAimRay(), duration, true);
            // Starting the out-of-combat stopwatch at −14 keeps the body counted as in combat for
            // the 14 s sequence; OnExit resets it to 0.
            characterBody.outOfCombatStopwatch = -14f;
            

            animator.SetBool("attacking", true);
            // With the motor and direction disabled the caster cannot move or turn until OnExit
            // turns them back on.
            characterMotor.enabled = false;
            characterDirection.enabled = false;

            if (NetworkServer.active)
            {
                // Invincibility lasts 14 + 9 = 23 s and LimitLock lasts 14 + 20 = 34 s, so both
                // outlast the state.
                characterBody.AddTimedBuff(RoR2.RoR2Content.Buffs.HiddenInvincibility, duration + 9f);
                characterBody.AddTimedBuff(Buffs.LimitLock, duration + 20f);
            }
            // Cleared again in OnExit.
            characterBody.disablingHurtBoxes = true;

            if (isAuthority)
            {
                // The effect grows with MagAll; for example, MagAll = 3 gives a scale of 1 + 3 ×
                // 0.2 = 1.6.
                EffectManager.SpawnEffect(Assets.LimitPyroclasm, new EffectData
                {
                    origin = characterBody.transform.position + new Vector3(0f, -1f, 0f),
                    rotation = characterDirection.targetTransform.rotation,
                    scale = 1f + MagAll * 0.2f
                }, true);
            }
        }
        private float currentMagicCost = baseMagicCost;

        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }

            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = gameObject;
                GameObject victim = new GameObject();
                victim.transform.position = transform.position;
                HealthComponent victimHealth = victim.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, victimHealth, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(victim);
            }
        }

        private bool hasFired = false;

        private bool succeed = false;

        /// <summary>
        /// OnExit restores everything without checking succeed, so it also runs after an aborted
        /// cast.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            characterBody.outOfCombatStopwatch = 0f;
            if (animator)
            {
                animator.SetBool("attacking", false);
            }
            characterMotor.enabled = true;
            characterDirection.enabled = true;
            characterBody.disablingHurtBoxes = false;

            cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 1f);

            passiveManager.isLimitBreaking = false;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Only a failed payment in OnEnter leaves succeed false, because Fire never clears it
            // here.
            if (!succeed)
            {
                outer.SetNextStateToMain();
                return;
            }

            if (fixedAge >= fireTime)
            {
                Fire();
            }

            // With no cancel input, the state ends only at duration or when something of Vehicle
            // priority or higher interrupts it.
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
                return;
            }
        }

        void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;

                if (succeed)
                {
                    MagicCastProcMethod();
                    if (NetworkServer.active)
                    {
                        // The damage starts at 0 and is set per victim below; with procCoefficient
                        // 0 the hit triggers no item procs.
                        DamageInfo damageInfo = new DamageInfo
                        {
                            attacker = gameObject,
                            damage = 0f,
                            force = Vector3.zero,
                            crit = false,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = (DamageType)262210,
                            inflictor = null
                        };
                        // This starting position only survives if no victim is hit, because each
                        // damaged body overwrites it with its own core position.
                        if (target)
                        {
                            damageInfo.position = target.transform.position;
                        }
                        else
                        {
                            damageInfo.position = transform.position;
                        }

                        damageInfo.procChainMask = default(ProcChainMask);
                        damageInfo.procCoefficient = 0f;

                        // Tries every team index from −10 to 19 except the caster's own, so allies
                        // are spared and every other team is hit.
                        for (int i = -10; i < 20; i++)
                        {
                            if (i != (int)GetTeam())
                            {
                                var components = TeamComponent.GetTeamMembers((TeamIndex)i);
                                // Walking from the end keeps the remaining indices valid if a
                                // member leaves the list while the loop is running.
                                int j = components.Count - 1;
                                while (j >= 0)
                                {
                                    TeamComponent teamComponent = components[j];
                                    CharacterBody cb = teamComponent.gameObject.GetComponent<CharacterBody>();
                                    if (cb && cb.healthComponent)
                                    {
                                        // Damage is 1.5× the target's full combined health; for
                                        // example, a body with 1000 health and 200 shield takes
                                        // 1800.
                                        damageInfo.damage = cb.healthComponent.fullCombinedHealth * 1.5f;
                                        damageInfo.position = cb.corePosition;
                                        cb.healthComponent.TakeDamage(damageInfo);
                                    }
                                    j--;
                                }
                            }
                        }
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Using Vehicle priority means only interrupts of that level or above can end the
            // cinematic early.
            return InterruptPriority.Vehicle;
        }
    }
}
