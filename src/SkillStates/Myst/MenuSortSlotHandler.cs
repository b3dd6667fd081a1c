/*
 * Pointer handler for the sort button. A click sorts the inventory magicites through the menu
 * manager's passive manager, then starts a three-second cooldown counted down in FixedUpdate.
 * Clicks during the cooldown only play the click sound. Hovering tints the frame white with a
 * hover sound, and leaving clears it.
 */
using RoR2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    internal class MenuSortSlotHandler : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public MystMenuManager menuManager;

        private Image frame;
        /// <summary>
        /// Seconds left before another sort is allowed; it only counts down in FixedUpdate, so it
        /// runs on fixed-step time.
        /// </summary>
        private float cd = 0;
        private void Awake()
        {
            frame = GetComponent<Image>();
        }
        private void FixedUpdate()
        {
            if (cd > 0)
            {
                cd -= Time.fixedDeltaTime;
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (cd <= 0)
            {
                // Example: a click at 0 s sorts, a click at 2 s only plays the sound, and a click
                // after 3 s sorts again.
                cd = 3;
                menuManager.passiveManager.SortInventoryMagicites();
            }
            RoR2.Util.PlaySound("Play_UI_menuClick", RoR2.RoR2Application.instance.gameObject);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            frame.color = Color.white;
            RoR2.Util.PlaySound("Play_UI_menuHover", RoR2.RoR2Application.instance.gameObject);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            frame.color = Color.clear;
        }
    }
}
