/*
 * Holds two float indexes and a body flag as a small value type. The constructor sets all three
 * fields at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public struct CustomElementStruct
{
    public float index;
    public float textIndex;
    public bool isBody;

    public CustomElementStruct(float index, float textIndex, bool isBody)
    {
        this.index = index;
        this.textIndex = textIndex;
        this.isBody = isBody;
    }
}
