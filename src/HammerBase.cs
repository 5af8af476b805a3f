   /*
    * Moves an object along the current gravity direction at a fixed speed, inside a box spanning
    * its start position and start position + limit. When a step would leave the box, the object is
    * clamped onto the box's face and listeners are told if it travelled far enough. The component
    * then disables itself until "OnGravityChanged" turns it back on. FixedUpdate, OnHammer and
    * OnCollided share moveDistance and hammered.
    */
   using UnityEngine;

public class HammerBase : MonoBehaviour, IGravityListener {
    public float speed;
    public bool useUpdate;
    public Vector3 limit = Vector3.zero;
    bool hammered;
    float moveDistance;
    public Sender hammerListeners = new Sender();
    public Collider[] collidersToTrack = new Collider[0];
    Bounds box = new Bounds();
    Vector3 frameVelocity = Vector3.zero;

    void OnDrawGizmosSelected() {
        Color gColor = Gizmos.color;
        Gizmos.color = Color.blue;
        // The blue cube follows the current position, while the second cube shows the box stored
        // in Awake.
        Gizmos.DrawWireCube(transform.position + limit / 2, limit);
        Gizmos.color = gColor;
        Gizmos.DrawWireCube(box.center, box.size);
    }

    void Start() {
        Messenger.AddListener("OnGravityChanged", OnGravityChanged);
    }

    void OnDestroy() {
        Messenger.RemoveListener("OnGravityChanged", OnGravityChanged);
    }

    void Awake() {
        Vector3 min = Vector3.Min(transform.position + limit, transform.position);
        Vector3 max = Vector3.Max(transform.position + limit, transform.position);
        // Example: a start of (0, 10, 0) with limit (0, -4, 0) gives a box from y 6 to y 10.
        box.SetMinMax(min, max);
        OnGravityChanged();
    }

    void FixedUpdate() {
        if (Game.pause) {
            return;
        }
        // GetNextFramePosition also stores frameVelocity, which OnHammer, OnCollided and the
        // distance sum below read.
        Vector3 next = GetNextFramePosition();
        if (!box.Contains(next)) {
            OnHammer(next);
        }
        else {
            transform.position = next;
        }
        TraceColliders();
        if (!hammered) {
            moveDistance += frameVelocity.magnitude;
        }
    }

    public void OnGravityChanged() {
        hammered = false;
        enabled = true;
    }

    void TraceColliders() {
        foreach (Collider collider in collidersToTrack) {
            if (this.collider.bounds.Intersects(collider.bounds)) {
                // Each overlapping tracked collider receives the distance travelled since the last
                // stop.
                collider.gameObject.SendMessage("OnCollided", moveDistance, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    bool IsInside(Vector3 position, Bounds bounds) {
        if (position.x >= bounds.min.x) {
            if (position.x <= bounds.max.x) {
                if (position.y >= bounds.min.y) {
                    if (position.y <= bounds.max.y) {
                        if (position.z >= bounds.min.z) {
                            if (position.z <= bounds.max.z) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    Vector3 GetNextFramePosition() {
        Vector3 next = transform.position + Physics.gravity.normalized * speed * Time.deltaTime;
        frameVelocity = next - transform.position;
        return next;
    }

    void OnHammer(Vector3 next) {
        // Once hammered is set, a step that would leave the box is dropped, so the object stays
        // where it is.
        if (hammered) {
            return;
        }
        next.x = Mathf.Clamp(next.x, box.min.x, box.max.x);
        next.y = Mathf.Clamp(next.y, box.min.y, box.max.y);
        next.z = Mathf.Clamp(next.z, box.min.z, box.max.z);
        frameVelocity = next - transform.position;
        transform.position = next;
        // Listeners fire only when the last step moved more than 0.001 after over 1 unit of
        // travel, so resting contacts and short nudges stay silent.
        if (frameVelocity.magnitude > 0.001f && moveDistance > 1) {
            hammerListeners.Send(this);
        }
        hammered = true;
        moveDistance = 0;
        // A disabled component skips FixedUpdate, so motion stops until OnGravityChanged sets
        // enabled again.
        enabled = false;
    }

    void OnCollided() {
        if (frameVelocity.magnitude > 0.001f && moveDistance > 1) {
            hammerListeners.Send(this);
        }
        // Unlike OnHammer, this keeps the component enabled: the object moves on without adding
        // distance, and it stops at the box edge without notifying anyone.
        hammered = true;
        moveDistance = 0;
    }
}
