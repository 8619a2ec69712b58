/*
 * Runs a collectible placed in a level. On each reset it asks the level content for its kind (stud
 * cloud, ammo or blueprint) and shows only the matching child visuals. While it has not been
 * collected, each update bobs it, spins ammo pickups and turns the glow toward the chase camera.
 * When the player touches it, it plays a sound, flies toward the player's car while shrinking, and
 * then reports ammo or blueprint collection to LevelManager. RegisterActionMethods must run before
 * DoReset, because SetupPickupType reads the stored level content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pickup : ContentElement {

    [Header("Pickup movement")]
    public Transform bobbingTransform;
    public Transform rotationTransform;
    public Transform glowRootTransform;
    /// <summary>
    /// Bobbing height in local units; the offset swings between plus and minus this value.
    /// </summary>
    public float bobbingAmplitude;
    /// <summary>
    /// Multiplies Time.time inside Mathf.Sin, so it is an angular speed in radians per second.
    /// </summary>
    public float bobbingFrequence;
    public float rotatingDegreesPreSecond;

    [Header("Pickup types")]
    public GameObject cloudOfStuds;
    public PickupAmmo[] ammoTypes;
    public PickupBlueprint[] blueprints;

    public bool ammoOnly;

    // Properties
    private PickupType pickupType;
    public PickupType PickupType {
        get { return pickupType; }
        set {
            pickupType = value;
        }
    }

    private BlueprintType blueprintType;
    public BlueprintType BlueprintType {
        get { return blueprintType; }
        set {
            blueprintType = value;
        }
    }

    private CharacterName relatedCharacter;
    public CharacterName RelatedCharacter {
        get { return relatedCharacter; }
        set {
            relatedCharacter = value;
        }
    }

    /// <summary>
    /// Set on the first player contact so that later triggers are ignored and the idle motion
    /// stops; only DoReset clears it.
    /// </summary>
    private bool hasBeenPickedUp;

    // References
    private LevelContent levelContent;

    // Misc
    private Vector3 position = Vector3.zero;
    private Vector3 up = Vector3.up;

    private void OnDrawGizmos() {
        Color color = new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, 0.5f);
        Gizmos.color = color;
        Gizmos.DrawSphere(transform.position, 1.0f);
    }

    /// <summary>
    /// RelatedCharacter is only replaced for ammo, so other kinds keep whatever value they had. The
    /// blueprint type is copied from LevelManager for every kind.
    /// </summary>
    public void SetupPickupType() {
        pickupType = levelContent.GetPickupType();

        if (pickupType == PickupType.Ammo) {
            if (!ConflictManager.Instance.playingAsVillain) {
                relatedCharacter = Utilities.ConvertCharacterTo(ConflictManager.Instance.superHero);
            } else {
                relatedCharacter = Utilities.ConvertCharacterTo(ConflictManager.Instance.villain);
            }
        }

        blueprintType = LevelManager.Instance.CurrentBlueprintTypeToUnlock;

        SetupPickup();
    }

    void DoUpdate() {
        if (!hasBeenPickedUp) {
            // For example, amplitude 0.5 and frequence 2 at Time.time = π/4 give sin(π/2) × 0.5 =
            // 0.5.
            position.y = Mathf.Sin(Time.time * bobbingFrequence) * bobbingAmplitude;
            bobbingTransform.localPosition = position;

            if (pickupType == PickupType.Ammo) {
                rotationTransform.Rotate(up, rotatingDegreesPreSecond * Time.deltaTime);
            }


            glowRootTransform.LookAt(ChaseCamera.Instance.Position);
        }
    }

    void OnTriggerEnter(Collider other) {
        // A cloud pickup is only flagged here and never animated or counted; SetupPickup also
        // disables its collider.
        if (!hasBeenPickedUp && other.tag.Equals("Player")) {
            hasBeenPickedUp = true;

            switch (pickupType) {
                case PickupType.Ammo:
                    AudioController.Instance.PlayAudio(SfxCategory.Collisions, 8);
                    break;

                case PickupType.Blueprint:
                    AudioController.Instance.PlayAudio(SfxCategory.Collisions, 9);
                    break;
            }

            if (pickupType != PickupType.Cloud) {
                StartCoroutine(Collect());
            }
        }
    }

    IEnumerator Collect() {
        // The flight starts one unit offset on each axis from the bobbing object.
        Vector3 currentPos = bobbingTransform.transform.position + Vector3.one;
        Vector3 currentScale = transform.localScale;

        // A random point five units away makes each pickup curve along a different path.
        Vector3 randomPosition = currentPos + Random.onUnitSphere * 5;

        float t = 0;
        do {
            // t grows by twice the frame time, so the flight lasts about half a second. t can pass
            // 1 on the last frame, but Vector3.Lerp clamps it.
            t += Time.deltaTime * 2;

            // The two nested lerps bend the path. At t = 0.5 the inner point lies halfway between
            // the random point and the car, and the object sits halfway between the start and that
            // point.
            bobbingTransform.transform.position = Vector3.Lerp(currentPos, Vector3.Lerp(randomPosition, LevelManager.Instance.playerCar.carTransform.localPosition, t), t);
            bobbingTransform.localScale = Vector3.Lerp(currentScale, Vector3.zero, t);

            yield return null;
        } while (t < 1);


        // Collection is reported only after the flight ends.
        if (pickupType == PickupType.Ammo) {
            LevelManager.Instance.AmmoCollected();
        }

        else if (pickupType == PickupType.Blueprint) {
            LevelManager.Instance.BlueprintCollected();
        }
    }

    void SetupPickup() {
        if (pickupType == PickupType.Cloud) {
            cloudOfStuds.SetActive(true);
            GetComponent<SphereCollider>().enabled = false;
        }

        else if (pickupType == PickupType.Ammo) {
            for (int i = 0; i < ammoTypes.Length; i++) {
                ammoTypes[i].SetActive(ammoTypes[i].characterRelation == relatedCharacter);
            }
        }

        else if (pickupType == PickupType.Blueprint) {
            // For ComingSoon, show the blueprint tied to the character being unlocked. Otherwise,
            // show only character-neutral (None) blueprints of the current type.
            if (LevelManager.Instance.CurrentBlueprintTypeToUnlock == BlueprintType.ComingSoon) {
                for (int i = 0; i < blueprints.Length; i++) {
                    blueprints[i].SetActive(blueprints[i].characterRelation == LevelManager.Instance.CurrentCharacterToUnlock && blueprints[i].blueprintType == blueprintType);
                }
            }

            else {
                for (int i = 0; i < blueprints.Length; i++) {
                    blueprints[i].SetActive(blueprints[i].characterRelation == CharacterName.None && blueprints[i].blueprintType == blueprintType);
                }
            }
        }
    }


    #region ContentElement
    /// <summary>
    /// Restores scale, rotation, the flag and the collider, since a cloud pickup disables its
    /// collider. It hides every visual and then chooses a new kind.
    /// </summary>
    public override void DoReset() {
        bobbingTransform.localScale = Vector3.one;
        position = Vector3.zero;
        rotationTransform.localRotation = Quaternion.identity;
        hasBeenPickedUp = false;
        cloudOfStuds.SetActive(false);
        GetComponent<SphereCollider>().enabled = true;

        for (int i = 0; i < ammoTypes.Length; i++) {
            ammoTypes[i].SetActive(false);
        }

        for (int i = 0; i < blueprints.Length; i++) {
            blueprints[i].SetActive(false);
        }

        SetupPickupType();
    }

    public override void RegisterActionMethods(LevelContent levelContent) {
        // Stored here because DoReset needs it when it calls SetupPickupType.
        this.levelContent = levelContent;

        levelContent.RegisterDoUpdate(DoUpdate);
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent) {
        levelContent.UnregisterDoUpdate(DoUpdate);
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
