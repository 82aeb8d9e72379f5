/*
 * Contract for objects that react to a loaded or unloaded strike. The default PlayFX clears and
 * restarts the matching particle effect, so repeated hits replay it from the start.
 */
using UnityEngine;

public interface IHammerInteractable {
    bool InInteraction { get; set; }
    void Interact(bool loaded);

    void PlayInteractionSound(bool loaded) {

    }

    void PlayFX(bool loaded) {
        if (HitFx != null) {
            ParticleSystem psRef = loaded ? LoadedHitFx : HitFx;
            psRef.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            psRef.Play();
        }
    }

    ParticleSystem HitFx { get; }
    ParticleSystem LoadedHitFx { get; }
}
