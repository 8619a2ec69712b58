/*
 * Plays OnEnterAudio once per entry into the animator state, either at once or, with useDelay,
 * after delay seconds counted in OnStateUpdate.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class SfxTrigger : StateMachineBehaviour
{
    [SoundGroup]
    public string OnEnterAudio;
    public bool useDelay;
    public float delay = 0.0f;

    private bool canPlay = false;
    private float t=0;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        t = 0;
        canPlay = true;
        if (!useDelay)
        {
            MasterAudio.PlaySoundAndForget(OnEnterAudio);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (useDelay)
        {
            t += Time.deltaTime;
            // Example: delay 0.5 with 0.2 s frames gives t = 0.2, 0.4, 0.6, so the sound plays on
            // the third update; leaving the state earlier plays nothing.
            if (canPlay && t>=delay)
            {
                canPlay = false;
                MasterAudio.PlaySoundAndForget(OnEnterAudio);
            }
        }
    }
}
