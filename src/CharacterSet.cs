using UnityEngine;

/// <summary>
/// An idle character display that enables its animators only while in focus and plays a random gag
/// every sillyAniEvery seconds.
/// </summary>
public class CharacterSet : MonoBehaviour
{
    public MicrofigPair characterSet;                               //! The name of the character in this set.
    [HideInInspector]
    public bool isInFocus;                                          //! Whether this character is in focus (currently displayed).
    [HideInInspector]
    public bool hasMoved;                                           //! Whether this character has moved.
    [HideInInspector]
    public Vector3 initialPosition;                                 //! The original position of this character.
    [Header("Animation Settings")]
    public float sillyAniEvery = 3.0f;                              //! How often to play the sillyAni (in seconds)
    public Animator characterAnimator;                              //! The main animator that controls the character.
    public Animator[] sillyAnimators;                               //! The silly animators we will use to trigger silly animations.
    float sillyAniTime;                                             //! The current time since the last sillyAni.
    /// <summary>
    /// Hashed once so the triggers don't hash strings each time they fire.
    /// </summary>
    int aniSillyBanana = Animator.StringToHash("SillyBanana");      //! Hashsed trigger for the SillyBanana animation.
    int aniPaddleBall = Animator.StringToHash("PaddleBall");        //! Hashsed trigger for the PaddleBall animation.

    bool focusLastFrame;                                            //! Whether this character had focus/not in focus last frame.

    void Update()
    {
        //! Set the animators to be active when this character is in focus. This is becasue I was having performance issues with all of these disabled animators.
        if (focusLastFrame != isInFocus)
        {
            if (isInFocus)
            {
                characterAnimator.enabled = true;
                for (int i = 0; i < sillyAnimators.Length; i++)
                {
                    sillyAnimators[i].enabled = true;
                }
            }
            else
            {
                characterAnimator.enabled = false;
                for (int i = 0; i < sillyAnimators.Length; i++)
                {
                    sillyAnimators[i].enabled = false;
                }
            }
            focusLastFrame = isInFocus;
        }

        if (isInFocus)
        {
            // The timer keeps running only in focus and is cleared when focus is lost, so
            // regaining focus always waits a full interval.
            sillyAniTime += Time.deltaTime;
            if (sillyAniTime > sillyAniEvery)
            {
                sillyAniTime = 0;
                PlayRandomSillyAni();
            }
        }
        else
        {
            sillyAniTime = 0f;
        }
    }

    void PlayRandomSillyAni()
    {
        // Only indices 0 and 1 play a gag; extra animators in the array produce a silent pick.
        int r = Random.Range(0, sillyAnimators.Length);
        switch (r)
        {
            case 0:
                characterAnimator.SetTrigger(aniSillyBanana);
                // Index 0 must be the banana animator and index 1 the paddle ball one.
                sillyAnimators[0].SetTrigger(aniSillyBanana);
                AudioController.Instance.PlayAudio(SfxCategory.General, 0);
                break;
            case 1:
                characterAnimator.SetTrigger(aniPaddleBall);
                sillyAnimators[1].SetTrigger(aniPaddleBall);
                AudioController.Instance.PlayAudio(SfxCategory.General, 1);
                break;
            default:
                break;
        }
    }

    //! Reset method called by the GameGUIScreen.
    public void Reset()
    {
            if (hasMoved)
            {
                hasMoved = false;
                transform.localPositionTo(0.25f, initialPosition);
            }
    }
}
