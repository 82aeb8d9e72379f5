/*
 * Secondary interaction contract exposing its ESecondaryInteractionType (None or Board) alongside
 * a parameterless Interact.
 */
using UnityEngine;

public interface ISecondaryInteractable
{ 
    public ESecondaryInteractionType InteractionType { get; }
    public void Interact();
}
