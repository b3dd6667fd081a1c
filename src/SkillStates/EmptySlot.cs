/*
 * Placeholder state for an unfilled magicite slot. It stays active while any of the four skill
 * buttons or the four configured extra-slot keys is down, and returns to main on the first
 * FixedUpdate where none is. Because it derives from BaseMagiciteSkill, leaving it still runs the
 * base exit logic.
 */
using EntityStates;
using MystMod.Modules;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.Networking;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates
{
    public class EmptySlot : BaseMagiciteSkill
    {
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // buttonRN is rebuilt from false on every tick, so releasing every key ends the state
            // within one fixed step.
            bool buttonRN = false;
            if (base.inputBank.skill1.down)
			{
				buttonRN = true;
			}
            if (base.inputBank.skill2.down)
			{
				buttonRN = true;
			}
            if (base.inputBank.skill3.down)
			{
				buttonRN = true;
			}
            if (base.inputBank.skill4.down)
			{
				buttonRN = true;
			}
            // The extra slots are read straight from Unity keyboard input by their configured main
            // key, not through the input bank.
            if (Input.GetKey(Config.ExtraSlot1.Value.MainKey))
            {
                buttonRN = true;
            }
            if (Input.GetKey(Config.ExtraSlot2.Value.MainKey))
            {
                buttonRN = true;
            }
            if (Input.GetKey(Config.ExtraSlot3.Value.MainKey))
            {
                buttonRN = true;
            }
            if (Input.GetKey(Config.ExtraSlot4.Value.MainKey))
            {
                buttonRN = true;
            }
            if (!buttonRN)
            {
				outer.SetNextStateToMain();
			}
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
