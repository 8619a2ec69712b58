/*
 * On entering an Animator state, tells the Character on the animator's parent to show a prop, by
 * propID when showPropWithID is set.
 */
using UnityEngine;

public class ShowProp : StateMachineBehaviour {
	public bool showPropWithID;
	public int propID;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		if (showPropWithID)
		{
			animator.transform.parent.GetComponent<Character>().SetProp(true, propID);
		}
		else
		{
			animator.transform.parent.GetComponent<Character>().SetProp(true);
		}

		
		
	}
}
