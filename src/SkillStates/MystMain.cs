/*
 * Main character state. It caches the animator, the controller, the passive manager, the first
 * local user and the Weapon state machine. Each frame, on the authority, it opens the magicite
 * menu or the taunt as an interrupt when the body stands still and is otherwise idle. Each fixed
 * step it feeds air, combat and bazooka flags to the animator, and keeps aim mode on while the
 * bazooka is ready.
 */
using MystMod.Modules.Components;
using MystMod.SkillStates.Emotes;
using MystMod.SkillStates.Myst;
using RoR2;
using UnityEngine;
using Mono.Cecil.Cil;
using UnityEngine.Networking;
using RoR2.Networking;
using RoR2.UI;
using Mono.Cecil;
using EntityStates;
using MystMod.Modules;
using RoR2.Skills;
using R2API.Networking;
using R2API.Networking.Interfaces;
using On;

namespace MystMod.SkillStates
{
    public class MystMain : GenericCharacterMain
    {
        private Animator animator;
        private MystController mystController;
        private MystPassiveManager passiveManager;
        protected EntityStateMachine weaponStateMachine;
        public LocalUser localUser;
        private EntityStateMachine stateMachine;

        public override void OnEnter()
        {
            base.OnEnter();
            animator = GetModelAnimator();
            mystController = GetComponent<MystController>();
            passiveManager = GetComponent<MystPassiveManager>();
            // Always takes the first local user, so the menu keys follow that user's UI focus; a
            // headless server has none.
            localUser = LocalUserManager.GetFirstLocalUser();
            // weaponStateMachine keeps the last machine named Weapon found by this loop; Update
            // instead reads stateMachine, which is found by the same name just below.
            foreach (EntityStateMachine entityStateMachine in gameObject.GetComponents<EntityStateMachine>())
            {
                if (entityStateMachine)
                {
                    if (entityStateMachine.customName == "Weapon")
                    {
                        weaponStateMachine = entityStateMachine;
                    }
                }
            }

            stateMachine = EntityStateMachine.FindByCustomName(base.characterBody.gameObject, "Weapon");
        }

        public override void Update()
        {
            base.Update();
            // The menu or emote opens only for an authoritative player body outside form change,
            // with the Weapon machine in its main state, grounded, with velocity exactly zero and
            // the local UI not focused; any movement at all blocks it.
            if (base.isAuthority && !passiveManager.isInFormchange && base.characterBody.isPlayerControlled && stateMachine.IsInMainState() && base.characterMotor.isGrounded 	&& base.characterMotor.velocity == Vector3.zero && !localUser.isUIFocused)
            {
                // OpenMenu is checked first, so if both keys are down the menu wins.
                if (Modules.Config.OpenMenu.Value.IsDown())
                {
                    base.characterBody.isSprinting = false;
                    outer.SetInterruptState(new MagiciteMenu(), InterruptPriority.PrioritySkill);
                }else if (Modules.Config.Emote.Value.IsDown())
                {
                    base.characterBody.isSprinting = false;
                    outer.SetInterruptState(new MystTaunt(), InterruptPriority.PrioritySkill);
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (animator)
            {
                // inAir is the float opposite of the animator's own isGrounded bool: 0 on the
                // ground and 1 otherwise.
                float value = 1f;
                if (animator.GetBool("isGrounded"))
                {
                    value = 0f;
                }
                animator.SetFloat("inAir", value);
                animator.SetBool("inCombat", !base.characterBody.outOfCombat || !base.characterBody.outOfDanger);
            }
            if (mystController)
            {
                animator.SetBool("inBazooka", mystController.hasBazookaReady);
                // StartAimMode(0.5f) is renewed every fixed step while the bazooka is ready, so
                // aim mode runs on until about half a second after that ends.
                if (mystController.hasBazookaReady)
                {
                    base.characterBody.isSprinting = false;
                    base.StartAimMode(0.5f, false);
                }
            }
        }
    }
}
