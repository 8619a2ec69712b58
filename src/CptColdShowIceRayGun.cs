/*
 * Shows CinematicManager's cptColdsIceRayGun object on entering this animator state and hides it
 * on leaving, so it is visible only during that state.
 */
using UnityEngine;

public class CptColdShowIceRayGun : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.cptColdsIceRayGun.SetActive(true);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.cptColdsIceRayGun.SetActive(false);
    }
}
