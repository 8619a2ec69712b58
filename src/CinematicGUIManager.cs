using UnityEngine;

/// <summary>
/// The cutscenes' overlay: letterbox bars that slide in and out, and a full-screen black panel.
/// </summary>
public class CinematicGUIManager : MonoBehaviour
{
    #region singleton
    private static CinematicGUIManager instance;
    public static CinematicGUIManager Instance { get { return instance; } }
    #endregion

    public Transform topBar;
    public Transform bottomBar;
    /// <summary>
    /// How far each bar slides in from its starting (hidden) position.
    /// </summary>
    public float barHeight = 100f;
    public float slideDuration = 0.5f;
    public GameObject fullScreenBlackPanel;

    private Vector3 topBarHiddenPosition;
    private Vector3 bottomBarHiddenPosition;

    void Awake()
    {
        instance = this;
        topBarHiddenPosition = topBar.localPosition;
        bottomBarHiddenPosition = bottomBar.localPosition;
    }

    public void ShowBlackBars()
    {
        SlideBars(barHeight);
    }

    public void HideBlackBars()
    {
        SlideBars(0f);
    }

    public void SetFullScreenBlackPanelActive(bool value)
    {
        fullScreenBlackPanel.SetActive(value);
    }

    void SlideBars(float offset)
    {
        Go.killAllTweensWithTarget(topBar);
        Go.killAllTweensWithTarget(bottomBar);
        Go.to(topBar, slideDuration, new GoTweenConfig().localPosition(topBarHiddenPosition + Vector3.down * offset, false).setEaseType(GoEaseType.SineInOut));
        Go.to(bottomBar, slideDuration, new GoTweenConfig().localPosition(bottomBarHiddenPosition + Vector3.up * offset, false).setEaseType(GoEaseType.SineInOut));
    }
}
