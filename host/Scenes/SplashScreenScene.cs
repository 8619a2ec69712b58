using UnityEngine;
using static SceneKit;

/// <summary>Builds the SplashScreen scene as the Unity editor would have saved it.</summary>
public static class SplashScreenScene
{
    public static void Build()
    {
    }
}
