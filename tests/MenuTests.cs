/*
 * Drives the menu scripts with simulated mouse input and frame steps, then checks what they show
 * and apply. Small builders make boxes with button, slider and toggle components wired to listener
 * calls. Point, ClickOn and Drag move the simulated mouse and advance frames so the GUI hover,
 * press and release logic runs. The world-space options menu, the immediate-mode options window,
 * the scene manager with its camera fade, and the level buttons each get a main-path test and an
 * edge-case test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static Listener Call(GameObject to, string method, int arg = 0)
	{
		// A null target means a static method path such as GameStats.SetMenu, which receives arg
		// as an int argument. An object target gets its method called with no argument, so arg is
		// unused there.
		return new Listener { listener = to, method = method, argument = to == null ? Listener.Argument.aInt : Listener.Argument.aNone, intArgument = arg };
	}

	/// <summary>
	/// Builds a 0.8-unit box at depth 10, in front of the camera set up by Gui, so pointing the
	/// mouse at (x, y) hits it. Without a click listener the button has no receivers.
	/// </summary>
	static T Button<T>(string name, float x, float y, Listener click = null, Transform parent = null) where T : GUIButtonBase
	{
		GameObject go = Box(name, new Vector3(x, y, 10), Vector3.one * 0.8f);
		// Parenting under the accept window lets that button hide and show with the window.
		go.transform.parent = parent;
		T b = go.AddComponent<T>();
		if (click != null) b.onClick.receivers = new[] { click };
		return b;
	}

	/// <summary>
	/// The track runs from x = -1 to x = 1, and the tests expect the handle at -1 + Value × 2; for
	/// example, Value 0.75 puts it at x = 0.5.
	/// </summary>
	static GUISliderBase Slider(string name, float y)
	{
		GUISliderBase s = Button<GUISliderBase>(name, 0, y);
		s.startPosition = Obj(name + "Start", new Vector3(-1, y, 10)).transform;
		s.endPosition = Obj(name + "End", new Vector3(1, y, 10)).transform;
		s.scale = 0.01f;
		return s;
	}

	static GUIToggleBase Toggle(string name, float x, float y)
	{
		GUIToggleBase t = Button<GUIToggleBase>(name, x, y);
		// The check mark sits half a unit nearer the camera than the toggle box, and its renderer
		// is what the tests read to see the checked state.
		t.checker = Obj(name + "Check", new Vector3(x, y, 9.5f)).transform;
		t.checker.gameObject.AddComponent<MeshRenderer>();
		return t;
	}

	static void Point(Component c)
	{
		// The mouse is moved to the component's screen position and one frame runs, so hover logic
		// sees it before anything else happens.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(c.transform.position));
		Frames();
	}

	static void ClickOn(Component c) { Point(c); Click(); }

	static void Drag(Component c, float dx)
	{
		// A press, a move of dx pixels over two frames, then a release, because a slider follows
		// the mouse only while the button is held.
		Point(c);
		Input.SetMouseButton(0, true); Frames();
		Input.SetMousePosition(Input.mousePosition + new Vector3(dx, 0, 0)); Frames(2);
		Input.SetMouseButton(0, false); Frames();
	}

	static GUIMainObject Gui()
	{
		// The camera sits at the origin looking down +z, so everything built at depth 10 is on
		// screen. The hover and press colours and sounds come from this GUI object.
		MainCamera(Vector3.zero, Vector3.forward);
		GUIMainObject gui = Obj("GUI").AddComponent<GUIMainObject>();
		gui.overSound = Clip("over", 0.3f); gui.downSound = Clip("down", 0.3f);
		gui.ButtonColorOver = Color.yellow; gui.ButtonColorDown = Color.red;
		return gui;
	}

	static TextMesh Text(string name, GameObject parent)
	{
		return Obj(name, default(Vector3), parent.transform).AddComponent<TextMesh>();
	}

	// The options menu as a scene holds it: option buttons and sliders in front of the camera, the accept window aside.
	Options OptionsMenu(out GUIButtonBase[] buttons)
	{
		GameObject win = Obj("WindowOptions"), accept = Obj("WindowAccept");
		Options o = Obj("Options").AddComponent<Options>();
		GameObject go = o.gameObject;
		o.windowOptions = win; o.windowAccept = accept;
		o.resolutionText = Text("Resolution", win); o.qualityText = Text("Quality", win);
		o.difficultyText = Text("Difficulty", win); o.countdown = Text("Countdown", accept);
		o.volumeSlider = Slider("Volume", 2); o.sensitivitySlider = Slider("Sensitivity", 3);
		o.fullscreenToggle = Toggle("Fullscreen", -3, 0); o.muteToggle = Toggle("Mute", -3, -1);
		buttons = new GUIButtonBase[] {
			Button<GUIButtonBase>("NextRes", 0, 0, Call(go, "NextResolution")),
			Button<GUIButtonBase>("PrevRes", 1, 0, Call(go, "PreviousResolution")),
			Button<GUIButtonBase>("NextQuality", 2, 0, Call(go, "NextQuality")),
			Button<GUIButtonBase>("PrevDifficulty", 3, 0, Call(go, "PreviousDifficulty")),
			Button<GUIButtonBase>("Apply", 0, -2, Call(go, "ApplySettings")),
			Button<GUIButtonBase>("Accept", 0, -4, Call(go, "AcceptSettings"), accept.transform),
		};
		// The accept window starts hidden, because the menu shows it only after Apply. The two
		// frames let the components start before any assertion.
		accept.SetActiveRecursively(false);
		Frames(2);
		return o;
	}

	[Fact]
	public void J07_Options_cycle_drag_toggle_apply_and_accept()
	{
		GUIMainObject gui = Gui();
		Options o = OptionsMenu(out GUIButtonBase[] b);
		// SetMenu 5 marks that the accept listener ran, which is checked through GameStats.menuId
		// at the end.
		o.onAccept.receivers = new[] { Call(null, "GameStats.SetMenu", 5) };
		Assert.Equal(new[] { "1280.720", "Good", "Easy" }, new[] { o.resolutionText.text, o.qualityText.text, o.difficultyText.text });

		// Hover turns the button yellow and plays the over sound, and pressing turns it red.
		// Releasing over it restores white and fires NextResolution.
		Point(b[0]);
		Assert.Equal(Color.yellow, b[0].renderer.material.color);
		Assert.True(gui.audio.isPlaying);
		Input.SetMouseButton(0, true); Frames();
		Assert.Equal(Color.red, b[0].renderer.material.color);
		Input.SetMouseButton(0, false); Frames();
		Assert.Equal(Color.white, b[0].renderer.material.color);
		Assert.Equal("1920.1080", o.resolutionText.text);
		// From 1920.1080 the next resolution wraps round to 640.480, and PreviousResolution steps
		// back again.
		ClickOn(b[0]);
		Assert.Equal("640.480", o.resolutionText.text);
		ClickOn(b[1]);
		// Three NextQuality clicks from Good end on Fastest, and one PreviousDifficulty from Easy
		// wraps round to Hard.
		for (int i = 0; i < 3; i++) ClickOn(b[2]);
		ClickOn(b[3]);
		Assert.Equal(new[] { "1920.1080", "Fastest", "Hard" }, new[] { o.resolutionText.text, o.qualityText.text, o.difficultyText.text });

		Drag(o.volumeSlider, -50);
		Drag(o.sensitivitySlider, 20);
		Assert.Equal(0.75f, o.volumeSlider.Value, 3);
		Assert.Equal(0.4f, o.sensitivitySlider.Value, 3);
		// The volume track puts 0.75 at x = -1 + 0.75 × 2 = 0.5.
		Assert.Equal(0.5f, o.volumeSlider.transform.position.x, 3);
		ClickOn(o.muteToggle); ClickOn(o.fullscreenToggle);
		Assert.True(o.muteToggle.Value && o.muteToggle.checker.renderer.enabled && o.fullscreenToggle.Value);

		// Apply sets the engine state at once: Hard is stored as difficulty 2 and Fastest as
		// quality level 0.
		ClickOn(b[4]);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.True(Sound.mute);
		Assert.Equal(0.75f, Sound.volume, 3);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("sensitivity"), 3);
		Assert.Equal(2, Game.GetDifficulty());
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		Frames();
		Assert.True(o.windowAccept.active);
		Run(3.2f);
		// At 3.2 seconds into the accept window the countdown reads 7.
		Assert.Equal("7", o.countdown.text);
		ClickOn(b[5]);
		Run(10);
		Assert.False(o.windowAccept.active);
		// Only acceptance writes the screen, quality and sound settings to PlayerPrefs, with
		// booleans stored as 1 or 0.
		Assert.Equal(new[] { 1920, 1080, 1, 0, 1 }, new[] { Screen.width, PlayerPrefs.GetInt("ScreenHeight"), PlayerPrefs.GetInt("Fullscreen"), PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("Mute") });
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Volume"), 3);
		Assert.Equal(5, GameStats.menuId);
		// A later unaccepted change goes back to the accepted screen.
		ClickOn(b[0]); ClickOn(b[4]);
		// Without acceptance, the screen goes back after the countdown to the last accepted mode,
		// 1920 × 1080 fullscreen, not to the starting one.
		Run(10.5f);
		Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void Options_unaccepted_screen_change_is_restored_each_time()
	{
		Gui();
		Options o = OptionsMenu(out GUIButtonBase[] b);
		o.onRestore.receivers = new[] { Call(null, "GameStats.SetMenu", 4) };
		// The loop runs twice to check that the restore timer and window states start over each
		// time.
		for (int i = 0; i < 2; i++)
		{
			ClickOn(b[0]);
			ClickOn(b[4]);
			// The options window is hidden here to check that the restore shows it again.
			o.windowOptions.SetActiveRecursively(false);
			// At 9.5 seconds the unaccepted mode still holds, and by 10.5 seconds the screen is
			// back at 1280 × 720.
			Run(9.5f);
			Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
			Run(1);
			Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
			Assert.True(o.windowOptions.active && !o.windowAccept.active);
			Assert.Equal("1280.720", o.resolutionText.text);
		}
		Assert.Equal(4, GameStats.menuId);
		// Nothing was accepted, so no screen size was saved.
		Assert.False(PlayerPrefs.HasKey("ScreenWidth"));
	}

	static void ClickGui(GUI.Drawn control)
	{
		// GUI rectangles count y from the top and mouse positions count from the bottom, hence the
		// flip with Screen.height.
		Input.SetMousePosition(new Vector3(control.rect.center.x, Screen.height - control.rect.center.y, 0));
		Click(); Frames();
	}

	static GUI.Drawn Drawn(string kind, int index, Texture image = null)
	{
		// This picks the index-th drawn control of a kind, optionally only those using a given
		// texture. Arrow buttons are counted per texture, so Button 0 with arrowLeft is the first
		// left arrow drawn.
		return GUI.drawn.Where(d => d.kind == kind && (image == null || d.image == image)).ElementAt(index);
	}

	static OptionsScript OptionsWindow()
	{
		OptionsScript w = Obj("OptionsWindow").AddComponent<OptionsScript>();
		w.arrowLeft = new Texture2D(40, 40); w.arrowRight = new Texture2D(40, 40);
		w.windowRect = new Rect(0, 0, 540, 440);
		// The rows are 72 high with 4-pixel gaps, starting at y = 0, 76, 152, 228 and 304.
		w.resolutionRect = new Rect(0, 0, 540, 72); w.qualityRect = new Rect(0, 76, 540, 72);
		w.fullscreenRect = new Rect(0, 152, 540, 72); w.soundRect = new Rect(0, 228, 540, 72);
		w.muteRect = new Rect(0, 304, 540, 72);
		Frames(2);
		return w;
	}

	[Fact]
	public void J08_Options_window_arrows_toggles_ok_and_cancel()
	{
		OptionsScript w = OptionsWindow();
		Assert.Equal(new[] { "Resolution", "1920 x 1080", "Quality", "Good", "Fullscreen", "Sound volume", "100", "Mute", "ok", "cancel" },
			GUI.drawn.Where(d => d.text != "").Select(d => d.text));
		// The 540-wide window is centred horizontally on the 1280-wide screen: (1280 − 540) / 2 =
		// 370.
		Assert.Equal(new Rect(370, 256, 540, 440), Drawn("Window", 0).rect);
		// Two left clicks on the resolution row step down from 1920 x 1080 to 1024 x 768. The
		// second right arrow raises quality from Good to Beautiful, and the third left arrow
		// lowers the volume from 100 to 090.
		ClickGui(Drawn("Button", 0, w.arrowLeft));
		ClickGui(Drawn("Button", 0, w.arrowLeft));
		ClickGui(Drawn("Button", 1, w.arrowRight));
		ClickGui(Drawn("Button", 2, w.arrowLeft));
		ClickGui(Drawn("Toggle", 0));
		ClickGui(Drawn("Toggle", 1));
		Assert.Equal(new[] { "1024 x 768", "Beautiful", "090" }, GUI.drawn.Where(d => d.kind == "Label").Select(d => d.text));
		Assert.True(Drawn("Toggle", 0).on && Drawn("Toggle", 1).on);
		// Choices stay pending until ok is clicked, so the screen is still 1280 wide.
		Assert.Equal(1280, Screen.width);
		ClickGui(GUI.drawn.First(d => d.text == "ok"));
		Assert.Equal(new[] { 1024, 768, 4 }, new[] { Screen.width, Screen.height, QualitySettings.GetQualityLevel() });
		Assert.True(Screen.fullScreen && Sound.mute);
		Assert.Equal(0.9f, Sound.volume, 3);
		ClickGui(GUI.drawn.First(d => d.text == "cancel"));
		// Cancel disables the component, after which it draws nothing.
		Assert.False(w.enabled);
		Assert.Empty(GUI.drawn);
		// Reopened in fullscreen, it shows the mode that is set.
		w.enabled = true; Frames();
		Assert.Equal("1024 x 768", GUI.drawn.First(d => d.kind == "Label").text);
	}

	/// <summary>
	/// Reads the alpha of the full-screen fade texture, found by name; 0 means the view is clear.
	/// </summary>
	static float Overlay() { return GameObject.Find("iTween Camera Fade").guiTexture.color.a; }

	static EnableTrigger[] MenuScenes(out MenusManager menus)
	{
		var scenes = new[] { "Main", "Start", "Options" }.Select(n => Obj(n).AddComponent<EnableTrigger>()).ToArray();
		// The scene triggers start disabled, and the manager enables the one it shows.
		foreach (EnableTrigger e in scenes) e.enabled = false;
		menus = Obj("Menus").AddComponent<MenusManager>();
		menus.scenes = scenes.Select(e => e.transform).ToArray();
		return scenes;
	}

	[Fact]
	public void J09_Menus_scenes_moves_continue_and_level_locks()
	{
		// The first ten seconds are run out first, because the last test shows that a menuId
		// stored before then is ignored and reset to 0.
		Run(10.1f);
		GameStats.menuId = 1;
		PlayerPrefs.SetInt("SavedLevel", 5);
		EnableTrigger[] s = MenuScenes(out MenusManager menus);
		Run(1.1f);
		Assert.Equal(new[] { false, true, false }, s.Select(e => e.gameObject.active));
		Assert.True(s[1].enabled);
		menus.SetScene(2);
		Run(0.5f);
		// Half a second after SetScene(2) the fade is partly in. At 1.1 seconds the scenes have
		// swapped while the overlay is still up. The new trigger is enabled and menuId stored only
		// once the fade has cleared.
		Assert.InRange(Overlay(), 0.2f, 0.49f);
		Run(0.6f);
		Assert.Equal(new[] { false, false, true }, s.Select(e => e.gameObject.active));
		Assert.False(s[1].enabled); Assert.False(s[2].enabled); Assert.InRange(Overlay(), 0.3f, 1f);
		Run(1.1f);
		Assert.True(s[2].enabled && Overlay() == 0 && GameStats.menuId == 2);

		GameObject start = Obj("StartButton"), cont = Obj("ContinueButton");
		var replace = Obj("Replace").AddComponent<ReplaceButtonIfSaved>();
		replace.startButton = start.transform; replace.continueButton = cont.transform;
		MoveTo move = Obj("MoveTo").AddComponent<MoveTo>();
		move.target = Obj("MenuCamera");
		move.optionsPosition = Obj("OptionsPoint", new Vector3(4, 1, 0)).transform;
		Obj("ExitPoint", new Vector3(0, 2, -3)).transform.rotation = Quaternion.Euler(0, 90, 0);
		var manager = Obj("Levels").AddComponent<LevelSelectionManager>();
		manager.unlockedMaterial = new Material((Shader)null) { name = "Open" }; manager.lockedMaterial = new Material((Shader)null) { name = "Shut" };
		var cubes = Enumerable.Range(0, 6).Select(i => Button<ButtonCube>("Level" + i, i, 0)).ToArray();
		manager.buttons = new[] { Obj("Label").transform }.Concat(cubes.Select(c => c.transform)).ToArray();
		Frames();
		// A saved level swaps the start button for the continue button.
		Assert.True(!start.active && cont.active);
		move.MoveToOptions();
		Run(1.1f);
		Assert.Equal(new Vector3(4, 1, 0), move.target.transform.position);
		// With SavedLevel 5, the expected locks fit entries of buttons below index 5 being open.
		// The Label is entry 0, cubes 0 to 3 are entries 1 to 4, and cubes 4 and 5 are entries 5
		// and 6.
		Assert.Equal(new[] { false, false, false, false, true, true }, cubes.Select(c => c.locked));
		// Unity names per-renderer material copies with an " (Instance)" suffix.
		Assert.Equal("Shut (Instance)", cubes[4].renderer.sharedMaterial.name);
		Assert.Equal("Open (Instance)", cubes[3].renderer.sharedMaterial.name);
		// The OnMove message names the target object, and the camera takes both its position and
		// its rotation.
		Messenger<string>.Invoke("OnMove", "ExitPoint");
		Run(1.1f);
		Assert.Equal(new Vector3(0, 2, -3), move.target.transform.position);
		Assert.Equal(90, move.target.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void J10_Level_button_calls_listeners_unless_locked()
	{
		Gui();
		ButtonCube open = Button<ButtonCube>("Level1", -1, 0, Call(null, "GameStats.SetMenu", 2));
		ButtonCube shut = Button<ButtonCube>("Level2", 1, 0, Call(null, "GameStats.SetMenu", 3));
		shut.locked = true;
		Frames();
		// The locked cube still highlights on hover and stays yellow when pressed instead of
		// turning red. Releasing it calls no listener.
		Point(shut);
		Input.SetMouseButton(0, true); Frames();
		Assert.Equal(Color.yellow, shut.renderer.material.color);
		Input.SetMouseButton(0, false); Frames();
		Assert.Equal(0, GameStats.menuId);
		ClickOn(open);
		Assert.Equal(2, GameStats.menuId);
		Assert.Equal(Color.white, open.renderer.material.color);
	}

	[Fact]
	public void Slider_clamps_and_follows_only_while_pressed_and_buttons_reset_on_exit()
	{
		GUIMainObject gui = Gui();
		GUISliderBase s = Slider("Slider", 0);
		GUIButtonBase other = Button<GUIButtonBase>("Other", 3, 0);
		Frames();
		s.Value = 0.5f;
		// From 0.5, a 300-pixel drag to the right clamps at 1, with the handle at the track end, x
		// = 1.
		Drag(s, 300);
		Assert.Equal(1f, s.value);
		Assert.Equal(1f, s.transform.position.x, 3);
		Assert.Equal(Color.white, s.renderer.material.color);
		// Moving the mouse with the button up leaves the value alone.
		Input.SetMousePosition(Input.mousePosition - new Vector3(500, 0, 0)); Frames();
		Assert.Equal(1f, s.value);
		Drag(s, -500);
		Assert.Equal(0f, s.value);
		// Dragged on past the start, the handle stays on the track.
		Point(s); Input.SetMouseButton(0, true); Frames();
		Input.SetMousePosition(Input.mousePosition - new Vector3(100, 0, 0)); Frames();
		Assert.Equal(-1f, s.transform.position.x, 3);
		Input.SetMouseButton(0, false); Frames();
		Point(other);
		Assert.Equal(Color.yellow, other.renderer.material.color);
		// Moving off a button restores its normal colour.
		Input.SetMousePosition(Vector3.zero); Frames();
		Assert.Equal(Color.white, other.renderer.material.color);
	}

	[Fact]
	public void Options_window_arrows_stop_at_the_ends_and_cancel_applies_nothing()
	{
		OptionsScript w = OptionsWindow();
		// Resolution and volume are already at their top, so the right arrows change nothing, and
		// four quality steps up from Good stop at Fantastic.
		ClickGui(Drawn("Button", 0, w.arrowRight));
		ClickGui(Drawn("Button", 2, w.arrowRight));
		for (int i = 0; i < 4; i++) ClickGui(Drawn("Button", 1, w.arrowRight));
		Assert.Equal(new[] { "1920 x 1080", "Fantastic", "100" }, GUI.drawn.Where(d => d.kind == "Label").Select(d => d.text));
		ClickGui(Drawn("Toggle", 0));
		// Cancel after a toggle keeps 1280 x 720, quality 3 and windowed mode, and Show resets the
		// toggle to the applied state.
		ClickGui(GUI.drawn.First(d => d.text == "cancel"));
		Assert.Equal(new[] { 1280, 720, 3 }, new[] { Screen.width, Screen.height, QualitySettings.GetQualityLevel() });
		Assert.False(Screen.fullScreen);
		w.Show();
		Frames();
		Assert.False(Drawn("Toggle", 0).on);
	}

	[Fact]
	public void Menus_rules_first_ten_seconds_out_of_range_and_disabled_mover()
	{
		GameStats.menuId = 2;
		EnableTrigger[] s = MenuScenes(out MenusManager menus);
		Run(1.1f);
		// Within the first ten seconds the stored menuId 2 is ignored: the first scene shows and
		// menuId becomes 0.
		Assert.Equal(new[] { true, false, false }, s.Select(e => e.gameObject.active));
		Assert.Equal(0, GameStats.menuId);
		// Scene 3 is past the end of the array, so every scene is hidden and menuId stays 0.
		menus.SetScene(3);
		Run(2.1f);
		Assert.All(s, e => Assert.False(e.gameObject.active));
		Assert.Equal(0, GameStats.menuId);

		MoveTo move = Obj("MoveTo").AddComponent<MoveTo>();
		move.target = Obj("MenuCamera");
		Obj("Point", new Vector3(0, 5, 0));
		// A disabled mover ignores OnMove, so the camera stays at the origin.
		move.enabled = false;
		Messenger<string>.Invoke("OnMove", "Point");
		Run(1.1f);
		Assert.Equal(Vector3.zero, move.target.transform.position);
	}
}
