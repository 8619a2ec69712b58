/*
 * Serializable sound entry: a MasterAudio sound group and the id AudioController matches against.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Sfx
{
    [SoundGroup]
    public string audioClip;
    public int id;

    public float CachedVolume { get; set; }
}
