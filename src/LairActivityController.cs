using UnityEngine;

/// <summary>
/// A lair node with its own screen, such as the conflict machine. Showing it takes lair input
/// away until it hides again. activityObject must not be this controller's own GameObject.
/// </summary>
public class LairActivityController : LairNodeController
{
    [SerializeField] GameObject activityObject;
    [SerializeField] Transform _vehicleAnchor;

    public LairSceneController sceneController { get; private set; }
    public override Transform vehicleAnchor { get { return _vehicleAnchor ? _vehicleAnchor : transform; } }

    public virtual void Show(LairSceneController sceneController, LairStageController stageController)
    {
        this.sceneController = sceneController;
        this.stageController = stageController;
        sceneController.UInteractable = false;
        if (activityObject)
            activityObject.SetActive(true);
    }

    public virtual void Hide()
    {
        if (activityObject)
            activityObject.SetActive(false);
        if (sceneController)
            sceneController.UInteractable = true;
    }

    public override void Activate()
    {
        Show(LairSceneController.Instance, stageController);
    }

    public override void Deactivate()
    {
        Hide();
    }

    /// <summary>
    /// A tap drives the vehicle here, as on a decoration.
    /// </summary>
    void OnMouseUp()
    {
        if (LairSceneController.Instance.UInteractable && !LairSceneController.Instance.IsSettingsActive)
            stageController.stageManager.DriveVehicle(this);
    }
}
