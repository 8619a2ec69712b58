/*
 * Loads named scenes asynchronously through a lazily created singleton that persists across loads,
 * and reports combined progress. Each public entry point starts LoadScenes with a scene list.
 * LoadScenes loads the scenes one at a time through LoadScene, waits ten frames, then passes the
 * target AppState to GameManager.SceneLoadingDone. The loadAdditive flag chooses between adding
 * scenes to the open ones and replacing them.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
    static SceneLoader instance;
    public static SceneLoader Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Scene Loader");
                instance = go.AddComponent<SceneLoader>();
                // Keeps the loader alive across non-additive loads, which would otherwise destroy
                // the object running the coroutine.
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    int numOfScenesToLoad;
    float additiveProgress;
    float currentOperationProgress;

    public bool IsAudioSceneLoaded
    {
        get;
        private set;
    }

    public float Progress
    {
        get
        {
            // Example: loading 2 scenes with the first finished and the second at 0.5 gives (1 +
            // 0.5) / 2 = 0.75. Before any load numOfScenesToLoad is 0, so the result is NaN.
            return (additiveProgress + currentOperationProgress) / (float)numOfScenesToLoad;
        }
    }

    public void LoadAudioAndCharacterSetSelectionScenes(AppState newAppStateWhenDone)
    {
        // The flag is set when loading starts, not when the Audio scene finishes.
        IsAudioSceneLoaded = true;
        StartCoroutine(LoadScenes(new string[] { "Audio", "CharacterSetSelection" }, newAppStateWhenDone));
    }

	public void LoadLairSceneAfterGameOver(AppState newAppStateWhenDone)
	{
        // Non-additive, so Lair replaces the open scenes.
        StartCoroutine(LoadScenes(new string[] { "Lair" }, newAppStateWhenDone, false));
	}

    public void LoadMainAndCinematicScene(AppState newAppStateWhenDone)
    {
        StartCoroutine(LoadScenes(new string[] { "CinematicsScene", "MainBaked" }, newAppStateWhenDone));
    }

    public void LoadLoadingScene()
    {
        StartCoroutine(LoadScenes(new string[] { "SplashScreen" }, AppState.Loading, false));
    }

    public void LoadAudioLairScenes(AppState newAppStateWhenDone)
    {
        // If an AudioController already exists, neither Audio nor Lair is loaded and the state
        // changes at once.
        if (AudioController.Instance)
        {
            GameManager.Instance.ChangeAppState(newAppStateWhenDone);
        }
        else
        {
            IsAudioSceneLoaded = true;
            StartCoroutine(LoadScenes(new string[] { "Audio", "Lair" }, newAppStateWhenDone));
        }
    }

    #region Loading

    IEnumerator LoadScenes(string[] scenes, AppState appStateWhenDone, bool loadAdditive = true, GameObject destroyAfterDone = null)
    {
        numOfScenesToLoad = scenes.Length;

        // An empty list returns early, so SceneLoadingDone is not called.
        if (numOfScenesToLoad == 0)
        {
            yield break;
        }

        additiveProgress = 0;

        for (int i = 0; i < scenes.Length; i++)
        {
            yield return StartCoroutine(LoadScene(scenes[i], loadAdditive));
        }
        // Ten extra frames pass after the last load before control is handed over.
        for (int i = 0; i < 10; i++)
        {
            yield return null;
        }
        if (destroyAfterDone != null)
        {
            Destroy(destroyAfterDone);
            yield return null;
        }
        yield return 0;

        GameManager.Instance.SceneLoadingDone(appStateWhenDone);
        
        // The splash screen is destroyed only after additive loads.
        if(SplashScreen.Instance && loadAdditive)
            Destroy(SplashScreen.Instance.gameObject);

        // Cinematic is the only state that also initialises LevelManager here.
        if (appStateWhenDone == AppState.Cinematic)
            LevelManager.Instance.Initialize();
    }

    IEnumerator LoadScene(string scene, bool loadAdditive = true)
    {
        AsyncOperation asyncLevelLoad;
        if (loadAdditive)
        {
            asyncLevelLoad = Application.LoadLevelAdditiveAsync(scene);

            do
            {
                // Sampled once per frame until isDone, so Progress moves while a scene loads.
                currentOperationProgress = asyncLevelLoad.progress;
                yield return null;
            }
            while (!asyncLevelLoad.isDone);
        }
        else
        {
            asyncLevelLoad = Application.LoadLevelAsync(scene);
            do
            {
                currentOperationProgress = asyncLevelLoad.progress;
                yield return null;
            }
            while (!asyncLevelLoad.isDone);
        }
        // Counts one finished scene and clears the partial fraction, so Progress does not count
        // that scene twice.
        additiveProgress++;
        currentOperationProgress = 0;
    }

    #endregion
}
