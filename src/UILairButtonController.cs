using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A lair screen button: a click raises OnClick while it is interactable.
/// </summary>
public class UILairButtonController : MonoBehaviour, IPointerClickHandler
{
    public event Action OnClick;
    public bool isInteractable = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isInteractable && OnClick != null)
            OnClick();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
