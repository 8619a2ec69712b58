/*
 * Steers and simulates the player's car. Input sets a target yaw, which is eased into the visible
 * yaw and then into a lagging driving yaw that moves the car sideways within the lane. Vertical
 * motion is integrated by hand, and raycasts against layer 8 resolve ramps, launches and bounces.
 * DoUpdate runs MovementHandler each frame: x first, then yaw, then, only while carSpinTransform
 * is set, the physics step and the handlers for side swing, air wobble, vertical state, air pitch
 * and engine. position and lastFramePosition carry physics state between frames and are restored
 * by DoReset.
 */
using UnityEngine;
using System.Collections;

public class PlayerCar : Car
{
    [Header("Steering Settings")]
    public InputDetector steeringInput;
    /// <summary>
    /// Set directly by TurnSteeringWheel, or kept within -1..1 by Turn. Its sign picks the wobble
    /// side in WobbleInAir.
    /// </summary>
    float wheelValue;
    public float WheelValue { get { return wheelValue; } }
    
    /// <summary>
    /// rotation is the visible yaw, eased toward targetRotation. drivingRotation lags behind it and
    /// drives sideways motion, and the gap between the two drives the side swing.
    /// </summary>
    float rotation;
    float lastRotation;
    
    float drivingRotation;
    float targetRotation;

    [Range(0, 360)]
    public float maxForwardAngle;
    public bool revertAngle;
    
    [Range(0, 100)]
    public float steeringWheelResetSpeed = 25;

    [Range(0, 10)]
    public float steeringWheelRotationSpeed = 1.5f;

    [Range(0, 500)]
    public float rotationSpeed = 150;

    [Range(0, 360)]
    public float maxRotationAngle = 45;

    [Range(0, 1)]
    public float sidewaysMoveSpeed = 0.2f;

    [Range(0, 500)]
    public float carRotationCatchUpSpeed = 120;

    [Range(0, 50)]
    public float laneWidth = 2;

    enum TurnDirection
    {
        left,
        right
    }
    
    [Header("Spin Settings")]
    [Range(0, 200)]
    public float angleAlignmentSpeed = 50;

    [Header("Model Settings")]
    public Transform carSpinTransform;
    public Transform carWobbleTransform;
    public Transform carSideSwingTransform;
    public Transform carRotationInAirTransform;

    [Range (0, 15)] [Header ("Wobble in air Settings")]
    public float numOfWobblesInAir = 1f;

    [Range (0, 10)]
    public float wobbleInAirSpeed = 1;

    [Range (0, 90)]
    public float sideAngle = 35;

    float wobbleInAirStartAngle;
    float wobbleInAirAngle;
    float wobbleInAirTime;
    bool isWobbelingInAir;

    [Header ("Side Swing Settings")]
    [Range(0,20)] public float sideSwingRotThreshold = 3;
    [Range(0,20)] public float sideSwingAngleFactor = 1.5f;
    [Range(0,100)] public float sideSwingDampening = 20;
    
    float sideSwingTargetAngle;
    float sideSwingAngle;

    [Header ("Side Swing in Air Settings")]
    [Range (0, 90)]
    public float inAirForwardAngle = 55;
    [Range (0, 25)]
    public float inAirForwardSpeed = 4;
    [Range (0, 90)]
    public float inAirBackAngle = 45;
    [Range (0, 25)]
    public float inAirBackSpeed = 7.5f;
    [Range (0, 25)]
    public float resetHorizontalAngleSpeed = 7.5f;

    public float hitForce;
    public float sidewaysForce;
    public float sidewaysForceDampening;

    float timeInAir;
    bool canPlayJumpSound;

    //***** Untouchable**************
    [Header("PlayerCar Settings")]
    [Range(0, 10)]
    public float jumpDampFactor;

    [Range(0, 50)]
    public float gravity;

    [Range(0, 1)]
    public float carYOffset;

    GameObject currentCarModel;
    //**************************
    //**************************

    Vector3 carPosition;
    [Range(0, 10)]
    public float bounceDampening;
    [Range(0, 10)]
    public float maxBounceVelocity;
    
    float yVelocity;
    Vector3 position;
    Vector3 lastFramePosition;

    float inAirXRotation;

    float lastYPos;
    VerticalState curVerticalState;

    enum VerticalState
    {
        grounded,
        upgoing,
        downgoing
    }

    public void StuntBoostVelY(float multiplier = 1, float delay = 0)
    {
        StartCoroutine(IEStuntBoostVely(multiplier, delay));
    }

    IEnumerator IEStuntBoostVely(float multiplier = 1, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        if (!ConflictManager.Instance.playingAsVillain && ConflictManager.Instance.superHero != SuperHero.TheFlash)
        {
            yVelocity = characterManager.CurrentCharacter.stuntBaseHeight * multiplier;
        }
    }

    void Awake()
    {
        position = transform.position;
        lastFramePosition = position;
    }

    public void DoUpdate()
    {
        MovementHandler();
    }

    /// <summary>
    /// Steps wheelValue toward full lock. The clamp also forces at least one step in the chosen
    /// direction. Example: speed 1.5 and deltaTime 0.02 with the wheel at 0.5: turning left gives
    /// 0.47, clamped to -0.03.
    /// </summary>
    void Turn(TurnDirection dir)
    {
        if(dir == TurnDirection.left)
        {
            wheelValue -= steeringWheelRotationSpeed * Time.deltaTime;
            wheelValue = Mathf.Clamp(wheelValue, -1, -steeringWheelRotationSpeed * Time.deltaTime);
        }
        else
        {
            wheelValue += steeringWheelRotationSpeed * Time.deltaTime;
            wheelValue = Mathf.Clamp(wheelValue, steeringWheelRotationSpeed * Time.deltaTime, 1);

        }
    }

    public bool InputEnded()
    {
        return steeringInput.DragEnded;
    }

    /// <summary>
    /// Sets the wheel directly. value 1 asks for maxRotationAngle of yaw, so 0.5 with 45 asks for
    /// 22.5 degrees, before the lane-edge clamp in MovementHandler.
    /// </summary>
    public void TurnSteeringWheel(float value)
    {
        wheelValue = value;
        targetRotation = maxRotationAngle * value;
    }

    void MovementHandler()
    {
        if(carTransform != null)
        {
            carPosition = carTransform.position;
            // Blends steering motion toward the impulse in sidewaysForce, weighted by its size. At
            // |sidewaysForce| of 1 or more the impulse fully replaces steering; at 0 only steering
            // counts. The impulse then decays linearly at sidewaysForceDampening per second.
            carPosition.x += Mathf.Lerp(drivingRotation * sidewaysMoveSpeed * LevelManager.Instance.NormalizedSpeed, sidewaysForce, Mathf.Abs(sidewaysForce / 1)) * Time.deltaTime;
            sidewaysForce = Mathf.MoveTowards(sidewaysForce, 0, sidewaysForceDampening * Time.deltaTime);

            // Keeps x within the lane and pins z at 0.
            carPosition.x = Mathf.Clamp(carPosition.x, -laneWidth, laneWidth);
            carPosition.z = 0;
            carTransform.position = carPosition;
        }

        UIPickupManager.Instance.UpdateSpawnPosition(carTransform);
        // Within the last unit before each lane edge, the yaw allowed toward that edge shrinks to
        // zero. Example: laneWidth 2, maxRotationAngle 45, x 1.5: 1.5 - 1 = 0.5, so right yaw is
        // capped at 22.5, and at x 2 it is capped at 0.
        targetRotation = Mathf.Clamp(targetRotation, Mathf.Lerp(-maxRotationAngle, 0, Mathf.Clamp01(-carPosition.x - (laneWidth - 1))), Mathf.Lerp(maxRotationAngle, 0, Mathf.Clamp01(carPosition.x - (laneWidth - 1))));

        if(rotation != targetRotation)
        {
            // MoveTowardsAngle turns the short way round, by at most rotationSpeed degrees per
            // second.
            rotation = Mathf.MoveTowardsAngle(rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }

        if(drivingRotation != rotation)
        {
            drivingRotation = Mathf.MoveTowards(drivingRotation, rotation, carRotationCatchUpSpeed * Time.deltaTime);
        }

        if (carSpinTransform != null)
        {
            // The order matters. VerticalStateHandler reads the height UpdateCarPhysics just
            // wrote, and HorizontalRotationHandler reads the state that VerticalStateHandler sets.
            carSpinTransform.localRotation = Quaternion.AngleAxis(rotation, Vector3.up);

            UpdateCarPhysics();
            SideSwingHandler();
            WobbleInAirHandler();
            VerticalStateHandler();
            HorizontalRotationHandler();
            EngineHandler();
        }
    }

    /// <summary>
    /// lastFramePosition is first pushed back along z by this frame's level travel, so the ray cast
    /// from it toward the new position covers the ground crossed this frame. Gravity is then
    /// integrated into yVelocity and y.
    /// </summary>
    public void UpdateCarPhysics()
    {
        lastFramePosition.z -= LevelManager.Instance.Speed * Time.deltaTime + 0.2f;

        yVelocity -= gravity * Time.deltaTime;
        
        position.y += yVelocity * Time.deltaTime;
        position.x = carTransform.position.x;
        
        Vector3 colliderBoundsMax = Vector3.zero;
        Ramp ramp=null;

        // On a hit, the cast has already set position.y onto the surface line.
        if(CheckForCollisionWithRoadLayer(lastFramePosition, position - lastFramePosition, ref colliderBoundsMax, ref ramp, 0))
        {
            // The surface ends before the car's z, so the car left the ramp this frame. Launch
            // speed is slope × level speed / jumpDampFactor, and y is re-integrated only over the
            // part of the frame after leaving. Example: bounds z 2, position z 3, last z 0 gives
            // dt = deltaTime / 3.
            if(colliderBoundsMax.z < position.z)
            {
                yVelocity = ramp.slope * LevelManager.Instance.Speed / jumpDampFactor;
                
                float dt = Time.deltaTime * (position.z - colliderBoundsMax.z) / (position.z - lastFramePosition.z);
                position.y = colliderBoundsMax.y + yVelocity * dt + (-gravity) * dt * dt * 0.5f;
                
                // A second cast from just above the ramp end looks for another surface under the
                // new arc; a hit adds one more gravity step.
                Vector3 ro = colliderBoundsMax;
                ro.x = 0;
                ro.y += carYOffset;
                if(CheckForCollisionWithRoadLayer(ro, position - ro, ref colliderBoundsMax, ref ramp, 0))
                {
                    yVelocity += (-gravity) * dt;
                }
            }
            else
            {
                // Still over the surface: the velocity is reflected and divided by
                // bounceDampening, then capped. Example: -4 with bounceDampening 2 gives 2.
                yVelocity = Mathf.Min(-yVelocity / bounceDampening, maxBounceVelocity);
            }
            
            // The car takes the ramp's pitch only on frames with a hit.
            carTransform.rotation = Quaternion.AngleAxis(ramp.angle, Vector3.left);
        }
        
        // Below 0, the height snaps to carYOffset as a floor.
        if(position.y < 0)
        {
            position.y = carYOffset;
        }
        
        carTransform.position = position;
        lastFramePosition = position;
    }

    /// <summary>
    /// Recursive. Each hit moves the ray origin and position onto that surface's line and casts
    /// again, up to four casts (callCount 0 to 3). Any hit returns true. The deepest hit sets
    /// colliderBoundsMax and starts an air wobble.
    /// </summary>
    bool CheckForCollisionWithRoadLayer(Vector3 origin, Vector3 direction, ref Vector3 colliderBoundsMax, ref Ramp ramp, int callCount)
    {
        if(callCount > 3)
        {
            return false;
        }

        RaycastHit hit;
        if(Physics.Raycast(origin, direction, out hit, direction.magnitude, 1<<8))
        {
            Collider coll = hit.collider;
            ramp = coll.GetComponentInParent<Ramp>();

            // The surface line is y = (z - minZ) × slope + baseY. Flat pieces use the collider
            // top; sloped ones use the bottom, plus yMinOffset for a rotated box.
            float baseY = ramp.slope == 0 ? coll.bounds.max.y : coll.bounds.min.y + (ramp.rotatedBoxCollider ? ramp.yMinOffset : 0);

            float minZ = coll.bounds.min.z;
            // If the surface is above the hit point by more than rampMaxEntryHeight, the car
            // struck the side. It is pushed away from the collider's centre by hitForce, moved
            // carYOffset off the hit point, and the hit is treated as a miss.
            if((hit.point.z - minZ) * ramp.slope + baseY > hit.point.y + LevelManager.Instance.rampMaxEntryHeight)
            {
                sidewaysForce = coll.transform.position.x - hit.point.x < 0 ? hitForce : -hitForce;
                position.x = hit.point.x + (coll.transform.position.x - hit.point.x < 0 ? carYOffset : -carYOffset);
                return false;
            }
            
            origin.z = Mathf.Max(origin.z, minZ);
            origin.y = (origin.z- minZ) * ramp.slope + baseY + carYOffset;
            position.y = (position.z - minZ) * ramp.slope + baseY + carYOffset;

            if(!CheckForCollisionWithRoadLayer(origin, position-origin, ref colliderBoundsMax, ref ramp, callCount+1))
            {
                colliderBoundsMax = coll.bounds.max;
                WobbleInAir();
            }

            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Uses the same negated IsGrounded(1f, 8) test that VerticalStateHandler treats as grounded,
    /// so the two agree.
    /// </summary>
    public bool IsGrounded()
    {
        return !carTransform.IsGrounded(1f, 8);
    }

    /// <summary>
    /// Heights are compared as rounded whole units, so the air state changes only when the car
    /// crosses a unit boundary. The jump sound plays on the first such change after touching
    /// ground.
    /// </summary>
    void VerticalStateHandler()
    {
        int yPos = Mathf.RoundToInt(carTransform.localPosition.y);
        
        if(!carTransform.IsGrounded(1f, 8))
        {
            curVerticalState = VerticalState.grounded;
            canPlayJumpSound = true;
        }
        else
        {   
            if(lastYPos != yPos)
            {
                if(canPlayJumpSound)
                {
                    canPlayJumpSound = false;
                    AudioController.Instance.PlayAudio(SfxCategory.Car, 6);
                }
                
                if(lastYPos < yPos)
                {
                    curVerticalState = VerticalState.upgoing;
                }
                else
                {
                    curVerticalState = VerticalState.downgoing;
                }
                
                lastYPos = yPos;
            }
        }
        
        // Counts up while the car is not grounded and resets on landing.
        if(curVerticalState != VerticalState.grounded)
        {
            timeInAir += Time.deltaTime;
        }
        else
        {
            timeInAir = 0;
        }
    }

    void HorizontalRotationHandler()
    {
        if(curVerticalState == VerticalState.upgoing)
        {   
            // The pitch eases toward the back angle while rising, the forward angle while falling
            // and 0 on the ground, each at its own speed.
            inAirXRotation = Mathf.Lerp(inAirXRotation, inAirBackAngle, Time.deltaTime * inAirBackSpeed);
        }
        else if(curVerticalState == VerticalState.downgoing)
        {
            inAirXRotation = Mathf.Lerp(inAirXRotation, inAirForwardAngle, Time.deltaTime * inAirForwardSpeed);
        }
        else
        {
            inAirXRotation = Mathf.Lerp(inAirXRotation, 0, Time.deltaTime * resetHorizontalAngleSpeed);
        }

        carRotationInAirTransform.localRotation = Quaternion.Euler(new Vector3(inAirXRotation, 0, 0));
    }

    /// <summary>
    /// The wobble leans to one side only while the player is still steering, with revertAngle
    /// flipping which side; otherwise it starts flat.
    /// </summary>
    public void WobbleInAir()
    {
        isWobbelingInAir = true;
        wobbleInAirTime = 0;
        if(wheelValue != 0 && !InputEnded())
        {
            if(revertAngle)
            {
                wobbleInAirStartAngle = wheelValue < 0 ? -sideAngle : sideAngle;
            }
            else
            {
                wobbleInAirStartAngle = wheelValue < 0 ? sideAngle : -sideAngle;
            }
        }
        else
        {
            wobbleInAirStartAngle = 0;
        }
    }

    void WobbleInAirHandler()
    {
        if(isWobbelingInAir)
        {
            wobbleInAirTime += Time.deltaTime * wobbleInAirSpeed;
            if(wobbleInAirTime > 1) 
            {
                wobbleInAirTime = 1;
                isWobbelingInAir = false;
            }

            // Squaring the time front-loads the motion; the sine gives numOfWobblesInAir
            // half-cycles and (1 - t) fades them out. Example: sideAngle 35, one wobble, time 0.5:
            // t 0.25, sin(0.25π) ≈ 0.707, angle ≈ 0.707 × 35 × 0.75 ≈ 18.6.
            float t = wobbleInAirTime * wobbleInAirTime;
            
            wobbleInAirAngle = Mathf.Sin(Mathf.PI * t * numOfWobblesInAir) * wobbleInAirStartAngle * (1 - t);
            
            // Lands exactly at 0 when the wobble ends.
            if(!isWobbelingInAir)
            {
                wobbleInAirAngle = 0;
            }
            
        }

        carWobbleTransform.localRotation = Quaternion.AngleAxis(wobbleInAirAngle, Vector3.forward);
    }

    void SideSwingHandler()
    {   
        // The swing targets the amount by which the visible yaw leads the driving yaw beyond the
        // threshold. Example: a lead of 8, threshold 3, factor 1.5 gives 7.5 degrees; a lead of 3
        // or less gives 0.
        float dif = rotation - drivingRotation;
        float difSign = Mathf.Sign(dif);
        float difAbs = Mathf.Abs(dif);
        
        if(difAbs > sideSwingRotThreshold)
        {
            sideSwingTargetAngle =  (difAbs - sideSwingRotThreshold) * difSign * sideSwingAngleFactor;
        }
        else
        {
            sideSwingTargetAngle = 0;
        }
        
        if(sideSwingAngle != sideSwingTargetAngle)
        {
            sideSwingAngle = Mathf.Lerp(sideSwingAngle, sideSwingTargetAngle, Time.deltaTime * sideSwingDampening);
        }

        carSideSwingTransform.localRotation = Quaternion.AngleAxis(sideSwingAngle, Vector3.forward);
    }

    public void ObstacleHit(float obstacleCenterX)
    {
        animationManager.TriggerHitAnimation();

        // Pushes the car away from the obstacle centre; a car exactly on the centre is pushed
        // toward positive x.
        sidewaysForce = carTransform.position.x < obstacleCenterX ? -hitForce : hitForce;
    }

    public void DoReset()
    {
        // The local position is zeroed first, so the world position read next reflects the reset.
        carTransform.localPosition = Vector3.zero;
        // The physics step integrates these, so they restart from the reset pose at rest.
        position = carTransform.position;
        lastFramePosition = position;
        yVelocity = 0;
        
        carSpinTransform.localRotation = Quaternion.identity;

        carWobbleTransform.localRotation = Quaternion.identity;

        carSideSwingTransform.localRotation = Quaternion.identity;

        carRotationInAirTransform.localRotation = Quaternion.identity;

        // The steering values restart from straight ahead.
        rotation = 0;
        targetRotation = 0;
        drivingRotation = 0;
        wheelValue = 0;
    }
}
