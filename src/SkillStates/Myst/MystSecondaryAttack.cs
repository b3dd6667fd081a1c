using RoR2;
using UnityEngine;
using EntityStates;
using EntityStates.VagrantMonster;
using MystMod.SkillStates.BaseStates;
using Rewired.UI.ControlMapper;
using MystMod.Modules.Components;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// Routes the secondary to DashRoll or BlockEnter, based on the equipped skill's name token.
    /// </summary>
    class MystSecondaryAttack : BaseSkillState
    {
        public int MoveSelect = 0;
        public override void OnEnter()
        {
            base.OnEnter();
            if (!isAuthority)
            {
                return;
            }
            if (SkillPriority()) //For rebinding skills to mouse buttons: Check to make sure skills are prioritised. Won't do basic attack if other skills are active.
            {
                return;
            }
            // Tokens must match exactly. An unknown token posts a chat message and falls through
            // to the refund below.
            switch (characterBody.skillLocator.secondary.skillNameToken)
            {
                default:
                    Chat.AddMessage("SecondarySkillIssue");
                    break;
                
                case "VALRODOR_MYST_BODY_BASEFORM_DASH_NAME":
                    // A false return means the roll is refused, and the code falls through to the
                    // refund.
                    if (GetComponent<MystPassiveManager>().SecondaryActivate(Modules.Config.dashRollCooldown.Value))
                    {
                        outer.SetNextState(new DashRoll());
                        return;
                    }
                    break;

                case "VALRODOR_MYST_BODY_BASEFORM_BLOCK_NAME":
                    if (GetComponent<MystPassiveManager>().SecondaryActivate(Modules.Config.parryCooldown.Value))
                    {
                        outer.SetNextState(new BlockEnter());
                        return;
                    }
                    break;
            }
            // Reached only when no skill state was entered, so a failed press does not spend a
            // charge.
            skillLocator.secondary.stock = skillLocator.secondary.maxStock; //Only going to work on stuff that have stock.
            this.outer.SetNextStateToMain();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private bool SkillPriority() //For rebinding skills to mouse buttons: Check to make sure skills are prioritised. Won't do basic attack if other skills are active.
        {
            if (inputBank.skill3.down)
            {
                outer.SetNextState(new MagicMenu());
                // Opening a menu refunds the secondary charge as well.
                skillLocator.secondary.stock = skillLocator.secondary.maxStock;
                return true;
            }
            else if (inputBank.skill4.down)
            {
                outer.SetNextState(new LimitMenu());
                skillLocator.secondary.stock = skillLocator.secondary.maxStock;
                return true;
            }
            return false;
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }

    }
}
