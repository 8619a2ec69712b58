/*
 * Tags a blueprint visual with a character and a blueprint type for Pickup's matching. SetActive
 * toggles only its first child and does nothing without children.
 */
using UnityEngine;

public class PickupBlueprint : MonoBehaviour {

    public CharacterName characterRelation;
    public BlueprintType blueprintType;

    // Pickup types
    private PickupType pickupType = PickupType.Blueprint;
    public PickupType PickupType {
        get { return pickupType; }
    }

    public void SetActive(bool active) {
        if (transform.childCount > 0) {
            transform.GetChild(0).gameObject.SetActive(active);
        }
    }
}
