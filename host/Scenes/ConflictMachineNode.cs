using UnityEngine;
using static SceneKit;

/// <summary>The lair's conflict machine node, built under the stage the Lair scene gives it.</summary>
public static class ConflictMachineNode
{
    public static void Build(Transform stage)
    {
    }
}
