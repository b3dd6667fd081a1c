using EntityStates;
using MystMod.Modules.Components;
using UnityEngine;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// Entry state for the primary. It only routes to a menu, a dash attack at the tracked target,
    /// or a plain swing.
    /// </summary>
    class MystPrimaryAttack : BaseSkillState
    {
        private MystTracker tracker;

        public override void OnEnter()
        {
            base.OnEnter();
            // Only the authority chooses the next state.
            if (!isAuthority)
            {
                return;
            }
            if (SkillPriority()) //For rebinding skills to mouse buttons: Check to make sure skills are prioritised. Won't do basic attack if other skills are active.
            {
                return;
            }
            tracker = GetComponent<MystTracker>();
            // Finishers count as available when the first finisher slot's Skillstate differs from
            // that of a fresh SpellDef.
            bool finisherCheck = GetComponent<MystPassiveManager>().finisherList[0].Skillstate != new SpellDef().Skillstate;
            if (!tracker.GetTrackingTarget())
            {
                outer.SetNextState(new MystBasicSwing
                {
                    areFinishers = finisherCheck,
                });
                return;
            }

            // A dash needs the target at least backScoot away (10 grounded, 7 airborne) and below
            // maxAttackDashDistance. For example, a target 8 away gets a swing when grounded and a
            // dash when airborne.
            float backScoot = 10f;

            if (!isGrounded) backScoot = 7f;

            float dist = Vector3.Distance(transform.position, tracker.GetTrackingTarget().transform.position);
            if (dist < MystTracker.maxAttackDashDistance && dist >= backScoot)
            {
                outer.SetNextState(new DashAttack
                {
                    areFinishers = finisherCheck,
                });
            }
            else
            {
                outer.SetNextState(new MystBasicSwing
                {
                    areFinishers = finisherCheck,
                });
            }
        }

        private bool SkillPriority() //For rebinding skills to mouse buttons: Check to make sure skills are prioritised. Won't do basic attack if other skills are active.
        {
            if (inputBank.skill3.down)
            {
                outer.SetNextState(new MagicMenu());
                return true;
            }
            else if (inputBank.skill4.down)
            {
                outer.SetNextState(new LimitMenu());
                return true;
            }
            return false;
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
