/*
 * Tags a reward variant with an unlock type and value so Reward can match it against the next
 * unlockable.
 */
using UnityEngine;

public class UnlockableReward : MonoBehaviour
{

    public UnlockableType unlockableType;

    public Microfig playableMicrofig;    
    public Microfig opponentMicrofig;

    public LocationType locationType;

    public ConflictType conflictType;

    public void SetActive(bool active)
    {
        // Toggles the children, not this object, so the component itself stays active. With no
        // children it does nothing.
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(active);
            }
        }
    }
}
