using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class RaycastUtilities
{
    /// <summary>
    /// Returns the topmost UI raycast result if it lies on the given layer.
    /// </summary>
    /// <param name="pointerData"></param>
    /// <param name="layerName"></param>
    /// <returns>The specific <b>RaycastResult</b></returns>
    public static RaycastResult? UIRaycast(PointerEventData pointerData, string layerName)
    {
        var results = new List<RaycastResult>();
        // RaycastAll returns hits sorted front to back, so index 0 is the topmost UI element under
        // the pointer.
        EventSystem.current.RaycastAll(pointerData, results);

        if (results.Count <= 0) return null;
        // Only the topmost hit is tested, so a matching layer hidden under another element still
        // yields null. An unknown layer name gives -1 from NameToLayer and never matches.
        if (results[0].gameObject.layer != LayerMask.NameToLayer(layerName)) return null;
        
        return results[0];
    }

    /// <summary>
    /// Returns <b>true</b> if the cursor is hovering the graphical component.<br/>
    /// The graphical component is defined by the layer name given.
    /// </summary>
    /// <param name="screenPos"></param>
    /// <param name="layerName"></param>
    /// <param name="raycastResult"></param>
    /// <returns>
    /// <b>true</b> if the cursor is hovering the graphical component.<br/>
    /// <b>false</b> if the cursor is hovering over nothing, or not the specific <paramref name="layerName"/>.
    /// </returns>
    public static bool PointerOverDrawable(Vector2 screenPos, string layerName, out RaycastResult raycastResult)
    {
        RaycastResult? result = UIRaycast(ScreenPosToPointerData(screenPos), layerName);

        if (result.HasValue)
        {
            raycastResult = result.Value;
            return true;
        }

        // The out value must be assigned on every path; on a miss it is an empty result, and
        // callers should check the return value.
        raycastResult = new RaycastResult();
        return false;
    }

    /// <summary>
    /// Creates pointer event data positioned at the given screen coordinates.
    /// </summary>
    /// <param name="screenPos"></param>
    /// <returns>The pointer event data</returns> 
    private static PointerEventData ScreenPosToPointerData(Vector2 screenPos) =>
        new(EventSystem.current) {position = screenPos};
}
