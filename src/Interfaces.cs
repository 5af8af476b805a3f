/*
 * Holds an IPausable field on a component. SomeNewClass implements IPausable and logs pause or
 * unpause, but only when its debug flag is set.
 */
using UnityEngine;

public class Interfaces : MonoBehaviour {

	public IPausable pausable; 
}

public class SomeNewClass : UnityBehaviour, IPausable
{
	public bool paused; 

	public  void Pause (bool pause)
	{
		if(pause)
			Pause(); 
		else Unpause(); 
	}

	private void Pause()
	{
		log("Application: Pause"); 
	}

	private void Unpause()
	{
		log("Application: Unpause"); 
	}
}
