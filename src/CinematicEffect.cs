using UnityEngine;

/// <summary>
/// An effect a cutscene fires: plays every particle system on its object and beneath it.
/// </summary>
public class CinematicEffect : MonoBehaviour
{
    public void TriggerEffect()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
            particles.Play();
    }
}
