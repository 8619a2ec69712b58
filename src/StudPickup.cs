/*
 * A collectible stud that bobs, spins and keeps its glow facing the chase camera while its level
 * content drives DoUpdate. On the player's first touch it plays a sound, flies toward the car
 * while shrinking, then credits its stud type to the level. DoReset restores its look for reuse.
 */
using UnityEngine;
using System;
using System.Collections;

public class StudPickup : ContentElement
{
    #region Serialized Variables
    public StudType studType;
    public Mesh[] studMeshes;

    public Transform bobbingTransform;
    public Transform rotationTransform;
    public Transform glowRootTransform;
    public Transform glowTransform;

    public float bobbingAmplitude;
    public float bobbingFrequence;
    public float rotatingDegreesPreSecond;

    public Renderer studRenderer;
    public Renderer glowRenderer;
    #endregion

    #region Private Variables
    private bool hasBeenPickedUp;

    private Vector3 initialPosition;
    private Vector3 position = Vector3.zero;
    private Vector3 up = Vector3.up;
    #endregion
    
    #region Init
    private void Awake()
    {
        initialPosition = bobbingTransform.localPosition;
    }
    #endregion

    #region Updates
    private void DoUpdate()
    {
        if (!hasBeenPickedUp)
        {
            // Only y is set, so the bobbing transform's local x and z stay at zero. With amplitude
            // 0.5 and frequency 2, at time π/4 the stud sits 0.5 up.
            position.y = Mathf.Sin(Time.time * bobbingFrequence) * bobbingAmplitude;
            bobbingTransform.localPosition = position;
            rotationTransform.Rotate(up, rotatingDegreesPreSecond * Time.deltaTime);
            glowRootTransform.LookAt(ChaseCamera.Instance.Position);
            // Turns the glow so its forward axis is the reverse of the camera's forward.
            glowTransform.LookAt(glowTransform.position - ChaseCamera.Instance.Forward);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenPickedUp && other.tag.Equals("Player"))
        {
            hasBeenPickedUp = true;
            StartCoroutine(Collect());
            AudioController.Instance.PlayAudio(SfxCategory.Collisions, 7);
        }
    }

    private IEnumerator Collect()
    {
        glowRenderer.enabled = false;
        Vector3 currentPos = bobbingTransform.transform.position + Vector3.one;
        Vector3 currentScale = transform.localScale;
        Vector3 randomPosition = currentPos + UnityEngine.Random.onUnitSphere * 5f;

        float t = 0;
        do
        {
            // t gains twice the frame time, so the flight lasts about half a second (about 30
            // frames at 60 fps). The last step may pass 1, which Lerp clamps.
            t += Time.deltaTime * 2;
            // The inner lerp slides the target from a random point 5 units away toward the car,
            // and the outer lerp moves the stud from its start toward that target. At t 0.5 the
            // stud is halfway to the midpoint of the two.
            bobbingTransform.transform.position = Vector3.Lerp(currentPos, Vector3.Lerp(randomPosition, LevelManager.Instance.playerCar.carTransform.localPosition, t), t);
            bobbingTransform.localScale = Vector3.Lerp(currentScale, Vector3.zero, t);
            yield return null;
        }
        while (t < 1);

        studRenderer.enabled = false;
        LevelManager.Instance.StudCollected(studType);
    }

    public override void DoReset()
    {
        bobbingTransform.transform.localPosition = initialPosition;
        bobbingTransform.localScale = Vector3.one;
        studRenderer.enabled = true;
        glowRenderer.enabled = true;
        hasBeenPickedUp = false;
    }
    #endregion

    #region Action Methods
    public override void RegisterActionMethods(LevelContent levelContent)
    {
        levelContent.RegisterDoUpdate(DoUpdate);
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent)
    {
        levelContent.UnregisterDoUpdate(DoUpdate);
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
