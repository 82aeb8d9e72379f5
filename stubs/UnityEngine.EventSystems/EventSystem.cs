// Stands in for Unity's EventSystem: the current event system, the selected object, UI raycasts and pointer events.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        [System.NonSerialized] private GameObject selected;

        static EventSystem() => EngineLoop.OnReset += systems.Clear;

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public GameObject currentSelectedGameObject => selected;
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        protected override void OnEnable() => systems.Add(this);
        protected override void OnDisable() => systems.Remove(this);

        /// <summary>
        /// Only stores the object; no deselect or select events are sent, unlike Unity.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        /// <summary>
        /// Tests every Graphic directly instead of going through raycasters, and orders hits by
        /// canvas sortingOrder, then by deeper place in the hierarchy, in place of Unity's
        /// draw-order depth.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var g in FindObjectsByType<Graphic>(FindObjectsSortMode.None))
            {
                if (!g.Hit(eventData.position)) continue;
                int depth = 0;
                for (var t = g.transform; t != null; t = t.parent) depth++;
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject, sortingOrder = g.canvas.sortingOrder, depth = depth, screenPosition = eventData.position });
            }
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int sortingOrder;
        public int depth;
        public Vector2 screenPosition;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;

        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
