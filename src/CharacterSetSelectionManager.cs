/*
 * Runs the start screen where the player picks a hero and villain pair. Each frame, Update marks
 * the set at CharacterSetIndex as the one in focus and reads the select slider. Pulling the slider
 * past selectHandleThreshold advances the index and pans the camera to that set's x position; once
 * the pan ends, the focused set becomes the selection. Releasing the slider lets it ease back to
 * zero. The enter button copies the selection into ConflictManager and PersistedData, asks
 * SceneLoader for the loading scene and shuts this screen down. The settings toggle locks the
 * slider and enter button while its overlay is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterSetSelectionManager : MonoBehaviour
{
    public GameObject characterSetsGO;
    public CharacterSet[] characterSets;
    
    public Camera characterSetsCamera;
    /// <summary>
    /// characterSets and these x positions share CharacterSetIndex, so this array needs at least as
    /// many entries as there are sets.
    /// </summary>
    public float[] characterSetsCameraXPositions;
    
    public Slider selectHandle;
    /// <summary>
    /// Slider value, from 0 to 1, at or above which a held handle fires a selection.
    /// </summary>
    [Range(0, 1)] public float selectHandleThreshold = 0.75f;
    /// <summary>
    /// Multiplies Time.deltaTime while the released slider eases back; at 3.5 the ease reaches its
    /// end after about 0.29 seconds of frames.
    /// </summary>
    public float selectHandleResetSpeed = 3.5f;
    private bool handleIsSelected;
    public bool HandleIsSelected { get { return handleIsSelected; } set { handleIsSelected = value; } }
    
    public Transform selectHandleRotationTransform;
    public Transform selectHandleImageTransform;
    public Button enterGameButton;
    public RenderTexture characterRenderTexture;

    public Button settingsButton;
    public Image settingsButtonIcon;
    public Image settingButtonIconBorder;
    public Sprite[] settingsButtonSprites;

    public Transform settingsOverlayTransform;

    public Button buttonCookiePolicy;
    public Button buttonTermsOfUse;
    public Button buttonPrivacyPolicy;

    /// <summary>
    /// Cleared while the camera pans to a new set and while settings are open, so OnClickEnterGame
    /// ignores clicks at those times.
    /// </summary>
    private bool canEnterGame = true;
    private bool canSelect = true;
    private CharacterSet characterSetInFocus;
    /// <summary>
    /// Starts at 1 and is kept in range by the CharacterSetIndex setter.
    /// </summary>
    private int characterSetIndex = 1;
    /// <summary>
    /// The pair OnClickEnterGame acts on; changed only when a camera pan completes.
    /// </summary>
    private MicrofigPair selectedCharacterSet;

    private bool isShowingSettings;
    private bool enteredGame;
    private bool isSelected;
    /// <summary>
    /// Progress of the ease back, from 0 toward 1.
    /// </summary>
    private float handleResetTime;
    /// <summary>
    /// Slider value at the last selection, used as the start of the ease back.
    /// </summary>
    private float selectedAtValue;
    /// <summary>
    /// Saved so that opening settings can stop the wobble tween and restore the image's starting
    /// angle.
    /// </summary>
    private Vector3 selectHandleImageTransformInitialRot;

    private LegalController legalController;
    /// <summary>
    /// While true, settings clicks are ignored.
    /// </summary>
    public bool legalControllerInTransition;

    void Awake()
    {
        legalController = GetComponent<LegalController>();
        settingsButton.onClick.AddListener(() => OnClickSettingsButton());
        enterGameButton.onClick.AddListener(() => OnClickEnterGame());
        buttonCookiePolicy.onClick.AddListener(() => OnClickCookiePolicy());
        buttonTermsOfUse.onClick.AddListener(() => OnClickTermsOfUse());
        buttonPrivacyPolicy.onClick.AddListener(() => OnClickPrivacyPolicy());

        selectHandleImageTransformInitialRot = selectHandleImageTransform.localEulerAngles;
        // Rocks the handle image 2 degrees about z and back; -1 iterations with PingPong repeat
        // until OnClickSettingsButton kills tweens on this transform.
        Go.to(selectHandleImageTransform, 1f, new GoTweenConfig().localRotation(selectHandleImageTransform.localEulerAngles + new Vector3(0f, 0f, 2f), false).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut));
        // Default pair, so entering without ever pulling the handle still has a selection to act
        // on.
        selectedCharacterSet = MicrofigPair.Batman_Catwoman;
    }
    void Update()
    {
        // Once enteredGame is set, no focus or slider work runs while the loading scene is
        // requested and the screen is torn down.
        if (!enteredGame)
        {
            characterSetInFocus = GetCharacterInFocus();
            SelectHandle();
        }
    }

    void OnClickCookiePolicy()
    {
        AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.DropDown_Open);
        legalController.DisplayPolicy(PolicyType.cookie);
    }
    void OnClickTermsOfUse()
    {
        AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.DropDown_Open);
        legalController.DisplayPolicy(PolicyType.terms);
    }
    void OnClickPrivacyPolicy()
    {
        AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.DropDown_Open);
        legalController.DisplayPolicy(PolicyType.privacy);
    }

    public int CharacterSetIndex
    {
        get { return characterSetIndex; }
        set {
            // Wraps only at the ends: -1 becomes Length - 1 and any value above Length - 1 becomes
            // 0, not value modulo Length. With three sets, index 2 then ++ gives 0.
            if (value < 0) characterSetIndex = characterSets.Length - 1;
            else if (value > characterSets.Length - 1) characterSetIndex = 0;
            else characterSetIndex = value;
        }
    }

    void SelectHandle()
    {
        var r = selectHandleRotationTransform.localRotation.eulerAngles;
        // Tilts the handle graphic with the slider: the normalized value goes to Utilities.Remap
        // with 0 to 1 as the source range and 340 to 275 degrees as the target.
        r.z = Utilities.Remap(selectHandle.normalizedValue, 0f, 1f, 340f, 275f);
        selectHandleRotationTransform.localRotation = Quaternion.Euler(r);

        if (isSelected && selectHandle.normalizedValue <= 0)
            selectHandleRotationTransform.localPositionTo(0.25f, new Vector3(-164f, -158f, 0f), false);
        // A selection can fire only while the handle is held and off zero; every other frame takes
        // the release branch below.
        if (handleIsSelected && selectHandle.normalizedValue > 0)
        {
            // canSelect goes false here and returns to true only in the release branch, so one
            // drag past the threshold selects at most once.
            if (canSelect && selectHandle.normalizedValue >= selectHandleThreshold)
            {
                canSelect = false;
                AudioController.Instance.PlayAudio(SfxCategory.Lair, (int)LairSfx.Victory_Sting_A);
                AudioController.Instance.StopAudio(SfxCategory.General, (int)GeneralSfx.Low_Timer_Tick_1);
                AudioController.Instance.StopAudio(SfxCategory.General, (int)GeneralSfx.Low_Timer_Tick_2);
                selectedAtValue = selectHandle.normalizedValue;
                StartCoroutine(OnSelectHandle());
            }
        }
        else
        {
            // Re-arms selection for the next drag.
            canSelect = true;
            // Eases the slider from selectedAtValue toward 0 over several frames. Once
            // handleResetTime reaches 1 or the slider sits at 0, the timer is zeroed so the next
            // release starts a fresh ease.
            if (handleResetTime < 1 && selectHandle.normalizedValue > 0)
            {
                handleResetTime += Time.deltaTime * selectHandleResetSpeed;
                selectHandle.normalizedValue = Mathf.Lerp(selectedAtValue, 0f, handleResetTime);
            }
            else handleResetTime = 0;
        }
    }

    IEnumerator OnSelectHandle()
    {
        // Entering stays blocked for the whole pan, so a click can't act on the pair chosen before
        // the handle was pulled.
        canEnterGame = false;
        CharacterSetIndex++;

        var camPos = characterSetsCamera.transform.position;
        // The index is advanced before this lookup, so the camera pans to the newly focused set.
        camPos.x = characterSetsCameraXPositions[CharacterSetIndex];
        yield return StartCoroutine(Go.to(characterSetsCamera.transform, 0.5f, new GoTweenConfig().localPosition(camPos, false).setEaseType(GoEaseType.SineInOut)).waitForCompletion());

        canEnterGame = true;
        // Read after the pan; by then Update has refreshed characterSetInFocus from the advanced
        // index.
        selectedCharacterSet = characterSetInFocus.characterSet;
    }

    void OnClickSettingsButton()
    {
        // Both branches hide the legal container first.
        if (!legalControllerInTransition)
        {
            var pos = settingsOverlayTransform.localPosition;

            AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.DropDown_Open);
            legalController.HideContainer();
            if (!isShowingSettings)
            {
                // Opening stops the wobble, restores the saved angle, swaps to sprite 1 at half
                // scale with a border, and locks the slider and enter button.
                Go.killAllTweensWithTarget(selectHandleImageTransform);
                selectHandleImageTransform.localEulerAngles = selectHandleImageTransformInitialRot;
                settingsButtonIcon.transform.localScale = Vector3.one * 0.5f;
                settingsButtonIcon.sprite = settingsButtonSprites[1];
                settingButtonIconBorder.enabled = true;
                selectHandle.interactable = false;
                enterGameButton.interactable = false;
                canEnterGame = false;
                isShowingSettings = true;
                pos.x = -175f;
            }
            else
            {
                // Closing restarts the same wobble as Awake, starting from the angle restored when
                // settings opened.
                Go.to(selectHandleImageTransform, 1f, new GoTweenConfig().localRotation(selectHandleImageTransform.localEulerAngles + new Vector3(0f, 0f, 2f), false).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut));
                settingsButtonIcon.transform.localScale = Vector3.one;
                settingsButtonIcon.sprite = settingsButtonSprites[0];
                settingButtonIconBorder.enabled = false;
                selectHandle.interactable = true;
                enterGameButton.interactable = true;
                canEnterGame = true;
                isShowingSettings = false;
                pos.x = 300f;
            }
            // Only the overlay's local x changes: -175 when opening, 300 when closing, over 0.25
            // seconds either way.
            Go.to(settingsOverlayTransform, 0.25f, new GoTweenConfig().localPosition(pos, false).setEaseType(GoEaseType.SineInOut));
        }
    }

    void OnClickEnterGame()
    {
        if (canEnterGame)
        {
            // Set first so Update stops driving focus and the slider.
            enteredGame = true;
            // Each case writes its pair's hero and villain into ConflictManager, along with the
            // hero's initial unlocked conflict type and location from UnlockManager. It then
            // mirrors the same choices into PersistedData. A value with no case skips all of this
            // but still goes on to GoToIntroCinematic.
            switch (selectedCharacterSet)
            {
                case MicrofigPair.Batman_Catwoman:
                    MMFlurry.Instance.InitialHeroSelected("Batman");
                    UnlockManager.Instance.UnlockMicrofigPair(MicrofigPair.Batman_Catwoman);
                    ConflictManager.Instance.superHero = SuperHero.Batman;
                    // Comes after superHero is assigned, because the audio category is converted
                    // from ConflictManager.Instance.superHero.
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSfx.Victory_Sting);
                    ConflictManager.Instance.villain = Villain.Catwoman;
                    ConflictManager.Instance.conflictType = UnlockManager.Instance.initialUnlockedConflictTypeForBatman;
                    ConflictManager.Instance.location = UnlockManager.Instance.initialUnlockedLocationTypeForBatman;
                    PersistedData.Instance.SelectedPlayableMicrofig = Microfig.Batman;
                    PersistedData.Instance.SelectedOpponentMicrofig = Microfig.Catwoman;
                    PersistedData.Instance.SelectedConflictType = UnlockManager.Instance.initialUnlockedConflictTypeForBatman;
                    PersistedData.Instance.SelectedLocationType = UnlockManager.Instance.initialUnlockedLocationTypeForBatman;
                    break;
                case MicrofigPair.Robin_Bane:
                    MMFlurry.Instance.InitialHeroSelected("Robin");
                    UnlockManager.Instance.UnlockMicrofigPair(MicrofigPair.Robin_Bane);
                    ConflictManager.Instance.superHero = SuperHero.Robin;
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSfx.Victory_Sting);
                    ConflictManager.Instance.villain = Villain.Bane;
                    ConflictManager.Instance.conflictType = UnlockManager.Instance.initialUnlockedConflictTypeForRobin;
                    ConflictManager.Instance.location = UnlockManager.Instance.initialUnlockedLocationTypeForRobin;
                    PersistedData.Instance.SelectedPlayableMicrofig = Microfig.Robin;
                    PersistedData.Instance.SelectedOpponentMicrofig = Microfig.Bane;
                    PersistedData.Instance.SelectedConflictType = UnlockManager.Instance.initialUnlockedConflictTypeForRobin;
                    PersistedData.Instance.SelectedLocationType = UnlockManager.Instance.initialUnlockedLocationTypeForRobin;
                    break;
                case MicrofigPair.TheFlash_CptCold:
                    MMFlurry.Instance.InitialHeroSelected("The Flash");
                    UnlockManager.Instance.UnlockMicrofigPair(MicrofigPair.TheFlash_CptCold);
                    ConflictManager.Instance.superHero = SuperHero.TheFlash;
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), (int)HeroSfx.Victory_Sting);
                    ConflictManager.Instance.villain = Villain.CptCold;
                    ConflictManager.Instance.conflictType = UnlockManager.Instance.initialUnlockedConflictTypeForFlash;
                    ConflictManager.Instance.location = UnlockManager.Instance.initialUnlockedLocationTypeForFlash;
                    PersistedData.Instance.SelectedPlayableMicrofig = Microfig.TheFlash;
                    PersistedData.Instance.SelectedOpponentMicrofig = Microfig.CptCold;
                    PersistedData.Instance.SelectedConflictType = UnlockManager.Instance.initialUnlockedConflictTypeForFlash;
                    PersistedData.Instance.SelectedLocationType = UnlockManager.Instance.initialUnlockedLocationTypeForFlash;
                    break;
            }

            GoToIntroCinematic();
        }
    }
    void GoToIntroCinematic()
    {
        // The flag is set before the scene load is requested; afterwards the screen is torn down
        // with destroy true.
        PersistedData.Instance.StartHeroHasBeenChosen = true;
        SceneLoader.Instance.LoadLoadingScene();
        TurnOff(true);
    }

    /// <summary>
    /// Releases the render texture and hides the first child, which must exist, along with the
    /// character sets. With destroy true the GameObject is destroyed as well. A garbage collection
    /// is forced in both cases.
    /// </summary>
    public void TurnOff(bool destroy)
    {
        characterRenderTexture.Release();
        transform.GetChild(0).gameObject.SetActive(false);
        characterSetsGO.SetActive(false);
        if (destroy) Destroy(gameObject);
        System.GC.Collect();
    }

    /// <summary>
    /// Called every frame from Update; marks the set at CharacterSetIndex as the only one in focus
    /// and returns it.
    /// </summary>
    CharacterSet GetCharacterInFocus()
    {
        SetCharacterInFocus(CharacterSetIndex);
        return characterSets[CharacterSetIndex];
    }

    void SetCharacterInFocus(int index)
    {
        // Sets isInFocus on the set at index and clears it on every other set.
        for (int i = 0; i < characterSets.Length; i++)
            characterSets[i].isInFocus = i == index;
    }
}
