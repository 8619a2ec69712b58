/*
 * Shows the outro broom while this animator state plays, and hides it again when the state exits.
 */
using UnityEngine;

public class OutroShowBroom : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.SetOutroBroomActive(true);
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.SetOutroBroomActive(false);
    }
}
