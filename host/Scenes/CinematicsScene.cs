using UnityEngine;
using static SceneKit;

/// <summary>Builds the Cinematics scene as the Unity editor would have saved it.</summary>
public static class CinematicsScene
{
    public static void Build()
    {
    }
}
