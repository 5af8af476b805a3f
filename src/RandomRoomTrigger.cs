/*
 * When something enters, asks the manager to place the next tile at attachToPoint; SetManager
 * arrives on each placement, rebinding the manager and calling ResetTrigger.
 */
using UnityEngine;

public class RandomRoomTrigger : TriggerableObject {

	public Transform attachToPoint;
	public RandomRoomManager manager;

	protected override void OnEnter (Collider other)
	{
		manager.NextTileAt( attachToPoint.gameObject );
	}
	
	public void SetManager ( RandomRoomManager rrm ){
		manager = rrm;
		ResetTrigger ();
	}

}
