/*
 * Pauses gameplay by setting Time.timeScale to 0 and sliding the pause panel 560 units left, and
 * resumes by restoring the scale and sliding it back. isActive guards both steps, so the panel
 * only moves between its two positions. The tweens use time-scale-independent updates because at
 * scale 0 ordinary updates would not advance. The home button restores time and loads the loading
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseInGame : PauseManager
{   
    [SerializeField]
    private Button homeButton;
    public Button activatePauseButton;
    public Button resumePlayButton;
    public AnimationCurve resumePlayButtonCurve;
    public Transform pauseScreenTransform;
    private Vector3 targetPos;
    private bool isActive = false;

    public bool activeStatus
    {
        get { return isActive; }
    }



    private void Awake()
    {
        activatePauseButton.onClick.AddListener(() => OnClickActivatePause());
        resumePlayButton.onClick.AddListener(() => OnClickResumeGame());
        homeButton.onClick.AddListener(() => OnClickGoHome());
    }


	private void Update()
	{
		if(isActive)
		{
		}
	}

    public void OnClickActivatePause()
	{
		if(!isActive)
		{
            GameGUIScreen.Instance.PauseActive();

			// So that everything freezes!
			Time.timeScale = 0;
			isActive = true;

			targetPos = pauseScreenTransform.localPosition - new Vector3(560, 0, 0);
			Go.to(pauseScreenTransform, 0.15f, new GoTweenConfig()
				.localPosition(targetPos)
				.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
			);
		}
	}

	private void OnClickResumeGame()
	{
		// Only an open pause screen slides back, so a second resume cannot drift it.
		if(!isActive)
			return;

        GameGUIScreen.Instance.ResumeFromPause();

		// So that time moves normally again!
		Time.timeScale = 1;
		isActive = false;

		targetPos = pauseScreenTransform.localPosition + new Vector3(560, 0, 0);
		Go.to(pauseScreenTransform, 0.15f, new GoTweenConfig()
			.localPosition(targetPos)
			.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
		);

	}

	public void OnClickGoHome()
	{
		// Time.timeScale is global and survives scene loads, so it is restored before leaving.
		Time.timeScale = 1;
		isActive = false;

        SceneLoader.Instance.LoadLoadingScene();

	}



}
