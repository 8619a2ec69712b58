/*
 * Sets the heist truck's active state from inspector flags on state entry and exit; with both
 * defaulting to true, the default only shows it.
 */
using UnityEngine;

public class ToggleIceCreamTruck : StateMachineBehaviour
{
    public bool onEnterToggle = true;
    public bool onExitToggle = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.iceCreamHeistTruck.SetActive(onEnterToggle);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.iceCreamHeistTruck.SetActive(onExitToggle);
    }
}
