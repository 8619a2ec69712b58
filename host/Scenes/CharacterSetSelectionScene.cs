using UnityEngine;
using static SceneKit;

/// <summary>Builds the CharacterSetSelection scene as the Unity editor would have saved it.</summary>
public static class CharacterSetSelectionScene
{
    public static void Build()
    {
    }
}
