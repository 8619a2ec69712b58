using UnityEngine;

/// <summary>
/// One area of the lair; initialises the nodes beneath it with itself. Stages do not nest.
/// </summary>
public class LairStageController : MonoBehaviour
{
    public LairStageManager stageManager;

    void Start()
    {
        if (stageManager == null)
            stageManager = LairStageManager.Instance;

        foreach (LairNodeController node in GetComponentsInChildren<LairNodeController>(true))
            node.Init(this);
    }
}
