/*
 * Base for stat widgets, holding the four role colours set in the inspector; each subclass decides
 * which of its elements SetColor paints.
 */
using UnityEngine;

public abstract class StatUI : MonoBehaviour
{
    [SerializeField] protected Color judgeColor;
    [SerializeField] protected Color prosecutorColor;
    [SerializeField] protected Color defenseColor;
    [SerializeField] protected Color secondaryColor;

    protected abstract void SetColor(ERole role);
}
