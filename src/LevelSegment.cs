using UnityEngine;

/// <summary>
/// One piece of road. Segments form a chain through nextSegment, each attached at the previous
/// one's hook, and each carries the LevelContent placed on it.
/// </summary>
public class LevelSegment : MonoBehaviour
{
    public Transform hook;
    [HideInInspector] public LevelSegment nextSegment;
    [HideInInspector] public LevelContent content;
    public Transform cachedTransform { get { return transform; } }

    /// <summary>
    /// Set by the Location that hands the segment out; Dismiss frees it again.
    /// </summary>
    [HideInInspector] public bool inUse;

    /// <summary>
    /// Updates this segment's content, then the rest of the chain.
    /// </summary>
    public void DoUpdate()
    {
        if (content != null)
            content.OnDoUpdate();
        if (nextSegment != null)
            nextSegment.DoUpdate();
    }

    public void Dismiss()
    {
        if (content != null)
            content.Dismiss();
        content = null;
        nextSegment = null;
        inUse = false;
    }
}
