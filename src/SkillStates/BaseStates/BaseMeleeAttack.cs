/*
 * Shared timing, hit test and follow-up logic for melee skill states. OnEnter derives the scaled
 * duration, finds the model's hitbox group by name and builds one OverlapAttack, and FixedUpdate
 * drives that attack from the state's age. FireAttack plays the swing once and then fires the
 * attack on the authority each tick. Subclasses change the behaviour by overriding the animation,
 * effect, hit and next-state hooks.
 */
using EntityStates;
using MystMod.SkillStates.Myst;
using RoR2;
using UnityEngine;

namespace MystMod.SkillStates.BaseStates
{
    /// <summary>
    /// Melee base of the sword swings. Subclasses set the fields below before base.OnEnter; the
    /// times are fractions of duration, which is baseDuration divided by attack speed. The hit
    /// test runs on every tick between attackStartTime and attackEndTime, and SetNextState is
    /// called once: early while primary is held, otherwise when the swing ends.
    /// </summary>
    public class BaseMeleeAttack : BaseSkillState
    {
        /// <summary>
        /// Must match a groupName given to Prefabs.SetupHitbox on the model; with no match, the
        /// attack has no hitbox group.
        /// </summary>
        public string hitboxName = "Sword";

        public DamageType damageType = DamageType.Generic;
        public float damageCoefficient = 2f;
        public float procCoefficient = 1f;
        public float pushForce = 300f;
        public Vector3 bonusForce = Vector3.zero;
        public float baseDuration = 1f;
        /// <summary>
        /// With baseDuration 1 and attack speed 2, duration is 0.5 s. Hits are then tested from 0.1
        /// s up to but not including 0.2 s, and a held primary can exit from 0.2 s.
        /// </summary>
        public float attackStartTime = 0.2f;
        public float attackEndTime = 0.4f;
        public float baseEarlyExitTime = 0.4f;
        public float hitStopDuration = 0.012f;
        public float attackRecoil = 0.75f;
        public float hitHopVelocity = 4f;
        /// <summary>
        /// While this is true, FixedUpdate neither runs the hit test nor picks the next state, so a
        /// subclass that sets it must end the state itself.
        /// </summary>
        public bool cancelled = false;

        public string swingSoundString = "";
        public string hitSoundString = "";
        public string muzzleString = "SwingCenter";
        public string swingAnimString = "";
        public float swingAnimSpeed = 1f;
        public GameObject swingEffectPrefab;
        public GameObject hitEffectPrefab;

        protected MystPassiveManager passiveManager;
        protected OverlapAttack attack;
        protected float duration;
        private bool hasFired;
        private bool hasHopped;
        private bool hasSetNextState;

        public override void OnEnter()
        {
            base.OnEnter();
            duration = baseDuration / attackSpeedStat;
            passiveManager = GetComponent<MystPassiveManager>();
            StartAimMode(0.5f + duration, false);

            HitBoxGroup hitBoxGroup = null;
            Transform modelTransform = GetModelTransform();
            if (modelTransform)
            {
                // If several groups share the name, the last one found is used.
                foreach (HitBoxGroup group in modelTransform.GetComponentsInChildren<HitBoxGroup>())
                {
                    if (group.groupName == hitboxName)
                    {
                        hitBoxGroup = group;
                    }
                }
            }

            PlayAttackAnimation();

            attack = new OverlapAttack();
            attack.damageType = damageType;
            attack.attacker = gameObject;
            attack.inflictor = gameObject;
            attack.teamIndex = GetTeam();
            // Damage and crit are fixed here for the whole swing. For example, a coefficient of 2
            // with a damage stat of 12 gives 24 per hit.
            attack.damage = damageCoefficient * damageStat;
            attack.procCoefficient = procCoefficient;
            attack.hitEffectPrefab = hitEffectPrefab;
            attack.forceVector = bonusForce;
            attack.pushAwayForce = pushForce;
            attack.hitBoxGroup = hitBoxGroup;
            attack.isCrit = RollCrit();
        }

        protected virtual void PlayAttackAnimation()
        {
            PlayAttackAnimation(swingAnimString, swingAnimSpeed);
        }

        public virtual void PlayAttackAnimation(string AttackAnimation, float AnimationSpeed)
        {
            // The clip is stretched to duration divided by AnimationSpeed, but never shorter than
            // 0.1 s.
            PlayAnimation("FullBody, Override", AttackAnimation, "Slash.playbackRate", Mathf.Max(0.1f, duration / AnimationSpeed));
        }

        protected virtual void PlaySwingEffect()
        {
            if (swingEffectPrefab)
            {
                // Without a child locator or a child named muzzleString, the effect spawns at the
                // body's own position and rotation.
                Transform muzzle = GetModelChildLocator() ? GetModelChildLocator().FindChild(muzzleString) : null;
                EffectManager.SpawnEffect(swingEffectPrefab, new EffectData
                {
                    origin = muzzle ? muzzle.position : transform.position,
                    rotation = muzzle ? muzzle.rotation : transform.rotation,
                }, true);
            }
        }

        protected virtual void OnHitEnemyAuthority()
        {
            // This runs on each tick whose Fire reports a hit, so the sound can repeat. The hop
            // happens only once per swing, and only while airborne.
            Util.PlaySound(hitSoundString, gameObject);
            if (!hasHopped)
            {
                if (characterMotor && !characterMotor.isGrounded && hitHopVelocity > 0f)
                {
                    SmallHop(characterMotor, hitHopVelocity);
                }
                hasHopped = true;
            }
        }

        protected virtual void FireAttack()
        {
            if (!hasFired)
            {
                hasFired = true;
                Util.PlayAttackSpeedSound(swingSoundString, gameObject, attackSpeedStat);
                if (isAuthority)
                {
                    PlaySwingEffect();
                    AddRecoil(-1f * attackRecoil, -2f * attackRecoil, -0.5f * attackRecoil, 0.5f * attackRecoil);
                }
            }
            // Only the authority runs the hit test; other peers get just the swing sound.
            if (isAuthority && attack.Fire())
            {
                OnHitEnemyAuthority();
            }
        }

        protected virtual void SetNextState()
        {
            outer.SetNextStateToMain();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (cancelled || hasSetNextState)
            {
                return;
            }
            if (fixedAge >= duration * attackStartTime && fixedAge < duration * attackEndTime)
            {
                FireAttack();
            }
            // Non-authority peers stop here, because the next state is chosen only where input is
            // read.
            if (!isAuthority)
            {
                return;
            }
            // An early exit needs primary held past baseEarlyExitTime; otherwise the state waits
            // for the full duration.
            if ((fixedAge >= duration * baseEarlyExitTime && inputBank.skill1.down) || fixedAge >= duration)
            {
                hasSetNextState = true;
                SetNextState();
            }
        }

        private ChildLocator GetModelChildLocator()
        {
            Transform modelTransform = GetModelTransform();
            return modelTransform ? modelTransform.GetComponent<ChildLocator>() : null;
        }

        /// <summary>
        /// With Skill priority, only interrupts of that priority or higher can end the swing.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
