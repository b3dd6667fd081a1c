/*
 * Fires a burst of homing magic missiles as a timed entity state, with the burst size set by the
 * caster's current share of magic. OnEnter works out the timing, shot count and cost. From
 * fireTime on, FixedUpdate counts down between shots and calls Fire for each one. The first Fire
 * pays for the whole burst in one charge, and later shots reuse that outcome. Each shot triggers
 * procs and syphons, and on the authority spawns a missile at the tracked target plus half-damage
 * copies at secondary targets. Once every shot is out and the duration is over, the cast chains or
 * returns to the main state.
 */
using EntityStates;
using MystMod.Modules.Components;
using RoR2;
using RoR2.Projectile;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using static UnityEngine.Random;

namespace MystMod.SkillStates.Myst.Spells
{
    /// <summary>
    /// One instance covers one whole burst; a chained burst is a new instance.
    /// </summary>
    public class MagicMissile : BaseMagiciteSkill
    {
        // Skill presets
        public static float baseMagicCost = MystMod.Modules.Config.magicMissileMagic.Value;
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = MystMod.Modules.Config.magicMissileDamage.Value;
        public static float procCoefficient = MystMod.Modules.Config.magicMissileProc.Value;
        public static float baseDuration = 0.65f;
        public static float baseShotDelay = 0.4f;
        public static int basenumberOfShots = MystMod.Modules.Config.magicMissileShots.Value;


        // Cast presets
        private float duration;
        private float fireTime;
        private float shotDelayBase;
        private float shotDelayCurrent;
        /// <summary>
        /// Counts down as shots fire; on the first shot Fire still sees the full count and uses it
        /// to price the burst.
        /// </summary>
        private int numberOfShots;

        // Skill Modifiers
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;

        // Cast state
        private bool castAttempt = false;
        /// <summary>
        /// castAttempt limits the resource charge to one per burst, and castSucceed keeps that
        /// outcome for the remaining shots.
        /// </summary>
        private bool castSucceed = false;
        /// <summary>
        /// Cleared at the start of every Fire and set again while castSucceed holds; FixedUpdate
        /// reads it when choosing the next state.
        /// </summary>
        private bool succeed = false;

        // Animation
        private Animator animator;

        // Target tracking
        private MystTracker tracker;
        private HurtBox target;

        // Projectile
        private Transform muzzle;

        // Randomizer
        System.Random random;

        public override void OnEnter()
        {
            base.OnEnter();

            // Target Tracking
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();

            // Spell
            fixedAge = 0f;
            castAttempt = false;
            castSucceed = false;

            // Cast calculations
            float attackSpeedCoefficient = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            duration = baseDuration * attackSpeedCoefficient;
            fireTime = 0.4f * duration;
            // The shot count scales with current magic. With 5 base shots, 60 of 100 magic gives
            // ceil(3.0) = 3 and 61 of 100 gives ceil(3.05) = 4. At zero magic no shot fires, and
            // the state ends at duration.
            numberOfShots = Mathf.CeilToInt(basenumberOfShots * passiveManager.magicRN / passiveManager.magicMAX);
            // Shots are spread evenly over baseShotDelay, so 3 shots come about 0.133 s apart.
            // With 0 shots the float division yields infinity, which is never read because firing
            // needs numberOfShots above 0.
            shotDelayBase = baseShotDelay/numberOfShots;
            // Starting at 0 lets the first shot go out on the first tick at or after fireTime.
            shotDelayCurrent = 0f;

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

            // Randomizer
            random = new System.Random();

            PlayAnimation("Gesture, Override", "SwordCastF", "SpellCast.playbackRate", 1f * attackSpeedCoefficient);

            StartAimMode(0.5f + duration);

            characterBody.outOfCombatStopwatch = 0f;

            // Animation
            animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            currentDamageCoefficient = baseDamageCoefficient * (1 + 0.2f * MagTurbo);
            // This is the cost of one shot. Fire multiplies it by the shot count, so 3 shots at 20
            // each charge 60 at once.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + (-0.1f * MagThrift) + (MagMulti > 0 ? (0.5f + (0.5f * MagMulti)) : 0)) + Mathf.Max((MagUse > 0) ? 11 + (-1 * MagUse) : 0, 0) + Mathf.Max((MagKill > 0) ? 11 + (-1 * MagKill) : 0, 0);
        }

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

            // The countdown runs only while shots remain, and each shot resets it to the full
            // spacing.
            if (numberOfShots > 0 && fixedAge >= fireTime)
            {
                shotDelayCurrent -= Time.fixedDeltaTime;
                if (shotDelayCurrent <= 0f)
                {
                    Fire();
                    numberOfShots--;
                    shotDelayCurrent = shotDelayBase;
                }
            }
            // Exit waits for the last shot as well as the duration, so a burst can keep the state
            // alive slightly past duration.
            if (numberOfShots <= 0 && fixedAge >= duration && isAuthority)
            {
                if (succeed && spellComboIndex < MagMulti)
                {
                    outer.SetNextState(new MagicMissile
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
            succeed = false;
            if (!castAttempt && (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost*numberOfShots, baseLimitCost)))
            {
                castSucceed = true;
            }
            castAttempt = true;

            if (castSucceed)
            {
                succeed = true;

                // The sound plays for every shot on each machine that runs Fire, ahead of the
                // authority check.
                Util.PlaySound("Magic_MagicMissileShoot", gameObject);

                // Proceed with Non-Damaging procs of MagUse and MagKill
                MagicCastProcMethod();
                // Proceed with HSyphon and LSyphon
                MagicSyphonMethod();


                // Only the authority spawns projectiles; procs and syphons above have already run.
                if (isAuthority)
                {
                        Ray aimRay = GetAimRay();

                        // Each component is a whole number from -100 to 99. Once normalized, this
                        // random up vector rolls each missile about the aim direction, so shots
                        // leave with differing orientations.
                        var upVector = new Vector3(random.Next(200) - 100, random.Next(200) - 100, random.Next(200) - 100);

                        FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                        {
                            position = muzzle.position,
                            rotation = Quaternion.LookRotation(aimRay.direction, upVector.normalized),
                            crit = characterBody.RollCrit(),
                            damage = characterBody.damage * currentDamageCoefficient,
                            damageColorIndex = DamageColorIndex.Default,
                            owner = gameObject,
                            procChainMask = default(ProcChainMask),
                            force = 0f,
                            useFuseOverride = false,
                            useSpeedOverride = false,
                            target = target ? target.gameObject : null,
                            projectilePrefab = Projectiles.MagicMissilePrefab
                        };

                        ProjectileManager.instance.FireProjectile(fireProjectileInfo);

                        // Secondary missiles need a tracked primary target. They reuse the same
                        // info, so they start at the muzzle with the primary's rotation and crit
                        // roll; only damage and target change.
                        if (target && MagAll > 0)
                        {
                            HurtBox[] targets = tracker.GetSecondaryTargets();
                            for (int i = 0; i < MagAll; i++)
                            {
                                // Entries are used from index 1 on, and MagAll caps how many. With
                                // MagAll 2 and four entries, missiles go to indices 1 and 2; with
                                // two entries, only to index 1.
                                if (i + 1 < targets.Length)
                                {
                                    var target = targets[i + 1];
                                    if (target)
                                    {
                                        fireProjectileInfo.damage = characterBody.damage * currentDamageCoefficient / 2;
                                        fireProjectileInfo.target = target.gameObject;
                                        ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                                    }
                                }
                            }
                        }
                 }
            }
        }

        /// <summary>
        /// Another state needs at least PrioritySkill to interrupt the burst.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
