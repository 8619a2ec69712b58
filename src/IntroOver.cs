using UnityEngine;

/// <summary>
/// Ends the intro cinematic when the animator enters this state, not when the state finishes.
/// </summary>
public class IntroOver : StateMachineBehaviour 
{

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The cinematic is closed and the cars' characters shown before the app switches to the Game state.
        CinematicManager.Instance.CinematicOver();
        LevelManager.Instance.SetCharactersActive(true);
        GameManager.Instance.ChangeAppState(AppState.Game);
	}
}
