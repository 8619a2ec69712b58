/*
 * Stages and plays the intro and outro cutscenes for the hero, villain, location and conflict held
 * in ConflictManager. PlayCinematic shows the black bars and activates the matching scenery block,
 * hero, villain and conflict objects. It also sets integer parameters on their animators. One
 * frame later it hides the level characters and fires the cutscene trigger on all three animators.
 * DoLateUpdate, called from outside, ties the camera's field of view to fOVDummy's height. While
 * LerpTime is above 0.5, it also moves the player car, and for a villain the camera, toward
 * gameplay positions. CinematicOver and StopCinematic end the cutscene and switch app state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CinematicManager : MonoBehaviour
{
    private static CinematicManager instance;
    private CinematicType currentCinematicType;

    public Camera cinematicsCamera;
    public Transform fOVDummy;
    public float FBW;

    [Header("Cinematic Blocks")]
    public GameObject[] cinematicBlocks;
    public GameObject[] cinematicBanks;
    public GameObject[] cinematicNotBanks;

    [Header("Cinematic Props")]
    public GameObject bankRobberyDiamond;
    public GameObject iceCreamHeistIceCreamCone;
    public GameObject iceCreamHeistTruck;
    public GameObject[] treeDestructionTrees;
    public GameObject outroBroom;

    [Header("Specific")]
    public Animator specificCinematicAnimator;
    public GameObject[] specificsGameObjects;
    public CinematicEffect[] introSpecificShot10Effects;

    [Header("Hero")]
    public Animator[] heroAnimators;
    public GameObject[] heroes;
    public GameObject[] heroChars;
    public GameObject[] heroCars;

    [Header("Hero Props")]
    public GameObject batmansBatarang;
    public GameObject robinsGrapplingHook;
    public GameObject theFlashsEnergyDring;

    [Header("Villain")]
    public Animator[] villainAnimators;
    public GameObject[] villains;

    [Header("Villain Props")]
    public GameObject banesTNT;
    public GameObject catwomansMilkCarton;
    public GameObject cptColdsIceRayGun;

    [Header("Cinematic Effects")]
    public GameObject treeFallEffect;
    public Transform treeFallEffectDummy;

    private GameManager gameManager;
    private Animator currentHeroAnimator;
    private GameObject currentHero;
    private Animator currentVillainAnimator;
    private GameObject currentVillain;

    /// <summary>
    /// Trigger names, indexed by cinematic type minus one.
    /// </summary>
    private string[] cinematicIDS = new string[] { "Intro Cinematic", "Outro Cinematic Hero Win", "Outro Cinematic Villain Win"};

    /// <summary>
    /// FBW times 9/32, computed once in Start; with FBW 32 it is 9.
    /// </summary>
    private float HFBH;
    public Color[] heroWinEndColor;
    public Material heroMainPropMaterial;
    public Vector3 villainShot70StartPos;
    public AnimationCurve transitionCurve;

    public static CinematicManager Instance { get {return instance; } }
    public CinematicType CurrentCinematicType { get { return currentCinematicType; } }
    /// <summary>
    /// Set from outside; PlayCinematic resets it to 0, which turns off the transition block in
    /// DoLateUpdate.
    /// </summary>
    public float LerpTime { get; set; }
    private LevelSegment currentCinematicSegment;

    void Awake()
    {
        // Instance points at whichever object ran Awake last.
        instance = this;
    }

    void Start()
    {
        gameManager = GameManager.Instance;
        HFBH = FBW * 9f / 32f;
    }

    public void DoLateUpdate()
    {
        // Field of view is 2·atan(HFBH / (4·y)), with y the dummy's local height, converted from
        // radians to degrees. HFBH 9 and y 2.25 give atan(1), so 90 degrees; raising the dummy
        // narrows the view.
        cinematicsCamera.fieldOfView = 2f * Mathf.Atan(HFBH / (4f * fOVDummy.localPosition.y)) * 57.29578f;

        // For transition
        if (LerpTime > 0f)
        {
            // The car moves over LerpTime 0.5 to 1, with (LerpTime - 0.5) / 0.5 fed through
            // transitionCurve, so LerpTime 0.75 samples the curve at 0.5.
            if (LerpTime > 0.5f)
            {
                LevelManager.Instance.playerCar.carTransform.position = Vector3.Lerp(villainShot70StartPos, Vector3.zero, transitionCurve.Evaluate((LerpTime - 0.5f) /0.5f));
                // Only when playing as the villain does the camera follow too, over LerpTime 0.75
                // to 1; LerpTime 0.875 samples the curve at 0.5.
                if (LerpTime > 0.75f && ConflictManager.Instance.playingAsVillain)
                {
                    LerpCamera(transitionCurve.Evaluate((LerpTime - 0.75f) / 0.25f));
                }
            }
        }
    }
    // Plays the cinematic based on the given cinematic type
    public void PlayCinematic(CinematicType cinematicType)
    {
        CinematicGUIManager.Instance.ShowBlackBars();

        if (cinematicType == CinematicType.Intro)
            CinematicGUIManager.Instance.SetFullScreenBlackPanelActive(true);

        // Scenery picks the block first, then hero, villain and conflict set their animator
        // parameters; all of this happens before any trigger fires.
        SetupScenery(cinematicType);
        SetupHero();
        SetupVillain();
        SetupConflict();

        cinematicsCamera.farClipPlane = 1000f;

        // The triggers fire one frame later in the coroutine, while LerpTime is zeroed right away.
        StartCoroutine(PlayCinematicOneFrameDelayed(cinematicType));
        LerpTime = 0f;
    }

    IEnumerator PlayCinematicOneFrameDelayed(CinematicType cinematicType)
    {
        yield return 0;

        LevelManager.Instance.SetCharactersActive(false);
        CinematicGUIManager.Instance.SetFullScreenBlackPanelActive(false);

        // A type with value 1 picks "Intro Cinematic"; types must map to 1 through 3 to index
        // cinematicIDS.
        var cinematicTypeIndex = (int)cinematicType - 1;

        specificCinematicAnimator.SetTrigger(cinematicIDS[cinematicTypeIndex]);
        currentHeroAnimator.SetTrigger(cinematicIDS[cinematicTypeIndex]);
        currentVillainAnimator.SetTrigger(cinematicIDS[cinematicTypeIndex]);
    }

    public LevelSegment CurrentCinematicSegment { get { return currentCinematicSegment; } }

    // Sets up the required scenery based on the cinematic type
    public void SetupScenery(CinematicType cinematicType)
    {
        currentCinematicType = cinematicType;

        for (int i = 0; i < cinematicBlocks.Length; i++)
        {
            // location is compared as a power of two: block i is used when location equals 2^i, so
            // location 4 activates block 2 and disables the others.
            if (Mathf.Pow(2,i) == (int)ConflictManager.Instance.location)
            {
                currentCinematicSegment = cinematicBlocks[i].GetComponent<LevelSegment>();
                cinematicBlocks[i].SetActive(true);
                cinematicBlocks[i].transform.localPosition = new Vector3(0f, 0f, 60f);

                if (cinematicType == CinematicType.Intro)
                {
                    transform.position = ConflictManager.Instance.playingAsVillain ? new Vector3(0f, 0f, -20f) : new Vector3(0f, 0f, -6.13513f);
                }
                else transform.position = new Vector3(0f, 0f, -6.13513f);
                
                // cinematicBanks and cinematicNotBanks run parallel to cinematicBlocks; a null
                // not-bank entry is skipped.
                if (ConflictManager.Instance.conflictType == ConflictType.BankRobbery)
                {
                    cinematicBanks[i].SetActive(true);
                    if (cinematicNotBanks[i] != null)
                        cinematicNotBanks[i].SetActive(false);
                }
                else
                {
                    cinematicBanks[i].SetActive(false);
                    if (cinematicNotBanks[i] != null)
                        cinematicNotBanks[i].SetActive(true);
                }

            }
            else
            {
                cinematicBlocks[i].SetActive(false);
            }
        }
    }

    // Sets up everything conflict related
    private void SetupConflict()
    {
        for (int i = 0; i < specificsGameObjects.Length; i++)
        {
            // Same power-of-two rule for conflictType: only the object at index i whose 2^i equals
            // the conflict value stays active.
            specificsGameObjects[i].SetActive(Mathf.Pow(2, i) == (int)ConflictManager.Instance.conflictType);
        }

        specificCinematicAnimator.SetInteger("Conflict", (int)ConflictManager.Instance.conflictType);
        specificCinematicAnimator.SetInteger("Villain", (int)ConflictManager.Instance.villain);
    }

    // Sets up the chosen super hero
    private void SetupHero()
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            // The hero enum value minus one indexes heroes, heroAnimators and heroWinEndColor, so
            // value 1 selects index 0.
            if (((int)ConflictManager.Instance.superHero) - 1 == i)
            {
                currentHeroAnimator = heroAnimators[i];
                currentHero = heroes[i];
                currentHero.SetActive(true);

                // Tints the shared hero prop material per hero.
                heroMainPropMaterial.SetColor("_BackfaceColor", heroWinEndColor[i]);
            }
            else
                if (heroes[i].activeSelf)
                heroes[i].SetActive(false);
        }

        // If no index matched, currentHeroAnimator keeps its earlier value, which is null after
        // CinematicOver.
        currentHeroAnimator.SetInteger("Conflict", (int)ConflictManager.Instance.conflictType);
        currentHeroAnimator.SetInteger("Hero", (int)ConflictManager.Instance.superHero);
        currentHeroAnimator.SetInteger("Villain", (int)ConflictManager.Instance.villain);
    }

    // Sets up the chosen villain
    private void SetupVillain()
    {
        for (int i = 0; i < villains.Length; i++)
        {
            // Same minus-one mapping for villains and villainAnimators.
            if (((int)ConflictManager.Instance.villain) - 1 == i)
            {
                currentVillainAnimator = villainAnimators[i];
                currentVillain = villains[i];
                currentVillain.SetActive(true);
            }
            else
                villains[i].SetActive(false);
        }

        currentVillainAnimator.SetInteger("Conflict", (int)ConflictManager.Instance.conflictType);
        currentVillainAnimator.SetInteger("Villain", (int)ConflictManager.Instance.villain);
    }

    // Run once when cinematic is over
    public void CinematicOver()
    {
        // Relies on a prior PlayCinematic having set the current hero and villain.
        currentHero.SetActive(false);
        currentHero = null;
        currentHeroAnimator = null;
        // Reactivates every child of the villain before hiding it, so the next time it is shown
        // all its children start active.
        foreach (Transform child in currentVillain.transform)
        {
            child.gameObject.SetActive(true);
        }
        currentVillain.SetActive(false);
        currentVillain = null;
        currentVillainAnimator = null;
    }
    public void TriggerIntroSpecificShot10Effect(int effectIndex)
    {
        introSpecificShot10Effects[effectIndex].TriggerEffect();
    }

    // When cinematic is stopped (we change app state)
    public void StopCinematic()
    {
        // Intro leads to the Game state and either outro leads to Reward; any other type changes
        // nothing.
        switch (currentCinematicType)
        {
            case CinematicType.Intro:
                {
                    gameManager.ChangeAppState(AppState.Game);
                    break;
                }
            case CinematicType.OutroHeroWin: case CinematicType.OutroVillainWin:
                {
                    gameManager.ChangeAppState(AppState.Reward);
                    break;
                }
        }
    }
    public void SetFarClipPlane(float distance)
    {
        cinematicsCamera.farClipPlane = distance;
    }
    public void HideBlackBars()
    {
        CinematicGUIManager.Instance.HideBlackBars();
    }
    public void SetOutroBroomActive(bool value)
    {
        outroBroom.SetActive(value);
    }

    public void LerpCamera(float t)
    {
        // Moves the camera's parent a fraction t from its current position toward the core loop
        // transform. Because it is called each frame, the gap shrinks by t per call rather than
        // along a fixed path.
        cinematicsCamera.transform.parent.position = Vector3.Lerp(cinematicsCamera.transform.parent.position, ChaseCamera.Instance.coreLoop1Transform.position, t);
    }
}
