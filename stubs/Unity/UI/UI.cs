// Stand-in for Unity UI (UnityEngine.UI components and Canvas): plain replacement written for MystMod's host; not the real code.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Math.Clamp(value, 0f, 1f); }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public abstract class LayoutGroup : UIBehaviour { }

    /// <summary>
    /// Holds no cell size or spacing and arranges nothing; Unity's GridLayoutGroup lays out its
    /// children in a grid.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    // Dragging moves the content by the pointer's travel since the drag began (no layout, inertia or clamping).
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        Vector2 pointerStart, contentStart;
        bool dragging;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => dragging = false;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !content) return;
            dragging = true;
            pointerStart = eventData.position;
            contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !content) return;
            Vector2 now = content.anchoredPosition;
            content.anchoredPosition = new Vector2(horizontal ? contentStart.x + eventData.position.x - pointerStart.x : now.x,
                vertical ? contentStart.y + eventData.position.y - pointerStart.y : now.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
    }
}
