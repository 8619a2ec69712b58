/*
 * Runs the in-game HUD as a single instance: Start records the home positions of the steering
 * wheel, stud counter and pause button, and registers with LevelManager for CL2 enter, CL2 exit
 * and reset. CL2 enter and exit show or hide the attack button, ammo counter and health display.
 * Reset snaps the three elements home and hides the attack button at once.
 */
using UnityEngine;

public class GameGUIScreen : MonoBehaviour
{
    private static GameGUIScreen instance;
    public RectTransform steeringWheelTransform;
    public RectTransform studsCollectedTransform;
    public RectTransform pauseButtonTransform;
    private Vector3 steeringWheelInitialPosition;
    private Vector3 studsCollectedInitialPosition;
    private Vector3 pauseButtonInitialPosition;

    public static GameGUIScreen Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second copy destroys its own GameObject, so Instance keeps the first one.
        if (instance != null)
            Destroy(gameObject);
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        studsCollectedInitialPosition = studsCollectedTransform.localPosition;
        pauseButtonInitialPosition = pauseButtonTransform.localPosition;
        steeringWheelInitialPosition = steeringWheelTransform.localPosition;       

        LevelManager.Instance.RegisterOnCL2Enter(DoCL2Enter);
        LevelManager.Instance.RegisterOnCL2Exit(DoCL2Exit);
        LevelManager.Instance.RegisterOnReset(DoReset);
    }

    //! Method that is registered to the levelmanager on CL2 enter.
    public void DoCL2Enter()
    {
        LevelManager.Instance.attackButtonGui.SetActive(true);
        UIPickupManager.Instance.ShowHideAmmoCollected(true);
        HealthGUIManager.Instance.GUISetupHealth(1f);
    }

    //! Method that is registered to the levelmanager on CL2 exit.
    public void DoCL2Exit()
    {
        LevelManager.Instance.attackButtonGui.SetActive(false);
        UIPickupManager.Instance.ShowHideAmmoCollected(false);
        HealthGUIManager.Instance.HealthReset();
    }

    //! Method that is registered to the levelmanager on reset.
    public void DoReset()
    {
        studsCollectedTransform.localPosition = studsCollectedInitialPosition;
        pauseButtonTransform.localPosition = pauseButtonInitialPosition;
        steeringWheelTransform.localPosition = steeringWheelInitialPosition;
        // The second argument makes the hide instant: the container is deactivated rather than
        // slid out.
        LevelManager.Instance.attackButtonGui.SetActive(false, true);
        HealthGUIManager.Instance.HealthReset();
    }

    public void ShowGUI()
    {
        // Offsets add to the current positions, so repeated calls keep moving the elements until
        // DoReset restores them. Delays of 0, 0.1 and 0.2 seconds stagger the three 0.2-second
        // slides.
        Go.to(pauseButtonTransform, 0.20f, new GoTweenConfig().localPosition(pauseButtonTransform.localPosition + new Vector3(-90.5f, -153, 0)).setEaseType(GoEaseType.SineOut));
        Go.to(studsCollectedTransform, 0.20f, new GoTweenConfig().localPosition(studsCollectedTransform.localPosition + new Vector3(0, -120, 0)).setEaseType(GoEaseType.SineOut).setDelay(0.1f));
        Go.to(steeringWheelTransform, 0.20f, new GoTweenConfig().localPosition(steeringWheelTransform.localPosition + new Vector3(0, 120, 0)).setEaseType(GoEaseType.SineOut).setDelay(0.2f));
    }

    public void PauseActive()
    {
        // Targets the recorded position minus 100, not the current one, and is the only tween here
        // using the time-scale-independent update type.
        Go.to(steeringWheelTransform, 0.2f, new GoTweenConfig().localPosition(steeringWheelInitialPosition - new Vector3(0, 100, 0)).setEaseType(GoEaseType.SineOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
    }

    public void ResumeFromPause()
    {
        // Rises 220 from wherever the wheel is: after ShowGUI (+120) and PauseActive (-100), it
        // lands at the recorded position plus 120.
        Go.to(steeringWheelTransform, 0.2f, new GoTweenConfig().localPosition(steeringWheelTransform.localPosition + new Vector3(0, 220, 0)).setEaseType(GoEaseType.SineOut));
    }
}
