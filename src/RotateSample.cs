using UnityEngine;

public class RotateSample : MonoBehaviour {
	void Start(){
		
		//                                     Rotate by 90 degrees, relative to its current rotation.
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
		
	}
	
	
}
