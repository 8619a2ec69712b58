using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The conflict machine's touch panel. While held, worldDelta is this frame's horizontal drag in
/// world units; OnRelease fires on every release, then OnPress if the pointer hardly moved (a tap).
/// </summary>
public class UILairScrollablePanelController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public event Action OnPress;
    public event Action OnRelease;
    public bool isInteractable;
    public bool isPressed { get; private set; }
    public Vector3 worldDelta { get; private set; }

    /// <summary>
    /// World units a drag across the whole screen width scrolls.
    /// </summary>
    public float worldUnitsPerScreenWidth = 10f;
    /// <summary>
    /// A release within this many pixels of the press counts as a tap.
    /// </summary>
    public float tapDistance = 10f;

    private Vector2 pressPosition;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractable)
            return;
        isPressed = true;
        pressPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isPressed)
            worldDelta += new Vector3(eventData.delta.x / Screen.width * worldUnitsPerScreenWidth, 0f, 0f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isPressed)
            return;
        isPressed = false;
        worldDelta = Vector3.zero;
        if (OnRelease != null)
            OnRelease();
        if (isInteractable && (eventData.position - pressPosition).magnitude <= tapDistance && OnPress != null)
            OnPress();
    }

    /// <summary>
    /// The drag is read in Update, so it is cleared once this frame is over.
    /// </summary>
    void LateUpdate()
    {
        worldDelta = Vector3.zero;
    }
}
