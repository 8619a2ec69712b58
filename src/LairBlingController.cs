/*
 * Base class for purchasable lair decorations; each subclass supplies the bling type and overrides
 * hooks to restyle its meshes. Init creates a price tag wired to OnPressPriceTag, matches tag
 * visibility and the collider to the unlock state, then calls OnInit. Clicking the item asks the
 * stage manager to drive the vehicle to it. Activate parks the vehicle on this item's anchor and
 * plays its animation before OnActivate. A confirmed tag press unlocks the item, refreshes that
 * state and plays a scaling unlock effect.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class LairBlingController : LairNodeController {
    [SerializeField] protected GameObject model;
    [SerializeField] GameObject unlockEffect;
    [SerializeField] Transform unlockEffectAnchor;
    [SerializeField] protected LairBlingPriceTagController priceTagPrefab;
    [SerializeField] protected Transform priceTagParent;

    [SerializeField] bool unlockedInEditor = false;

    [SerializeField] LairAnimationManager.LairAnimationType vehicleAnimation;
    [SerializeField] Transform _vehicleAnchor;

    protected LairBlingPriceTagController priceTag;

    public Material blingUnlockedMaterial;
    public Material blingLockedMaterial;

    [SerializeField] protected Collider blingCollider;

    protected abstract Bling blingType { get; }
    public override Transform vehicleAnchor { get { return _vehicleAnchor; } }

    /// <summary>
    /// The order matters: the tag must exist before UpdateBling hides it, and subclass OnInit runs
    /// last so it sees the settled state.
    /// </summary>
    public override void Init(LairStageController stageController) {
        base.Init(stageController);
        CreatePriceTag();
        UpdateBling();
        OnInit();
    }
    public override void Activate() {
        this.stageController.stageManager.vehicle.agent.enabled = false;
        this.stageController.stageManager.vehicle.Animate(vehicleAnchor, 0.3f);
        this.stageController.stageManager.vehicle.lairAnimationManager.TriggerAnimation(vehicleAnimation);
        OnActivate();
    }
    public override void Deactivate() {
        OnDeactivate();
    }
    public virtual void OnInit() {
    }
    public virtual void OnActivate() {
    }
    public virtual void OnDeactivate() {
        this.stageController.stageManager.vehicle.lairAnimationManager.StopCurrentAnimation();
    }
    /// <summary>
    /// Whatever collider was set in the inspector is replaced by this object's BoxCollider, or by
    /// null if it has none; UpdateBling checks for null.
    /// </summary>
    void Awake()
    {
        blingCollider = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Clicks count only while lair input is on, settings are closed and an anchor exists; the
    /// model then scales up to 1.25 as feedback.
    /// </summary>
    void OnMouseUp() {
        if (LairSceneController.Instance.UInteractable && !LairSceneController.Instance.IsSettingsActive 
            && vehicleAnchor != null) {
            stageController.stageManager.DriveVehicle(this);
            Go.to(model.transform, 0.5f, new GoTweenConfig().scale(Vector3.one * 1.25f).setEaseType(GoEaseType.BackIn));
        }
    }

    /// <summary>
    /// Unsubscribes the tag's event; subclasses that override this call base first.
    /// </summary>
    protected virtual void OnDestroy() {
        if (priceTag != null) {
            priceTag.OnPressPriceTag -= OnPressPriceTag;
        }
    }

    /// <summary>
    /// The tag shows only while the item is locked, and the collider is on only once it is
    /// unlocked.
    /// </summary>
    void UpdateBling() {
        if (priceTag) {
            priceTag.gameObject.SetActive(!IsBlingUnlocked());
        }
        if(blingCollider != null) {
            blingCollider.enabled = IsBlingUnlocked();
        }
    }

    public bool IsBlingUnlocked() {
        return UnlockManager.Instance.IsBlingUnlockd(blingType);
    }

    /// <summary>
    /// The tag sits at zero local offset and rotation under priceTagParent, and the handler is
    /// subscribed before Init. Without a prefab no tag exists, so the item cannot be bought from
    /// here.
    /// </summary>
    void CreatePriceTag() {
        if (priceTagPrefab) {
            priceTag = Instantiate(priceTagPrefab);
            priceTag.transform.SetParent(priceTagParent, false);
            priceTag.transform.localPosition = Vector3.zero;
            priceTag.transform.localRotation = Quaternion.identity;
            priceTag.OnPressPriceTag += OnPressPriceTag;
            priceTag.Init(PriceManager.Instance.GetBlingPrice(blingType), stageController.stageManager.lairCamera, blingType);
        }
    }
    /// <summary>
    /// Reached from the tag after it has spent the price. Subclasses call base first so that their
    /// material swaps read the new unlocked state.
    /// </summary>
    public virtual void OnPressPriceTag() {
        UnlockManager.Instance.UnlockBling(blingType);
        UpdateBling();
        StartCoroutine(NewUnlockEffect(model, unlockEffectAnchor));
    }
    /// <summary>
    /// The effect grows from zero to unit scale over 0.5 s, tweens to a random 2 to 3.5 times, and
    /// holds for 2 s. It then starts another random scale tween and a shrink to zero together,
    /// waiting only on the shrink. After the effect is destroyed, the given model grows to scale 2.
    /// </summary>
    public IEnumerator NewUnlockEffect(GameObject model, Transform unlockEffectAnchor) {
        AudioController.Instance.PlayAudio(SfxCategory.Lair, (int)LairSfx.BallPitUnlocked);
        GameObject newEffect = Instantiate(unlockEffect, unlockEffectAnchor.transform.localPosition, Quaternion.identity) as GameObject;
        newEffect.transform.SetParent(unlockEffectAnchor.transform);
        newEffect.transform.localPosition = Vector3.zero;
        newEffect.transform.localScale = Vector3.zero;
        yield return StartCoroutine(Go.to(newEffect.transform, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BounceOut)).waitForCompletion());
        Go.to(newEffect.transform, 0.5f, new GoTweenConfig().scale(Vector3.one * (UnityEngine.Random.Range(2f, 3.5f))).setEaseType(GoEaseType.BackIn));
        yield return new WaitForSeconds(2f);
        Go.to(newEffect.transform, 0.5f, new GoTweenConfig().scale(Vector3.one * (UnityEngine.Random.Range(2f, 3.5f))).setEaseType(GoEaseType.BackIn));
        yield return StartCoroutine(Go.to(newEffect.transform, 0.5f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.BounceInOut)).waitForCompletion());
    
        Destroy(newEffect);
        Go.to(model.transform, 0.5f, new GoTweenConfig().scale(Vector3.one * 2f).setEaseType(GoEaseType.BackIn));
    }
}
