/*
 * Runs the pickup HUD: it spawns pooled UIPickup objects, each given a start, a target and two
 * control points, heading for the stud, ammo or blueprint counters, or between OutroRewardManager
 * points on the reward screen, and keeps the shown counts, their text and a scale pop on each
 * change. Setup resets the counts, picks the character whose ammo sprite GetSprite returns and
 * sets the counter icons. Update times how long the ammo and blueprint counters stay shown, and
 * the two ShowHide methods let only one of them be flagged active at a time.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;

/// <summary>
/// Cloud has no case of its own: GetTargetPos gives Vector3.zero for it and GetSprite treats it
/// like Blueprint.
/// </summary>
public enum PickupType
{
    Stud,
    Ammo,
    Blueprint,
    Cloud
}

public class UIPickupManager : MonoBehaviour {
    #region FIELDS
    /// <summary>
    /// Assigned by every Awake, so Instance returns the manager that woke last.
    /// </summary>
    private static UIPickupManager instance;

    /// <summary>
    /// Used only by UpdateSpawnPosition; a null canvasTransform leaves spawnPos unmoved.
    /// </summary>
    public Camera guiCamera;
    public RectTransform canvasTransform;

    [Header("Pickups General Settings")]
    public GameObject pickupPrefab;
    public Transform inGameUIParent;
    /// <summary>
    /// Stud sprites by colour: 0 Blue, 1 Gold, 2 Purple, 3 Silver.
    /// </summary>
    public Sprite[] studTypes;
    /// <summary>
    /// ammoTypes and blueprints share one order, 0 Batman, 1 TheFlash, 2 Robin, 3 Bane, 4 Catwoman,
    /// 5 CptCold; blueprints also needs index 6, used when no character is being unlocked.
    /// </summary>
    public Sprite[] ammoTypes;
    public Sprite[] blueprints;

    [Header("UI Elements")]
    public Transform studCollectedTransform;
    public Image iconStudCollected;
    public Text textStudCollected;
    public Transform ammoCollectedTransform;
    public Image iconAmmoCollected;
    public Text textAmmoCollected;
    public UIShowHide ammoShowHide;
    public Transform blueprintCollectedTransform;
    public Image iconBlueprintCollected;
    public Text textBlueprintCollected;
    public UIShowHide blueprintShowHide;

    [Header("Movement Settings")]
    public Transform targetPosStud;
    public Transform targetPosAmmo;
    public Transform targetPosBlueprint;
    public Transform spawnPos;
    /// <summary>
    /// Used in pairs: 0 and 1 for gained studs, 2 and 3 for ammo, 4 and 5 for blueprints, 6 and 7
    /// for lost studs, so eight entries are needed.
    /// </summary>
    public Transform[] controlPoints;
    public Vector2 spawnPosOffset;
    public float pickupBaseSpeed = 0.25f;
    public float speedMultiplierMin = 0.1f;
    public float speedMultiplierMax = 1f;
    public float curvePointMinX = 25;
    public float curvePointMaxX = 200;
    public float curvePointMinY = 25;
    public float curvePointMaxY = 200;
    public float loseStudsBaseSpeed = 0.1f;
    public float loseStudsSprayFactor = 200f;
    public AnimationCurve pickupMoveCurve;
    public AnimationCurve pickupScaleCurve;
    public float disappearDelay = 1.5f;

    [Header("Show & Hide Blueprint & Ammo GUI")]
    public Transform[] showHidePositions;
    public float showHideSpeed = 5f;
    public float showPopAmount = 100f;
    public AnimationCurve showHideCurve;
    /// <summary>
    /// Seconds per check period in both visibility handlers; a shown counter stays up for at least
    /// one full period.
    /// </summary>
    public float uiCountShowMinTime = 3f;

    public Vector3 maxStudPopSize = new Vector3(2f, 2f, 2f);
    public Vector3 maxAmmoPopSize = new Vector3(2f, 2f, 2f);
    public Vector3 maxBlueprintPopSize = new Vector3(2f, 2f, 2f);
    public float popSpeed = 15f;
    [Header("GUI number pop")]
    public AnimationCurve popTransformCurve;

    private int guiStudCount;
    private int guiAmmoCount;
    private int guiBlueprintCount;
    /// <summary>
    /// Holds the stud count from just before a set to zero or below clamped it to zero. LoseStudParticle
    /// scatters this amount when the counter is empty.
    /// </summary>
    private int guiRemainingStuds;
    /// <summary>
    /// Chooses the ammo sprite in GetSprite; Setup sets it from the hero or villain side according
    /// to playingAsVillain.
    /// </summary>
    private CharacterName relatedCharacter;

    /// <summary>
    /// At most one of blueprintCountIsActive and ammoCountIsActive is true, since each Show path
    /// needs both false; only the visibility handlers reset them.
    /// </summary>
    private bool blueprintCountIsActive = false;
    private float blueprintCountVisibilityTime = 0f;
    /// <summary>
    /// Count seen at the previous period end; the next period end hides the counter if the count
    /// still matches.
    /// </summary>
    private int blueprintCountLastFrame = 0;

    private bool ammoCountIsActive = false;
    private float ammoVisibilityTime = 0f;
    private int ammoLastFrame = 0;

    #endregion

    #region VARS & POOLING
    public static UIPickupManager Instance { get { return instance; } }

    /// <summary>
    /// A value of zero or below means all shown studs were lost. For example, with 30 shown, setting
    /// -20 stores 30 as remaining and shows 0.
    /// </summary>
    public int GuiStudCount
    {
        get { return guiStudCount; }
        set
        {
            if (value <= 0)
            {
                guiRemainingStuds = guiStudCount;
                guiStudCount = 0;
            }
            else
                guiStudCount = value;
            UpdateGUIStudCount();
        }
    }

    public int GuiAmmoCount
    {
        get { return guiAmmoCount; }
        set {
            // Negatives clamp to 0; unlike studs, the text updates and pops in every app state.
            if (value < 0)
                guiAmmoCount = 0;
            else
                guiAmmoCount = value;

            textAmmoCollected.text = guiAmmoCount.ToString();
            StartCoroutine(IEPopTransform(textAmmoCollected.gameObject, maxAmmoPopSize));
        }
    }

    public int GuiBlueprintCount
    {
        get { return guiBlueprintCount; }
        set {
            // Once the persisted total plus this level's count passes the threshold, neither field
            // nor text changes. With 10 needed, 6 plus 3 is 9 and the branch runs; 8 plus 3 is 11
            // and it is skipped.
            if (GameManager.Instance.TotalBlueprintCount + LevelManager.Instance.BlueprintCount <= UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock) {
                // A negative value clamps the field to 0 but leaves the text as it was.
                if (value < 0)
                    guiBlueprintCount = 0;
                else
                {
                    guiBlueprintCount = value;
                    // The text ignores value and is rebuilt from the totals: with 10 needed, total
                    // 6 and level 3 read 9/10; a level count of 10 reads 10/10.
                    textBlueprintCollected.text = LevelManager.Instance.BlueprintCount < UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock ?
                        (GameManager.Instance.TotalBlueprintCount + LevelManager.Instance.BlueprintCount).ToString() + "/" + UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock :
                        UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock.ToString() + "/" + UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock;
                    StartCoroutine(IEPopTransform(textBlueprintCollected.gameObject, maxBlueprintPopSize));
                }
            }


        }
    }

    /// <summary>
    /// Sets the scale to maxPopSize, then each frame moves it toward one by popTransformCurve(t),
    /// with t growing by deltaTime × popSpeed; at 60 fps and popSpeed 15 that is 0.25 a frame, so t
    /// hits 1 on the fourth frame. The loop stops when Unity's approximate Vector3 equality sees
    /// one, which a curve value of 1 reaches at once. Calling again on the same object restarts
    /// from maxPopSize while the earlier coroutine still runs.
    /// </summary>
    IEnumerator IEPopTransform(GameObject obj, Vector3 maxPopSize)
    {
        obj.transform.localScale = maxPopSize;

        float t = 0;
        while (obj.transform.localScale != Vector3.one)
        {
            t += Time.deltaTime * popSpeed;
            Vector3 newScale = Vector3.Lerp(obj.transform.localScale, Vector3.one, popTransformCurve.Evaluate(t));

            obj.transform.localScale = newScale;
            yield return null;
        }
    }

    #endregion

    #region UNITY_METHODS

    void Update()
    {       
        AmmoVisibilityHandler();
        BlueprintVisibilityHandler();
    }

    /// <summary>
    /// Hides the blueprint counter after a whole uiCountShowMinTime period with no change in
    /// LevelManager.BlueprintCount. With 3 s: shown at 0 s and the count changes at 1 s, so at
    /// about 3 s the new count is stored and it stays; unchanged by about 6 s, it hides and the
    /// flag clears.
    /// </summary>
    void BlueprintVisibilityHandler()
    {
        if (blueprintCountIsActive)
        {
            blueprintCountVisibilityTime += Time.deltaTime;

            if (blueprintCountVisibilityTime > uiCountShowMinTime)
            {
                blueprintCountVisibilityTime = 0;
                if (blueprintCountLastFrame != LevelManager.Instance.BlueprintCount)
                    blueprintCountLastFrame = LevelManager.Instance.BlueprintCount;
                else
                {
                        ShowHideBlueprintsCollected(false);
                        blueprintCountIsActive = false;
                }
            }
        }
    }

    /// <summary>
    /// A show is dropped, not queued, while either counter is flagged. Hiding leaves
    /// blueprintCountIsActive set; only BlueprintVisibilityHandler clears it, so after a hide from
    /// here both Show paths stay blocked until that handler sees an unchanged period.
    /// </summary>
    public void ShowHideBlueprintsCollected(bool show, bool instant = false)
    {
        if (show)
        {
            if (!blueprintCountIsActive && !ammoCountIsActive)
            {
                blueprintCountIsActive = true;
                blueprintShowHide.Show(instant);
            }
        }
        else
        {
            blueprintShowHide.Hide(instant);
        }
    }

   /// <summary>
   /// Same timing as the blueprint handler, but the counter is only hidden while the game state is
   /// Chase. In any other state it stays up and is checked again next period.
   /// </summary>
   void AmmoVisibilityHandler()
    {
        if (ammoCountIsActive)
        {
            ammoVisibilityTime += Time.deltaTime;

            if (ammoVisibilityTime > uiCountShowMinTime)
            {
                ammoVisibilityTime = 0;
                if (ammoLastFrame != LevelManager.Instance.AmmoCount)
                    ammoLastFrame = LevelManager.Instance.AmmoCount;
                else if(LevelManager.Instance.gameState == GameState.Chase )
                {

                    ShowHideAmmoCollected(false);
                    ammoCountIsActive = false;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ShowHideBlueprintsCollected; hiding leaves ammoCountIsActive for
    /// AmmoVisibilityHandler to clear.
    /// </summary>
    public void ShowHideAmmoCollected(bool show, bool instant = false)
    {
        if(show)
        {
            if (!ammoCountIsActive && !blueprintCountIsActive)
            {
                ammoCountIsActive = true;
                ammoShowHide.Show(instant);
            }
        }
        else
        {
            ammoShowHide.Hide(instant);
        }

    }

    /// <summary>
    /// Hiding first waits disappearDelay seconds, then moves from the fromID spot to the toID spot.
    /// Showing starts at the toID spot and aims at a goal that begins showPopAmount above the
    /// fromID spot and slides down onto it as t nears 1. t grows by deltaTime × showHideSpeed,
    /// about 12 frames at speed 5 and 60 fps; the final position uses showHideCurve at the last t,
    /// just past 1, so it lands on the goal only if the curve gives 1 or more there.
    /// </summary>
    IEnumerator IEShowHideCollective(Transform collectable, bool show, int fromID, int toID)
    {
        if (!show)
            yield return new WaitForSeconds(disappearDelay);

        float t = 0;
        Vector2 fromPos = show ? (Vector2)showHidePositions[toID].transform.localPosition : (Vector2)showHidePositions[fromID].transform.localPosition;
        Vector2 toPos = show ? (Vector2)showHidePositions[fromID].transform.localPosition : (Vector2)showHidePositions[toID].transform.localPosition;
        Vector2 popPos = new Vector2(showHidePositions[fromID].transform.localPosition.x, showHidePositions[fromID].transform.localPosition.y + showPopAmount);

        Vector2 targetPos = Vector2.zero;

        while (t < 1)
        {
            t += Time.deltaTime * showHideSpeed;
            targetPos = Vector2.Lerp(fromPos, show ? Vector2.Lerp(popPos, toPos, t) : toPos, showHideCurve.Evaluate(t));

            collectable.localPosition = targetPos;

            yield return null;
        }
    }

    void Awake()
    {
        instance = this;
    }
    #endregion


    #region SETUP_METHODS

    /// <summary>
    /// relatedCharacter must be set before any ammo pickup is made, because GetSprite reads it;
    /// SetupSprites reads ConflictManager and LevelManager itself.
    /// </summary>
    public void Setup()
    {
        ResetPickupGUI();

        if (!ConflictManager.Instance.playingAsVillain)
            relatedCharacter = ConflictManager.Instance.superHero.ConvertCharacterTo();
        else
            relatedCharacter = ConflictManager.Instance.villain.ConvertCharacterTo();

        SetupSprites();
    }

    /// <summary>
    /// Writes the fields, not the properties, so no pop runs, the app-state and threshold checks
    /// are skipped, and guiRemainingStuds keeps its old value. Blueprints start at the persisted
    /// total, shown as total/threshold, e.g. 4/10.
    /// </summary>
    public void ResetPickupGUI()
    {
        guiAmmoCount = 0;
        guiStudCount = 0;
        guiBlueprintCount = GameManager.Instance.TotalBlueprintCount;

        textStudCollected.text = "0";
        textAmmoCollected.text = "0";
        textBlueprintCollected.text = GameManager.Instance.TotalBlueprintCount.ToString() + "/" + UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock;
    }

    /// <summary>
    /// The first switch indexes ammoTypes and blueprints directly, so the villain cases need six
    /// entries in each; later lookups use GetSprite, which returns null out of range. The first
    /// switch's blueprint icon survives only when CurrentCharacterToUnlock is neither None nor one
    /// of the six listed names; None selects blueprints[6].
    /// </summary>
    void SetupSprites()
    {
        if (!ConflictManager.Instance.playingAsVillain)
        {
            switch (ConflictManager.Instance.superHero)
            {
                case SuperHero.Batman:
                    iconAmmoCollected.sprite = this.ammoTypes[0];
                    iconBlueprintCollected.sprite = this.blueprints[0];
                    break;
                case SuperHero.TheFlash:
                    iconAmmoCollected.sprite = this.ammoTypes[1];
                    iconBlueprintCollected.sprite = this.blueprints[1];
                    break;
                case SuperHero.Robin:
                    iconAmmoCollected.sprite = this.ammoTypes[2];
                    iconBlueprintCollected.sprite = this.blueprints[2];
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (ConflictManager.Instance.villain)
            {
                case Villain.Bane:
                    iconAmmoCollected.sprite = this.ammoTypes[3];
                    iconBlueprintCollected.sprite = this.blueprints[3];
                    break;
                case Villain.Catwoman:
                    iconAmmoCollected.sprite = this.ammoTypes[4];
                    iconBlueprintCollected.sprite = this.blueprints[4];
                    break;
                case Villain.CptCold:
                    iconAmmoCollected.sprite = this.ammoTypes[5];
                    iconBlueprintCollected.sprite = this.blueprints[5];
                    break;
                default:
                    break;
            }
        }
		
		if(LevelManager.Instance.CurrentCharacterToUnlock !=  CharacterName.None)
		{
	        switch (LevelManager.Instance.CurrentCharacterToUnlock) {
	            case CharacterName.Batman:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 0);
	                break;
	            case CharacterName.TheFlash:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 1);
	                break;
	            case CharacterName.Robin:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 2);
	                break;
	            case CharacterName.Bane:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 3);
	                break;
	            case CharacterName.Catwoman:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 4);
	                break;
	            case CharacterName.CptCold:
	                iconBlueprintCollected.sprite = GetSprite(blueprints, 5);
	                break;
	            default:
	                break;
	        }
    	}
		else
		{
			iconBlueprintCollected.sprite = GetSprite(blueprints, 6);
		}
    }

    /// <summary>
    /// Places spawnPos at the canvas point of newPos taken 10 world units lower on y, converted
    /// with guiCamera.
    /// </summary>
    public void UpdateSpawnPosition(Transform newPos)
    {        
        if(canvasTransform != null)
            spawnPos.transform.position = canvasTransform.WorldToCanvasPosition(guiCamera, newPos.position - new Vector3(0, 10, 0));
    }

    #endregion


    #region CREATION_METHODS

    /// <summary>
    /// Starts at spawnPos, targets the stud counter, uses control points 0 and 1 and carries value;
    /// only this and the reward-screen creators play the pickup sound.
    /// </summary>
    public void CreateStudParticle(StudType type, int value)
    {
        UIPickup pickup = NewPickup(inGameUIParent.transform);
        pickup.pickupType = PickupType.Stud;
        pickup.pickupSprite = GetSprite(PickupType.Stud, type);
        pickup.studValue = value;
        pickup.startPos = spawnPos.position;
        pickup.targetPos = GetTargetPos(PickupType.Stud);
        pickup.controlPoint1 = controlPoints[0];
        pickup.controlPoint2 = controlPoints[1];
        pickup.Init();

        AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxOthers.ItemPickup);
    }

    /// <summary>
    /// The ammo sprite depends on relatedCharacter, so Setup must have run.
    /// </summary>
    public void CreateAmmoParticle()
    {
        UIPickup pickup = NewPickup(inGameUIParent.transform);
        pickup.pickupType = PickupType.Ammo;
        pickup.pickupSprite = GetSprite(PickupType.Ammo, StudType.None);
        pickup.startPos = spawnPos.position;
        pickup.targetPos = GetTargetPos(PickupType.Ammo);
        pickup.controlPoint1 = controlPoints[2];
        pickup.controlPoint2 = controlPoints[3];
        pickup.Init();
    }

    /// <summary>
    /// The sprite follows the character being unlocked, or blueprints[6] when none is.
    /// </summary>
    public void CreateBlueprintParticle()
    {
        UIPickup pickup = NewPickup(inGameUIParent.transform);
        pickup.pickupType = PickupType.Blueprint;
        pickup.pickupSprite = GetSprite(PickupType.Blueprint, StudType.None);
        pickup.startPos = spawnPos.position;
        pickup.targetPos = GetTargetPos(PickupType.Blueprint);
        pickup.controlPoint1 = controlPoints[4];
        pickup.controlPoint2 = controlPoints[5];
        pickup.Init();
    }

    /// <summary>
    /// Makes one particle per value studs, by integer division, so a remainder makes none and value
    /// must not be zero. With the counter already at 0 the total comes from guiRemainingStuds, not
    /// amount: 35 remaining and value 10 give 3 particles; with the counter at 50, amount 25 and
    /// value 10 give 2. So the result depends on whether GuiStudCount was lowered before this call.
    /// </summary>
    public void LoseStudParticle(StudType type, int value, int amount)
    {
        int studsToCreate = 0;

        if (guiStudCount <= 0)
            studsToCreate = guiRemainingStuds / value ;
        else
            studsToCreate = amount / value;

        for (int i = 0; i < studsToCreate; i++)
        {
            // Lost-stud particles hang under this manager, not inGameUIParent, carry loseStuds and
            // use control points 6 and 7; no sound plays.
            UIPickup pickup = NewPickup(this.transform);
            pickup.pickupType = PickupType.Stud;
            pickup.pickupSprite = GetSprite(PickupType.Stud, type);
            pickup.studValue = value;
            pickup.loseStuds = true;
            pickup.startPos = spawnPos.position;
            pickup.targetPos = GetTargetPos(PickupType.Stud);
            pickup.controlPoint1 = controlPoints[6];
            pickup.controlPoint2 = controlPoints[7];
            pickup.Init();
        }
    }

    /// <summary>
    /// Parents under OutroRewardManager and takes its worth from LevelManager.studValues at the
    /// StudType's integer value, with start and target from OutroRewardManager's
    /// currentStudsCollected and studParticlesTarget.
    /// </summary>
    public void RewardScreenStudParticle(StudType type)
    {
        UIPickup pickup = NewPickup(OutroRewardManager.Instance.transform);
        pickup.pickupType = PickupType.Stud;
        pickup.pickupSprite = GetSprite(PickupType.Stud, type);
        pickup.studValue = LevelManager.Instance.studValues[(int)type];
        pickup.startPos = OutroRewardManager.Instance.currentStudsCollected.position;
        pickup.targetPos = OutroRewardManager.Instance.studParticlesTarget.position;
        pickup.controlPoint1 = OutroRewardManager.Instance.controlPoints[0];
        pickup.controlPoint2 = OutroRewardManager.Instance.controlPoints[1];
        pickup.Init();

        AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxOthers.ItemPickup);
    }

    /// <summary>
    /// positions needs at least four entries, 0 start, 1 target, 2 and 3 control points; with fewer
    /// nothing is made and no sound plays.
    /// </summary>
    public void RewardScreenStudParticle(StudType type, Transform[] positions)
    {
        if (positions.Length >= 4)
        {
            UIPickup pickup = NewPickup(OutroRewardManager.Instance.transform);
            pickup.pickupType = PickupType.Stud;
            pickup.pickupSprite = GetSprite(PickupType.Stud, type);
            pickup.studValue = LevelManager.Instance.studValues[(int)type];
            pickup.startPos = positions[0].position;
            pickup.targetPos = positions[1].position;
            pickup.controlPoint1 = positions[2];
            pickup.controlPoint2 = positions[3];
            pickup.Init();

            AudioController.Instance.PlayAudio(SfxCategory.Collisions, (int)SfxOthers.ItemPickup);

        }
    }

    /// <summary>
    /// Pickups come from the pool and are re-parented, so fields left over from an earlier use stay
    /// unless the caller assigns them; only loseStuds is cleared here, since LoseStudParticle alone sets it.
    /// </summary>
    UIPickup NewPickup(Transform parent)
    {
        UIPickup pickup = PoolManager.instance.GetPoolable<UIPickup>();
        pickup.transform.SetParent(parent);
        pickup.loseStuds = false;
        return pickup.GetComponent<UIPickup>();
    }

    #endregion

    #region GET_METHODS

    /// <summary>
    /// Reads through Instance, not this, so the singleton's targets are used.
    /// </summary>
    Vector3 GetTargetPos(PickupType type)
    {
        Vector3 target = Vector3.zero;

        switch (type)
        {
            case PickupType.Stud:
                target = Instance.targetPosStud.position;
                break;
            case PickupType.Ammo:
                target = Instance.targetPosAmmo.position;
                break;
            case PickupType.Blueprint:
                target = Instance.targetPosBlueprint.position;
                break;
        }
        return target;
    }

    /// <summary>
    /// Stud picks by colour, Ammo by relatedCharacter, any other type by the character being
    /// unlocked, with blueprints[6] when there is none; unmatched colours or names give null.
    /// </summary>
    public Sprite GetSprite(PickupType pickupType, StudType studType = StudType.None)
    {
        Sprite returnValue = null;

        if (pickupType == PickupType.Stud)
        {
            switch (studType)
            {
                case StudType.Blue:
                    returnValue = GetSprite(studTypes, 0);
                    break;
                case StudType.Gold:
                    returnValue = GetSprite(studTypes, 1);
                    break;
                case StudType.Purple:
                    returnValue = GetSprite(studTypes, 2);
                    break;
                case StudType.Silver:
                    returnValue = GetSprite(studTypes, 3);
                    break;
                default:
                    break;
            }
        }
        else if (pickupType == PickupType.Ammo)
        {
            switch (relatedCharacter)
            {
                case CharacterName.Batman:
                    returnValue = GetSprite(ammoTypes, 0);
                    break;
                case CharacterName.TheFlash:
                    returnValue = GetSprite(ammoTypes, 1);
                    break;
                case CharacterName.Robin:
                    returnValue = GetSprite(ammoTypes, 2);
                    break;
                case CharacterName.Bane:
                    returnValue = GetSprite(ammoTypes, 3);
                    break;
                case CharacterName.Catwoman:
                    returnValue = GetSprite(ammoTypes, 4);
                    break;
                case CharacterName.CptCold:
                    returnValue = GetSprite(ammoTypes, 5);
                    break;
                default:
                    break;
            }
        }
        else if (LevelManager.Instance.CurrentCharacterToUnlock != CharacterName.None)
        {
            switch (LevelManager.Instance.CurrentCharacterToUnlock) {
                case CharacterName.Batman:
                    returnValue = GetSprite(blueprints, 0);
                    break;
                case CharacterName.TheFlash:
                    returnValue = GetSprite(blueprints, 1);
                    break;
                case CharacterName.Robin:
                    returnValue = GetSprite(blueprints, 2);
                    break;
                case CharacterName.Bane:
                    returnValue = GetSprite(blueprints, 3);
                    break;
                case CharacterName.Catwoman:
                    returnValue = GetSprite(blueprints, 4);
                    break;
                case CharacterName.CptCold:
                    returnValue = GetSprite(blueprints, 5);
                    break;
                default:
                    break;
            }
        }
        else
        {
            returnValue = GetSprite(blueprints, 6);
        }

        return returnValue;
    }

    /// <summary>
    /// Returns null for an empty array or an index past the last element.
    /// </summary>
    Sprite GetSprite(Sprite[] fromArray, int index)
    {
        Sprite returnValue = null;

        if (fromArray.Length != 0 && index <= fromArray.Length - 1)
            returnValue = fromArray[index];

        return returnValue;
    }

    #endregion

    /// <summary>
    /// Outside AppState.Game nothing happens, so the text keeps its old number until an update made
    /// in the game state.
    /// </summary>
    public void UpdateGUIStudCount()
    {
        if (GameManager.Instance.CurrentAppState == AppState.Game) {
            textStudCollected.text = guiStudCount.ToString();
            StartCoroutine(IEPopTransform(textStudCollected.gameObject, maxStudPopSize));
        }
    }
}
