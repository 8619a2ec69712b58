/*
 * Runs the end-of-level reward screen as a chain of coroutines. IEActivateRewardScreen resets the
 * UI and plays particle and audio beats. It then adds ammo (5 studs each) and studs to the
 * persistent total while CountUpAndDown animates the numbers, and finally either swings in the
 * return button or hands off to ContinueToChestReward. That coroutine waits for goToReward, places
 * blueprints already held on the chest and slides the panel aside before
 * CreateNewBlueprintsOnChest drops in new ones. With a full set, the chest pulses until gainReward
 * is set, then opens and the next unlockable is unlocked; ResetElements clears both flags for each
 * run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class OutroRewardManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so the component that woke last is the one
    /// Instance returns.
    /// </summary>
    private static OutroRewardManager instance;

    public static OutroRewardManager Instance
    {
        get { return instance; }
    }

    [Header("Elements")]
    public GameObject elementContainer;
    public Image background;

    public Button buttonReturnToLair;

    public Transform currentStudsCollected;
    public Text currentStudsText;
    public UIShowHide currentStudsShowHide;

    public Transform totalStudsCollected;
    public Text totalStudsText;

    public Transform currentAmmoCollected;
    public Text currentAmmoText;
    public Image currentAmmoIcon;
    public UIShowHide currentAmmoShowHide;

    public Button buttonContinueToOpenChest;
    public Button buttonOpenChest;
    public RawImage renderTexChest;
    public Animator chestAnimator;

    /// <summary>
    /// Captured once in Awake before any tween moves these elements; ResetElements writes them back
    /// so each activation starts from the same layout.
    /// </summary>
    private Vector3 initialTotalStudsPos;
    private Vector3 initialRenderTexPos;
    /// <summary>
    /// Taken from the continue button but also restored onto the return-to-lair button in
    /// ResetElements, so both buttons share one starting angle.
    /// </summary>
    private Vector3 initialButtonRotation;

    [Header("Stat reveal")]
    public Vector3 statSize = new Vector3(0.9f, 0.9f, 0.9f);

    [Range(0f, 10f)]
    public float revealStatScaleFactor = 3f;

    [Range(0f, 15f)]
    public float revealStatSpeed = 7f;

    public AnimationCurve revealStatCurve;

    [Header("Reward Particle Effect")]
    public Transform studParticlesTarget;
    public Transform ammoParticlesOrigin;
    public Transform ammoParticlesTarget;
    /// <summary>
    /// Only indices 2 and 3 are read, as the extra path points passed with each ammo particle, so
    /// the array needs at least four entries.
    /// </summary>
    public Transform[] controlPoints;

    [Header("Bling Particles")]
    public GameObject particlePrefabFireworks;
    public Transform confettiTransform;
    public ParticleSystem[] particleDownFall;
    public ParticleSystem[] particleBurstLeft;
    public ParticleSystem[] particleBurstRight;
    public Transform fireworksOrigin;
    [Range(0f, 30f)]
    public float fireworkOriginMaxRadius = 25f;
    [Range(0f, 10f)]
    public float fireworkRepeatEvery = 1f;
    [Range(0f, 10f)]
    public float fireworkStartDelay;

    [Header("Continue to Reward Chest")]
    public Transform totalStudsTarget;
    public Transform[] totalStudsControlPoints;

    [Header("Reward Chest")]
    public BlueprintOnChestReward prefabBlueprintOnChestReward;
    public Transform prefabSpawnPos;
    /// <summary>
    /// Indexed by blueprint slot from 0 up to AmountOfBlueprintsNeededToUnlock - 1, so it must hold
    /// at least that many transforms.
    /// </summary>
    public Transform[] blueprintChestTargets = new Transform[3];
    public AnimationCurve chestScaleCurve;

    [Header("Blueprints on Reward Chest")]
    [Range(0f, 5f)]
    public float dropInDelay = 1f;
    [Range(0f, 5f)]
    public float scaleUpSpeed = 1.25f;
    [Range(0f, 5f)]
    public float scaleUpDownSpeed = 1.5f;
    [Range(0f, 5f)]
    public float scaleUpFactor = 2f;
    [Range(0f, 5f)]
    public float scaleUpPopFactor = 2.3f;
    [Range(0f, 5f)]
    public float scaleDownSpeed = 2f;
    [Range(0f, 5f)]
    public float scaleDownPopFactor = 4f;

    [Header("Reward")]
    public Reward reward;

    /// <summary>
    /// Every blueprint spawned onto the chest is tracked here so ClearBlueprintsOnChest can destroy
    /// the surplus on the next activation.
    /// </summary>
    private List<GameObject> blueprintsOnChest = new List<GameObject>();
    /// <summary>
    /// Set by the continue and open-chest buttons and polled each frame by the chest coroutines,
    /// which is the only link between those clicks and the waiting code.
    /// </summary>
    private bool goToReward = false;
    private bool gainReward = false;
    /// <summary>
    /// Hashed once; the Unlock bool is set false on every reset and true when the chest opens.
    /// </summary>
    private int unlockHash = Animator.StringToHash("Unlock");

    private void Awake()
    {
        instance = this;

        // Add Buttons Listeners.
        buttonReturnToLair.onClick.AddListener(OnClickReturnToLair);
        buttonOpenChest.onClick.AddListener(() => OnClickOpenChest());
        buttonContinueToOpenChest.onClick.AddListener(() => OnClickContinueToOpenChest());

        // Stays hidden until ActivateRewardScreen turns it on.
        elementContainer.SetActive(false);
        confettiTransform.gameObject.SetActive(false);

        initialTotalStudsPos = totalStudsCollected.transform.localPosition;
        initialRenderTexPos = renderTexChest.transform.localPosition;
        initialButtonRotation = buttonContinueToOpenChest.transform.localEulerAngles;
    }

    private void OnDestroy()
    {
        buttonReturnToLair.onClick.RemoveListener(OnClickReturnToLair);
    }

    private void OnClickReturnToLair()
    {
        ShowReturnToLairButton(false);
        elementContainer.SetActive(false);
        confettiTransform.gameObject.SetActive(false);
        // Also called directly from ContinueToChestReward when the chest stage does not apply.
        SceneLoader.Instance.LoadLoadingScene();
    }

    private void OnClickContinueToOpenChest()
    {
        goToReward = true;
    }

    private void OnClickOpenChest()
    {
        gainReward = true;
        // Disabled at once so the chest can only be asked to open a single time while its opening
        // sequence runs.
        buttonOpenChest.interactable = false;
    }

    public void ActivateRewardScreen()
    {
        // The coroutine runs on this component, so deactivating its GameObject stops the sequence
        // midway.
        StartCoroutine(IEActivateRewardScreen());
    }

    private void ResetElements()
    {
        reward.ResetReward();
        // Runs synchronously up to its first yield, then trims blueprintsOnChest one per frame
        // down to the stored blueprint total.
        StartCoroutine(ClearBlueprintsOnChest());

        // These per-level counts are the starting values that CountUpAndDown later counts down to
        // zero.
        currentAmmoText.text = LevelManager.Instance.AmmoCount.ToString();
        currentAmmoIcon.sprite = UIPickupManager.Instance.GetSprite(PickupType.Ammo, StudType.None);
        currentAmmoShowHide.Hide(true);

        currentStudsText.text = LevelManager.Instance.StudsCount.ToString();
        currentStudsShowHide.Hide(true);

        totalStudsText.text = GameManager.Instance.TotalStudsCollected.ToString();
        totalStudsCollected.localPosition = initialTotalStudsPos;

        renderTexChest.transform.localPosition = initialRenderTexPos;

        buttonOpenChest.interactable = false;

        chestAnimator.SetBool(unlockHash, false);

        gainReward = false;
        goToReward = false;
        // The continue button starts visible but unclickable; ContinueToChestReward enables it and
        // swings it in.
        buttonContinueToOpenChest.gameObject.SetActive(true);
        buttonContinueToOpenChest.transform.localEulerAngles = initialButtonRotation;
        buttonContinueToOpenChest.interactable = false;

        buttonReturnToLair.transform.localEulerAngles = initialButtonRotation;
        buttonReturnToLair.interactable = false;

        ChestReward.Instance.DoReset();
    }

    // First reveal the number of ammo pickups collected and some particle effects to celebrate it, count up to the number of ammo collected, then count down to zero subtracting each ammo from the total stats
    // Same with studs
    private IEnumerator IEActivateRewardScreen()
    {
        elementContainer.SetActive(true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 18);
        // Reset after the container is activated so displayed values, positions and flags are
        // fresh for this run.
        ResetElements();

        confettiTransform.gameObject.SetActive(true);
        // Invoked by method name, so the string here and in CancelInvoke below must match
        // NewFirework exactly.
        InvokeRepeating("NewFirework", fireworkStartDelay, fireworkRepeatEvery);

        currentAmmoShowHide.Show();
        yield return new WaitForSeconds(0.75f);

        SetParticles(particleBurstLeft, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 11);
        yield return new WaitForSeconds(0.75f);
        SetParticles(particleDownFall, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 12);

        if (LevelManager.Instance.AmmoCount > 0)
        {
            // The old total is kept before adding the bonus so the count starts from it: a total
            // of 100 with 4 ammo stores 120 at once, while the text counts 100 to 120 and the ammo
            // text 4 to 0.
            int tempStudsCount = GameManager.Instance.TotalStudsCollected;
            GameManager.Instance.AddToTotalStudsCollected(LevelManager.Instance.AmmoCount * 5);

            StartCoroutine(CountUpAndDown(tempStudsCount, GameManager.Instance.TotalStudsCollected,
                LevelManager.Instance.AmmoCount, 0, totalStudsText, currentAmmoText, 1f, PickupType.Ammo));
            
            // CountUpAndDown runs alongside; this 2-second wait outlasts its 1-second count before
            // the stud stage begins.
            yield return new WaitForSeconds(2f);
        }
        else
        {
            currentStudsText.text = LevelManager.Instance.StudsCount.ToString("f0");
        }

        currentStudsShowHide.Show();
        yield return new WaitForSeconds(0.5f);

        SetParticles(particleBurstRight, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 13);
        yield return new WaitForSeconds(0.5f);
        SetParticles(particleDownFall, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 12);

        yield return new WaitForSeconds(0.5f);

        SetParticles(particleBurstLeft, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 11);
        SetParticles(particleBurstRight, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 13);
        yield return new WaitForSeconds(0.5f);
        SetParticles(particleDownFall, true);
        AudioController.Instance.PlayAudio(SfxCategory.UI, 12);

        // Studs are added to the persistent total whether or not any were collected; the count
        // animation again starts from the saved previous total.
        int tempTotalStudsCollected = GameManager.Instance.TotalStudsCollected;
        GameManager.Instance.AddToTotalStudsCollected(LevelManager.Instance.StudsCount);

        if (LevelManager.Instance.StudsCount > 0)
        {
            StartCoroutine(CountUpAndDown(tempTotalStudsCollected, GameManager.Instance.TotalStudsCollected,
                LevelManager.Instance.StudsCount, 0, totalStudsText, currentStudsText, 1f, PickupType.Stud));

            yield return new WaitForSeconds(2f);
        }
        else
        {
            // With no studs no count animation runs, so the total is written here directly.
            totalStudsText.text = GameManager.Instance.TotalStudsCollected.ToString("f0");
        }

        // The repeating firework spawn stops here, so fireworks cover only the ammo and stud
        // stages.
        CancelInvoke("NewFirework");

        currentAmmoShowHide.Hide();
        yield return new WaitForSeconds(1f);

        currentStudsShowHide.Hide();
        yield return new WaitForSeconds(1f);

        // The chest stage runs when this level found blueprints or the stored total already equals
        // the unlock amount; otherwise the total slides into place and the return button swings in
        // at once.
        if (LevelManager.Instance.BlueprintCount > 0 || GameManager.Instance.TotalBlueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
        {
            StartCoroutine(ContinueToChestReward());
        }
        else
        {
            Vector3 targetPos = totalStudsCollected.transform.localPosition;
            // The same local target ContinueToChestReward uses, so both paths leave the total
            // panel in one place.
            targetPos.x = -173;
            targetPos.y = -60;

            Go.to(totalStudsCollected, 0.5f, new GoTweenConfig()
                .localPosition(targetPos)
                .scale(Vector3.one * 1.2f)
                .setEaseType(GoEaseType.SineInOut)
            );

            ShowReturnToLairButton(true);
        }
    }

    /// <summary>
    /// Scales a container from zero to statSize with an overshoot: the outer lerp grows from zero
    /// while the inner one shrinks from statSize * revealStatScaleFactor. With 0.9 and 3, t = 0.5
    /// gives 0.9, t = 0.75 peaks near 1.01, and t = 1 settles at 0.9; at speed 7 this takes about a
    /// seventh of a second.
    /// </summary>
    private IEnumerator RevealStat(Transform statContainer)
    {
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime * revealStatSpeed;
            statContainer.localScale = Vector3.Lerp(Vector3.zero, Vector3.Lerp(statSize * revealStatScaleFactor, statSize, t), t);
            yield return null;
        }
    }

    /// <summary>
    /// Animates text1 from from1 to to1 and text2 from from2 to to2, spawning reward particles at
    /// even steps of t; the callers have already stored the real totals, so only the display
    /// changes.
    /// </summary>
    private IEnumerator CountUpAndDown(int from1, int to1, int from2, int to2, Text text1, Text text2, float duration, PickupType rewardType)
    {
        float t = 0f;
        // Spacing in t between particle spawns: one per ammo, and one per three studs, e.g. 30
        // studs over a duration of 1 gives a particle every 0.1.
        float ammoSpawnRate = duration / LevelManager.Instance.AmmoCount;
        float pickupSpawnRate = duration / (LevelManager.Instance.StudsCount / 3f);

        while (t < duration)
        {
            // t grows by deltaTime / duration until it reaches duration, so the loop lasts
            // duration squared seconds, which equals one second for the 1 both callers pass.
            t += Time.deltaTime * (1f / duration);

            float v1 = Utilities.Remap(t, 0, duration, from1, to1);
            // The last frame can push t past duration, so the count is clamped to to1 instead of
            // overshooting.
            text1.text = v1 >= to1 ? to1.ToString() : v1.ToString("f0");

            if (rewardType == PickupType.Stud)
            {
                // At most one particle spawns per frame, since the threshold moves by one spacing
                // each time; a threshold passed during a long frame fires on the following frames.
                if (t >= pickupSpawnRate)
                {
                    pickupSpawnRate += duration / (LevelManager.Instance.StudsCount / 3f);
                    UIPickupManager.Instance.RewardScreenStudParticle(StudType.Silver);
                }
            }
            else if (rewardType == PickupType.Ammo)
            {
                if (t >= ammoSpawnRate)
                {
                    ammoSpawnRate += duration / LevelManager.Instance.AmmoCount;
                    // Ammo particles fly from the ammo origin to its target, using controlPoints 2
                    // and 3 as the extra path points.
                    Transform[] pos = { ammoParticlesOrigin, ammoParticlesTarget, controlPoints[2], controlPoints[3] };
                    UIPickupManager.Instance.RewardScreenStudParticle(StudType.Silver, pos);
                }
            }

            float v2 = Utilities.Remap(t, 0, duration, from2, to2);
            // Counting down can dip below zero on the last frame, so anything not above zero shows
            // as 0.
            text2.text = v2 > 0f ? v2.ToString("f0") : "0";
            yield return null;
        }
    }

    private IEnumerator ContinueToChestReward()
    {
        // Move the total stats up

        Vector3 targetPos = totalStudsCollected.transform.localPosition;
        targetPos.x = -173;
        targetPos.y = -60;

        Go.to(totalStudsCollected, 0.5f, new GoTweenConfig()
            .localPosition(targetPos)
            .scale(Vector3.one * 1.2f)
            .setEaseType(GoEaseType.SineInOut)
        );

        // The continue button becomes clickable and swings to 10 degrees; the loop below then
        // waits for its click.
        buttonContinueToOpenChest.interactable = true;
        Vector3 targetRot = buttonContinueToOpenChest.transform.localEulerAngles;
        targetRot.z = 10;

        Go.to(buttonContinueToOpenChest.transform, 0.5f, new GoTweenConfig()
            .localRotation(targetRot)
            .setEaseType(GoEaseType.BounceOut)
        );

        // Polls once per frame, and only the continue button's handler sets the flag, so the
        // coroutine stays here until that click.
        while (!goToReward)
        {
            yield return null;
        }

        buttonContinueToOpenChest.interactable = false;

        targetRot = buttonContinueToOpenChest.transform.localEulerAngles;
        // Rotating to 90 degrees swings the button out, the same angle ShowReturnToLairButton uses
        // for hiding.
        targetRot.z = 90;

        Go.to(buttonContinueToOpenChest.transform, 0.5f, new GoTweenConfig()
            .localRotation(targetRot)
            .setEaseType(GoEaseType.BounceOut)
        );

        // Blueprints already held are placed with moveInstantly, so only those earned this level
        // animate in later. A full set fills every slot; otherwise one is placed per stored
        // blueprint, from slot 0 upward.
        if (GameManager.Instance.TotalBlueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
        {
            // The unlocking blueprints just spawn into the chest instantly here
            for (int i = 0; i < UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock; i++)
            {
                BlueprintOnChestReward newBlueprint = NewBlueprintOnChest();
                blueprintsOnChest.Add(newBlueprint.gameObject);

                newBlueprint.relatedCharacter = LevelManager.Instance.CurrentCharacterToUnlock;
                newBlueprint.blueprintType = LevelManager.Instance.CurrentBlueprintTypeToUnlock;
                newBlueprint.targetTransform = blueprintChestTargets[i];

                newBlueprint.moveInstantly = true;
            }
        }
        else if (GameManager.Instance.TotalBlueprintCount > 0)
        {
            // Spawn in the previously gained blueprints into the chest
            for (int i = 0; i < GameManager.Instance.TotalBlueprintCount; i++)
            {
                BlueprintOnChestReward newBlueprint = NewBlueprintOnChest();
                blueprintsOnChest.Add(newBlueprint.gameObject);

                newBlueprint.relatedCharacter = LevelManager.Instance.CurrentCharacterToUnlock;
                newBlueprint.blueprintType = LevelManager.Instance.CurrentBlueprintTypeToUnlock;
                newBlueprint.targetTransform = blueprintChestTargets[i];

                newBlueprint.moveInstantly = true;
            }
        }

        // Slides the total panel, and the chest view when the chest stage applies, 600 units left
        // over about half a second, since t grows by twice deltaTime.
        float t = 0f;
        Vector3 totalStudsPos = totalStudsCollected.transform.localPosition;
        Vector3 rewardChestPos = renderTexChest.transform.localPosition;

        while (t < 1f)
        {
            t += Time.deltaTime * 2f;
            totalStudsCollected.transform.localPosition = Vector3.Lerp(totalStudsPos, totalStudsPos - new Vector3(600, 0, 0), t);

            if (LevelManager.Instance.BlueprintCount > 0 || GameManager.Instance.TotalBlueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
            {
                renderTexChest.transform.localPosition = Vector3.Lerp(rewardChestPos, rewardChestPos - new Vector3(600, 0, 0), t);
            }
                
            yield return null;
        }

        if (LevelManager.Instance.BlueprintCount > 0 || GameManager.Instance.TotalBlueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
        {
            yield return new WaitForSeconds(0.5f);
            // New blueprints drop in only after the slide finishes and a short pause.
            StartCoroutine(CreateNewBlueprintsOnChest());
        }
        else
        {
            OnClickReturnToLair();
        }
    }

    /// <summary>
    /// Drops this level's blueprints into the next free slots until the unlock amount is reached.
    /// With a full set it then pulses the chest until the open button is pressed, opens it, grows
    /// the reward out of the gift and unlocks the next unlockable.
    /// </summary>
    private IEnumerator CreateNewBlueprintsOnChest()
    {
        if (GameManager.Instance.TotalBlueprintCount != UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
        {
            // We unlock the blueprints animations that just popped (if we don't have 3 blueprints already)
            for (int i = 0; i < LevelManager.Instance.BlueprintCount; i++)
            {
                // Blueprints beyond the unlock amount are skipped: holding 2 of 3 and finding 2
                // adds one, placed in slot 2 after the total rises to 3.
                if (GameManager.Instance.TotalBlueprintCount < UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
                {
                    GameManager.Instance.TotalBlueprintCount++;

                    BlueprintOnChestReward newBlueprint = NewBlueprintOnChest();
                    blueprintsOnChest.Add(newBlueprint.gameObject);

                    newBlueprint.relatedCharacter = LevelManager.Instance.CurrentCharacterToUnlock;
                    newBlueprint.blueprintType = LevelManager.Instance.CurrentBlueprintTypeToUnlock;
                    newBlueprint.targetTransform = blueprintChestTargets[GameManager.Instance.TotalBlueprintCount - 1];

                    newBlueprint.canMove = true;

                    AudioController.Instance.PlayAudio(SfxCategory.UI, 14);
                    yield return new WaitForSeconds(dropInDelay);
                }
            }
        }

        if (GameManager.Instance.TotalBlueprintCount == UnlockManager.Instance.AmountOfBlueprintsNeededToUnlock)
        {
            buttonOpenChest.interactable = true;
            float t = 0f;

            // The outer loop repeats the pulse until gainReward is set; the inner loop checks the
            // flag every frame, so a click ends a pulse midway.
            while (!gainReward)
            {
                t = 0f;
                while (t < 1f)
                {
                    if (gainReward)
                    {
                        break;
                    }
                    else
                    {
                        t += Time.deltaTime * scaleUpDownSpeed;
                        // For a curve value c the scale is lerp(up, lerp(pop, up, c), c): with 2
                        // and 2.3, c = 0 and c = 1 both give exactly 2 and c = 0.5 gives 2.075, so
                        // each cycle swells and returns to scaleUpFactor.
                        renderTexChest.transform.localScale = 
                            Vector3.Lerp(Vector3.one * scaleUpFactor, 
                            Vector3.Lerp(Vector3.one * scaleUpPopFactor, Vector3.one * scaleUpFactor, chestScaleCurve.Evaluate(t)), chestScaleCurve.Evaluate(t));
                        yield return null;
                    }
                }
                yield return null;
            }

            t = 0f;
            // Starts from wherever the pulse stopped, so the shrink begins without a jump and
            // lands on scale one when the curve reaches 1.
            Vector3 fromScale = renderTexChest.transform.localScale;
            while (t < 1f)
            {
                t += Time.deltaTime * scaleDownSpeed;
                renderTexChest.transform.localScale =
                    Vector3.Lerp(fromScale, Vector3.Lerp(Vector3.one * scaleDownPopFactor, Vector3.one, chestScaleCurve.Evaluate(t)), chestScaleCurve.Evaluate(t));
                yield return null;
            }
            
            chestAnimator.SetBool(unlockHash, true);
            AudioController.Instance.PlayAudio(SfxCategory.UI, 15);

            // The blueprint total goes back to zero once the chest opens, so the next
            // ResetElements destroys the blueprints left on the chest.
            GameManager.Instance.TotalBlueprintCount = 0;
            reward.SetupReward();

            // Wait for animation of opening the chest
            yield return new WaitForSeconds(1f);
            AudioController.Instance.PlayAudio(SfxCategory.UI, 18);

            yield return new WaitForSeconds(1f);

            t = 0f;
            // Runs about 1.4 seconds: the gift shrinks to zero within the first second while the
            // reward grows as t * lerp(4, 1, t), peaking near 1.33 at t = 2/3 and settling at 1.
            // Lerp clamps t, so the last 0.4 seconds hold those values.
            while (t < 1.4f)
            {
                t += Time.deltaTime;
                ChestReward.Instance.particlesBuildSmoke.Play();
                ChestReward.Instance.giftTransform.localScale = Vector3.Lerp(ChestReward.Instance.InitialGiftScale, Vector3.zero, t);
                reward.ScaleReward(Vector3.Lerp(Vector3.zero, Vector3.Lerp(Vector3.one * 4,Vector3.one, t),t));
                yield return null;
            }

            reward.canRotate = true;

            // The unlockable is first made the selected one in persisted data for its type, then
            // unlocked; other types leave the selection unchanged.
            Unlockable nextUnlockable = UnlockManager.Instance.GetNextUnlockable();
            UnlockableType type = nextUnlockable.unlockableType;

            switch (type)
            {
                case UnlockableType.OpponentMicrofig:
                    PersistedData.Instance.SelectedOpponentMicrofig = nextUnlockable.opponentMicrofig;
                    break;
                case UnlockableType.Location:
                    PersistedData.Instance.SelectedLocationType = nextUnlockable.locationType;
                    break;
                case UnlockableType.Conflict:
                    PersistedData.Instance.SelectedConflictType = nextUnlockable.conflictType;
                    break;
            }

            UnlockManager.Instance.Unlock(nextUnlockable);

            yield return new WaitForSeconds(2f);

            ShowReturnToLairButton(true);
        }
        else
        {
            ShowReturnToLairButton(true);
        }
    }

    /// <summary>
    /// Shows or hides by rotation only, swinging to z 10 when visible and z 90 when hidden; the
    /// button is left active and interactable either way.
    /// </summary>
    private void ShowReturnToLairButton(bool visible)
    {
        buttonReturnToLair.gameObject.SetActive(true);
        buttonReturnToLair.interactable = true;
        Vector3 targetRot = buttonReturnToLair.transform.localEulerAngles;

        targetRot.z = visible ? 10 : 90;

        Go.to(buttonReturnToLair.transform, 0.5f, new GoTweenConfig()
            .localRotation(targetRot)
            .setEaseType(GoEaseType.BounceOut)
        );
    }

    /// <summary>
    /// Spawns at prefabSpawnPos with no parent and identity rotation; callers set its slot and
    /// movement flags and record it in blueprintsOnChest.
    /// </summary>
    private BlueprintOnChestReward NewBlueprintOnChest()
    {
        GameObject newBPObject = Instantiate(prefabBlueprintOnChestReward.gameObject, prefabSpawnPos.position, Quaternion.identity) as GameObject;
        BlueprintOnChestReward blueprint = newBPObject.GetComponent<BlueprintOnChestReward>();

        return blueprint;
    }

    // This coroutine is used to delete the extra generated blueprints (not that necessary since we don't generate extra blueprints, but just in case)
    private IEnumerator ClearBlueprintsOnChest()
    {
        // Destroys from the end, one per frame, until the list is no longer than the stored total;
        // after a chest opens the total is 0, so three blueprints go over three frames.
        if (blueprintsOnChest.Count > GameManager.Instance.TotalBlueprintCount)
        {
            while (blueprintsOnChest.Count > GameManager.Instance.TotalBlueprintCount)
            {
                Destroy(blueprintsOnChest[blueprintsOnChest.Count - 1]);
                blueprintsOnChest.RemoveAt(blueprintsOnChest.Count - 1);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Picks a random point within fireworkOriginMaxRadius of the origin, then pins z to the
    /// origin's z, so bursts spread over a flat disc around it.
    /// </summary>
    private void NewFirework()
    {
        Vector3 position = fireworksOrigin.position + UnityEngine.Random.insideUnitSphere * fireworkOriginMaxRadius;
        Instantiate(particlePrefabFireworks, new Vector3(position.x, position.y, fireworksOrigin.position.z), Quaternion.identity);
    }

    /// <summary>
    /// Plays or stops each system in the array in order; an empty array does nothing.
    /// </summary>
    private void SetParticles(ParticleSystem[] particles, bool active)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            if (active)
            {
                particles[i].Play();
            }
            else
            {
                particles[i].Stop();
            }
        }
    }

    /// <summary>
    /// Instant mode snaps to scale one or zero. Otherwise the scale follows chestScaleCurve from
    /// fixed start values with a popFactor bulge, ending exactly at one when showing or zero when
    /// hiding once the curve reaches 1.
    /// </summary>
    private IEnumerator ShowOrHideElementByScale(Transform element, bool show, bool instant = false, float speed = 2.5f, float popFactor = 3)
    {
        if (instant)
        {
            if (show) element.localScale = Vector3.one;
            else element.localScale = Vector3.zero;
        }
        else
        {
            float t = 0f;
            Vector3 scale = element.localScale;

            while (t < 1f)
            {
                t += Time.deltaTime * speed;
                if (show)
                {
                    scale = Vector3.Lerp(Vector3.zero, Vector3.Lerp(Vector3.one * popFactor, Vector3.one, chestScaleCurve.Evaluate(t)), chestScaleCurve.Evaluate(t));
                }
                else
                {
                    scale = Vector3.Lerp(Vector3.one, Vector3.Lerp(Vector3.one * popFactor, Vector3.zero, chestScaleCurve.Evaluate(t)), chestScaleCurve.Evaluate(t));
                }
                element.localScale = scale;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Moves only the y of the world position, and writing the Vector2 back sets z to 0. Each frame
    /// covers fraction t of the remaining distance, and t reaches 1 after about 1/speed seconds,
    /// landing exactly on the target.
    /// </summary>
    private IEnumerator ShowOrHideElement(Transform element, float hidePosY, float showPosY, bool show, float speed = 1, bool instant = false)
    {
        Vector2 pos = element.position;

        if (instant)
        {
            if (show) pos.y = showPosY;
            else pos.y = hidePosY;

            element.position = pos;
        }
        else
        {
            float t = 0f;

            while (t < 1f)
            {
                t += Time.deltaTime * speed;
                if (show)
                {
                    pos.y = Mathf.Lerp(pos.y, showPosY, t);
                }
                else
                {
                    pos.y = Mathf.Lerp(pos.y, hidePosY, t);
                }
                element.position = pos;
                yield return null;
            }
        }
    }
}
