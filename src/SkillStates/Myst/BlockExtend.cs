/*
 * Held block after a hit is taken: isParrying is off and isBlocking on, a server-side Slow50 is
 * applied and later removed in OnExit, and the character is pushed along attackDirection at a
 * speed that eases from the start to the end coefficient over duration seconds. While hasParried
 * is false the secondary is re-armed with the parry cooldown each tick, and the authority leaves
 * for the main state as soon as the secondary button is up.
 */
using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using RoR2;
using RoR2.Audio;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst
{
    public class BlockExtend : BaseSkillState
    {
        private Animator animator;

        public static float duration = 1.5f;
        /// <summary>
        /// Push direction, set by whoever creates this state; a zero vector turns the push off
        /// entirely.
        /// </summary>
        public Vector3 attackDirection;

        /// <summary>
        /// Read from config once, when the type's static fields are first initialized; later config
        /// changes do not reach these two fields.
        /// </summary>
        public static float initialSpeedCoefficient = Modules.Config.parryStartSpeed.Value;
        public static float finalSpeedCoefficient = Modules.Config.parryEndSpeed.Value;
        private float knockbackspeed;

        private MystPassiveManager passiveManager;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            animator = base.GetModelAnimator();
            passiveManager = base.GetComponent<MystPassiveManager>();
            passiveManager.isParrying = false;
            passiveManager.isBlocking = true;
            base.characterBody.outOfCombatStopwatch = 0f;
            base.StartAimMode(BlockExtend.duration, true);
            if (NetworkServer.active)
            {
                base.characterBody.AddBuff(RoR2Content.Buffs.Slow50);
            }
            PlayAnimation("FullBody, Override", "BlockHit");
            PlayAnimation("Gesture, Override", "BlockHit");
        }
        private void RecalculateBlockBackSpeed()
        {
            // Mathf.Lerp clamps its factor to 0..1, so past duration the speed stays at the end
            // coefficient; e.g. move speed 7 with coefficients 4 and 1 gives 7 × 2.5 = 17.5 at
            // 0.75 s.
            this.knockbackspeed = this.moveSpeedStat * Mathf.Lerp(BlockExtend.initialSpeedCoefficient, BlockExtend.finalSpeedCoefficient, base.fixedAge / BlockExtend.duration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterBody.isSprinting = false;
            this.RecalculateBlockBackSpeed();
            // After a parry the re-arm is skipped, leaving in place what BlockParry's
            // SecondaryActivate(-1f, true) call set.
            if (!passiveManager.hasParried)
            {
                passiveManager.SecondaryActivate(Modules.Config.parryCooldown.Value, true);
            }
            base.characterBody.outOfCombatStopwatch = 0f;
            this.StartAimMode(0.1f, true);
            if (base.fixedAge < BlockExtend.duration && base.characterMotor && base.characterDirection && attackDirection != Vector3.zero)
            {
                base.characterMotor.velocity = this.attackDirection * this.knockbackspeed;
            }
            // Unlike BlockEnter there is no minimum time here: releasing the button exits on the
            // very next tick.
            if (base.isAuthority && !base.inputBank.skill2.down)
            {
                passiveManager.hasParried = false;
                Util.PlaySound("Misc_BlockEnd", gameObject);
                this.outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            passiveManager.isParrying = false;
            passiveManager.isBlocking = false;
            PlayAnimation("FullBody, Override", "BufferEmpty");
            PlayAnimation("Gesture, Override", "BufferEmpty");

            if (NetworkServer.active)
            {
                base.characterBody.RemoveBuff(RoR2Content.Buffs.Slow50);
            }

            base.OnExit();
        }
        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
