// Stand-in for the Unity engine: UI parts, events and the event system that hands a touch to them.
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Screen Space UI: position in pixels, sizeDelta its size around it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}

namespace UnityEngine.UI
{
    /// <summary>What a touch on the UI can hit.</summary>
    public class Graphic : MonoBehaviour { }
    public class Image : Graphic { public Sprite sprite; public Color color = Color.white; }
    public class Text : Graphic { public string text; }

    public struct ColorBlock { }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public ColorBlock colors;
        public UnityEvent onClick = new();
        public void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }

    public class InputField : MonoBehaviour
    {
        public string text;
        public UnityEvent<string> onEndEdit = new();
    }

    /// <summary>Lines up the active children left to right.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        void LateUpdate()
        {
            // Layout starts at the group's own position rather than its left edge, with no padding
            // or child alignment, unlike Unity's group; with spacing 10 and widths 100 and 50 the
            // centres land at 50 and 135.
            float x = 0;
            foreach (var child in transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf))
            {
                child.localPosition = new Vector3(x + child.sizeDelta.x / 2, 0);
                x += child.sizeDelta.x + spacing;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase
    {
        protected List<Delegate> calls = new();

        /// <summary>For Instantiate: listeners on the copied tree call the copies.</summary>
        internal UnityEventBase Copy(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            // Listeners added by AddListener carry over to the copy here, pointed at the copied
            // objects the map holds; in Unity only listeners saved in the inspector survive
            // Instantiate.
            copy.calls = calls.Select(d => d.Target != null && map.TryGetValue(d.Target, out var t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { public GameObject gameObject; }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        GameObject pressed;
        bool dragging;
        Vector2 last;

        void OnEnable() => current = this;

        /// <summary>The active UI objects with a Graphic whose rect holds the point, topmost (last drawn) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var p = eventData.position;
            raycastResults.AddRange(Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Graphic>() != null && o.transform is RectTransform r
                    && Math.Abs(p.x - r.position.x) <= r.sizeDelta.x / 2 && Math.Abs(p.y - r.position.y) <= r.sizeDelta.y / 2)
                .Reverse().Select(o => new RaycastResult { gameObject = o }));
        }

        GameObject Hit(PointerEventData data)
        {
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.FirstOrDefault().gameObject;
        }

        static T Handler<T>(GameObject o)
        {
            for (var t = o?.transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T h) return h;
            return default;
        }

        /// <summary>Once a frame: the touch to the handlers on the pressed object or its parents; drags stay with it.</summary>
        void Process()
        {
            var data = new PointerEventData(this) { position = Input.mousePosition };
            if (Input.GetMouseButtonDown(0))
            {
                (pressed, dragging, last) = (Hit(data), false, data.position);
                Handler<IPointerDownHandler>(pressed)?.OnPointerDown(data);
            }
            else if (Input.GetMouseButton(0) && pressed && data.position != last)
            {
                last = data.position;
                if (!dragging) Handler<IBeginDragHandler>(pressed)?.OnBeginDrag(data);
                dragging = true;
                Handler<IDragHandler>(pressed)?.OnDrag(data);
            }
            else if (Input.GetMouseButtonUp(0) && pressed)
            {
                Handler<IPointerUpHandler>(pressed)?.OnPointerUp(data);
                if (dragging) Handler<IEndDragHandler>(pressed)?.OnEndDrag(data);
                var click = Handler<IPointerClickHandler>(pressed);
                if (!dragging && click != null && click == Handler<IPointerClickHandler>(Hit(data))) click.OnPointerClick(data);
                pressed = null;
            }
        }
    }
}
