/*
 * Tool target contract: an interaction transform and Interact taking loaded and an EHammerType.
 */
using UnityEngine;

public interface IToolInteractble
{
    public Transform InteractionTr { get; }

    public void Interact(bool loaded, EHammerType eHammerType);
}
