using UnityEngine;

/// <summary>
/// Scenery beside the road; the location's pieces swap places as the road moves.
/// </summary>
public class SecondaryScenerySegment : MonoBehaviour
{
    public Transform hook;
    [HideInInspector] public SecondaryScenerySegment nextSegment;
    public Transform cachedTransform { get { return transform; } }

    public void Dismiss()
    {
        nextSegment = null;
    }
}
