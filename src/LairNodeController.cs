using UnityEngine;

/// <summary>
/// Base of every place in the lair the vehicle can drive to. Its stage calls Init at start.
/// </summary>
public class LairNodeController : MonoBehaviour
{
    public LairStageController stageController { get; protected set; }

    /// <summary>
    /// Where the vehicle stops; the node itself unless a subclass says otherwise.
    /// </summary>
    public virtual Transform vehicleAnchor { get { return transform; } }

    public virtual void Init(LairStageController stageController)
    {
        this.stageController = stageController;
    }

    /// <summary>
    /// Called when the vehicle arrives.
    /// </summary>
    public virtual void Activate()
    {
    }

    /// <summary>
    /// Called when the vehicle leaves for another node.
    /// </summary>
    public virtual void Deactivate()
    {
    }
}
