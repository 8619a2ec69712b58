/*
 * Serializable record of one unlock, where unlockableType selects which of the four value fields
 * applies.
 */
using UnityEngine;

[System.Serializable]
public class Unlockable
{
    public string name;
    public UnlockableType unlockableType;
    public Microfig playableMicrofig;
    public Microfig opponentMicrofig;
    public LocationType locationType;
    public ConflictType conflictType;
}
