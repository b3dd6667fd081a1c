/*
 * Selection state for spells. On entry it switches the passive manager's icons to the magic set
 * and runs one selection pass at once. Each FixedUpdate then maps the four skill buttons and four
 * extra-slot keys to entries 0 through 7 of the manager's spellList and moves to the chosen
 * entry's state, but only on the authority. Sprinting is kept off, input action 18 restores it and
 * returns to main, and exit restores the default icons.
 */
using EntityStates;
using MystMod.SkillStates;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    public class MagicMenu : BaseSkillState
    {
        private MystPassiveManager passiveManager;
        private bool buttonReleased;

        public override void OnEnter()
        {
            // Sprinting is cleared before the base entry logic runs, and then again on every tick
            // in SprintCancel.
            base.characterBody.isSprinting = false;
            base.OnEnter();
            // skill3 selects only after it has been seen up once since entry, so a press still
            // held when the menu opens picks nothing.
            buttonReleased = false;
            passiveManager = GetComponent<MystPassiveManager>();
            passiveManager.SetIconsMagic();
            // Selecting on entry lets a slot key already held when the menu opens choose its spell
            // without waiting for the first FixedUpdate; skill3 cannot select here, because it
            // only counts once seen up.
            SpellSelect();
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
                if (!base.inputBank.skill3.down)
                {
                    buttonReleased = true;
                }
                if (base.inputBank.skill1.down)
                {
                    outer.SetNextState(passiveManager.spellList[0].Skillstate);
                }
                if (base.inputBank.skill2.down)
                {
                    outer.SetNextState(passiveManager.spellList[1].Skillstate);
                }
                if (base.inputBank.skill3.down && buttonReleased)
                {
                    outer.SetNextState(passiveManager.spellList[2].Skillstate);
                }
                if (base.inputBank.skill4.down)
                {
                    outer.SetNextState(passiveManager.spellList[3].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot1.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.spellList[4].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot2.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.spellList[5].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot3.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.spellList[6].Skillstate);
                }
                if (Input.GetKey(Modules.Config.ExtraSlot4.Value.MainKey))
                {
                    outer.SetNextState(passiveManager.spellList[7].Skillstate);
                }
            }
        }
        private void SprintCancel()
        {
            // Cleared every tick; only input action 18 sets it back before returning to main.
            base.characterBody.isSprinting = false;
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
