/*
 * Sends CrashedTest, with the collision details, to any Player-tagged object that collides with
 * this one.
 */
using UnityEngine;

public class HeavyObject : MonoBehaviour 
{
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Player"))
        {
            collision.gameObject.SendMessage("CrashedTest", collision);
        }
    }
}
