/*
 * Runs one channelled bolt cast as an entity state. Entry snapshots the tracked enemy, prices the
 * cast, scales damage from the Mag modifiers, starts the channel visual and sound, and on the
 * server adds a timed Entangle buff to the caster. At 80% of the duration, Fire ends the channel
 * effects, pays the cost (combo follow-ups are free), runs proc and syphon hooks and has the
 * authority launch a projectile aimed with the target. OnExit undoes the channel setup only if the
 * state ends before Fire ran, and FixedUpdate chains repeats up to MagMulti.
 */
using EntityStates;
using EntityStates.Merc;
using MystMod.Modules.Components;
using MystMod.SkillStates.BaseStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using System;
using MystMod.Modules;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using RoR2.Projectile;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Doombolt : BaseMagiciteSkill
    {
        public static float baseMagicCost = Modules.Config.doomboltMagic.Value;
        public static int baseLimitCost = 0;
        /// <summary>
        /// Used as a percentage: Fire divides the scaled coefficient by 100 before multiplying by
        /// body damage.
        /// </summary>
        public static float baseDamageCoefficient = Modules.Config.doomboltDamage.Value;
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;
        public static float procCoefficient = Modules.Config.doomboltProc.Value;
        public static float baseDuration = 1f;
        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        /// <summary>
        /// Taken once in OnEnter and never refreshed in Fire, so a target lost during the channel
        /// leaves the projectile with no target.
        /// </summary>
        private HurtBox target;
        private Transform muzzle;
        /// <summary>
        /// The spawned channel particle object, parented to the body. It is faded out either by
        /// Fire or by OnExit.
        /// </summary>
        private GameObject channelVFX;
        /// <summary>
        /// Playing ID returned by Util.PlaySound, kept so the channel sound can be stopped by ID
        /// later.
        /// </summary>
        private uint ChannelSFX;

        public override void OnEnter()
        {
            base.OnEnter();
            this.tracker = base.GetComponent<Modules.Components.MystTracker>();
            this.target = this.tracker.GetTrackingTarget();
            base.fixedAge = 0f;
            hasFired = false;
            float animationSpeed = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            this.duration = baseDuration * animationSpeed;
            // The bolt releases late in the state. With attackSpeedStat 1 on the first cast, it
            // fires at 0.8 s of a 1 s state.
            this.fireTime = 0.8f * this.duration;
            base.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();
            MagicSupportMethod();

            base.PlayAnimation("FullBody, Override", "ChannelCastEnter",
                        "SpellCast.playbackRate", 1f * animationSpeed);

            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);

            //cast vfx
            this.channelVFX = UnityEngine.Object.Instantiate(Modules.Assets.MystChannelDamage, base.characterBody.footPosition, base.characterBody.transform.rotation, base.characterBody.transform);
            ChannelSFX = Util.PlaySound("Magic_Channel", this.gameObject);
                if (NetworkServer.active)
                {
                    // The buff lasts exactly the state's duration. After a normal fire it simply
                    // expires, and it is cleared early only on an interrupted exit.
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, this.duration);
                }
        }
        private void MagicSupportMethod()
        {
            // Turbo adds 20% per level, so a coefficient of 300 with MagTurbo 2 becomes 420.
            currentDamageCoefficient = (baseDamageCoefficient * (1 + .20f * MagTurbo));
            // Same pricing as the other spells: percentage modifiers on the base plus flat MagUse
            // and MagKill surcharges that never go below 0.
            currentMagicCost = (baseMagicCost * (1 + .20f * MagTurbo + -.10f * MagThrift + (MagMulti > 0 ? .50f + .50f * MagMulti : 0f)) + (Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0)) + (Mathf.Max(MagKill > 0 ? 11f + -1f * MagKill : 0f, 0f)));
        }

        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(base.gameObject.GetComponent<Interactor>(), passiveManager.interactable, base.characterBody.gameObject);
            }

            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = base.gameObject;

                GameObject dummyBody = new GameObject();
                dummyBody.transform.position = base.transform.position;
                HealthComponent victim = dummyBody.AddComponent<HealthComponent>();

                // The victim is a throwaway object at the caster's position. Passing it to
                // OnCharacterDeath runs on-kill handlers, and it is destroyed afterward.
                DamageReport damageReport = new DamageReport(damageInfo, victim, 1f, base.healthComponent.combinedHealth);

                GlobalEventManager.instance.OnCharacterDeath(damageReport);

                Destroy(dummyBody);
            }
        }

        private void MagicSyphonMethod()
        {
            //convert into healing
            if (NetworkServer.active)
            {
                // Healing scales with the price: cost/25 × MagHsyphon × body damage.
                base.healthComponent.Heal((currentMagicCost / 25) * MagHsyphon * base.characterBody.damage, default, true);
            }

            //convert into mana
            passiveManager.GrantNetworkedLimit((currentMagicCost / 50) * MagLsyphon, false);
        }

        public override void OnExit()
        {
            base.OnExit();
            // True only when the state ends before Fire ran, such as on an interrupt. A fired cast
            // has already stopped its channel effects.
            if (!hasFired)
            {
                base.PlayAnimation("FullBody, Override", "BufferEmpty",
                        "SpellCast.playbackRate", 1f);
                if (NetworkServer.active)
                {
                    base.characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
                }
                // The check prevents adding a second fade component, and a missing channel object
                // skips the fade and the sound stop.
                if (this.channelVFX && !this.channelVFX.GetComponent<CustomParticleEnd>())
                {
                    CustomParticleEnd part = this.channelVFX.AddComponent<CustomParticleEnd>();
                    part.ParticleDuration = 0f;
                    part.ParticleFadeTime = 5f;
                    AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Crossing fireTime calls Fire on every tick afterward; hasFired inside Fire makes it
            // resolve once.
            if (base.fixedAge >= this.fireTime)
            {
                Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Chains another Doombolt only after a successful cast and while spellComboIndex
                // is below MagMulti. The new state opens a new channel of its own.
                if (succeed && spellComboIndex < MagMulti)
                {
                    this.outer.SetNextState(new Doombolt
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

                base.PlayAnimation("FullBody, Override", "ChannelCastU",
                        "SpellCast.playbackRate", 1f);
                // The channel visual fades and the sound stops before the cost check, so the
                // channel ends even when payment fails.
                CustomParticleEnd part = this.channelVFX.AddComponent<CustomParticleEnd>();
                part.ParticleDuration = 0f;
                part.ParticleFadeTime = 5f;
                AkSoundEngine.StopPlayingID(ChannelSFX, 1, AkCurveInterpolation.AkCurveInterpolation_Linear);

                // Combo follow-ups skip payment. If the first cast's ResourceCost returns false,
                // no bolt fires and the chain ends.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    Util.PlaySound("Play_voidDevastator_m2_shoot", this.gameObject);
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    if (base.isAuthority)
                    {
                        
                        // Spawns 2 units above the body core, rotated to look along the caster's
                        // up axis. The target is handed over as the tracked object or null.
                        FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                        {
                            position = characterBody.corePosition + Vector3.up * 2,
                            rotation = Quaternion.LookRotation(transform.up),
                            crit = characterBody.RollCrit(),
                            damage = characterBody.damage * currentDamageCoefficient / 100f,
                            damageColorIndex = DamageColorIndex.Default,
                            owner = gameObject,
                            procChainMask = default,
                            force = 0,
                            useFuseOverride = false,
                            useSpeedOverride = false,
                            target = (target ? target.gameObject : null),
                            projectilePrefab = Projectiles.DoomboltMainPrefab
                        };
                        ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                    }
                }
            }


        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Only states of PrioritySkill priority or higher can interrupt the channel.
            return InterruptPriority.PrioritySkill;
        }
    }
}
