using UnityEngine; 
using System.Collections;

/// <summary>
/// class inherits from MonoBehaviour, 
/// but plus Debug function
/// which makes it easier to call the debug class multiple times
/// bc we can just set the debug bool in inspector and don't have to create to if statements
/// </summary>
public class UnityBehaviour : MonoBehaviour
{
	public bool debug;

	/// <summary>
	/// Normal Debug.Log() command;
	/// </summary>
	/// <param name="logObject">Logobject.</param>
	public void log(object logObject)
	{
		// Every log call does nothing unless debug is enabled in the inspector.
		if(!debug) return;

		Debug.Log(logObject.ToString());
	}

	/// <summary>
	/// log with format same as in the string format func and console write line
	/// </summary>
	/// <param name="logText">Logtext with place holders</param>
	/// <param name="args">Arg place holder entrys</param>
	public void log(string logText, params object[] args)
	{
		if(!debug) return;
		 
		// Uses composite format placeholders such as {0}.
		Debug.Log(string.Format(logText, args));
	}

	public void draw(Vector3 origin, Vector3 direction)
	{
		if(!debug) return;

		Debug.DrawRay(origin, direction);
	}

	public void draw(Vector3 origin, Vector3 direction, Color color)
	{
		if(!debug) return;

		Debug.DrawRay(origin, direction,  color);
	}

	public I GetInterfaceElement<I>() where I : class
	{
		return GetComponent(typeof(I)) as I; 
	}

	public static MonoBehaviour[] FindObjectsOfInterface( string name )
	{
		// Scans all active MonoBehaviours in the scene, which makes this costly per call.
		MonoBehaviour[] all = (MonoBehaviour[])MonoBehaviour.FindObjectsOfType(typeof(MonoBehaviour));
		ArrayList members = new ArrayList();

		foreach (MonoBehaviour behaviour in all)
		{
			// GetInterface matches the interface name, case-sensitive.
			bool found = ( behaviour.GetType().GetInterface( name ) != null );
			
			if ( found ) members.Add( behaviour );
		}

		return (MonoBehaviour[])members.ToArray( typeof(MonoBehaviour) );		
	}

	public static I[] FindObjectsOfInterface<I>() where I : class
	{
		return System.Array.ConvertAll(FindObjectsOfInterface(typeof(I).FullName), behaviour => behaviour as I);
	}
}
