/*
 * ChangeAppState is the single path between states. It records the previous state and has
 * CameraAndGUIManager show the new one. Once the audio scene is in, it refreshes the audio, then
 * runs that state's work. Scene loads end in SceneLoadingDone, which re-enters ChangeAppState, so
 * previousAppState tells the Loading case where the player came from. Update and LateUpdate
 * forward per-frame work to the manager of the current state. Studs and blueprints are kept in
 * PersistedData.
 */
using UnityEngine;

/// <summary>
/// Persistent singleton that moves the game between app states: it shows each state's cameras and
/// canvases, starts its audio and loads the scenes the next state needs.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region singleton
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    /// <summary>
    /// The first instance survives scene loads; the copy in a reloaded SplashScreen destroys itself.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            Destroy(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    #endregion

    private AppState currentAppState;
    private AppState previousAppState;
    public AppState CurrentAppState { get { return currentAppState; } }

    public int TotalStudsCollected { get { return PersistedData.Instance.StudsCount; } }
    public void AddToTotalStudsCollected(int amount) { PersistedData.Instance.AddStuds(amount); }
    public int TotalBlueprintCount
    {
        get { return PersistedData.Instance.BlueprintCount; }
        set { PersistedData.Instance.BlueprintCount = value; }
    }

    #region Lyfe
    void Start()
    {
        // Only the kept instance starts the flow, so a duplicate from a reloaded SplashScreen does
        // not restart it.
        if (instance == this)
            ChangeAppState(AppState.Loading);
    }

    void Update()
    {
        // Each manager is checked because its scene may not be loaded; a destroyed object also
        // tests false.
        if (currentAppState == AppState.Loading && SplashScreen.Instance)
            SplashScreen.Instance.DoUpdate();
        else if (currentAppState == AppState.Game && LevelManager.Instance)
            LevelManager.Instance.DoUpdate();
    }

    void LateUpdate()
    {
        if (currentAppState == AppState.Cinematic && CinematicManager.Instance)
            CinematicManager.Instance.DoLateUpdate();
    }
    #endregion

    public void SceneLoadingDone(AppState state)
    {
        ChangeAppState(state);
    }

    public void ChangeAppState(AppState state)
    {
        // Saved before overwriting, because the Loading and Cinematic cases branch on it.
        previousAppState = currentAppState;
        currentAppState = state;
        CameraAndGUIManager.Instance.ShowAppState(state);
        // The first Loading runs before the audio scene exists, so audio starts with a later
        // state.
        if (SceneLoader.Instance.IsAudioSceneLoaded)
            AudioController.Instance.InitAudioList(state);

        switch (state)
        {
            case AppState.Loading:
                // Each load is given the state to enter next. For example, leaving
                // CharacterSelection for Loading with a hero chosen loads the main and cinematic
                // scenes, and then enters Cinematic.
                if (!PersistedData.Instance.StartHeroHasBeenChosen)
                    SceneLoader.Instance.LoadAudioAndCharacterSetSelectionScenes(AppState.CharacterSelection);
                else if (previousAppState == AppState.CharacterSelection || previousAppState == AppState.Lair)
                    SceneLoader.Instance.LoadMainAndCinematicScene(AppState.Cinematic);
                else if (previousAppState == AppState.Game || previousAppState == AppState.Cinematic || previousAppState == AppState.Reward)
                    SceneLoader.Instance.LoadLairSceneAfterGameOver(AppState.Lair);
                else
                    SceneLoader.Instance.LoadAudioLairScenes(AppState.Lair);
                break;
            case AppState.Cinematic:
                // Coming from Loading means the match is starting; otherwise playingAsVillain
                // picks the outro.
                CinematicManager.Instance.PlayCinematic(previousAppState == AppState.Loading ? CinematicType.Intro
                    : ConflictManager.Instance.playingAsVillain ? CinematicType.OutroVillainWin : CinematicType.OutroHeroWin);
                break;
            case AppState.Game:
                GameGUIScreen.Instance.ShowGUI();
                // Shown each time Game is entered until the persisted flag is set.
                if (!PersistedData.Instance.TutorialCL1DrivingShown)
                    TutorialManager.Instance.Show(Tutorial.CL1SteeringWheel);
                break;
            case AppState.Reward:
                OutroRewardManager.Instance.ActivateRewardScreen();
                break;
        }
    }
}
