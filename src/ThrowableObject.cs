/*
 * Animates one thrown object. Start plays the throw sounds, copies the flight settings from the
 * ThrowType whose relatedCharacter matches, and starts MoveObject. MoveObject flies the object
 * along an arc. Unless a trigger hit has already counted, it then records a miss for the thrower's
 * side. After that it shows the impact effect, lets the mesh fall away while the object drifts
 * back at level speed, and destroys the object. OnTriggerEnter scores at most one hit: against the
 * Player tag for AI throws and against the Opponent tag otherwise.
 */
using System.Collections;
using UnityEngine;

public class ThrowableObject: MonoBehaviour
{
	public ThrowType[] throwableObjects;
	[HideInInspector] public CharacterName relatedCharacter;
	[HideInInspector] public Vector3 throwDirection;
	[HideInInspector] public CharacterHost characterHost;

	Vector3 onHitMeshOffset;
	Vector3 effectOffset;
	bool effectOnlyOnHit;
	ThrowType currentThrowType;
	float throwSpeed = 3.0f;
	float throwHeightMin = 3.0f;
	float throwHeightMax = 6.0f;
	float throwDistance = 3.0f;
	/// <summary>
	/// Set by the first counted trigger hit; it blocks further hits and makes MoveObject skip miss
	/// scoring.
	/// </summary>
	bool hasBeenHit = false;
	bool rotateObjet;
	Vector3 rotateAxis;
	float rotateSpeed;

	void Start()
	{
		AudioController.Instance.PlayAudio(Utilities.ConvertCharacterTo(relatedCharacter), (int)npActions.throwObject);
		AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxCollision.Collision);

		SetupThrowableObject();
		StartCoroutine(MoveObject());
	}

	void Update()
	{
		// Outside the showdown state the collider is switched off every frame, so the object can
		// no longer score.
		if(LevelManager.Instance.gameState != GameState.Showdown)
		{
			GetComponent<SphereCollider>().enabled = false;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(characterHost == CharacterHost.AI)
		{
			if(hasBeenHit == false && other.tag.Equals("Player"))
			{
				hasBeenHit = true;
				LevelManager.Instance.PlayerHitByOpponent();
			}
		}
		else
		{
			if(hasBeenHit == false && other.tag.Equals("Opponent"))
			{
				hasBeenHit = true;

				// For throws set to show the effect only on a hit, the effect appears here;
				// otherwise MoveObject shows it on landing.
				if(effectOnlyOnHit == true)
				{
					currentThrowType.mesh.transform.localScale = Vector3.zero;
					currentThrowType.effect.transform.position = currentThrowType.effect.transform.position + effectOffset;
					currentThrowType.effect.SetActive(true);
				}

				LevelManager.Instance.OpponentHitByPlayer();
			}
		}
	}

	IEnumerator MoveObject()
	{
		float t = 0.0f;

		Vector3 fromPos = transform.position;
		// This is the arc's middle control point: the throw direction, plus a random height
		// between min and max, plus half the throw distance forward. Forward means +z when
		// throwDirection.z is negative and -z otherwise.
		Vector3 throwHeight = throwDirection + new Vector3(fromPos.x, Random.Range(throwHeightMin, throwHeightMax), fromPos.z + (throwDirection.z < 0.0f ? throwDistance : -throwDistance) / 2.0f);
		Vector3 targetPos = Vector3.zero;

		while(t < 1.0f)
		{
			// t reaches 1 after 1/throwSpeed seconds, for example about 0.33 s at the default
			// speed of 3. Vector3.Lerp clamps t, so overshooting on the last frame lands exactly
			// on the end point.
			t += Time.deltaTime * throwSpeed;

			// The nested lerp traces a quadratic curve from fromPos, through the pull of
			// throwHeight, to a landing point at y = 0 one full throwDistance ahead.
			targetPos = Vector3.Lerp(fromPos, Vector3.Lerp(throwHeight, new Vector3(fromPos.x, 0.0f, throwDirection.z < 0.0f ? fromPos.z + throwDistance : fromPos.z - throwDistance), t), t);

			transform.position = targetPos;

			if(rotateObjet == true && currentThrowType != null)
			{
				currentThrowType.mesh.transform.RotateAround(transform.position, rotateAxis, rotateSpeed);
			}
			yield return null;
		}

		AudioController.Instance.PlayAudio(Utilities.ConvertCharacterTo(relatedCharacter), (int)npActions.throwHit);

		if(hasBeenHit == false)
		{
			// A miss with characterHost at its enum default raises PlayerMissCount; any other host
			// raises OpponentMissCount.
			if(characterHost == default(CharacterHost))
			{
				AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxCollision.Woosh);
				LevelManager.Instance.PlayerMissCount += 1;

				// Every second miss resets the count and plays an ease-off line from the character
				// picked by playingAsVillain.
				if(LevelManager.Instance.PlayerMissCount >= 2)
				{
					LevelManager.Instance.PlayerMissCount = 0;

					if(ConflictManager.Instance.playingAsVillain == false)
					{
						AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)npActions.easeOffMiss);
					}
					else
					{
						AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)npActions.easeOffMiss);
					}
				}

			}
			else
			{
				AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxCollision.Explosion);
				LevelManager.Instance.OpponentMissCount += 1;

				if(LevelManager.Instance.OpponentMissCount >= 2)
				{
					LevelManager.Instance.OpponentMissCount = 0;

					if(ConflictManager.Instance.playingAsVillain == false)
					{
						AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)npActions.easeOffMiss);
					}
					else
					{
						AudioController.Instance.PlayAudio(Utilities.ConvertVillainTo(ConflictManager.Instance.villain), (int)npActions.easeOffMiss);
					}
				}

			}
		}

		if(currentThrowType != null)
		{
			// On landing the mesh is shifted by onHitMeshOffset and laid flat with a random yaw
			// between 25 and 179 degrees.
			currentThrowType.mesh.transform.position = currentThrowType.mesh.transform.position + onHitMeshOffset;
			currentThrowType.mesh.transform.localRotation = Quaternion.Euler(new Vector3(90, Random.Range(25, 180), 0));

			if(effectOnlyOnHit == false)
			{
				currentThrowType.mesh.transform.localScale = Vector3.zero;
				currentThrowType.effect.transform.position = currentThrowType.effect.transform.position + effectOffset;
				currentThrowType.effect.SetActive(true);
			}
		}

		// Without a matching throw type there is no mesh to fall off.
		if(currentThrowType == null)
		{
			Destroy(gameObject);
			yield break;
		}

		// The trail is turned off so it does not streak along the fall-off slide.
		currentThrowType.mesh.GetComponent<TrailRenderer>().enabled = false;

		t = 0.0f;

		Vector3 hitPosition = transform.position;
		// The two branches cancel out in z: adding (x, 0, 6) or subtracting (x, 0, -6) both move
		// the mesh 6 units in +z. Only the sign of the random x differs.
		Vector3 randomPos = new Vector3(Random.Range(-2f, 2f), 0.0f, (throwDirection.z < 0.0f) ? 6f : -6f);
		Vector3 randomHitFalloff = (throwDirection.z < 0.0f) ? currentThrowType.mesh.transform.localPosition + randomPos : currentThrowType.mesh.transform.localPosition - randomPos;

		while(t < 1.0f)
		{
			// The fall-off lasts one second whatever throwSpeed is.
			t += Time.deltaTime;

			// Moving the object back by the level speed keeps it in step with the scrolling world
			// after landing.
			hitPosition.z -= LevelManager.Instance.Speed * Time.deltaTime;

			transform.position = hitPosition;

			// Lerping from the current position each frame, with a growing t, gives an easing
			// slide that reaches the target at t = 1.
			currentThrowType.mesh.transform.localPosition = Vector3.Lerp(currentThrowType.mesh.transform.localPosition, randomHitFalloff, t);
			yield return null;
		}

		Destroy(gameObject);
	}

	void SetupThrowableObject()
	{
		for(int i = 0; i < throwableObjects.Length; i++)
		{
			// The loop does not stop at a match, so if several entries share the character, the
			// last one wins.
			if(throwableObjects[i].relatedCharacter == relatedCharacter)
			{
				currentThrowType = throwableObjects[i];
			}
		}

		if(currentThrowType != null)
		{
			currentThrowType.SetupEffects();
			currentThrowType.mesh.SetActive(true);

			throwSpeed = currentThrowType.throwSpeed;
			throwHeightMin = currentThrowType.throwHeightMin;
			throwHeightMax = currentThrowType.throwHeightMax;
			throwDistance = currentThrowType.throwDistance;
			onHitMeshOffset = currentThrowType.onHitMeshOffset;
			effectOffset = currentThrowType.effectOffset;
			effectOnlyOnHit = currentThrowType.effectOnlyOnHit;
			rotateObjet = currentThrowType.rotateObjet;
			rotateAxis = currentThrowType.rotateAxis;
			rotateSpeed = currentThrowType.rotateSpeed;

			if(characterHost == CharacterHost.AI)
			{
				// AI throws fly 3 units shorter and turn 180 degrees about y, so they travel
				// toward the other side.
				throwDistance = currentThrowType.throwDistance - 3.0f;
				transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
			}
		}
	}
}
