/*
 * A Magicite spell state that fires an acid projectile at the tracked target, plus optional extra
 * targets. OnEnter scales the cast time by attack speed and computes cost and damage from the
 * inherited Mag modifiers. FixedUpdate calls Fire once at 60% of the duration. Fire charges
 * resources only on a combo's first cast, then runs the use, kill and siphon effects before the
 * authority spawns the projectiles. When the duration ends, the authority chains another
 * AcidSplash while the cast succeeded and the combo index is below MagMulti.
 */
using EntityStates;
using System.Linq;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using MystMod.SkillStates.Myst.Spells;
using RoR2.Skills;
using RoR2.Orbs;
using On;
using RoR2.UI;
using RoR2.ContentManagement;
using RoR2.Networking;
using MystMod.Modules.Components;
using RoR2.Projectile;


namespace MystMod.SkillStates.Myst.Spells
{
    public class AcidSplash : BaseMagiciteSkill
    {

        /// <summary>
        /// These static values are read from the config once, when the class is first initialized.
        /// </summary>
        public static float baseMagicCost = Config.acidSplashMagic.Value;
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = Config.acidSplashDamage.Value;
        public static float procCoefficient = Config.acidSplashProc.Value;
        public static float baseDuration = 0.65f;
        /// <summary>
        /// These starting values are replaced in OnEnter by MagicSupportMethod.
        /// </summary>
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;
        

        private float duration;
        private float fireTime;
        
        private bool hasFired = false;
        private Animator animator;

        private MystTracker tracker;
        private HurtBox target;
        private Transform muzzle;
        private bool succeed = false;
        public override void OnEnter()
        {
            base.OnEnter();
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();
            base.fixedAge = 0f;
            hasFired = false;
            // Combo follow-ups run five times faster. At attack speed 2, the first cast lasts 0.65
            // × 0.5 = 0.325 s and fires at 0.195 s; a follow-up lasts 0.065 s.
            float speedMod = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            duration = baseDuration * speedMod;
            fireTime = 0.6f * duration;
            
            
            base.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            // passiveManager must be set here, because Fire later uses it for ResourceCost and
            // GrantNetworkedLimit.
            passiveManager = GetComponent<MystPassiveManager>();
            MagicSupportMethod();

            base.PlayAnimation("Gesture, Override", "SwordCastF", "SpellCast.playbackRate", 1f * speedMod);

            base.StartAimMode(0.5f + duration, false);
            this.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            
        }
        private void MagicSupportMethod()
        {
            // The cost factor is 1 + 0.2·MagTurbo − 0.1·MagThrift, plus 0.5 + 0.5·MagMulti when
            // MagMulti > 0. MagUse and MagKill then each add 11 minus their stack, floored at 0.
            // For example, Turbo 1 and Multi 2 give a factor of 2.7; MagUse 3 adds 8. Turbo also
            // raises damage by 20% per stack.
            currentDamageCoefficient = baseDamageCoefficient * (1 + 0.2f * MagTurbo);
            currentMagicCost = baseMagicCost * (1f + 0.2f * MagTurbo + -0.1f * MagThrift + (MagMulti > 0 ? 0.5f + 0.5f * MagMulti : 0)) + Mathf.Max(MagUse > 0 ? 11 - MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11f - MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            // MagUse raises a global interaction event using the passive manager's interactable,
            // so on-interaction effects trigger on each cast.
            if (MagUse > 0) { GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, base.characterBody.gameObject); }
            // MagKill builds a server-only death report against a throwaway GameObject carrying a
            // HealthComponent. This lets on-kill effects fire, and the object is destroyed
            // immediately afterwards.
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo
                {
                    attacker = gameObject
                };
                GameObject dummyBody = new GameObject();
                dummyBody.transform.position = transform.position;
                HealthComponent refferenceHealthComponent = dummyBody.AddComponent<HealthComponent>();
                DamageReport killingDamage = new DamageReport(damageInfo, refferenceHealthComponent, 1, healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(killingDamage);
                Destroy(dummyBody);
            }
        }
        private void MagicSyphonMethod()
        {
            if (NetworkServer.active)
            {
                // The heal is cost / 25 × MagHsyphon × body damage; for example, cost 50 with one
                // stack and damage 12 heals 24. Limit gain is cost / 50 per MagLsyphon stack, so 1
                // at cost 50.
                healthComponent.Heal((currentMagicCost / 25f * MagHsyphon) * base.characterBody.damage, default(ProcChainMask)); //damage better be in hp not percent
            }
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50f * MagLsyphon, false);
        }
        public override void OnExit()
        {
            base.OnExit();
            
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Fire runs on every tick past fireTime; its hasFired guard limits it to one cast per
            // state.
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }

            if (base.fixedAge >= duration && base.isAuthority)
            {
                // MagMulti is copied into each follow-up, so MagMulti 2 gives three casts (combo
                // indices 0, 1 and 2). A failed resource check leaves succeed false and ends the
                // chain.
                if (succeed && spellComboIndex < MagMulti) { outer.SetNextState(new AcidSplash { spellComboIndex = (spellComboIndex + 1), MagMulti = MagMulti }); }
                else { outer.SetNextStateToMain(); }
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                
                hasFired = true;
                succeed = false;
                // Short-circuiting means follow-ups are never charged; the first cast's cost
                // already includes the MagMulti surcharge.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    Util.PlaySound("Magic_AcidSplash", base.gameObject);
                    
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Sound, procs and siphons run wherever this state executes, but only the
                    // authority spawns projectiles.
                    if (base.isAuthority)
                    {
                        Ray aimRay = GetAimRay();
                        FireProjectileInfo info = default(FireProjectileInfo);
                        info.position = muzzle.position;
                        info.rotation = Quaternion.LookRotation(aimRay.direction);
                        info.crit = characterBody.RollCrit();
                        info.damage = characterBody.damage * currentDamageCoefficient;
                        info.damageColorIndex = DamageColorIndex.Default;
                        info.owner = gameObject;
                        info.procChainMask = default(ProcChainMask);
                        info.force = 0f;
                        info.useFuseOverride = false;
                        info.useSpeedOverride = false;
                        info.target = target ? target.gameObject : null;
                        info.projectilePrefab = Modules.Projectiles.AcidSplashPrefab;
                        ProjectileManager.instance.FireProjectile(info);
                        // Extra targets start at index 1 of the secondary target list. Up to
                        // MagAll of them are used, limited by the array's length: with MagAll 2
                        // and a two-element array, only index 1 is fired at.
                        if (target && MagAll > 0)
                        {
                            HurtBox[] targets = tracker.GetSecondaryTargets();
                            for (int i = 0; i < MagAll; i++)
                            {
                                if (i + 1 < targets.Length)
                                {
                                    HurtBox secondtarget = targets[i + 1];
                                    if (secondtarget)
                                    {
                                        // The same FireProjectileInfo is reused with only the
                                        // damage and target changed, so every extra projectile
                                        // shares the first crit roll.
                                        info.damage = characterBody.damage * currentDamageCoefficient;
                                        info.target = secondtarget.gameObject;
                                        ProjectileManager.instance.FireProjectile(info);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While this spell runs, only Skill priority or higher can interrupt it.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
