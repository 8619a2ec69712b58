/*
 * Drives a single chase camera that follows a car target each frame, eases between two framing
 * poses when the level enters or leaves core loop 2, and applies shake, speed-particle emission
 * and field-of-view feedback. Awake caches the starting pose and particle settings, and Start
 * registers reset and core-loop callbacks with LevelManager. Update runs movement, then shake,
 * then the transition check, in that order. The callbacks only flip transitionState.
 * TransitionHandler notices the change against lastTransitionState and starts a coroutine that
 * eases position and pitch, then reports completion to LevelManager. SetFOV moves field of view,
 * follow height and follow depth together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChaseCamera : MonoBehaviour
{ 
    /// <summary>
    /// Set in Awake, so the last instance to wake wins and Instance is null until one has woken.
    /// </summary>
    private static ChaseCamera instance;
    public static ChaseCamera Instance
    {
    	get{return instance;}
    }
    /// <summary>
    /// Both read cachedTransform, which is only assigned in Awake, so they fail if read before
    /// then.
    /// </summary>
    public Vector3 Position { get { return cachedTransform.position; } }
    public Vector3 Forward { get { return cachedTransform.forward; } }

    [Header ("Camera movement")]
    public TransitionState transitionState;
    public Transform carTarget;
    public Transform coreLoop1Transform;
    public Transform coreLoop2Transform;
    public AnimationCurve transitionCurve;
    [Range (0, 10)] public float transitionSpeed = 1;
    /// <summary>
    /// Pitch angles in degrees; they are the endpoints of TransitionCamera's rotation lerp, and
    /// DoReset restores the core loop 1 pitch.
    /// </summary>
    [Range (0, 360)] public float coreLoop1RotationX = 10;
    [Range (0, 360)] public float coreLoop2RotationX = 55;
    /// <summary>
    /// Multiplied by Time.deltaTime as a lerp factor in MovementHandler. At 0 that axis never
    /// moves, and once the product reaches 1 the camera snaps to its target.
    /// </summary>
    [Range (0, 100)] public float catchUpSpeedX;
    [Range (0, 100)] public float catchUpSpeedY;

    /// <summary>
    /// Holds the state already acted on, so each change of transitionState starts one transition
    /// coroutine.
    /// </summary>
    TransitionState lastTransitionState;
    /// <summary>
    /// Height kept above the car in CoreLoop1. It starts at the initial y and drops toward
    /// minCameraHeight as SetFOV's value rises.
    /// </summary>
    float cameraHeight;
    Vector3 initialPosition;
    Vector3 currentPosition;
    
    [Header("Camera Speed Particles")]
    public ParticleSystem speedParticlesSystem;
    [Range (0, 250)] public int minEmissionRate;
    [Range (0, 500)] public int maxEmissionRate;
    public AnimationCurve emissionRateCurve;

    [Header("Particles - Flash Special")]
    public AnimationCurve flashFOVCurve;

    [Header("Flash Stunt level 1")]
    public float lvl1StartSpeed = -100.0f;
    public float lvl1StartSize = 0.25f;
    public int lvl1MaxParticles = 200;
    public float lvl1EmissionRate = 200.0f;
    public float lvl1FOV = 90;

    [Header("Flash Stunt level 2")]
    public float lvl2StartSpeed = -200.0f;
    public float lvl2StartSize = 0.35f;
    public int lvl2MaxParticles = 300;
    public float lvl2EmissionRate = 300.0f;
    public float lvl2FOV = 110;

    [Header("Flash Stunt level 3")]
    public float lvl3StartSpeed = -300.0f;
    public float lvl3StartSize = 0.50f;
    public int lvl3MaxParticles = 400;
    public float lvl3EmissionRate = 400.0f;
    public float lvl3FOV = 130;

    float flashFOWstrengh;

    // Initial Values
    // This values are to reset the speed particles values
    float initialParticleSpeed;
    float initialParticleSize;
    int initialParticleMax;
    int initialEmissionRateMax;
    int initialEmissionRateMin;

    [Header("Camera FOV")]
    public Camera cachedCamera;
    [Range (0, 179)] public float normalFOV;
    [Range (0, 179)] public float speedBoostFOV;
    [Range (0, 10)] public float minCameraHeight;
    /// <summary>
    /// The initial y; SetFOV(0) returns cameraHeight to this value.
    /// </summary>
    float maxCameraHeight;
    Transform cachedTransform;
    Vector3 camLocalPos;


    [Header("Camera Shaking")]
    [Range (0, 1)] public float dampening = 0.5f;
    [Range (0, 0.25f)] public float shakeMagnitude = 0.02f;
    [Range (0, 10)] public float shakeAmount = 1.7f;
    public AnimationCurve shakeCameraMagnitudeCurve;
    float currentMagnitude;
    /// <summary>
    /// cameraZ is the CoreLoop1 follow depth, moved by UpdateCameraZPosition between minCameraZ and
    /// the initial z.
    /// </summary>
    float minCameraZ;
    float cameraZ;

    private void Awake()
    {
        cachedTransform = transform;
        instance = this;

        initialPosition = cachedTransform.position;
        cameraHeight = initialPosition.y;
        maxCameraHeight = cameraHeight;
        // The next line scales the depth by tan(normalFOV/2)/tan(speedBoostFOV/2), which keeps the
        // visible width at the origin the same once the FOV widens. Example: normalFOV 60,
        // speedBoostFOV 90 and z -10 give 0.577 / 1 * -10 ≈ -5.77.
        cameraZ = initialPosition.z;

        // Calculate the minimum Z position the camera can have (using the distance and the FOVs)
        minCameraZ = Mathf.Tan(normalFOV * Mathf.Deg2Rad / 2.0f) * initialPosition.z / Mathf.Tan(speedBoostFOV * Mathf.Deg2Rad / 2.0f);

        // Snapshots of the particle settings, so DoReset and ResetParticles can restore them after
        // other code changes them.
        initialParticleSpeed = speedParticlesSystem.startSpeed;
        initialParticleSize = speedParticlesSystem.startSize;
        initialParticleMax = speedParticlesSystem.maxParticles;
        initialEmissionRateMax = maxEmissionRate;
        initialEmissionRateMin = minEmissionRate;

        // Both fields start equal, so no transition runs on the first Update.
        transitionState = TransitionState.CoreLoop1;
        lastTransitionState = TransitionState.CoreLoop1;
    }

    void Start()
    {
        // Called in Start, so LevelManager.Instance must already exist when the first frame
        // begins.
        LevelManager.Instance.RegisterOnReset(DoReset);
	    LevelManager.Instance.RegisterOnCL2Enter(DoCL2Enter);
        LevelManager.Instance.RegisterOnCL2Exit(DoCL2Exit);
    }

    public void DoCL2Enter() {
        transitionState = TransitionState.CoreLoop2;
    }

    public void DoCL2Exit() {
        transitionState = TransitionState.CoreLoop1;
    }

    public enum TransitionState {
        CoreLoop1,
        CoreLoop2
    }

    void Update()
    {
        // MovementHandler writes a fresh follow position and shake then offsets it. A running
        // transition coroutine resumes after Update and overwrites position and rotation on its
        // frames.
        MovementHandler();
        ShakeCameraHandler();
        TransitionHandler();
    }

    void TransitionHandler() {
        if (lastTransitionState != transitionState)
        {
            // Leaving core loop 2 restarts the speed particles and eases back to the core loop 1
            // pose. Entering it stops them and eases the other way.
            if (transitionState == TransitionState.CoreLoop1)
            {
                speedParticlesSystem.Play();
                StartCoroutine(TransitionCamera(coreLoop2Transform.position, coreLoop1Transform.position, coreLoop2RotationX, coreLoop1RotationX));
            }
            else
            {
                speedParticlesSystem.Stop();
                StartCoroutine(TransitionCamera(coreLoop1Transform.position, coreLoop2Transform.position, coreLoop1RotationX, coreLoop2RotationX));
            }
            lastTransitionState = transitionState;
        }
    }

    /// <summary>
    /// Eases over about 1/transitionSpeed seconds, shaped by transitionCurve. x follows the car
    /// every frame, so only y, z and pitch blend. Example: transitionSpeed 2 at 60 fps reaches t ≥
    /// 1 after 30 frames. With transitionSpeed 0, t never grows and the loop never ends.
    /// </summary>
    IEnumerator TransitionCamera(Vector3 fromPos, Vector3 toPos, float fromRotationX, float targetRotationX)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * transitionSpeed;

            fromPos.x = carTarget.position.x;
            toPos.x = carTarget.position.x;
            Vector3 newPos = Vector3.Lerp(fromPos, toPos, transitionCurve.Evaluate(t));
            Vector3 newRot = Vector3.Lerp(new Vector3(fromRotationX, 0, 0), new Vector3(targetRotationX, 0, 0), transitionCurve.Evaluate(t));

            cachedTransform.position = newPos;
            cachedTransform.localRotation = Quaternion.Euler(newRot);

            yield return null;
        }
        // Reported once, after the last eased frame has been written.
        LevelManager.Instance.TransitionComplete();
    }

	void MovementHandler()
	{
        // CoreLoop1 targets the car's height plus cameraHeight at depth cameraZ. CoreLoop2 targets
        // the fixed y and z of coreLoop2Transform.
        if (transitionState == TransitionState.CoreLoop1)
        {
            currentPosition.y = carTarget.position.y + cameraHeight;
            // In CoreLoop1 the camera z follows UpdateCameraZPosition.
            currentPosition.z = cameraZ;
        }
        else
        {
            currentPosition.y = coreLoop2Transform.position.y;
            currentPosition.z = coreLoop2Transform.position.z;
        }
        currentPosition.x = carTarget.position.x;

        // Only x and y ease from the current transform; z is written straight to its target.
        // Example: catchUpSpeedY 5 at deltaTime 0.02 closes 10% of the y gap each frame.
        currentPosition.y = Mathf.Lerp(cachedTransform.position.y, currentPosition.y, Time.deltaTime * catchUpSpeedY);
        currentPosition.x = Mathf.Lerp(cachedTransform.position.x, currentPosition.x, Time.deltaTime * catchUpSpeedX);

        cachedTransform.position = currentPosition;
	}

    /// <summary>
    /// Both overloads only set the starting magnitude; ShakeCameraHandler then decays it.
    /// </summary>
    public void ShakeCamera()
    {
        currentMagnitude = shakeMagnitude;
    }

    public void ShakeCamera(float forcedShakeMagnitude)
    {
        currentMagnitude = forcedShakeMagnitude;
    }

    void ShakeCameraHandler()
    {
        // Skipped while timeScale is 0. The magnitude falls by dampening per second, so 0.02 with
        // dampening 0.5 lasts 0.04 s.
        if (currentMagnitude > 0 && Time.timeScale > 0)
        {
            currentMagnitude -= dampening * Time.deltaTime;

            if (currentMagnitude < 0)
            {
                currentMagnitude = 0;
            }

            Vector3 shakeOffset = Random.insideUnitSphere * shakeAmount;
            // The offset has no z, so shake never changes depth. Next frame, MovementHandler eases
            // x and y from the shaken position.
            shakeOffset.z = 0;

            cachedTransform.position += shakeOffset * currentMagnitude;
        }
    }

    public void UpdateCameraShakeBasedOnCurve(float t)
    {
        // Replaces any running shake with a curve-scaled magnitude. Calling it every frame ties
        // the shake to t rather than to the decay.
        currentMagnitude = shakeMagnitude * shakeCameraMagnitudeCurve.Evaluate(t);
    }

    //feedback related
    public void SetEmissionRate(float value)
    {
        // The curve's output, clamped to 0..1 by Lerp, picks a rate between the min and max
        // emission rates.
        speedParticlesSystem.emissionRate = Mathf.Lerp(minEmissionRate, maxEmissionRate, emissionRateCurve.Evaluate(value));
    }

    public void FlashSpecial(int stuntSequence)
    {
        // Only 1, 2 and 3 start an effect; any other number does nothing.
        switch(stuntSequence)
        {
            // Stunt level 1
            case 1:
                StopCoroutine("IEFlashSpecial");
                StartCoroutine(IEFlashSpecial(lvl1FOV, lvl1StartSpeed, lvl1StartSize, lvl1MaxParticles, lvl1EmissionRate));
                break;

            // Stunt level 2
            case 2:
                StopCoroutine("IEFlashSpecial");
                StartCoroutine(IEFlashSpecial(lvl2FOV, lvl2StartSpeed, lvl2StartSize, lvl2MaxParticles, lvl2EmissionRate));
                break;

            // Stunt level 3
            case 3:
                StopCoroutine("IEFlashSpecial");
                StartCoroutine(IEFlashSpecial(lvl3FOV, lvl3StartSpeed, lvl3StartSize, lvl3MaxParticles, lvl3EmissionRate));
                break;

            default:
                break;
        }
    }

    IEnumerator IEFlashSpecial(float targetFOV, float pStartSpeed, float pStartSize, int pMax, float emissionRate)
    {
        yield return null;
    }

    //feedback related
    public void SetFOV(float value)
    {

        // value 0 gives normal framing and 1 full boost; Lerp clamps value to 0..1. The 1 - value
        // inverts the depth lerp, so depth nears minCameraZ as value rises. Example: 0.5 with FOVs
        // 60 and 90 gives 75.
        cachedCamera.fieldOfView = Mathf.Lerp(normalFOV, speedBoostFOV, value);
        UpdateCameraZPosition(1 - value);

        cameraHeight = Mathf.Lerp(maxCameraHeight, minCameraHeight, value);
    }

    //feedback related
    public void UpdateCameraZPosition(float value)
    {
        cameraZ = Mathf.Lerp(minCameraZ, initialPosition.z, value);
    }

    public void DoReset()
    {
        // SetFOV(0) puts cameraZ back to initialPosition.z, the z that CoreLoop1 follows.
        SetFOV(0);
        // Clears any shake, and SetEmissionRate(1) uses the curve's value at 1.
        currentMagnitude = 0;
        SetEmissionRate(1);

        currentPosition = initialPosition;
        cachedTransform.localPosition = currentPosition;

        speedParticlesSystem.startSpeed = initialParticleSpeed;
        speedParticlesSystem.startSize = initialParticleSize;
        speedParticlesSystem.maxParticles = initialParticleMax;

        minEmissionRate = initialEmissionRateMin;
        maxEmissionRate = initialEmissionRateMax;

        // initialPosition was read as a world position, so it is written both as local and as
        // world.
        cachedTransform.position = initialPosition;
        cachedTransform.localRotation = Quaternion.Euler(new Vector3(coreLoop1RotationX, 0, 0));

        // Both states are set equal, so the reset does not start a transition coroutine.
        transitionState = TransitionState.CoreLoop1;
        lastTransitionState = TransitionState.CoreLoop1;
    }

    /// <summary>
    /// Does the same particle restoration as DoReset, without touching pose, shake or emission
    /// rate.
    /// </summary>
    public void ResetParticles()
    {
        speedParticlesSystem.startSpeed = initialParticleSpeed;
        speedParticlesSystem.startSize = initialParticleSize;
        speedParticlesSystem.maxParticles = initialParticleMax;

        minEmissionRate = initialEmissionRateMin;
        maxEmissionRate = initialEmissionRateMax;
    }

    public void SetSpeedParticlesActive(bool value)
    {
        if(value)
        {
            speedParticlesSystem.Play();
        }
        else
        {
            speedParticlesSystem.Stop();
        }
    }

}
