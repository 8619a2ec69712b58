/*
 * Runs a breakable brick pile that reacts to any trigger contact, not only the player. On the
 * first contact it hides its mesh, disables its collider, plays particles and a sound. A level
 * reset restores it.
 */
using UnityEngine;

public class PileOfBricks : ContentElement {
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public ParticleSystem particlesOnCollision;
    public Collider collider;

    /// <summary>
    /// Stops the break from repeating until DoReset clears it.
    /// </summary>
    private bool hasBeenTriggered;

    void OnTriggerEnter() {
        if (!hasBeenTriggered) {
            hasBeenTriggered = true;
            meshRenderer.enabled = false;
            collider.enabled = false;
            particlesOnCollision.Play(true);
            AudioController.Instance.PlayAudio(SfxCategory.Collisions, 6);
        }
    }

    #region ContentElement
    public override void DoReset() {
        collider.enabled = true;
        meshRenderer.enabled = true;
        hasBeenTriggered = false;
    }

    public override void RegisterActionMethods(LevelContent levelContent) {
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent) {
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
