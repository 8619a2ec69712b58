/*
 * Places a blueprint on a target transform, either by sliding it there over several frames or by
 * moving it at once, and shows one of its blueprint child objects chosen by type and character.
 * Another script starts it by setting canMove or moveInstantly. After a slide it sets
 * ChestReward.Instance.chestReceivedBlueprint, which the chest's Update turns into a bump
 * animation.
 */
using UnityEngine;
using System.Collections;

public class BlueprintOnChestReward : MonoBehaviour {

	public CharacterName relatedCharacter;
	public BlueprintType blueprintType;
	public GameObject[] blueprintTypes;
	public Transform targetTransform;
	public bool canMove;
	public bool moveInstantly;

	private void Update () {

		// canMove is checked first, so if both flags are set the slide runs this frame and the
		// instant placement runs on the next frame, because moveInstantly is still true.
		if (canMove == true) {
			canMove = false;

			this.SetupBlueprint ();
			transform.SetParent (this.targetTransform);
			transform.localScale = Vector3.one;

			StartCoroutine (this.Move ());

			// Faces the chest's rotation turned 180 degrees about Y; the coroutine changes only
			// position, so this rotation holds during the slide.
			this.transform.rotation = Quaternion.Euler (ChestReward.Instance.transform.rotation.eulerAngles + new Vector3(0.0f, 180.0f, 0.0f));

		} else if (this.moveInstantly == true) {
			this.moveInstantly = false;

			this.SetupBlueprint ();

			transform.SetParent (this.targetTransform);
			transform.localScale = Vector3.one;

			transform.position = this.targetTransform.position;

			this.transform.rotation = Quaternion.Euler (ChestReward.Instance.transform.rotation.eulerAngles + new Vector3(0.0f, 180.0f, 0.0f));
		}
	}

	private IEnumerator Move () {

		float t = 0.0f;
		Vector3 startPosition = this.transform.position;

		while (t < 1.0f) {
			// At 60 fps t grows by about 0.05 per frame, so the slide takes about 20 frames. Lerp
			// clamps t, so the last step lands exactly on the target, which is read again each
			// frame.
			t += Time.deltaTime * 3.0f;

			this.transform.position = Vector3.Lerp (startPosition, this.targetTransform.position, t);
			yield return null;
		}

		ChestReward.Instance.chestReceivedBlueprint = true;
	}

	private void SetupBlueprint () {

		// Colored blueprints use indices 0 to 5 by character and all other types use index 6, so
		// the array needs at least seven entries; a character missing from the switch shows
		// nothing.
		if (this.blueprintType == BlueprintType.Colored) {
			switch (this.relatedCharacter) {
			case CharacterName.Batman:
				this.blueprintTypes [0].SetActive (true);
				break;

			case CharacterName.TheFlash:
				this.blueprintTypes [1].SetActive (true);
				break;

			case CharacterName.Robin:
				this.blueprintTypes [2].SetActive (true);
				break;

			case CharacterName.Bane:
				this.blueprintTypes [3].SetActive (true);
				break;

			case CharacterName.Catwoman:
				this.blueprintTypes [4].SetActive (true);
				break;

			case CharacterName.CptCold:
				this.blueprintTypes [5].SetActive (true);
				break;
			}
		} else {
			this.blueprintTypes [6].SetActive (true);
		}
	}
}
