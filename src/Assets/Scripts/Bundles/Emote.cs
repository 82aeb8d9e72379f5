/*
 * Inspector-serializable emote definition: loop and hold time, directional flag, particle effect
 * with delay, FMOD sound and achievement ID.
 */
using FMODUnity;
using UnityEngine;

[System.Serializable]
public struct EmoteStruct
{
    public bool hasLoop;
    public string name;
    public float holdTime;
    public bool directional;
    public ParticleSystem fx;
    public float fxDelay;
    public EventReference sfx;
    public string achievementID;
}
