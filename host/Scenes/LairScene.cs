using UnityEngine;
using static SceneKit;

/// <summary>Builds the Lair scene as the Unity editor would have saved it.</summary>
public static class LairScene
{
    public static void Build()
    {
    }
}
