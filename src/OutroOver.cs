/*
 * Entering this animator state switches the app to the Reward state.
 */
using UnityEngine;

public class OutroOver : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Instance.ChangeAppState(AppState.Reward);
    }
}
