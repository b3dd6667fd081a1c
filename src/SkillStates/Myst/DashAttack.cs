/*
 * A dash state run by the authority. OnEnter reads the MystTracker's target once. Each fixed step
 * then aims the motor's velocity and the body's facing straight at that target. When a stop
 * condition is met, it zeroes the velocity and hands over to DashAttackExit, passing on
 * areFinishers.
 */
using EntityStates;
using MystMod.Modules.Components;
using RoR2;
using UnityEngine;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// Dashes at the tracked target, then slashes with DashAttackExit. The dash stops at
    /// stopDistance from the target, when the target is gone, or after maxDuration.
    /// </summary>
    public class DashAttack : BaseSkillState
    {
        public bool areFinishers = false;
        public static float hopForce = 8f;
        public static float speedCoefficient = 10f;
        public static float stopDistance = 3f;
        public static float maxDuration = 1f;

        private HurtBox target;

        public override void OnEnter()
        {
            base.OnEnter();
            MystTracker tracker = GetComponent<MystTracker>();
            // With no MystTracker or no tracked target, target stays null. The first authority
            // step then goes straight to DashAttackExit without moving.
            target = tracker ? tracker.GetTrackingTarget() : null;
            PlayAnimation("FullBody, Override", "DashAttack");
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!isAuthority)
            {
                return;
            }
            Vector3 toTarget = target ? target.transform.position - transform.position : Vector3.zero;
            if (!target || fixedAge >= maxDuration || toTarget.magnitude <= stopDistance)
            {
                characterMotor.velocity = Vector3.zero;
                outer.SetNextState(new DashAttackExit
                {
                    areFinishers = areFinishers,
                });
                return;
            }
            // Speed scales with move speed. At a moveSpeedStat of 7 and a speedCoefficient of 10,
            // the velocity is 70 per second, so the 1-second cap allows up to 70 units of travel.
            characterMotor.velocity = toTarget.normalized * moveSpeedStat * speedCoefficient;
            characterDirection.forward = toTarget.normalized;
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
