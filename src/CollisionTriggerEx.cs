/*
 * On the first collision with an object whose name matches colliderObject, sends each listener the
 * method name at the same index, then never fires again for this component's lifetime.
 */
using UnityEngine;

public class CollisionTriggerEx : MonoBehaviour 
{
	public GameObject colliderObject;
	
	public GameObject[] listener = new GameObject[0];
	/// <summary>
	/// Paired by index with listener, so it needs an entry for every listener.
	/// </summary>
	public string[] method = new string[0];
	
	private bool IsColliding;
	
	void OnCollisionEnter(Collision collision)
	{
		foreach(ContactPoint c in collision.contacts)
		{
			if((c.otherCollider.transform.name == colliderObject.gameObject.name) && IsColliding == false)
			{
				for(int i = 0;i < listener.Length;i++)
				{
					listener[i].SendMessage(method[i], 
					                        SendMessageOptions.DontRequireReceiver);
				}
				IsColliding = true;
			}
		}
	}
}
