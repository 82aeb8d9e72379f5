// Stands in for the Input System's UI input module: it raycasts the UI under the mouse.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        private readonly List<RaycastResult> results = new List<RaycastResult>();

        public RaycastResult GetLastRaycastResult(int pointerOrTouchId)
        {
            var es = GetComponent<EventSystem>();
            if (es == null || Mouse.current == null || Mouse.current.deviceId != pointerOrTouchId) return default;
            es.RaycastAll(new PointerEventData(es) { position = Mouse.current.position.ReadValue() }, results);
            return results.Count > 0 ? results[0] : default;
        }
    }
}
