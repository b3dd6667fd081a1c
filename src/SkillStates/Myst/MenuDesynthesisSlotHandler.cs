/*
 * Pointer handler for one desynthesis slot. A click passes its slotID to the menu manager's
 * DesynthesisSell. Hovering tints the frame white and plays the hover sound, and leaving clears
 * the tint. menuManager and slotID must be set before any pointer event arrives.
 */
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    internal class MenuDesynthesisSlotHandler : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public MystMenuManager menuManager;
        public int slotID;
        public bool active;
        private Image frame;
        private void Awake()
        {
            // Awake caches the Image on this same object as the frame that the hover handlers
            // tint.
            frame = GetComponent<Image>();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            menuManager.DesynthesisSell(slotID);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            frame.color = Color.white;
            Util.PlaySound("Play_UI_menuHover", RoR2Application.instance.gameObject);
        }        
        public void OnPointerExit(PointerEventData eventData)
        {
            frame.color = Color.clear;
        }
    }
}
