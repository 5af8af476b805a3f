/*
 * Locks or unlocks level buttons based on saved progress. Start reads Progress from PlayerPrefs
 * unless overrideProgress is set, then delays SetProgress by 0.1 seconds through Invoke.
 * SetProgress counts only buttons that have a ButtonCube and unlocks those whose count is at most
 * Progress.
 */
using UnityEngine;

public class LevelSelectionManager : UnityBehaviour
{	
	public GameObject buttonPrefab;
	public Material unlockedMaterial;
	public Material lockedMaterial;
	public Transform[] buttons = new Transform[0];
	public int levelCount = 9;
	public int Progress = 1;
	public bool overrideProgress = false;

	void Start ()
	{
		// Example: a SavedLevel of 5 gives Progress 3, which unlocks the first four ButtonCube
		// buttons (counts 0 to 3). With no saved key the default of 3 gives Progress 1.
		if (!overrideProgress)
			Progress = PlayerPrefs.GetInt("SavedLevel", 3) - 2;
		Invoke("SetProgress", 0.1f);
	}	
		
	void SetProgress ()
	{
		int count = 0;
		foreach(Transform w in buttons)
		{
			ButtonCube b = w.GetComponent<ButtonCube> ();
			if (b != null)
			{
				if (count > Progress)
					b.renderer.material = lockedMaterial;
				else
					b.renderer.material = unlockedMaterial;
				b.locked = count > Progress;
				b.Init();	
				log(string.Format("Name:{0} count:{1} status:{2}", b.name, count, b.locked));
				count ++;
			}
		}
	}

	void DisableButtons()
	{
		foreach(Transform w in buttons)
		{
			ButtonCube b = w.GetComponent<ButtonCube>();
			if (b != null)
			{
				b.renderer.material = lockedMaterial;
				b.locked = true;
			}
		}
	}

	void BuildLevelSelection ()
	{

	}
}
