/*
 * Controls a world-space price tag for one bling item. Init points its canvas at the given camera,
 * shows the price and colours it by affordability. A click tries to spend the price. On success
 * the tag shrinks to nothing and then raises OnPressPriceTag; on failure it plays a denied sound
 * and a pulse. Clicks are ignored while either animation runs.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LairBlingPriceTagController : MonoBehaviour, IPointerClickHandler {
    public Action OnPressPriceTag;
    [SerializeField] Text textPrice;
    public Color affordableColor;
    public Color unaffordableColor;
    int price = 0; Bling bling;
    
    bool interactable = true;

    public void Init(int price, Camera eventCamera, Bling bling) {
        GetComponent<Canvas>().worldCamera = eventCamera;
        textPrice.text = price.ToString();
        textPrice.color = (UnlockManager.Instance.CanPlayerAffordBling(bling)) ? affordableColor : unaffordableColor;
        this.price = price;
        this.bling = bling;
    }
    /// <summary>
    /// Interactable is never reset after a successful purchase, so one tag sells only once.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if(interactable) {
            interactable = false;
            if(PersistedData.Instance.SpendStuds(price)) {
                StartCoroutine(IEOnPressPriceTag());
            } else {
                StartCoroutine(IEOnPressPriceTagDenied());
            }
        }
    }

    IEnumerator IEOnPressPriceTagDenied() {
        AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.UiDenied);
        // Pulses threefold from the current scale and back before clicks are allowed again.
        yield return StartCoroutine(Go.to(transform, 0.25f, new GoTweenConfig().scale(transform.localScale*3f).setEaseType(GoEaseType.BackPingPong)).waitForCompletion());
        interactable = true;
    }

    IEnumerator IEOnPressPriceTag() {
        yield return StartCoroutine(Go.to(transform, 0.25f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.BackOut)).waitForCompletion());
        // Invoked without a null check, so a subscriber must be attached before any click.
        OnPressPriceTag();
    }
}
