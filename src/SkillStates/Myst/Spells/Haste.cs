/*
 * Channels a haste buff onto the caster, the selected ally and, with MagAll stacks, more allies
 * from the tracker's list. OnEnter starts the channel animation, effect and sound, and on the
 * server applies Entangle to the caster for the channel's length. Before fireTime the player can
 * cancel with a button press; OnExit then clears the channel state without spending magic. At
 * fireTime, Fire closes the channel visuals and pays the cost (first cast of a chain only). It
 * runs the proc and siphon hooks and, on the authority, spawns haste effects and sends a
 * MystTargetEffect to the server for each target. When the duration elapses, FixedUpdate returns
 * to the main state or starts a chained Haste.
 */
using System;
using RoR2;
using UnityEngine;
using EntityStates;
using System.Linq;
using UnityEngine.AddressableAssets;
using MystMod.SkillStates.Myst.Networking;
using R2API.Networking;
using R2API.Networking.Interfaces;
using MonoMod.RuntimeDetour;
using BepInEx;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Haste : BaseMagiciteSkill
    {
        public static float baseMagicCost = Modules.Config.hasteMagic.Value;
        float currentMagicCost = baseMagicCost;
        public static int baseLimitCost = 0;
        public static float baseDuration = 1.5f;
        /// <summary>
        /// Length of each haste buff, sent to the server with every MystTargetEffect.
        /// </summary>
        public static float buffDuration = Modules.Config.hasteDuration.Value;

        private float duration;
        private float fireTime;
        /// <summary>
        /// Set once Fire runs. OnExit cleans up the channel only when it is still false, meaning
        /// the cast was cancelled.
        /// </summary>
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        private HurtBox target;
        /// <summary>
        /// The tracker's ally list. Index 0 is never buffed from this array; the primary ally comes
        /// from target instead.
        /// </summary>
        private HurtBox[] targets;
        private Transform muzzle;
        private GameObject channelVFX;
        /// <summary>
        /// Playing ID of the channel sound, used to stop it in Fire or OnExit.
        /// </summary>
        private uint ChannelSFX;
        public override void OnEnter()
        {
            base.OnEnter();
            tracker = GetComponent<Modules.Components.MystTracker>();
            target = tracker.GetAllyTarget();
            targets = tracker.GetAllyTargets();
            fixedAge = 0f;
            hasFired = false;
            // A chained Haste runs at one fifth of the timing. With attackSpeedStat 1, the first
            // cast lasts 1.5s and a chained one 0.3s.
            float animationSpeed = ((spellComboIndex > 0) ? (1f / attackSpeedStat / 5f) : (1f / attackSpeedStat));
            duration = baseDuration * animationSpeed;
            // The buff goes out at 80% of the channel, 1.2s into a 1.5s cast.
            fireTime = 0.8f * duration;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();
            currentMagicCost = passiveManager.magicMAX;
            MagicSupportMethod();
            PlayAnimation("FullBody, Override", "ChannelCastEnter", "SpellCast.playbackRate", 1f * animationSpeed);
            StartAimMode(0.5f + duration);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            // The effect is parented to the body so it stays at the caster's feet while
            // channelling.
            channelVFX = UnityEngine.Object.Instantiate(Modules.Assets.MystChannelSupport, characterBody.footPosition, characterBody.transform.rotation, characterBody.transform);
            ChannelSFX = Util.PlaySound("Magic_Channel", gameObject);
            // Entangle is added only on the server and lasts as long as the channel, so it runs
            // out on its own after a completed cast.
            if (NetworkServer.active)
            {
                characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }
        private void MagicSupportMethod()
        {
            // Example with a base cost of 10, MagMulti 2 and MagUse 4: 10 * (1 + 0.5 + 1.0) = 25,
            // plus max(11 - 4, 0) = 7, gives 32.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + -0.1f * MagThrift + (MagMulti > 0 ? 0.5f + (0.5f * MagMulti) : 0)) + Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11 + -1 * MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            // Fires the interaction-begin event with the passive manager's interactable, so on-use
            // effects trigger per cast.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // On the server, a temporary object with a HealthComponent is passed to
            // OnCharacterDeath as a victim killed by the caster, triggering on-kill handlers. It
            // is destroyed right after.
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = gameObject;
                GameObject dummyhc = new GameObject();
                dummyhc.transform.position = transform.position;
                HealthComponent hc = dummyhc.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, hc, 1, healthComponent.combinedHealth);

                GlobalEventManager.instance.OnCharacterDeath(damageReport);

                EntityState.Destroy(dummyhc);
            }
        }
        private void MagicSyphonMethod()
        {
            if (NetworkServer.active)
            {
                // The heal is cost / 25 * MagHsyphon * body damage. A cost of 32 with MagHsyphon 1
                // and damage 10 heals 12.8.
                healthComponent.Heal(currentMagicCost / 25 * MagHsyphon * characterBody.damage * 1, default(ProcChainMask), true);
            }
            // A cost of 32 with MagLsyphon 1 grants 0.64 limit.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50 * MagLsyphon);
        }
        public override void OnExit()
        {
            base.OnExit();
            // A completed cast already stopped the visuals in Fire, so only a cancelled channel
            // needs resetting here.
            if (!hasFired)
            {
                PlayAnimation("FullBody, Override", "BufferEmpty", "SpellCast.playbackRate", 1f);
                if (NetworkServer.active)
                {
                    // Removes the rest of Entangle when the channel is cancelled early.
                    characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
                }
                if (channelVFX)
                {
                    // Avoids attaching a second CustomParticleEnd if the effect is already fading.
                    if (!channelVFX.GetComponent<Modules.Components.CustomParticleEnd>())
                    {
                        Modules.Components.CustomParticleEnd cpe = channelVFX.AddComponent<Modules.Components.CustomParticleEnd>();
                        cpe.ParticleDuration = 0;
                        cpe.ParticleFadeTime = 5;
                        AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                    }
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            else if (isAuthority)
            {
                // The cancel input is only checked before fireTime, on the authority, for
                // player-controlled bodies. Returning skips the chaining check, so a cancelled
                // cast never chains.
                if (characterBody.isPlayerControlled && characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                {
                    outer.SetNextStateToMain();
                    return;
                }
            }
            if (fixedAge >= duration)
            {
                if (isAuthority)
                {
                    // A chain needs a paid cast and an index below MagMulti. MagMulti 2 allows
                    // three Haste casts in a row.
                    if (succeed && spellComboIndex < MagMulti)
                    {
                        outer.SetNextState(new Haste { spellComboIndex = spellComboIndex + 1, MagMulti = MagMulti });
                    }
                    else
                    {
                        outer.SetNextStateToMain();
                    }
                }
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;
                succeed = false;
                // The release animation, the effect fade and the sound stop happen before the cost
                // check, so the channel closes even when magic is short.
                PlayAnimation("FullBody, Override", "ChannelCastO", "SpellCast.playbackRate", 1f);
                var cpe = channelVFX.AddComponent<Modules.Components.CustomParticleEnd>();
                cpe.ParticleDuration = 0;
                cpe.ParticleFadeTime = 5;
                AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                // Chained casts (index above 0) do not call ResourceCost, so a chain costs only
                // its first cast.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Buffs are requested from the authority through MystTargetEffect messages to
                    // the server; the effects are spawned here as well.
                    if (base.isAuthority)
                    {
                        EffectManager.SpawnEffect(Modules.Assets.SpellHaste, new EffectData
                        {
                            origin = characterBody.footPosition,
                            rootObject = characterBody.gameObject,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1f,
                        }, true);
                        // The caster's own haste is sent on every successful cast, with or without
                        // an ally target.
                        new MystTargetEffect
                        {
                            attacker = characterBody.gameObject,
                            target = characterBody.gameObject,
                            status = Modules.Buffs.MystHaste,
                            statusDuration = buffDuration,
                        }.Send(NetworkDestination.Server);
                        // Without a primary ally, neither it nor any MagAll allies are buffed.
                        if (target)
                        {
                            EffectManager.SpawnEffect(Modules.Assets.SpellHaste, new EffectData
                            {
                                origin = target.healthComponent.body.footPosition,
                                rootObject = target.healthComponent.body.gameObject,
                                rotation = characterDirection.targetTransform.rotation,
                                scale = 1f,
                            }, true);
                            new MystTargetEffect
                            {
                                attacker = characterBody.gameObject,
                                target = target.healthComponent.body.gameObject,
                                status = Modules.Buffs.MystHaste,
                                statusDuration = buffDuration,
                            }.Send(NetworkDestination.Server);
                            if (MagAll > 0)
                            {
                                // The loop starts at index 1 and is bounded by both MagAll and the
                                // array length. MagAll 3 with a three-entry list buffs entries 1
                                // and 2.
                                for (int i = 0; i < MagAll && i + 1 < targets.Length; i++)
                                {
                                    HurtBox ally = targets[i + 1];
                                    if (ally)
                                    {
                                        EffectManager.SpawnEffect(Modules.Assets.SpellHaste, new EffectData
                                        {
                                            origin = ally.healthComponent.body.footPosition,
                                            rootObject = ally.healthComponent.body.gameObject,
                                            rotation = characterDirection.targetTransform.rotation,
                                            scale = 1f,
                                        }, true);
                                        new MystTargetEffect
                                        {
                                            attacker = characterBody.gameObject,
                                            target = ally.healthComponent.body.gameObject,
                                            status = Modules.Buffs.MystHaste,
                                            statusDuration = buffDuration,
                                        }.Send(NetworkDestination.Server);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Other states need at least PrioritySkill to interrupt Haste.
            return InterruptPriority.PrioritySkill;
        }
    }
}
