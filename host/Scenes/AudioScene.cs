using UnityEngine;
using static SceneKit;

/// <summary>Builds the Audio scene as the Unity editor would have saved it.</summary>
public static class AudioScene
{
    public static void Build()
    {
    }
}
