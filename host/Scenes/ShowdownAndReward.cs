using UnityEngine;
using static SceneKit;

/// <summary>The MainBaked scene's showdown parts and its reward screen (AppState.Reward); MainBakedScene.Build calls Build last.</summary>
public static class ShowdownAndReward
{
    public static void Build()
    {
    }
}
