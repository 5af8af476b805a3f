/*
 * Serializable description of a call to make later: a method name, one typed argument chosen by
 * argument, and an optional delay. When listener is set, Call sends the method to it as a Unity
 * message. With no listener, method is read as ClassName.FunctionName and that static method runs
 * through Library.Command.Execute.
 */
using System.Collections;
using System;

using UnityEngine;

[Serializable]
public class Listener
{
	public enum Argument
	{
		aNone,
		aBool,
		aInt,
		aFloat,
		aString,
		aGameObject,
		aVector,
	}
	
	public GameObject listener;
	public string method = string.Empty; // method 
	public Argument argument; 

	// function arguments
	public bool   boolArgument;
	public int    intArgument;
	public float  floatArgument;
	public string stringArgument = string.Empty;
	public Vector3 vectorArgument = Vector3.zero;
	public GameObject goArgument;
	public float delay = 0;
	
	public void Call(MonoBehaviour sender)
	{
		// The delay is honoured only when a sender MonoBehaviour is given to host the coroutine;
		// otherwise the call happens at once.
		if(sender!=null && delay>0)
			sender.StartCoroutine(CallCoroutine());
		else Call(); 
	}

	private IEnumerator CallCoroutine()
	{
		yield return new WaitForSeconds(delay); 
		Call(); 
	}

	public void Call()
	{
		// An empty method name makes Call do nothing.
		if(listener!=null && method != string.Empty)
		{
			switch(argument)
			{	
			case Argument.aBool: listener.SendMessage(method, boolArgument); break;
			case Argument.aInt: listener.SendMessage(method, intArgument); break;
			case Argument.aFloat: listener.SendMessage(method, floatArgument); break;
			case Argument.aString: listener.SendMessage(method, stringArgument); break;
			case Argument.aVector: listener.SendMessage(method, vectorArgument); break;
			case Argument.aGameObject: listener.SendMessage(method, goArgument); break;
			// aNone sends the message with no argument.
			default: listener.SendMessage(method); break;
			}
		}
		else if (listener == null && method != string.Empty)
		{
			switch(argument)
			{	
			case Argument.aBool: Library.Command.Execute(method, boolArgument); break;
			case Argument.aInt: Library.Command.Execute(method, intArgument); break;
			case Argument.aFloat: Library.Command.Execute(method, floatArgument); break;
			case Argument.aString: Library.Command.Execute(method, stringArgument); break;
			case Argument.aVector: Library.Command.Execute(method, vectorArgument); break;
			case Argument.aGameObject: Library.Command.Execute(method, goArgument); break;
			case Argument.aNone: Library.Command.Execute(method, null); break;
			}
		}
	}
}
