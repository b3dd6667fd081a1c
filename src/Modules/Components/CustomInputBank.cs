/*
 * Adds a weapon-swap button to a character's input. Each physics tick it samples the owning
 * player's input into a button state. A hook on the game's any-button check also reports true
 * while that swap button is held.
 */
namespace MystMod.Modules.Components
{
    using RoR2;
    using UnityEngine;
    using UnityEngine.Networking;

    public class CustomInputBank : MonoBehaviour
    {
        internal static bool CheckAnyButtonDownOverrideHook(On.RoR2.InputBankTest.orig_CheckAnyButtonDown orig, InputBankTest self)
        {
            // The stock result wins, and the custom button is only checked when no stock button is
            // down, so objects without this component behave as before.
            if (orig(self)) return true;
            var customInputBank = self.GetComponent<CustomInputBank>();
            if (customInputBank) return customInputBank.weaponSwapSkill.down;
            return false;
        }

        public InputBankTest.ButtonState weaponSwapSkill;

        /// <summary>
        /// Pushes the local player's Rewired weapon-swap action each tick.
        /// </summary>
        private void FixedUpdate()
        {
            weaponSwapSkill.PushState(GetComponent<CharacterBody>().master.playerCharacterMasterController.networkUser.inputPlayer.GetButton(Misc.RewiredActions.WeaponSwapSkill));
        }
    }
}
