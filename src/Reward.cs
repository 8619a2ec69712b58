/*
 * Drives the prop shown for an unlock. SetupReward asks UnlockManager for the next unlockable,
 * keeps it, and enables only the child UnlockableReward entries whose type and value match. While
 * canRotate is true, Update pulses the scale of rewardRotationTransform along rewardPopCurve on a
 * one-second loop, and spins it only for BatLair locations. ResetReward hides the object with zero
 * scale and restores the position captured in Awake. Update reads currentUnlockable, so
 * SetupReward has to run before canRotate is turned on.
 */
using UnityEngine;

public class Reward : MonoBehaviour
{
    public Transform rewardRotationTransform;

    [HideInInspector]
    public bool canRotate;

    public float rotationSpeed = 10f;
    [HideInInspector]
    Vector3 initialRewardPos;
    public AnimationCurve rewardPopCurve;
    /// <summary>
    /// Seconds into the current pop cycle, wrapped back to 0 once it passes 1.
    /// </summary>
    float popTime;

    [Header("This Reward Contains:")]
    public UnlockableReward[] unlockableRewards;

    Unlockable currentUnlockable;

    void Awake()
    {
        // Captured once, so ResetReward can return the reward to where it started in the scene.
        initialRewardPos = transform.localPosition;
    }

    void Update()
    {
        if (canRotate)
        {
            // The spin depends only on the locationType being BatLair, whatever the unlockableType
            // is.
            if (currentUnlockable.locationType == LocationType.BatLair)
            {
                // rotationSpeed is scaled by frame time, giving degrees per second.
                rewardRotationTransform.transform.Rotate(rewardRotationTransform.up * Time.deltaTime * rotationSpeed);
            }

            popTime += Time.deltaTime;

            // Wraps the loop. For example, a popTime of 1.02 resets to 0, so the scale snaps back
            // to the curve's value at 0.
            if (popTime > 1f)
            {
                popTime = 0f;
            }
            rewardRotationTransform.localScale = Vector3.one * rewardPopCurve.Evaluate(popTime);
        }
    }


    public void ScaleReward(Vector3 scale)
    {
        this.transform.localScale = scale;
    }

    public void SetupReward()
    {
        Unlockable unlockable = UnlockManager.Instance.GetNextUnlockable();

        currentUnlockable = unlockable;
        // Each branch compares the field that matters for that type together with the type itself.
        // Matching entries turn on and all others turn off, while an unlisted type leaves every
        // entry as it was.
        switch (unlockable.unlockableType)
        {
            case UnlockableType.PlayableMicrofig:
                for (int i = 0; i < unlockableRewards.Length; i++)
                {
                    unlockableRewards[i].SetActive((unlockableRewards[i].playableMicrofig == unlockable.playableMicrofig)
                                                       && (unlockableRewards[i].unlockableType == unlockable.unlockableType));
                }
                break;
            case UnlockableType.OpponentMicrofig:
                for (int i = 0; i < unlockableRewards.Length; i++)
                {
                    unlockableRewards[i].SetActive((unlockableRewards[i].opponentMicrofig == unlockable.opponentMicrofig)
                                                       && (unlockableRewards[i].unlockableType == unlockable.unlockableType));
                }
                break;
            case UnlockableType.Conflict:
                for (int i = 0; i < unlockableRewards.Length; i++)
                {
                    unlockableRewards[i].SetActive((unlockableRewards[i].conflictType == unlockable.conflictType)
                                                       && (unlockableRewards[i].unlockableType == unlockable.unlockableType));
                }
                break;
            case UnlockableType.Location:
                for (int i = 0; i < unlockableRewards.Length; i++)
                {
                    unlockableRewards[i].SetActive((unlockableRewards[i].locationType == unlockable.locationType)
                                                       && (unlockableRewards[i].unlockableType == unlockable.unlockableType));
                        
                }
                break;
        }
    }

    public void ResetReward()
    {
        canRotate = false;
        // Zero scale hides the reward until ScaleReward sets a size again.
        this.transform.localScale = Vector3.zero;
        this.transform.localPosition = initialRewardPos;
        rewardRotationTransform.localScale = Vector3.one;
        popTime = 0f;
    }
}
