/*
 * Moves a hammer along the gravity direction at a fixed speed, inside a box spanned from its start
 * position by limit. A strike is reported to hammerListeners when the hammer reaches the box edge
 * or, in coroutine mode, overlaps a tracked collider, provided it travelled more than one unit.
 * Motion runs either in Update (useUpdate) or in a coroutine stepped on fixed updates, and every
 * gravity change arriving through Messenger restarts it. hammered and moveDistance are shared by
 * both paths: a strike sets hammered and zeroes the distance, and a gravity change clears hammered
 * so the hammer travels again.
 */
using UnityEngine;
using System.Collections;

public class HammerScript : MonoBehaviour, IGravityListener
{
    public float speed = 0.0f;   
    public Vector3 limit = Vector3.zero;
    public Sender hammerListeners = new Sender();
    public bool useUpdate;

    public Collider[] collidersToTrack = new Collider[0];

    private Bounds box = new Bounds();
    private Vector3 frameVelocity = Vector3.zero;
    /// <summary>
    /// Set by a strike so that a strike fires once per fall and distance stops accumulating;
    /// OnGravityChanged clears it.
    /// </summary>
    private bool hammered;
    private Bounds colliderBox = new Bounds();
    /// <summary>
    /// Sum of per-step travel since the last strike. Listeners are notified only when it exceeds 1,
    /// and TraceColliders passes it to overlapped objects.
    /// </summary>
    private float moveDistance;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + limit / 2, limit);
    }

    void OnEnable()
    {
        Messenger.AddListener("OnGravityChanged", OnGravityChanged);
    }
    
    void OnDisable()
    {
        Messenger.RemoveListener("OnGravityChanged", OnGravityChanged);
    }

    void Awake()
    {
        // Min and Max keep the box valid when limit has negative components. The box is fixed at
        // Awake and does not follow the hammer afterwards.
        Vector3 minPosition = Vector3.Min(transform.position + limit, transform.position);
        Vector3 maxPosition = Vector3.Max(transform.position + limit, transform.position);
        box.SetMinMax(minPosition, maxPosition);
        // Awake calls this directly so the hammer starts moving without waiting for a gravity
        // change message.
        OnGravityChanged();
    }

    void Update()
    {
        if (Game.pause)
        {
            return;
        }

        // Without useUpdate, UpdateCoroutine moves the hammer and Update only traces the colliders.
        if (useUpdate == false)
        {
            TraceColliders();
            return;
        }

        Vector3 nextPosition = GetNextFramePosition();

        // Leaving the box means the hammer reached the end of its travel. OnHammer then clamps it
        // onto the box surface instead of letting it move out.
        if (box.Contains(nextPosition) == false)
        {
            OnHammer(nextPosition);
        }
        else
        {
            transform.position = nextPosition;
        }

        TraceColliders();

        if (hammered == false)
        {
            // Example: speed 5 at 0.02 s per frame adds 0.1 per frame, so 11 frames of free travel
            // are needed before a strike notifies listeners.
            moveDistance += frameVelocity.magnitude;
        }
    }

    IEnumerator UpdateCoroutine()
    {
        // The loop ends on pause, so a paused hammer stays still until the next gravity change
        // restarts the coroutine.
        while (Game.pause == false)
        {
            Vector3 nextPosition = GetNextFramePosition();

            if (box.Contains(nextPosition) == false)
            {
                OnHammer(nextPosition);
            }
            else
            {
                if (IsColliding() == false)
                {
                    transform.position = nextPosition;
                }
                else
                {
                    OnCollided();
                }
            }

            if (hammered == false)
            {
                moveDistance += frameVelocity.magnitude;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    public void OnGravityChanged()
    {
        hammered = false;

        if (useUpdate == false)
        {
            // A gravity change replaces the running coroutine, so only one moves the hammer.
            StopCoroutine("UpdateCoroutine");
            StartCoroutine("UpdateCoroutine");
        }
        else
        {
            // In Update mode, re-enabling the component resumes per-frame motion.
            enabled = true;
        }
    }

    /// <summary>
    /// Tests axis-aligned bounds overlap against each tracked collider and returns true at the
    /// first overlap.
    /// </summary>
    bool IsColliding()
    {
        foreach (Collider c in collidersToTrack)
        {
            if (collider.bounds.Intersects(c.bounds))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each overlapped tracked object receives OnCollided with the current moveDistance, every
    /// unpaused frame while the overlap lasts. Objects without that method are skipped silently.
    /// </summary>
    void TraceColliders()
    {
        foreach (Collider c in collidersToTrack)
        {
            if (collider.bounds.Intersects(c.bounds))
            {
                c.gameObject.SendMessage("OnCollided", moveDistance, SendMessageOptions.DontRequireReceiver);   
            }
        }
    }

    Bounds GetWorldBounds(Collider c)
    {
        Vector3 minPosition = c.transform.TransformPoint(c.bounds.min);
        Vector3 maxPosition = c.transform.TransformPoint(c.bounds.max);
        Bounds box = new Bounds();
        box.SetMinMax(minPosition, maxPosition);
        return box;
    }

    bool IsInside(Vector3 position, Bounds bounds)
    {
        if (position.x >= bounds.min.x)
        {
            if (position.x <= bounds.max.x)
            {
                if (position.y >= bounds.min.y)
                {
                    if (position.y <= bounds.max.y)
                    {
                        if (position.z >= bounds.min.z)
                        {
                            if (position.z <= bounds.max.z)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    Vector3 GetNextFramePosition()
    {
        // Steps a fixed distance along gravity's direction and ignores its strength; e.g. speed 4
        // and deltaTime 0.02 move 0.08 units, which becomes frameVelocity.
        Vector3 nextPosition = transform.position + Physics.gravity.normalized * speed * Time.deltaTime;
        frameVelocity = nextPosition - transform.position;
        return nextPosition;
    }

    void OnHammer(Vector3 next)
    {
        // Only the first exit from the box counts until gravity changes again. In Update mode,
        // later calls return here and the hammer stays put.
        if (hammered)
        {
            return;
        }

        // Clamping lands the hammer exactly on the box face, so frameVelocity becomes the last
        // partial step.
        next.x = Mathf.Clamp(next.x, box.min.x, box.max.x);
        next.y = Mathf.Clamp(next.y, box.min.y, box.max.y);
        next.z = Mathf.Clamp(next.z, box.min.z, box.max.z);
        frameVelocity = next - transform.position;
        transform.position = next;

        // Both checks must pass: a real last step, and more than one unit travelled. A hammer
        // already resting at the edge, or one that moved only a short way, stays quiet.
        if (frameVelocity.magnitude > 0.001f && moveDistance > 1)
        {
            hammerListeners.Send(this);
        }

        hammered = true;
        moveDistance = 0;
        StopCoroutine("UpdateCoroutine");
    }

    void OnCollided()
    {
        Debug.Log("collided");
        if (frameVelocity.magnitude > 0.001f && moveDistance > 1)
        {
            hammerListeners.Send(this);
        }

        // The coroutine keeps running, so the hammer moves again once it no longer overlaps. With
        // hammered set, its distance stays zero and no further strike is reported until gravity
        // changes.
        hammered = true;
        moveDistance = 0;
    }

    void OnCollisionEnter()
    {
        Debug.Log("collided");
    }
}
