/*
 * Drives a hero car in front of the player along a curved path once the player enters its trigger,
 * then plays that hero's full-stop animation and raises a sign prop. Start records the car's
 * resting local position, takes the hero from ConflictManager and hides the car. DoReset restores
 * that state so the pooled element can run again. Registration with a LevelContent is forwarded to
 * the child SolidObstacle, so both reset together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class BlockingHero : ContentElement
{
	[Header("Blocking Hero Settings")]
	public SuperHero blockingHero;
	public bool pickRandomHero;
	public AnimationManager animationManager;
	public CharacterManager characterManager;
	public Transform carTransform;

    [Header("Attack Settings")]
    public Transform throwOrigin;
	public GameObject throwableObject;

	[Header("Movement Settings")]
	public Transform directionTransform;
	public AnimationCurve drivingCurve;
	public SolidObstacle solidObstacleChild;
	[Range(0f, 100f)]
	public float drivingDistance = 75f;
	[Range(0f, 2f)]
	public float drivingSpeed = 0.45f;
	[Range(0f, 6f)]
	public float driveByCurveFactor = 5f;
	[Range(0f, 6f)]
	public float endPosDistToMiddle = 2f;
    /// <summary>
    /// ActivateFullStopAnimation picks the entry by hero: 0 for Batman, 1 for TheFlash and 2 for
    /// Robin. It therefore needs at least three entries.
    /// </summary>
    public Animator[] propAnimators = new Animator[3];
	public Vector3 startPosOffset = new Vector3(2f, 0f, 0f);

    private Vector3 initialPostion;
    private bool hasBeenTriggered;

    /// <summary>
    /// Hashing once avoids a string lookup on each SetTrigger call.
    /// </summary>
    int showSignHash = Animator.StringToHash("ShowSign");

    void Start()
	{
		initialPostion = carTransform.localPosition;

		SetupBlockingHero();
		carTransform.gameObject.SetActive(false);
	}

	void SetupBlockingHero()
	{
		characterManager.SelectCharacter(ConflictManager.Instance.superHero);
		blockingHero = ConflictManager.Instance.superHero;
	}

	void OnTriggerEnter(Collider other)
	{
		if (!hasBeenTriggered && other.tag.Equals("Player"))
		{
			Debug.Log("Blocking hero");
			// Disabling the box collider stops later trigger entries from starting a second drive;
			// DoReset turns it back on.
			GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(TriggerBlockAttempt());
		}
	}

	IEnumerator TriggerBlockAttempt()
	{
		// The offset is added when the player is left of x = 0 and subtracted otherwise, so the
		// car starts shifted toward x = 0. With the default (2, 0, 0) and the player at x = -3, x
		// gains 2.
		Vector3 startPoint = LevelManager.Instance.playerCar.carTransform.position + carTransform.localPosition
			+ (LevelManager.Instance.playerCar.carTransform.position.x < 0f ? startPosOffset : -startPosOffset);
		// The control points bow the path out to one side and then across by driveByCurveFactor,
		// over drivingDistance. With the defaults and startPoint (-3, 0, 10), cp1 is (-8, 0,
		// 47.5), cp2 is (2, 0, 85) and endPoint is (4, 0, 92.5).
		Vector3 controlPoint1 = startPoint + new Vector3(startPoint.x < 0f ? -driveByCurveFactor : driveByCurveFactor, 0f, (drivingDistance - (drivingDistance/2)));
		Vector3 controlPoint2 = startPoint + new Vector3(startPoint.x < 0f ? driveByCurveFactor : -driveByCurveFactor, 0f, drivingDistance);
		Vector3 endPoint = controlPoint2 + new Vector3(startPoint.x < 0f ? endPosDistToMiddle : -endPosDistToMiddle, 0f, drivingDistance/10f);

		// The resting gap between the car and the direction target is kept, so during the drive
		// the car trails the target by that gap along z.
		float distToDirectionTransform = Vector3.Distance(carTransform.localPosition, directionTransform.localPosition);
		carTransform.localPosition = startPoint;
		carTransform.gameObject.SetActive(true);


		float t = 0f;
		while (t < 1f)
		{
			// At drivingSpeed 0.45, t reaches 1 after about 2.2 seconds.
			t += Time.deltaTime * drivingSpeed;

			Vector3 newDirection = Utilities.BezierCurve(startPoint, controlPoint1, controlPoint2, endPoint, drivingCurve.Evaluate(t));
            directionTransform.localPosition = newDirection;

			Vector3 newPos = Vector3.Lerp(startPoint, (directionTransform.localPosition - new Vector3(0f, 0f, distToDirectionTransform)), drivingCurve.Evaluate(t));
			carTransform.localPosition = newPos;
			// Facing the point on the curve turns the car along the path.
			carTransform.LookAt(directionTransform);
            yield return null;
		}

		ActivateFullStopAnimation(true);
	}

	private void ActivateFullStopAnimation(bool activate)
	{
		switch (blockingHero)
		{
			case SuperHero.Batman:
                animationManager.ActivateFullStop(activate, 1);
                propAnimators[0].SetTrigger(showSignHash);
                break;
			case SuperHero.TheFlash:
                animationManager.ActivateFullStop(activate, 1);
                propAnimators[1].SetTrigger(showSignHash);
                break;
			case SuperHero.Robin:
                animationManager.ActivateFullStop(activate, 1);
                propAnimators[2].SetTrigger(showSignHash);
                break;
			default:
				break;
		}
	}

	public override void DoReset()
	{
        animationManager.ActivateFullStop(false, 0);
		directionTransform.localPosition = Vector3.zero;
		carTransform.localPosition = initialPostion;
		carTransform.localRotation = Quaternion.identity;
		carTransform.gameObject.SetActive(false);
		GetComponent<BoxCollider>().enabled = true;
        solidObstacleChild.DoReset();
        hasBeenTriggered = false;
	}

	#region Interface

	public override void RegisterActionMethods(LevelContent levelContent)
	{
		levelContent.RegisterDoReset(DoReset);
		solidObstacleChild.RegisterActionMethods(levelContent);
	}

	public override void UnregisterActionMethods(LevelContent levelContent)
	{
		levelContent.UnregisterDoReset(DoReset);
		solidObstacleChild.UnregisterActionMethods(levelContent);
	}

	#endregion
}
