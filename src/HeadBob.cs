/*
 * Bobs the camera under the Spine child in a figure-eight driven by the walker's step progress.
 * OnStep is fired on the object each time the vertical bob falls to zero or below. A shake request
 * pauses bobbing while iTween shakes the camera for shakingTime, scaled by how strong the force
 * was.
 */
using UnityEngine;
using System.Collections;

public class HeadBob : MonoBehaviour 
{
    private Vector3 defaultPosition = Vector3.zero;
    [SerializeField]
    private bool isLanding = false;
    [SerializeField]
    private bool isShaking = false;
    private float landingScale = 1f;
    private PhysicalWalker walker;
    private Transform cameraObject;
    private bool readyToStep = false;
    private float shakingForce = 1f;

    public float bobSpeed = 1f;
    public float bobVertical = 1f;
    public float bobHorizontal = 1f;
    public float landingScaleFactor = 1f;
    public float landingVelocityMin = 1f;
    public float landingVelocityMax = 12f;
    public float landingTime = 1f;
    public Vector3 shakingLimits = Vector3.up;
    public float shakingForceMin = 0;
    public float shakingForceMax = 3f;
    public float shakingTime = 0f;

    void Awake()
    {
        walker = GetComponent<PhysicalWalker>();
        cameraObject = transform.Find("Spine/Main Camera");
        defaultPosition = new Vector3(0, walker.cameraVerticalOffset, 0);
    }

    void OnEnable()
    {
        // Re-running Awake refreshes the walker, the camera and the rest height each time the
        // component is enabled.
        Awake();
    }

    void Update()
    {
        if (isShaking == false)
        {
            UpdateBob();
        }
    }

    void UpdateBob()
    {
        float offset = walker.movementControl.currentStepLength * bobSpeed;
        // The sine of twice the offset against the cosine of the offset gives two vertical bobs
        // per sideways sway. movementModifier scales both, so a zero modifier leaves the camera at
        // its vertical offset.
        float bobY = Mathf.Sin(offset * 2f) * bobVertical * walker.movementControl.movementModifier;
        float bobX = Mathf.Cos(offset) * bobHorizontal * walker.movementControl.movementModifier;
        Vector3 newPosition = new Vector3(bobX, walker.cameraVerticalOffset + bobY, 0);
        cameraObject.localPosition = newPosition;

        // readyToStep rearms only while bobY is positive, so each downward crossing sends one
        // OnStep, which is two steps per sideways cycle.
        if (bobY <= 0)
        {
            if (readyToStep)
            {
                gameObject.SendMessage("OnStep", SendMessageOptions.DontRequireReceiver);
                readyToStep = false;
            }
        }
        else
        {
            readyToStep = true;
        }
    }
    
    void OnShake(float force)
    {
        // The force maps to 0–1 between the min and the max; e.g. with 0 and 3, a force of 1.5
        // shakes at half of shakingLimits.
        shakingForce = Mathf.InverseLerp(shakingForceMin, shakingForceMax, force);
        StartCoroutine(ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine()
    {
        // A shake that is already running ignores new requests, although OnShake has already
        // updated shakingForce.
        if (isShaking == false)
        {
            isShaking = true;
            iTween.ShakePosition(cameraObject.gameObject, iTween.Hash("amount", shakingLimits * shakingForce, "time", shakingTime, "islocal", true));
            yield return new WaitForSeconds(shakingTime);
            isShaking = false;
        }
    }
}
