   /*
    * Changes world gravity when a panel is hit. The hit points gravity toward the panel at a
    * strength of 9.8, lights every registered panel whose groupId matches, dims the rest and
    * broadcasts "OnGravityChanged". Panels join the static surfaces array in Start and leave it in
    * OnDestroy. The static group holds the active group id that all panels share.
    */
   using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class GravitySurface : MonoBehaviour {
    public GameObject lightSource;
    [SerializeField]
    bool isOn;
    public int groupId;
    public bool useMaterials = true;
    public Material defaultMaterial;
    public Material glowMaterial;

    /// <summary>
    /// Static, so it outlives scene loads; entries leave only through OnDestroy.
    /// </summary>
    public static GravitySurface[] surfaces = new GravitySurface[] { };

    static string suffix = string.Empty;
    /// <summary>
    /// Holds the active group; it starts at -1, which matches no panel unless that panel's groupId
    /// is -1.
    /// </summary>
    static int group = -1;

    void Start() {
        Switch(isOn);
        ArrayOps.Add<GravitySurface>(ref surfaces, this);
    }

    /// <summary>
    /// A destroyed panel, as on a level load, leaves the registry.
    /// </summary>
    void OnDestroy() {
        ArrayOps.Remove<GravitySurface>(ref surfaces, this);
    }

    public void OnHit(HitInfo hit) {
        // -hit.normal points into the panel, so gravity pulls toward the surface that was hit.
        SetGravity(-hit.normal, groupId);
    }

    public void Switch(bool enable) {
        if (enable) {
            if (useMaterials) {
                renderer.material = glowMaterial;
            }
            if (lightSource != null) {
                lightSource.active = true;
            }
            isOn = true;
        }
        else {
            if (useMaterials) {
                renderer.material = defaultMaterial;
            }
            if (lightSource != null) {
                lightSource.active = false;
            }
            isOn = false;
        }
    }

    static void ProcessSurfaces() {
        if (surfaces != null && surfaces.Length > 0) {
            foreach (GravitySurface surface in surfaces) {
                // Unity's == treats destroyed objects as null, so stale entries are skipped.
                if (surface != null) {
                    surface.Switch(surface.groupId == group);
                }
            }
        }
    }

    public static void SetGravity(Vector3 vector) {
        // Unity's Vector3 == allows a tiny float error, so a near-identical direction also returns
        // early, with no relighting or message.
        if (Physics.gravity.normalized == vector) {
            return;
        }
        Physics.gravity = vector.normalized * 9.8f;
        suffix = GetSuffix();
        // The group comes from the direction: down 0, up 1, right 2, left 3, back 4, forward 5,
        // anything else -1.
        group = GetGroupId();
        ProcessSurfaces();
        Messenger.Invoke("OnGravityChanged");
    }

    public static void SetGravity(Vector3 vector, int id) {
        if (Physics.gravity.normalized == vector) {
            return;
        }
        Physics.gravity = vector.normalized * 9.8f;
        // Uses the caller's id instead of deriving one from the direction, and leaves suffix
        // unchanged.
        group = id;
        ProcessSurfaces();
        Messenger.Invoke("OnGravityChanged");
    }

    public static void ResetGravity() {
        // Example: from sideways gravity this sets (0, -9.8, 0), makes the group 0 and lights only
        // group-0 panels.
        SetGravity(Vector3.down);
    }

    static string GetSuffix() {
        Vector3 v = Physics.gravity.normalized;
        if (v == Vector3.up) {
            return "_up";
        }
        else if (v == Vector3.down) {
            return "_down";
        }
        else if (v == Vector3.right) {
            return "_left";
        }
        else if (v == Vector3.left) {
            return "_right";
        }
        else if (v == Vector3.forward) {
            return "_back";
        }
        else if (v == Vector3.back) {
            return "_front";
        }
        else {
            return string.Empty;
        }
    }

    static int GetGroupId() {
        Vector3 v = Physics.gravity.normalized;
        if (v == Vector3.down) {
            return 0;
        }
        else if (v == Vector3.up) {
            return 1;
        }
        else if (v == Vector3.right) {
            return 2;
        }
        else if (v == Vector3.left) {
            return 3;
        }
        else if (v == Vector3.back) {
            return 4;
        }
        else if (v == Vector3.forward) {
            return 5;
        }
        else {
            return -1;
        }
    }
}
