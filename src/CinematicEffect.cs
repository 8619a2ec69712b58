using UnityEngine;

/// <summary>
/// An effect a cutscene fires: shows its object and plays every particle system beneath it.
/// </summary>
public class CinematicEffect : MonoBehaviour
{
    public void TriggerEffect()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
            particles.Play();
    }
}
