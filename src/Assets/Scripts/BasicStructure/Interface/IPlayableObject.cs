/*
 * Playable-object contract: a bool-returning Play, plus Cancel, PlaySound and read-only Used and
 * UsableOnce flags.
 */
using Mirror;
using UnityEngine;

public interface IPlayableObject
{
    public bool Used { get; }

    public bool UsableOnce { get; }

    public bool Play();

    public void PlaySound();

    public void Cancel();


}
