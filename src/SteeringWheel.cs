/*
 * Turns the first child's RectTransform as an on-screen steering wheel and forwards the normalised
 * angle to the player car.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
	public float maxRotation;
    RectTransform thisRect;
    Quaternion initialRot;

    void Awake()
    {
        thisRect = transform.GetChild(0).GetComponent<RectTransform>();
        initialRot = thisRect.localRotation;
    }

	public void UpdateWheel(float angle)
	{
		// Example: with maxRotation 90, an input of 0.5 gives 45 degrees and the car receives
		// 45/90 = 0.5. An input of 2 clamps to 90 and sends 1.
		angle = Mathf.Clamp(angle * maxRotation, -maxRotation, maxRotation);
		thisRect.localRotation = Quaternion.AngleAxis(angle, thisRect.forward) * initialRot;
		
		LevelManager.Instance.playerCar.TurnSteeringWheel(angle / maxRotation);
	}
}
