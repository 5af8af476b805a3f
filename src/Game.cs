/*
 * Central static access point for the game: caches the player and GUI objects, runs pause, level
 * loading and quitting as coroutines on the Singleton<Game> instance, and keeps save data,
 * checkpoint and difficulty in PlayerPrefs. Pause freezes Time.timeScale, so the instance's Update
 * measures an unscaled frame time for code that must keep running while paused. Level changes
 * share one sequence: unpause, fade the screen out, wait one second, reset gravity, then load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


static class Layers {
	public static int Default;
	public static int Ignore = 2;
	public static int Weapon = 8;
	public static int Gui = 9;
}


public class Game : Singleton<Game> {
	
	// create a static member to store the player object
	private static GameObject _player;
	/// <summary>
	/// Looked up by the name "Player" only when the cache is empty or the cached object was
	/// destroyed; SpawnPoint renames its spawned copy to match.
	/// </summary>
	public static GameObject player {
		get{
			if(_player == null){
				_player = GameObject.Find ("Player");
			}
			return _player;
		}
		set{
			_player = value;
		}
	}
	
	public static GameObject killer;
	
	// static member to store the gui object
	private static GUIMainObject _gui;
	public static GUIMainObject GUI {
		
		get {
			if(_gui == null) {
				// Same lazy lookup: the first GUIMainObject in the scene, fetched again after a
				// scene change destroys the cached one.
				_gui = ((GUIMainObject)GameObject.FindObjectOfType(typeof(GUIMainObject)));
			}
			return _gui;
		}
		set {
			_gui = value;
		}
	}
	
	public static int level = -1;
	
	public static float deltaTime {
		get {
			// Reads the instance's real-time frame delta, which stays non-zero while timeScale is
			// 0.
			return Singleton<Game>.Instance._deltaTime;
		}
	}
	
	
	
	
	
	
	// pause state handler
	private static bool _pause;
	
	private List<Animation> animationComponents = new List<Animation>();
	private List<AudioSource> audioSourceComponents = new List<AudioSource>();
	
	
	public static bool pause {
		get {
			return _pause;
		}
		// StartCoroutine runs the coroutine up to its first yield immediately, so a pause takes
		// effect within this call; _pause is updated only afterwards.
		set {
			// Execute in the singleton's namespace so coroutines are started in the right instance, since this method is static itself.
			Singleton<Game>.Instance.StartCoroutine("Pause", value);
			_pause = value;
		}
	}
	
	public static void Pause () {
		pause = true;	
	}
	
	public static void Unpause () {
		pause = false;	
	}
	
	/// <summary>
	/// Pausing records only the Animations that were enabled and the AudioSources that were
	/// playing, so unpausing restores exactly those and leaves ones that were already off alone.
	/// </summary>
	private IEnumerator Pause ( bool pause ) {
		
		// lock and unlock the camera
		Time.timeScale = pause ? 0 : 1;
		Screen.lockCursor = !pause;
		
		Messenger.Invoke("Pause");
		
		if(pause){
			Object[] objects =  Object.FindObjectsOfType (typeof (Animation));
			animationComponents = new List<Animation>();
			foreach (Object o in objects)
			{
				Animation anim = (Animation) o;
				if(anim != null)
				{
					if(anim.enabled){
						animationComponents.Add(anim);
						anim.enabled = false;
					}
				}
			}
	
			objects =  Object.FindObjectsOfType (typeof (AudioSource));
			audioSourceComponents = new List<AudioSource>();
			foreach (Object o in objects)
			{
				AudioSource source = (AudioSource) o;
				if(source != null)
				{
					if(source.enabled && source.isPlaying){
						audioSourceComponents.Add(source);
						source.Pause();
					}
				}
			}
		}else{
			// Waits one frame after timeScale returns to 1 before restoring animations and audio.
			yield return(0);
			foreach(Animation anim in animationComponents)
			{
				anim.enabled = true;
			}
			
			foreach(AudioSource source in audioSourceComponents)
			{
				source.Play();
			}
			
			animationComponents.Clear();
			audioSourceComponents.Clear();			
			
		}
	}
	
	public static GameObject SpawnPlayer (Transform spawnPoint, GameObject playerPrefab) {
		
		// Also replaces the cached player, so later player lookups return this instance.
		_player = Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
		
		return _player;
	}
	
  
	#region Delta Time
    /// <summary>
    /// The first frame's delta is measured from a lastFrameTime of 0, so it equals the whole time
    /// since startup.
    /// </summary>
    void Update () {
        currentFrameTime = Time.realtimeSinceStartup;
        _deltaTime = (currentFrameTime - lastFrameTime);
        lastFrameTime = currentFrameTime;
    }
	
	
    float lastFrameTime;
    float currentFrameTime;
    float _deltaTime;
	#endregion
    
	public static void LockPlayer ( bool doLock ){
		player.GetComponent<PlayerInputController>().PlayerLock( doLock );
	}
	
	public static bool IsPlayerAlive(){
		return player.GetComponent<PlayerLogic>().IsAlive();
	}
	
	public static bool IsAlive (GameObject player){
		return player.GetComponent<PlayerLogic>().IsAlive();
	}
	
	public static void LoadLevel(int mylevel){
		Singleton<Game>.Instance.StartCoroutine (LoadLevelCoroutine(mylevel));
	}
	
	public static void LoadLevel (string mylevel){
		Singleton<Game>.Instance.StartCoroutine (LoadLevelCoroutine(mylevel));
	}
	
	public static void Save(){
		// Stores the scene index; Load and RestartLastLevel read it back, defaulting to index 3
		// when nothing was saved.
		PlayerPrefs.SetInt("SavedLevel", Application.loadedLevel);
	}
	
	public static void Load() {
		LoadLevel( PlayerPrefs.GetInt("SavedLevel", 3) );
	}
	
	public static void RestartLastLevel () {
		LoadLevel( PlayerPrefs.GetInt("SavedLevel", 3) );
	}
	
	public static void RestartLevel () {
		LoadLevel( Application.loadedLevel );
	}
	
	public static void LoadNext () {
		LoadLevel( Application.loadedLevel+1 );
	}
	
	
	public static int GetLastLevelId (){
		return PlayerPrefs.GetInt("SavedLevel", 3);
	}
	
	public static void MainMenu () {
		// GameStats.menuId, 0 here and 2 in GameOver, is what distinguishes these two calls that
		// both load scene 7.
		GameStats.menuId = 0;
		LoadLevel(7);
		Sound.FadeMusicIn();
	}
	
	public static void GameOver () {
		GameStats.menuId = 2;
		LoadLevel(7);
	}
	
	public static void Exit () {
		GameStats.menuId = 0;
		Singleton<Game>.Instance.StartCoroutine (ExitGameCoroutine());
	}
	
	
	public static int checkpointId = 0;
	
	public static void SetCheckpoint ( int checkpoint ) {
		PlayerPrefs.SetInt("Checkpoint", checkpoint);
	}
	
	public static int GetCheckpoint () {
		// Only difficulty below 1, the default 0, resumes from the saved checkpoint; higher
		// difficulties always restart at checkpoint 0.
		if(GetDifficulty() < 1) {
			return PlayerPrefs.GetInt("Checkpoint", 0);
		}else {
			return 0;
		}
		
	}
	
	public static void SaveOrientation () {
		PlayerOrientation.Save();
	}
	
	public static void LoadOrientation () {
		PlayerOrientation.Orient();
	}
	
	public static void RestartCheckpoint () {
		
		SpawnPoint sp = (SpawnPoint) FindObjectOfType (typeof(SpawnPoint));
		if(sp != null){
			sp.Restart();
		}
		
	}
	
	public static void SetGravity ( Vector3 direction ) {
		GravitySurface.SetGravity ( direction );
	}
	
	public static void ResetGravity () {
		GravitySurface.ResetGravity();
	}
	
	public void DefaultGravity () {
		ResetGravity();
	}
	
	// helper method to convert a list of params to a hashtable
    public static Hashtable Hash (params object[] args) {
        
        // Keys and values alternate and an odd trailing argument is dropped: for 5 arguments
        // hashSize is (5 - 1) / 2 = 2, giving pairs (0,1) and (2,3). A repeated key makes
        // Hashtable.Add throw.
        int hashSize = (args.Length-args.Length%2)/2;
        Hashtable mymap = new Hashtable(hashSize);
        
        for (int i = 0; i < hashSize; i++) {
            mymap.Add(args[i*2], args[i*2+1]);
        }
        
        return mymap;
    }
    
	
	public static bool gui = false;
	
	// Coroutines
    private static IEnumerator LoadLevelCoroutine(int mylevel){
		
		// A paused game is resumed first: the wait runs on scaled time, and the new level starts unpaused.
		if(pause) pause = false;
		Fader.FadeOut();
		
		// The one-second wait matches the duration of Fader.FadeOut's camera fade.
		yield return new WaitForSeconds(1);
		
		ResetGravity ();
		
		Application.LoadLevel(mylevel);
    }
	
	private static IEnumerator LoadLevelCoroutine(string mylevel){
		
		if(pause) pause = false;
		Fader.FadeOut();	
		
		yield return new WaitForSeconds(1);
		
		ResetGravity ();
		
		Application.LoadLevel(mylevel);
		
	}
	
	/// <summary>
	/// Same fade-and-wait sequence as a level load, ending in Application.Quit instead.
	/// </summary>
	private static IEnumerator ExitGameCoroutine(){
		
		if(pause) pause = false;
		Fader.FadeOut();	
		
		yield return new WaitForSeconds(1);
		
		Application.Quit ();
		
	}
	
	public static bool IsMobilePlayer () {
		return Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.Android;
	}
	
	public static bool IsDesktopPlayer () {
		return Application.platform == RuntimePlatform.WindowsPlayer || 
				Application.platform == RuntimePlatform.OSXPlayer || 
				Application.platform == RuntimePlatform.LinuxPlayer;
	}
	
	
	public static bool IsWebPlayer () {
		return Application.platform == RuntimePlatform.FlashPlayer || 
				Application.platform == RuntimePlatform.WindowsWebPlayer || 
				Application.platform == RuntimePlatform.OSXWebPlayer ||
				Application.platform == RuntimePlatform.NaCl;
	}
	
	public static bool IsConsolePlayer () {
		return Application.platform == RuntimePlatform.PS3 || 
				Application.platform == RuntimePlatform.WiiPlayer || 
				Application.platform == RuntimePlatform.XBOX360;
	}
	
	public static bool IsEditorPlayer () {
		return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor;
	}
	
	public static void ShowMessage ( string message ) {
		GUIMainObject.PopupMessage ( message );
	}
	
	static int screenNumber = 0;
	public static void Screenshot (int size) {
		// Files are named Screenshot00, Screenshot01 and so on inside the data folder; the counter
		// starts at 0 on each run, and size is passed as CaptureScreenshot's supersize factor.
		Application.CaptureScreenshot(Application.dataPath + "/Screenshot"+screenNumber.ToString("D2")+".png", size);
		screenNumber++;
	}
	
	public static void SetDifficulty ( int level ) {
		PlayerPrefs.SetInt("Difficulty", level);
	}
	
	public static int GetDifficulty () {
		return PlayerPrefs.GetInt("Difficulty", 0);
	}
	
}
