/*
 * Stun-capable tool target adding two bool-returning Interact overloads, one taking a delay, one
 * taking loaded.
 */
using Mirror;
using UnityEngine;

public interface IStunToolInteractable : IToolInteractble
{
    public bool Interact(ESTUN_TYPE stunType, float delay);

    public bool Interact(bool loaded, ESTUN_TYPE stunType);
}
