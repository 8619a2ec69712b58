using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Steering surface: while the pointer is held, the horizontal drag since the press, as a share of
/// the screen width times sensitivity, turns LevelManager's steering wheel. Releasing straightens it.
/// </summary>
public class InputDetector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float sensitivity = 2f;

    private bool dragEnded = true;
    private float pressX;

    public bool DragEnded { get { return dragEnded; } }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragEnded = false;
        pressX = Input.mousePosition.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        dragEnded = true;
        LevelManager.Instance.steeringWheel.UpdateWheel(0f);
    }

    void Update()
    {
        if (!dragEnded)
            LevelManager.Instance.steeringWheel.UpdateWheel((Input.mousePosition.x - pressX) / Screen.width * sensitivity);
    }
}
