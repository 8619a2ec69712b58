using UnityEngine;
using static SceneKit;

/// <summary>The reward screen of the MainBaked scene, shown in AppState.Reward.</summary>
public static class RewardScreen
{
    public static void Build()
    {
    }
}
