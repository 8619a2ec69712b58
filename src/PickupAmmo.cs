using UnityEngine;

/// <summary>
/// One ammo visual, matched by character.
/// </summary>
public class PickupAmmo : MonoBehaviour
{
    public CharacterName characterRelation;

    /// <summary>
    /// Toggles only the first child. With no children it does nothing.
    /// </summary>
    public void SetActive(bool active)
    {
        if (transform.childCount > 0)
            transform.GetChild(0).gameObject.SetActive(active);
    }
}
