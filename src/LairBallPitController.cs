/*
 * Runs the ball pit bling. Its meshes take the unlocked or locked material at setup and again
 * after a purchase. Activation plays a timed sequence that jumps the vehicle into the pit and back
 * out. For the whole sequence, 0.2 + 0.5 + 3 + 0.9 = 4.6 seconds, lair input and the vehicle's
 * navigation agent stay off.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LairBallPitController : LairBlingController
{
    [SerializeField] Transform ballPitAnchor;
    [SerializeField] Transform ballPitBottomAnchor;
    [SerializeField] Transform ballPitFlyAwayAnchor;
    [SerializeField] LairStageController ballPitFlyToStage;
    [SerializeField] GameObject[] ballpitObjects;

    [SerializeField] Animator ballpitAnimator;
    /// <summary>
    /// Hashed once so the animator parameter is not looked up by string each time it is set.
    /// </summary>
    int aniHashBallJump = Animator.StringToHash("BallJump");

    protected override Bling blingType { get { return Bling.BallPit; } }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.ballpitObjects = null;
    }

    public override void Activate()
    {
        // Base Activate is not called, so this coroutine replaces the base vehicle move and
        // animation trigger.
        StartCoroutine(EnterBallpit());
    }

    /// <summary>
    /// Left empty, so the base Deactivate and its OnDeactivate hook, which stops the vehicle's
    /// animation, do not run for the ball pit.
    /// </summary>
    public override void Deactivate()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        BallPitMaterialHandler();
    }

    public override void OnPressPriceTag()
    {
        base.OnPressPriceTag();
        BallPitMaterialHandler();
    }

    private void BallPitMaterialHandler()
    {
        for (int i = 0; i < ballpitObjects.Length; i++)
        {
            // Each object needs a MeshRenderer on itself, not on a child.
            ballpitObjects[i].GetComponent<MeshRenderer>().material = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
        }
    }

    public IEnumerator EnterBallpit()
    {
        LairSceneController.Instance.UInteractable = false;
        LairVehicleController vehicleController = stageController.stageManager.vehicle;
        // The agent is off while tweens and Animate move the vehicle, and it is turned back on
        // only after the final wait.
        vehicleController.agent.enabled = false;
        Go.to(vehicleController.transform, 0.2f, new GoTweenConfig().rotation(ballPitAnchor.rotation));
        vehicleController.lairAnimationManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BallPitJumpIn);
        yield return new WaitForSeconds(0.2f);
        
        vehicleController.Animate(ballPitAnchor, 0.5f);
        yield return new WaitForSeconds(0.5f);

        ballpitAnimator.SetBool(aniHashBallJump, true);
        AudioController.Instance.PlayAudio(SfxCategory.Lair, (int)LairSfx.BallPitEnter);
        yield return new WaitForSeconds(3f);

        // The same jump animation is triggered again to carry the vehicle from the pit back to its
        // resting anchor.
        vehicleController.lairAnimationManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BallPitJumpIn);
        vehicleController.Animate(vehicleAnchor, 0.5f);
        AudioController.Instance.StopAudio(SfxCategory.Lair, (int)LairSfx.BallPitEnter);
        ballpitAnimator.SetBool(aniHashBallJump, false);

        yield return new WaitForSeconds(0.9f);
        vehicleController.agent.enabled = true;
        LairSceneController.Instance.UInteractable = true;
    }
}
