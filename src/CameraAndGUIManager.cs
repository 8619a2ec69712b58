using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent registry of the cameras, canvases and scene containers of each app state. Showing a
/// state turns on what is registered for it and turns off the rest; destroyed entries are skipped.
/// </summary>
public class CameraAndGUIManager : MonoBehaviour
{
    #region singleton
    private static CameraAndGUIManager instance;
    public static CameraAndGUIManager Instance { get { return instance; } }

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

    private readonly List<KeyValuePair<Object, AppState>> entries = new List<KeyValuePair<Object, AppState>>();

    public void RegisterContainer(SceneCamerasAndCanvasesContainer container, AppState appState) { Register(container, appState); }
    public void RegisterCamera(Camera camera, AppState appState) { Register(camera, appState); }
    public void RegisterCanvas(Canvas canvas, AppState appState) { Register(canvas, appState); }

    /// <summary>
    /// An entry stays as its scene built it until the next state change, which follows every load.
    /// </summary>
    void Register(Object entry, AppState appState)
    {
        entries.Add(new KeyValuePair<Object, AppState>(entry, appState));
    }

    public void ShowAppState(AppState appState)
    {
        entries.RemoveAll(e => !e.Key);
        foreach (var entry in entries)
            SetActive(entry.Key, entry.Value == appState);
    }

    static void SetActive(Object entry, bool value)
    {
        if (entry is SceneCamerasAndCanvasesContainer)
            ((SceneCamerasAndCanvasesContainer)entry).SetActive(value);
        else if (entry is Camera)
            ((Camera)entry).enabled = value;
        else if (entry is Canvas)
            ((Canvas)entry).gameObject.SetActive(value);
    }
}
