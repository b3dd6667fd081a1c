/*
 * Runs one cast of a ground-beam spell as an entity state. Entry snapshots enemy targets, sets
 * damage higher the lower the caster's current magic is relative to its maximum, applies turbo,
 * prices the cast and adds a timed Entangle buff on the server. Fire pays the cost (combo
 * follow-ups are free), runs proc and syphon hooks and has the authority place a beam under each
 * chosen spot. Each beam is a delayed-damage orb fired upward from ground found by a downward
 * raycast. FixedUpdate then chains repeats up to MagMulti.
 */
using EntityStates;
using EntityStates.Merc;
using MystMod.Modules.Components;
using MystMod.SkillStates.BaseStates;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using RoR2.Projectile;

namespace MystMod.SkillStates.Myst.Spells
{
    public class EclipseGate : BaseMagiciteSkill
    {
        public static float baseMagicCost = Modules.Config.eclipseGateMagic.Value;
        public static int baseLimitCost = 0;
        /// <summary>
        /// The fixed part of the damage coefficient. The scaled part below is added in proportion
        /// to missing magic.
        /// </summary>
        public static float baseDamageCoefficient = Modules.Config.eclipseGateBaseDamage.Value;
        public static float scaledDamageCoefficient = Modules.Config.eclipseGateScaledDamage.Value;
        /// <summary>
        /// This field must be set in OnEnter before MagicSupportMethod runs, because that method
        /// multiplies it in place.
        /// </summary>
        private float currentDamageCoefficient = baseDamageCoefficient;
        private float currentMagicCost = baseMagicCost;
        public static float procCoefficient = Modules.Config.eclipseGateProc.Value;
        public static float baseDuration = 0.65f;

        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        private Animator animator;
        private Modules.Components.MystTracker tracker;
        private HurtBox target;
        private HurtBox[] targets;
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();
            this.tracker = base.GetComponent<Modules.Components.MystTracker>();
            this.target = this.tracker.GetTrackingTarget();
            this.targets = this.tracker.GetSecondaryTargets();
            // More missing magic means more damage. For example, with magicRN 25 and magicMAX 100,
            // the coefficient is base + 0.75 × scaled.
            this.currentDamageCoefficient = (baseDamageCoefficient) + (scaledDamageCoefficient) * (1 - (passiveManager.magicRN / passiveManager.magicMAX));
            base.fixedAge = 0f;
            hasFired = false;
            float animationSpeed = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            this.duration = baseDuration * animationSpeed;
            // The cast resolves at 60% of the state. With attackSpeedStat 1 on the first cast, it
            // fires at 0.39 s of 0.65 s.
            this.fireTime = 0.6f * this.duration;
            base.characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = base.GetComponent<MystPassiveManager>();
            MagicSupportMethod();

            base.PlayAnimation("FullBody, Override", "SwordCastU",
                "SpellCast.playbackRate", 1f * animationSpeed);
            base.StartAimMode(0.5f + this.duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // The buff is timed to the state's duration, and this spell never clears it early
                // in OnExit.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, this.duration);
            }
        }

        private void MagicSupportMethod()
        {
            // Multiplies in place (+20% per turbo level), so it scales the value set in OnEnter.
            // Calling it twice would compound the bonus.
            currentDamageCoefficient *= (1f + .20f * MagTurbo);
            // Uses the same pricing shape as the other spells, with flat MagUse and MagKill
            // surcharges floored at 0.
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
                // OnCharacterDeath runs on-kill handlers, and it is destroyed once the call
                // returns.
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
                // Server-only healing of cost/25 × MagHsyphon × body damage.
                base.healthComponent.Heal((currentMagicCost / 25) * MagHsyphon * base.characterBody.damage, default, true);
            }

            //convert into mana
            passiveManager.GrantNetworkedLimit((currentMagicCost / 50) * MagLsyphon, false);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Fire is called on every tick past fireTime; its hasFired check limits it to one
            // resolution.
            if (base.fixedAge >= this.fireTime)
            {
                Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Only the authority chains. A follow-up needs a paid first cast and
                // spellComboIndex below MagMulti.
                if (succeed && spellComboIndex < MagMulti)
                {
                    this.outer.SetNextState(new EclipseGate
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

                //run this again in case the target died before this skill resolved
                if (!target)
                {
                    // Refreshes only when the snapshotted target is gone. If none is found, the
                    // beam still goes to the fallback spot ahead of the caster.
                    target = tracker.GetTrackingTarget();
                    targets = tracker.GetSecondaryTargets();
                }

                // Follow-ups skip payment. A failed first payment leaves succeed false, so no beam
                // spawns and the chain ends.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    //magic hit effect around target
                    if (base.isAuthority)
                    {
                        RaycastHit raycastHit;
                        // With no target, the beam aims at a point 7 units forward and 7 units up
                        // from the caster.
                        Vector3 position = target ? target.transform.position : characterBody.transform.position + characterDirection.forward * 7f + new Vector3(0f, 7f, 0f);
                        // Casts 15 units down against the World layer to find the ground under the
                        // chosen point.
                        if (Physics.Raycast(position, Vector3.down, out raycastHit, 15f, LayerMask.GetMask("World")))
                        {
                            position = raycastHit.point;
                        }
                        else
                        {
                            // With no ground within 15 units, the point is still dropped the full
                            // 15 units, so the beam starts below the chosen spot.
                            position += Vector3.down * 15f;
                        }
                        EffectManager.SpawnEffect(Assets.SpellEclipseGate, new EffectData
                        {
                            origin = position,
                            rotation = base.characterBody.modelLocator.modelBaseTransform.rotation,
                            scale = 1f
                        }, true);
                        // The orb carries the beam: an upward ray from the ground point with range
                        // 20 and radius 5, firing after a 0.9 s delay.
                        OrbManager.instance.AddOrb(new Orbs.MystDelayBeamDamage
                        {
                            attacker = this.gameObject,
                            Aimray = new Ray
                            {
                                origin = position,
                                direction = Vector3.up
                            },
                            baseForce = 0f,
                            bonusForce = Vector3.zero,
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.Generic,
                            damageValue = characterBody.damage * currentDamageCoefficient,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            procChainMask = default(ProcChainMask),
                            procCoefficient = procCoefficient,
                            range = 20f,
                            radius = 5f,
                            position = this.characterBody.transform.position,
                            impactEffect = Assets.FinisherDarkPassengerImpact,
                            blastDelay = 0.9f
                        });
                        if (MagAll > 0)
                        {
                            // Reads from index 1 upward. With MagAll 2 and three or more targets,
                            // indices 1 and 2 each get a beam.
                            for (int i = 0; i < MagAll && i + 1 < targets.Length; i++)
                            {
                                HurtBox NextTarget = targets[i + 1];
                                if (NextTarget)
                                {
                                    // Secondary beams use the target's own position with no
                                    // forward fallback, since each one needs a live HurtBox.
                                    position = NextTarget.transform.position;
                                    if (Physics.Raycast(position, Vector3.down, out raycastHit, 15f, LayerMask.GetMask("World")))
                                    {
                                        position = raycastHit.point;
                                    }
                                    else
                                    {
                                        position += Vector3.down * 15f;
                                    }
                                    // Secondary effects take the direction transform's rotation,
                                    // while the primary effect uses the model base rotation.
                                    EffectManager.SpawnEffect(Assets.SpellEclipseGate, new EffectData
                                    {
                                        origin = position,
                                        rotation = base.characterDirection.targetTransform.rotation,
                                        scale = 1f
                                    }, true);
                                    OrbManager.instance.AddOrb(new Orbs.MystDelayBeamDamage
                                    {
                                        attacker = this.gameObject,
                                        Aimray = new Ray
                                        {
                                            origin = position,
                                            direction = Vector3.up
                                        },
                                        baseForce = 0f,
                                        bonusForce = Vector3.zero,
                                        damageColorIndex = DamageColorIndex.Default,
                                        damageType = DamageType.Generic,
                                        damageValue = characterBody.damage * currentDamageCoefficient,
                                        isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                                        procChainMask = default(ProcChainMask),
                                        procCoefficient = procCoefficient,
                                        range = 20f,
                                        radius = 5f,
                                        position = this.characterBody.transform.position,
                                        impactEffect = Assets.FinisherDarkPassengerImpact,
                                        blastDelay = 0.9f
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
            // Only states of PrioritySkill priority or higher can interrupt this cast.
            return InterruptPriority.PrioritySkill;
        }
    }
}
