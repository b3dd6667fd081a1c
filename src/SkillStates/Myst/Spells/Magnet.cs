/*
 * Casts a magnet spell as a timed entity state. OnEnter works out timing and cost and, on the
 * server, roots the caster with Entangle for the cast. FixedUpdate calls Fire once fireTime is
 * reached. Fire charges the cost once and triggers procs and syphons. On the authority it then
 * spawns a magnet projectile five units above the tracked target, or above the caster when nothing
 * is tracked, plus more above secondary targets when MagAll is above 0. After the duration, the
 * authority chains another cast or returns to the main state.
 */
using EntityStates;
using MystMod.Modules.Components;
using RoR2;
using RoR2.Projectile;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Magnet : BaseMagiciteSkill
    {
        // Skill presets
        public static float baseMagicCost = MystMod.Modules.Config.magnetMagic.Value;
        public static int baseLimitCost = 0;
        /// <summary>
        /// With a zero coefficient, every magnet projectile carries 0 damage, whatever MagTurbo or
        /// the divisors in Fire do.
        /// </summary>
        public static float baseDamageCoefficient = 0f;
        public static float procCoefficient = 0f;
        public static float baseDuration = 0.65f;


        // Cast presets
        private float duration;
        private float fireTime;

        // Skill Modifiers
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;

        // Cast state
        private bool hasFired = false;
        /// <summary>
        /// Set in Fire when the cost is paid or the cast is chained; FixedUpdate uses it to allow
        /// the next cast in a chain.
        /// </summary>
        private bool succeed = false;

        // Animation
        private Animator animator;

        // Target tracking
        private MystTracker tracker;
        private HurtBox target;

        // Projectile
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();

            // Target Tracking
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();

            // Spell
            fixedAge = 0f;
            hasFired = false;

            // Cast calculations
            float attackSpeedCoefficient = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            duration = baseDuration * attackSpeedCoefficient;
            // At attackSpeedStat 1 the cast lasts 0.65 s and fires at 0.39 s; a chained cast lasts
            // 0.13 s and fires at 0.078 s.
            fireTime = 0.6f * duration;

            // Aiming Animation
            characterBody.SetAimTimer(2f);

            // Animation
            animator = GetModelAnimator();

            // Projectile
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft"); //muzzle string

            // Passives
            passiveManager = GetComponent<MystPassiveManager>();

            // Magic Support
            MagicSupportMethod();

            PlayAnimation("FullBody, Override", "SwordCastU", "SpellCast.playbackRate", 1f * attackSpeedCoefficient);

            StartAimMode(0.5f + duration);

            characterBody.outOfCombatStopwatch = 0f;

            // Animation
            animator.SetBool("attacking", true);

            // Entangle lasts exactly the computed duration, so the caster stays rooted until the
            // cast ends, for example 0.65 s at attack speed 1.
            if (NetworkServer.active)
            {
                characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }

        private void MagicSupportMethod()
        {
            currentDamageCoefficient = baseDamageCoefficient * (1 + 0.2f * MagTurbo);
            // Example: with base 40 and MagThrift 2 and no other modifiers, the cost is 40 × 0.8 =
            // 32. MagUse 4 would add 11 − 4 = 7, giving 39.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + (-0.1f * MagThrift) + (MagMulti > 0 ? (0.5f + (0.5f * MagMulti)) : 0)) + Mathf.Max((MagUse > 0) ? 11 + (-1 * MagUse) : 0, 0) + Mathf.Max((MagKill > 0) ? 11 + (-1 * MagKill) : 0, 0);
        }

        /// <summary>
        /// Raises interaction and death events without a real interaction or kill, using a
        /// temporary victim that is destroyed at once.
        /// </summary>
        private void MagicCastProcMethod()
        {
            // Proc non damaging procs
            if (MagUse > 0) GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo { attacker = gameObject} ;
                GameObject fakeTarget = new GameObject();
                fakeTarget.transform.position = transform.position;
                HealthComponent healthComponent = fakeTarget.AddComponent<HealthComponent>();
                DamageReport report = new DamageReport(damageInfo, healthComponent, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(report);
                Destroy(fakeTarget);
            }
        }

        /// <summary>
        /// Both gains use the full cost, including the MagMulti surcharge, and also run on chained
        /// casts that paid nothing; only the heal is limited to the server.
        /// </summary>
        private void MagicSyphonMethod()
        {
            // Apply Hsyphon
            if (NetworkServer.active)
            {
                healthComponent.Heal(currentMagicCost/25f*MagHsyphon*characterBody.damage, default(ProcChainMask), true);
            }

            // Apply Lsyphon
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50f * MagLsyphon);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Called every tick past fireTime; hasFired makes every call after the first do
            // nothing.
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            // Only the authority chains; each chained cast increments spellComboIndex until it
            // reaches MagMulti.
            if (fixedAge >= duration && isAuthority)
            {
                if (succeed && spellComboIndex < MagMulti)
                {
                    outer.SetNextState(new Magnet
                    {
                        spellComboIndex = spellComboIndex + 1,
                        MagMulti = MagMulti,
                    });
                }
                else outer.SetNextStateToMain();
                return;
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;
                succeed = false;
                // Chained casts skip payment because the first cast's cost already includes the
                // MagMulti surcharge.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;

                    // Proceed with Non-Damaging procs of MagUse and MagKill
                    MagicCastProcMethod();
                    // Proceed with HSyphon and LSyphon
                    MagicSyphonMethod();
                    

                    // Only the authority spawns projectiles, after procs and syphons have run.
                    if (isAuthority)
                    {
                        FireProjectileInfo fireProjectileInfo;
                            // The primary magnet spawns five units above the tracked target, or
                            // above the caster when nothing is tracked, with damage cut to a
                            // hundredth.
                            fireProjectileInfo = new FireProjectileInfo
                            {
                                position = target ? target.transform.position + new Vector3(0f, 5f, 0f) : characterBody.transform.position + new Vector3(0f, 5f, 0f),
                                rotation = Quaternion.identity,
                                crit = characterBody.RollCrit(),
                                damage = characterBody.damage * currentDamageCoefficient / 100,
                                damageColorIndex = DamageColorIndex.Default,
                                owner = gameObject,
                                procChainMask = default(ProcChainMask),
                                force = 0f,
                                useFuseOverride = false,
                                useSpeedOverride = false,
                                target = target ? target.gameObject : null,
                                projectilePrefab = Projectiles.MagnetPrefab
                            };

                            ProjectileManager.instance.FireProjectile(fireProjectileInfo);

                            // Secondary magnets need a tracked primary target. They use secondary
                            // entries from index 1, up to MagAll of them.
                            if (target && MagAll > 0)
                            {
                                HurtBox[] targets = tracker.GetSecondaryTargets();
                                for (int i = 0; i < MagAll; i++)
                                {
                                    if (i + 1 < targets.Length)
                                    {
                                        var target = targets[i + 1];
                                        if (target)
                                        {
                                            // Secondary magnets take half the primary's damage.
                                            fireProjectileInfo.damage = characterBody.damage * currentDamageCoefficient / 200;
                                            // Only position, damage and target change per
                                            // secondary; rotation, crit roll and owner carry over
                                            // from the primary.
                                            fireProjectileInfo.position = target.transform.position + new Vector3(0f, 5f, 0f);
                                            fireProjectileInfo.target = target.gameObject;
                                            ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                                        }
                                    }
                                }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Another state needs at least PrioritySkill to interrupt the cast.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
