using UnityEngine;

/// <summary>
/// The lair scene's state: whether taps in the lair are handled, and whether settings are open.
/// </summary>
public class LairSceneController : MonoBehaviour
{
    private static LairSceneController instance;
    public static LairSceneController Instance { get { return instance; } }

    public LairStageManager stageManager;

    private bool uInteractable = true;
    public bool UInteractable { get { return uInteractable; } set { uInteractable = value; } }

    private bool isSettingsActive;
    public bool IsSettingsActive { get { return isSettingsActive; } set { isSettingsActive = value; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (stageManager == null)
            stageManager = LairStageManager.Instance;
    }
}
