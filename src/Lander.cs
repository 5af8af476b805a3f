/*
 * Punches the Spine child down and back on landing, with depth and duration growing with impact
 * speed. Landings at or below landingVelocityMin do nothing, and a landing during a running punch
 * is ignored.
 */
using UnityEngine;
using System.Collections;

public class Lander : MonoBehaviour
{
    private Transform spine;
    [SerializeField]
    private bool isLanding = false;
    private float landingScale = 1f;

    public float landingScaleFactor = 1f;
    public float landingVelocityMin = 1f;
    public float landingVelocityMax = 12f;
    public float landingTime = 1f;

    void Awake()
    {
        spine = transform.Find("Spine");
    }

    void OnLand(float velocity)
    {
        velocity = Mathf.InverseLerp(landingVelocityMin, landingVelocityMax, velocity);
        
        if (velocity > 0f)
        {
            landingScale = velocity * landingScaleFactor;
            // The duration is the square root of the normalized speed, e.g. 0.25 gives 0.5 s. This
            // value overwrites the landingTime field.
            landingTime = Mathf.Sqrt(velocity);
            StartCoroutine(LandCoroutine());
        }
    }

    IEnumerator LandCoroutine()
    {
        if (isLanding == false )
        {
            isLanding = true;
            iTween.PunchPosition(this.spine.gameObject, iTween.Hash("y", -landingScale, "space", Space.Self, "time", landingTime));
            yield return new WaitForSeconds(landingTime);
            isLanding = false;
        }

        yield return null;
    }
}
