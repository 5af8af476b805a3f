/*
 * Exercises the player and world scripts on a spawned player on a box floor, driving virtual axes,
 * keys and the mouse through frame steps. Add<T> sets fields before Awake. Clips, Track, Mouse,
 * Crosshair and RestartPrompt build animations, sample values each frame and set up the GUI
 * objects the player scripts read. The tests cover climbing, platforms, head bob and footsteps,
 * mouse look, damage and respawn, items and doors, use prompts and carrying. Each is followed by
 * edge cases where things must stay quiet or unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	/// <summary>Adds a component while its object is inactive, so the fields are set before Awake as in a scene.</summary>
	static T Add<T>(GameObject go, System.Action<T> set) where T : Component
	{
		// An inactive object delays Awake, so set(c) runs before it. Restoring the previous active
		// state then starts the component.
		bool was = go.active; go.active = false;
		T c = go.AddComponent<T>(); set(c);
		go.active = was; return c;
	}

	static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.AddComponent<Animation>();
		// Every clip is one second long, which sets the open and close timings that the door tests
		// wait for.
		foreach (string n in names) { var c = new AnimationClip(); c.SetLength(1); a.AddClip(c, n); }
		return a;
	}

	static List<float> Track(int frames, System.Func<float> value)
	{
		var list = new List<float>();
		// One frame runs before each sample, so the list holds values read after each update.
		for (int i = 0; i < frames; i++) { Frames(); list.Add(value()); }
		return list;
	}

	static void Mouse(float x, int frames)
	{
		// The axis is set again before every frame.
		for (int i = 0; i < frames; i++) { Input.SetAxis("Mouse X", x); Frames(); }
	}

	static Listener Call(GameObject target, string method) { return new Listener { listener = target, method = method }; }

	static GUIText Crosshair()
	{
		GameObject text = Obj("CrosshairText");
		// The tests read use prompts such as "Pick up [E]" from this text, which GUIMainObject
		// reaches through crosshairMessage.
		Obj("GUI").AddComponent<GUIMainObject>().crosshairMessage = text.transform;
		return text.AddComponent<GUIText>();
	}

	static GameObject RestartPrompt()
	{
		// The prompt starts inactive under the GUI object, and the Damage texture is the hit flash
		// that the damage test reads.
		GameObject gui = Obj("GUI"), prompt = Obj("Restart", default, gui.transform);
		Obj("Background", default, prompt.transform).AddComponent<MeshRenderer>();
		prompt.active = false;
		gui.AddComponent<GUIMainObject>().mouseRestart = prompt.transform;
		Obj("Damage").AddComponent<GUITexture>();
		return prompt;
	}

	/// <summary>
	/// The box has its top face at y = 0 and is 40 units square.
	/// </summary>
	static GameObject Floor() { return Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40)); }

	static Transform Cam(GameObject player) { return player.transform.Find("Spine/Main Camera"); }

	[Fact]
	public void J26_Ladder_climbs_with_forward_input_and_releases_on_exit()
	{
		Floor();
		// A player spawned at 1.05 settles at y = 1, the standing height the tests check.
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Box("Ladder", new Vector3(0, 3, 1), new Vector3(2, 6, 1.5f), true).AddComponent<Ladder>();
		// Forward input on the ladder climbs it. Sideways input then leaves the ladder, and the
		// player drops back to the floor at y = 1 beside it.
		Input.SetAxis("Vertical", 1); Run(2);
		Assert.InRange(p.transform.position.y, 2.4f, 3f);
		Input.SetAxis("Vertical", 0); Input.SetAxis("Horizontal", 1); Run(2);
		Assert.False(p.GetComponent<PhysicalWalker>().ladderControl.isOnLadder);
		Run(1);
		Assert.Equal(1, p.transform.position.y, 1);
		Assert.True(p.transform.position.x > 1.5f);
	}

	[Fact]
	public void J27_Moving_platform_carries_the_walker_there_and_back()
	{
		GameObject deck = Box("Platform", new Vector3(0, -0.5f, 0), new Vector3(4, 1, 4));
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		// Moving at speed 2 toward x = 4, the deck reaches 2 after one second and 4 by 2.5
		// seconds, carrying the player. A second later it is at 3 on the way back, and by 5
		// seconds both are at 0.
		Add<MovingPlatform>(deck, m => { m.moveToPoint = new Vector3(4, 0, 0); m.speed = 2; });
		Run(1);
		Assert.Equal(2, deck.transform.position.x, 1);
		Run(1.5f);
		Assert.Equal(4, deck.transform.position.x, 1);
		Assert.Equal(4, p.transform.position.x, 1);
		Run(1);
		Assert.Equal(3, deck.transform.position.x, 1);
		Run(1.5f);
		Assert.Equal(0, deck.transform.position.x, 1);
		Assert.Equal(0, p.transform.position.x, 1);
		Assert.Equal(1, p.transform.position.y, 1);
	}

	[Fact]
	public void J28_Head_bob_footsteps_landing_and_shake()
	{
		var metal = new PhysicMaterial();
		Floor().collider.sharedMaterial = metal;
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		p.AddComponent<AudioSource>();
		// shakingTime 0.5 is the shake length checked below.
		Add<HeadBob>(p, h => { h.bobVertical = h.bobHorizontal = 0.1f; h.shakingTime = 0.5f; });
		p.AddComponent<StepHandler>().materials = new[] { new MaterialImpact { physicMaterial = metal, playerFootstepSounds = Clip("step", 0.2f) } };
		p.AddComponent<Lander>();
		Transform cam = Cam(p), spine = p.transform.Find("Spine");
		Input.SetAxis("Vertical", 1);
		bool stepped = false;
		float sway = 0, surge = 0;
		// Camera height is sampled over 90 frames of walking, keeping the largest side and forward
		// offsets and whether a step sound played.
		List<float> bob = Track(90, () => { stepped |= p.audio.isPlaying; sway = Mathf.Max(sway, Mathf.Abs(cam.localPosition.x)); surge = Mathf.Max(surge, Mathf.Abs(cam.localPosition.z)); return cam.localPosition.y; });
		Assert.InRange(bob.Max() - bob.Min(), 0.1f, 0.5f);
		// Bob moves the camera up and down and sideways, never forward.
		Assert.InRange(sway, 0.05f, 0.5f); Assert.Equal(0, surge);
		Assert.True(stepped);
		Input.SetAxis("Vertical", 0);
		// A drop from y = 6 makes the landing dip the spine below -0.1 and then return it to 0.
		p.transform.position = new Vector3(0, 6, 0);
		List<float> punch = Track(120, () => spine.localPosition.y);
		Assert.True(punch.Min() < -0.1f);
		Assert.Equal(0, spine.localPosition.y, 3);
		float rest = cam.localPosition.y;
		// A shake of strength 2 moves the camera more than 0.2 from rest, and it settles within
		// the 0.5-second shakingTime.
		p.SendMessage("OnShake", 2f);
		Assert.True(Track(20, () => Mathf.Abs(cam.localPosition.y - rest)).Max() > 0.2f);
		Run(0.5f);
		Assert.InRange(cam.localPosition.y, rest - 0.01f, rest + 0.01f);

		// Walking on a wall, the steps sound of the wall (the floor's material is no longer listed).
		var stone = new PhysicMaterial();
		Box("Wall", new Vector3(3, 5, 0), new Vector3(1, 10, 20)).collider.sharedMaterial = stone;
		p.GetComponent<StepHandler>().materials = new[] { new MaterialImpact { physicMaterial = stone, playerFootstepSounds = Clip("stone", 0.2f) } };
		// Gravity toward +x makes the wall the ground, and three seconds let the player settle on
		// it before walking.
		GravitySurface.SetGravity(Vector3.right); Run(3);
		Input.SetAxis("Vertical", 1);
		Assert.Equal(1, Track(180, () => p.audio.isPlaying ? 1 : 0).Max());
	}

	[Fact]
	public void J29_Mouse_look_aim_assist_and_cursor_lock()
	{
		// With the sensitivity pref at 0, one frame of Mouse X 0.01 and Mouse Y 1 settles within 5
		// seconds to a yaw near 6 degrees. The pitch settles near 280, which is about 80 degrees
		// upward.
		PlayerPrefs.SetFloat("sensitivity", 0);
		Floor();
		Transform cam = Cam(SpawnPlayer(new Vector3(0, 1.05f, 0)));
		Input.SetAxis("Mouse X", 0.01f); Input.SetAxis("Mouse Y", 1); Frames();
		Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 0); Run(5);
		Assert.InRange(cam.localEulerAngles.y, 5.5f, 6.1f);
		Assert.InRange(cam.localEulerAngles.x, 279.9f, 281f);
		GameObject target = Obj("Target", cam.position + new Vector3(5, 0, 0));
		// SetViewTarget turns the camera to face the target to within a degree.
		Utility.SetViewTarget(target); Run(5);
		Assert.InRange(Vector3.Angle(cam.forward, target.transform.position - cam.position), 0, 1);
		// At difficulty 2, a target moved behind the camera does not pull the view. A small mouse
		// input still turns it 5 to 7 degrees.
		Game.SetDifficulty(2); target.transform.position = cam.position - new Vector3(0, 0, 5);
		Vector3 before = cam.forward; Run(1);
		Assert.InRange(Vector3.Angle(before, cam.forward), 0, 1);
		Input.SetAxis("Mouse X", 0.01f); Frames(); Input.SetAxis("Mouse X", 0); Run(5);
		Assert.InRange(Vector3.Angle(before, cam.forward), 5, 7);
		Transform look = Obj("Look").AddComponent<MouseLookScript>().transform, turn = Obj("Turn").AddComponent<MouseRotate>().transform;
		// One frame of Mouse X 60 turns MouseLookScript to 300 degrees, that is −60, and turns
		// MouseRotate by about one degree.
		Input.SetAxis("Mouse X", 60); Frames(); Input.SetAxis("Mouse X", 0); Run(5);
		Assert.InRange(look.eulerAngles.y, 299.5f, 300.5f);
		Assert.InRange(turn.eulerAngles.y, 0.95f, 1f);
		// Adding CursorLock locks the cursor at once, and disabling it unlocks the cursor.
		var cursorLock = Obj("Lock").AddComponent<CursorLock>();
		Assert.True(Screen.lockCursor);
		cursorLock.enabled = false;
		Assert.False(Screen.lockCursor);
	}

	[Fact]
	public void J30_Hits_pickup_death_crush_and_the_restart_prompt()
	{
		Floor();
		GameObject press = Box("Press", new Vector3(0, 4, 0), Vector3.one);
		// This is a 20000-mass kinematic block above the player. Moving it down to y = 1.8 later
		// crushes the player.
		Rigidbody heavy = press.AddComponent<Rigidbody>(); heavy.mass = 20000; heavy.isKinematic = true;
		GameObject prompt = RestartPrompt();
		GUITexture flash = GameObject.Find("Damage").guiTexture;
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0)), shooter = Obj("Turret");
		var logic = p.GetComponent<PlayerLogic>();
		var input = p.GetComponent<PlayerInputController>();
		var weapon = p.GetComponentInChildren<Weapon>();
		logic.healthMax = 150;
		// A hit of 60 shows the red flash at half alpha after 0.25 seconds, and it has faded out
		// after another 0.8 seconds.
		logic.OnHit(new HitInfo(shooter, 60)); Run(0.25f);
		Assert.Equal(new Color(0.8f, 0, 0, 0.5f), flash.color);
		Run(0.8f);
		Assert.Equal(0, flash.color.a);
		p.SendMessage("OnHealthPickup");
		// After the pickup, a hit of 80 leaves the player alive with the prompt hidden, and a
		// further 10 kills.
		logic.OnHit(new HitInfo(shooter, 80)); Frames();
		Assert.True(logic.IsAlive());
		Assert.False(prompt.active);
		logic.OnHit(new HitInfo(shooter, 10)); Frames();
		Assert.False(logic.IsAlive());
		// Death hides the weapon, locks input, shows the restart prompt and records the shooter as
		// Game.killer.
		Assert.True(weapon.hidden && input.locked && prompt.active);
		Assert.Same(shooter, Game.killer);
		p.transform.position = new Vector3(3, 1, 3);
		// A left click restarts: health returns to healthMax 150, and the player goes back to (0,
		// 1, 0) although it had been moved away.
		Click(0); Run(2.5f);
		Assert.Equal(150, Field<int>(logic, "health"));
		Assert.False(weapon.hidden || input.locked || prompt.active);
		Assert.Equal(new Vector3(0, 1, 0), p.transform.position);
		iTween.MoveTo(press, iTween.Hash("y", 1.8f, "time", 0.5f)); Run(0.6f);
		Assert.True(weapon.hidden && input.locked && prompt.active);
		// A right click on the prompt loads level 7 and sets menuId to 2.
		Click(1); Run(1.5f);
		Assert.Equal(7, Application.loadedLevel);
		Assert.Equal(2, GameStats.menuId);
	}

	[Fact]
	public void J31_Items_and_locked_doors()
	{
		Floor();
		GUIMessage msg = Obj("Message").AddComponent<GUIMessage>();
		GUIText text = msg.gameObject.AddComponent<GUIText>();
		Obj("GUI").AddComponent<GUIMainObject>().message = msg;
		GameObject model = Obj("KeyModel");
		// A trigger box holds the key model; picking it up gives the item "red" and hides the
		// model.
		Add<ItemPickup>(Box("Key", new Vector3(0, 1, -4), new Vector3(2, 2, 2), true), k => { k.item = model; k.Event = "red"; });
		GameObject door = Box("Door", new Vector3(0, 1, 4), new Vector3(2, 2, 2), true);
		Animation anim = Clips(door, "open", "close");
		Add<DoorScript>(door, d => { d.openWith = "red"; d.deniedMessage = "Locked"; d.deniedSound = Clip("no", 1); d.accessSound = Clip("yes", 0.5f); });
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0), false);
		// Teleports the player and runs two frames so trigger entry and exit are processed.
		System.Action<float> walkTo = z => { p.transform.position = new Vector3(0, 1, z); Frames(2); };
		// Without the key, the door plays the denied sound, shows "Locked" and stays shut.
		walkTo(4);
		Assert.True(door.audio.isPlaying);
		Assert.Equal("Locked", text.text);
		Assert.True(msg.gameObject.active);
		Assert.False(anim.isPlaying);
		walkTo(0); walkTo(-4);
		Assert.True(p.GetComponent<PlayerLogic>().HasItem("red"));
		Assert.False(model.active);
		// With the key, the opening clip is playing 0.6 seconds later, and the closing clip 1.1
		// seconds after that.
		walkTo(4); walkTo(0); Run(0.6f);
		Assert.True(anim.IsPlaying("open"));
		Run(1.1f);
		Assert.True(anim.IsPlaying("close"));

		GameObject hatch = Obj("Hatch"); Animation ha = Clips(hatch, "open", "close"); hatch.AddComponent<DoorBase>();
		GameObject gate = Obj("Gate"); Animation ga = Clips(gate, "open", "close"); gate.AddComponent<AnimationScript>();
		// PlayClosing sent straight after PlayOpening waits its turn: the gate plays open first
		// and close after the one-second clip.
		hatch.SendMessage("Open"); gate.SendMessage("PlayOpening"); gate.SendMessage("PlayClosing"); Frames();
		Assert.True(ha.IsPlaying("open") && ga.IsPlaying("open"));
		Run(1.1f); hatch.SendMessage("Close"); Frames();
		Assert.True(ha.IsPlaying("close") && ga.IsPlaying("close"));
		GameObject lift = Box("Lift", new Vector3(6, 1, 0), new Vector3(2, 2, 2), true); Animation la = Clips(lift, "open", "close");
		LiftAgent agent = lift.AddComponent<LiftAgent>();
		// Entering the lift trigger starts it opening.
		p.transform.position = new Vector3(6, 1, 0); Frames(2);
		Assert.Equal(DoorScript.States.opening, agent.GetState());
		Assert.True(la.IsPlaying("open"));

		// The mouse goes to the centre of a 1280 x 720 screen, so clicks aim along the view at the
		// panel.
		Input.SetMousePosition(new Vector3(640, 360, 0));
		GameObject panel = Box("Panel", new Vector3(6, 1.7f, 3), Vector3.one); Animation pa = Clips(panel, "open", "close"); panel.AddComponent<ClickableDoor>();
		GameObject crate = Obj("Crate"); Animation ca = Clips(crate, "drop");
		Add<AnimateOnClick>(panel, a => { a.targetObject = crate; a.clip = "drop"; });
		Click();
		Assert.True(pa.IsPlaying("open") && ca.IsPlaying("drop"));
		// A second click closes the panel but does not replay the crate's drop.
		ca.Stop(); Click();
		Assert.True(pa.IsPlaying("close"));
		Assert.False(ca.isPlaying);
	}

	[Fact]
	public void J32_Use_shows_the_prompt_within_reach_and_E_calls_the_listeners()
	{
		Floor();
		GUIText prompt = Crosshair();
		GameObject hatch = Obj("Hatch"); Animation ha = Clips(hatch, "open", "close"); hatch.AddComponent<DoorBase>();
		Box("Switch", new Vector3(0, 1.7f, 1.5f), Vector3.one).AddComponent<InteractiveObject>().defaultListeners.receivers = new[] { Call(hatch, "Open") };
		GameObject door = Box("Door", new Vector3(4, 1.7f, 1.5f), Vector3.one); Animation da = Clips(door, "open", "close"); door.AddComponent<DoorBase>();
		Add<InteractiveDoorScript>(door, d => { d.useMessage = d.defaultUseMessage = "Open [E]"; d.secondaryUseMessage = "Close [E]";
			d.defaultListeners.receivers = new[] { Call(door, "Open") }; d.secondaryListeners.receivers = new[] { Call(door, "Close") }; });
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, -1.2f), false);
		// At z = −1.2 the switch is 2.7 units ahead, so E does nothing and no prompt shows. At z =
		// 0, 1.5 units away, the default "Interact [E]" prompt appears.
		Press(KeyCode.E);
		Assert.Equal("", prompt.text);
		Assert.False(ha.isPlaying);
		p.transform.position = new Vector3(0, 1, 0); Frames();
		Assert.Equal("Interact [E]", prompt.text);
		Press(KeyCode.E);
		Assert.True(ha.IsPlaying("open"));
		p.transform.position = new Vector3(4, 1, 0); Frames();
		Assert.Equal("Open [E]", prompt.text);
		// Using the door switches it to the secondary message and listeners. The next use, after
		// the open clip, switches back.
		Press(KeyCode.E);
		Assert.True(da.IsPlaying("open"));
		Assert.Equal("Close [E]", prompt.text);
		Run(1.2f); Press(KeyCode.E);
		Assert.True(da.IsPlaying("close"));
		Assert.Equal("Open [E]", prompt.text);
	}

	[Fact]
	public void J33_Carry_picks_up_and_drops_with_E_and_pushes_heavy_blocks()
	{
		Floor();
		GUIText prompt = Crosshair();
		GameObject crate = Box("Crate", new Vector3(0, 0.5f, 1.5f), Vector3.one); crate.AddComponent<Rigidbody>().mass = 10;
		GameObject block = Box("Block", new Vector3(4, 0.5f, 1.5f), Vector3.one); block.AddComponent<Rigidbody>().mass = 60;
		block.AddComponent<InteractiveObject>().defaultListeners.receivers = new[] { Call(block, "Push") };
		Add<PushableObject>(block, b => { b.force = 2; b.mode = ForceMode.VelocityChange; });
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0), false);
		// The view pitches 30 degrees down at the crate in front of the player.
		Cam(p).GetComponent<MouseLookLerp>().SetAngles(30, 0);
		Frames();
		Assert.Equal("Pick up [E]", prompt.text);
		// E lifts the 10-mass crate and the prompt changes to "Drop [E]". E again drops it to rest
		// at y = 0.5.
		Press(KeyCode.E); Run(0.5f);
		Assert.True(crate.transform.position.y > 0.8f);
		Assert.Equal("Drop [E]", prompt.text);
		Assert.Same(crate, p.GetComponent<PlayerLogic>().GetDraggedObject());
		Press(KeyCode.E); Run(1);
		Assert.Equal(0.5f, crate.transform.position.y, 2);
		Assert.Equal("Pick up [E]", prompt.text);
		// The 60-mass block only offers Interact. Its Push listener applies a velocity change of 2
		// along the view, moving it in z while x stays 4.
		p.transform.position = new Vector3(3.6f, 1, 0); Frames();
		Assert.Equal("Interact [E]", prompt.text);
		Press(KeyCode.E); Run(0.5f);
		Assert.Equal(4, block.transform.position.x, 3);
		Assert.True(block.transform.position.z > 1.8f);
	}

	[Fact]
	public void Ladder_facing_away_turns_forward_into_climbing_down()
	{
		Floor();
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Box("Ladder", new Vector3(0, 3, 1), new Vector3(2, 6, 1.5f), true).AddComponent<Ladder>();
		Input.SetAxis("Vertical", 1); Run(2);
		float top = p.transform.position.y, z = p.transform.position.z;
		// Turned 180 degrees on the ladder, forward input climbs down 0.5 to 0.7 in half a second
		// without moving off it.
		Cam(p).GetComponent<MouseLookLerp>().SetAngles(0, 180); Run(0.5f);
		Assert.InRange(top - p.transform.position.y, 0.5f, 0.7f);
		Assert.Equal(z, p.transform.position.z, 2);
	}

	[Fact]
	public void Platform_without_loop_stops_after_one_round_trip()
	{
		GameObject deck = Box("Platform", new Vector3(0, 0, 0), Vector3.one);
		// At default speed, with loop off and a 0.5-second wait, the deck is at z = 2 by 2.3
		// seconds and back at 0 by 4.8. Three seconds later it is still there.
		Add<MovingPlatform>(deck, m => { m.moveToPoint = new Vector3(0, 0, 2); m.loop = false; m.waitFor = 0.5f; });
		Run(2.3f);
		Assert.Equal(2, deck.transform.position.z, 2);
		Run(2.5f);
		Assert.Equal(0, deck.transform.position.z, 2);
		Run(3);
		Assert.Equal(0, deck.transform.position.z, 2);
	}

	[Fact]
	public void Small_drops_and_unlisted_surfaces_stay_quiet()
	{
		// The floor gets a new material that is not in the step list, so walking plays no step
		// sound. A drop of 1.3 units does not dip the spine.
		Floor().collider.sharedMaterial = new PhysicMaterial();
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		p.AddComponent<AudioSource>();
		Add<HeadBob>(p, h => { h.bobVertical = h.bobHorizontal = 0.1f; });
		p.AddComponent<StepHandler>().materials = new[] { new MaterialImpact { physicMaterial = new PhysicMaterial(), playerFootstepSounds = Clip("step", 0.2f) } };
		p.AddComponent<Lander>();
		Transform spine = p.transform.Find("Spine");
		Input.SetAxis("Vertical", 1);
		Assert.Equal(0, Track(120, () => p.audio.isPlaying ? 1 : 0).Max());
		Input.SetAxis("Vertical", 0);
		p.transform.position = new Vector3(0, 2.3f, 0);
		Assert.Equal(0, Track(60, () => spine.localPosition.y).Min());
	}

	[Fact]
	public void Mouse_look_on_a_button_turns_only_while_it_is_held()
	{
		// With the MouseRight key, mouse X turns the view only while button 1 is down, and the yaw
		// holds its value after release.
		var look = Add<MouseLookLerp>(MainCamera(Vector3.zero, Vector3.forward).gameObject, m => m.key = MouseLookLerp.ActivateButton.MouseRight);
		Mouse(0.01f, 30);
		Assert.Equal(0, look.transform.eulerAngles.y);
		Input.SetMouseButton(1, true); Mouse(0.01f, 30);
		float held = look.transform.eulerAngles.y;
		Assert.True(held > 1);
		Input.SetMouseButton(1, false); Mouse(0.01f, 30);
		Assert.Equal(held, look.transform.eulerAngles.y);
	}

	[Fact]
	public void Health_pickup_is_capped_and_damage_truncated()
	{
		Floor();
		RestartPrompt();
		var logic = SpawnPlayer(new Vector3(0, 1.05f, 0)).GetComponent<PlayerLogic>();
		// The test expects the player to survive a hit of 30, a pickup and a hit of 99.9, then die
		// from a hit of 1.
		logic.OnHit(new HitInfo(30)); logic.SendMessage("OnHealthPickup"); logic.OnHit(new HitInfo(99.9f));
		Assert.True(logic.IsAlive());
		logic.OnHit(new HitInfo(1));
		Assert.False(logic.IsAlive());
	}

	[Fact]
	public void Door_requests_replace_the_waiting_one_and_items_are_given_once()
	{
		GameObject hatch = Obj("Hatch"); Animation ha = Clips(hatch, "open", "close"); DoorBase door = hatch.AddComponent<DoorBase>();
		// Open, Close, Open in a row: the last request replaces the waiting Close, so after the
		// open clip nothing more plays. A Close sent afterwards plays.
		door.Open(); door.Close(); door.Open(); Run(1.5f);
		Assert.False(ha.isPlaying);
		door.Close(); Frames();
		Assert.True(ha.IsPlaying("close"));
		Floor();
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0));
		GameObject key = Box("Key", new Vector3(0, 1, 4), new Vector3(2, 2, 2), true);
		Add<ItemPickup>(key, k => { k.item = Obj("Model"); k.Event = "red"; k.pickupSound = Clip("ding", 0.1f); });
		// Entering the key trigger twice plays the pickup sound only the first time.
		for (int i = 0; i < 2; i++) { p.transform.position = new Vector3(0, 1, 4); Frames(2); Assert.Equal(i == 0, key.audio.isPlaying); p.transform.position = Vector3.up; Run(0.2f); }
	}

	[Fact]
	public void Heavy_or_distant_bodies_are_not_carried()
	{
		Floor();
		GUIText prompt = Crosshair();
		// Neither the 50-mass block right ahead nor the 10-mass crate 3 units ahead of the second
		// position gets a prompt, and neither is picked up.
		GameObject block = Box("Block", new Vector3(0, 0.5f, 1.5f), Vector3.one); block.AddComponent<Rigidbody>().mass = 50;
		GameObject crate = Box("Crate", new Vector3(4, 0.5f, 3f), Vector3.one); crate.AddComponent<Rigidbody>().mass = 10;
		GameObject p = SpawnPlayer(new Vector3(0, 1.05f, 0), false);
		Cam(p).GetComponent<MouseLookLerp>().SetAngles(30, 0);
		PlayerLogic logic = p.GetComponent<PlayerLogic>();
		Press(KeyCode.E);
		Assert.Equal("", prompt.text);
		Assert.Null(logic.GetDraggedObject());
		p.transform.position = new Vector3(4, 1, 0); Press(KeyCode.E);
		Assert.Equal("", prompt.text);
		Assert.Null(logic.GetDraggedObject());
	}
}
