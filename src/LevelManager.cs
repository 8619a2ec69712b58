/*
 * Runs a scrolling chase level as a Unity singleton. It owns a chain of level segments that move
 * toward the camera, the car's speed and acceleration, the shader bend offsets, the pickup
 * counters and the chase/showdown game state. Initialize sets up lighting, characters and
 * locations, then SetupLevel builds a three-segment chain and resets the counters. DoUpdate is not
 * a Unity message and runs only when another object calls it each frame; it scrolls and recycles
 * segments, advances CL1Progress and starts transitions. Hits and pickups arrive through public
 * methods that change counters and target speed, and subscribers learn of showdown entry and exit
 * through the CL2 delegates.
 */
using System;
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour
{
	#region Singleton instance
	/// <summary>
	/// Set by the first Awake to run; any later LevelManager destroys its own GameObject instead.
	/// </summary>
	static LevelManager instance;
	public static LevelManager Instance
	{
		get { return instance; }
	}
	#endregion

	public PlayerCar playerCar;
	public VillainCar villainCar;
	public SteeringWheel steeringWheel;

	/// <summary>
	/// SetupLevel searches this array by locationType, and Initialize calls Initialize on every
	/// entry.
	/// </summary>
	public Location[] locations;
	public ContentSequence tutorial;
	public LevelSegment[] cinematicLevelSegments;
	/// <summary>
	/// The number of new chase segments that must pass before SetupContentPickups turns one
	/// advanced pickup slot into a blueprint.
	/// </summary>
	public int blueprintInContentSpawnRate;

	private Location currentLocation;

	/// <summary>
	/// The segments form a linked list through nextSegment. Each segment is parented to the
	/// previous one at its hook, so moving headSegment alone moves the whole chain.
	/// </summary>
	private LevelSegment headSegment;
	private LevelSegment tailSegment;
	private int showdownsCount = 0;

	public float carAcceleration;
	public float carSpinDeceleration;
	private float acceleration;
	public float topSpeed;
	public float currentTopSpeed;

	public float targetSpeed;
	private float speed;
	public float Speed
	{
		get { return speed; }
	}

	/// <summary>
	/// Equals 1 at topSpeed and 0 at rest; it scales both the skybox turn and the CL1 progress
	/// rate.
	/// </summary>
	public float NormalizedSpeed
	{
		get { return speed / topSpeed; }
	}
	private float speedBoostStrength;

	public float minBend;
	public float maxBend;
	public float minBendStart;
	/// <summary>
	/// baseOffset is the sum of the bends already passed. In offsets, x is the current bend and y
	/// the distance to it, while z is the queued bend and w the distance to that one. Both values
	/// are pushed to every bend material.
	/// </summary>
	private float baseOffset = 0;
	private Vector4 offsets = Vector4.zero;
	/// <summary>
	/// Alternates in NewBend: when true, the next queued bend is the negation of the previous one,
	/// so the road swings back.
	/// </summary>
	private bool secondBendIsATurn = false;
	public Material[] bendMaterials;

	private bool speedEffectInProgress;
	public bool SpeedEffectActive
	{
		get { return speedEffectInProgress; }
	}
	public float speedBoostDuration;
	/// <summary>
	/// Set to 1 / speedBoostDuration, so speedBoostT reaches 1 after speedBoostDuration seconds.
	/// </summary>
	private float speedBoostPace;
	public Mesh boostPadMesh;
	/// <summary>
	/// Copied from the mesh in Awake; DoUpdate rewrites the alpha of the first 24 entries each
	/// frame and writes them back.
	/// </summary>
	private Color[] boostPadColors;
	public float rampMaxEntryHeight;
	public AnimationCurve speedBoostCurve;
	public float shakeMagnitudeOnSolidObstacleHit;
	public LevelContent showdownTriggerContent;
	private SecondaryScenerySegment secondaryScenerySegmentHead;

	#region speed boost effects variables
	/// <summary>
	/// Runs from 0 to 1 over a boost; ObstacleHit lifts it to at least 0.9 so that a running boost
	/// ends soon.
	/// </summary>
	private float speedBoostT;
	#endregion
	
	#region game counters and variables
	public int playerStartHealth = 3;
	public int opponentStartHealth = 3;
	public int ammoGainAmountOnCL2Enter = 3;
	public int opponentHitStudDrop = 5;
	public int ammoValue = 5;
	public int onHitStudPunish = 100;
	private int playerHealth;
	private int opponentHealth;
	private int studsCount;
	private int ammoCount;
	private int blueprintCount;
	private int contentSegmentsSinceLastBlueprint = 0;
	public int[] studValues;
	/// <summary>
	/// Holds the studs the player had when a penalty emptied the count, so the scattered loss shows
	/// what was actually held.
	/// </summary>
	private int remainingStuds;
	
	public int PlayerHealth
	{
		get { return playerHealth; }
		// Negative values are stored as 0, so the PlayerHealth == 0 check in PlayerHitByOpponent
		// fires once health runs out.
		set { if (value < 0) { playerHealth = 0; } else { playerHealth = value; } }
	}
	
	public int OpponentHealth
	{
		get { return opponentHealth; }
		set { if (value < 0) { opponentHealth = 0; } else { opponentHealth = value; } }
	}


	public int StudsCount
	{
		get { return studsCount; }
		// A total of 0 or less is floored at 0. The amount the player actually held is kept in
		// remainingStuds, so ObstacleHit can scatter only that many studs instead of the full
		// penalty. remainingStuds is only updated on this path.
		set { if (value <= 0) { remainingStuds = studsCount; studsCount = 0; } else { studsCount = value; } }
	}


	public int AmmoCount
	{
		get { return ammoCount; }
		set { ammoCount = (value < 0) ? 0 : value; }
	}

	private CharacterName currentCharacterToUnlock;
	private BlueprintType currentBlueprintTypeToUnlock;

	public CharacterName CurrentCharacterToUnlock
	{
		get { return currentCharacterToUnlock; }
		set { currentCharacterToUnlock = value; }
	}

	public BlueprintType CurrentBlueprintTypeToUnlock
	{
		get { return currentBlueprintTypeToUnlock; }
		set { currentBlueprintTypeToUnlock = value; }
	}

	public int BlueprintCount
	{
		get { return blueprintCount; }
		set
		{
			// If the persisted total plus the new value is above the unlock requirement, the write
			// is dropped and the old count stays. Otherwise the value is clamped to 0 through the
			// requirement. Example: with 10 needed, a total of 8 and a count of 2, setting 3 gives
			// 11, so the count stays 2.
			if (GameManager.Instance.TotalBlueprintCount + value <= UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
			{
				if (value < 0)
				{
					blueprintCount = 0;
				}
				else if (value > UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
				{
					blueprintCount = UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock;
				}
				else
				{
					blueprintCount = value;
				}
			}
		}
	}
	#endregion

	#region game state
	public GameState gameState;
	/// <summary>
	/// Set once CL1Progress reaches 1; NewLevelSegment uses it to pick showdown content and then
	/// clears it.
	/// </summary>
	private bool makeTransitionToShowdown = false;

	/// <summary>
	/// These delegates are invoked without a null check in MakeTransition and OpponentHitByPlayer,
	/// so a handler must be registered before those calls.
	/// </summary>
	private Action onCL2Enter;
	private Action onCL2Exit;
	
	private int playerMissCount;
	public int PlayerMissCount
	{
		get { return playerMissCount; }
		set { playerMissCount = value; }
	}
	
	private int opponentMissCount;
	public int OpponentMissCount
	{
		get { return opponentMissCount; }
		set { opponentMissCount = value; }
	}

	public int ShowdownsCount
	{
		get { return showdownsCount; }
	}

	#region CL1 Progression
	public float CL1PreShowdownBaseDuration;
	public float CL1PostShowdownBaseDuration;
	public float CL1Progress;
	/// <summary>
	/// Progress per second at top speed with no modifiers. Example: a pre-showdown duration of 60
	/// gives 1/60, so progress reaches 1 after 60 seconds.
	/// </summary>
	private float CL1BaseProgressRate;
	private float speedBoostProgressModifier;
	private float slowZoneProgressModifier;

	public float speedBoostProgressRateModifier;
	#endregion

	#endregion

	#region ugliness
	[Header("ugliness")]
	public AttackButtonGUI attackButtonGui;
	// just because of time constraints and menu stuff I had to do this
	public Material SkyboxMaterial;
	#endregion

	#region Animations
	/// <summary>
	/// Only z is written: the negative distance moved this frame.
	/// </summary>
	private Vector3 worldTranslationVector = Vector3.zero;
	public float boostPadAnimationSpeed = 10.0f;
	[Range(0.1f, 10.0f)]
	public float animationFactor = 4.0f;
	#endregion


	Action FlyingObstaclesDoUpdate;

	/// <summary>
	/// Grows by baseOffset each frame, so the sky turns only once bends have built up, and it turns
	/// in the direction of the road.
	/// </summary>
	float skyboxRotation = 0;

	public float skyboxRotationMultiplier;

	/// <summary>
	/// speedBoostPace and boostPadColors are set here, so speedBoostDuration and boostPadMesh must
	/// be assigned before the scene loads.
	/// </summary>
	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
		
		speedBoostPace = 1 / speedBoostDuration;
		boostPadColors = boostPadMesh.colors;
	}

	/// <summary>
	/// Set by TransitionPointReached; DoUpdate clears it once the villain car can start the
	/// showdown.
	/// </summary>
	bool transitionPointReached = false;
	/// <summary>
	/// Characters are chosen and every location is initialized before SetupLevel picks and resets
	/// the current location.
	/// </summary>
	public void Initialize()
	{
		// Sets up the lighting. 
		LightingManager.Instance.SetupLighting(ConflictManager.Instance.location);

		SetupCharacters();
		foreach (Location location in locations)
		{
			location.Initialize();
		}
		SetupLevel(ConflictManager.Instance.location);
		UIPickupManager.Instance.Setup();
		TutorialManager.Instance.Init();
	}

	#region environment
	public void RegisterOnCL2Enter(Action doCL2Enter)
	{
		onCL2Enter += doCL2Enter;
	}

	public void RegisterOnCL2Exit(Action doCL2Exit)
	{
		onCL2Exit += doCL2Exit;
	}

	public void UnRegisterOnCL2Enter(Action doCL2Enter)
	{
		onCL2Enter -= doCL2Enter;
	}

	public void UnRegisterOnCL2Exit(Action doCL2Exit)
	{
		onCL2Exit -= doCL2Exit;
	}

	private Action onReset;
	public void RegisterOnReset(Action doReset)
	{
		onReset += doReset;
	}


	/// <summary>
	/// Resets health and progress, picks the location and builds a chain of cinematic segment,
	/// first segment and tail. It then resets the shared counters, randomizes the first two bends
	/// and notifies onReset, which is invoked directly and must have a handler.
	/// </summary>
	public void SetupLevel(LocationType location)
	{
		SetupNextUnlocks();

		playerHealth = playerStartHealth;
		opponentHealth = opponentStartHealth;
		CL1Progress = 0;
		CL1BaseProgressRate = 1f / CL1PreShowdownBaseDuration;
		speedBoostProgressModifier = 1f;
		speed = topSpeed;
		transitionPointReached = false;
		slowZoneProgressModifier = 1;

		// pick and setup location
		if (currentLocation == null || currentLocation.locationType != location)
		{
			currentLocation = null;
			for (int i = 0; i < locations.Length; i++)
			{
				if (locations[i].locationType == location)
				{
					currentLocation = locations[i];
					break;
				}
			}
		}
		currentLocation.DoReset();

		// Setup content
		if (!PersistedData.Instance.TutorialCL1ContentShown)
		{
			tutorial.Initialize(FreeTutorialContentSequence);
		}

		// The cinematic segment becomes the head, so it is the first to scroll past and be
		// recycled.
		headSegment = CinematicManager.Instance.CurrentCinematicSegment;

		LevelContent contentHead = PersistedData.Instance.TutorialCL1ContentShown ? currentLocation.NewLevelContent(true, false) : tutorial.NewLevelContent();
		LevelSegment segmentHead = currentLocation.NewLevelSegment(true);
		// Parenting with worldPositionStays false plus a zero local position puts the content at
		// the segment's origin.
		contentHead.CachedTransform.SetParent(segmentHead.cachedTransform, false);
		contentHead.CachedTransform.localPosition = Vector3.zero;
		contentHead.OnDoReset();
		SetupContentPickups(contentHead);
		segmentHead.content = contentHead;

		LevelContent contentTail = PersistedData.Instance.TutorialCL1ContentShown ? currentLocation.NewLevelContent(true, false) : tutorial.NewLevelContent();

		tailSegment = currentLocation.NewLevelSegment(true);
		contentTail.CachedTransform.SetParent(tailSegment.cachedTransform, false);
		contentTail.CachedTransform.localPosition = Vector3.zero;
		contentTail.OnDoReset();
		SetupContentPickups(contentTail);
		tailSegment.content = contentTail;

		headSegment.nextSegment = segmentHead;
		segmentHead.cachedTransform.SetParent(headSegment.cachedTransform, false);
		segmentHead.cachedTransform.localPosition = headSegment.hook.localPosition;

		segmentHead.nextSegment = tailSegment;
		tailSegment.cachedTransform.SetParent(segmentHead.cachedTransform, false);
		tailSegment.cachedTransform.localPosition = segmentHead.hook.localPosition;

		// Setup of secondary scenery
		if (currentLocation.secondaryScenerySegments.Length > 0)
		{
			secondaryScenerySegmentHead = currentLocation.secondaryScenerySegments[0];
			secondaryScenerySegmentHead.cachedTransform.SetParent(null, false);
			secondaryScenerySegmentHead.cachedTransform.localPosition = new Vector3(0, 0, 120);
			secondaryScenerySegmentHead.nextSegment = currentLocation.secondaryScenerySegments[1];
			secondaryScenerySegmentHead.nextSegment.cachedTransform.SetParent(secondaryScenerySegmentHead.cachedTransform, false);
			secondaryScenerySegmentHead.nextSegment.cachedTransform.localPosition = secondaryScenerySegmentHead.hook.localPosition;
		}
		else
		{
			secondaryScenerySegmentHead = null;
		}

		DoReset();

		// Setup environment bend
		offsets.x = UnityEngine.Random.Range(minBend, maxBend) * ((UnityEngine.Random.value < 0.5f) ? -1 : 1);
		offsets.z = -offsets.x;
		offsets.y = UnityEngine.Random.Range(minBendStart, minBendStart + 80);
		offsets.w = UnityEngine.Random.Range(offsets.y + 10, offsets.y + 80);

		onReset();

		if (!PersistedData.Instance.TutorialCL1ContentShown)
		{
			// While the tutorial runs, the counter starts full, so the next content with advanced
			// pickups gets a blueprint.
			contentSegmentsSinceLastBlueprint = blueprintInContentSpawnRate;
		}

		playerCar.DoReset();
		villainCar.DoReset();
	}

	public void DoUpdate() {
		skyboxRotation += baseOffset * Time.deltaTime * skyboxRotationMultiplier * NormalizedSpeed;
		LightingManager.Instance.CurrentLightingSetup.skyboxMaterial.SetFloat("_Rotation", skyboxRotation);

		if (gameState == GameState.Chase)
		{
			// Example: a rate of 1/60 at top speed with both modifiers at 1 adds 1/3600 per frame
			// at 60 fps. A slow-zone modifier of 0 freezes progress entirely.
			CL1Progress += CL1BaseProgressRate * Time.deltaTime * speedBoostProgressModifier * slowZoneProgressModifier * NormalizedSpeed;
			if (CL1Progress > 1)
			{
				CL1Progress = 1;
			}
			// After the clamp above, any overshoot lands exactly on 1, so this check is reached.
			if (CL1Progress == 1)
			{
				makeTransitionToShowdown = true;
			}
			villainCar.SetProgress(CL1Progress);
		}

		if (speed != 0)
		{
			AudioController.Instance.PlayAudio(SfxCategory.Car,(int)CarSounds.LoopingEngine);
		}

		if (speed != targetSpeed)
		{
			// MoveTowards never overshoots targetSpeed; the camera's z is updated only while the
			// speed is changing.
			speed = Mathf.MoveTowards(speed, targetSpeed, acceleration * Time.deltaTime);
			ChaseCamera.Instance.UpdateCameraZPosition(NormalizedSpeed);
		}

		// A stop from a spin-out sets the target back to currentTopSpeed at normal acceleration.
		// In TransitionToChase state, this stop is what completes the return to the chase.
		if (speed == 0)
		{
			targetSpeed = currentTopSpeed;
			acceleration = carAcceleration;
			if (gameState == GameState.TransitionToChase)
			{
				MakeTransition(TransitionType.ShowdownToChase);
			}
		}

        	if (slowZoneProgressModifier < 1)
		{
			// If eveything goes slow, as if we moved into slow motion
			ChaseCamera.Instance.UpdateCameraShakeBasedOnCurve(Time.time%1f);
		}

		worldTranslationVector.z = -speed * Time.deltaTime;
		if (headSegment != null)
		{
			headSegment.cachedTransform.localPosition += worldTranslationVector;
			// The head is recycled once its world z passes -84; the rest of the chain follows
			// because it is parented to the head.
			if (headSegment.cachedTransform.position.z < -84)
			{
				NewLevelSegment();
			}
		}

        	if (secondaryScenerySegmentHead != null)
		{
			secondaryScenerySegmentHead.cachedTransform.localPosition += worldTranslationVector;
			// The passed scenery segment is moved behind the other one. The new head is detached
			// with its world position kept, and the released segment is hung on its hook.
			if (secondaryScenerySegmentHead.cachedTransform.position.z < -104 - 60)
			{
				SecondaryScenerySegment releasedSegment = secondaryScenerySegmentHead;
				secondaryScenerySegmentHead = secondaryScenerySegmentHead.nextSegment;
				secondaryScenerySegmentHead.cachedTransform.SetParent(null, true);

				releasedSegment.cachedTransform.SetParent(secondaryScenerySegmentHead.cachedTransform, false);
				releasedSegment.cachedTransform.localPosition = secondaryScenerySegmentHead.hook.localPosition;
				secondaryScenerySegmentHead.nextSegment = releasedSegment;
			}
		}

		headSegment.DoUpdate();

		// The bend distances count down with travel. When y drops below 0 the car has reached the
		// current bend, and NewBend moves the queue forward.
		float negativeZTraversal = Time.deltaTime * speed;
		offsets.y -= negativeZTraversal;
		offsets.w -= negativeZTraversal;
		if (offsets.y < 0)
		{
			NewBend();
		}
		UpdateBendOffsets();

		playerCar.DoUpdate();
		villainCar.DoUpdate();

		float value;
        // set speed boost color speed
		for (int j = 0; j < 4; j++)
		{
			value = Mathf.Abs(Mathf.Sin(Time.time * boostPadAnimationSpeed + Mathf.PI / animationFactor * j));
			for (int i = 0; i < 6; i++)
			{
				boostPadColors[j * 6 + i].a = value;
			}
		}
		boostPadMesh.colors = boostPadColors;

		// Both flags must be set. The bonus ammo is granted before the CL2 enter handlers run.
		if (transitionPointReached && villainCar.CanTransitionToShowdown)
		{
			transitionPointReached = false;
			AmmoCollected(ammoGainAmountOnCL2Enter);
			MakeTransition(TransitionType.ChaseToShowdown);
		}

		HealthGUIManager.Instance.DoUpdate();

		// flying obstacles
		if (FlyingObstaclesDoUpdate != null)
		{
			FlyingObstaclesDoUpdate();
		}
	}

	/// <summary>
	/// Powerups and any other unlockable type give a Hologram blueprint with no character.
	/// </summary>
	void SetupNextUnlocks()
	{
		var nextUnlocable = UnlockManager.Instance.GetNextUnlockable();
		switch (nextUnlocable.unlockableType)
		{
			case UnlockableType.PlayableMicrofig:
				currentCharacterToUnlock = Utilities.ConvertMicroFigTo(nextUnlocable.playableMicrofig);
				currentBlueprintTypeToUnlock = BlueprintType.Character;
				break;
			case UnlockableType.OpponentMicrofig:
				currentCharacterToUnlock = Utilities.ConvertMicroFigTo(nextUnlocable.opponentMicrofig);
				currentBlueprintTypeToUnlock = BlueprintType.Character;
				break;
			case UnlockableType.Powerup:
			default:
				currentCharacterToUnlock = CharacterName.None;
				currentBlueprintTypeToUnlock = BlueprintType.Hologram;
				break;
		}
	}

	/// <summary>
	/// Example: with a rate of 3, a counter of 3 and four slots, the counter resets and a random
	/// slot, say 2, becomes a blueprint. It becomes a stud instead when collected plus total
	/// blueprints already meet the requirement or everything is unlocked. Every other slot becomes
	/// ammo, as does every slot when the counter is below the rate.
	/// </summary>
	void SetupContentPickups(LevelContent content)
	{
		if (content.typeOfAdvancedPickups.Length > 0)
		{
			int blueprintNumber = -1;
			if (contentSegmentsSinceLastBlueprint >= blueprintInContentSpawnRate)
			{
				contentSegmentsSinceLastBlueprint = 0;
				blueprintNumber = UnityEngine.Random.Range(0, content.typeOfAdvancedPickups.Length);
			} 

			for (int i = 0; i < content.typeOfAdvancedPickups.Length; i++)
			{
				if (i != blueprintNumber) 
				{
					content.typeOfAdvancedPickups[i] = PickupType.Ammo;
				} 
				else if (GameManager.Instance.TotalBlueprintCount + instance.blueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock || UnlockManager.Instance.isEverythingUnlocked)
				{
					content.typeOfAdvancedPickups[i] = PickupType.Stud;
				} 
				else
				{
					content.typeOfAdvancedPickups[i] = PickupType.Blueprint;
				}
			}
		}
	}

	/// <summary>
	/// Keeps the chain at three segments. The second segment is detached with its world position
	/// kept, the head is dismissed, and the second one takes its place under this transform. A new
	/// segment is then hung on the tail's hook.
	/// </summary>
	void NewLevelSegment()
	{
		LevelSegment segment = headSegment.nextSegment;
		segment.cachedTransform.SetParent(null, true);
		headSegment.nextSegment = null;

		headSegment.Dismiss();
		headSegment = segment;

		headSegment.cachedTransform.SetParent(transform, true);

		LevelContent newContent = null;
		// New content is made only in the Chase state; other states get empty segments.
		if (gameState == GameState.Chase)
		{
			if (!PersistedData.Instance.TutorialCL1ContentShown)
			{
				if(!tutorial.HasEnded)
				{
					newContent = tutorial.NewLevelContent();
				}
				else
				{
					newContent = currentLocation.NewLevelContent(showdownsCount == 0, makeTransitionToShowdown);
				}
			}
			else
			{
				newContent = currentLocation.NewLevelContent(showdownsCount == 0, makeTransitionToShowdown);
			}
		}

		// The trigger content is placed only when a showdown is pending and the location returned
		// no content. Placing it moves the state to TransitionToShowdown.
		if (makeTransitionToShowdown && newContent == null)
		{
			newContent = showdownTriggerContent;
			makeTransitionToShowdown = false;
			gameState = GameState.TransitionToShowdown;
		}

		LevelSegment newSegment = currentLocation.NewLevelSegment(false);

		if (newContent != null)
		{
			newContent.OnDoReset();
			SetupContentPickups(newContent);
			newContent.CachedTransform.SetParent(newSegment.cachedTransform, false);
			newContent.CachedTransform.localPosition = Vector3.zero;
		}

		newSegment.content = newContent;

		tailSegment.nextSegment = newSegment;
		newSegment.cachedTransform.SetParent(tailSegment.cachedTransform, false);
		newSegment.cachedTransform.localPosition = tailSegment.hook.localPosition;
		tailSegment = newSegment;
		
		// Counts only chase segments and stops at the spawn rate, so the next segment with pickups
		// gets the blueprint.
		if (contentSegmentsSinceLastBlueprint < blueprintInContentSpawnRate && gameState == GameState.Chase)
		{
			contentSegmentsSinceLastBlueprint++;
		}
	}

	/// <summary>
	/// Resets counters, speed targets and bends, but not health, CL1Progress or the segment chain;
	/// SetupLevel handles those.
	/// </summary>
	public void DoReset()
	{
		gameState = GameState.Chase;
		makeTransitionToShowdown = false;
		showdownsCount = 0;
		baseOffset = 0;
		offsets = Vector4.zero;
		secondBendIsATurn = false;
		UpdateBendBaseOffset();
		UpdateBendOffsets();
		studsCount = 0;
		ammoCount = 0;
		blueprintCount = 0;
		acceleration = carAcceleration;
		currentTopSpeed = topSpeed;
		targetSpeed = currentTopSpeed;
		playerMissCount = 0;
		opponentMissCount = 0;
		villainCar.DoReset();
	}

	/// <summary>
	/// Example: baseOffset 0, x -10, z 10, w 40, flag false. The result is baseOffset -10, x 10, y
	/// 40, a new random z, the flag true, and w in the range 160 to 230 because max(160, 50) is
	/// 160. The next call negates z.
	/// </summary>
	void NewBend()
	{
		baseOffset += offsets.x;

		offsets.x = offsets.z;
		offsets.y = offsets.w;
		if (secondBendIsATurn)
		{
			offsets.z = -offsets.z;
			secondBendIsATurn = false;
		}
		else
		{
			offsets.z = UnityEngine.Random.Range(minBend, maxBend) * ((UnityEngine.Random.value < 0.5f) ? -1 : 1);
			secondBendIsATurn = true;
		}
		float startFrom = Mathf.Max(160, offsets.y + 10);
		offsets.w = UnityEngine.Random.Range(startFrom, startFrom + 70);
		UpdateBendBaseOffset();
	}

	void UpdateBendBaseOffset()
	{
		foreach (Material bendMaterial in bendMaterials)
		{
			bendMaterial.SetFloat("_BaseOffset", baseOffset);
		}
	}

	void UpdateBendOffsets()
	{
		foreach (Material bendMaterial in bendMaterials)
		{
			bendMaterial.SetVector("_Offsets", offsets);
		}
	}
	#endregion
	
	#region characters
	/// <summary>
	/// When playing as the villain the roles swap: the villain car gets the hero, the player car
	/// gets the villain, and the villain car's object is hidden.
	/// </summary>
	public void SetupCharacters()
	{
		// Prepare for villain character and hero character switch
		if (ConflictManager.Instance.playingAsVillain)
		{
			villainCar.characterManager.SelectCharacter(ConflictManager.Instance.superHero);
			playerCar.characterManager.SelectCharacter(ConflictManager.Instance.villain);
			villainCar.carTransform.gameObject.SetActive(!ConflictManager.Instance.playingAsVillain);
		}
		else
		{
			villainCar.characterManager.SelectCharacter(ConflictManager.Instance.villain);
			playerCar.characterManager.SelectCharacter(ConflictManager.Instance.superHero);
		}
		attackButtonGui.SetupAttackButtonIcon();
	}

	public void SetCharactersActive(bool value)
	{
		villainCar.characterManager.SetCurrentCharacterActive(value);
		playerCar.characterManager.SetCurrentCharacterActive(value);
	}

	public void DismissCharacters()
	{
		villainCar.characterManager.DismissCharacter();
		playerCar.characterManager.DismissCharacter();
	}

	public void StuntTriggered(int sequenceCount)
	{
		playerCar.animationManager.TriggerStuntAnimation(sequenceCount, StudType.Silver);
		AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.Stunt);
	}
	#endregion

	#region collections
	public void StudCollected(StudType studType)
	{
		// Goes through the StudsCount setter, so its floor at 0 applies here as well.
		StudsCount += studValues[(int)studType];
		UIPickupManager.Instance.CreateStudParticle(StudType.Silver, studValues[0]);
		AudioController.Instance.PlayAudio(SfxCategory.UI,(int)UISounds.ClickOk);
	}

	public void StudsCollected(StudType studType, int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			StudCollected(studType);
		}
	}

	/// <summary>
	/// Adds one unit at a time, so each unit plays its own particle and sound.
	/// </summary>
	public void AmmoCollected(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			AmmoCollected();
		}
	}

	public void AmmoCollected()
	{
		AmmoCount++;
		UIPickupManager.Instance.CreateAmmoParticle();
		AudioController.Instance.PlayAudio(SfxCategory.UI,(int)UISounds.armorLvlUp);
	}

	public void BlueprintCollected()
	{
		BlueprintCount++;
		UIPickupManager.Instance.CreateBlueprintParticle();
		AudioController.Instance.PlayAudio(SfxCategory.UI,(int)UISounds.ClickOk);
		if(!ConflictManager.Instance.playingAsVillain)
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.PowerUp);
		}
		else
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)VillainSounds.PowerUp);
		}
	}
	#endregion

	#region transitions
	public void ResetAllHealth()
	{
		PlayerHealth = playerStartHealth;
		OpponentHealth = opponentStartHealth;
	}

	/// <summary>
	/// A hit resets the opponent's miss streak. Reaching 0 health starts the return to the chase.
	/// </summary>
	public void PlayerHitByOpponent()
	{
		opponentMissCount = 0;
		PlayerHealth--;
		playerCar.animationManager.TriggerHitAnimation();
		HealthGUIManager.Instance.GUISubtractPlayerHealth();
		if (PlayerHealth == 0)
		{
			PrepareTransition(TransitionType.ShowdownToChase);
		}
		AudioController.Instance.PlayAudio(SfxCategory.Collisions,(int)CollisionSounds.ConflictCarHit);
		if(!ConflictManager.Instance.playingAsVillain)
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.HurtSmall_Mouth);
		}
		else
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)VillainSounds.HurtSmall_Mouth);
		}
	}

	public void OpponentHitByPlayer()
	{
		playerMissCount = 0;
		OpponentHealth--;
		StudsCollected(StudType.Silver, opponentHitStudDrop);
		villainCar.OnHitStudLoss(StudType.Silver, opponentHitStudDrop);
		HealthGUIManager.Instance.GUISubtractOpponentHealth();
		villainCar.RageLevel++;
		villainCar.animationManager.TriggerHitAnimation();
		AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)CollisionSounds.VillainCarHitted);
		if(!ConflictManager.Instance.playingAsVillain)
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)VillainSounds.HurtSmall_Mouth);
		}
		else
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.HurtSmall_Mouth);
		}
		// Three segments are dismissed starting from the tail, which matches the three-segment
		// chain that SetupLevel builds and NewLevelSegment keeps. The scenery is dismissed too,
		// and the app then moves to the Cinematic state.
		if (opponentHealth == 0)
		{
			headSegment.nextSegment.nextSegment.Dismiss();
			headSegment.nextSegment.nextSegment = null;
			headSegment.nextSegment.Dismiss();
			headSegment.nextSegment = null;
			headSegment.Dismiss();
			headSegment = null;

			if (secondaryScenerySegmentHead != null)
			{
				secondaryScenerySegmentHead.nextSegment.cachedTransform.SetParent(null, false);
				secondaryScenerySegmentHead.nextSegment.Dismiss();
				secondaryScenerySegmentHead.nextSegment = null;
				secondaryScenerySegmentHead.Dismiss();
				secondaryScenerySegmentHead = null;
			}

			MMFlurry.Instance.GameOver();
			onCL2Exit();
			ChaseCamera.Instance.SetSpeedParticlesActive(false);
			GameManager.Instance.ChangeAppState(AppState.Cinematic);
		}
	}

	public void RegisterFlyingObstacleDoUpdate(Action flyingObstacleDoUpdate)
	{
		FlyingObstaclesDoUpdate += flyingObstacleDoUpdate;
	}

	public void UnregisterFlyingObstacleDoUpdate(Action flyingObstacleDoUpdate)
	{
		FlyingObstaclesDoUpdate -= flyingObstacleDoUpdate;
	}

	/// <summary>
	/// Sets the target speed to 0 at spin deceleration; once speed reaches 0, DoUpdate sends the
	/// car back toward currentTopSpeed.
	/// </summary>
	public void ObstacleHit(float obstacleCenterX)
	{
		playerCar.ObstacleHit(obstacleCenterX);
		targetSpeed = 0;
		acceleration = carSpinDeceleration;
		if (speedBoostT < 0.9f)
		{
			speedBoostT = 0.9f;
		}
		// The setter must run before OnHitStudLoss, because it fills remainingStuds when the
		// penalty reaches the current total. Example: 60 studs with a penalty of 100 leaves 0
		// studs and remainingStuds of 60.
		StudsCount -= onHitStudPunish;
		UIPickupManager.Instance.GuiStudCount -= onHitStudPunish;
		UIPickupManager.Instance.LoseStudParticle(StudType.Silver, studValues[0], onHitStudPunish);
		playerCar.OnHitStudLoss(StudType.Silver, remainingStuds, studValues[0], onHitStudPunish);
		playerCar.animationManager.TriggerHitAnimation();
		AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)CollisionSounds.CarCrash);
		AudioController.Instance.PlayAudio(ConflictManager.Instance.conflictType,(int)ConflictSounds.Zoom_Tyre_Squeal_All_Done);
		if(!ConflictManager.Instance.playingAsVillain)
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.HurtSmall_Mouth);
		}
		else
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)VillainSounds.HurtSmall_Mouth);
		}
		ChaseCamera.Instance.ShakeCamera(shakeMagnitudeOnSolidObstacleHit);
	}

	public void BoostSpeed()
	{
		// A second request during a boost is ignored, so only one effect coroutine runs at a time.
		if (speedEffectInProgress)
		{
			return;
		}
		AudioController.Instance.PlayAudio(SfxCategory.Car,(int)CarSounds.DriveForward);

		if(!ConflictManager.Instance.playingAsVillain)
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSounds.Power);
		}
		else
		{
			AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)VillainSounds.Power);
		}
		StartCoroutine(SpeedBoostEffect());
	}

	/// <summary>
	/// Example: a duration of 2 seconds gives a pace of 0.5, so about 120 frames at 60 fps. The
	/// progress modifier follows the curve between 1 and speedBoostProgressRateModifier and keeps
	/// the curve's value at t = 1 when the loop ends.
	/// </summary>
	IEnumerator SpeedBoostEffect()
	{
		speedEffectInProgress = true;
		speedBoostT = 0;
		do
		{
			speedBoostT += speedBoostPace * Time.deltaTime;
			
			if (speedBoostT > 1)
			{
				speedBoostT = 1;
			}
			speedBoostStrength = speedBoostCurve.Evaluate(speedBoostT);


			AudioController.Instance.PlayAudio(SfxCategory.Car,(int)CarSounds.DoppleShortWhoosh);

			ChaseCamera.Instance.SetFOV(speedBoostStrength);
			ChaseCamera.Instance.SetEmissionRate(speedBoostT);
			ChaseCamera.Instance.UpdateCameraShakeBasedOnCurve(speedBoostT);
			speedBoostProgressModifier = Mathf.Lerp(1, speedBoostProgressRateModifier, speedBoostStrength);
			yield return null;
		} while (speedBoostT < 1);
		ChaseCamera.Instance.SetFOV(0);
		ChaseCamera.Instance.SetEmissionRate(1);
		ChaseCamera.Instance.ResetParticles();
		speedEffectInProgress = false;
	}

	/// <summary>
	/// Example: 0.5 with a topSpeed of 40 gives 20. The target changes only while it is above 0, so
	/// a spin-out finishes first. Any value below 1 sets the progress modifier to 0, which halts
	/// CL1Progress.
	/// </summary>
	public void SetSpeedPercentage(float percentage)
	{
		currentTopSpeed = Mathf.Clamp01(percentage) * topSpeed;
		if (targetSpeed > 0)
		{
			targetSpeed = currentTopSpeed;
		}
        slowZoneProgressModifier = percentage < 1 ? 0 : 1;
	}
	
	public void MakeTransition(TransitionType transitionType)
	{
		switch (transitionType)
		{
			case TransitionType.ChaseToShowdown:
				onCL2Enter();
				break;
			case TransitionType.ShowdownToChase:
				onCL2Exit();
				// Only the player's health is restored; the opponent keeps the damage from earlier
				// showdowns.
				playerHealth = playerStartHealth;
				break;
			default:
				break;
		}
	}

	public void TransitionPointReached()
	{
		transitionPointReached = true;
	}

	/// <summary>
	/// For ShowdownToChase, the car stops, fresh content is placed on the tail, and the state
	/// becomes TransitionToChase; DoUpdate completes the switch when speed reaches 0. Example: a
	/// pre duration of 60 and a post duration of 30 restart progress at 0.5 with a rate of 1/30, so
	/// the next showdown is due after 15 seconds.
	/// </summary>
	public void PrepareTransition(TransitionType transitionType)
	{
		
		switch (transitionType)
		{
			case TransitionType.ChaseToShowdown:
				break;
			case TransitionType.ShowdownToChase:
				targetSpeed = 0;
				acceleration = carSpinDeceleration;
				LevelContent cl2ToCL1ContentHead = currentLocation.NewLevelContent(showdownsCount == 0, false);
				cl2ToCL1ContentHead.OnDoReset();
				SetupContentPickups(cl2ToCL1ContentHead);
				cl2ToCL1ContentHead.CachedTransform.SetParent(tailSegment.cachedTransform, false);
				cl2ToCL1ContentHead.CachedTransform.localPosition = Vector3.zero;
				tailSegment.content = cl2ToCL1ContentHead;
				gameState = GameState.TransitionToChase;

				CL1Progress = CL1PostShowdownBaseDuration / CL1PreShowdownBaseDuration;
				villainCar.SetProgress(CL1Progress);
				CL1BaseProgressRate = 1 / CL1PostShowdownBaseDuration;
				break;
			default:
				break;
		}
	}

	public void TransitionComplete()
	{
		// The camera's transition state decides the new state, and each entry into a showdown is
		// counted, which later changes the content NewLevelContent receives.
		gameState = (ChaseCamera.Instance.transitionState == ChaseCamera.TransitionState.CoreLoop2) ? GameState.Showdown : GameState.Chase;
		if (gameState == GameState.Showdown)
		{
			showdownsCount++;
		}
	}
	#endregion

	#region tutorial

	/// <summary>
	/// Passed to the tutorial in SetupLevel; once it runs, new segments take their content from the
	/// location.
	/// </summary>
	public void FreeTutorialContentSequence(ContentSequence contentSequence)
	{
		PersistedData.Instance.TutorialCL1ContentShown = true;
	}
	#endregion

	void OnApplicationPause(bool pauseStatus)
	{
		// Pauses only when the time scale is exactly 1, and only if a PauseInGame object can be
		// found in the scene.
		if (pauseStatus && Time.timeScale == 1)
		{
			PauseInGame pauseInGame = FindObjectOfType<PauseInGame>();
			if (pauseInGame)
			{
				pauseInGame.OnClickActivatePause();
			}
		}
	}
}
