/*
 * Pointer handler for a magicite slot, named by slotNo together with slotEQ. Entering plays the
 * hover sound, turns the frame white and reports the slot to the manager's display and hover
 * tracking. Leaving makes the frame transparent, resets the display and reports no hovered slot.
 * Press and release are forwarded to CursorDown and CursorUp, so any pick-up and drop logic sits
 * in the manager.
 */
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    public class MenuMagiciteSlotHandler : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public MystMenuManager menuManager;
        public int slotNo;
        public bool slotEQ;
        private Image frame;
        private void Awake()
        {
            frame = GetComponent<Image>();
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            Util.PlaySound("Play_UI_menuHover", RoR2Application.instance.gameObject);
            frame.color = Color.white;
            menuManager.EquippedSlotDisplayUpdate(slotNo,slotEQ);
            menuManager.CursorHover(slotNo,slotEQ);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            frame.color = new Color(1, 1, 1, 0);
            menuManager.ResetMagiciteDisplayInfo();
            // -1 tells CursorHover that no slot is under the cursor, while slotEQ still says which
            // group was left.
            menuManager.CursorHover(-1, slotEQ);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            menuManager.CursorDown(slotNo,slotEQ);
            Util.PlaySound("Play_UI_menuClick", RoR2Application.instance.gameObject);
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            menuManager.CursorUp();
        }
        /// <summary>
        /// Empty, but implementing IDragHandler makes this slot the drag target, so drags that
        /// start on it are not passed up to an enclosing drag handler such as a scroll view.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { }
    }
}
