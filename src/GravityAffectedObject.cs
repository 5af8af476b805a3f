using UnityEngine;

[ExecuteInEditMode()]
public class GravityAffectedObject : MonoBehaviour 
{
    public float speed = 0.0f;
    public Vector3 limit = Vector3.zero;

    private Bounds limitBox = new Bounds();

    void Start()
    {
        // Min and Max keep the box valid when limit is negative on any axis.
        limitBox.SetMinMax(Vector3.Min(transform.position, transform.position + limit), Vector3.Max(transform.position, transform.position + limit));
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(limitBox.center, limitBox.size);
    }

	void Update () 
    {
        // The editor runs this class for the gizmo's box; only play moves the object.
        if (!Application.isPlaying)
        {
            return;
        }
        // The object moves only while inside the box. After one step outside it stops for good,
        // slightly past the edge.
        if (limitBox.Contains(transform.position) == true)
        {
            // The unnormalised gravity vector is used, so a stronger gravity moves the object
            // faster.
            transform.Translate(Physics.gravity * Time.deltaTime * speed, Space.World);
        }
	}
}
