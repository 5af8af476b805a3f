using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameFlowTests : GameTest
{
	/// <summary>
	/// Registers the build order, so index 3 is Gravitron_01, 4 Gravitron_02, 5 Gravitron_03, 6
	/// Gravitron_04, 7 Menus and 8 Gravitron_05, and returns a list that fills with each index as
	/// it starts loading.
	/// </summary>
	static List<int> Levels()
	{
		Engine.levels.AddRange(new[] { "Splash", "GravitronMainMenu", "GravitronGameOver", "Gravitron_01", "Gravitron_02", "Gravitron_03", "Gravitron_04", "Menus", "Gravitron_05" });
		var loads = new List<int>();
		Engine.LevelLoading += (i, n) => loads.Add(i);
		return loads;
	}

	/// <summary>
	/// Alpha of the fade overlay's GUITexture; a value above 0.4 means the screen is still covered
	/// mid-transition.
	/// </summary>
	static float Fade() { return GameObject.Find("iTween Camera Fade").guiTexture.color.a; }

	/// <summary>
	/// Minimal GUI with a Restart child (holding a MeshRenderer) switched off and a Damage texture,
	/// enough for the death and restart paths.
	/// </summary>
	static GUIMainObject Gui()
	{
		GUIMainObject gui = Obj("GUI").AddComponent<GUIMainObject>();
		gui.mouseRestart = Obj("Restart", default(Vector3), gui.transform).transform;
		Obj("Background", default(Vector3), gui.mouseRestart).AddComponent<MeshRenderer>();
		gui.mouseRestart.gameObject.SetActiveRecursively(false);
		Obj("Damage").AddComponent<GUITexture>();
		return gui;
	}

	/// <summary>
	/// The HUD children, the vignette and the options window stay active through one frame and are
	/// hidden only afterwards.
	/// </summary>
	static GUIMainObject PauseMenu()
	{
		GUIMainObject gui = Gui();
		gui.canPause = true;
		Transform hud = Obj("HUDCamera", default(Vector3), gui.transform).transform;
		GameObject menu = Obj("IngameMenu", default(Vector3), hud);
		Obj("MessageWindow", default(Vector3), hud);
		gui.vignette = Obj("Vignette");
		gui.Cursor.useCustomCursor = gui.Cursor.hideOnStart = true;
		GameObject options = Obj("Options");
		options.active = false;
		gui.options = options.AddComponent<Options>();
		gui.options.windowOptions = Obj("OptionsWindow");
		Frames(1);
		menu.active = gui.vignette.active = gui.options.windowOptions.active = false;
		return gui;
	}

	/// <summary>
	/// Positions after physics settle are compared by distance, 0.05 by default, not exactly.
	/// </summary>
	static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void J01_Save_Load_and_continue()
	{
		List<int> loads = Levels();
		// Only the load of index 4 gets a SpawnPoint, which is what records SavedLevel as 4 before
		// the main menu is loaded.
		Engine.LevelLoading += (i, n) => { if (i == 4) Obj("SpawnPoint").AddComponent<SpawnPoint>(); };
		Application.LoadLevel(4); Frames(2);
		Application.LoadLevel(1); Frames(1);
		// Reloading from storage proves the saved level was written out, not just held in memory.
		PlayerPrefs.Reload();
		Assert.Equal(4, PlayerPrefs.GetInt("SavedLevel"));
		Obj("Proxy").AddComponent<GameProxy>().SendMessage("Load");
		Run(0.9f);
		Assert.True(Fade() > 0.4f);
		Assert.Equal(1, Application.loadedLevel);
		Run(0.2f);
		Assert.Equal(4, Application.loadedLevel);
		PlayerPrefs.DeleteAll();
		Obj("Proxy").AddComponent<GameProxy>().SendMessage("Save");
		Assert.Equal(4, PlayerPrefs.GetInt("SavedLevel"));
		PlayerPrefs.DeleteAll();
		// With the prefs wiped there is no saved level, and the final expected load of 3 shows the
		// restart then falls back to Gravitron_01.
		Game.RestartLastLevel(); Run(1.1f);
		Assert.Equal(new[] { 4, 1, 4, 3 }, loads);
	}

	[Fact]
	public void J02_Level_loading()
	{
		List<int> loads = Levels();
		// Gravity starts sideways so the later check proves the level load restores the default
		// (0, -9.8, 0).
		Physics.gravity = new Vector3(9.8f, 0, 0);
		Game.LoadLevel(5); Run(0.9f);
		Assert.Empty(loads);
		Assert.True(Fade() > 0.4f);
		Run(0.2f);
		Assert.Equal(new Vector3(0, -9.8f, 0), Physics.gravity);
		Game.LoadLevel("Gravitron_02"); Run(1.1f);
		Game.LoadNext(); Run(1.1f);
		Game.RestartLevel(); Run(1.1f);
		Game.GameOver(); Run(1.1f);
		// GameOver and MainMenu both load 7 (Menus) and differ only in GameStats.menuId, 2 against
		// 0.
		Assert.Equal(2, GameStats.menuId);
		Game.MainMenu(); Run(1.1f);
		Assert.Equal(0, GameStats.menuId);

		Physics.gravity = Vector3.right;
		Obj("Scenes").AddComponent<SceneManager>();
		Messenger<string>.Invoke("LoadLevel", "GravitronMainMenu"); Frames(1);
		Assert.Equal(new Vector3(0, -9.8f, 0), Physics.gravity);
		Obj("Temp").AddComponent<TempScript>().LoadSecond(); Frames(1);
		Assert.Contains("Next level: Gravitron_02", GUI.texts);
		Obj("Temp").AddComponent<TempScript>();
		Messenger<string>.Invoke("LoadLevel", "Gravitron_03"); Frames(1);
		// Traced: 5 LoadLevel(5), 4 Gravitron_02, 5 LoadNext, 5 RestartLevel, 7 GameOver, 7
		// MainMenu, 1 GravitronMainMenu, 4 LoadSecond, 5 Gravitron_03.
		Assert.Equal(new[] { 5, 4, 5, 5, 7, 7, 1, 4, 5 }, loads);

		// Exit waits out the same fade: no quit at 0.9 s, quit requested by 1.1 s.
		Game.Exit(); Run(0.9f);
		Assert.False(Engine.quitRequested);
		Run(0.2f);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void J03_Checkpoints_and_difficulty()
	{
		Game.SetCheckpoint(1);
		Assert.Equal(1, Game.GetCheckpoint());
		Game.SetDifficulty(2);
		Assert.Equal(2, Game.GetDifficulty());
		// Changing the difficulty resets the stored checkpoint to 0.
		Assert.Equal(0, Game.GetCheckpoint());
		Game.SetDifficulty(0);

		Gui();
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Transform cp = Obj("Checkpoint1", new Vector3(5, 1.05f, 5)).transform;
		cp.rotation = Quaternion.Euler(0, 90, 0);
		SpawnPoint spawn = Object.FindObjectOfType<SpawnPoint>();
		// Index 0 is kept so the player respawns at checkpoint 1, the new transform turned 90
		// degrees about y.
		spawn.checkpoints = new[] { spawn.checkpoints[0], cp };
		Game.SetCheckpoint(1);
		player.SendMessage("OnHit", new HitInfo(100));
		Run(1f);
		// The respawn lands after the fade: still dead at 0.9 s, alive at 1.1 s, with input locked
		// for about another second.
		Game.RestartCheckpoint(); Run(0.9f);
		Assert.False(Game.IsPlayerAlive());
		Run(0.2f);
		Assert.True(Game.IsPlayerAlive());
		AssertNear(cp.position, player.transform.position);
		Assert.Equal(cp.forward, player.transform.forward);
		Assert.False(player.GetComponentInChildren<Weapon>().hidden);
		Assert.True(player.GetComponent<PlayerInputController>().locked);
		Run(1f);
		Assert.False(player.GetComponent<PlayerInputController>().locked);

		MouseLookLerp look = Camera.main.GetComponent<MouseLookLerp>();
		player.transform.rotation = Quaternion.Euler(0, 45, 0);
		look.SetAngles(10, 20);
		Game.SaveOrientation();
		look.SetAngles(0, 0);
		Game.SetGravity(Vector3.left);
		spawn.loadOrientation = true;
		// Orientation is restored only because loadOrientation is set, and the sideways gravity
		// set before the restart is back to straight down afterwards.
		Game.RestartCheckpoint(); Run(1.02f);
		AssertNear(new Vector3(0, 45, 0), player.transform.eulerAngles, 1f);
		Assert.Equal(new Vector2(10, 20), look.GetAngles());
		Assert.Equal(Vector3.down, Physics.gravity.normalized);
		// A player without a weapon object dies and restarts too.
		player.GetComponent<PlayerInputController>().weaponObject = null;
		player.SendMessage("OnHit", new HitInfo(100));
		Game.RestartCheckpoint(); Run(2.1f);
		Assert.True(Game.IsPlayerAlive() && !player.GetComponent<PlayerInputController>().locked);
	}

	[Fact]
	public void J04_Pause()
	{
		// One animation and one audio source are already inactive, to show that unpausing restores
		// only what the pause stopped.
		Animation running = Obj("Running").AddComponent<Animation>(), off = Obj("Off").AddComponent<Animation>();
		off.enabled = false;
		AudioSource music = Obj("Music").AddComponent<AudioSource>(), quiet = Obj("Quiet").AddComponent<AudioSource>();
		music.clip = quiet.clip = Clip("music", 10);
		music.Play();
		quiet.playOnAwake = false;
		int pauses = 0;
		Callback count = () => pauses++;
		Messenger.AddListener("Pause", count);
		Game.pause = true;
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Screen.lockCursor);
		Assert.False(running.enabled);
		Assert.False(music.isPlaying);
		Game.pause = false;
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Screen.lockCursor);
		// Animations come back only on the next frame, while timeScale and the cursor lock change
		// at once.
		Assert.False(running.enabled);
		Frames(1);
		Assert.True(running.enabled && music.isPlaying);
		Assert.False(off.enabled || quiet.isPlaying);
		// The Pause message fires on pausing and again on unpausing, hence 2.
		Assert.Equal(2, pauses);
		Messenger.RemoveListener("Pause", count);

		// Escape on the start's level: time stops, so W moves nothing, until Escape again.
		Level.Build(); Run(1.2f);
		GUIMainObject gui = GUIMainObject.Instance;
		GameObject menu = gui.guiScenes[0].gameObject, vignette = gui.vignette;
		Vector3 at = Game.player.transform.position;
		Press(KeyCode.Escape);
		Assert.True(Game.pause && menu.active && vignette.active);
		Assert.False(Screen.lockCursor);
		Input.SetKey(KeyCode.W, true); Run(0.5f);
		// With timeScale 0 holding W for half a second leaves the player exactly where it was.
		Assert.Equal(at, Game.player.transform.position);
		Input.SetKey(KeyCode.W, false);
		Press(KeyCode.Escape);
		Assert.False(Game.pause || menu.active || vignette.active);
		Assert.True(Screen.lockCursor);
		// The main menu chosen while paused loads after the fade, unpaused.
		Press(KeyCode.Escape);
		Game.MainMenu(); Run(1.1f);
		// Leaving for the main menu while paused still loads Menus (7) and leaves time running.
		Assert.Equal(7, Application.loadedLevel);
		Assert.False(Game.pause); Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J05_Spawn()
	{
		Levels();
		Application.LoadLevel(6); Frames(1);
		Box("Wall", new Vector3(-0.5f, 0, 0), new Vector3(1, 20, 20));
		Transform cp = Obj("Checkpoint", new Vector3(1.05f, 0, 0)).transform;
		// Rolling the checkpoint -90 degrees about z turns its down vector (0, -1, 0) into (-1, 0,
		// 0), which is the gravity expected below at 9.8.
		cp.rotation = Quaternion.Euler(0, 0, -90);
		SpawnPoint spawn = Obj("SpawnPoint").AddComponent<SpawnPoint>();
		spawn.startPoint = spawn.playerSpawn = true;
		spawn.checkpoints = new[] { cp };
		spawn.spawn = Level.PlayerPrefab();
		Frames(1);
		GameObject player = GameObject.Find("Player");
		Assert.Same(player, Game.player);
		AssertNear(cp.position, player.transform.position);
		AssertNear(new Vector3(-9.8f, 0, 0), Physics.gravity);
		// On index 6 the player starts without the gun and locked, and that level becomes the
		// saved level.
		Assert.True(player.GetComponentInChildren<Weapon>().hidden);
		Assert.False(player.GetComponent<PlayerLogic>().hasGun);
		Assert.True(player.GetComponent<PlayerInputController>().locked);
		Assert.Equal(6, PlayerPrefs.GetInt("SavedLevel"));
		Run(1.1f);
		Assert.False(player.GetComponent<PlayerInputController>().locked);
	}

	[Fact]
	public void J06_Settings()
	{
		Levels();
		PlayerPrefs.SetInt("ScreenWidth", 800); PlayerPrefs.SetInt("ScreenHeight", 600); PlayerPrefs.SetInt("Fullscreen", 1);
		PlayerPrefs.SetInt("Quality", 1); PlayerPrefs.SetFloat("Volume", 0.5f); PlayerPrefs.SetInt("Mute", 1);
		GameObject settings = Obj("Settings");
		settings.AddComponent<Settings>();
		Frames(1);
		Assert.Equal(new[] { 800, 600, 1 }, new[] { Screen.width, Screen.height, QualitySettings.GetQualityLevel() });
		Assert.True(Screen.fullScreen && Sound.mute);
		Assert.Equal(0.5f, Sound.volume);
		// Mute forces the listener volume to 0 while Sound.volume keeps the stored 0.5.
		Assert.Equal(0f, AudioListener.volume);
		Application.LoadLevel(3); Frames(1);
		Assert.True(settings != null);
		Screen.SetResolution(1024, 768, false); QualitySettings.SetQualityLevel(4); Sound.mute = false;
		Frames(1);
		Application.Quit();
		PlayerPrefs.Reload();
		// Quitting writes current values back to prefs: 1024, 768, windowed 0, quality 4, unmuted
		// 0, with volume left at 0.5.
		Assert.Equal(new[] { 1024, 768, 0, 4, 0 }, new[] { "ScreenWidth", "ScreenHeight", "Fullscreen", "Quality", "Mute" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Volume"));

		Settings.Reset(); Frames(1);
		// Reset defaults are 1280 by 720, quality 3, windowed, volume 1 and unmuted.
		Assert.Equal(new[] { 1280, 720, 3 }, new[] { Screen.width, Screen.height, QualitySettings.GetQualityLevel() });
		Assert.Equal(new[] { 1f, 1f }, new[] { Sound.volume, AudioListener.volume });
		Assert.False(Screen.fullScreen || Sound.mute);

		PlayerPrefs.SetInt("ScreenWidth", 640); PlayerPrefs.SetInt("ScreenHeight", 480); PlayerPrefs.SetInt("Quality", 0);
		Obj("Read").AddComponent<ReadSettings>(); Frames(1);
		Assert.Equal(new[] { 640, 480, 0 }, new[] { Screen.width, Screen.height, QualitySettings.GetQualityLevel() });
	}

	[Fact]
	public void Escape_pauses_only_with_canPause_and_closes_the_open_options_window()
	{
		GUIMainObject gui = PauseMenu();
		// With canPause off, Escape neither pauses nor shows the vignette.
		gui.canPause = false;
		Press(KeyCode.Escape);
		Assert.False(Game.pause || gui.vignette.active);
		Assert.Equal(1f, Time.timeScale);
		gui.canPause = true;
		gui.options.windowOptions.active = true;
		Press(KeyCode.Escape);
		// With the options window open, Escape both pauses and closes it, and shows the custom
		// cursor.
		Assert.True(Game.pause && gui.Cursor.cursor.gameObject.active);
		Assert.False(gui.options.windowOptions.active);
	}

	[Fact]
	public void SceneManager_keeps_gravity_for_game_levels_ignores_events_while_disabled_and_quits_on_ExitGame()
	{
		List<int> loads = Levels();
		SceneManager scenes = Obj("Scenes").AddComponent<SceneManager>();
		Object.DontDestroyOnLoad(scenes.gameObject);
		Physics.gravity = Vector3.right;
		Messenger<string>.Invoke("LoadLevel", "Gravitron_01"); Frames(1);
		// While disabled the SceneManager ignores the second LoadLevel, so only index 3 loads and
		// the sideways gravity it had set stays.
		scenes.enabled = false;
		Messenger<string>.Invoke("LoadLevel", "Gravitron_02"); Frames(1);
		Assert.Equal(new[] { 3 }, loads);
		Assert.Equal(Vector3.right, Physics.gravity);
		scenes.enabled = true;
		Messenger.Invoke("ExitGame");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void A_second_spawn_point_moves_the_existing_Player_and_locks_it_only_as_the_player_spawn()
	{
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		SpawnPoint second = Obj("SpawnPoint2").AddComponent<SpawnPoint>();
		second.startPoint = true;
		second.checkpoints = new[] { Obj("Checkpoint2", new Vector3(3, 1.05f, 0)).transform };
		second.spawn = Level.PlayerPrefab();
		Frames(1);
		// The second spawn point creates no second player; it moves the existing one and, not
		// being the player spawn, leaves input unlocked.
		Assert.Single(Object.FindObjectsOfType<PlayerLogic>());
		AssertNear(second.checkpoints[0].position, player.transform.position);
		Assert.False(player.GetComponent<PlayerInputController>().locked);
	}

	[Fact]
	public void Restart_above_difficulty_0_uses_the_first_checkpoint_and_ends_the_killing_zone()
	{
		Game.SetDifficulty(1);
		Gui();
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		SpawnPoint spawn = Object.FindObjectOfType<SpawnPoint>();
		spawn.checkpoints = new[] { spawn.checkpoints[0], Obj("Checkpoint1", new Vector3(8, 1.05f, 0)).transform };
		Game.SetCheckpoint(1);
		DamageTrigger zone = Box("Gas", new Vector3(0, 1, 0), new Vector3(4, 4, 4), true).AddComponent<DamageTrigger>();
		// Damage 60 starts after a 0.1 s delay and repeats every 0.3 s, so the player is dead
		// within the first second, with fog switched on.
		zone.delay = 0.1f; zone.period = 0.3f; zone.damage = 60; zone.triggerFog.fog = true;
		Run(1f);
		Assert.False(Game.IsPlayerAlive());
		Assert.True(RenderSettings.fog);
		// Above difficulty 0 the restart ignores checkpoint 1, respawns at checkpoint 0, stores 0
		// and turns the zone's fog off.
		Game.RestartCheckpoint(); Run(3f);
		Assert.True(Game.IsPlayerAlive());
		Assert.False(RenderSettings.fog);
		AssertNear(spawn.checkpoints[0].position, player.transform.position);
		Assert.Equal(0, PlayerPrefs.GetInt("Checkpoint"));
	}
}
