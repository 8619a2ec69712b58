/*
 * Hides element 0 of CinematicManager's heroChars and heroCars while this animator state runs and
 * shows them again on exit; both arrays need at least one element.
 */
using UnityEngine;

public class HideBatmanCharAndCar : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[0].SetActive(false);
        CinematicManager.Instance.heroCars[0].SetActive(false);

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.heroChars[0].SetActive(true);
        CinematicManager.Instance.heroCars[0].SetActive(true);
    }
}
