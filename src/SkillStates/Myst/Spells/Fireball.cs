/*
 * Casts a homing fireball at the tracked enemy. It can also fire weaker extra bolts and chain into
 * faster repeat casts. OnEnter scales the timing by attack speed and works out the damage and
 * magic cost from the inherited Mag* values. FixedUpdate calls Fire once fireTime is reached, then
 * ends or chains the state at duration. Fire pays the cost through the passive manager, but only
 * on the first cast of a chain. It then runs the on-use and on-kill proc hooks, applies the siphon
 * effects, and launches the projectiles on the authority.
 */
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using EntityStates;
using System.Linq;
using UnityEngine.AddressableAssets;
using MystMod.SkillStates.Myst.Networking;
using R2API.Networking.Interfaces;
using MonoMod.RuntimeDetour;
using BepInEx;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Fireball : BaseMagiciteSkill
    {
        /// <summary>
        /// Static config-backed values are read once, when the class is first initialised, so later
        /// changes to the config entry do not reach them.
        /// </summary>
        public static float baseMagicCost = Modules.Config.fireballMagic.Value;
        /// <summary>
        /// Starts at the base cost but is recomputed by MagicSupportMethod in OnEnter before it is
        /// ever spent.
        /// </summary>
        private float currentMagicCost = baseMagicCost;
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = Modules.Config.fireballDamage.Value;
        private float currentDamageCoefficient = baseDamageCoefficient;
        public static float procCoefficient = Modules.Config.fireballProc.Value;

        public static float baseDuration = 0.65f;
        private float duration;
        private float fireTime;
        /// <summary>
        /// Guards Fire, which FixedUpdate calls on every tick past fireTime, so the spell is cast
        /// only once per state.
        /// </summary>
        private bool hasFired = false;
        /// <summary>
        /// Records whether the cost was paid. FixedUpdate chains another cast only when this is
        /// true.
        /// </summary>
        private bool succeed = false;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        private HurtBox target;
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();
            tracker = GetComponent<Modules.Components.MystTracker>();
            target = tracker.GetTrackingTarget();
            fixedAge = 0f;
            hasFired = false;
            // Chained casts run five times faster. With attackSpeedStat 2, the first cast gives
            // 0.5 and the duration is 0.325s; a chained cast gives 0.1 and the duration is 0.065s.
            float animationSpeed = ((spellComboIndex > 0) ? (1f / attackSpeedStat / 5f) : (1f / attackSpeedStat));
            duration = baseDuration * animationSpeed;
            // The projectile leaves at 60% of the state's length, for example 0.195s into a 0.325s
            // cast.
            fireTime = 0.6f * duration;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();
            MagicSupportMethod();
            PlayAnimation("Gesture, Override", "SwordCastF", "SpellCast.playbackRate", 1f * animationSpeed);
            StartAimMode(0.5f + duration);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
        }
        private void MagicSupportMethod()
        {
            // Each MagTurbo stack adds 20% damage, so MagTurbo 2 gives 1.4 times the base
            // coefficient.
            currentDamageCoefficient = baseDamageCoefficient * (1 + (0.2f * MagTurbo));
            // Example with a base cost of 10, MagTurbo 1, MagThrift 1, MagMulti 1 and MagKill 3:
            // the multiplier is 1 + 0.2 - 0.1 + 1.0 = 2.1, giving 21. MagKill adds max(11 - 3, 0)
            // = 8, for 29 in total. MagUse adds its own 11 - n term, floored at zero, in the same
            // way.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + -0.1f * MagThrift + (MagMulti > 0 ? 0.5f + (0.5f * MagMulti) : 0)) + Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11 + -1 * MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            // Raises the global interaction-begin event with the passive manager's interactable,
            // so handlers tied to using an interactable run on each cast.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // On the server this fakes a kill. A temporary object with a HealthComponent stands in
            // as the victim of a DamageReport, and OnCharacterDeath fires so on-kill handlers run.
            // The object is then destroyed.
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
                // Heal scales with the spent cost and the body's damage. Cost 25, MagHsyphon 2 and
                // damage 12 heal 25 / 25 * 2 * 12 = 24.
                healthComponent.Heal(currentMagicCost / 25 * MagHsyphon * characterBody.damage*1, default(ProcChainMask), true);
            }
            // Cost 25 with MagLsyphon 2 grants 25 / 50 * 2 = 1 limit.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50 * MagLsyphon);
        }
        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Fire is entered on every tick from fireTime on. Its hasFired guard makes every call
            // after the first do nothing.
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            if (fixedAge >= duration)
            {
                if (isAuthority)
                {
                    // A chained Fireball follows while the cost was paid and the combo index is
                    // below MagMulti. With MagMulti 2, the casts run with index 0, 1 and 2, which
                    // is three casts in total.
                    if (succeed && spellComboIndex < MagMulti)
                    {
                        // The next state gets the incremented index and the same MagMulti, so the
                        // chain stops once the index reaches MagMulti.
                        outer.SetNextState(new Fireball { spellComboIndex = spellComboIndex + 1, MagMulti = MagMulti });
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
                // Chained casts (index above 0) skip ResourceCost, so only the first cast in a
                // chain spends magic. A failed payment leaves succeed false, which casts nothing
                // and ends the chain.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    Util.PlaySound("Magic_FireballShoot", base.gameObject);
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Only the authority spawns projectiles and reads the aim ray, so the spell is
                    // not fired twice across clients.
                    if (base.isAuthority)
                    {
                        Ray aimRay = base.GetAimRay();
                        // The coefficient is divided by 100. A coefficient of 300 with body damage
                        // 12 gives a 36-damage projectile aimed along the aim ray from the left
                        // sword tip.
                        FireProjectileInfo projectileInfo = new FireProjectileInfo
                        {
                            position = muzzle.position,
                            rotation = Quaternion.LookRotation(aimRay.direction),
                            crit = characterBody.RollCrit(),
                            damage = (characterBody.damage * currentDamageCoefficient / 100),
                            damageColorIndex = DamageColorIndex.Default,
                            owner = base.gameObject,
                            procChainMask = default(ProcChainMask),
                            force = 0f,
                            useFuseOverride = false,
                            useSpeedOverride = false,
                            target = target ? target.gameObject : null,
                            projectilePrefab = Modules.Projectiles.FireballPrefab
                        };
                        ProjectileManager.instance.FireProjectile(projectileInfo);
                        // Extra bolts need a primary target and at least one MagAll stack.
                        if (target && MagAll > 0)
                        {
                            HurtBox[] targets = tracker.GetSecondaryTargets();
                            // Index 0 is skipped. With MagAll 3 and four secondary targets,
                            // elements 1, 2 and 3 each get a bolt. With only two targets, the
                            // length check stops after element 1.
                            for (int i = 0; i < MagAll && i + 1 < targets.Length; i++)
                            {
                                HurtBox enemy = targets[i + 1];
                                if (enemy)
                                {
                                    // Extra bolts deal half the main bolt's damage (divided by 200
                                    // instead of 100) and home on their own enemy. The rest of
                                    // projectileInfo is reused.
                                    projectileInfo.damage = (characterBody.damage * currentDamageCoefficient / 200);
                                    projectileInfo.target = enemy.gameObject;
                                    ProjectileManager.instance.FireProjectile(projectileInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Other states need at least PrioritySkill to interrupt this cast.
            return InterruptPriority.PrioritySkill;
        }
    }
}
