/*
 * Channels a healing spell that roots the caster with a timed Entangle buff and shows channel
 * visuals and sound. Fire runs once the age passes 80% of the attack-speed-scaled duration, and
 * until then button 18 cancels to the main state. Fire charges the cost only on the first cast of
 * a chain, runs the proc and syphon helpers, then from the authority spawns heal effects and sends
 * MystTargetEffect messages for the caster, the primary ally and extra allies. After a successful
 * cast the state chains into a new MendWounds while the combo index is below MagMulti.
 */
using System;
using MystMod.Modules.Components;
using RoR2;
using R2API.Networking.Interfaces;
using R2API.Networking;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.SkillStates.Myst.Networking;
using EntityStates;
using MystMod.Modules;

namespace MystMod.SkillStates.Myst.Spells
{
    public class MendWounds : BaseMagiciteSkill
    {
        public static float baseMagicCost = Config.mendWoundsMagic.Value;

        public static int baseLimitCost = 0;
        /// <summary>
        /// Sent unchanged as potencyPercentile in every MystTargetEffect this spell sends; nothing
        /// here scales it by combo index or modifiers.
        /// </summary>
        public static float baseHealPotency = Config.mendWoundsPotency.Value;
        public static float baseDuration = 2.5f;

        private float duration;
        private float fireTime;
        private float currentMagicCost = 0f;

        //Setting Main Spell Animation
        private Animator animator;
        private MystTracker tracker;
        private HurtBox target;
        /// <summary>
        /// target is the single ally picked by the tracker, while targets is its list, of which
        /// Fire only reads entries from index 1 onward.
        /// </summary>
        private HurtBox[] targets;
        private Transform muzzle;
        private GameObject channelVFX;
        private uint ChannelSFX;

        //Make sure it can't do nothing
        private bool hasFired = false;
        /// <summary>
        /// Set only when Fire passes the cost check or is a combo follow-up; FixedUpdate reads it
        /// to decide whether to chain another cast.
        /// </summary>
        private bool succeed = false;

        public override void OnEnter()
        {
            base.OnEnter();
            //Fetch Data
            tracker = GetComponent<MystTracker>();
            target = tracker.GetAllyTarget();
            targets = tracker.GetAllyTargets();
            base.fixedAge = 0f;
            this.hasFired = false;

            // Follow-up casts in a combo (spellComboIndex above 0) run five times faster. With
            // attackSpeedStat 2, a first cast lasts 2.5 × 0.5 = 1.25 s and fires at 1.0 s, while a
            // follow-up lasts 0.25 s and fires at 0.2 s.
            float attackSpeedMultiplier = spellComboIndex > 0 ? 1f / this.attackSpeedStat / 5f : 1f / this.attackSpeedStat;
            duration = baseDuration * attackSpeedMultiplier;
            fireTime = 0.8f * duration;
            base.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            //Reference Passive Stuff
            passiveManager = base.GetComponent<MystPassiveManager>();
            // Replaced straight away by MagicSupportMethod, which also starts from magicMAX.
            currentMagicCost = passiveManager.magicMAX;

            MagicSupportMethod();

            //Anim
            base.PlayAnimation("FullBody, Override", "ChannelCastEnter", "SpellCast.playbackRate", 1f * attackSpeedMultiplier);
            base.StartAimMode(0.5f + duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            // Parented to the body so it follows the caster; Fire or OnExit later attaches
            // CustomParticleEnd to fade it out.
            channelVFX = UnityEngine.Object.Instantiate(Assets.MystChannelSupport, characterBody.footPosition, characterBody.transform.rotation, characterBody.transform);
            ChannelSFX = Util.PlaySound("Magic_Channel", base.gameObject);

            if (NetworkServer.active)
            {
                // Timed to the channel length, so the root wears off by itself when OnExit skips
                // its clear because the spell already fired.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }

        //Calculating Costs
        private void MagicSupportMethod()
        {
            // Cost scales the whole magic pool: +20% per MagTurbo and, with any MagMulti, +50%
            // plus 50% per level, then adds 11 minus the level for MagUse and for MagKill, each
            // floored at 0. Example: magicMAX 100, MagTurbo 1, MagMulti 2, MagUse 3 gives 100 ×
            // 2.7 + 8 = 278. MagThrift plays no part in this formula.
            currentMagicCost = ((passiveManager.magicMAX) * (1 + 0.2f * MagTurbo + (MagMulti > 0 ? 0.5f + 0.5f * MagMulti : 0))) + Mathf.Max(((MagUse > 0 ? 11 + MagUse * (-1) : 0)), 0) + Mathf.Max(((MagKill > 0 ? 11f + MagKill * (-1f) : 0f)), 0f);
        }
        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                // Raises the global interaction event with the passive manager's interactable, so
                // anything hooked to interactions reacts to the cast.
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = base.gameObject;

                // A temporary object with a HealthComponent serves as the victim, so a death
                // report with the caster as attacker can be raised and on-kill handlers run; it is
                // destroyed right after.
                GameObject fakeTarget = new GameObject();
                fakeTarget.transform.position = base.transform.position;
                HealthComponent healthComp = fakeTarget.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, healthComp, 1, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(fakeTarget);
            }
        }

        private void MagicSyphonMethod()
        {
            //magic generation syphon for limit
            if (NetworkServer.active)
            {
                // Server-only heal of cost ÷ 25 × MagHsyphon × body damage: cost 278, MagHsyphon 1
                // and damage 12 heal about 133.4.
                base.healthComponent.Heal(currentMagicCost / 25f * MagHsyphon * base.characterBody.damage, default(ProcChainMask), true);
            }
            // Outside the server check, so this runs on whichever instance executes Fire; cost 278
            // with MagLsyphon 1 grants 5.56 limit.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50f * MagLsyphon);
        }

        public override void OnExit()
        {
            base.OnExit();
            //Playanim + stopsfx
            if (!this.hasFired)
            {
                base.PlayAnimation("FullBody, Override", "BufferEmpty", "SpellCast.playbackRate", 1f);
                if (NetworkServer.active)
                {
                    base.characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
                }
                if (channelVFX)
                {
                    // Skips the fade setup when a CustomParticleEnd is already attached, so the
                    // component is not added twice.
                    if (!channelVFX.GetComponent<CustomParticleEnd>())
                    {
                        CustomParticleEnd particleEnd = channelVFX.AddComponent<CustomParticleEnd>();
                        particleEnd.ParticleDuration = 0f;
                        particleEnd.ParticleFadeTime = 5f;
                        AkSoundEngine.StopPlayingID(this.ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                    }
                }
            }
        }

        public override void FixedUpdate()
        {

            base.FixedUpdate();
            // Fire is called on every tick past fireTime, but its hasFired guard lets its body run
            // only once.
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }
            else
            {
                //Exit command
                if (base.isAuthority && base.characterBody.isPlayerControlled && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                {
                    this.outer.SetNextStateToMain();
                    return;
                }
            }
            // Checked after the Fire call, so a tick that passes both fireTime and duration still
            // casts before leaving.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                //Exit command
                if (succeed && spellComboIndex < MagMulti)
                {
                    this.outer.SetNextState(new MendWounds { spellComboIndex = this.spellComboIndex + 1, MagMulti = this.MagMulti });
                    return;
                }
                else
                {
                    this.outer.SetNextStateToMain();
                    return;
                }
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                this.hasFired = true;
                this.succeed = false; //Default is False
                base.PlayAnimation("FullBody, Override", "ChannelCastO", "SpellCast.playbackRate", 1f);
                // The fade and sound stop happen before the cost check, so the channel visuals end
                // even when the cast fails.
                CustomParticleEnd particleEnd = channelVFX.AddComponent<CustomParticleEnd>();
                particleEnd.ParticleDuration = 0f;
                particleEnd.ParticleFadeTime = 5f;
                AkSoundEngine.StopPlayingID(this.ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);

                //code to check if mind is enough here
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    this.succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Effects and messages go out only from the authority; this code applies no
                    // heal itself but carries the potency in each MystTargetEffect.
                    if (isAuthority)
                    {
                        EffectManager.SpawnEffect(Assets.SpellMendWounds, new EffectData
                        {
                            origin = characterBody.footPosition,
                            rootObject = characterBody.gameObject,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1f,
                        }, true);
                        new MystTargetEffect
                        {
                            attacker = characterBody.gameObject,
                            target = characterBody.gameObject,
                            isHealing = true,
                            potencyPercentile = baseHealPotency,

                        }.Send(NetworkDestination.Clients);

                        // Extra allies are reached only when a primary target exists.
                        if (target)
                        {
                            EffectManager.SpawnEffect(Assets.SpellMendWounds, new EffectData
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
                                isHealing = true,
                                potencyPercentile = baseHealPotency,

                            }.Send(NetworkDestination.Clients);

                            if (MagAll > 0)
                            {
                                // With MagAll 2 and a targets list of two entries, i = 0 reaches
                                // targets[1] and i = 1 fails the length check, so only one extra
                                // ally is affected.
                                for (int i = 0; i < MagAll; i++)
                                {
                                    if (i + 1 < targets.Length)
                                    {
                                        HurtBox ally = targets[i + 1];
                                        if (ally)
                                        {
                                            EffectManager.SpawnEffect(Assets.SpellMendWounds, new EffectData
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
                                                isHealing = true,
                                                potencyPercentile = baseHealPotency,

                                            }.Send(NetworkDestination.Clients);
                                        }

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
            return InterruptPriority.Skill;
        }

    }
}
