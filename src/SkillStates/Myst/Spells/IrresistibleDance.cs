/*
 * Runs one cast of a crowd-control spell as a timed entity state. OnEnter scales the timing by
 * attack speed and works out the magic cost from the Mag modifiers, and FixedUpdate calls Fire
 * once the cast reaches fireTime. Fire charges the cost, triggers the use and kill procs, and
 * applies the syphon heal and limit gain. On the server it then sets off a zero-damage stunning
 * blast around the caster, gives each body it hits a TimeLock buff, and plays one randomly chosen
 * emote on it. When the duration ends, the authority either queues another copy of this state with
 * a higher spellComboIndex or returns to the main state.
 */
using EntityStates;
using MystMod.Modules;
using MystMod.Modules.Components;
using RoR2;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Spells
{
    /// <summary>
    /// Each instance handles one cast; chained casts are fresh instances created in FixedUpdate,
    /// which carry over only spellComboIndex and MagMulti.
    /// </summary>
    public class IrresistibleDance : BaseMagiciteSkill
    {
        // Skill presets
        public static float baseMagicCost = 65f;
        public static int baseLimitCost = 0;
        /// <summary>
        /// With a zero coefficient the blast deals no damage even after MagTurbo scaling, so its
        /// whole effect comes from the stun damage type and the TimeLock buff.
        /// </summary>
        public static float baseDamageCoefficient = 0f;
        public static float procCoefficient = 0f;
        public static float baseDuration = 0.65f;
        /// <summary>
        /// Radius before MagAll scaling in Fire.
        /// </summary>
        public static float baseRadius = 35f;


        // Cast presets
        private float duration;
        private float fireTime;

        // Skill Modifiers
        private float currentDamageCoefficient = baseDamageCoefficient;
        /// <summary>
        /// Only a starting value; MagicSupportMethod overwrites it in OnEnter before Fire reads it.
        /// </summary>
        private float currentMagicCost = baseMagicCost;

        // Cast state
        private bool hasFired = false;
        /// <summary>
        /// Fire sets this when the cost is paid or the cast is a chained one; FixedUpdate reads it
        /// to decide whether another cast follows.
        /// </summary>
        private bool succeed = false;

        // Animation
        private Animator animator;

        // Target tracking
        private MystTracker tracker;
        private HurtBox target;
        private HurtBox[] targets;

        // Projectile
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();

            // Target Tracking
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();
            targets = tracker.GetSecondaryTargets();

            // Spell
            fixedAge = 0f;
            // Fire is called on every tick after fireTime, so this flag is what limits the blast
            // to one per cast.
            hasFired = false;

            // Cast calculations
            float attackSpeedCoefficient = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            // Chained casts (spellComboIndex above 0) run five times faster. At attackSpeedStat 1
            // the first cast lasts 0.65 s and fires at 0.39 s, while a chained cast lasts 0.13 s
            // and fires at 0.078 s.
            duration = baseDuration * attackSpeedCoefficient;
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

            PlayAnimation("Gesture, Override", "SwordCastO", "SpellCast.playbackRate", 1f * attackSpeedCoefficient);

            // Aim mode outlasts the cast by half a second.
            StartAimMode(0.5f + duration);

            // Zeroing this stopwatch counts the cast as combat activity for the body.
            characterBody.outOfCombatStopwatch = 0f;

            // Animation
            animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            currentDamageCoefficient = baseDamageCoefficient * (1 + 0.2f * MagTurbo);
            // The multiplier adds 0.2 per MagTurbo level and subtracts 0.1 per MagThrift level.
            // When MagMulti is above 0, it also adds 0.5 plus 0.5 per level, paying for every
            // chained cast up front. MagUse and MagKill each add a flat 11 minus their level,
            // floored at 0. Example: with base 65, MagTurbo 1, MagMulti 1 and MagUse 3, the cost
            // is 65 × 2.2 = 143, plus 8, giving 151.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo) + (-0.1f * MagThrift) + (MagMulti > 0 ? (0.5f + (0.5f * MagMulti)) : 0)) + Mathf.Max((MagUse > 0) ? 11 + (-1 * MagUse) : 0, 0) + Mathf.Max((MagKill > 0) ? 11 + (-1 * MagKill) : 0, 0);
        }

        /// <summary>
        /// Raises the events that an interaction and a kill would raise, without either happening,
        /// so effects hooked to those events fire on each successful cast.
        /// </summary>
        private void MagicCastProcMethod()
        {
            // Proc non damaging procs
            if (MagUse > 0) GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo { attacker = gameObject} ;
                // A temporary object with its own HealthComponent serves as the victim in the
                // death report and is destroyed right after the event is raised.
                GameObject fakeTarget = new GameObject();
                fakeTarget.transform.position = transform.position;
                HealthComponent healthComponent = fakeTarget.AddComponent<HealthComponent>();
                DamageReport report = new DamageReport(damageInfo, healthComponent, 1f, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(report);
                Destroy(fakeTarget);
            }
        }

        /// <summary>
        /// Both gains grow with the full cost, including the MagMulti surcharge, even on chained
        /// casts that paid nothing. With cost 65, MagHsyphon 1 and damage 12, the heal is 65 / 25 ×
        /// 12 = 31.2. The limit gain is 65 / 50 = 1.3 per MagLsyphon level. Only the heal is
        /// restricted to the server.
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

            // Runs on whichever machine runs this state, not only the authority; only the first
            // call does anything.
            if (fixedAge >= fireTime)
            {
                Fire();
            }
            // Only the authority picks the next state. With MagMulti 2, a successful cast chains
            // to index 1 and then to index 2, for three casts in all. A failed payment ends the
            // chain at once.
            if (fixedAge >= duration && isAuthority)
            {
                if (succeed && spellComboIndex < MagMulti)
                {
                    outer.SetNextState(new IrresistibleDance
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
                // Chained casts skip ResourceCost because the MagMulti term of the first cast's
                // cost already paid for them.
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    succeed = true;
                    // Proceed with Non-Damaging procs of MagUse and MagKill
                    MagicCastProcMethod();
                    // Proceed with HSyphon and LSyphon
                    MagicSyphonMethod();

                    if (NetworkServer.active)
                    {

                        // MagAll widens the blast by 20% per level; MagAll 2 gives 35 × 1.4 = 49.
                        float radius = baseRadius * (1 + MagAll*0.2f);

                        // Centred on the caster with no falloff and no force; the Stun1s flag
                        // supplies the one-second stun.
                        BlastAttack blastAttack = new BlastAttack
                        {
                            attacker = gameObject,
                            baseDamage = base.characterBody.damage * currentDamageCoefficient,
                            baseForce = 0f,
                            bonusForce = Vector3.zero,
                            crit = Util.CheckRoll(characterBody.crit, characterBody.master),
                            damageColorIndex = DamageColorIndex.Default,
                            damageType = DamageType.Generic | DamageType.Stun1s,
                            falloffModel = BlastAttack.FalloffModel.None,
                            inflictor = null,
                            position = characterBody.transform.position
                        };

                        blastAttack.procChainMask = default(ProcChainMask);
                        blastAttack.procCoefficient = procCoefficient;
                        blastAttack.radius = radius;
                        blastAttack.teamIndex = TeamComponent.GetObjectTeam(gameObject);

                        BlastAttack.Result result = blastAttack.Fire();
                        string emoteName = "DanceMoves";
                        float timer = 7f;
                        // rnd.Next(20) yields 0 to 19, so 0 and 10 to 19 fall to the default case.
                        // The timer picked with each emote also sets the buff length below.
                        System.Random rnd = new System.Random();
                        switch (rnd.Next(20))
                        {
                            case 1: //In theory, this applies in 1/20 castings or 5% of the time
                                emoteName = "Specialist";
                                timer = 140f;
                                break;
                            case 2:// These apply in 2/20 or 1/10 castings or 10% of the time
                            case 3:
                                emoteName = "GetDown";
                                timer = 38f;
                                break;
                            case 4:// These apply in 4/20 or 1/5 castings or 20% of the time
                            case 5:
                            case 6:
                            case 7:
                                emoteName = "Carson";
                                timer = 15f;
                                break;
                            case 8:// These apply in 2/20 or 1/10 castings or 10% of the time
                            case 9:
                                emoteName = "Wess";
                                timer = 27f;
                                break;
                            default://This is the base, applies in the remaining 55% of castings
                                emoteName = "DanceMoves";
                                timer = 7f;
                                break;
                        }
                        foreach (BlastAttack.HitPoint hit in result.hitPoints)
                        {
                            // A hit is only processed when its hurt box has a health component and
                            // a body, and when that body lacks TimeLock. A repeat cast therefore
                            // restarts neither the buff nor the emote on a body that already has
                            // it; skipped hits log warning 3.
                            if (hit.hurtBox && hit.hurtBox.healthComponent && hit.hurtBox.healthComponent.body && !hit.hurtBox.healthComponent.body.HasBuff(Buffs.TimeLock))
                            {
                                // The TimeLock length follows the chosen emote, from 7 s for the
                                // default up to 140 s.
                                hit.hurtBox.healthComponent.body.AddTimedBuff(Buffs.TimeLock, timer);
                                try
                                {
                                    // The BoneMapper is searched for in three places: the hurt
                                    // box's children, then under the model transform, then under
                                    // the model base transform. The try block turns any exception
                                    // here or in the emote call into warning 2, so one failing
                                    // target does not stop the loop.
                                    BoneMapper boneMapper = hit.hurtBox.GetComponentInChildren<BoneMapper>();
                                    if (!boneMapper && hit.hurtBox.healthComponent.modelLocator.modelTransform)
                                    {
                                        boneMapper = hit.hurtBox.healthComponent.modelLocator.modelTransform.GetComponentInChildren<BoneMapper>();
                                    }
                                    if (!boneMapper && hit.hurtBox.healthComponent.body.modelLocator.modelBaseTransform)
                                    {
                                        boneMapper = hit.hurtBox.healthComponent.body.modelLocator.modelBaseTransform.GetComponentInChildren<BoneMapper>();
                                    }
                                    if (boneMapper)
                                    {
                                        EmotesAPI.CustomEmotesAPI.PlayAnimation(emoteName, boneMapper, -2);
                                    }
                                    else
                                    {
                                        Debug.LogWarning("[MystWarning] " + hit.hurtBox.name + " could not groove 1");
                                    }
                                }
                                catch
                                {
                                    Debug.LogWarning("[MystWarning] " + hit.hurtBox.name + " could not groove 2");
                                }
                            }
                            else Debug.LogWarning("[MystWarning] " + hit.hurtBox.name + " could not groove 3");
                        }

                        // The effect scale grows 20% per MagAll level, the same factor as the
                        // radius, so the visual matches the blast size.
                        EffectManager.SpawnEffect(Assets.SpellIrresistableDance, new EffectData
                        {
                            origin = base.characterBody.transform.position,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f + this.MagAll * 0.2f
                        }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Another state needs at least PrioritySkill to interrupt a cast in progress.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
