/*
 * Gives each component type T one shared accessor. Instance searches the loaded scene for a T on
 * every call; if none exists it adds one to a GameObject named SystemObject, creating that object
 * when absent. The cached field is cleared when the application quits.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T instance;
	
	public static T Instance {
		get{
			instance = (T)FindObjectOfType(typeof(T));
			
			if (instance == null) {  
				GameObject host = GameObject.Find("SystemObject");

				if (host == null) host = new GameObject("SystemObject");
				
				instance = host.AddComponent<T>();
			}
			
			return instance;
		}
	}

	private void OnApplicationQuit() {
		Singleton<T>.instance = null;
	}
}
