/*
 * Runs a timed channel that, if it is allowed to finish, sends a heavy targeted hit at the tracked
 * enemy, and refunds the spent limit if it is cut short. OnEnter gets the target and pays the
 * cost, then starts the animation, effects and root; it aborts with a spoken line when there is no
 * target. FixedUpdate waits for fireTime, lets the player cancel before then, and exits at
 * duration. Fire runs once, triggers the on-cast procs and messages the server with the hit.
 * OnExit undoes the channel only when Fire never ran, using hasFired and succeed to tell a cancel
 * from a completed cast.
 */
using EntityStates;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.CharacterAI;
using RoR2.Projectile;
using MystMod.Modules;
using MystMod.Modules.Components;
using RoR2.Audio;
using UnityEngine.Networking;
using AK;
using OrographicGambitBaseMod.Modules.Components;
using R2API.Networking;
using MystMod.SkillStates.Myst.Networking;
using R2API.Networking.Interfaces;
using R2API;

namespace MystMod.SkillStates.Myst.Limits
{
    public class PowerWordKill : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;

        /// <summary>
        /// Read from the config once, when the class's static fields are initialised, so later
        /// config changes do not reach this field.
        /// </summary>
        public static int baseLimitCost = Config.PWKCost.Value;

        /// <summary>
        /// With baseFireTime of 5 the hit lands at 5 s and the state ends half a second later, at
        /// 5.5 s.
        /// </summary>
        public static float baseDuration = 5.5f;

        public static float baseFireTime = 5f;

        float duration;
        float fireTime;

        Animator animator;
        private MystTracker tracker;
        private HurtBox target;

        private HurtBox[] targets;

        private Transform muzzle;

        private GameObject channelVFX;

        /// <summary>
        /// Playing ID returned by Util.PlaySound; it is needed later to stop this particular
        /// channel loop with a fade.
        /// </summary>
        private uint ChannelSFX;

        private VolumeController volumeController;

        public override void OnEnter()
        {
            base.OnEnter();

            passiveManager = GetComponent<MystPassiveManager>();

            tracker = GetComponent<MystTracker>();
            // The target is checked before any cost is paid, so casting with nothing tracked costs
            // nothing. It only shows a line of text, and succeed stays false.
            target = tracker.GetTrackingTarget();
            targets = tracker.GetSecondaryTargets();
            if (!target)
            {
                FlavourText();
                outer.SetNextStateToMain();
                return;
            }

            // A wild magic cast skips payment entirely; otherwise ResourceCost decides whether the
            // limit cost can be paid.
            succeed = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);

            if (!succeed)
            {
                outer.SetNextStateToMain();
                return;
            }

            // Resetting the timers here means that fireTime and duration are measured from the
            // moment the cost was paid.
            fixedAge = 0f;

            hasFired = false;

            duration = baseDuration;

            fireTime = baseFireTime;

            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            PlayAnimation("FullBody, Override", "ChannelCastEnter", "SpellCast.playbackRate", 1.0f);

            StartAimMode(0.5f + duration);
            characterBody.outOfCombatStopwatch = 0f;

            animator.SetBool("attacking", true);

            // Parenting the effect to the body's transform makes it follow the caster, and Fire or
            // OnExit later fades it out through CustomParticleEnd.
            channelVFX = GameObject.Instantiate(Assets.MystChannelMisc, characterBody.footPosition, characterBody.transform.rotation, characterBody.transform);
            ChannelSFX = Util.PlaySound("Limit_PowerWordKill_Channel", gameObject);

            if (NetworkServer.active)
            {
                // Entangle lasts fireTime + 0.5 = 5.5 s, which matches duration, so the caster
                // stays rooted for the whole channel.
                characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, fireTime + 0.5f);
            }

            // Audio is ducked only on the owning player's machine: it fades out over 0–4 and back
            // in over 6–10 on the controller's timeline.
            if (isAuthority && characterBody.isPlayerControlled)
            {
                volumeController = gameObject.AddComponent<VolumeController>();
                volumeController.fadeOutStartTime = 0f;
                volumeController.fadeOutEndTime = 4f;
                volumeController.fadeInStartTime = 6f;
                volumeController.fadeInEndTime = 10f;
                volumeController.fadeSFX = true;
                volumeController.fadeMSX = true;
            }
        }

        private float currentMagicCost = baseMagicCost;

        /// <summary>
        /// Shared proc hook: if MagUse is set it raises an interaction event, and if MagKill is set
        /// (server only) it reports a death. The victim is a throwaway object with a
        /// HealthComponent, so on-kill listeners fire without any real enemy dying.
        /// </summary>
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
                // The temporary HealthComponent is the victim; the caster's combinedHealth is
                // passed as the report's second number.
                DamageReport damageReport = new DamageReport(damageInfo, victimHealth, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(victim);
            }
        }

        private bool hasFired = false;

        private bool succeed = false;

        public override void OnExit()
        {
            base.OnExit();

            // When hasFired is false the state ended by a cancel, an interrupt or an abort. Only
            // then does the channel need undoing here, because Fire already fades the effects
            // itself.
            if (!hasFired)
            {
                if (succeed)
                {
                    // Refunds 80 limit after a paid cast that was cancelled; a wild magic cast
                    // paid nothing, so it gets nothing back.
                    if (!WildMagicCast) passiveManager.GrantNetworkedLimit(80, true);

                    if (volumeController)
                    {
                        Destroy(volumeController);
                    }
                }
                PlayAnimation("FullBody, Override", "BufferEmpty", "SpellCast.playbackRate", 1.0f);
                if (NetworkServer.active)
                {
                    characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
                }
                // The component check keeps the fade-out and the sound stop from being applied
                // twice.
                if (channelVFX && !channelVFX.GetComponent<CustomParticleEnd>())
                {
                    var particleEnd = channelVFX.AddComponent<CustomParticleEnd>();
                    particleEnd.ParticleDuration = 0f;
                    particleEnd.ParticleFadeTime = 5f;
                    AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                }
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Covers an abort in OnEnter and a Fire that found neither a target nor a combo.
            if (!succeed)
            {
                outer.SetNextStateToMain();
                return;
            }

            // Fire is called on every tick after fireTime, but its hasFired guard makes it act
            // only once.
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            else
            {
                // Cancelling is possible only before fireTime and only on the authority of a
                // player-controlled body, since it reads the owner's Rewired action 18 directly.
                if (isAuthority && characterBody.isPlayerControlled && characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                {
                    outer.SetNextStateToMain();
                    return;
                }
            }

            // Only the authority ends the state at 5.5 s; other instances follow through state
            // sync.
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

                // succeed is cleared first, so it ends up true only if a target or a combo is
                // found below. Otherwise the next FixedUpdate sends the state back to main.
                succeed = false;

                PlayAnimation("FullBody, Override", "ChannelCastO", "SpellCast.playbackRate", 1.0f);
                var particleEnd = channelVFX.AddComponent<CustomParticleEnd>();
                particleEnd.ParticleDuration = 0f;
                particleEnd.ParticleFadeTime = 5f;
                AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);

                if (NetworkServer.active)
                {
                    // Invincibility lasts duration − fireTime + 1 = 5.5 − 5 + 1 = 1.5 s, so it
                    // covers the half-second tail and one more second after the state ends.
                    characterBody.AddTimedBuff(RoR2.RoR2Content.Buffs.HiddenInvincibility, duration - fireTime + 1f);
                    // Applies the LimitLock buff for 60 s.
                    characterBody.AddTimedBuff(Buffs.LimitLock, 60);
                }

                // If the target was lost during the channel, the tracker is asked again at the
                // moment of firing.
                if (!target)
                {
                    target = tracker.GetTrackingTarget();
                    targets = tracker.GetSecondaryTargets();
                }

                // A positive spellComboIndex lets the cast count as successful and trigger procs
                // even with no target, but the hit itself still needs one.
                if (target || spellComboIndex > 0)
                {
                    succeed = true;

                    MagicCastProcMethod();

                    if (isAuthority && target)
                    {
                        EffectManager.SpawnEffect(Assets.LimitPowerWordKill, new EffectData
                        {
                            origin = target.healthComponent.body.footPosition + Vector3.up * 2,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1f,
                        }, true);

                        bool fullPotency = true;

                        // Bodies whose name token matches one of these cases get reduced potency;
                        // any other body gets full potency.
                        switch (target.healthComponent.body.baseNameToken) {
                            case "BROTHER_BODY_NAME":
                                fullPotency = false;
                            break;
                            case "VOIDRAIDCRAB_BODY_NAME":
                                fullPotency = false;
                            break;
                            case "SCAVLUNAR1_BODY_NAME":
                                fullPotency = false;
                            break;
                            case "SCAVLUNAR2_BODY_NAME":
                                fullPotency = false;
                            break;
                            case "SCAVLUNAR3_BODY_NAME":
                                fullPotency = false;
                            break;
                            case "SCAVLUNAR4_BODY_NAME":
                                fullPotency = false;
                            break;
                        }

                        // The hit is resolved on the server through this message, at 200 potency
                        // normally or 35 for the listed bodies.
                        new MystTargetEffect { attacker = characterBody.gameObject, target = target.healthComponent.body.gameObject, isHealing = false,
                         potencyPercentile = fullPotency ? 200f : 35f, ProcCoeficient = -500f, isCrit = false }.
                        Send(NetworkDestination.Server);
                    }
                }
            }
        }

        void FlavourText()
        {
            if (isAuthority)
            {
                // Picks one of the lines at random and sends it to every client as a 5-second text
                // box above the caster.
                int index = new System.Random().Next(responses.Length);
                new MystTextBoxSync { characterBody = characterBody.gameObject, text = responses[index], textDuration = 5f }.Send(NetworkDestination.Clients);
            }
        }

        private static readonly string[] responses = {
        "I need a target",
        "I can't cast that without a target",
        "I need to target something",
        "I don't have a target",
        "On what?"
    };

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Using PrioritySkill means skills of equal or lower priority cannot interrupt the
            // channel.
            return InterruptPriority.PrioritySkill;
        }
    }
}
