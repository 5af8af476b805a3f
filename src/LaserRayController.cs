/*
 * Drives laser beams from a set of muzzle transforms toward a raycast from one aiming transform.
 * CreateRay attaches a disabled controller. Enabling it raycasts through ShotHandler and shows the
 * line renderers and marker children, and disabling hides them. Each enabled frame recasts, clamps
 * the beam end to the distance range, and moves the optional hit marker. Hit hands the latest
 * raycast result to ShotHandler.
 */
using UnityEngine;

public class LaserRayController : MonoBehaviour 
{
    RaycastHit hit = new RaycastHit();
    Ray point = new Ray();

    public Transform[] rays;
    public Transform raycastTransform;
    public Transform hitTransform;
    
    public float distanceMin;
    public float distanceMax = 25.0f;

    LineRenderer[] rayLines;
    /// <summary>
    /// Guards OnEnable and OnDisable so Show runs only after CreateRay has filled rays and
    /// raycastTransform. AddComponent triggers OnEnable before those fields are set.
    /// </summary>
    bool initiated = false;

    private void Init()
    {
        initiated = true;
        // Starts disabled; the caller turns the beam on by enabling the component, which then runs
        // OnEnable with initiated set.
        enabled = false;
    }

    void OnEnable()
    {
        if (initiated == true)
        {
            hit = ShotHandler.Hit(new Ray(raycastTransform.position, raycastTransform.forward));
            Show(true);
        }
    }

    void OnDisable()
    {
        if (initiated == true)
        {
            Show(false);
        }
    }

    void Update()
    {
        hit = ShotHandler.Hit(new Ray(raycastTransform.position, raycastTransform.forward));

        // Hits closer than distanceMin (or none, at distance zero) end the ray distanceMin from
        // the origin.
        if (hit.distance < distanceMin)
        {
            SetEndPoint(raycastTransform.position + raycastTransform.forward * distanceMin);
        }
        else if (hit.distance > distanceMax)
        {
            // Far hits are cut to distanceMax from the origin.
            SetEndPoint(raycastTransform.position + raycastTransform.forward * distanceMax);
        }
        else
        {
            SetEndPoint(hit.point);
       }

       // The marker goes to the raw hit point and faces along the surface normal, even when the
       // beam end was clamped to the distance range.
       if (hitTransform != null)
       {
           hitTransform.position = hit.point;
           hitTransform.forward = hit.normal;
       }

        // The hit point and normal are kept as a ray and returned by GetHitPoint.
        point.origin = hit.point;
        point.direction = hit.normal;
    }

    private void Show(bool show)
    {
        foreach (Transform t in rays)
        {
            t.GetComponent<LineRenderer>().enabled = show;
            // A muzzle may have no marker, a start marker or start and end markers.
            if (t.GetChildCount() > 0)
            {
                if (t.GetChild(0) != null)
                {
                    t.GetChild(0).gameObject.active = show;
                }

                if (t.GetChildCount() > 1)
                {
                    t.GetChild(1).gameObject.active = show;
                }
            }
        }
    }

    static public LaserRayController CreateRay(Transform[] muzzles, Transform main, float time)
    {
        LaserRayController controller = main.gameObject.AddComponent<LaserRayController>();
        controller.rays = new Transform[muzzles.Length];

        for (int i = 0; i < muzzles.Length; i++)
        {
            // Copies the muzzles element by element into a new array owned by the controller.
            controller.rays[i] = muzzles[i];
        }

        controller.raycastTransform = main;
        controller.Init();
        return controller;
    }

    public Ray GetHitPoint()
    {
        return point;
    }

    public RaycastHit GetRaycast()
    {
        return hit;
    }

    public void SetEndPoint(Vector3 position)
    {
        foreach (Transform t in rays)
        {
            LineRenderer renderer = t.GetComponent<LineRenderer>();

            // Local-space renderers get the muzzle's local origin and the end point converted into
            // its space. World-space renderers take both points in world coordinates.
            if (renderer.useWorldSpace == false)
            {
                renderer.SetPosition(0, Vector3.zero);
                renderer.SetPosition(1, t.InverseTransformPoint(position));
            }
            else
            {
                renderer.SetPosition(0, t.position);
                renderer.SetPosition(1, position);
            }

            // Child 0 marks the beam start at the muzzle, and child 1 marks the end point.
            if (t.GetChildCount() > 0)
            {
                if (t.GetChild(0) != null)
                {
                    t.GetChild(0).position = t.position;
                }

                if (t.GetChildCount() > 1)
                {
                    t.GetChild(1).position = position;
                }
            }
        }
    }

    /// <summary>
    /// Applies the most recent raycast, from OnEnable or the last Update, rather than casting
    /// again.
    /// </summary>
    public void Hit()
    {
        ShotHandler.HandleHit(hit);
    }
}
