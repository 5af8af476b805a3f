/*
 * Relays an OnHit message, such as one sent by SendMessage, to its onHit Sender.
 */
using UnityEngine;


public class HitTrigger : UnityBehaviour
{
	public Sender onHit = new Sender();

	void OnHit(HitInfo info)
	{
		log("ON HIT!!!!");

		onHit.Send(this);
	}
}
