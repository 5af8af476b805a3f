   /*
    * Records each rigidbody's pose once in Awake. On Start, on each Space key release and on
    * ShowScene it hides the hideUs objects, puts the bodies back, wakes them and calls each
    * listener. positions and rotations are filled by appending in rigids order, so their indices
    * line up only if SavePositions runs once.
    */
   using UnityEngine;

/// <summary>
/// Saves the start positions and rotations of its rigidbodies and can put them back, so a physics
/// scene can be replayed.
/// </summary>
public class GUISceneScript : MonoBehaviour {
    public Transform[] rigids = new Transform[0];
    public Transform[] hideUs = new Transform[0];
    public Camera sceneCamera;
    public Vector3[] positions = new Vector3[0];
    public Quaternion[] rotations = new Quaternion[0];
    public Receiver[] listeners = new Receiver[0];

    void Awake() {
        SavePositions();
    }

    void Start() {
        ResetScene();
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Space)) {
            ResetScene();
        }
    }

    void SavePositions() {
        foreach (Transform rigid in rigids) {
            rigid.rigidbody.Sleep();
            ArrayOps.Add<Vector3>(ref positions, rigid.position);
            ArrayOps.Add<Quaternion>(ref rotations, rigid.rotation);
        }
    }

    void SleepRigids() {
        foreach (Transform rigid in rigids) {
            rigid.rigidbody.Sleep();
        }
    }

    void ShakeRigids() {
        foreach (Transform rigid in rigids) {
            rigid.rigidbody.WakeUp();
        }
    }

    void ResetRigids() {
        for (int i = 0; i < rigids.Length; i++) {
            rigids[i].position = positions[i];
            rigids[i].rotation = rotations[i];
            // Sleeping stops the body, so it starts again at rest as it was saved.
            rigids[i].rigidbody.Sleep();
            // Clearing collided lets the trigger react again in the replay.
            CollisionTrigger trigger = rigids[i].GetComponent<CollisionTrigger>();
            if (trigger != null) {
                trigger.collided = false;
            }
        }
    }

    public void ResetScene() {
        foreach (Transform hide in hideUs) {
            hide.gameObject.SetActiveRecursively(false);
        }
        ResetRigids();
        // Waking the bodies after the reset hands them back to physics from the saved pose.
        ShakeRigids();
        foreach (Receiver listener in listeners) {
            // Invoke with a 0 delay calls the named method on the listener's behaviour.
            listener.listener.Invoke(listener.method, 0f);
        }
    }

    public void HideScene() {
        // HideScene resets without waking the bodies; ShowScene calls ResetScene right after it
        // activates the object again.
        ResetRigids();
        gameObject.SetActiveRecursively(false);
    }

    public void ShowScene() {
        gameObject.SetActiveRecursively(true);
        ResetScene();
    }
}
