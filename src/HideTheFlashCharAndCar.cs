/*
 * Hides element 2 of CinematicManager's heroChars and heroCars while this animator state runs and
 * shows them again on exit; both arrays need at least three elements.
 */
using UnityEngine;

public class HideTheFlashCharAndCar : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[2].SetActive(false);
        CinematicManager.Instance.heroCars[2].SetActive(false);

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[2].SetActive(true);
        CinematicManager.Instance.heroCars[2].SetActive(true);
    }
}
