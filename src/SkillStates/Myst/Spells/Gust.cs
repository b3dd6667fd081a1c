/*
 * Casts a short-range blast in front of the caster that knocks enemies away and applies bleed.
 * OnEnter sets the attack-speed-scaled timing and computes the magic cost from the inherited Mag*
 * values. FixedUpdate fires once at fireTime and, at duration, either chains another Gust or
 * returns to the main state. Fire pays the cost (skipped for chained casts) and runs the proc and
 * siphon hooks. On the authority it then fires a BlastAttack and spawns the matching effect, both
 * enlarged by MagAll stacks.
 */
using RoR2;
using UnityEngine;
using EntityStates;
using System.Linq;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Gust : BaseMagiciteSkill
    {
        public static float baseMagicCost = Modules.Config.gustMagic.Value;
        private float currentMagicCost = baseMagicCost;
        public static int baseLimitCost = 0;
        /// <summary>
        /// Config-read proc coefficient, passed to the blast so on-hit items scale with it.
        /// </summary>
        public static float procCoefficient = Modules.Config.gustProc.Value;

        public static float baseDuration = 0.65f;
        private float duration;
        private float fireTime;
        /// <summary>
        /// Stops Fire from casting more than once, since FixedUpdate calls it on every tick past
        /// fireTime.
        /// </summary>
        private bool hasFired = false;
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
            // Chained casts run five times faster. With attackSpeedStat 1.25, the first cast gives
            // 0.8 and a duration of 0.52s, with fireTime at 0.312s.
            float animationSpeed = ((spellComboIndex > 0) ? (1f / attackSpeedStat / 5f) : (1f / attackSpeedStat));
            duration = baseDuration * animationSpeed;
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
            // With a base cost of 10 and only MagThrift 2, the cost is 10 * (1 - 0.2) = 8.
            // MagTurbo, MagMulti, MagUse and MagKill raise it as in the other spells.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + -0.1f * MagThrift + (MagMulti > 0 ? 0.5f + (0.5f * MagMulti) : 0)) + Mathf.Max(MagUse > 0 ? 11 + -1 * MagUse : 0, 0) + Mathf.Max(MagKill > 0 ? 11 + -1 * MagKill : 0, 0);
        }
        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                // Triggers the global interaction event so on-use handlers react to the cast.
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // On the server, a temporary HealthComponent object is reported as a kill by the
            // caster so on-kill handlers run. The object is then destroyed.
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
                // The heal grows with the spent cost: a cost of 8 with MagHsyphon 1 and damage 12
                // heals 3.84.
                healthComponent.Heal(currentMagicCost / 25 * MagHsyphon * characterBody.damage * 1, default(ProcChainMask), true);
            }
            // A cost of 8 with MagLsyphon 1 grants 0.16 limit.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50 * MagLsyphon);
        }
        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            if (fixedAge >= duration)
            {
                if (isAuthority)
                {
                    // Another Gust follows only when this one paid its cost and the combo index is
                    // still below MagMulti.
                    if (succeed && spellComboIndex < MagMulti)
                    {
                        outer.SetNextState(new Gust { spellComboIndex = spellComboIndex + 1, MagMulti = MagMulti });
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
                // Only the first cast of a chain pays. When payment fails, succeed stays false and
                // the chain stops.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    if (base.isAuthority)
                    {
                        // Each MagAll stack widens the blast by 20%: MagAll 2 gives a radius of 5
                        // * 1.4 = 7.
                        float radius = 5f * (1f + (MagAll * 0.2f));
                        // The blast has zero base damage and relies on the forward bonus force and
                        // the bleed damage type. Its centre sits one radius ahead of the body, so
                        // with radius 7 it reaches from the caster to 14 units forward.
                        BlastAttack blastAttack = new BlastAttack
                        {
                            attacker = base.gameObject,
                            baseDamage = 0f,
                            baseForce = 0f,
                            bonusForce = characterDirection.forward * 9000f,
                            crit = Util.CheckRoll(characterBody.crit, characterBody.master),
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.BleedOnHit,
                            falloffModel = BlastAttack.FalloffModel.None,
                            inflictor = null,
                            position = characterBody.transform.position + (characterDirection.forward * radius),
                            procChainMask = default(ProcChainMask),
                            procCoefficient = procCoefficient,
                            radius = radius,
                            teamIndex = TeamComponent.GetObjectTeam(base.gameObject)
                        };
                        blastAttack.Fire();
                        // The visual starts 2 units ahead of the caster and uses the same 1 + 0.2
                        // * MagAll scale as the blast radius.
                        EffectManager.SpawnEffect(Modules.Assets.SpellGust, new EffectData
                        {
                            origin = characterBody.transform.position + (characterDirection.forward * 2),
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1f * (1f + (MagAll * 0.2f)),
                        }, true);
                    }
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Other states need at least PrioritySkill to interrupt Gust.
            return InterruptPriority.PrioritySkill;
        }
    }
}
