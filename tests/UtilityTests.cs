/*
 * Tests the utility code: Sound helpers and AudioPlayer sequencing, mute toggling, the Task
 * coroutine wrapper, interface lookup and the Utility and GroupHelper scene helpers. It also
 * covers the room editor's buttons, touch taps, the sample scripts, screenshots and
 * RigidbodyManipulation. Each test builds objects with GameTest helpers and drives time and input
 * through Frames, Run and the simulated Input. It then checks component state, Engine.log,
 * GUI.texts, opened addresses or written files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExtensionMethods;
using UnityEngine;
using Xunit;

public class UtilityTests : GameTest
{
	/// <summary>
	/// Counts OnMouseDown calls so touch taps can be checked against it.
	/// </summary>
	class Tapped : MonoBehaviour { public int downs; void OnMouseDown() { downs++; } }

	/// <summary>
	/// Samples the playing clip at 0.5, 1.5 and so on up to 5.5 s, adding one letter per sample or
	/// "-" when silent. With three 1 s clips, "abcabc" means the player cycles in order. The player
	/// is destroyed so it cannot play during the next mode's samples.
	/// </summary>
	static string Tracks(AudioPlayer.PlayerMode mode)
	{
		var p = Obj(mode.ToString()).AddComponent<AudioPlayer>();
		p.mode = mode; p.isPlayer = true; p.fadeTime = 0.1f;
		p.clips = new[] { Clip("a", 1), Clip("b", 1), Clip("c", 1) };
		string s = "";
		for (int i = 0; i < 6; i++) { Run(i == 0 ? 0.5f : 1f); s += p.audio.isPlaying ? p.audio.clip.name : "-"; }
		Object.Destroy(p.gameObject);
		return s;
	}

	static void ClickGui(string text)
	{
		// Moves the mouse to where GUI drew the given label, then clicks there.
		Input.SetMousePosition(GUI.MousePositionOf(text));
		Click();
	}

	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	[Fact]
	public void J50_Sound_plays_in_every_form_fades_and_AudioPlayer_sequences()
	{
		AudioClip a = Clip("a", 1), b = Clip("b", 2);
		GameObject go = Obj("Speaker");
		// With no clip given and none set, nothing plays.
		Sound.PlaySound(go);
		Assert.False(Sound.IsPlaying(go));
		Sound.PlaySound(go, a);
		Assert.True(Sound.IsPlaying(go)); Assert.Equal(1f, Sound.GetSoundLength(go), 3);
		Run(1.1f);
		// Once the 1 s clip has ended, the reported length drops to 0.
		Assert.False(Sound.IsPlaying(go)); Assert.Equal(0f, Sound.GetSoundLength(go));
		Sound.PlaySound(go);
		// With the flag true, this call leaves the playing clip a in place rather than switching
		// to b.
		Sound.PlaySound(go, b, true);
		Assert.True(Sound.IsPlaying(go)); Assert.Same(a, go.audio.clip);
		Sound.PlaySound(go, b, 0.5f, false);
		Assert.Equal(new object[] { b, 0.5f }, new object[] { go.audio.clip, go.audio.volume });
		Sound.PlaySound(go, a, 0.4f, 2f, false);
		Assert.Equal(new object[] { a, 0.4f, 2f }, new object[] { go.audio.clip, go.audio.volume, go.audio.pitch });
		Sound.PlaySoundPitch(go, b, false, 1.5f);
		Assert.Equal(1.5f, go.audio.pitch);
		// With "skip" true and a clip already playing, the hash call leaves clip b untouched.
		Sound.PlaySound(Sound.Hash("target", go, "clip", a, "skip", true));
		Assert.Same(b, go.audio.clip);
		Sound.PlaySound(Sound.Hash("target", go, "clip", a, "skip", false, "volume", 0.3f, "pitch", 1f, "loop", true, "time", 0.5f));
		Assert.Equal(new object[] { a, 0.3f, 1f, true, 0.5f }, new object[] { go.audio.clip, go.audio.volume, go.audio.pitch, go.audio.loop, go.audio.time });
		Run(3);
		Assert.True(Sound.IsPlaying(go));
		Sound.StopSound(go);
		GameObject shot = Obj("Shot");
		// A one-shot plays without being assigned as the source's clip, so clip stays null while
		// IsPlaying is true.
		Sound.PlaySound(Sound.Hash("target", shot, "clip", b, "oneshot", true, "volume", 0.2f));
		Assert.True(Sound.IsPlaying(shot)); Assert.Null(shot.audio.clip);

		var music = Obj("Music").AddComponent<AudioPlayer>();
		music.audio.volume = 0.8f;
		Frames(1);
		// Fading out takes the music volume to 0 within 1.1 s, and fading in restores the 0.8 it
		// had before.
		Sound.FadeMusicOut(); Run(1.1f);
		Assert.Equal(0f, music.audio.volume);
		Sound.FadeMusicIn(); Run(1.1f);
		Assert.Equal(0.8f, music.audio.volume, 3);
		Object.Destroy(music.gameObject);

		Assert.Equal("abcabc", Tracks(AudioPlayer.PlayerMode.Order));
		Assert.Equal("aaaaaa", Tracks(AudioPlayer.PlayerMode.Single));
		// Once plays a single pass of the first clip and is then silent; Random draws from all
		// three but must not repeat one letter six times.
		Assert.Equal("a-----", Tracks(AudioPlayer.PlayerMode.Once));
		string random = Tracks(AudioPlayer.PlayerMode.Random);
		Assert.Matches("^[abc]{6}$", random); Assert.True(random.Distinct().Count() > 1);
	}

	[Fact]
	public void J50_Sound_mute_with_M_keeps_the_user_volume()
	{
		Obj("Mute").AddComponent<TestSoundMute>();
		Sound.volume = 0.8f;
		Sound.mute = false;
		Assert.Equal(0.8f, AudioListener.volume);
		// M toggles mute. The listener volume drops to 0 while Sound.volume keeps the user's 0.8.
		Press(KeyCode.M);
		Assert.True(Sound.mute); Assert.Equal(0f, AudioListener.volume); Assert.Equal(0.8f, Sound.volume);
		Sound.volume = 0.6f;
		Sound.mute = true;
		Assert.Equal(0f, AudioListener.volume);
		// Holding M does not change mute; the flip comes when the key is released, and the
		// listener then gets the current 0.6.
		Input.SetKey(KeyCode.M, true); Run(0.5f);
		Assert.True(Sound.mute);
		Input.SetKey(KeyCode.M, false); Frames(1);
		Assert.False(Sound.mute); Assert.Equal(0.6f, AudioListener.volume); Assert.Equal(0.6f, Sound.volume);
	}

	[Fact]
	public void AudioPlayer_commands_start_stop_and_play_single()
	{
		var p = Obj("Music").AddComponent<AudioPlayer>();
		p.fadeTime = 0.1f;
		p.clips = new[] { Clip("a", 1), Clip("b", 1), Clip("c", 1) };
		Run(0.5f);
		// A fresh AudioPlayer neither plays nor stays enabled until it is told to start.
		Assert.False(p.audio.isPlaying || p.enabled);
		// The player starts at index 1. After 1 s of b it moves on to c, so c is playing at 1.5 s.
		p.SendMessage("StartPlayer", 1); Run(1.5f);
		Assert.True(p.audio.isPlaying); Assert.Equal("c", p.audio.clip.name);
		Run(0.45f);
		Assert.Equal(1f, p.audio.volume);
		// With fading between tracks on, the volume drops below 0.9 within two frames while c is
		// still the clip.
		p.fadeBetweenTracks = true; Frames(2);
		Assert.Equal("c", p.audio.clip.name); Assert.InRange(p.audio.volume, 0f, 0.9f);
		p.SendMessage("StopPlayer"); Frames(1);
		Assert.False(p.audio.isPlaying || p.enabled);
		// PlaySingle plays clip 0 once. It has stopped 1.5 s later, once the 1 s clip ends.
		p.SendMessage("PlaySingle", (object)0); Run(0.5f);
		Assert.Equal("a", p.audio.clip.name); Assert.True(p.audio.isPlaying);
		Run(1f);
		Assert.False(p.audio.isPlaying);
	}

	[Fact]
	public void J51_Task_runs_pauses_unpauses_stops_and_reports_how_it_finished()
	{
		int steps = 0;
		// Adds one step per frame, so steps shows exactly how many frames a task has run.
		IEnumerator Count(int n) { for (int i = 0; i < n; i++) { steps++; yield return null; } }
		var finished = new List<bool>();
		var task = new Task(Count(10));
		task.Finished += finished.Add;
		Frames(2);
		Assert.True(task.Running);
		// While paused, steps stays frozen for three frames; unpaused, the task reaches 10 and
		// stops running.
		task.Pause(); int at = steps; Frames(3);
		Assert.True(task.Paused); Assert.Equal(at, steps);
		task.Unpause(); Frames(20);
		Assert.Equal(10, steps); Assert.False(task.Running);

		// The false argument leaves this task unstarted, so two frames later steps is still 10.
		var manual = new Task(Count(100), false);
		manual.Finished += finished.Add;
		Frames(2);
		Assert.False(manual.Running); Assert.Equal(10, steps);
		// The second Stop adds no Finished call, and steps stay frozen after stopping.
		manual.Start(); Frames(2); manual.Stop(); manual.Stop(); at = steps; Frames(2);
		Assert.False(manual.Running); Assert.Equal(at, steps); Assert.True(steps > 10);
		// Finished reports false for the task that ran to its end and true for the one stopped by
		// hand.
		Assert.Equal(new[] { false, true }, finished);
	}

	[Fact]
	public void J52_Interface_lookup_and_TestScript_pausing()
	{
		var a = Obj("A").AddComponent<SomeNewClass>();
		Obj("B").AddComponent<GameListener>();
		// Only SomeNewClass counts as IPausable; the GameListener on B is not returned, by type
		// name or by generic lookup.
		Assert.Equal(new MonoBehaviour[] { a }, UnityBehaviour.FindObjectsOfInterface("IPausable"));
		Assert.Equal(new IPausable[] { a }, UnityBehaviour.FindObjectsOfInterface<IPausable>());
		Assert.Same(a, a.GetInterfaceElement<IPausable>());
		// log writes nothing until debug is on. It then formats its arguments ("shown 2") or
		// prints a single value as text.
		a.log("hidden {0}", 1);
		a.debug = true;
		a.log("shown {0}", 2); a.log(3);
		Assert.Equal(new[] { "shown 2", "3" }, Engine.log);
		Engine.log.Clear();
		Obj("Test").AddComponent<TestScript>();
		// In one frame TestScript logs the pause line and creates an Object with a SomeNewClass,
		// giving two pausables.
		Frames(1);
		Assert.Equal(new[] { "Application: Pause" }, Engine.log);
		Assert.NotNull(GameObject.Find("Object").GetComponent<SomeNewClass>());
		Assert.Equal(2, UnityBehaviour.FindObjectsOfInterface<IPausable>().Length);
	}

	[Fact]
	public void J53_Utility_GroupHelper_and_Show()
	{
		GameObject parent = Box("Parent", Vector3.zero, Vector3.one), child = Box("Child", Vector3.one, Vector3.one);
		child.transform.parent = parent.transform;
		child.AddComponent<AudioSource>();
		Utility.Hide(parent);
		Assert.False(child.active);
		Utility.Show(parent);
		Assert.True(child.active);
		// Show after SetInactive brings back only the parent; SetActive then reactivates the
		// child.
		parent.SetInactive(); Utility.Show(parent);
		Assert.True(parent.active); Assert.False(child.active);
		parent.SetActive();
		Assert.True(child.active);
		// Show(false) disables renderers, colliders and audio on the parent and every child;
		// Show() turns them back on.
		parent.Show(false);
		Assert.False(parent.renderer.enabled || parent.collider.enabled || child.renderer.enabled || child.collider.enabled || child.audio.enabled);
		parent.Show();
		Assert.True(parent.renderer.enabled && child.collider.enabled && child.audio.enabled);
		child.transform.localPosition = Vector3.one; child.transform.localRotation = Quaternion.Euler(0, 30, 0);
		// The local position and rotation are cleared, and because the parent is at the origin the
		// child ends up at world zero.
		Utility.ResetTransform(child);
		Assert.Equal(Vector3.zero, child.transform.position); Assert.Equal(Quaternion.identity, child.transform.localRotation);

		Utility.SaveVector("v", new Vector3(1, 2, 3));
		Assert.Equal(new Vector3(1, 2, 3), Utility.LoadVector("v"));
		Quaternion q = Quaternion.Euler(10, 20, 30);
		Utility.SaveQuaternion("q", q);
		Assert.Equal(q, Utility.LoadQuaternion("q"));
		// Loading a key that was never saved gives the identity rotation.
		Assert.Equal(Quaternion.identity, Utility.LoadQuaternion("none"));

		GameObject light = Obj("Light"), heavy = Obj("Heavy"), thing = Obj("Thing"), surface = Obj("Surface");
		// The objects are deactivated before components are added, so none of their Awake methods
		// run during these queries.
		foreach (GameObject go in new[] { light, heavy, thing, surface }) go.active = false;
		light.AddComponent<Rigidbody>().mass = 10; heavy.AddComponent<Rigidbody>().mass = 50;
		InteractiveObject use = thing.AddComponent<InteractiveObject>();
		surface.AddComponent<GravitySurface>();
		// The mass-10 body can be picked up and the mass-50 body cannot. Both can be moved, and
		// usable holds for the light body and the InteractiveObject but not the heavy one.
		Assert.Equal(new[] { true, false, false }, new[] { light, heavy, thing }.Select(Utility.IsPickable));
		Assert.Equal(new[] { true, true, false }, new[] { light, heavy, thing }.Select(Utility.IsMovable));
		Assert.Equal(new[] { true, false, true }, new[] { light, heavy, thing }.Select(Utility.IsUsable));
		Assert.Same(use, Utility.GetInteractive(thing)); Assert.False(Utility.IsInteractive(light));
		Assert.True(Utility.IsGravitySurface(surface.transform)); Assert.False(Utility.IsGravitySurface(thing.transform));
		// Returns the signed axis of the largest component: (0.2, -0.1, 0.5) gives forward. A tie
		// such as (1, 1, 0) gives zero.
		Assert.Equal(Vector3.down, Utility.AlignToAxis(new Vector3(0.2f, -0.9f, 0.1f)));
		Assert.Equal(Vector3.forward, Utility.AlignToAxis(new Vector3(0.2f, -0.1f, 0.5f)));
		Assert.Equal(Vector3.zero, Utility.AlignToAxis(new Vector3(1, 1, 0)));
		// Drops the part along the normal: (1, 2, 3) on the up plane becomes (1, 0, 3).
		Assert.Equal(new Vector3(1, 0, 3), Utility.ProjectOntoPlane(new Vector3(1, 2, 3), Vector3.up));
		Camera cam = MainCamera(Vector3.zero, Vector3.forward);
		Assert.Same(cam, Utility.GetMainCamera());
		Utility.OpenURL("http://x");
		Assert.Equal(new[] { "http://x" }, Application.openedURLs);

		Transform p1 = Obj("P1", Vector3.one).transform, p2 = Obj("P2", new Vector3(0, 2, 0), parent.transform).transform;
		p2.rotation = Quaternion.Euler(0, 90, 0);
		// The new Group takes p2's parent, position and rotation, while p1 keeps its world
		// position. The grouped members are hidden from the hierarchy and inspector and made not
		// editable.
		GroupHelper.Group(new[] { p1, p2 });
		Transform g = p1.parent;
		Assert.Equal("Group", g.name); Assert.Same(g, p2.parent); Assert.Same(parent.transform, g.parent);
		Assert.Equal(new Vector3(0, 2, 0), g.position); Assert.Equal(p2.rotation, g.rotation);
		Assert.Equal(Vector3.one, p1.position);
		Assert.Equal(HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable, p1.gameObject.hideFlags);
		var helper = g.GetComponent<GroupHelper>();
		// Open clears the members' flags. Attach reparents an object under the group and hides it
		// again, and Detach unparents it and clears its flags.
		helper.Open();
		Assert.Equal(HideFlags.None, p2.gameObject.hideFlags);
		Transform p3 = Obj("P3").transform;
		helper.Attach(p3);
		Assert.Same(g, p3.parent); Assert.NotEqual(HideFlags.None, p3.gameObject.hideFlags);
		helper.Detach(p3);
		Assert.Null(p3.parent); Assert.Equal(HideFlags.None, p3.gameObject.hideFlags);
	}

	[Fact]
	public void J54_Room_editor_buttons_place_wall_tiles()
	{
		GameObject tile = Engine.MakePrefab(Obj("Tile"));
		Obj("Editor").AddComponent<GameEditor>().tileDefault = tile;
		Frames(1);
		// Generate room places 54 clones of the default tile. The tile at (-3, 3, 3) faces +x.
		ClickGui("Generate room");
		Assert.Equal(54, Count("Tile(Clone)"));
		Transform left = Object.FindObjectsOfType<Transform>().First(t => t.position == new Vector3(-3, 3, 3));
		Assert.True(left.forward == Vector3.right);
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == "Tile(Clone)") Object.Destroy(t.gameObject);
		Frames(1);
		// Add void places 13 tiles near (30, 30, 30), leaving (30, 30, 30) and (33, 30, 30) empty.
		ClickGui("Add void");
		var tiles = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Tile(Clone)").Select(t => t.position).ToList();
		Assert.Equal(13, tiles.Count);
		Assert.DoesNotContain(new Vector3(30, 30, 30), tiles); Assert.DoesNotContain(new Vector3(33, 30, 30), tiles);
		Assert.Contains(new Vector3(27, 30, 30), tiles); Assert.Contains(new Vector3(33, 36, 30), tiles);
	}

	[Fact]
	public void J55_Touch_taps_send_OnMouseDown_and_show_position_and_count()
	{
		Camera cam = MainCamera(Vector3.zero, Vector3.forward);
		Tapped box = Box("Box", new Vector3(0, 0, 5), Vector3.one).AddComponent<Tapped>();
		Box("Wall", new Vector3(5, 0, 5), Vector3.one);
		GameObject go = Obj("Touch");
		go.AddComponent<GUIText>();
		go.AddComponent<TouchInput>();
		Frames(1);
		// After its first frame the touch display has deactivated its own object, so the test
		// reactivates it.
		Assert.False(go.active);
		go.active = true;
		Vector2 at = cam.WorldToScreenPoint(box.transform.position);
		void Tap(Vector2 p, TouchPhase phase = TouchPhase.Began) { Input.SetTouches(new Touch { position = p, phase = phase }); Frames(1); }
		Tap(at);
		Assert.Equal(1, box.downs);
		Assert.Equal("position:" + at + "; count:1", go.guiText.text);
		// Stationary and Ended touches are not taps. Only the next Began reaches the box, which
		// makes downs 2 and count 2.
		Tap(at, TouchPhase.Stationary); Tap(at, TouchPhase.Ended); Tap(at);
		Assert.Equal(2, box.downs);
		Assert.EndsWith("count:2", go.guiText.text);
		Run(0.5f);
		// After a 0.5 s gap, a tap at an empty spot reports count 1 and leaves the box's count
		// unchanged.
		Tap(new Vector2(10, 10));
		Assert.Equal("position:(10.0, 10.0); count:1", go.guiText.text);
		Assert.Equal(2, box.downs);
		// The wall has no OnMouseDown, so tapping it logs an error naming that message.
		Tap(cam.WorldToScreenPoint(new Vector3(5, 0, 5)));
		Assert.Contains(Engine.log, l => l.StartsWith("Error") && l.Contains("OnMouseDown"));
	}

	[Fact]
	public void J56_Samples_log_move_rotate_and_open_the_address()
	{
		Obj("FizzBuzz").AddComponent<FizzBuzz>();
		Frames(1);
		// Logs 0 to 99: multiples of 15, 3 and 5 get their word with an "i: " prefix, and other
		// numbers appear alone.
		Assert.Equal(Enumerable.Range(0, 100).Select(i => i % 15 == 0 ? "i: " + i + " FizzBuzz" : i % 3 == 0 ? "i: " + i + " Fizz" : i % 5 == 0 ? "i: " + i + " Buzz" : i.ToString()), Engine.log);

		Transform move = Obj("Move", new Vector3(1, 0, 0)).transform;
		move.gameObject.AddComponent<MoveSample>();
		Transform rotate = Obj("Rotate").transform;
		rotate.gameObject.AddComponent<RotateSample>();
		Run(1.1f);
		// The mover goes from x 1 to 3 by 1.1 s and is back at 1 by 2.1 s. The rotator faces down
		// at 1.4 s and forward again at 2.4 s.
		Assert.Equal(3f, move.position.x, 1);
		Run(0.3f);
		Assert.True(Vector3.Angle(rotate.forward, Vector3.down) < 1);
		Run(0.7f);
		Assert.Equal(1f, move.position.x, 1);
		Run(0.3f);
		Assert.True(Vector3.Angle(rotate.forward, Vector3.forward) < 1);

		Obj("Info").AddComponent<SampleInfo>();
		Frames(1);
		Assert.Contains(GUI.texts, t => t.StartsWith("iTween can spin"));
		Assert.Contains(GUI.texts, t => t.StartsWith("iTween works with C#"));
		// Clicking the drawn address label opens that address.
		ClickGui("http://itween.pixelplacement.com");
		Assert.Equal(new[] { "http://itween.pixelplacement.com" }, Application.openedURLs);
	}

	[Fact]
	public void J57_Screenshot_numbers_its_files_and_platform_tests()
	{
		// The counter is reset so the two shots are saved as Screenshot00 and Screenshot01.
		Set(typeof(Game), "screenNumber", 0);
		string first = Application.dataPath + "/Screenshot00.png", second = Application.dataPath + "/Screenshot01.png";
		Directory.CreateDirectory(Application.dataPath); File.Delete(first); File.Delete(second);
		Game.Screenshot(1); Game.Screenshot(2);
		byte[] png = File.ReadAllBytes(second);
		Assert.True(File.Exists(first));
		// PNG bytes 16 to 19 hold the image width, big-endian; the second shot was taken with size
		// factor 2.
		Assert.Equal(2560, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.True(Game.IsDesktopPlayer());
		Assert.False(Game.IsMobilePlayer() || Game.IsWebPlayer() || Game.IsConsolePlayer() || Game.IsEditorPlayer());
	}

	[Fact]
	public void J58_RigidbodyManipulation_moves_jumps_and_turns()
	{
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
		GameObject go = Box("Body", new Vector3(0, 0.6f, 0), Vector3.one);
		go.AddComponent<Rigidbody>().freezeRotation = true;
		var rm = go.AddComponent<RigidbodyManipulation>();
		rm.speed = 0.04f; rm.force = 5; rm.mode = ForceMode.VelocityChange; rm.rotationSpeed = 600;
		Run(0.5f);
		// Half a second of forward input moves the body about one unit along z.
		Input.SetAxis("Vertical", 1); Run(0.5f); Input.SetAxis("Vertical", 0);
		Assert.InRange(go.transform.position.z, 0.9f, 1.1f);
		Press(KeyCode.Space); Run(0.2f);
		Assert.True(go.transform.position.y > 1.2f);
		// Forward input and Space given just after the jump do not move the body further along z.
		Input.SetAxis("Vertical", 1); Press(KeyCode.Space); Run(0.1f);
		Assert.InRange(go.transform.position.z, 0.9f, 1.1f);
		Input.SetAxis("Vertical", 0); Run(1.5f);
		// After landing, the unit box rests with its centre near 0.5, on the floor's top face at
		// 0.
		Assert.InRange(go.transform.position.y, 0.45f, 0.55f);
		Input.SetAxis("Mouse X", 1); Frames(1);
		// One frame of Mouse X turns the body 5 to 11 degrees about y.
		Assert.InRange(go.transform.eulerAngles.y, 5f, 11f);
		Input.SetAxis("Horizontal", 1); Run(0.5f);
		// Strafing follows the turned right axis. A positive yaw of about 8 degrees points it
		// mostly along +x and slightly toward -z, so x grows past 0.9 while z falls below 1.
		Assert.True(go.transform.position.x > 0.9f && go.transform.position.z < 1f);
	}
}
