/*
 * Opening block stance of the secondary skill: on entry it raises both the parrying and blocking
 * flags on the shared MystPassiveManager and applies a server-side Slow50 that OnExit removes
 * again. Each tick it keeps the character out of sprint, aiming and in combat, and re-arms the
 * secondary with the parry cooldown. After parryWindow seconds only the blocking flag stays up,
 * and the authority returns to the main state once the secondary button is let go.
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
    public class BlockEnter : BaseSkillState
    {
        private Animator animator;
        private MystPassiveManager passiveManager;
        /// <summary>
        /// Seconds from entry during which isParrying stays true; the button release is only
        /// checked after this, so even a quick tap holds the stance for 0.35 s.
        /// </summary>
        public static float parryWindow = 0.35f;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            animator = base.GetModelAnimator();
            passiveManager = base.GetComponent<MystPassiveManager>();
            passiveManager.isParrying = true;
            passiveManager.isBlocking = true;
            if (NetworkServer.active)
            {
                base.characterBody.AddBuff(RoR2Content.Buffs.Slow50);
            }

            PlayAnimation("Gesture, Override", "Block");
            Util.PlaySound("Misc_BlockStart", gameObject);
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterBody.isSprinting = false;
            passiveManager.SecondaryActivate(Modules.Config.parryCooldown.Value, true); //overrides any activate limits (granimus bomb throw)
            this.StartAimMode(0.1f, true);
            // Zeroed every tick so the body keeps counting as in combat for the whole stance.
            base.characterBody.outOfCombatStopwatch = 0f;
            if (base.fixedAge >= parryWindow)
            {
                passiveManager.isParrying = false;
                if (base.isAuthority && !base.inputBank.skill2.down)
                {
                    // Cleared on release so the next block starts without a recorded parry.
                    passiveManager.hasParried = false;
                    Util.PlaySound("Misc_BlockEnd", gameObject);
                    this.outer.SetNextStateToMain();
                    return;
                }
            }
        }


        public override void OnExit()
        {
            passiveManager.isBlocking = false;
            passiveManager.isParrying = false;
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
