/*
 * Finisher melee strike whose strength depends on whether the passive manager is in magic
 * recharge. OnEnter scales the duration by attack speed, plays the swing and roots the caster on
 * the server, and FixedUpdate triggers Fire once at fireTime. Fire runs only on the server and
 * sweeps a thick ray forward from the body's core. The normal branch uses the base coefficient
 * over 7 units. The recharge branch uses the boosted coefficient over 8 units and refunds a share
 * of maximum magic when the strike connects.
 */
using System.Linq;
using MystMod.Modules;
using UnityEngine;
using EntityStates;
using RoR2;
using System.Security.Policy;
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Finishers
{
    public class Shillelagh : BaseMagiciteSkill
    {
        /// <summary>
        /// All config-backed statics here are read once, at static initialization.
        /// </summary>
        public static float baseDamageCoefficient = Modules.Config.shillelaghBaseDamage.Value;
        public static float baseAplifiedDamageCoefficient = Modules.Config.shillelaghBoostDamage.Value;
        public static float manaRestorePercentage = Modules.Config.shillelaghMagicRestore.Value;
        public static float baseRadius = 3;
        public static float procCoefficient = Modules.Config.shillelaghProc.Value;
        public static float baseDuration = 0.8f;

        private float duration;
        private float fireTime;
        private bool hasFired = false;
       
        private Animator animator;
        private Transform muzzle;

        private bool succeed = false;
        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            hasFired = false;

            float speedCoeff = 1f / attackSpeedStat;

            // At attack speed 1.25, speedCoeff is 0.8, so duration is 0.64s and fireTime is 0.45 ×
            // 0.64 = 0.288s.
            duration = baseDuration * speedCoeff;
            fireTime = 0.45f * duration;
            this.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            this.muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = base.GetComponent<MystPassiveManager>();
            
            // The animator's playback-rate parameter receives speedCoeff, floored at 0.1.
            PlayAnimation("FullBody, Override", "HelmBreaker", "SpellCast.playbackRate", Mathf.Max(0.1f, 1f * speedCoeff));
            base.StartAimMode(0.4f + duration, true);
            characterBody.outOfCombatStopwatch = 0;

            animator.SetBool("attacking", true);
            if (NetworkServer.active)
            {
                // The root lasts exactly the scaled duration, so the caster can move again as the
                // state ends.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }
        
        public override void OnExit()
        {
            base.OnExit();          
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // This is checked on every tick past fireTime, but the hasFired guard inside Fire
            // makes the strike happen once.
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }

            // Only the authority transitions back to the main state.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                
                hasFired = true;

                // Hit resolution, damage and the magic refund all happen on the server; clients
                // receive only the effect transmitted below.
                if (NetworkServer.active)
                {
                    // When magicRecharge is false the dull strike is used. When it is true, the
                    // amplified strike is used, and it can refund magic.
                    if (!passiveManager.magicRecharge)
                    {
                        // The ray follows the body's facing from characterDirection, not the
                        // camera aim, and starts at the body's core position.
                        Ray aimRay = new Ray(base.characterBody.corePosition, base.characterDirection.forward);
                        // An empty stopperMask lets the 3-unit-radius ray pass through every
                        // hurtbox within range instead of stopping at the first.
                        BulletAttack bulletAttack = new BulletAttack
                        {
                            owner = base.gameObject,
                            weapon = base.gameObject,
                            origin = aimRay.origin,
                            aimVector = aimRay.direction,
                            maxDistance = 7,
                            minSpread = 0f,
                            maxSpread = 0f,
                            radius = baseRadius,
                            falloffModel = BulletAttack.FalloffModel.None,
                            stopperMask = default(LayerMask),
                            hitMask = LayerIndex.entityPrecise.mask,
                            damage = base.characterBody.damage * baseDamageCoefficient,
                            damageType = DamageType.Stun1s,
                            procCoefficient = procCoefficient,
                            force = 0f,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            hitEffectPrefab = Modules.Assets.MystBasicImpact,
                            smartCollision = false
                        };
                        bulletAttack.Fire();
                        // The dull effect is scaled with MagAll the same way as in the other
                        // finishers, 20% per point, although the hit radius here does not change.
                        EffectManager.SpawnEffect(Modules.Assets.FinisherShillelaghDull, new EffectData
                        {
                            origin = base.characterBody.transform.position,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1 + MagAll * 0.2f
                        }, true);
                    }                          
                    else
                    {
                        // Same forward ray as the dull branch. The differences are one extra unit
                        // of reach, the boosted damage coefficient and a different hit effect.
                        Ray aimRay = new Ray(base.characterBody.corePosition, base.characterDirection.forward);
                        BulletAttack bulletAttack = new BulletAttack
                        {
                            owner = base.gameObject,
                            weapon = base.gameObject,
                            origin = aimRay.origin,
                            aimVector = aimRay.direction,
                            maxDistance = 8,
                            minSpread = 0f,
                            maxSpread = 0f,
                            radius = baseRadius,
                            falloffModel = BulletAttack.FalloffModel.None,
                            stopperMask = default(LayerMask),
                            hitMask = LayerIndex.entityPrecise.mask,
                            damage = base.characterBody.damage * baseAplifiedDamageCoefficient,
                            damageType = DamageType.Stun1s,
                            procCoefficient = procCoefficient,
                            force = 0f,
                            isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                            hitEffectPrefab = Modules.Assets.FinisherShillelaghHit,
                            smartCollision = false
                        };
                        // The lambda captures didHit. The variable is overwritten with the default
                        // callback's result for each processed hit, so its value after Fire
                        // reflects the last hit handled.
                        bool didHit = false;
                        bulletAttack.hitCallback = (BulletAttack attack, ref BulletAttack.BulletHit info) =>
                        {
                            // The default callback still applies the damage and hit effects; the
                            // wrapper only records what it returned.
                            bool result = BulletAttack.defaultHitCallback(attack, ref info);
                            didHit = result;
                            return result;
                        };
                        bulletAttack.Fire();
                        if (didHit)
                        {
                            // The refund is a fraction of maximum magic: with magicMAX 100 and a
                            // restore percentage of 0.25, a connecting strike grants 25 magic.
                            passiveManager.GrantNetworkedMagic(passiveManager.magicMAX * manaRestorePercentage);
                        }
                        EffectManager.SpawnEffect(Modules.Assets.FinisherShillelaghFull, new EffectData
                        {
                            origin = base.characterBody.transform.position,
                            rotation = characterDirection.targetTransform.rotation,
                            scale = 1 + MagAll * 0.2f
                        }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only an interrupt of PrioritySkill or higher can end the strike early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
