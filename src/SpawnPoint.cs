using UnityEngine;
using System.Collections;

public class SpawnPoint : MonoBehaviour {
	
	public bool startPoint;
	public bool playerSpawn;
	public bool showPlayerWeapon;
	
	public GameObject weaponPrefab;
	
	public GameObject spawn;
	
	public Transform[] checkpoints;
	
	public bool loadOrientation = false;
	
	void OnDrawGizmos(){
		Gizmos.DrawIcon (transform.position, "SpawnPoint.tif");
	}
	
	void Start(){
		
		// Every scene with a spawn point records itself as the saved level on start.
		Game.level = Application.loadedLevel;
		Game.Save ();
		
		if(startPoint){
			
			Fader.FadeIn();
			
			// First, see if there is already a player gameobject in the world
			GameObject player = GameObject.Find("Player");
			
			// If one doesn't exist...
			if(player == null){
				// Instantiate it.
				player = Instantiate(spawn) as GameObject;
				// The copy is named "Player(Clone)"; the game finds its player by the name "Player".
				player.name = "Player";
			}
			
			// A fresh level start resets to the first checkpoint and stores the starting
			// orientation.
			Game.SetCheckpoint(0);
			Game.SaveOrientation();
			
			int i = 0;
			player.transform.position = checkpoints[i].position;
			player.transform.rotation = checkpoints[i].rotation;
			
			// Gravity points opposite the checkpoint's up, so the player stands on whatever
			// surface it faces.
			Game.SetGravity( -checkpoints[i].up );
			
			// If this spawn point is meant to create the player gameobject, do it.
			if(playerSpawn){
				// The player reference is only updated when this point is marked as the player
				// spawn.
				Game.player = player;
				if(player.GetComponent<PlayerInputController>().weaponObject != null){
					if(showPlayerWeapon){
						player.GetComponent<PlayerInputController>().weaponObject.SendMessage("ShowWeaponImmediate");
						player.GetComponent<PlayerLogic>().hasGun = true;
					}else{
						player.GetComponent<PlayerInputController>().weaponObject.SendMessage("HideWeaponImmediate");
						player.GetComponent<PlayerLogic>().hasGun = false;
					}
			
				}
				player.GetComponent<PlayerInputController>().locked = true;
				// Input stays locked for one second while the screen fades in.
				StartCoroutine ("ReleasePlayer", 1f);
			}
			
		}
		
	}
	
	public void Restart(){
		StartCoroutine (RestartCoroutine ());
	}
	
	IEnumerator RestartCoroutine(){
		
		// Waits one second behind the fade so the reset is hidden from view.
		Fader.FadeOut();
		
		yield return new WaitForSeconds(1);
		
		// GetCheckpoint returns 0 on higher difficulties, so the checkpoint is stored again as
		// that value.
		int i = Game.GetCheckpoint();
		Game.SetCheckpoint ( i );
		if(loadOrientation == true){
			Game.LoadOrientation();
		}else{
			PlayerOrientation.SetBy( checkpoints [i] );
		}
		
		// Only a player with a gun gets it shown again, as the start shows it only with showPlayerWeapon.
		if(Game.player.GetComponent<PlayerInputController>().weaponObject != null && Game.player.GetComponent<PlayerLogic>().hasGun){
			Game.player.GetComponent<PlayerInputController>().weaponObject.SendMessage("ShowWeaponImmediate");
		}
		Game.player.GetComponent<PlayerLogic>().Revive();
		Game.player.GetComponent<PhysicalWalker>().platformControl.Reset();
		
		
		// Do the killer's OnExit trigger
		if(Game.killer != null){
			// Lets the object that killed the player undo its trigger state, e.g. release a hold.
			Game.killer.SendMessage( "OnExit", Game.player.transform, SendMessageOptions.DontRequireReceiver );
		}
		
		// Orientation is applied a second time after revive and platform reset, which may have
		// changed it.
		if(loadOrientation == true){
			Game.LoadOrientation();
		}else{
			PlayerOrientation.SetBy( checkpoints [i] );
		}
		
		Fader.FadeIn();
		Sound.FadeMusicIn();
		
		StartCoroutine ("ReleasePlayer", 1f);
	}
	
	IEnumerator ReleasePlayer( float time ){
		yield return new WaitForSeconds( time );
		Game.player.GetComponent<PlayerInputController>().PlayerLock( false );
	}
	
	
}
