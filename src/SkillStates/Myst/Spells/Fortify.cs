/*
 * Channels a protective buff onto the caster, the chosen ally and, with MagAll stacks, further
 * allies. OnEnter starts a channel animation, spawns the channel effect and sound, and on the
 * server applies Entangle to the caster for the state's length. Before fireTime the controlling
 * player can cancel with a button press. OnExit then undoes the channel setup, and no cost is
 * paid. At fireTime, Fire ends the channel visuals, pays the cost (first cast of a chain only) and
 * runs the proc and siphon hooks. On the authority it sends one MystTargetEffect message to the
 * server for each target, alongside a barrier effect. FixedUpdate ends the state or chains another
 * Fortify when the duration elapses.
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
    public class Fortify : BaseMagiciteSkill
    {
        /// <summary>
        /// Read from config once when the class is initialised; MagicSupportMethod uses the passive
        /// manager's magicMAX for the cost instead of this value.
        /// </summary>
        public static float baseMagicCost = Modules.Config.fortifyMagic.Value;
        public static int baseLimitCost = 0;
        public static float baseDuration = 2.5f;
        /// <summary>
        /// How long each Fortify buff lasts. It is sent to the server in every MystTargetEffect
        /// message.
        /// </summary>
        public static float buffDuration = Modules.Config.fortifyDuration.Value;

        private float duration;
        private float fireTime;
        /// <summary>
        /// Set by Fire. OnExit uses it to tell a cancelled channel from a completed one.
        /// </summary>
        private bool hasFired = false;
        private bool succeed = false;
        float currentMagicCost = 0;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        private HurtBox target;
        /// <summary>
        /// The ally list from the tracker. Fire buffs entries from index 1 on, since the primary
        /// target is held separately.
        /// </summary>
        private HurtBox[] targets;
        private Transform muzzle;
        /// <summary>
        /// The channel particle object, parented to the body. It is faded out either in Fire or, on
        /// cancel, in OnExit.
        /// </summary>
        private GameObject channelVFX;
        /// <summary>
        /// Playing ID returned by Util.PlaySound, kept so the channel loop can be stopped later.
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
            // Chained casts get one fifth of the timing. With attackSpeedStat 1, the first cast
            // lasts 2.5s and a chained one 0.5s.
            float animationSpeed = ((spellComboIndex > 0) ? (1f / attackSpeedStat / 5f) : (1f / attackSpeedStat));
            duration = baseDuration * animationSpeed;
            // The buff lands at 80% of the channel, for example 2.0s into a 2.5s channel.
            fireTime = 0.8f * duration;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();
            // Seeds the cost with the maximum magic pool; MagicSupportMethod then scales it.
            currentMagicCost = passiveManager.magicMAX;
            MagicSupportMethod();
            PlayAnimation("FullBody, Override", "ChannelCastEnter", "SpellCast.playbackRate", 1f * animationSpeed);
            StartAimMode(0.5f + duration);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            // Parented to the body's transform so the effect follows the caster while channelling.
            channelVFX = UnityEngine.Object.Instantiate(Modules.Assets.MystChannelSupport, characterBody.footPosition, characterBody.transform.rotation, characterBody.transform);
            ChannelSFX = Util.PlaySound("Magic_Channel", gameObject);
            // Buffs are applied only on the server. Entangle lasts exactly the channel's duration,
            // so it expires on its own when the channel completes.
            if (NetworkServer.active)
            {
                characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }
        private void MagicSupportMethod()
        {
            // The cost is based on the full magic pool, not on a fixed base. With magicMAX 100,
            // MagTurbo 1 and MagMulti 1, it is 100 * (1 + 0.2 + 1.0) = 220, plus any MagUse or
            // MagKill terms (11 - n, floored at zero). There is no MagThrift discount here.
            currentMagicCost = passiveManager.magicMAX * (1 + (0.2f * MagTurbo) + (MagMulti > 0 ? 0.5f + (0.5f * MagMulti) : 0)) + Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11 + -1 * MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            // Raises the interaction event with the passive manager's interactable, so on-use
            // handlers fire with the cast.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // On the server, a throwaway object with a HealthComponent serves as the victim of a
            // DamageReport passed to OnCharacterDeath, so on-kill handlers trigger. The object is
            // destroyed afterwards.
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
                // The heal is cost / 25 * MagHsyphon * body damage. A 220 cost with MagHsyphon 1
                // and damage 12 heals 105.6.
                healthComponent.Heal(currentMagicCost / 25 * MagHsyphon * characterBody.damage * 1, default(ProcChainMask), true);
            }
            // Limit granted is cost / 50 * MagLsyphon, for example 220 / 50 * 1 = 4.4.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50 * MagLsyphon);
        }
        public override void OnExit()
        {
            base.OnExit();
            // Only a channel that ended before Fire ran needs cleanup. Fire already handled the
            // visuals otherwise, and the Entangle timer runs out by itself.
            if (!hasFired)
            {
                PlayAnimation("FullBody, Override", "BufferEmpty", "SpellCast.playbackRate", 1f);
                if (NetworkServer.active)
                {
                    // Clears Entangle early so a cancelled caster is not held for the rest of the
                    // timer.
                    characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
                }
                if (channelVFX)
                {
                    // Checks for an existing CustomParticleEnd so a second one is never added to
                    // the same effect.
                    if (!channelVFX.GetComponent<Modules.Components.CustomParticleEnd>())
                    {
                        Modules.Components.CustomParticleEnd cpe = channelVFX.AddComponent<Modules.Components.CustomParticleEnd>();
                        // Zero duration with a 5s fade makes the channel effect start fading at
                        // once.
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
            // Once fireTime is reached, Fire runs (once, thanks to hasFired) and the cancel check
            // below is no longer reached.
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            else if (isAuthority)
            {
                // Before the buff lands, that button press on the controlling player's input
                // returns to the main state. The return skips the duration check, and OnExit then
                // performs the cancel cleanup.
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
                    // The chain continues only after a successful cast and while the index is
                    // below MagMulti. MagMulti 1 gives two casts.
                    if (succeed && spellComboIndex < MagMulti)
                    {
                        outer.SetNextState(new Fortify { spellComboIndex = spellComboIndex + 1, MagMulti = MagMulti });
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
                // Plays the release animation and fades the channel effect and sound whether or
                // not the cost is paid, so a failed cast still ends the channel.
                PlayAnimation("FullBody, Override", "ChannelCastO", "SpellCast.playbackRate", 1f);
                var cpe = channelVFX.AddComponent<Modules.Components.CustomParticleEnd>();
                cpe.ParticleDuration = 0;
                cpe.ParticleFadeTime = 5;
                AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                // Chained casts skip ResourceCost, so only the first cast of a chain spends magic.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Effects and buff requests start from the authority. The buff itself is
                    // applied by the server when it receives the MystTargetEffect message.
                    if (base.isAuthority)
                    {
                        EffectManager.SpawnEffect(Modules.Assets.SpellBarrier, new EffectData
                        {
                            origin = characterBody.footPosition,
                            rootObject = characterBody.gameObject,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1f,
                        }, true);
                        // The caster always receives the buff on a successful cast, even with no
                        // ally target.
                        new MystTargetEffect
                        {
                            attacker = characterBody.gameObject,
                            target = characterBody.gameObject,
                            status = Modules.Buffs.MystFortify,
                            statusDuration = buffDuration,
                        }.Send(NetworkDestination.Server);
                        // The primary ally and any extra allies are buffed only when the tracker
                        // supplied a primary ally.
                        if (target)
                        {
                            EffectManager.SpawnEffect(Modules.Assets.SpellBarrier, new EffectData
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
                                status = Modules.Buffs.MystFortify,
                                statusDuration = buffDuration,
                            }.Send(NetworkDestination.Server);
                            if (MagAll > 0)
                            {
                                // Entry 0 of targets is skipped. With MagAll 2 and a four-entry
                                // list, allies 1 and 2 are buffed; with a two-entry list, only
                                // ally 1.
                                for (int i = 0; i < MagAll && i + 1 < targets.Length; i++)
                                {
                                    HurtBox ally = targets[i + 1];
                                    if (ally)
                                    {
                                        EffectManager.SpawnEffect(Modules.Assets.SpellBarrier, new EffectData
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
                                            status = Modules.Buffs.MystFortify,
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
            // Other states need at least PrioritySkill to interrupt the channel.
            return InterruptPriority.PrioritySkill;
        }
    }
}
