/*
 * On entry, activates the player car's current character when playing as the villain, otherwise
 * the villain car's, and sets the cinematic far clip plane to 160.
 */
using UnityEngine;

public class ShowGameOpponent : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (ConflictManager.Instance.playingAsVillain)
            LevelManager.Instance.playerCar.characterManager.SetCurrentCharacterActive(true);
        else
            LevelManager.Instance.villainCar.characterManager.SetCurrentCharacterActive(true);

        CinematicManager.Instance.SetFarClipPlane(160.0f);
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Normalized time goes past 1 once the state loops.
        CinematicManager.Instance.LerpTime = stateInfo.normalizedTime;
    }
}
