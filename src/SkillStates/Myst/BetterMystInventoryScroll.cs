/*
 * A ScrollRect whose four drag callbacks are emptied, so dragging with the pointer never moves the
 * content, while the base class's other handlers, such as the scroll wheel, are kept.
 */
using RoR2.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MystMod.SkillStates.Myst
{
    public class BetterMystInventoryScroll : ScrollRect
    {
        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
        }

        public override void OnDrag(PointerEventData eventData)
        {
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
