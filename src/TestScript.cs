/*
 * Creates an object with SomeNewClass, pauses every IPausable returned by FindObjectsOfInterface,
 * then unpauses the new object's IPausable element.
 */
using UnityEngine;


public class TestScript : UnityBehaviour {

	
	void Start () {
	
		
		GameObject go = new GameObject("Object", typeof(SomeNewClass));
		var targets = FindObjectsOfInterface("IPausable");
		foreach(IPausable t in targets)
		{
			t.Pause(true);
		}
		go.GetComponent<SomeNewClass>().GetInterfaceElement<IPausable>().Pause(false);
	}
}
