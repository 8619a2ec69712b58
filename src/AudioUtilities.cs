/*
 * Persistent singleton that chains sounds: a coroutine checks once per frame whether the current
 * sound's playing variation is still playing and, once it stops, plays the next sound group.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class AudioUtilities : MonoBehaviour {

    private static AudioUtilities instance = null;
    public static AudioUtilities Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    public void PlaySoundAfterCurrent(PlaySoundResult currentSound, string nextSound)
    {
        StartCoroutine(IEPlaySoundAfterCurrent(currentSound,nextSound));
    }

    IEnumerator IEPlaySoundAfterCurrent(PlaySoundResult currentSound,string nextSound)
    {
        while(currentSound.ActingVariation.IsPlaying)
 		{
 			yield return null; // wait for the sound to end
 		}
        MasterAudio.PlaySoundAndForget(nextSound);
    }
}
