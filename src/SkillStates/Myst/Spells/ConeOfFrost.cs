/*
 * A Magicite spell state that releases a freezing cone in front of the caster. OnEnter scales the
 * cast time by attack speed, roots the caster on the server, and computes cost and damage from the
 * inherited Mag modifiers. At 60% of the duration, Fire charges resources only on a combo's first
 * cast, runs the use, kill and siphon effects, then has the authority queue six staggered blast
 * orbs and spawn the cone visual. MagAll enlarges the area rather than adding targets. The
 * authority repeats the state while the cast succeeded and the combo index is below MagMulti.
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
using MystMod.SkillStates.Myst.Spells.Orbs;

namespace MystMod.SkillStates.Myst.Spells
{
    public class ConeOfFrost : BaseMagiciteSkill
    {
         
        /// <summary>
        /// These static values are read from the config once, when the class is first initialized.
        /// </summary>
        public static float baseMagicCost = Config.coneOfFrostMagic.Value;
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = Config.coneOfFrostDamage.Value;
        public static float procCoefficient = Config.coneOfFrostProc.Value;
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
            // Combo follow-ups run five times faster. At attack speed 1.3, the first cast lasts
            // 0.5 s and fires at 0.3 s; a follow-up lasts 0.1 s.
            float speedMod = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            duration = baseDuration * speedMod;
            fireTime = 0.6f * duration;
            
            
            base.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();
            MagicSupportMethod();

            base.PlayAnimation("FullBody, Override", "SwordCastF", "SpellCast.playbackRate", 1f * speedMod);

            base.StartAimMode(0.5f + duration, false);
            this.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            // Entangle is added only on the server, for the cast duration, holding the caster in
            // place.
            if (NetworkServer.active) { characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration); }
        }
        private void MagicSupportMethod()
        {
            currentDamageCoefficient = baseDamageCoefficient * (1 + 0.2f * MagTurbo);
            // This uses the same cost formula as the other Magicite spells: Turbo and Multi raise
            // the factor, Thrift lowers it, and MagUse and MagKill each add 11 minus their stack,
            // floored at 0.
            currentMagicCost = baseMagicCost * (1f + 0.2f * MagTurbo + -0.1f * MagThrift + (MagMulti > 0 ? 0.5f + 0.5f * MagMulti : 0)) + Mathf.Max(MagUse > 0 ? 11 - MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11f - MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            // MagUse raises a global interaction event using the passive manager's interactable on
            // each cast.
            if (MagUse > 0) { GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, base.characterBody.gameObject); }
            // MagKill builds a server-only death report against a temporary GameObject so on-kill
            // effects fire, then destroys it.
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
                // The heal is cost / 25 × MagHsyphon × body damage, applied only on the server.
                // Limit gain is cost / 50 per MagLsyphon stack on every instance.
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
                // Each follow-up copies MagMulti, so MagMulti 3 gives four casts in total while
                // each one succeeds.
                if (succeed && spellComboIndex < MagMulti) { outer.SetNextState(new ConeOfFrost { spellComboIndex = (spellComboIndex + 1), MagMulti = MagMulti }); }
                else { outer.SetNextStateToMain(); }
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                hasFired = true;
                succeed = false;
                // Short-circuiting means only a combo's first cast pays resources.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    if (base.isAuthority)
                    {
                        // MagAll widens the blast: with MagAll 1, spawnRange is 6, so blasts land
                        // 6 units ahead with radius 6.
                        float spawnRange = 5f * (1 + MagAll * 0.2f);
                        for (int i = 0; i < 6; i++)
                        {
                            // The six orbs each deal one sixth of the cast damage and freeze for 2
                            // seconds. Each rolls crit separately, with delays of 0, 0.1, …, 0.5
                            // seconds.
                            OrbManager.instance.AddOrb(new MystDelayBlastDamage
                            {
                                attacker = base.gameObject, //needed
                                baseForce = 0f,
                                bonusForce = Vector3.zero,
                                damageColorIndex = DamageColorIndex.Default,
                                damageType = DamageType.Freeze2s,
                                damageValue = (characterBody.damage * currentDamageCoefficient) / 6,
                                isCrit = Util.CheckRoll(characterBody.crit, characterBody.master),
                                procChainMask = default(ProcChainMask),
                                procCoefficient = procCoefficient,
                                radius = spawnRange,
                                position = base.characterBody.transform.position + base.characterDirection.forward * spawnRange,
                                impactEffect = Assets.SpellConeOfFrostImpact,
                                blastDelay = 0.1f * i
                            });
                        }
                        // The visual sits 2 units ahead, matches the character's facing, and
                        // scales with MagAll in the same ratio as spawnRange.
                        RoR2.EffectManager.SpawnEffect(Assets.SpellConeOfFrost, new EffectData
                        {
                            origin = base.characterBody.transform.position + base.characterDirection.forward * 2f,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f * (1 + MagAll * 0.2f)
                        }, true);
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
