/*
 * Drives the lair character's Animator through hashed parameter ids, together with prop animators
 * that join the two silly idles. Most enum values just fire a trigger, and every trigger first
 * clears both idle bools on all props. The paddle-ball and banana idles instead set a bool on the
 * character and animate one prop of a pair, chosen by whether the current character is the hero.
 * StopCurrentAnimation clears the held bools and fires Default, while popcorn is a bool toggled
 * together with its sound.
 */
using UnityEngine;

public class LairAnimationManager : AnimationManager
{
	/// <summary>
	/// Elements 0 and 1 are paddle-ball props, 2 and 3 banana props; in each pair the first
	/// animates for the hero, the second otherwise.
	/// </summary>
	[Header("Special Lair Props")]
	public Animator[] specialProps = new Animator[2];

	/// <summary>
	/// Animation Types for LairScene
	/// </summary>
	public enum LairAnimationType
	{
		None,
		PaddleBallIdle,
		BananaIdle,
		CreateConflict,
		PressGoButton,
		HamsterWheel,
		EatPopcorn,
		Dance,
		BallPitJumpIn,
		BallPitJumpOut,
		TurnLeft180,
		TurnRight180

	}

	// Bool and Trigger States
	int defaultAnim 			= Animator.StringToHash("Default");
	/// <summary>
	/// Parameter ids hashed once per instance; each name must match a parameter in the character's
	/// or props' Animator controller.
	/// </summary>
	int speed 					= Animator.StringToHash("Speed");
	int sillyIdlePaddleBall 	= Animator.StringToHash("SillyIdlePaddleBall");
	int sillyIdleBanana 		= Animator.StringToHash("SillyIdleBanana");
	int createConflict 			= Animator.StringToHash("CreateConflict");
	int pressGoButton 			= Animator.StringToHash("PressGoButton");
	int hamsterWheel 			= Animator.StringToHash("HamsterWheel");
	int eatPopcorn 				= Animator.StringToHash("EatPopcorn");
	int dance 					= Animator.StringToHash("Dance");
	int ballPitJumpIN 			= Animator.StringToHash("BallPitJumpIN");
	int ballPitJumpOUT 			= Animator.StringToHash("BallPitJumpOUT");
	int turnLeft180 			= Animator.StringToHash("TurnLeft180");
	int turnRight180 			= Animator.StringToHash("TurnRight180");

	public void SetSpeed(float s)
	{
		// Like the other calls here, this does nothing while CurrentAnim is unset.
		if(CurrentAnim)
			CurrentAnim.SetFloat(speed, s);
	}

	public void StopCurrentAnimation()
	{
		if(CurrentAnim)
		{
			// Clearing the held bools before firing Default lets the character leave the idle,
			// wheel and popcorn states; prop animators are left as they are.
			CurrentAnim.SetBool(sillyIdlePaddleBall, false);
			CurrentAnim.SetBool(sillyIdleBanana, false);
			CurrentAnim.SetBool(eatPopcorn, false);
			CurrentAnim.SetBool(hamsterWheel, false);
			CurrentAnim.SetTrigger(defaultAnim);
		}
	}

	/// <summary>
	/// Triggers the animation from different states
	/// </summary>
	/// <param name="animationType">Animation type.</param>
	public void TriggerAnimation(LairAnimationType animationType)
	{
		switch(animationType)
		{
			case LairAnimationType.PaddleBallIdle:
				if(CurrentAnim)
				{
					CurrentAnim.SetBool(sillyIdleBanana, false);
					CurrentAnim.SetBool(sillyIdlePaddleBall, true);

					// Both banana props stop before one paddle-ball prop starts, so switching
					// idles never leaves the other pair running.
					specialProps[2].SetBool(sillyIdleBanana, false);
					specialProps[3].SetBool(sillyIdleBanana, false);

					if(CurrentCharacterType() == CharacterType.Hero)
					{
						specialProps[0].SetBool(sillyIdlePaddleBall, true);
						specialProps[1].SetBool(sillyIdlePaddleBall, false);
					}
					else
					{
						specialProps[0].SetBool(sillyIdlePaddleBall, false);
						specialProps[1].SetBool(sillyIdlePaddleBall, true);
					}
				}
				break;
			case LairAnimationType.BananaIdle:
				if(CurrentAnim)
				{
					CurrentAnim.SetBool(sillyIdlePaddleBall, false);
					CurrentAnim.SetBool(sillyIdleBanana, true);

					specialProps[0].SetBool(sillyIdlePaddleBall, false);
					specialProps[1].SetBool(sillyIdlePaddleBall, false);

					if(CurrentCharacterType() == CharacterType.Hero)
					{
						specialProps[2].SetBool(sillyIdleBanana, true);
						specialProps[3].SetBool(sillyIdleBanana, false);
					}
					else
					{
						specialProps[2].SetBool(sillyIdleBanana, false);
						specialProps[3].SetBool(sillyIdleBanana, true);
					}
				}
				break;
			case LairAnimationType.CreateConflict:
				TriggerAnimation(createConflict);
				break;
			case LairAnimationType.PressGoButton:
				TriggerAnimation(pressGoButton);
				break;
			case LairAnimationType.HamsterWheel:
				TriggerAnimation(hamsterWheel);
				// The trigger starts the wheel animation and the bool stays true until
				// StopCurrentAnimation clears it.
				ToggleAnimation(hamsterWheel,true);
				break;				
			case LairAnimationType.Dance:
				TriggerAnimation(dance);
				break;
			case LairAnimationType.BallPitJumpIn:
				TriggerAnimation(ballPitJumpIN);
				break;
			case LairAnimationType.BallPitJumpOut:
				TriggerAnimation(ballPitJumpOUT);
				break;
			case LairAnimationType.TurnLeft180:
				TriggerAnimation(turnLeft180);
				break;
			case LairAnimationType.TurnRight180:
				TriggerAnimation(turnRight180);
				break;
			// None and EatPopcorn land here and do nothing; popcorn is driven through
			// ToggleAnimation.
			default:
				break;
		}
	}

	/// <summary>
	/// Triggers from animation type
	/// </summary>
	/// <param name="id">Identifier.</param>
	void TriggerAnimation(int id)
	{
		// Props are reset even when CurrentAnim is missing, so every trigger request clears every
		// prop's idle bools.
		ResetProps();
		if(CurrentAnim)
		{
			CurrentAnim.SetTrigger(id);
		}
	}

	/// <summary>
	/// Toggle the specified bool with an option of true or false
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="toggle">If set to <c>true</c> toggle.</param>
	public void ToggleAnimation(LairAnimationType type, bool toggle)
	{
		switch(type)
		{
			// Only EatPopcorn is handled; other types are ignored. Sound 14 of the Lair category
			// starts and stops with the bool.
			case LairAnimationType.EatPopcorn:
				ToggleAnimation(eatPopcorn,toggle);
				if (toggle)
						AudioController.Instance.PlayAudio(SfxCategory.Lair, 14);
				else
                    AudioController.Instance.StopAudio(SfxCategory.Lair, 14);
                break;
		}
	}
	
	/// <summary>
	/// Toggles the animation from different animation types
	/// </summary>
	/// <param name="id">Idenfifier from Int.</param>
	/// <param name="toggle">If set to <c>true</c> can toggle to set bool.</param>
	void ToggleAnimation(int id, bool toggle)
	{
		if(CurrentAnim)
		{
			CurrentAnim.SetBool(id, toggle);
		}
	}

	CharacterType CurrentCharacterType()
	{
		// Any character type other than Hero counts as Villain2; the result only picks which prop
		// of each pair animates.
		if( (CharacterType)characterManager.CurrentCharacter.characterType == CharacterType.Hero
			||
		   (CharacterType)characterManager.CurrentCharacter.characterType == CharacterType.Hero)
			return CharacterType.Hero;

		return CharacterType.Villain2;
	}

	/// <summary>
	/// Resets the props.
	/// </summary>
	void ResetProps()
	{
		// Every element is read, so all specialProps slots must be assigned.
		for(int i = 0; i < specialProps.Length; i++)
		{
			specialProps[i].SetBool(sillyIdleBanana, false);
			specialProps[i].SetBool(sillyIdlePaddleBall, false);
		}
	}
}
