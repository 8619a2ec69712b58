/*
 * Hides element 1 of CinematicManager's heroChars and heroCars while this animator state runs and
 * shows them again on exit; both arrays need at least two elements.
 */
using UnityEngine;

public class HideRobinCharAndCar : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[1].SetActive(false);
        CinematicManager.Instance.heroCars[1].SetActive(false);

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[1].SetActive(true);
        CinematicManager.Instance.heroCars[1].SetActive(true);
    }
}
