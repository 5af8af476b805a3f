/*
 * A doorway trigger between two rooms: entering from behind its local z axis shows the next room,
 * entering from in front shows the previous one, and leaving hides the room on the side being
 * left. Walking from its back to its front therefore shows roomNext on entry and hides
 * roomPrevious on exit.
 */
using UnityEngine;

public class RoomVisibilityManager : TriggerableObject {
	
	public Transform roomNext;
	public Transform roomPrevious;
	private Transform player;

	private void Awake () {
		player = Game.player.transform;
	}
	
	protected override void OnEnter (Collider other) {
		
		if( !IsInfront( other.transform ) ){
			ShowNext (true);
		}else{
			ShowPrevious (true);
		}
	}
	
	protected override void OnExit (Collider other){
		if ( IsInfront( other.transform ) ){
			ShowPrevious (false);
		}else{
			ShowNext (false);
		}
	}
	
	private bool IsInfront( Transform t ){
		return transform.InverseTransformPoint( t.position ).z > 0 ;
	}
    
	protected virtual void ShowNext(bool show){
		// Rooms already in the requested state are skipped, avoiding a needless recursive
		// activation.
		if(roomNext != null && roomNext.gameObject.active != show){
			roomNext.gameObject.SetActiveRecursively( show );
		}
	}
	
	protected virtual void ShowPrevious(bool show){
		if(roomPrevious != null && roomPrevious.gameObject.active != show){
			roomPrevious.gameObject.SetActiveRecursively( show );
		}
	}
	
}
