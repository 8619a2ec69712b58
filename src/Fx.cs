/*
 * Serializable effect entry read by FxHandler: particle system, loop duration and an optional
 * sound group.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Fx
{
    public string name;//Editor
    public int id;//Use as ref
    public ParticleSystem effect;
    public float duration;
    [SoundGroup]
    public string sfx;
}
