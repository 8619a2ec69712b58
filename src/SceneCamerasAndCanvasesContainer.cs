/*
 * Groups the canvases and cameras for one AppState and registers itself with CameraAndGUIManager
 * in Awake. The manager can then show or hide the whole group through SetActive.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneCamerasAndCanvasesContainer : MonoBehaviour
{
    public AppState associatedAppState;

    public GameObject[] canvasObjects;
    public Camera[] cameras;

    void Awake()
    {
        CameraAndGUIManager.Instance.RegisterContainer(this, associatedAppState);
    }
    public void SetActive(bool value)
    {
        for (int i = 0; i < canvasObjects.Length; i++)
		{
			canvasObjects[i].SetActive(value);
		}

		for (int i = 0; i < cameras.Length; i++)
		{
			cameras[i].enabled = value;
		}

        // Only on activation, the first EventSystem found is disabled and re-enabled, which runs
        // its OnDisable and OnEnable.
        if (value)
        {
            RestartEventSystem();
        }
    }

    void RestartEventSystem()
    {
        EventSystem eventSystem = GameObject.FindObjectOfType<EventSystem>();

        if (eventSystem)
        {
            eventSystem.enabled = false;
            eventSystem.enabled = true;
        }
    }
}
