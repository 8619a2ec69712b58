using UnityEngine;
using static SceneKit;

/// <summary>Builds the MainBaked scene as the Unity editor would have saved it.</summary>
public static class MainBakedScene
{
    public static void Build()
    {
    }
}
