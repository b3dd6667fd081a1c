/*
 * Selection state for limit abilities. On entry it switches the passive manager's icons to the
 * limit set. Each FixedUpdate maps the four skill buttons and four extra-slot keys to entries 0
 * through 7 of the manager's limitList and moves to the chosen entry's state, but only on the
 * authority. Sprinting is forced off every tick, input action 18 turns it back on and returns to
 * main, and exit restores the default icons.
 */
using EntityStates;
using MystMod.SkillStates;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    public class LimitMenu : BaseSkillState
    {
        private MystPassiveManager passiveManager;
        /// <summary>
        /// Guards entry 3: skill4 selects only after it has been seen up once since entry, so a
        /// press still held when the state starts picks nothing.
        /// </summary>
        private bool buttonReleased;

        public override void OnEnter()
        {
            base.OnEnter();
            buttonReleased = false;
            passiveManager = GetComponent<MystPassiveManager>();
            passiveManager.SetIconsLimit();
        }

        public override void OnExit()
        {
            base.OnExit();
            passiveManager.SetIconsDefault();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            SpellSelect();
            SprintCancel();
        }

        private void SpellSelect()
        {
            if (base.isAuthority)
            {
                if (!base.inputBank.skill4.down)
                {
                    buttonReleased = true;
                }
                // Every branch is tested on the same tick in slot order, so several held keys can
                // each call SetNextState.
                if (base.inputBank.skill1.down)
                {
                    outer.SetNextState(passiveManager.limitList[0].Skillstate);
                }
                if (base.inputBank.skill2.down)
                {
                    outer.SetNextState(passiveManager.limitList[1].Skillstate);
                }
                if (base.inputBank.skill3.down)
                {
                    outer.SetNextState(passiveManager.limitList[2].Skillstate);
                }
                if (base.inputBank.skill4.down && buttonReleased)
                {
                    outer.SetNextState(passiveManager.limitList[3].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot1.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.limitList[4].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot2.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.limitList[5].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot3.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.limitList[6].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot4.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.limitList[7].Skillstate);
                }
            }
        }
        private void SprintCancel()
        {
            // Cleared on every tick, so the body cannot sprint while this menu is open.
            base.characterBody.isSprinting = false;
            // Only an authoritative, player-controlled body reads the action; a press turns
            // sprinting back on before leaving, undoing the clear just above.
            if (base.isAuthority && base.characterBody.isPlayerControlled && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
            {
                base.characterBody.isSprinting = true;
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
