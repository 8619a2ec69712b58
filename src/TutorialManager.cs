/*
 * Runs the in-game tutorial overlays. Init registers ShowTutorialCL2Attack with LevelManager
 * unless PersistedData says it was already shown. Show waits, fades in the background while
 * lowering Time.timeScale, then starts the matching tutorial coroutine with init true. It then
 * waits for a key press, and Hide fades back and runs the same coroutine with init false. Tweens
 * use TimeScaleIndependentUpdate, so they animate at normal speed while the game is slowed. The
 * tutorialInProgress and animateSpaceBar flags coordinate the running coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    #region Singleton
    private static TutorialManager instance;
    public static TutorialManager Instance { get { return instance; } }
    /// <summary>
    /// Stores the starting arrow positions before any ping-pong tween moves them, so each tutorial
    /// run can reset the arrows there. The opponent camera stays off until the CL2 tutorial turns
    /// it on.
    /// </summary>
    private void Awake()
    {
        instance = this;

        initialArrowPosition = arrowsTransform.localPosition;
        initialPositionArrowAttackButton = notificationArrowAttackButton.transform.localPosition;

        opponentCamera.gameObject.SetActive(false);
    }
    #endregion

    public Tutorial tutorial;

    public Color backgroundShowColor;
    public Image background;

    public Transform gameGUI;
    public Transform steeringWheelGUI;

    public Button pauseButton;

    /// <summary>
    /// Set by TutorialCL2Attack while its intro tweens run, so the key wait in IEShow cannot close
    /// the tutorial early.
    /// </summary>
    bool tutorialInProgress = false;

    [Header("Tutorial: CL1 steeringWheel")]
    public Transform arrowsTransform;
    public Vector3 arrowsTargetPosition;

    Vector3 initialArrowPosition;

    [Header("Tutorial: CL2 Attack")]
    public Transform parentStage1;
    public Transform parentStage2;
    public Vector3 arrowAmmoTargetPosition;
    public Transform notificationArrowAttackButton;
    public Vector3 arrowAttackButtonTargetPosition;
    public Image spaceBarImage;
    public Sprite spaceBarSpriteUp;
    public Sprite spaceBarSpriteDown;
    public Camera opponentCamera;
    public Image crossHair;

    Vector3 initialPositionArrowAmmo;
    Vector3 initialPositionArrowAttackButton;
    /// <summary>
    /// Loop condition for SwitchSpaceBarImage. Clearing it ends that coroutine on its next frame.
    /// </summary>
    bool animateSpaceBar;
    public float downTime;
    public float upTime;
    bool isImageSpaceBarUp;

    /// <summary>
    /// Time scale reached at the end of the fade-in. The default of 0.01 runs the game at 1% speed.
    /// </summary>
    [Range (0,1)]public float timeSlowDownTo = 0.01f;
    Vector3 reversedScaleOne = new Vector3(-1,1,1);
    public float slowUpDownSpeed = 10;

    public void Init()
    {
        // The hide branch of TutorialCL2Attack sets this flag and unregisters the callback, so the
        // tutorial appears only once.
        if (!PersistedData.Instance.TutorialCL2AttackShown)
        {
            LevelManager.Instance.RegisterOnCL2Enter(ShowTutorialCL2Attack);
        }
    }

    public void ShowTutorialCL2Attack()
    {
        // WaitForSeconds counts scaled time, so the 1.85 second delay stretches if timeScale is
        // already below 1.
        Show(Tutorial.CL2Attack,1.85f);
    }

    public void Show(Tutorial tutorial, float delay = 0)
    {
        StartCoroutine(IEShow(tutorial, delay));
    }

    IEnumerator IEShow(Tutorial tutorial, float delay = 0)
    {
        // With the default delay of 0, the wait still lasts at least one frame.
        yield return new WaitForSeconds(delay);

        pauseButton.interactable = false;
        background.gameObject.SetActive(true);

        float t = 0;
        // Example: slowUpDownSpeed 10 and deltaTime 0.02 give t = 0.2 after one frame, so the
        // color is 20% of the way to backgroundShowColor and timeScale is Lerp(1, 0.01, 0.2) =
        // 0.802. Time.deltaTime is scaled, so each step shrinks as timeScale drops. Lerp clamps t,
        // so an overshoot past 1 lands exactly on the target values.
        while (t < 1)
        {
            t += Time.deltaTime * slowUpDownSpeed;

            // fade in
            Color targetColor = Color.Lerp(Color.clear, backgroundShowColor, t) ;
            background.color = targetColor;

            // lower time scale
            Time.timeScale = Mathf.Lerp(1, timeSlowDownTo, t);

            yield return null;
        }

        switch (tutorial)
        {
            case Tutorial.CL1SteeringWheel:
                StartCoroutine(TutorialCL1SteeringWheel(true));
                break;
            case Tutorial.CL2Attack:
                StartCoroutine(TutorialCL2Attack(true));
                break;
            // None has no animation of its own, so it goes straight to the fade-out.
            case Tutorial.None:
                Hide(tutorial);
                yield break;
            default:
                break;
        }

        // Input.anyKey is true only while a key is held. The loop ends on a held key once no intro
        // is running.
        while (!Input.anyKey || tutorialInProgress)
        {
            yield return null;
        }

        Hide(tutorial);
    }

    public void Hide(Tutorial tutorial)
    {
        StartCoroutine(IEHide(tutorial));
    }

    IEnumerator IEHide(Tutorial tutorial)
    {
        // The tutorial out-animation is started but not awaited, so it runs in parallel with the
        // fade-out below.
        switch (tutorial)
        {
            case Tutorial.CL1SteeringWheel:
                StartCoroutine(TutorialCL1SteeringWheel(false));
                break;
            case Tutorial.CL2Attack:
                StartCoroutine(TutorialCL2Attack(false));
                break;
            default:
                break;
        }

        // Mirrors the fade-in, restoring timeScale to 1. The steps grow as timeScale rises.
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * slowUpDownSpeed;

            // fade out
            Color targetColor = Color.Lerp(backgroundShowColor, Color.clear, t);
            background.color = targetColor;

            // restore time scale
            Time.timeScale = Mathf.Lerp(timeSlowDownTo, 1, t);

            yield return null;
        }

        pauseButton.interactable = true;
        background.gameObject.SetActive(false);
    }

    IEnumerator TutorialCL1SteeringWheel(bool init)
    {
        if (init)
        {
            // Index 0 draws gameGUI behind its later siblings. The hide branch restores the order
            // with steeringWheelGUI at index 0.
            gameGUI.transform.SetSiblingIndex(0);

            arrowsTransform.localPosition = initialArrowPosition;
            arrowsTransform.localScale = Vector3.zero;

            arrowsTransform.gameObject.SetActive(true);
            yield return StartCoroutine(Go.to(arrowsTransform, 0.25f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)).waitForCompletion());

            // An iteration count of -1 makes the ping-pong repeat indefinitely.
            yield return StartCoroutine(Go.to(arrowsTransform, 1f, new GoTweenConfig().localPosition(arrowsTargetPosition).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)).waitForCompletion());
        }
        else
        {
            yield return StartCoroutine(Go.to(arrowsTransform, 0.25f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)).waitForCompletion());

            // Stops the looping position tween before the arrows are hidden.
            Go.killAllTweensWithTarget(arrowsTransform);
            arrowsTransform.gameObject.SetActive(false);

            gameGUI.transform.SetSiblingIndex(1);
            steeringWheelGUI.transform.SetSiblingIndex(0);

            PersistedData.Instance.TutorialCL1DrivingShown = true;
        }
    }

    IEnumerator TutorialCL2Attack(bool init)
    {
        if (init)
        {
            tutorialInProgress = true;

            gameGUI.transform.SetSiblingIndex(1);
            steeringWheelGUI.transform.SetSiblingIndex(0);

            // prepara pallino
            notificationArrowAttackButton.gameObject.SetActive(true);
            notificationArrowAttackButton.transform.localScale = Vector3.zero;
            notificationArrowAttackButton.transform.localPosition = initialPositionArrowAttackButton;

            // prepara cross hair
            crossHair.transform.localScale = Vector3.zero;

            background.transform.SetParent(parentStage1);

            background.transform.SetParent(parentStage2);

            // reversedScaleOne makes the arrow grow in mirrored horizontally.
            Go.to(notificationArrowAttackButton, 0.25f, new GoTweenConfig().scale(reversedScaleOne).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
            Go.to(notificationArrowAttackButton, 0.5f, new GoTweenConfig().localPosition(arrowAttackButtonTargetPosition).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

            opponentCamera.gameObject.SetActive(true);

            crossHair.enabled = true;
            yield return StartCoroutine(Go.to(crossHair.transform, 0.25f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)).waitForCompletion());
            // Pulses the crosshair between scale 1 and 1.25 until the hide branch kills its
            // tweens.
            Go.to(crossHair.transform, 0.5f, new GoTweenConfig().scale(Vector3.one * 1.25f).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

            // Cleared only after the crosshair finishes scaling in, so from here a key press can
            // close the tutorial.
            tutorialInProgress = false;

            StartCoroutine(SwitchSpaceBarImage());
        }
        else
        {
            Go.to(notificationArrowAttackButton, 0.25f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

            // Waits for the crosshair to shrink before disabling it and the camera, so the shrink
            // stays visible.
            yield return StartCoroutine(Go.to(crossHair.transform, 0.25f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.SineInOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)).waitForCompletion());
            crossHair.enabled = false;
            Go.killAllTweensWithTarget(crossHair.transform);

            opponentCamera.gameObject.SetActive(false);

            Go.killAllTweensWithTarget(notificationArrowAttackButton);
            notificationArrowAttackButton.gameObject.SetActive(false);

            PersistedData.Instance.TutorialCL2AttackShown = true;
            LevelManager.Instance.UnRegisterOnCL2Enter(ShowTutorialCL2Attack);

            // Ends SwitchSpaceBarImage, which then deactivates the space bar image.
            animateSpaceBar = false;
        }
    }

    IEnumerator SwitchSpaceBarImage()
    {
        spaceBarImage.gameObject.SetActive(true);
        animateSpaceBar = true;

        // Uses real time, so the toggle rate ignores the lowered timeScale. isImageSpaceBarUp
        // starts false, so the first switch waits downTime. Example: with downTime 0.3 and upTime
        // 0.2, the sprite changes at about 0.3 s, 0.5 s, 0.8 s, and so on.
        float t = Time.realtimeSinceStartup;
        while (animateSpaceBar)
        {
            if (t + (isImageSpaceBarUp ? upTime : downTime) < Time.realtimeSinceStartup)
            {
                t = Time.realtimeSinceStartup;
                ToggleSpaceBarImage();
            }

            yield return null;
        }

        spaceBarImage.gameObject.SetActive(false);
    }

    void ToggleSpaceBarImage()
    {
        isImageSpaceBarUp = !isImageSpaceBarUp;
        // The sprite always follows the flag, so the up and down sprites alternate on each call.
        spaceBarImage.sprite = isImageSpaceBarUp ? spaceBarSpriteUp : spaceBarSpriteDown;
    }
}
