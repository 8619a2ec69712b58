/*
 * Plays particle effects from the fxEffects array, addressed by array index rather than by the
 * entry's id field. TriggerFx runs an effect once and turns its object off when the particles have
 * died. ActivateEffectWithDuration forces looping for the entry's duration and then stops it.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class FxHandler : MonoBehaviour
{
    public Fx[] fxEffects;

    #region Single shot effects
    public void TriggerFx(int id)
    {
        if (fxEffects[id] != null)
        {
            StartCoroutine(EffectTriggerHandler(id));
        }
    }

    /// <summary>
    /// The sound plays once at the start and is not tied to the particle lifetime; the wait checks
    /// the effect and its children every frame.
    /// </summary>
    IEnumerator EffectTriggerHandler(int id)
    {
        fxEffects[id].effect.gameObject.SetActive(true);
        fxEffects[id].effect.Play(true);

        if (fxEffects[id].sfx != string.Empty)
        {
            MasterAudio.PlaySoundAndForget(fxEffects[id].sfx);
        }

        while (fxEffects[id].effect.IsAlive(true))
        {
            yield return null;
        }

        fxEffects[id].effect.Stop(true);
        fxEffects[id].effect.gameObject.SetActive(false);
    }
    #endregion

    #region Effects activated for a specific duration
    public void ActivateEffectWithDuration(int id)
    {
        if (fxEffects[id] != null)
        {
            StartCoroutine(DurationEffectHandler(id));
        }
    }

    /// <summary>
    /// Duration is in seconds and is honoured even if the particle system is shorter, because
    /// looping is forced on; no sound is played on this path.
    /// </summary>
    IEnumerator DurationEffectHandler(int id)
    {
        fxEffects[id].effect.gameObject.SetActive(true);
        fxEffects[id].effect.Play(true);
        fxEffects[id].effect.loop = true;

        yield return new WaitForSeconds(fxEffects[id].duration);
        // Looping is switched off again, so a later TriggerFx on this entry can end.
        fxEffects[id].effect.loop = false;
        fxEffects[id].effect.Stop(true);
        fxEffects[id].effect.gameObject.SetActive(false);
    }
    #endregion
}
