/*
 * Drives the villain car through DoUpdate, which is called from outside once per frame. The car
 * eases toward a direction marker and turns to face it. Outside showdown the marker follows path
 * points found by a raycast. In showdown it tracks the player's x, and each time the car lines up
 * it fires a backward attack and stops tracking for buildupTime, which shortens as RageLevel
 * rises. When playing as the villain, coroutines fly the car in on a curve at the start of
 * showdown and out again once ammo or health runs out. Side swing and hit wobble are added as
 * child rotations.
 */
using System.Collections;
using UnityEngine;
public class VillainCar: Car
{
[Header("Movement Settings: Core loop 2")]
public Transform wobbleTransform;
public AnimationCurve villainDistanceCurve;
public Transform directionTransform;
private Vector3 newDirection;
private Transform cachedTransform;
private Vector3 carPosition;
private Vector3 originalPos;
private float currentBuildupTime = 0.0f;
private bool buildupActive = false;
private float playerPosX;
private int rageLevel;
private float originalBuildupTime;
/// <summary>
/// The setter stores the previous level here, so DoUpdate can see that the level changed, apply the
/// buildup reduction once, and then sync the two.
/// </summary>
private int lastRageLevel;

public AnimationCurve enteringCL2Curve;
public AnimationCurve exitingCL2Curve;
private Vector3 cachedPosOnCL2Enter;
/// <summary>
/// Set on the first showdown frame and cleared when the exit coroutine starts, so the exit runs at
/// most once per showdown.
/// </summary>
private bool canExitCL2 = false;

private float distToDirectionTransform;
private float distToPlayer;

public AnimationCurve wobbleRageCurve;
private float numOfWobbles;
private bool wobble = false;
private float wobbleTime;
private float wobbleAngle;
private float wobbleStartAngle;

[Header("Catch up Settings")]
[Range(0, 150)]
public float maxZ = 0;
[Range(0, 100)]
public float minZ = 0;
[Range(0, 100)]
public float villainSpeed = 0;
[Range(0, 10)]
public float minCatchUpToTargetZStep = 0;
[Range(0, 10)]
public float catchUpToTargetZStepDenominator = 0;
float currentZProgress;
/// <summary>
/// Written by SetProgress; when not playing as the villain, carPosition.z moves toward it.
/// </summary>
float targetZ;

[Header("Other settings: Side Swing")]
public Transform carSideSwingTransform;
private float currentAngle = 0.0f;
private float sideSwingTargetAngle = 0.0f;
private float sideSwingAngle = 0.0f;
private float drivingRotation;

/// <summary>
/// Kept at RageLevel minus 1 (0 to 2) by the setter, and used to index rageLevelsWobbleNums.
/// </summary>
private int wobbleNumsRageIndex = 0;

[Range(0.0f, 300.0f), Header("Movement Settings: Core loop 1")] public float catchupBaseDuration = 60.0f;
[Range(0.0f, 50.0f)] public float minCatchDist = 2.5f;
[Range(-50.0f, 50.0f)] public float speedModifierMin = -10.0f;
[Range(-50.0f, 50.0f)] public float speedModifierMax = 4.0f;
[Range(1.0f, 25.0f)] public float turnFactor = 3.0f;
[Range(0.0f, 10.0f)] public float newDirectionCatchupX = 3.0f;
[Range(0.0f, 10.0f)] public float carPositionCatchupX = 1.5f;
[Range(0.0f, 5.0f)] public float lockOnTargetPrecision = 1.0f;
[Range(0.0f, 10.0f)] public float buildupTime = 3.0f;
[Range(0.0f, 1.0f)] public float buildupTimeRageFactor = 0.75f;
[Header("Special Animation Settings in Core loop 2")]
public Animator[] heroFullStopPropAnimators = new Animator[3]; // each hero has a separate gameobject with the same animator at different locations, e.g. batman fullstop sign, flash doll, robin throw giant shuriken
int showSignHash = Animator.StringToHash("ShowSign");

[Header("Enter Core loop 2")]
public Vector3 enteringCL2StartPosOffset = new Vector3(5f, 0f, 0f);
[Range(0.0f, 6.0f)] public float enteringCL2SwingFactor = 5f;
[Range(0.0f, 1.0f)] public float enteringCL2Speed = 0.25f;

[Header("Exit Core loop 2")]
[Range(0.0f, 6.0f)] public float exitingCL2SwingFactor = 6f;
[Range(0.0f, 100.0f)] public float exitingCL2TravellingDist = 20f;
[Range(0.0f, 1.0f)] public float exitingCL2Speed = 0.25f;
[Range(0.0f, 5.0f)] public float transitionToChaseDelay = 2.0f;

/// <summary>
/// True outside showdown; the first showdown frame clears it, so the entry setup runs once per
/// showdown.
/// </summary>
private bool canEnterCL2 = true;

[Header("Rage Wobbeling")]
public float[] rageLevelsWobbleNums = new float[3];
[Range(0.0f, 65.0f)] public float wobbleInitialAngle = 10f;
[Range(1.0f, 10.0f)] public float wobbleSpeed = 1f;

[Range(0.0f, 20.0f)] public float sideSwingRotThreshold = 5.0f;
[Range(0.0f, 1.0f)] public float sideSwingAngleFactor = 0.8f;
[Range(0.0f, 100.0f)] public float sideSwingDampening = 30.0f;
[Range(0.0f, 100.0f)] public float sideSwingCatchUpSpeed = 80f;
[Range(0.0f, 65.0f)] public float sideSwingMaxAngle = 30f;

	public bool IsLockedOnTarget { get; private set; }
	/// <summary>
	/// When not playing as the villain, this is true only once the chase has reached targetZ
	/// exactly. Mathf.MoveTowards returns the target itself when it is within one step, so exact
	/// equality is reachable.
	/// </summary>
	public bool CanTransitionToShowdown
	{
		get
		{
			if(ConflictManager.Instance.playingAsVillain == true)
			{
				return true;
			}
			else
			{
				return (carPosition.z == targetZ);
			}
		}
	}

	public int RageLevel
	{ 
		get
		{
			return rageLevel;
		}
		set
		{
			// Values 1 to 3 are stored along with the previous level. Any other value resets the
			// level to 1. Above 3 it also restores buildupTime from Awake, undoing all rage
			// reductions, while 0 or negative values leave buildupTime and lastRageLevel
			// unchanged.
			if(value >= 1 && value <= 3)
			{
				wobbleNumsRageIndex = value - 1;
				lastRageLevel = rageLevel;
				rageLevel = value;
			}
			else
			{
				if(value > 3)
				{
					buildupTime = originalBuildupTime;
				}
				wobbleNumsRageIndex = 0;
				rageLevel = 1;
			}
		} 
	}

	void Awake()
	{
		cachedTransform = transform;
		originalPos = cachedTransform.position;
		// Kept so the RageLevel setter can undo the buildupTime reductions, which add up over
		// time.
		originalBuildupTime = buildupTime;
		// The fixed car-to-marker gap, reused to lay out the entry curve.
		distToDirectionTransform = Vector3.Distance(carTransform.position, directionTransform.position);
	}

	void Start()
	{
		distToPlayer = Vector3.Distance(transform.position, LevelManager.Instance.playerCar.carTransform.localPosition);

	}

	public void DoUpdate()
	{
		// Nothing moves until the Car base class has a carTransform.
		if(carTransform == null)
		{
			return;
		}

		carPosition = carTransform.position;
		playerPosX = LevelManager.Instance.playerCar.carTransform.position.x;

		newDirection = directionTransform.position;
		// The marker always sits turnFactor ahead of the car in z, so LookAt only turns the car
		// toward the marker's x. A larger turnFactor gives flatter turns.
		newDirection.z = carPosition.z + turnFactor;

		if(LevelManager.Instance.gameState == GameState.Showdown)
		{
			if(canEnterCL2)
			{
				canEnterCL2 = false;
				canExitCL2 = true;

				if(ConflictManager.Instance.playingAsVillain == true)
				{
					StartCoroutine(TriggerOpponentEnterCL2());
				}
			}

			if(lastRageLevel != RageLevel)
			{
				// Subtracts buildupTimeRageFactor times (RageLevel minus 1) from the current
				// value. For example, with a factor of 0.75 and a starting time of 3, going to
				// rage 2 gives 2.25, and then rage 3 gives 0.75.
				buildupTime -= buildupTimeRageFactor * RageLevel - buildupTimeRageFactor;
				lastRageLevel = RageLevel;
			}

			if(buildupActive == true)
			{
				currentBuildupTime += Time.deltaTime;

				// While the buildup timer runs, the marker is not moved toward the player, so the
				// attack stays aimed where the player was when the lock fired.
				if(currentBuildupTime >= buildupTime)
				{
					currentBuildupTime = 0.0f;
					buildupActive = false;
				}
			}
			else if(buildupActive == false && carPosition.x + lockOnTargetPrecision > playerPosX && carPosition.x - lockOnTargetPrecision < playerPosX)
			{
				// Reached only when no buildup is running and the car's x is strictly within
				// lockOnTargetPrecision of the player's. For example, with precision 1 and the
				// player at x = 2, the car locks for x between 1 and 3.
				IsLockedOnTarget = true;
				animationManager.TriggerBackwardAttack();

				buildupActive = true;
			}
			else
			{
				IsLockedOnTarget = false;
				newDirection.x = Mathf.Lerp(newDirection.x, LevelManager.Instance.playerCar.carTransform.position.x, newDirectionCatchupX * Time.deltaTime);
			}
		}
		else
		{	
			canEnterCL2 = true;

			if(ConflictManager.Instance.playingAsVillain == false)
			{
				// Only the x of the path point is used; a missed raycast returns Vector3.forward,
				// which pulls the marker toward x = 0.
				newDirection.x = Mathf.Lerp(newDirection.x, GetTargetPosition().x, newDirectionCatchupX * Time.deltaTime);
			}
		}

		if(ConflictManager.Instance.playingAsVillain == true)
		{
			// Either condition starts the exit flight, but only once, because canExitCL2 is
			// cleared first.
			if((canExitCL2 == true && LevelManager.Instance.AmmoCount <= 0) ||
				(canExitCL2 == true && LevelManager.Instance.PlayerHealth <= 0))
			{
				canExitCL2 = false;
				StartCoroutine(TriggerOpponentBlockAttemptOnCL2Exit());
			}
		}

		// This reads the marker's position from the previous frame, since the marker is only moved
		// further down.
		carPosition.x = Mathf.Lerp(carPosition.x, directionTransform.position.x, carPositionCatchupX * Time.deltaTime);

		if(ConflictManager.Instance.playingAsVillain == false)
		{
			// When NormalizedSpeed is 1 this adds nothing; when it is 0 it adds villainSpeed units
			// per second.
			carPosition.z += (1 - LevelManager.Instance.NormalizedSpeed) *  (villainSpeed * Time.deltaTime);

			if(carPosition.z > maxZ)
			{
				carPosition.z = maxZ;
			}

			if(carPosition.z != targetZ)
			{
				// The step is Max((z - targetZ) / denominator, minimum step), scaled by
				// NormalizedSpeed. For example, z = 50, targetZ = 20, denominator 10 and minimum 1
				// give 3 units per second at full speed. When z is below targetZ the difference is
				// negative, so the minimum step applies.
				carPosition.z = Mathf.MoveTowards(carPosition.z, targetZ, Time.deltaTime * LevelManager.Instance.NormalizedSpeed * Mathf.Max((carPosition.z - targetZ) / catchUpToTargetZStepDenominator, minCatchUpToTargetZStep));
			}
		}

		carTransform.position = carPosition;
		directionTransform.position = newDirection;
		carTransform.LookAt(directionTransform.transform.position);

		// OnHitAnimationComplete runs before WobbleHandler, so a wobble starts on the same frame
		// the hit animation ends.
		SideSwingHandler();
		OnHitAnimationComplete();

		WobbleHandler();
		EngineHandler();
	}

	public void SetProgress(float progress)
	{
		// Mathf.Lerp clamps progress. For example, maxZ 100, minZ 20 and progress 0.5 give a
		// targetZ of 60; progress 1 gives 20.
		targetZ = Mathf.Lerp(maxZ, minZ, progress);
	}

	Vector3 GetTargetPosition(float checkDist = 300)
	{
		Vector3 pos = Vector3.forward;

		RaycastHit hit;

		// Casts straight ahead of the marker, against the path-point layer only, for up to
		// checkDist units.
		if(Physics.Raycast(directionTransform.position, directionTransform.forward, out hit, checkDist, LayerManager.layerMaskPathPoints))
		{
			if(hit.collider)
			{
				pos = hit.collider.transform.position;
			}

			// Draws the ray 3 units up, for viewing in the editor only.
			Debug.DrawLine(directionTransform.position + Vector3.up * 3.0f, hit.point + Vector3.up * 3.0f, Color.blue);
		}

		return pos;
	}

	IEnumerator TriggerOpponentEnterCL2()
	{
		// The car is hidden while it is moved to the start of the curve.
		carTransform.gameObject.SetActive(false);
		LevelManager.Instance.villainCar.characterManager.CurrentCharacter.Init();

		Vector3 playerPos = LevelManager.Instance.playerCar.carTransform.localPosition;
		// The start lies behind the player by distToPlayer plus the marker gap, offset to the
		// other side. For example, a player at x = -2 with an offset of (5, 0, 0) gives x = 3, and
		// controlPoint1 then swings out further to x = 3 + the swing factor.
		Vector3 startPoint = new Vector3(playerPos.x, 0.0f, -distToPlayer - distToDirectionTransform) + (playerPos.x < 0.0f ? enteringCL2StartPosOffset : -enteringCL2StartPosOffset);
		Vector3 controlPoint1 = startPoint + new Vector3((startPoint.x < 0.0f) ? -enteringCL2SwingFactor : enteringCL2SwingFactor, 0.0f, distToDirectionTransform);
		Vector3 controlPoint2 = startPoint + new Vector3(0.0f, 0.0f, distToDirectionTransform * 2.0f);
		Vector3 endPoint = new Vector3(playerPos.x, 0.0f, -distToPlayer + minZ);

		directionTransform.localPosition = startPoint + new Vector3(0.0f, 0.0f, distToDirectionTransform);
		carTransform.localPosition = startPoint;
		cachedPosOnCL2Enter = startPoint;

		// Waiting one frame keeps the car hidden until the move has taken effect.
		yield return null;
		carTransform.gameObject.SetActive(true);

		float t = 0.0f;

		while(t < 1.0f)
		{
			t += Time.deltaTime * enteringCL2Speed;

			// This local hides the newDirection field, so the DoUpdate steering state is left
			// alone.
			Vector3 newDirection = Utilities.BezierCurve(startPoint, controlPoint1, controlPoint2, endPoint, enteringCL2Curve.Evaluate(t));
			directionTransform.localPosition = newDirection;

			// The car is lerped toward the marker with the same eased t, so it trails the marker
			// along the curve.
			Vector3 newPos = Vector3.Lerp(startPoint, directionTransform.localPosition, enteringCL2Curve.Evaluate(t));
			carTransform.localPosition = newPos;

			carTransform.LookAt(directionTransform);

			yield return null;
		}
	}

	IEnumerator TriggerOpponentBlockAttemptOnCL2Exit()
	{
		// The exit starts one second after ammo or health runs out.
		yield return new WaitForSeconds(1.0f);

		float t = 0.0f;

		Vector3 startPoint = carTransform.localPosition;
		Vector3 controlPoint1 = startPoint + new Vector3((startPoint.x < 0.0f) ? -exitingCL2SwingFactor : exitingCL2SwingFactor, 0.0f, exitingCL2TravellingDist/2.0f);
		Vector3 controlPoint2 = startPoint + new Vector3(0.0f, 0.0f, exitingCL2TravellingDist);
		// The curve ends at the player's current x, 5 units past the travelling distance.
		Vector3 endPoint = startPoint + new Vector3(LevelManager.Instance.playerCar.carTransform.localPosition.x - startPoint.x, 0.0f, exitingCL2TravellingDist + 5.0f);

		while(t < 1.0f)
		{
			t += Time.deltaTime * exitingCL2Speed;

			Vector3 newDirection = Utilities.BezierCurve(startPoint, controlPoint1, controlPoint2, endPoint, exitingCL2Curve.Evaluate(t));
			directionTransform.localPosition = newDirection;

			// The car aims 5 units short of the marker, so when the curve ends the car sits
			// exactly 5 behind it.
			Vector3 newPos = Vector3.Lerp(startPoint, directionTransform.localPosition - new Vector3(0.0f, 0.0f, 5.0f), exitingCL2Curve.Evaluate(t));
			carTransform.localPosition = newPos;

			carTransform.LookAt(directionTransform);

			yield return null;
		}

		ActivateFullStopAnimation(true);

		//Wait for hero to trigger full stop during this time
		Vector3 currentPos = carTransform.localPosition;
		t = 0.0f;
		while(t < 1.0f)
		{
			// This uses the entry speed; at 0.25 the move back takes about 4 seconds.
			t += Time.deltaTime * enteringCL2Speed;

			// The car and marker move together back to the z where the car entered, keeping their
			// current x.
			Vector3 targetPos = Vector3.Lerp(currentPos, new Vector3(currentPos.x, 0.0f, cachedPosOnCL2Enter.z), exitingCL2Curve.Evaluate(t));
			directionTransform.localPosition = targetPos;
			carTransform.localPosition = targetPos;

			yield return null;
		}

		// The full-stop props stay active for 4.5 more seconds before they are switched off.
		yield return new WaitForSeconds(4.5f);

		ActivateFullStopAnimation(false);
	}

	/// <summary>
	/// Only these three heroes have props, at indexes 0 to 2; any other hero does nothing. The sign
	/// trigger fires when switching on and again when switching off.
	/// </summary>
	void ActivateFullStopAnimation(bool activate)
	{
		switch(ConflictManager.Instance.superHero)
		{
			case SuperHero.Batman:
				animationManager.ActivateFullStop(activate, 1);
				heroFullStopPropAnimators[0].SetTrigger(showSignHash);
			break;
			
			case SuperHero.TheFlash:
				animationManager.ActivateFullStop(activate, 1);
				heroFullStopPropAnimators[1].SetTrigger(showSignHash);
			break;
			
			case SuperHero.Robin:
				animationManager.ActivateFullStop(activate, 1);
				heroFullStopPropAnimators[2].SetTrigger(showSignHash);
			break;
		}
	}
	void SideSwingHandler()
	{
		// Only x values between -1 and 1 change the target angle. For example, a sideSwingMaxAngle
		// of 30 and x = 0.5 give 15 degrees.
		currentAngle = sideSwingMaxAngle * Mathf.Clamp(carPosition.x, -1.0f, 1.0f);
		drivingRotation = Mathf.MoveTowards(drivingRotation, currentAngle, sideSwingCatchUpSpeed * Time.deltaTime);

		float diff = currentAngle - drivingRotation;
		float diffSign = Mathf.Sign(diff);
		float diffAbs = Mathf.Abs(diff);

		if(diffAbs > sideSwingRotThreshold)
		{
			// The tilt comes from how far drivingRotation lags its target. For example, a lag of
			// 28 with threshold 5 and factor 0.8 gives (28 - 5) × 0.8 = 18.4 degrees.
			sideSwingTargetAngle = (diffAbs - sideSwingRotThreshold) * diffSign * sideSwingAngleFactor;
		}
		else
		{
			sideSwingTargetAngle = 0.0f;
		}

		// The tilt is applied as a roll about the car's forward axis, eased in by
		// sideSwingDampening.
		sideSwingAngle = Mathf.Lerp(sideSwingAngle, sideSwingTargetAngle, Time.deltaTime * sideSwingDampening);
		carSideSwingTransform.localRotation = Quaternion.AngleAxis(sideSwingAngle, Vector3.forward);
	}


	void OnHitAnimationComplete()
	{
		if(animationManager.IsHitAnimationDone == true)
		{
			// The flag is cleared here so that each finished hit animation starts exactly one
			// wobble.
			animationManager.IsHitAnimationDone = false;
			Wobble();
		}
	}

	public void Wobble()
	{
		wobble = true;
		wobbleTime = 0.0f;
		// The number of wobbles depends on the current rage level.
		numOfWobbles = rageLevelsWobbleNums[wobbleNumsRageIndex];
		// The first swing goes left or right with equal chance.
		wobbleStartAngle = (Random.value > 0.5f)? -wobbleInitialAngle: wobbleInitialAngle;
	}

	void WobbleHandler()
	{
		if(wobble == true)
		{
			// A wobble lasts 1/wobbleSpeed seconds.
			wobbleTime += Time.deltaTime * wobbleSpeed;
			if(wobbleTime > 1.0f)
			{
				wobbleTime = 1.0f;
				wobble = false;
			}

			// The sine gives numOfWobbles half-swings, and (1 minus the curve value) fades them
			// out. For example, with 3 wobbles and a curve value of 0.5, sin(1.5π) = -1, so the
			// angle is -0.5 times the start angle.
			float wobbleTimeCurve = wobbleRageCurve.Evaluate(wobbleTime * wobbleTime);
			wobbleAngle = (Mathf.Sin(Mathf.PI * wobbleTimeCurve * numOfWobbles) * wobbleStartAngle) * (1.0f - wobbleTimeCurve);
			
			if(wobble == false)
			{
				// The last step is forced to exactly 0, so the rotation settles flat.
				wobbleAngle = 0.0f;
			}
		}

		// The rotation is applied every frame; once a wobble ends, the angle stays at 0.
		wobbleTransform.localRotation = Quaternion.AngleAxis(wobbleAngle, Vector3.forward);
	}

	/// <summary>
	/// Puts the car back at its position from Awake and resets the CL2 flags, so the next showdown
	/// enters again.
	/// </summary>
	public void DoReset()
	{
		cachedTransform.position = originalPos;
		cachedTransform.rotation = Quaternion.identity;
		carTransform.localRotation = Quaternion.identity;

		carPosition.z = maxZ;

		rageLevel = 1;
		canEnterCL2 = true;
		canExitCL2 = false;
	}

}
