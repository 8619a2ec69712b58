/*
 * Moves the player's vehicle around the lair on a NavMeshAgent between node controllers, and lets
 * the player cycle characters by sinking the vehicle into its platform. Drive restarts the CoDrive
 * coroutine, which steers the visible model, slows through off-mesh-link jumps and activates the
 * target node on arrival. Animate and ResetSpecialMove use Go tweens to move into a pose and back
 * out of it. Each frame, SpeedHandler turns agent speed into engine sound, character engine speed
 * and animation speed.
 */
using System.Collections;
using UnityEngine;

public class LairVehicleController : Car
{
    [SerializeField]
    [Header("Lair Vehicle Controller Settings")]
    private float drivingSpeed;
    [SerializeField]
    private LairNodeController startingNode;
    [SerializeField]
    private Transform transformPlatform;
    [SerializeField]
    private float moveDownDistance;

    public CharacterName currentCharacter { get; private set; }
    public LairAnimationManager lairAnimationManager { get; private set; }
    public NavMeshAgent agent { get; private set; }

    private bool didSpecialMove;
    private Vector3 specialMoveFromPosition;
    private Quaternion specialMoveFromRotation;
    private Coroutine driveRoutine;
    private AudioClip audio;
    private float defaultSpeed;
    private Vector3 defaultPlatformPosition;
    private Vector3 previousPosition;
    private float currentSpeed;
    private float currentSpeedNorm;
    private bool canChangeHero;
    private LairNodeController currentNode;

    public void Drive(LairNodeController targetNode)
    {
        // Requests made while crossing an off-mesh link are dropped, so the jump sequence in
        // CoDrive is not cut off.
        if (!agent.isOnOffMeshLink)
        {
            if (currentNode != targetNode)
            {
                if (currentNode != null) currentNode.Deactivate();
                currentNode = targetNode;
            }
            // Only one drive coroutine runs at a time; a new target replaces the old one.
            if (driveRoutine != null) StopCoroutine(driveRoutine);
            driveRoutine = StartCoroutine(CoDrive(targetNode));
        }
    }

    public void SetPosition(LairNodeController targetNode)
    {
        agent.Warp(targetNode.vehicleAnchor.position);
    }

    public void Animate(Transform anchor, float duration)
    {
        // Saves the pose so ResetSpecialMove can tween back to it.
        specialMoveFromPosition = this.transform.position;
        specialMoveFromRotation = this.transform.rotation;

        Go.to(this.transform, duration, new GoTweenConfig()
            .position(anchor.position)
            .rotation(anchor.rotation)
            .setEaseType(GoEaseType.CircInOut));

        Go.to(carTransform, duration, new GoTweenConfig()
            .localRotation(Quaternion.identity)
            .setEaseType(GoEaseType.CircInOut));

        didSpecialMove = true;
    }

    public void ResetSpecialMove(float duration)
    {
        if (!didSpecialMove) return;

        Go.to(this.transform, duration, new GoTweenConfig()
            .position(specialMoveFromPosition)
            .rotation(specialMoveFromRotation)
            .setEaseType(GoEaseType.CircInOut));

        didSpecialMove = false;
    }

    public bool MoveDownSuperHero(float value)
    {
        // value is clamped to 0..1. With moveDownDistance 0.5 and value 0.4, the model sits 0.28
        // below its parent and the platform sits 0.2 below its default, because the model keeps a
        // constant extra drop of 0.08.
        carTransform.localPosition = Vector3.down * (Mathf.Clamp01(value) * moveDownDistance + 0.08f);
        transformPlatform.localPosition = defaultPlatformPosition + Vector3.down * (Mathf.Clamp01(value) * moveDownDistance);

        // Reaching 0 re-arms the change, so each full press to 1 switches character once. The
        // method still returns true for every call at 1 or more.
        if (value <= 0f)
            canChangeHero = true;

        if (value >= 1f)
        {
            if (canChangeHero)
            {
                canChangeHero = false;
                ChangeSuperHero(1);
            }
            return true;
        }

        return false;
    }

    public void ChangeSuperHero(int direction)
    {
        // Steps to the next CharacterName and wraps to 1, skipping value 0. With five enum values,
        // 4 goes to 1.
        int next = (int)currentCharacter + 1;
        if (next >= System.Enum.GetValues(typeof(CharacterName)).Length)
            next = 1;

        currentCharacter = (CharacterName)next;

        if (UnlockManager.Instance.IsPlayableMicrofigUnlocked(Utilities.ConvertCharacterTo(currentCharacter)))
        {
            // Runs before the branch below because UpdateVehicleModel sets playingAsVillain from
            // the new character, and that branch reads it.
            UpdateVehicleModel(ElementState.Unlocked);

            if (!Utilities.IsCharacterSuperHero(currentCharacter) && ConflictManager.Instance.playingAsVillain)
                ConflictManager.Instance.villain = Utilities.ConvertCharacterToVillain(currentCharacter);
            else
                ConflictManager.Instance.superHero = Utilities.ConvertCharacterToSuperHero(currentCharacter);

            PersistedData.Instance.SelectedPlayableMicrofig = Utilities.ConvertCharacterTo(currentCharacter);
        }
        else
        {
            UpdateVehicleModel(ElementState.Locked);
        }
    }

    void Awake()
    {
        lairAnimationManager = (LairAnimationManager)animationManager;
        agent = GetComponent<NavMeshAgent>();
        // Kept so CoDrive can restore the agent's speed after slowing for a jump.
        defaultSpeed = agent.speed;
        defaultPlatformPosition = transformPlatform.localPosition;
    }

    void Start()
    {
        transform.position = startingNode.transform.position;
        currentCharacter = Utilities.ConvertMicroFigTo(PersistedData.Instance.SelectedPlayableMicrofig);
        UpdateVehicleModel();
    }

    void Update()
    {
        SpeedHandler();
    }

    void SpeedHandler()
    {
        currentSpeed = agent.velocity.magnitude;
        // Agent velocity is remapped against the agent's configured speed and clamped, so 0 means
        // stopped and 1 means full speed.
        currentSpeedNorm = Mathf.Clamp01(Utilities.Remap(currentSpeed, 0f, agent.speed, 0f, 1f));

        if (currentSpeedNorm > 0)
        {
            AudioController.Instance.PlayAudio(SfxCategory.Car, 0);
        }
        else
        {
            AudioController.Instance.StopAudio(SfxCategory.Car, 0);
        }

        characterManager.EngineSpeed(currentSpeedNorm);
        lairAnimationManager.SetSpeed(currentSpeedNorm);
    }

    IEnumerator CoDrive(LairNodeController targetNode)
    {
        agent.enabled = true;
        agent.SetDestination(targetNode.vehicleAnchor.position);
        bool isJumping = false;

        // Loops until the agent is within 0.5 units of the node anchor; pathPending keeps the loop
        // running while the path is still being computed.
        while (agent.pathPending || agent.remainingDistance > 0.5f)
        {
            NavMeshHit hit;
            // Samples the NavMesh 0.3 units ahead, within 5 units, and turns the model toward that
            // point at up to 50 degrees per second so it follows slopes and turns.
            if (NavMesh.SamplePosition(transform.position + transform.forward * 0.3f, out hit, 5f, NavMesh.AllAreas))
            {
                carTransform.rotation = Quaternion.RotateTowards(carTransform.rotation, Quaternion.LookRotation(hit.position - (carTransform.position + new Vector3(0f, 0.08f, 0f))), 50f * Time.deltaTime);
            }

            // isJumping makes the jump sequence run once per link crossing; it is cleared once the
            // agent leaves the link.
            if (agent.isOnOffMeshLink && !isJumping)
            {
                carTransform.localRotation = Quaternion.identity;
                lairAnimationManager.TriggerAnimation(LairAnimationManager.LairAnimationType.BallPitJumpIn);
                isJumping = true;

                // Speed drops by 50 per second until it reaches zero, then after a 0.2 second
                // pause the stored default speed is restored.
                while (agent.speed > 0f)
                {
                    agent.speed -= Time.deltaTime * 50f;
                    yield return null;
                }

                yield return new WaitForSeconds(0.2f);
                agent.speed = defaultSpeed;
                agent.Resume();
            }
            else if (!agent.isOnOffMeshLink && isJumping)
            {
                isJumping = false;
            }

            yield return null;
        }

        // Reached only when a drive finishes; a drive replaced by a newer one never activates its
        // node.
        targetNode.Activate();
    }

    void UpdateVehicleModel(ElementState unlockState = ElementState.Unlocked)
    {
        characterManager.SelectCharacter(currentCharacter);
        LairCinema.Instance.UpdatePopcornAnimator(currentCharacter);
        characterManager.UnlockState = unlockState;
        characterManager.CurrentCharacter.UpdateMaterials();

        // Only an unlocked character changes playingAsVillain, so previewing a locked one keeps
        // the previous side.
        if (unlockState == ElementState.Unlocked)
            ConflictManager.Instance.playingAsVillain = !Utilities.IsCharacterSuperHero(currentCharacter);
    }
}
