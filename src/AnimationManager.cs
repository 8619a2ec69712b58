/*
 * Drives the current character's Animator from gameplay events and keeps its WheelValue float in
 * step with the player car every frame. CharacterManager assigns CurrentAnim when a character is
 * selected and clears it on dismissal. Every trigger method checks it first, and does nothing or
 * logs a warning while it is unset. Stunt triggers also reach the car, the level's stud count,
 * audio and the chase camera, using tuning values from the selected character.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    #region Public Variables
    public CharacterManager characterManager;
    public Animator CurrentAnim;

    public bool IsIdleAnimationPlaying { get; set; }

    public bool IsHitAnimationDone { get; set; }

    public bool IsStuntAnimationPlaying { get; set; }
    #endregion

    #region Private Variables
    /// <summary>
    /// Last wheel value seen, so the animator is written only when the value changes.
    /// </summary>
    private float lastWheelValue;
    #endregion

    #region Animator Hashes
    /// <summary>
    /// Parameter hashes are computed once per instance, so the Set calls skip string lookups.
    /// </summary>
    private int wheelValueHash = Animator.StringToHash("WheelValue");
    private int hitHash = Animator.StringToHash("Hit");
    private int hitValueHash = Animator.StringToHash("HitValue");
	private int stunt1Hash = Animator.StringToHash("Stunt_1");
	private int stunt2Hash = Animator.StringToHash("Stunt_2");
	private int stunt3Hash = Animator.StringToHash("Stunt_3");
    private int forwardAttackHash = Animator.StringToHash("ForwardAttack");
    private int backwardAttackHash = Animator.StringToHash("BackwardAttack");
    private int fullStopHash = Animator.StringToHash("FullStop");
    private int fullStopIndexHash = Animator.StringToHash("FullStopIndex");
    #endregion

    #region UPDATE
    private void Update()
    {
        UpdateWheelValueParameter();
    }

    private void UpdateWheelValueParameter()
    {
        if (LevelManager.Instance)
        {
            float wheelValue = LevelManager.Instance.playerCar.WheelValue;

            // The cache is updated even when the animator lacks the parameter. A newly assigned
            // animator therefore receives the value only after the car's wheel value next changes.
            if (lastWheelValue != wheelValue)
            {
                if (CurrentAnim && Utilities.ContainsParam(CurrentAnim, "WheelValue"))
                {
                    CurrentAnim.SetFloat(wheelValueHash, wheelValue);
                }

                lastWheelValue = wheelValue;
            }
        }
    }

    /// <summary>
    /// Plays the hit with a HitValue of 0.
    /// </summary>
    public void TriggerHitAnimation()
    {
        TriggerHitAnimation(0);
    }

    public void TriggerHitAnimation(float hitValue)
    {
        if (CurrentAnim)
        {
            CurrentAnim.SetTrigger(hitHash);
            CurrentAnim.SetFloat(hitValueHash, hitValue);
        }
    }
	
	/// <summary>
	/// Index 1, 2 or 3 selects the stunt, and any other value does nothing. Each case boosts the
	/// car vertically using the character's multiplier and delay for that stunt. It then credits
	/// studs (1, 2 and 5 respectively), fires the stunt trigger and plays clip stuntIndex minus one
	/// for the current hero. The Flash also gets a camera effect numbered like the stunt.
	/// </summary>
	public void TriggerStuntAnimation(int stuntIndex, StudType rewardStudType)
	{
        if (CurrentAnim)
        {
            switch (stuntIndex)
            {
                case 1:
                    LevelManager.Instance.playerCar.StuntBoostVelY(characterManager.CurrentCharacter.stunt1YMulti, characterManager.CurrentCharacter.stunt1Delay);
                    LevelManager.Instance.StudsCollected(rewardStudType, 1);
                    CurrentAnim.SetTrigger(stunt1Hash);
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), 0);
                    if (characterManager.CurrentCharacter.characterName == CharacterName.TheFlash)
                    {
                        ChaseCamera.Instance.FlashSpecial(1);
                    }
                    break;
                case 2:
                    LevelManager.Instance.playerCar.StuntBoostVelY(characterManager.CurrentCharacter.stunt2YMulti, characterManager.CurrentCharacter.stunt2Delay);
                    LevelManager.Instance.StudsCollected(rewardStudType, 2);
                    CurrentAnim.SetTrigger(stunt2Hash);
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), 1);
                    if (characterManager.CurrentCharacter.characterName == CharacterName.TheFlash)
                    {
                        ChaseCamera.Instance.FlashSpecial(2);
                    }
                    break;
                case 3:
                    LevelManager.Instance.playerCar.StuntBoostVelY(characterManager.CurrentCharacter.stunt3YMulti, characterManager.CurrentCharacter.stunt3Delay);
                    LevelManager.Instance.StudsCollected(rewardStudType, 5);
                    CurrentAnim.SetTrigger(stunt3Hash);
                    AudioController.Instance.PlayAudio(Utilities.ConvertSuperHeroTo(ConflictManager.Instance.superHero), 2);
                    if (characterManager.CurrentCharacter.characterName == CharacterName.TheFlash)
                    {
                        ChaseCamera.Instance.FlashSpecial(3);
                    }
                    break;
            }
        }
	}
	
    public void TriggerForwardAttack()
    {
        if (CurrentAnim)
        {
            CurrentAnim.SetTrigger(forwardAttackHash);
        }
        else
        {
            Debug.LogWarning("AnimationManager.cs: CurrentAnim == null");
        }
    }

    public void TriggerBackwardAttack()
    {
        if (CurrentAnim)
        {
            CurrentAnim.SetTrigger(backwardAttackHash);
        }
        else
        {
            Debug.LogWarning("AnimationManager.cs: CurrentAnim == null");
        }
    }

    /// <summary>
    /// Sets the FullStop flag and which full-stop animation to use; the index is written even when
    /// deactivating.
    /// </summary>
    public void ActivateFullStop(bool activate, int aniIndex)
    {
        if (CurrentAnim)
        {
            CurrentAnim.SetBool(fullStopHash, activate);
            CurrentAnim.SetInteger(fullStopIndexHash, aniIndex);
        }
        else
        {
            Debug.LogWarning("AnimationManager.cs: CurrentAnim == null");
        }
    }
    #endregion
}
