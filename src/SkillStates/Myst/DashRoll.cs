/*
 * Dodge roll: the authority picks a direction from movement input, or from facing when there is
 * none, and that direction is serialized to the other peers. Speed eases between two config
 * coefficients over duration while the camera FOV eases back to 60, and the server grants hidden
 * invincibility for the first half of the roll. Each tick the velocity is rebuilt along the roll
 * direction from the actual movement since the last tick; the authority returns to main once
 * duration is reached.
 */
using UnityEngine;
using RoR2;
using RoR2.Projectile;
using EntityStates.Commando.CommandoWeapon;
using EntityStates.JellyfishMonster.Weapon;
using R2API;
using MystMod.SkillStates.BaseStates;
using EntityStates;
using UnityEngine.Networking;
using EntityStates.Commando;

namespace MystMod.SkillStates.Myst
{
    public class DashRoll : BaseSkillState
    {
        public static float duration = 0.5f;

        public static float initialSpeedCoefficient = Modules.Config.dashRollStartSpeed.Value;
        public static float finalSpeedCoefficient = Modules.Config.dashRollEndSpeed.Value;

        public static string dodgeSoundString = DodgeState.dodgeSoundString;
        public static float dodgeFOV = DodgeState.dodgeFOV;

        private float rollSpeed;
        private Vector3 forwardDirection;
        private Animator animator;
        private Vector3 previousPosition;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            animator = base.GetModelAnimator();

            if (isAuthority && inputBank && characterDirection)
            {
                // Non-authority instances skip this and use the value that OnSerialize wrote and
                // OnDeserialize reads.
                forwardDirection = (inputBank.moveVector == Vector3.zero ? characterDirection.forward : inputBank.moveVector).normalized;
            }

            RecalculateRollSpeed();

            if (characterMotor && characterDirection)
            { 
                characterMotor.velocity.y = 0f;
                characterMotor.velocity = forwardDirection * rollSpeed;
            }

            // Seeding the previous position one velocity step behind makes the first tick's
            // movement direction non-zero, so the velocity is already set on the first
            // FixedUpdate.
            previousPosition = base.transform.position - (characterMotor ? characterMotor.velocity : Vector3.zero);

            PlayAnimation("FullBody, Override", "DashRoll", "Roll.playbackRate", duration);

            Util.PlaySound(dodgeSoundString, gameObject);

            if (NetworkServer.active)
            {
                // 0.5 × 0.5 = 0.25 s of invincibility.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.5f * duration);
            }
        }

        private void RecalculateRollSpeed()
        {
            rollSpeed = moveSpeedStat * Mathf.Lerp(initialSpeedCoefficient, finalSpeedCoefficient, base.fixedAge / duration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            RecalculateRollSpeed();

            if (characterDirection) characterDirection.forward = forwardDirection;
            if (cameraTargetParams) cameraTargetParams.fovOverride = Mathf.Lerp(dodgeFOV, 60f, base.fixedAge / duration);

            Vector3 normalized = (base.transform.position - previousPosition).normalized;
            if (characterMotor && characterDirection && normalized != Vector3.zero)
            {
                Vector3 vector = normalized * rollSpeed;
                // Only the forward component is kept and clamped at zero, so sideways or backward
                // movement cannot become motion off the roll line; e.g. movement at 90° to
                // forwardDirection gives a dot of 0 and stops the roll for that tick.
                vector = forwardDirection * Mathf.Max(Vector3.Dot(vector, forwardDirection), 0f);
                vector.y = 0f;
                characterMotor.velocity = vector;
            }
            previousPosition = base.transform.position;

            if (base.isAuthority && base.fixedAge >= duration)
            {
                this.outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            // -1 hands the field of view back to the camera's own setting.
            if (cameraTargetParams) cameraTargetParams.fovOverride = -1f;

            base.OnExit();
            characterMotor.disableAirControlUntilCollision = false;
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            writer.Write(forwardDirection);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            forwardDirection = reader.ReadVector3();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Any;
        }
    }
}
