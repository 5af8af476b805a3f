/*
 * While enabled, loads scenes by name on the Messenger event "LoadLevel" and quits on "ExitGame".
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	private void OnEnable () {
		Messenger<string>.AddListener("LoadLevel", new Callback<string>(LoadLevel));
		Messenger.AddListener ("ExitGame", new Callback (ExitGame));
	}

	private void OnDisable () {
		Messenger<string>.RemoveListener("LoadLevel", new Callback<string>(LoadLevel));
		Messenger.RemoveListener ("ExitGame", new Callback (ExitGame));
	}
	
	private void ExitGame () {
		Application.Quit();
	}

	private void LoadLevel ( string name ) {
		// The two named menu scenes get standard downward gravity of 9.8 on y, undoing any change
		// made during play.
		if(name == "GravitronMainMenu" || name == "GravitronGameOver"){
			Physics.gravity = new Vector3(0, -9.8f, 0);
		}
		Application.LoadLevel( name );
	}
	
	private void LoadLevel ( int index ) {
		// Scene indices 1 and 2 reset gravity through Game rather than setting it directly.
		if(index == 1 || index == 2){
			Game.ResetGravity();
		}
		Application.LoadLevel( index );
	}
	
	private void LoadMainMenu () {
		Debug.Log ("main menu loading...");
		LoadLevel( "GravitronMainMenu" );
	}
	
	private void RestartLevel () {
		Game.RestartLevel();
	}

}
