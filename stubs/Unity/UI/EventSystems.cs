// Stand-in for Unity's event system (UnityEngine.EventSystems: pointer handlers and event data): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public abstract class BaseRaycaster : UIBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped; Unity's BaseEventData keeps it for its input
        /// module and selection properties.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists; Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left }
        public InputButton button;
        public Vector2 position;
        public GameObject pointerEnter, pointerPress, pointerDrag;
        public bool eligibleForClick, dragging;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    // Host-facing: one mouse pointer. Events go to the handler components of the named object (press, click and drag
    // bubble up to the first parent that handles them, as Unity's input module does); enter/exit follow the hover.
    public static class StandInPointer
    {
        public static readonly PointerEventData Data = new PointerEventData(null);

        static bool Live(Component c) => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go) foreach (Component c in go.GetComponents<Component>()) if (c is T h && Live(c)) list.Add(h);
            return list;
        }

        static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> list = Handlers<T>(go);
            foreach (T h in list) call(h);
            return list.Count > 0;
        }

        static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (Transform t = go ? go.transform : null; t; t = t.parent) if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject SendUp<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject target = HandlerOf<T>(go);
            if (target) Send(target, call);
            return target;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t; t = t.parent) if (t == root) return true;
            return false;
        }

        static void MoveTo(GameObject go)
        {
            GameObject old = Data.pointerEnter;
            if (old == go) return;
            Transform common = null;
            if (old && go) for (Transform t = old.transform; t; t = t.parent) if (IsUnder(go.transform, t)) { common = t; break; }
            if (old)
                for (Transform t = old.transform; t && t != common; t = t.parent)
                {
                    Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(Data));
                }
            Data.pointerEnter = go;
            if (go)
                for (Transform t = go.transform; t && t != common; t = t.parent)
                {
                    Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(Data));
                }
        }

        /// <summary>
        /// The pointer position is the object's world x and y, not a screen position as Unity's
        /// input module gives.
        /// </summary>
        static void Place(GameObject go)
        {
            Vector3 p = go.transform.position;
            Data.position = new Vector2(p.x, p.y);
        }

        public static void Enter(GameObject go)
        {
            if (Data.pointerEnter != go) Place(go);
            MoveTo(go);
        }

        public static void Exit(GameObject go)
        {
            GameObject over = Data.pointerEnter;
            if (over && IsUnder(over.transform, go.transform)) MoveTo(null);
            else Send<IPointerExitHandler>(go, h => h.OnPointerExit(Data));
        }

        public static void Down(GameObject go)
        {
            Enter(go);
            Data.button = PointerEventData.InputButton.Left;
            Data.eligibleForClick = true;
            Data.dragging = false;
            GameObject pressed = SendUp<IPointerDownHandler>(go, h => h.OnPointerDown(Data));
            Data.pointerPress = pressed ? pressed : HandlerOf<IPointerClickHandler>(go);
            Data.pointerDrag = HandlerOf<IDragHandler>(go);
            if (Data.pointerDrag) Send<IInitializePotentialDragHandler>(Data.pointerDrag, h => h.OnInitializePotentialDrag(Data));
        }

        public static void Drag(GameObject go, Vector2 position)
        {
            if (!Data.pointerPress && !Data.pointerDrag) Down(go);
            Data.position = position;
            MoveTo(go);
            GameObject dragged = Data.pointerDrag;
            if (!dragged) return;
            if (!Data.dragging)
            {
                Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(Data));
                Data.dragging = true;
                if (Data.pointerPress && Data.pointerPress != dragged)
                {
                    Send<IPointerUpHandler>(Data.pointerPress, h => h.OnPointerUp(Data));
                    Data.pointerPress = null;
                }
                Data.eligibleForClick = false;
            }
            Send<IDragHandler>(dragged, h => h.OnDrag(Data));
        }

        public static void Up(GameObject go)
        {
            Enter(go);
            GameObject pressed = Data.pointerPress;
            if (pressed) Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(Data));
            else if (!Data.pointerDrag) SendUp<IPointerUpHandler>(go, h => h.OnPointerUp(Data));
            if (pressed && Data.eligibleForClick && pressed == HandlerOf<IPointerClickHandler>(go))
            {
                Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(Data));
            }
            if (Data.dragging && Data.pointerDrag) Send<IEndDragHandler>(Data.pointerDrag, h => h.OnEndDrag(Data));
            Data.pointerPress = Data.pointerDrag = null;
            Data.eligibleForClick = Data.dragging = false;
        }

        public static void Click(GameObject go) { Down(go); Up(go); }

        public static void DragTo(GameObject from, GameObject to)
        {
            Down(from);
            Vector3 p = to.transform.position;
            Drag(to, new Vector2(p.x, p.y));
            Up(to);
        }
    }
}
