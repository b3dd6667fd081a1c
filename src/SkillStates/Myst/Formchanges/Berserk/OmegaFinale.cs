/*
 * Chooses the berserk finisher from the character's footing: BerserkImpact on the ground,
 * BerserkReave in the air, both flagged as finishers. The finisher only starts when the passive
 * manager's SecondaryActivate call with 4 and false returns true. Otherwise the secondary stock is
 * refilled to its maximum and the state returns to main. Only the authority makes this choice.
 */
using EntityStates;
using RoR2;
using UnityEngine;


namespace MystMod.SkillStates.Myst.Formchanges.Berserk
{
    internal class OmegaFinale : BaseSkillState
    {
        public int MoveSelect = 0;

        public override void OnEnter()
        {
            base.OnEnter();
            if (!base.isAuthority) return;
            if (base.isGrounded)
            {
                if (base.characterBody.GetComponent<MystPassiveManager>().SecondaryActivate(4f, false))
                {
                    outer.SetNextState(new BerserkImpact()
                    {
                        BerserkFinisher = true,
                    });
                    return;
                }
            }
            else
            {
                if (base.characterBody.GetComponent<MystPassiveManager>().SecondaryActivate(4f, false))
                {
                    outer.SetNextState(new BerserkReave()
                    {
                        BerserkFinisher = true,
                    });
                    return;
                }
            }
            // Restores the secondary stock when no finisher starts.
            base.skillLocator.secondary.stock = base.skillLocator.secondary.maxStock;
            outer.SetNextStateToMain();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
        {
            return EntityStates.InterruptPriority.PrioritySkill;
        }
    }
}
