/*
 * Clears the hit-animation-done flag on the car when the hit state starts and sets it again when
 * the state ends. It picks the player car or the villain car from the parent Character's host.
 */
using UnityEngine;

public class HitAnimationCallback : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Any host other than Player updates the villain car.
		if (animator.transform.parent.GetComponent<Character>().characterHost == CharacterHost.Player)
		{
			LevelManager.Instance.playerCar.animationManager.IsHitAnimationDone = false;
		}
		else
		{
			LevelManager.Instance.villainCar.animationManager.IsHitAnimationDone = false;
		}

	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.transform.parent.GetComponent<Character>().characterHost == CharacterHost.Player)
		{
			LevelManager.Instance.playerCar.animationManager.IsHitAnimationDone = true;
		}
		else
		{
			LevelManager.Instance.villainCar.animationManager.IsHitAnimationDone = true;
		}
	}
}
