using UnityEngine;

public class MoveSample : MonoBehaviour {
	void Start(){
		
		//                                     Move to the right relative to its current position.
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
		
	}
}
