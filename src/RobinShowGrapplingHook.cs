/*
 * Keeps Robin's grappling hook object active only while this animator state plays: on at state
 * entry, off at exit.
 */
using UnityEngine;

public class RobinShowGrapplingHook : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.robinsGrapplingHook.SetActive(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.robinsGrapplingHook.SetActive(false);
    }
}
