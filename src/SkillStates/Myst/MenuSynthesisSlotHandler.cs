/*
 * Pointer handler for one synthesis slot. A click sends slotID to the menu manager's SynthesisBuy.
 * Hovering tints the frame white with a hover sound until the pointer leaves, when the tint is
 * cleared. menuManager must be assigned before the first click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    internal class MenuSynthesisSlotHandler : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public MystMenuManager menuManager;
        public int slotID;
        private Image frame;
        private void Awake()
        {
            frame = GetComponent<Image>();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            menuManager.SynthesisBuy(slotID);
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
