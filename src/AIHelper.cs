using UnityEngine;

/// <summary>
/// Esta es la clase que determina los criterios para inicar un ataque. Actualmente 
/// sólo evalúa si el jugador se puede ver, pero es mucho más fácil de extender
/// implementando algún otro criterio aquí
/// </summary>
public class AIHelper : MonoBehaviour {

    // Returns true if the player is in sight
    public static bool CanSeeTransform(Transform transform, Transform target) {
        // The ray is cast from the target back toward this transform, and its length is exactly
        // the distance between them.
        Vector3 dir = transform.position - target.position;
        RaycastHit hit = new RaycastHit();
        Physics.Raycast(target.position, dir, out hit, dir.magnitude);

        // Visible only when the first hit is this transform's own collider. Anything in between,
        // or no collider on this object, gives false.
        return (hit.collider != null && hit.collider.transform == transform);
    }

    public static bool CanSeePlayer(Transform transform) {
        Transform player = GameObject.FindWithTag("Player").transform;
        return CanSeeTransform(transform, player);
    }
}
