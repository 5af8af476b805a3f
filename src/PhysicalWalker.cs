/*
 * Drives a rigidbody-based first-person walker once per physics step. FixedUpdate turns the stored
 * input vector into a camera-relative movement vector and bends it along walls and slopes. On the
 * ground it applies that vector as a velocity change, on a ladder it applies a ladder-relative
 * velocity, and in the air it applies a weak force. Collision callbacks keep grounded,
 * groundNormal and wallnormal current, and leaving contact schedules a detach two physics steps
 * later that any new ground contact cancels through requestDetach. Jump, gravity, run, crouch,
 * step and fall tracking then run in a fixed order, followed by rotation toward a gravity-aligned
 * target and the carry from a moving platform. The nested serializable classes hold each concern's
 * tunables and per-step state.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhysicalWalker : UnityBehaviour
{
    /// <summary>
    /// Read only by MoveWithPlatform, which tests for PermaLocked, and by
    /// SubtractNewPlatformVelocity, which tests for InitTransfer and PermaTransfer.
    /// </summary>
    [Serializable]
    public enum MovementTransferOnJump
    {
        None, // The jump is not affected by the platform's velocity.
        InitTransfer, // Player snaps to the platform's velocity when initiating the jump.
        PermaTransfer, // Player snaps to the platform's velocity when jumping and when landing.
        PermaLocked, // Player snaps to the platform's velocity when jump and when landing and stays locked to the platform.
    }

    [Serializable]
    public class WalkerMovement
    {

        /// <summary>
        /// In a ladder step this is first set to the rigidbody velocity and then replaced by
        /// UpdateCurrentStep with the position change since the previous step. After FixedUpdate it
        /// is therefore a displacement per step, e.g. 0.1 units when moving at 5 units/s with 0.02
        /// s steps.
        /// </summary>
        [NonSerialized]
        public Vector3 velocity = Vector3.zero;
        public Vector3 horizontalVelocity = Vector3.zero;
        public Vector3 verticalVelocity = Vector3.zero;
        public Vector3 frameVelocity = Vector3.zero;

        [NonSerialized]
        public Vector3 currentPosition = Vector3.zero;
        [NonSerialized]
        public Vector3 lastPosition = Vector3.zero;
        [NonSerialized]
        public Vector3 hitPoint = Vector3.zero;
        [NonSerialized]
        public Vector3 lastHitPoint = new Vector3(Mathf.Infinity, 0, 0);

        public AnimationCurve slopeSpeedMultiplier = new AnimationCurve(new Keyframe(-90, 1), new Keyframe(0, 1), new Keyframe(90, 0));

        /// <summary>
        /// Compared against the current rigidbody speed in FixedUpdate. At 30 units/s or more, the
        /// grounded velocity change is skipped for that step, so an outside push keeps its
        /// momentum.
        /// </summary>
        public float maxGroundAcceleration = 30.0f;
        /// <summary>
        /// The same speed gate as maxGroundAcceleration, applied to the airborne input force.
        /// </summary>
        public float maxAirAcceleration = 20.0f;

        public float maxFallSpeed = 20.0f;

        public float walkedDistance = 0;
        /// <summary>
        /// Grows by the horizontal displacement of each grounded step in UpdateCurrentStep.
        /// </summary>
        public float currentStepLength = 0;
        /// <summary>
        /// Summed from the displacement along gravity while airborne and off a ladder, and reset to
        /// 0 otherwise. TrackGrounded reads it on landing and sends OnLand only above 1.5 units.
        /// </summary>
        public float fallDistance = 0;

        /// <summary>
        /// The SmoothDamp velocity reference for runProcessValue, shared by the ramp toward 1 and
        /// the decay toward 0.
        /// </summary>
        [NonSerialized]
        public float temp;
        /// <summary>
        /// A run blend from 0 to 1. It moves the camera FOV from 60 to 55 and movementModifier from
        /// walkScale to runScale.
        /// </summary>
        [NonSerialized]
        public float runProcessValue = 0;
        [NonSerialized]
        public bool isRunning = false;
        private Collision collision;

        /// <summary>
        /// The standing collider. HandleCrouch enables exactly one of this and
        /// crouchingControl.collider at a time.
        /// </summary>
        public CapsuleCollider collider;
        public float forwardWalkSpeed = 1.0f;
        public float backwardWalkSpeed = 1.0f;
        public float sideWalkSpeed = 1.0f;
        public float runScale = 2f;
        public float walkScale = 1f;
        public float crouchScale = 0.5f;
        /// <summary>
        /// Recomputed every step by UpdateMovementModifier and multiplied into the grounded input,
        /// so setting it from outside lasts only one step.
        /// </summary>
        public float movementModifier = 1f;
        /// <summary>
        /// Scales the input into a ForceMode.Force push in the air, so the result depends on mass
        /// and step time rather than setting velocity.
        /// </summary>
        public float airModifier = 0.1f;
        public float lookDecrease = .5f;
        /// <summary>
        /// Used as a SmoothDamp smooth time in seconds, so a larger value makes the run blend ramp
        /// up more slowly.
        /// </summary>
        public float runAcceleration = 0.5f;
        public float runDeceleration = 0.5f;
        public float crouchAcceleration = 0.9f;
        public float forwardStepLength = 1.0f;
        public float backwardStepLength = 1.0f;
        public float sideStepLength = 1.0f;
    }

    [Serializable]
    public class WalkerRotation
    {
        /// <summary>
        /// new Quaternion() has all four components zero, not identity. OnEnable calls
        /// OnGravityChanged, which replaces this value before the first FixedUpdate.
        /// </summary>
        [NonSerialized]
        public Quaternion targetRotation = new Quaternion();
        public float alignSpeed = 1.0f;
        public float alignSpeedGround = 1.0f;
        /// <summary>
        /// OnGravityChanged sets alignSpeed to alignMultiplier divided by the ground distance along
        /// gravity, clamped to [alignSpeedMin, alignSpeedMax]. Example: distance 2 and multiplier 1
        /// give 0.5, which clamps to 1 under the defaults. A ray that misses returns 0, giving
        /// infinity, which clamps to the max.
        /// </summary>
        public float alignMultiplier = 1.0f;
        public float alignSpeedMin = 1.0f;
        public float alignSpeedMax = 1.0f;
    }

    [Serializable]
    public class WalkerJumping
    {
        public bool isLanding;
        public bool jumping;
        public bool holdingJump;

        public bool enabled = true;

        /// <summary>
        /// -100 marks the button as released. The first held step stamps Time.time here, and the
        /// jump window is measured from that stamp.
        /// </summary>
        public float lastButtonDownTime;
        /// <summary>
        /// HandleJump applies -Physics.gravity times this value as an impulse. With gravity
        /// (0,-9.81,0) and the default of 1, the upward speed change is 9.81 divided by the mass.
        /// </summary>
        public float jumpForce = 1.0f;
        public float extraJumpForce = 1.0f;
        public float landingVelocityScale = 10.0f;
        public float landingTime = 1f;
        /// <summary>
        /// HandleJumping multiplies jumpDir by this value directly. ApplyGravityAndJumping instead
        /// passes it through CalculateJumpVerticalSpeed, where 1 becomes sqrt(2) ≈ 1.414.
        /// </summary>
        public float baseHeight = 1.0f;
        /// <summary>
        /// Divided by CalculateJumpVerticalSpeed(baseHeight) to get the hold window. With the
        /// defaults that is 4.1 / 1.414 ≈ 2.9 s after the jump starts.
        /// </summary>
        public float extraHeight = 4.1f;

        public float lastStartTime;
        public Vector3 jumpDir = Vector3.zero;

        public float steepPerpAmount = 1.0f;
        /// <summary>
        /// The Lerp factor from straight against gravity toward the ground normal. 0 jumps straight
        /// up and 1 jumps along the normal. steepPerpAmount plays the same role when TooSteep is
        /// true.
        /// </summary>
        public float perpAmount = 1.0f;
    }

    [Serializable]
    public class WalkerMovingPlatform
    {
        public bool enabled = true;

        /// <summary>
        /// When true, the walker is parented to the ground transform and GetPlatformMove always
        /// returns zero.
        /// </summary>
        public bool useParenting;

        [NonSerialized]
        public Transform hitPlatform;
        /// <summary>
        /// Set by TrackGrounded on the first ground contact after being airborne, and cleared by
        /// DetachPlatform or Reset.
        /// </summary>
        public Transform activePlatform;
        public Transform oldPlatform;

        [NonSerialized]
        public Vector3 activeLocalPoint;
        [NonSerialized]
        public Vector3 activeGlobalPoint;
        [NonSerialized]
        public Quaternion activeLocalRotation;
        [NonSerialized]
        public Quaternion activeGlobalRotation;
        [NonSerialized]
        public Matrix4x4 lastMatrix;
        [NonSerialized]
	    public Vector3 platformVelocity;
        [NonSerialized]
        public bool newPlatform;

        public MovementTransferOnJump movementTransfer = MovementTransferOnJump.PermaTransfer;

        /// <summary>
        /// Vector3.zero acts as "no sample yet", so the first step after attaching yields no move.
        /// A previous sample exactly at the world origin also yields no move for that step.
        /// </summary>
        public Vector3 oldPosition = Vector3.zero;
        public Vector3 newPosition = Vector3.zero;

        /// <summary>
        /// Returns the world displacement to add this step. A platform with a rigidbody contributes
        /// velocity times deltaTime, e.g. 2 units/s at 0.02 s gives 0.04. Any other movable
        /// platform contributes its position change since the last call. It is meant to run once
        /// per FixedUpdate, because a second call in the same step sees equal samples and returns
        /// zero.
        /// </summary>
        public Vector3 GetPlatformMove()
        {
            if (!enabled || useParenting) return Vector3.zero;

            if (activePlatform != null && IsMovable(activePlatform))
            {
                // The samples advance before the rigidbody branch returns, so they stay one call
                // apart whichever branch is taken.
                oldPosition = newPosition;
                newPosition = activePlatform.position;
                if (activePlatform.rigidbody != null)
                {
                    return activePlatform.rigidbody.velocity*Time.deltaTime;
                }
                if (oldPosition != Vector3.zero)
                {
                    Vector3 vector3 = (newPosition - oldPosition);
                    if (vector3.sqrMagnitude > 0)
                    {
                        return vector3;
                    }
                }
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Clears the samples and activePlatform but leaves oldPlatform as it was.
        /// </summary>
        public void Reset()
        {
            oldPosition = Vector3.zero;
            newPosition = Vector3.zero;
            activePlatform = null;
        }

        /// <summary>
        /// A platform counts as movable if it has a MovingPlatform component or a rigidbody. Any
        /// other ground gives no carry.
        /// </summary>
        private bool IsMovable(Transform platform)
        {
            return platform.GetComponent<MovingPlatform>() != null || platform.rigidbody != null;
        }
    }

    [Serializable]
    public class WalkerCrouching
    {
        public bool crouchProcess;
        public bool isCrouching;
        public bool canStandUp = true;

        /// <summary>
        /// The SmoothDamp velocity reference, shared by crouching down and standing up.
        /// </summary>
        [NonSerialized]
        public float temp;
        public CapsuleCollider collider;

        /// <summary>
        /// 1 means standing and 0 means fully crouched. HandleCrouch maps it to a camera height of
        /// Lerp(-0.35, 0.65, value), so 0.5 gives 0.15.
        /// </summary>
        public float crouchProcessValue = 1f;
        /// <summary>
        /// A SmoothDamp smooth time in seconds, used in both directions.
        /// </summary>
        public float toCrouchSpeed = 1.0f;
        public float crouchHeight = 1.2f;
        public float defaultHeight = 2f;
        public float crouchCameraHeight = 0.25f;
        public float defaultCameraHeight = 0.65f;
    }

    [Serializable]
    public class WalkerSliding
    {
        public bool enabled = true;
        public float slidingSpeed = 15;
        public float sidewaysControl = 1.0f;
        public float speedControl = 0.4f;
    }

    [Serializable]
    public class WalkerLadder
    {
        public bool isOnLadder;

        public bool enabled = true;
        public Transform ladder;
        public float ladderSpeed = 1.0f;

        /// <summary>
        /// Written by CanMoveOnLadder. Above 175 degrees, GetLadderVelocity treats the ladder as
        /// upside down and flips its axes.
        /// </summary>
        [HideInInspector]
        public float ladderAngle;
    }

    /// <summary>
    /// These flags are set by outside code and read every physics step, so they act as held state
    /// rather than one-shot events.
    /// </summary>
    public bool inputJump;
    public bool inputCrouch;
    public bool inputRun;
    /// <summary>
    /// Only ApplyGravityAndJumping reads this flag.
    /// </summary>
    public bool canControl = true;

    public WalkerMovement movementControl = new WalkerMovement();
    public WalkerRotation rotationControl = new WalkerRotation();
    public WalkerJumping jumpingControl = new WalkerJumping();
    public WalkerMovingPlatform platformControl = new WalkerMovingPlatform();
    public WalkerCrouching crouchingControl = new WalkerCrouching();
    public WalkerSliding slidingControl = new WalkerSliding();
    public WalkerLadder ladderControl = new WalkerLadder();

    public bool canFly;

    /// <summary>
    /// A local input vector: z is forward or back and x is strafe. A magnitude under 0.1 counts as
    /// standing.
    /// </summary>
    public Vector3 inputVelocity = Vector3.zero;
    public Vector3 groundHit = Vector3.zero;
    public Vector3 groundNormal = Vector3.zero;
    public Vector3 lastGroundNormal = Vector3.zero;
    /// <summary>
    /// A unit direction, replaced by OnGravityChanged. HandleGravity scales it by gravityValue and
    /// mass.
    /// </summary>
    public Vector3 gravityVector = Vector3.down;
    public float gravityValue = 9.8f;

    [SerializeField]
    private bool grounded = true;

    public Transform cameraObject;
    /// <summary>
    /// In degrees. TrackGrounded accepts a contact as ground when its normal is within this angle
    /// of the direction against gravity, and TooSteep uses the same limit.
    /// </summary>
    public float slopeMaximum = 10.0f;
    /// <summary>
    /// Ground tilted more than this many degrees from the walker's up bends the input along the
    /// ground plane.
    /// </summary>
    public float slopeMinimum = 10.0f;
    /// <summary>
    /// Overwritten by HandleCrouch on every grounded step.
    /// </summary>
    public float cameraVerticalOffset = 0.65f;

    private int maxContacts = 0;
    private bool wallCollision;
    /// <summary>
    /// Set when a contact ends and cleared by any accepted ground contact. DetachFromGround acts
    /// only if it is still set two physics steps later.
    /// </summary>
    private bool requestDetach;

    [SerializeField]
    private Vector3 wallnormal = Vector3.zero;

    [SerializeField]
    private Vector3 lastFrameVelocity = Vector3.zero;
    
    /// <summary>
    /// Serves two purposes. As a dot-product bound, ±0.2 accepts normals about 78.5 to 101.5
    /// degrees from up as walls. As a time in seconds, it is the jump press window in HandleJump
    /// and the fast smooth time in HandleRunEx.
    /// </summary>
    private const float WALLANGLE = 0.2f;

    /// <summary>
    /// The sweep length used by WallCollisionDebug.
    /// </summary>
    public float sweepTestDistance = 0.5f;

    public bool isGrounded { get { return grounded; } }
    public bool isStanding { get { return inputVelocity.magnitude < 0.1f; } }
    public bool isJumping { get { return jumpingControl.jumping; } }
    public bool isLanding { get { return jumpingControl.isLanding; } }
    public bool IsSliding { get { return grounded && slidingControl.enabled && TooSteep(); } }

    /// <summary>
    /// Chooses the collider by the crouch input, not by isCrouching, so the crouch collider is
    /// returned while the key is held even if HandleCrouch has refused to crouch.
    /// </summary>
    public CapsuleCollider capsule { get { return (inputCrouch == true) ? (crouchingControl.collider) : (movementControl.collider); } }
    /// <summary>
    /// canRun and canCrouch each exclude the other's input and active state, so running and
    /// crouching cannot start together.
    /// </summary>
    public bool canRun { get { return grounded && !inputCrouch && !crouchingControl.isCrouching; } }
    public bool canCrouch { get { return grounded && !inputRun && !movementControl.isRunning; } }
    /// <summary>
    /// Besides grounded, the walker's up must be within about 18 degrees (dot &gt; 0.95) of the
    /// direction against gravity, so a jump waits until realignment after a gravity change.
    /// </summary>
    public bool canJump { get { return grounded && Vector3.Dot(transform.up, -Physics.gravity.normalized) > 0.95f; } }

    /// <summary>
    /// Sweeps the rigidbody's colliders one unit along the walker's up. Any hit blocks standing,
    /// and HandleCrouch relies on this check.
    /// </summary>
    public bool CanStandUpNew()
    {
        //если есть пересечения - false
        RaycastHit hit;
        return !rigidbody.SweepTest(transform.up, out hit, 1);
    }

    /// <summary>
    /// Casts four one-unit rays along the walker's up from points 0.4 units away along the world X
    /// and Z axes, not local ones. A hit on any ray returns false.
    /// </summary>
    public bool CanStandUp()
    {
        // Check for objects that may be in the way. 
        if (Physics.Raycast(new Ray(transform.position + new Vector3(1 * 0.4f, 0, 0), transform.up), 1f))
        {
            return false;
        }
        if (Physics.Raycast(new Ray(transform.position + new Vector3(-1 * 0.4f, 0, 0), transform.up), 1f))
        {
            return false;
        }
        if (Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, 1 * 0.4f), transform.up), 1f))
        {
            return false;
        }
        if (Physics.Raycast(new Ray(transform.position + new Vector3(0, 0, -1 * 0.4f), transform.up), 1f))
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// The camera forward with its component along the walker's up removed, then normalized. When
    /// the camera looks straight along up, the result is zero and forward input does nothing.
    /// </summary>
    public Vector3 forward { get { return ProjectOntoPlane(cameraObject.forward, transform.up).normalized; } } //смещаем вектор камеры к вертикали игрока
    /// <summary>
    /// Unlike forward, this is used without flattening.
    /// </summary>
    public Vector3 right { get { return cameraObject.right; } }

    /// <summary>
    /// Physics is not allowed to rotate the body, because KeepMeUp drives the rotation. A child at
    /// the given path is required, otherwise cameraObject is null and FixedUpdate's first use of it
    /// throws.
    /// </summary>
    private void Awake()
    {
        rigidbody.freezeRotation = true;
        cameraObject = transform.Find("Spine/Main Camera");
        movementControl.currentStepLength = 0;
    }

    /// <summary>
    /// Registers both the parameterless and the Vector3 overload under one event name. It then
    /// calls once so that gravityVector and targetRotation match the current Physics.gravity before
    /// the first step.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("OnGravityChanged", OnGravityChanged);
        Messenger<Vector3>.AddListener("OnGravityChanged", OnGravityChanged);
        OnGravityChanged();
    }

    /// <summary>
    /// Must remove exactly the two listeners that OnEnable added.
    /// </summary>
    private void OnDisable()
    {
        Messenger.RemoveListener("OnGravityChanged", OnGravityChanged);
        Messenger<Vector3>.RemoveListener("OnGravityChanged", OnGravityChanged);
    }

    private void OnCollisionEnter(Collision collision)
    {
        TrackGrounded(collision);
        IsAgainsWall(collision);
    }

    /// <summary>
    /// While on a ladder, ground contacts are overridden to not grounded, so FixedUpdate takes the
    /// ladder branch even when touching the floor.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        TrackGrounded(collision);
        IsAgainsWall(collision);
        if (ladderControl.isOnLadder)
        {
            grounded = false;
        }
    }

    /// <summary>
    /// Fires whenever any collider stops touching, even if another contact still supports the
    /// walker. The delayed check gives OnCollisionStay from the remaining contacts time to clear
    /// requestDetach. Each exit starts its own coroutine, and all of them test the same flag.
    /// </summary>
    private void OnCollisionExit()
    {
        requestDetach = true;
        StartCoroutine(DetachFromGround());
    }

    IEnumerator DetachFromGround()
    {
        //ждем 2 фрейма, чтобы заюзать детач
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        if (requestDetach)
        {
            grounded = false;
            if (platformControl.useParenting)
            {
                transform.parent = null;
            }
            else
            {
                DetachPlatform();
            }
        }
    }

    private void FixedUpdate()
    {
        draw(transform.position, AlignToAxis(cameraObject.forward) * 10, Color.blue);

        // Captured before any force is added this step, so every velocity change below is computed
        // against the start-of-step velocity.
        Vector3 velocity = rigidbody.velocity;
        Vector3 inputMovement = GetInputVelocity(inputVelocity);

        //проверяем стену, уровняем входной вектор перемещения
        inputMovement = WallCollision(inputMovement);

        if (grounded)
        {
            // Only ground tilted more than slopeMinimum from the walker's up bends the input.
            // Projection shortens the vector, so flatter ground keeps full speed.
            if (Vector3.Angle(transform.up, groundNormal) > slopeMinimum)
            {
                inputMovement = ProjectOntoPlane(inputMovement, groundNormal);
            }

            inputMovement *= movementControl.movementModifier;
            // ForceMode.VelocityChange with target minus current sets the rigidbody velocity
            // straight to the target, including its vertical part. On flat ground that zeroes
            // vertical speed each step, and the jump impulse is added after this.
            Vector3 velocityChange = inputMovement - velocity;
            if (velocity.magnitude < movementControl.maxGroundAcceleration)
            {
                rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
            }

            // Run and crouch are only advanced on the ground, so their blends hold their values in
            // the air.
            HandleRunEx();
            HandleCrouch();
        }
        else if (ladderControl.isOnLadder)
        {
            // Replaces the rigidbody velocity entirely with the ladder velocity, so gravity and
            // momentum do not build up while climbing.
            Vector3 hackVelocity = GetLadderVelocity(inputVelocity);
            movementControl.velocity = rigidbody.velocity;
            Vector3 velocityChange = hackVelocity - movementControl.velocity;
            rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
        }
        else
        {
            // Air control is a plain force scaled by airModifier, and it stops being added once
            // the speed reaches maxAirAcceleration.
            if (velocity.magnitude < movementControl.maxAirAcceleration)
            {
                rigidbody.AddForce(inputMovement * movementControl.airModifier);
            }
        }

        // The jump runs after the ground velocity reset so its impulse survives. HandleJump also
        // clears the platform, so GetPlatformMove later in the same step returns zero.
        HandleJump();
        HandleGravity();

        UpdateCurrentStep();
        UpdateCurrentFall();
        UpdateMovementModifier();

        KeepMeUp();
        // The platform displacement is applied as a kinematic-style position move on top of the
        // physics velocity.
        if (!platformControl.useParenting)
        {
            Vector3 move = platformControl.GetPlatformMove();
            rigidbody.MovePosition(move + transform.position);
        }

        draw(rigidbody.position, groundNormal);
        lastFrameVelocity = rigidbody.velocity;
    }

    #region Collision
    /// <summary>
    /// For each contact below the walker's origin in local space, accepts normals within
    /// slopeMaximum of up, or of down through 180 - angle. Every accepted contact clears
    /// requestDetach and overwrites groundHit and groundNormal, so the last accepted contact wins.
    /// Only the first contact after being airborne fires OnLand and links a platform.
    /// </summary>
    private void TrackGrounded(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            float angle = Vector3.Angle(contact.normal, -Physics.gravity);
            if (transform.InverseTransformPoint(contact.point).y < 0)
            {
                // Example with slopeMaximum 10: a normal at 5 degrees is accepted and one at 12 is
                // not. A normal at 175 degrees passes the second test, while one at 170 gives
                // exactly 10 and fails.
                if (angle < slopeMaximum || 180.0f - angle < slopeMaximum)
                {
                    if (!grounded)
                    {
                        if (movementControl.fallDistance > 1.5f)
                        {
                            // SendMessage without options requires a receiver, so some component
                            // on this GameObject must implement OnLand.
                            SendMessage("OnLand", movementControl.fallDistance);
                        }
                        // Needs a PlayerLogic component on the same GameObject. Landing on the
                        // object that PlayerLogic reports as dragged links no platform.
                        if (collision.transform != null && collision.transform.gameObject != GetComponent<PlayerLogic>().GetDraggedObject())
                        {
                            if (platformControl.useParenting)
                            {
                                transform.parent = collision.transform;
                            }
                            else
                            {
                                platformControl.oldPlatform = platformControl.activePlatform;
                                platformControl.activePlatform = collision.transform;
                            }
                        }
                    }
                    requestDetach = false;
                    groundHit = contact.point;
                    groundNormal = contact.normal;
                    grounded = true;
                    draw(contact.point, contact.normal);
                }
            }
        }
    }

    /// <summary>
    /// Casts a capsule from 0.5 below to 0.5 above the origin, radius 0.5, 0.1 units along gravity.
    /// A hit within slopeMaximum counts as ground, and a miss starts the same delayed detach as
    /// OnCollisionExit.
    /// </summary>
    private void GroundedTest()
    {
        RaycastHit hit;
        if (Physics.CapsuleCast(transform.position - transform.up * 0.5f, transform.position + transform.up * 0.5f, 0.5f, Physics.gravity, out hit, 0.1f))
        {
            draw(hit.point, hit.normal);
            float angle = Vector3.Angle(hit.normal, -Physics.gravity);
            if (angle < slopeMaximum)
            {
                if (!grounded)
                {
                    Vector3 verticalVelocity = Vector3.Project(lastFrameVelocity, gravityVector);
                    // Landing is reported when the vertical part of the last step's velocity has
                    // sqrMagnitude above 0.01, that is, a speed above 0.1.
                    if (verticalVelocity.sqrMagnitude * 5 > 0.05f)
                        SendMessage("OnLand", verticalVelocity.magnitude);
                    // Parents only to ground whose localScale is exactly one, so scaled ground
                    // leaves the walker unparented.
                    if (hit.transform != null && hit.transform.localScale == Vector3.one)
                    {
                        transform.parent = hit.transform;
                    }
                    else
                    {
                        transform.parent = null;
                    }
                }
                requestDetach = false;
                groundHit = hit.point;
                groundNormal = hit.normal;
                grounded = true;
                draw(hit.point, hit.normal);
            }
        }
        else
        {
            requestDetach = true;
            StartCoroutine(DetachFromGround());
        }
    }

    /// <summary>
    /// Casts a ray toward the last groundHit and unparents if the first thing hit is not the parent
    /// or is farther than 1.11 units. When the ray hits nothing, the parent is kept.
    /// </summary>
    private void ParentTest()
    {
        if (transform.parent != null)
        {
            draw(groundHit, groundNormal, Color.red);

            RaycastHit hit;
            if (Physics.Raycast(transform.position, (groundHit - transform.position).normalized, out hit))
            {
                if (hit.transform != transform.parent)
                {
                    transform.parent = null;
                }
                else if (hit.distance > 1.11f)
                {
                    transform.parent = null;
                }
            }
        }
    }

    private void AttachToParent(Transform parent)
    {
    }

    #endregion

    #region Walls

    /// <summary>
    /// Takes the first contact whose normal is nearly perpendicular to up as the wall. Because
    /// every callback rewrites wallnormal, a callback carrying only floor contacts resets it to
    /// zero.
    /// </summary>
    private bool IsAgainsWall(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            float angle = Vector3.Dot(contact.normal, transform.up);
            if (angle < WALLANGLE && angle > -WALLANGLE)
            {
                draw(contact.point, contact.normal, Color.cyan);
                wallnormal = contact.normal;
                return true;
            }
        }
        wallnormal = Vector3.zero;
        return false;
    }

    //не детектится, если торчит только макушка
    private bool WallTest()
    {
        // Casts 0.5 units along the world axes, not the walker's, from 0.4 below the origin. The
        // first hit in the order +Z, +X, -Z, -X sets wallnormal.
        RaycastHit hit;
        if (Physics.Raycast(transform.position - transform.up * 0.4f, Vector3.forward, out hit, 0.5f))
        {
            wallnormal = hit.normal;
            return true;
        }
        if (Physics.Raycast(transform.position - transform.up * 0.4f, Vector3.right, out hit, 0.5f))
        {
            wallnormal = hit.normal;
            return true;
        }
        if (Physics.Raycast(transform.position - transform.up * 0.4f, -Vector3.forward, out hit, 0.5f))
        {
            wallnormal = hit.normal;
            return true;
        }
        if (Physics.Raycast(transform.position - transform.up * 0.4f, -Vector3.right, out hit, 0.5f))
        {
            wallnormal = hit.normal;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts an unbounded ray from 0.5 below the origin along the input. It measures how far the
    /// hit lies along the surface normal, and under 0.55 it removes the input's component along
    /// that normal so the walker slides. Example: a hit 1.0 away at 60 degrees to the normal lies
    /// 0.5 along it, so the input slides. This does not change wallnormal.
    /// </summary>
    private Vector3 WallCollision(Vector3 inputDirection)
    {
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(transform.position - transform.up * 0.5f, inputDirection, out hit))
        {
            draw(transform.position - transform.up * 0.5f, inputDirection.normalized * hit.distance);
            Vector3 vecDist = Vector3.Project(inputDirection.normalized * hit.distance, hit.normal);
            log(vecDist.magnitude);
            if (vecDist.magnitude < 0.55f)
            {
                draw(transform.position - transform.up * 0.5f, ProjectOntoPlane(inputDirection, hit.normal));
                return ProjectOntoPlane(inputDirection, hit.normal);
            }
        }
        return inputDirection;
    }

    /// <summary>
    /// Sweeps the rigidbody's colliders up to sweepTestDistance. Only static surfaces that are
    /// nearly vertical (|dot| &lt; 0.1) redirect the input and set wallnormal. A miss leaves
    /// hit.transform null, so it falls through to zero.
    /// </summary>
    private Vector3 WallCollisionDebug(Vector3 inputDirection)
    {
        RaycastHit hit = new RaycastHit();

        rigidbody.SweepTest(inputDirection.normalized, out hit, sweepTestDistance);

        float dot = Vector3.Dot(hit.normal, transform.up);

        if (hit.transform != null && IsStaticObject(hit.transform) && dot < 0.1f && dot > -0.1f) //не на наклоне
        {
            if (debug)
            {
                draw(hit.point, hit.normal * 100, Color.red);
            }
            wallnormal = hit.normal;
            return ProjectOntoPlane(inputDirection, hit.normal);
        }

        wallnormal = Vector3.zero;
        return inputDirection;
    }

    /// <summary>
    /// Counts as static when the object has no rigidbody or its rigidbody is kinematic.
    /// </summary>
    bool IsStaticObject(Transform obj)
    {
        return obj.rigidbody == null || obj.rigidbody.isKinematic;
    }
    
    #endregion

    #region Jumping

    /// <summary>
    /// Buffers the press: the first held step stamps Time.time, and a jump fires while canJump
    /// holds within 0.2 s of that stamp. Example: pressing at t = 5.00 and touching ground at 5.15
    /// gives 0.15 &lt; 0.2, so the walker jumps.
    /// </summary>
    private void HandleJump()
    {
        if (!inputJump) jumpingControl.lastButtonDownTime = -100.0f;

        if (inputJump && jumpingControl.lastButtonDownTime < 0.0f)
        {
            jumpingControl.lastButtonDownTime = Time.time;
        }

        if (canJump && Time.time - jumpingControl.lastButtonDownTime < WALLANGLE)
        {
            // Clears ground and platform links first, so neither the delayed detach nor this
            // step's platform carry pulls the walker back.
            grounded = false;
            transform.parent = null;
            DetachPlatform();
            rigidbody.AddForce(-Physics.gravity * jumpingControl.jumpForce, ForceMode.Impulse);
            // Uses up the press: out of the window, yet still held, so it jumps once.
            jumpingControl.lastButtonDownTime = Time.time - WALLANGLE;
        }
    }

    /// <summary>
    /// Applies HandleJumping's result as an immediate velocity change.
    /// </summary>
    void UpdateFunction()
    {
        Vector3 temp = HandleJumping(rigidbody.velocity);
        rigidbody.AddForce(temp, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Uses the same 0.2 s press buffer as HandleJump but sets the jumping state and sends OnJump.
    /// The returned change is jumpDir times baseHeight times deltaTime, e.g. 1 × 1 × 0.02 = 0.02
    /// along jumpDir.
    /// </summary>
    private Vector3 HandleJumping(Vector3 velocity)
    {
        if (!jumpingControl.enabled)
            return Vector3.zero;

        Vector3 newVelocity = Vector3.zero;

        if (!inputJump)
        {
            jumpingControl.holdingJump = false;
            jumpingControl.lastButtonDownTime = -100.0f;
        }

        if (inputJump && jumpingControl.lastButtonDownTime < 0.0f)
        {
            jumpingControl.lastButtonDownTime = Time.time;
        }

        if (canJump)
        {
            if (Time.time - jumpingControl.lastButtonDownTime < 0.2f)
            {
                grounded = false;
                jumpingControl.jumping = true;
                jumpingControl.lastStartTime = Time.time;
                jumpingControl.lastButtonDownTime = -100f;
                jumpingControl.holdingJump = true;

                // With no wall contact the jump leans toward the ground normal by perpAmount. Next
                // to a wall it goes straight against gravity.
                if (wallnormal == Vector3.zero)
                {
                    jumpingControl.jumpDir = Vector3.Lerp(-Physics.gravity.normalized, groundNormal, jumpingControl.perpAmount);
                }
                else
                {
                    jumpingControl.jumpDir = -Physics.gravity.normalized;
                }
                newVelocity = jumpingControl.jumpDir * jumpingControl.baseHeight;

                SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                jumpingControl.holdingJump = false;
            }
        }

        draw(transform.position, jumpingControl.jumpDir * 10, Color.magenta);

        velocity = newVelocity * Time.deltaTime;
        return velocity;
    }

    /// <summary>
    /// Computes sqrt(2 × height) with no gravity term, so height 1 gives about 1.414.
    /// </summary>
    private float CalculateJumpVerticalSpeed(float height)
    {
        // From the jump height we deduce the upwards speed 
        // for the character to reach height.
        return Mathf.Sqrt(2 * height);
    }

    #endregion

    #region Movement

    /// <summary>
    /// Scales z by the forward or backward speed depending on its sign and x by the side speed,
    /// then maps z onto the flattened camera forward and x onto the camera right. Example: input
    /// (0.5, 0, 1) with unit speeds gives forward + 0.5 × right.
    /// </summary>
    private Vector3 GetInputVelocity(Vector3 velocity)
    {
        velocity.z *= (velocity.z > 0) ? movementControl.forwardWalkSpeed : movementControl.backwardWalkSpeed;
        velocity.x *= movementControl.sideWalkSpeed;

        return forward * velocity.z + right * velocity.x;
    }

    /// <summary>
    /// Maps input z onto the ladder's up plus 0.3 of z along its forward, and x onto its right.
    /// Example: z = 1 facing the ladder gives up + 0.3 × forward. When climbing is not allowed, the
    /// input is returned unchanged and used as a world velocity.
    /// </summary>
    private Vector3 GetLadderVelocity(Vector3 velocity)
    {
        if (ladderControl.enabled && ladderControl.isOnLadder && CanMoveOnLadder())
        {
            velocity *= ladderControl.ladderSpeed;

            Vector3 vector3Up = ladderControl.ladder.up;
            Vector3 vector3Fwd = ladderControl.ladder.forward;
            Vector3 vector3Right = ladderControl.ladder.right;

            if (ladderControl.ladderAngle > 175f)
            {
                vector3Up = -vector3Up;
                vector3Right = -vector3Right;
            }

            // Facing more than 90 degrees away from the ladder's forward inverts up and right and
            // drops the forward push. Moving down (z < 0) also drops the push.
            if (Vector3.Angle(cameraObject.forward, vector3Fwd) > 90)
            {
                vector3Up = -vector3Up;
                vector3Fwd = Vector3.zero;
                vector3Right = -vector3Right;
            }
            else if (velocity.z < 0)
            {
                vector3Fwd = Vector3.zero;
            }

            return (vector3Up * velocity.z) + (vector3Fwd * 0.3f * velocity.z) + (vector3Right * velocity.x);
        }
        else
        {
            return velocity;
        }
    }

    /// <summary>
    /// Also records ladderAngle for GetLadderVelocity, which reads it after this check in the same
    /// condition. Vector3.Angle returns 0 to 180, so only the below-5 and above-175 tests can pass.
    /// </summary>
    private bool CanMoveOnLadder()
    {
        float angle = Vector3.Angle(transform.up, ladderControl.ladder.up);
        ladderControl.ladderAngle = angle;
        if ((angle < 5f && angle > -5f) || (angle > 175 && angle < 185))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: v (1, 1, 0) with normal up gives (1, 0, 0). A zero normal leaves v unchanged,
    /// because Vector3.Project onto a zero vector returns zero.
    /// </summary>
    private Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
    {
        return v - Vector3.Project(v, normal); //projection ( - ( normal * angle ))
    }

    /// <summary>
    /// Runs only when the built-in gravity is off. Multiplying by mass with ForceMode.Force makes
    /// the acceleration exactly gravityValue, e.g. 9.8 along gravityVector, whatever the mass. It
    /// is skipped while grounded, on a ladder or flying.
    /// </summary>
    private void HandleGravity()
    {
        if (!rigidbody.useGravity && !grounded && !ladderControl.isOnLadder && !canFly)
            rigidbody.AddForce(gravityVector * gravityValue * rigidbody.mass, ForceMode.Force);
    }

    /// <summary>
    /// Quaternion.Lerp with speed times deltaTime covers a fixed fraction of the remaining turn
    /// each step, e.g. 2% at speed 1 and 0.02 s.
    /// </summary>
    private void KeepMeUp()
    {
        Quaternion toRotate = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);
        float speed = (grounded) ? rotationControl.alignSpeedGround : rotationControl.alignSpeed;
        rigidbody.rotation = Quaternion.Lerp(transform.rotation, rotationControl.targetRotation, speed*Time.deltaTime);
    }

    /// <summary>
    /// Snaps a direction to the signed world axis of its largest component. Example: (0.3, -0.1,
    /// -0.9) gives (0, 0, -1). Comparisons are strict, so a tie such as (1, 0, 1) gives the zero
    /// vector.
    /// </summary>
    private Vector3 AlignToAxis(Vector3 direction)
    {
        Vector3 returnVector = new Vector3();

        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
        {
            returnVector.x = 1 * Mathf.Sign(direction.x);
        }
        else returnVector.x = 0;

        if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && Mathf.Abs(direction.y) > Mathf.Abs(direction.z))
        {
            returnVector.y = 1 * Mathf.Sign(direction.y);
        }
        else returnVector.y = 0;

        if (Mathf.Abs(direction.z) > Mathf.Abs(direction.y) && Mathf.Abs(direction.z) > Mathf.Abs(direction.x))
        {
            returnVector.z = 1 * Mathf.Sign(direction.z);
        }
        else returnVector.z = 0;

        return returnVector;
    }

    #endregion

    #region Crouch

    /// <summary>
    /// Sets the camera height from the crouch blend first, then moves the blend. Crouching swaps to
    /// the crouch collider and damps toward 0. Releasing with headroom swaps back and damps toward
    /// 1. Holding while crouching is not allowed, or releasing while blocked, changes nothing.
    /// </summary>
    private void HandleCrouch()
    {
        cameraVerticalOffset = Mathf.Lerp(-0.35f, 0.65f, crouchingControl.crouchProcessValue);
        cameraObject.localPosition = new Vector3(0, cameraVerticalOffset, 0);
        
        if (inputCrouch && canCrouch)
        {
            crouchingControl.collider.enabled = true;
            movementControl.collider.enabled = false;
            crouchingControl.isCrouching = true;
            crouchingControl.crouchProcessValue = Mathf.SmoothDamp(crouchingControl.crouchProcessValue, 0, ref crouchingControl.temp, crouchingControl.toCrouchSpeed);
        }
        else if (!inputCrouch && CanStandUpNew())
        {
            crouchingControl.collider.enabled = false;
            movementControl.collider.enabled = true;
            crouchingControl.isCrouching = false;
            crouchingControl.crouchProcessValue = Mathf.SmoothDamp(crouchingControl.crouchProcessValue, 1, ref crouchingControl.temp, crouchingControl.toCrouchSpeed);
        }
    }

    /// <summary>
    /// FOV goes from 60 at blend 0 to 55 at blend 1. Running needs the run input, canRun, and
    /// forward input above 0.1. This uses the Camera component on cameraObject.
    /// </summary>
    private void HandleRun()
    {
        cameraObject.camera.fov = Mathf.Lerp(60.0f, 55.0f, movementControl.runProcessValue);

        if (inputRun && canRun && inputVelocity.z > 0.1f)
        {
            movementControl.isRunning = true;
            movementControl.runProcessValue = Mathf.SmoothDamp(movementControl.runProcessValue, 1, ref movementControl.temp, movementControl.runAcceleration);
        }
        else
        {
            movementControl.isRunning = false;
            movementControl.runProcessValue = Mathf.SmoothDamp(movementControl.runProcessValue, 0, ref movementControl.temp, movementControl.runDeceleration);
        }
    }

    /// <summary>
    /// Starts running whenever canRun holds and forward input exceeds 0.8, even without the run
    /// input. The run input only shortens the smooth time from runAcceleration (0.5 s) to 0.2 s.
    /// </summary>
    private void HandleRunEx()
    {
        cameraObject.camera.fov = Mathf.Lerp(60.0f, 55.0f, movementControl.runProcessValue);
        if (canRun && inputVelocity.z > 0.8f)
        {
            float speed = inputRun ? WALLANGLE : movementControl.runAcceleration;


            movementControl.isRunning = true;
            movementControl.runProcessValue = Mathf.SmoothDamp(movementControl.runProcessValue, 1, ref movementControl.temp, speed);
        }
        else
        {
            movementControl.isRunning = false;
            movementControl.runProcessValue = Mathf.SmoothDamp(movementControl.runProcessValue, 0, ref movementControl.temp, movementControl.runDeceleration);
        }
    }

    #endregion

    #region Unused

    /// <summary>
    /// Running blends walkScale to runScale by runProcessValue. Crouching fixes the modifier at
    /// walkScale × 0.6. Otherwise, a value below walkScale rises from crouchScale with the crouch
    /// blend, e.g. blend 0.4 gives 0.7, and any other value decays along the run blend, e.g. 0.5
    /// gives 1.5.
    /// </summary>
    private void UpdateMovementModifier()
    {
        if (movementControl.isRunning)
        {
            movementControl.movementModifier = Mathf.Lerp(movementControl.walkScale, movementControl.runScale, movementControl.runProcessValue);
        }
        else
        {
            if (crouchingControl.isCrouching)
            {
                movementControl.movementModifier = movementControl.walkScale * 0.6f;
            }
            else
            {
                if (movementControl.walkScale > movementControl.movementModifier)
                {
                    movementControl.movementModifier = Mathf.Lerp(movementControl.crouchScale, movementControl.walkScale, crouchingControl.crouchProcessValue);
                }
                else
                {
                    movementControl.movementModifier = Mathf.Lerp(movementControl.walkScale, movementControl.runScale, movementControl.runProcessValue);
                }
            }
        }
    }

    /// <summary>
    /// Casts an unbounded ray along gravity from the origin. A miss leaves the default hit, so the
    /// result is 0.
    /// </summary>
    private float RayCastDistance()
    {
        RaycastHit hit = new RaycastHit();

        Ray ray = new Ray(transform.position, Physics.gravity.normalized);
        Physics.Raycast(ray, out hit);

        return hit.distance;

    }

    #endregion

    #region Current

    /// <summary>
    /// On the first step lastPosition is still the zero default, so the delta equals the full world
    /// position. Horizontal means with the part along gravity removed.
    /// </summary>
    private void UpdateCurrentStep()
    {
        movementControl.lastPosition = movementControl.currentPosition;
        movementControl.currentPosition = transform.position;
        movementControl.velocity = movementControl.currentPosition - movementControl.lastPosition;
        movementControl.horizontalVelocity = ProjectOntoPlane(movementControl.velocity, -Physics.gravity.normalized);

        if (grounded)
        {
            movementControl.currentStepLength += movementControl.horizontalVelocity.magnitude;
        }
    }


    /// <summary>
    /// Adds the magnitude of the displacement along gravity in both directions, so a jump that
    /// rises 1 unit and falls 1 unit totals 2 and passes the 1.5 OnLand threshold.
    /// </summary>
    private void UpdateCurrentFall()
    {
        if (!grounded && !ladderControl.isOnLadder)
        {
            Vector3 verticalVelocity = Vector3.Project(movementControl.velocity, Physics.gravity.normalized);
            movementControl.fallDistance += verticalVelocity.magnitude;
        }
        else
        {
            movementControl.fallDistance = 0;
        }
    }

    //пытается вычислить дистанцию шага и закрывает дырки в геймплее (в текущем положении не ориентируется на физику)
    private Vector3 GetNextMovePosition(Vector3 moveVector)
    {
        // Casts the same capsule shape as GroundedTest along the move and shortens the move to the
        // distance of the first hit.
        RaycastHit hit;
        Vector3 point1 = transform.position + transform.up * 0.5f;
        Vector3 point2 = transform.position - transform.up * 0.5f;
        Physics.CapsuleCast(point1, point2, 0.5f, moveVector, out hit, moveVector.magnitude);

        if (hit.distance < moveVector.magnitude)
        {
            print("move is too far");
                       return moveVector.normalized*hit.distance;
        }
        return moveVector;
    }

    #endregion

    #region Gravity

    private void OnGravityChanged()
    {
        OnGravityChanged(Physics.gravity);
    }

    /// <summary>
    /// Clears grounded so the ground is detected again under the new gravity. The target rotation
    /// keeps up against gravity, with forward set to the flattened camera forward snapped to an
    /// axis. Example: gravity (-9.81, 0, 0) and camera forward (0.2, 0.1, 0.97) flatten to (0, 0.1,
    /// 0.97), which snaps to (0, 0, 1).
    /// </summary>
    private void OnGravityChanged(Vector3 gravity)
    {
        grounded = false;
        // Only the direction is kept; HandleGravity scales it by gravityValue.
        gravityVector = gravity.normalized;
        // Example: ground 4 units away with multiplier 1 gives 0.25, which is then clamped to
        // alignSpeedMin.
        rotationControl.alignSpeed = Mathf.Clamp(1 / RayCastDistance() * rotationControl.alignMultiplier, rotationControl.alignSpeedMin, rotationControl.alignSpeedMax);

        Vector3 upVector = -gravity;
        Vector3 forwardVector = AlignToAxis(ProjectOntoPlane(cameraObject.forward, upVector));
        rotationControl.targetRotation = Quaternion.LookRotation(forwardVector, upVector);
    }

    #endregion

    #region Ladder

    /// <summary>
    /// Called from outside. Both fields are set together so GetLadderVelocity can read the ladder
    /// transform whenever isOnLadder is true.
    /// </summary>
    public void OnLadderEnter(Transform ladderObject)
    {
        ladderControl.isOnLadder = true;
        ladderControl.ladder = ladderObject;
    }

    public void OnLadderExit()
    {
        ladderControl.isOnLadder = false;
        ladderControl.ladder = null;
    }

    #endregion

    #region Slope

    /// <summary>
    /// Compares the stored ground normal with the direction against gravity, not with the walker's
    /// up.
    /// </summary>
    private bool TooSteep()
    {
        return Vector3.Angle(-Physics.gravity, groundNormal) > slopeMaximum;
    }
    /// <summary>
    /// Splits v, with its gravity component removed, into a part along the slope's horizontal
    /// direction and a sideways remainder. The along-slope part is scaled by 1 + speedControl and
    /// the remainder by sidewaysControl, then the sum is multiplied by slidingSpeed. Example: a
    /// unit along-slope v gives 1.4 × 15 = 21.
    /// </summary>
    private Vector3 ProjectToSteepGround(Vector3 v, Vector3 normal)
    {
        Vector3 movementDir = ProjectOntoPlane(normal, -Physics.gravity).normalized;
        v = SubstractVectorValue(v, -Physics.gravity);

        movementDir = Vector3.Project(v, movementDir);
        movementDir += movementDir * slidingControl.speedControl + (v - movementDir) * slidingControl.sidewaysControl;

        return movementDir = movementDir * slidingControl.slidingSpeed;
    }
    #endregion

    #region Jump

    /// <summary>
    /// Returns a velocity instead of applying it. When grounded, Vector3.Min keeps only the
    /// negative components before one step of gravity is added, e.g. (2, -1, 3) becomes (0, -1, 0)
    /// plus gravityVector × gravityValue × deltaTime. When airborne, it starts from
    /// movementControl.velocity.
    /// </summary>
    private Vector3 ApplyGravityAndJumping(Vector3 velocity)
    {
        if (!inputJump || !canControl)
        {
            jumpingControl.holdingJump = false;
            jumpingControl.lastButtonDownTime = -100;
        }

        if (inputJump && jumpingControl.lastButtonDownTime < 0 && canControl)
            jumpingControl.lastButtonDownTime = Time.time;

        if (grounded)
            velocity = Vector3.Min(Vector3.zero, velocity) + (gravityVector * gravityValue) * Time.deltaTime;
        else
        {
            velocity = movementControl.velocity + (gravityVector * gravityValue * Time.deltaTime);

            if (jumpingControl.jumping && jumpingControl.holdingJump)
            {
                // Calculate the duration that the extra jump force should have effect. 
                // If we're still less than that duration after the jumping time, apply the force.
                if (Time.time < jumpingControl.lastStartTime + jumpingControl.extraHeight / CalculateJumpVerticalSpeed(jumpingControl.baseHeight))
                {
                    // Inside the hold window this exactly cancels the gravity step added above, so
                    // the vertical speed holds, for about 2.9 s with the defaults.
                    velocity += (-gravityVector * gravityValue) * Time.deltaTime;
                }
            }

            velocity.y = Mathf.Max(velocity.y, movementControl.maxFallSpeed);
        }

        if (grounded)
        {
            // Jump only if the jump button was pressed down in the last 0.2 seconds.
            // We use this check instead of checking if it's pressed down right now
            // because players will often try to jump in the exact moment when hitting the ground after a jump
            // and if they hit the button a fraction of a second too soon and no new jump happens as a consequence,
            // it's confusing and it feels like the game is buggy. 
            if (jumpingControl.enabled && canControl && (Time.time - jumpingControl.lastButtonDownTime < 0.2f))
            {
                grounded = false;
                jumpingControl.jumping = true;
                jumpingControl.lastStartTime = Time.time;
                jumpingControl.lastButtonDownTime = -100;
                jumpingControl.holdingJump = true;

                // Steep ground uses steepPerpAmount so the jump can lean further along the normal.
                if (TooSteep())
                    jumpingControl.jumpDir = Vector3.Lerp(-Physics.gravity.normalized, groundNormal, jumpingControl.steepPerpAmount);
                else
                    jumpingControl.jumpDir = Vector3.Lerp(-Physics.gravity.normalized, groundNormal, jumpingControl.perpAmount);
                // Vertical speed is zeroed before adding the launch speed, so a landing fall does
                // not reduce the jump.
                velocity.y = 0;
                velocity += jumpingControl.jumpDir * CalculateJumpVerticalSpeed(jumpingControl.baseHeight);

                SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                jumpingControl.holdingJump = false;
            }
        }

        return velocity;
    }
    #endregion

    #region Platform
    /// <summary>
    /// Clears only the samples and keeps activePlatform, so the next GetPlatformMove starts over
    /// and returns zero.
    /// </summary>
    public void ResetPlatform()
    {
        platformControl.newPosition = Vector3.zero;
        platformControl.oldPosition = Vector3.zero;
    }

    /// <summary>
    /// Each call adds another FixedJoint to this GameObject.
    /// </summary>
    private void AttachPlatform(Rigidbody body)
    {
        FixedJoint fj = gameObject.AddComponent<FixedJoint>();
        fj.connectedBody = body;
    }

    /// <summary>
    /// Removes one FixedJoint per call, and the body argument is not consulted.
    /// </summary>
    private void DetachPlatform(Rigidbody body)
    {
        FixedJoint fj = gameObject.GetComponent<FixedJoint>();
        if (fj != null)
            Destroy(fj);
    }

    /// <summary>
    /// In parenting mode this unparents. Otherwise it clears the platform and its samples so
    /// GetPlatformMove returns zero.
    /// </summary>
    private void DetachPlatform()
    {
        if (platformControl.useParenting)
        {
            transform.parent = null;   
        }
        else
        {
            platformControl.activePlatform = null;
            platformControl.oldPosition = Vector3.zero;
            platformControl.newPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// In PermaLocked mode the platform carry continues while airborne.
    /// </summary>
    private bool MoveWithPlatform()
    {
        return (platformControl.enabled && (grounded || platformControl.movementTransfer == MovementTransferOnJump.PermaLocked) && platformControl.activePlatform != null);
    }

    /// <summary>
    /// Runs only for InitTransfer and PermaTransfer. On a new platform it waits two physics steps,
    /// and if still grounded on the same platform it waits one more frame. The platform velocity is
    /// then subtracted from movementControl.velocity either way. It must be started with
    /// StartCoroutine.
    /// </summary>
    private IEnumerator SubtractNewPlatformVelocity()
    {
        if (platformControl.enabled)
        {
            if (platformControl.movementTransfer == MovementTransferOnJump.InitTransfer || platformControl.movementTransfer == MovementTransferOnJump.PermaTransfer)
            {
                if (platformControl.newPlatform)
                {
                    Transform platform = platformControl.activePlatform;
                    yield return new WaitForFixedUpdate();
                    yield return new WaitForFixedUpdate();
                    if (grounded && platform == platformControl.activePlatform)
                    {
                        yield return 1;
                    }
                }
                movementControl.velocity -= platformControl.platformVelocity;
            }
        }
    }
    #endregion

    /// <summary>
    /// Clears grounded and frameVelocity so the new velocity stands on its own. OnExternalVelocity
    /// is sent without options, so a receiver is required.
    /// </summary>
    private void SetVelocity(Vector3 velocity)
    {
        grounded = false;
        movementControl.velocity = velocity;
        movementControl.frameVelocity = Vector3.zero;
        SendMessage("OnExternalVelocity");
    }


    /// <summary>
    /// The same computation as ProjectOntoPlane: removes vector1's component along vector2.
    /// </summary>
    private Vector3 SubstractVectorValue(Vector3 vector1, Vector3 vector2)
    {
        return vector1 - Vector3.Project(vector1, vector2);
    }

    /// <summary>
    /// True when the angle between the vectors is under 90 degrees. A zero vector gives a dot of 0
    /// and so false.
    /// </summary>
    private bool InSameDirection(Vector3 vector1, Vector3 vector2)
    {
        return Vector3.Dot(vector1.normalized, vector2.normalized) > 0;
    }
}
