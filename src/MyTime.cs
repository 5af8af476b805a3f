using UnityEngine;

/// <summary>
/// Instead of using Time manager class, gvies us possibility to change Time manager class at once
/// 
/// </summary>
public class MyTime { 

	/// <summary>
	/// Game time is scaled, but time below is real time since startup and ignores timeScale.
	/// </summary>
	public static float deltaTime{get{return Time.deltaTime;}}
	public static float time{get{return Time.realtimeSinceStartup;}}

}
