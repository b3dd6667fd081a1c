/*
 * Debug state that calls ResourceCost with an infinite magic cost, posts Level and MagAll to chat,
 * and after three seconds posts a message and returns to the main state.
 */
using MystMod.Modules.Components;
using RoR2;
using UnityEngine;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using UnityEngine.Networking;
using R2API.Networking;
using RoR2.UI;
using Rewired;
using MystMod.Modules;
using EntityStates;

namespace MystMod.SkillStates.Myst.Spells
{
    public class TestMagicite : BaseMagiciteSkill
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // The return value is ignored, so the state carries on whatever ResourceCost decides.
            passiveManager.ResourceCost(float.PositiveInfinity, 0);
            Chat.AddMessage("LVL: " + Level.ToString());
            Chat.AddMessage("All: " + MagAll.ToString());
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // No authority check here, so every instance running the state posts the message and
            // requests the transition.
            if (base.fixedAge > 3f)
            {
                Chat.AddMessage("Bruh");
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }

    }
}
