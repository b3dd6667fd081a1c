/*
 * Menu state for managing magicite. On entry it asks the passive manager to open the menu, hides
 * the crosshair, turns off aiming and plays a full-body menu pose. On exit it reverses each of
 * these, releases one cursor opener and closes the menu through the manager. The authority leaves
 * the state when the open-menu key is pressed again, on input action 18, or on Escape, which also
 * pauses the game.
 */
using EntityStates;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    public class MagiciteMenu : BaseSkillState
    {
        private MystPassiveManager passiveManager;
        private Animator animator;
        public bool normalizeModel;

        public override void OnEnter()
        {
            base.OnEnter();
            animator = GetModelAnimator();
            passiveManager = GetComponent<MystPassiveManager>();
            // The animator and aim animator are looked up here, and both aim layers are weighted
            // to zero so the full-body pose plays without aiming.
            passiveManager.OpenMagiciteMenu();
            base.characterBody.hideCrosshair = true;
            if (GetAimAnimator())
            {
                GetAimAnimator().enabled = false;
            }
            animator.SetLayerWeight(animator.GetLayerIndex("AimPitch"), 0f);
            animator.SetLayerWeight(animator.GetLayerIndex("AimYaw"), 0f);
            PlayAnimation("FullBody, Override", "THONK");
        }

        public override void OnExit()
        {
            base.OnExit();
            // Zeroing outOfCombatStopwatch restarts the body's out-of-combat timer from the moment
            // the menu closes.
            base.characterBody.outOfCombatStopwatch = 0f;
            base.characterBody.hideCrosshair = false;
            if (base.isAuthority)
            {
                // Only the authority takes one opener off the combined event system's cursor
                // count.
                MPEventSystemManager.combinedEventSystem.cursorOpenerCount--;
            }
            // The null checks on the manager and animator keep exit from throwing when entry did
            // not finish setting them up.
            if (passiveManager != null)
            {
                passiveManager.CloseMagiciteMenu();
            }
            if (GetAimAnimator())
            {
                GetAimAnimator().enabled = true;
            }
            if (animator)
            {
                animator.SetBool("attacking", true);
                animator.SetLayerWeight(animator.GetLayerIndex("AimPitch"), 1f);
                animator.SetLayerWeight(animator.GetLayerIndex("AimYaw"), 1f);
            }
            PlayAnimation("FullBody, Override", "BufferEmpty");
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // The same configured key that opens the menu also closes it; GetKeyDown fires only on
            // the frame the key goes down.
            if (Input.GetKeyDown(Modules.Config.OpenMenu.Value.MainKey))
            {
                outer.SetNextStateToMain();
            }
            SprintCancel();
        }
        private void SprintCancel()
        {
            if (base.isAuthority)
            {
                // Each link from body to network user is checked before input action 18 is read;
                // that action returns to main.
                if (base.characterBody && base.characterBody.master && base.characterBody.master.playerCharacterMasterController && base.characterBody.master.playerCharacterMasterController.networkUser && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                {
                    outer.SetNextStateToMain();
                }else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape closes the menu and also submits the game's pause console command.
                    Console.instance.SubmitCmd(null, "pause");
                    outer.SetNextStateToMain();
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
