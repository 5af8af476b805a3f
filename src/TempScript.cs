/*
 * Loads scenes on request, including any named by a "LoadLevel" message received while the
 * component is enabled. When show is set, OnGUI draws a strip with the level text along the bottom
 * of the screen.
 */
using UnityEngine;

public class TempScript : MonoBehaviour {
	
	private bool show = false;
	private string level = string.Empty;
	
	private void OnEnable() {
		Messenger<string>.AddListener("LoadLevel", LoadLevel);
	}

	private void OnDisable() {
		Messenger<string>.RemoveListener("LoadLevel", LoadLevel);
	}

	private void OnGUI() {
		if (show)
			GUI.Box(new Rect(10, Screen.height-30, Screen.width-20, 20), level);
	}

	public void Print() {
		Debug.Log("Are you sure you want to exit?!");
	}
	
	public void LoadFirst() {
		Application.LoadLevel("Gravitron_01");
	}

	public void LoadSecond() {
		level = "Next level: Gravitron_02";
		show = true;
		Application.LoadLevel("Gravitron_02");
	}

	public void LoadThird() {
		level = "Next level: Gravitron_03";
		show = true;
		Application.LoadLevel("Gravitron_03");
	}

	public void GameOver() {
		// Physics.gravity is global and persists across scene loads, so it is set back to plain
		// downward gravity before the game-over scene.
		Physics.gravity = new Vector3(0, -9.8f, 0);
		Application.LoadLevel("GravitronGameOver");
	}

	private void LoadLevel(string name) {
		Application.LoadLevel(name);
	}
}
