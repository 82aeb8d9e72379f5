/*
 * Interaction contract whose Interact returns an Interactable and whose InteractionDelay is
 * read-write.
 */
using UnityEngine;

public interface Interactable
{
    public float InteractionDelay { set; get; }

    public GameObject GetGameObject();
    public Interactable Interact();

    public bool CancelInteraction();

    public void Select(float f);

}
