/*
 * Runs a channelled, rooted area spell as an entity state. OnEnter scales the cast time by attack
 * speed, sizes the magic cost from the full magic pool, and starts the channel animation, effect
 * and sound. FixedUpdate fires once at 85% of the cast, lets a player cancel before that point,
 * and at the end either chains into another Ultima or returns to the main state. Fire pays on the
 * first cast only, runs the cast-proc and syphon hooks, and on the authority queues delayed
 * MystDelayBlastDamage orbs. OnExit undoes the channel when the cast never fired.
 */
using MystMod.Modules.Components;
using MystMod.SkillStates.Myst.Spells.Orbs;
using EntityStates;
using RoR2;
using RoR2.Orbs;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using R2API;
using MonoMod.Cil;
using Mono.Cecil;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Ultima : BaseMagiciteSkill
    {
        /// <summary>
        /// These static values are read from config once, when the class initialises.
        /// </summary>
        public static float baseMagicCost = MystMod.Modules.Config.ultimaMagic.Value;
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = MystMod.Modules.Config.ultimaDamage.Value;
        public static float procCoefficient = MystMod.Modules.Config.ultimaProc.Value;
        public static float baseDuration = 3.5f;
        /// <summary>
        /// Blast radius in world units for every orb this spell queues.
        /// </summary>
        public static float baseSize = 33;
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = 0f;
        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private MystTracker tracker;
        private HurtBox target;
        private Transform muzzle;
        private GameObject channelVFX;
        /// <summary>
        /// Wwise playing ID returned by Util.PlaySound, kept so the channel sound can be stopped in
        /// Fire or OnExit.
        /// </summary>
        private uint ChannelSFX;

        public override void OnEnter()
        {
            base.OnEnter();

            // Get reference to the tracking component.
            tracker = GetComponent<MystTracker>();
            // Captured once on entry. Fire aims at this hurtbox and falls back to a fixed point
            // ahead of the caster when it is gone.
            target = tracker.GetTrackingTarget();

            // need this !!!!
            base.fixedAge = 0f;

            // fire vars
            this.hasFired = false;

            // scaling
            float attackSpeedCoefficient = this.spellComboIndex > 0 ? 1f / this.attackSpeedStat / 5f : 1f / this.attackSpeedStat;
            // attackSpeedCoefficient holds a time scale of 1/attackSpeedStat, cut to a fifth for
            // chained casts. With attackSpeedStat 2, a first cast lasts 3.5 × 0.5 = 1.75 s and fires
            // at about 1.49 s. A chained cast lasts 0.35 s.
            this.duration = baseDuration * attackSpeedCoefficient;
            // Fire is attempted on every tick from this point on, but hasFired limits it to one
            // shot.
            this.fireTime = 0.85f * this.duration;

            this.characterBody.SetAimTimer(2f);
            this.animator = GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            // This has to be fetched before the cost is set, because the next line and
            // MagicSupportMethod both read magicMAX.
            passiveManager = GetComponent<MystPassiveManager>();
            this.currentMagicCost = passiveManager.magicMAX;

            // Damage and cost are fixed here on entry, and Fire reuses them unchanged.
            MagicSupportMethod();
            PlayAnimation("FullBody, Override", "ChannelCastEnter", "SpellCast.playbackRate", 1f * attackSpeedCoefficient);
            StartAimMode(0.5f + this.duration, false);
            this.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);

            //  VFX
            this.channelVFX = GameObject.Instantiate(Modules.Assets.MystChannelDamage, characterBody.footPosition, characterBody.transform.rotation, characterBody.transform);
            ChannelSFX = Util.PlaySound("Magic_Channel", gameObject);

            // Immobilizes while channeling
            if (NetworkServer.active) this.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, this.duration);
        }

        private void MagicSupportMethod()
        {
            // Each MagTurbo point adds a fifth of the base damage: base 10 with MagTurbo 2 gives
            // 10 + 10 × 0.4 = 14.
            this.currentDamageCoefficient = baseDamageCoefficient + (baseDamageCoefficient * 0.2f * this.MagTurbo);
            // The cost is the full magic pool, scaled up by 0.2 per MagTurbo point and, with
            // MagMulti, by a further 0.5 + 0.5 × MagMulti. When MagUse or MagKill is positive, 11
            // minus that value is added, floored at zero. With magicMAX 100, MagTurbo 1 and MagUse
            // 2, the cost is 100 + 20 + 9 = 129.
            this.currentMagicCost = (passiveManager.magicMAX) + (passiveManager.magicMAX * (0.2f * this.MagTurbo + (MagMulti > 0 ? 0.5f + (0.5f * this.MagMulti) : 0f))) + Mathf.Max((MagUse > 0 ? (11) + (-1 * MagUse) : 0), 0) + Mathf.Max((this.MagKill > 0 ? (11) + (-1 * MagKill) : 0), 0);
        }
        private void MagicCastProcMethod()
        {
            // Raises the global interaction event with the manager's stored interactable, so
            // interaction-triggered effects fire.
            if (this.MagUse > 0)
            {
                var interactor = gameObject.GetComponent<Interactor>();
                GlobalEventManager.instance.OnInteractionBegin(interactor, passiveManager.interactable, characterBody.gameObject);
            }
            // Builds a throwaway object with a HealthComponent and reports its death with the
            // caster as attacker, which runs the global on-kill handling. The object is destroyed
            // right after the report.
            if (NetworkServer.active && this.MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo
                {
                    attacker = base.gameObject
                };
                var fakeBody = new GameObject();
                fakeBody.transform.position = base.transform.position;
                HealthComponent fakeHealth = fakeBody.AddComponent<HealthComponent>();
                // Reports 1 damage dealt and passes the caster's own combined health as the
                // victim's health before the hit.
                DamageReport damageReport = new DamageReport(damageInfo, fakeHealth, 1f, healthComponent.combinedHealth);

                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(fakeBody); // destroy fake body after 1000000 years of trying to get body variable to work
            }
        }
        private void MagicSyphonMethod()
        {
            // SYPHONZZ
            if (NetworkServer.active)
            {
                // Heals (cost / 25) × MagHsyphon × damage: cost 125, MagHsyphon 1 and damage 12
                // heal 5 × 12 = 60.
                healthComponent.Heal((currentMagicCost / 25) * (MagHsyphon * characterBody.damage), default(ProcChainMask), true);
            }
            // Grants cost / 50 limit per MagLsyphon point: 125 / 50 = 2.5.
            passiveManager.GrantNetworkedLimit((currentMagicCost / 50) * MagLsyphon, false);
        }

        public override void OnExit()
        {
            base.OnExit();
            // Only a cast that never fired needs undoing: a cancel, an interruption, or any exit
            // before fireTime.
            if (!this.hasFired)
            {
                PlayAnimation("FullBody, Override", "BufferEmpty", "SpellCast.playbackRate", 1f);
                if (NetworkServer.active) this.characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle); // Removes immobilize if channel is not done
                // The component check avoids attaching a second fade controller; the settings
                // match the ones Fire uses.
                if (this.channelVFX && !this.channelVFX.GetComponent<CustomParticleEnd>())
                {
                    var particlePersistence = this.channelVFX.AddComponent<CustomParticleEnd>();
                    particlePersistence.ParticleDuration = 0f;
                    particlePersistence.ParticleFadeTime = 5f;

                    // Stops the channel sound with a 1 ms linear fade.
                    AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                }
            }
        }



        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            else if (base.isAuthority && base.characterBody.isPlayerControlled && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
            {
                // Cancelling is checked only before fireTime, on the controlling player's machine.
                // Leaving here runs OnExit with hasFired still false.
                this.outer.SetNextStateToMain();
                return;
            }

            // Only the authority advances the state machine. A chain needs a successful cast and
            // stops once spellComboIndex reaches MagMulti, so MagMulti 2 allows up to three casts.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                if ((this.succeed && this.spellComboIndex < this.MagMulti))
                {
                    // Only spellComboIndex and MagMulti are copied. The chained cast runs at a
                    // fifth of the time and skips payment in Fire.
                    this.outer.SetNextState(new Ultima
                    {
                        spellComboIndex = this.spellComboIndex + 1,
                        MagMulti = this.MagMulti
                    });
                }
                else
                {
                    this.outer.SetNextStateToMain();
                }
                return;
            }
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                // succeed stays false when the cost can't be paid, and that also ends any chain.
                this.succeed = false;

                // VFX stuff
                PlayAnimation("FullBody, Override", "ChannelCastF", "SpellCast.playbackRate", 1f);
                // The channel effect fades and the sound stops whether or not the cast gets paid
                // for.
                var particlePersistence = this.channelVFX.AddComponent<CustomParticleEnd>();
                particlePersistence.ParticleDuration = 0f;
                particlePersistence.ParticleFadeTime = 5f;
                AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);

                // Chained casts (index above zero) are free. A first cast continues only if
                // ResourceCost returns true.
                if (this.spellComboIndex > 0 || passiveManager.ResourceCost(this.currentMagicCost, baseLimitCost))
                {
                    this.succeed = true;

                    MagicCastProcMethod();
                    MagicSyphonMethod();

                    if (base.isAuthority)
                    {

                        // Without a target, the blast centres 25 units ahead and 12 up: standing
                        // at the origin facing +z gives (0, 12, 25). The effect plays now, and the
                        // queued orb detonates 5.5 s later as a 33-unit Stun1s blast with linear
                        // falloff.
                        EffectManager.SpawnEffect(Modules.Assets.SpellUltima, new EffectData
                        {
                            origin = target ? target.transform.position : characterBody.transform.position + (characterDirection.forward * 25) + new Vector3(0f, 12, 0f),
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f,
                        }, true);

                        // OverTime
                        OrbManager.instance.AddOrb(new MystDelayBlastDamage
                        {
                            attacker = base.gameObject,
                            baseForce = 0f,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.Stun1s,
                            damageValue = base.characterBody.damage * this.currentDamageCoefficient,
                            falloffModel = BlastAttack.FalloffModel.Linear,
                            isCrit = Util.CheckRoll(characterBody.crit, characterBody.master),
                            procChainMask = default(ProcChainMask),
                            procCoefficient = procCoefficient,
                            radius = baseSize,
                            position = target ? target.transform.position : characterBody.transform.position + (characterDirection.forward * 25) + new Vector3(0f, 12, 0f), // position target by ultimate
                            blastDelay = 5.5f,
                        });

                        // All Types!
                        if (target && this.MagAll > 0)
                        {
                            // Extra blasts need a primary target. They skip entry 0 of the
                            // secondary list and take entries 1 to MagAll while those exist, so
                            // MagAll 2 with four secondary targets hits entries 1 and 2.
                            HurtBox[] additionalTargets = tracker.GetSecondaryTargets();
                            for (int i = 0; (i < this.MagAll && i + 1 < additionalTargets.Length); i++)
                            {
                                // This local hides the target field inside the loop. An empty
                                // entry still uses up one of the MagAll slots.
                                HurtBox target = additionalTargets[i + 1];
                                if (target)
                                {
                                    EffectManager.SpawnEffect(Modules.Assets.SpellUltima, new EffectData
                                    {
                                        origin = target.transform.position,
                                        rotation = base.characterDirection.targetTransform.rotation,
                                        scale = 1f,
                                    }, true);

                                    // OverTime
                                    OrbManager.instance.AddOrb(new MystDelayBlastDamage
                                    {
                                        attacker = base.gameObject,
                                        baseForce = 0f,
                                        bonusForce = Vector3.zero,
                                        damageColorIndex = DamageColorIndex.Default,
                                        damageType = DamageType.Stun1s,
                                        damageValue = base.characterBody.damage * this.currentDamageCoefficient,
                                        falloffModel = BlastAttack.FalloffModel.Linear,
                                        isCrit = Util.CheckRoll(characterBody.crit, characterBody.master),
                                        procChainMask = default(ProcChainMask),
                                        procCoefficient = procCoefficient,
                                        radius = baseSize,
                                        position = target.transform.position, // position target by ultimate
                                        blastDelay = 5.5f,
                                    });
                                }
                            }
                        }
                    }

                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only states at PrioritySkill or above can interrupt this one.
            return InterruptPriority.PrioritySkill; // Interrupt priority is counterintuitive
        }
    }
}
