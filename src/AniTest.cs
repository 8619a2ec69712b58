/*
 * Debug input for lair animations on the assigned aniManager, which must be set in the inspector.
 * Each frame that one of number keys 1 to 5 goes down fires one animation. Keys 1, 2, 3 and 5
 * trigger theirs; key 4 instead switches the popcorn-eating animation on.
 */
using UnityEngine;

public class AniTest : MonoBehaviour
{

    public LairAnimationManager aniManager;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            aniManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BallPitJumpIn);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            aniManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BallPitJumpOut);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            aniManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BananaIdle);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            // Passing true only switches it on; no key here switches it off.
            aniManager.ToggleAnimation(LairAnimationManager.LairAnimationType.EatPopcorn, true);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            aniManager.TriggerAnimation(LairAnimationManager.LairAnimationType.PaddleBallIdle);
        }
    }
}
