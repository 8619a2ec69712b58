/*
 * Keeps The Flash's energy drink object active only while this animator state plays: on at state
 * entry, off at exit.
 */
using UnityEngine;

public class TheFlashShowEnergyDrink : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.theFlashsEnergyDring.SetActive(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CinematicManager.Instance.theFlashsEnergyDring.SetActive(false);
    }
}
