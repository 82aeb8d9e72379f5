/*
 * Inspector-serializable customisation animation: loop flag, playing time, crossfade settings and
 * particle system.
 */
using FMODUnity;
using System;
using UnityEngine;

[Serializable]
public struct CustomisationAnimation
{
    public bool isLoop;
    public float playingTime;
    public CrossFadeSettings emoteSettings;
    public ParticleSystem ps;
}
