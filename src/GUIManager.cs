/*
 * Lazily created singleton that draws a debug text box with IMGUI whenever DebugText is non-empty.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	static GUIManager instance;
	public string DebugText = string.Empty;
	
	/// <summary>
	/// Reuses or adds the component on an object named SystemObject, and creates that object if
	/// none is found.
	/// </summary>
	public static GUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = GameObject.Find("SystemObject");
				if (go != null)
				{
					instance = go.GetComponent<GUIManager>();
					if (instance == null)
					{
						instance = go.AddComponent<GUIManager>();
					}
				}
				else
				{
					instance = new GameObject("SystemObject").AddComponent<GUIManager>();
				}
			}
			return instance;
		}
	}

	void OnApplicationQuit()
	{
		instance = null;
	}
	
	void OnGUI()
	{
		if (DebugText != string.Empty)
		{
			// A 400 by 100 box, centered horizontally and 200 px above the bottom edge; on a
			// 1280-wide screen, x is 440.
			GUI.Box(new Rect(Screen.width/2 - 200, Screen.height - 200, 400, 100), DebugText);
		}
	}
	
	public static void ShowDebugMessage(string message)
	{
		Instance.DebugText = message;
	}
}
