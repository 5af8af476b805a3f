/*
 * Switches between menu scenes with a screen fade. The current scene fades out, is sent Disable
 * and deactivated, then the new scene is activated, faded in and sent Enable a second later.
 */
using UnityEngine;
using System.Collections;

public class MenusManager : UnityBehaviour
{
	public Transform[] scenes = new Transform[0];
	Transform current;

	void Start ()
	{
		Fader.FadeIn();
		int menu = GameStats.menuId;
		// Within the first ten seconds after launch, the first menu is shown instead of the
		// remembered one.
		if (Time.realtimeSinceStartup < 10)
		{
			menu = 0;
		}
		
		SetScene(menu);
	}

	public void SetScene(int id)
	{
		StartCoroutine(SetSceneCoroutine(id));
	}

	IEnumerator SetSceneCoroutine(int id)
	{
		if (current != null)
		{
			Fader.FadeOut();

			yield return new WaitForSeconds(1);
			current.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
			current.gameObject.SetInactive();
		}
		else
		{
			// Close all
			foreach (Transform s in scenes)
			{
				s.gameObject.SetInactive();
			}
		}
		
		// An id outside the array closes the current scene and shows none.
		if (id >= 0 && id < scenes.Length)
		{
			GameStats.menuId = id;
			GameObject scene = scenes[id].gameObject;
			scene.gameObject.SetActive();
			Fader.FadeIn();
			yield return new WaitForSeconds(1);
			scene.SendMessage("Enable", SendMessageOptions.DontRequireReceiver);
			
			current = scene.transform;
		}
	}
	
	void Update ()
	{
		if (debug == false)
			return;
		
		if (Input.GetKeyUp(KeyCode.Alpha1))
		{
			SetScene(0);
		}
		
		if (Input.GetKeyUp(KeyCode.Alpha2))
		{
			SetScene(1);
		}

		if (Input.GetKeyUp(KeyCode.Alpha3))
		{
			SetScene(2);
		}
	}
}
