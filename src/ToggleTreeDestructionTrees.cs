/*
 * On animator state entry and exit, applies onEnterToggle or onExitToggle to every object in
 * CinematicManager's treeDestructionTrees array.
 */
using UnityEngine;

public class ToggleTreeDestructionTrees : StateMachineBehaviour
{
    public bool onEnterToggle = true;
    public bool onExitToggle = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // An empty array leaves nothing to toggle; each object gets the same flag.
        for (int i = 0; i < CinematicManager.Instance.treeDestructionTrees.Length; i++)
        {
            CinematicManager.Instance.treeDestructionTrees[i].SetActive(onEnterToggle);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < CinematicManager.Instance.treeDestructionTrees.Length; i++)
        {
            CinematicManager.Instance.treeDestructionTrees[i].SetActive(onExitToggle);
        }
    }
}
