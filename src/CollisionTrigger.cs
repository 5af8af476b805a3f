/*
 * Fires its TriggerBase event and its Sender the first time a collision reports a contact with the
 * configured collider. It then stays latched until collided is set back to false.
 */
using UnityEngine;

public class CollisionTrigger : TriggerBase
{
	public string colliderName = string.Empty;
	public Sender sender;

	public bool collided{get{return IsColliding;} set{IsColliding = value;}}

	private bool IsColliding;
	public Collider onCollisionWith;

	void OnCollisionEnter(Collision collision)
	{
		foreach(ContactPoint c in collision.contacts)
		{
			if(c.otherCollider == onCollisionWith && IsColliding == false)
			{
				TriggerEvent();
				sender.Send(this);
				IsColliding = true;
			}
		}
	}

	void SetCollided(bool collided)
	{
		this.collided = collided;
	}
}
