/*
 * Hides the parent Character's prop when the animator state is entered, or when it is left if
 * hideOnExit is set; the animator's parent must have a Character.
 */
using UnityEngine;

public class HideProp : StateMachineBehaviour
{
	public bool hideOnExit;


	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!this.hideOnExit)
		{
			animator.transform.parent.GetComponent<Character>().SetProp(false);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (this.hideOnExit)
		{
			animator.transform.parent.GetComponent<Character>().SetProp(false);
		}
	}
}
