/*
 * Checks the level machinery by building scenes in code, running frames and asserting on
 * transforms, materials, overlay colours and private fields: teleport pads, pooled random rooms,
 * room visibility doors, cut scenes, faders, camera effects, runtime animation, material animators
 * and the tweener. Overlay reads the colour of the full-screen fade object named "iTween Camera
 * Fade", which the Fader, cut scene and teleport tests all share. Pad, RoomTrigger, Mover, Event
 * and Gui build the repeated fixtures. Private state is read through Field where no public member
 * exposes it. Each test assumes a fresh scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ExtensionMethods;

public class MachineryTests : GameTest
{
	/// <summary>
	/// Allows 0.05 by default, looser than the gravity tests, because these tests move objects over
	/// time.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
	}

	static void Near(float expected, float actual, float tolerance = 0.02f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	static Material Mat() { return new Material(Shader.Find("Diffuse")); }

	/// <summary>
	/// All screen fades here act on one shared overlay object, found by name each call so a test
	/// sees the object's current colour.
	/// </summary>
	static Color Overlay() { return GameObject.Find("iTween Camera Fade").guiTexture.color; }

	static GameObject Floor() { return Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)); }

	static Teleport Pad(string name, Vector3 at, bool on, Teleport to)
	{
		// A 3×2×3 trigger box, so placing the player on the pad's centre puts it inside.
		GameObject go = Box(name, at, new Vector3(3, 2, 3), true);
		Teleport pad = go.AddComponent<Teleport>();
		pad.isOn = on; pad.TeleportTo = to;
		pad.materialOn = Mat(); pad.materialOff = Mat();
		pad.effect = go.AddComponent<ParticleSystem>();
		// The mesh effect is a child with its own renderer, so a test can check whether the pad
		// turns that renderer on.
		pad.meshEffect = Obj(name + "Effect", at, go.transform).transform;
		pad.meshEffect.gameObject.AddComponent<MeshRenderer>();
		return pad;
	}

	[Fact]
	public void J41_Teleport_fades_and_moves_the_player_in_front_of_the_enabled_linked_pad()
	{
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Teleport a = Pad("A", new Vector3(-10, 1, 0), false, null), b = Pad("B", new Vector3(10, 1, 0), true, a);
		a.transform.forward = Vector3.right;
		Frames();
		a.TeleportTo = b;
		// Enabling pad a links b back to it, lights a and starts b's effects.
		a.SendMessage("Enable", true);
		Assert.Same(a, b.TeleportTo);
		Assert.Same(a.materialOn, a.renderer.sharedMaterial);
		Assert.True(b.effect.isPlaying && b.meshEffect.renderer.enabled);
		player.transform.position = new Vector3(10, 1.05f, 0);
		Run(0.4f);
		// The player is still on b at 0.4 s while the overlay fades out past half.
		Near(new Vector3(10, 1.05f, 0), player.transform.position, 0.2f);
		Assert.True(Overlay().a > 0.5f);
		Run(0.2f);
		// By 0.6 s the player stands one unit in front of a. Pad a faces +x, so that is x = -9.
		Near(new Vector3(-9, 1, 0), player.transform.position, 0.1f);
		Run(1f);
		// The overlay has faded back to clear and the player has stayed put on arrival.
		Assert.Equal(0f, Overlay().a);
		Near(new Vector3(-9, 1, 0), player.transform.position, 0.1f);
	}

	static RandomRoomTrigger RoomTrigger(Transform parent, Vector3 at, RandomRoomManager manager)
	{
		GameObject go = Box("Trigger", at, new Vector3(6, 2, 2), true);
		go.transform.parent = parent;
		RandomRoomTrigger trigger = go.AddComponent<RandomRoomTrigger>();
		trigger.manager = manager;
		trigger.triggerOnce = true;
		// Each trigger's attach point lies 5 units past it and one unit down. With the trigger at
		// z = 5 that is z = 10, the floor height where the next tile starts.
		trigger.attachToPoint = Obj("Attach", at + new Vector3(0, -1, 5), parent).transform;
		return trigger;
	}

	[Fact]
	public void J42_Random_rooms_place_pooled_tiles_and_return_the_one_before_last()
	{
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		RandomRoomManager manager = Obj("Manager").AddComponent<RandomRoomManager>();
		// The tile prefab holds its own trigger, so every placed tile can call for the next one.
		GameObject tile = Engine.MakePrefab(Obj("Tile"));
		// The prefab's trigger has no manager, so placement depends on the manager reaching the
		// copy's trigger.
		RoomTrigger(tile.transform, new Vector3(0, 1, 5), null);
		manager.prefabs = new[] { tile };
		RoomTrigger(null, new Vector3(0, 1, 5), manager);
		var tiles = new List<Transform>();
		for (int i = 1; i <= 5; i++)
		{
			// For step i the player stands at z = 10i - 5, inside the trigger of the last tile, so
			// the next tile lands at z = 10i.
			player.transform.position = new Vector3(0, 1.05f, 10 * i - 5);
			Run(1.1f);
			tiles.Add(Field<Transform>(manager, "lastTile"));
			Near(new Vector3(0, 0, 10 * i), tiles[i - 1].position);
		}
		// Five placements use only three tile objects, so the pool reuses them: the fourth reuses
		// the first and the fifth reuses the second.
		Assert.Equal(3, new HashSet<Transform>(tiles).Count);
		Assert.Same(tiles[0], tiles[3]);
		Assert.Same(tiles[1], tiles[4]);
		// The third tile, the one before last, is taken back and deactivated, while the last two
		// placed stay active.
		Assert.False(tiles[2].gameObject.active);
		Assert.True(tiles[3].gameObject.active && tiles[4].gameObject.active);
	}

	[Fact]
	public void J43_Room_visibility_shows_the_room_ahead_by_the_side_entered_and_hides_the_one_left()
	{
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, -3));
		RoomVisibilityManager door = Box("Door", new Vector3(0, 1, 0), new Vector3(4, 2, 1), true).AddComponent<RoomVisibilityManager>();
		door.roomNext = Obj("Next").transform; door.roomPrevious = Obj("Previous").transform;
		// Only the previous room starts active.
		door.roomNext.gameObject.SetActiveRecursively(false);
		var states = new List<string>();
		// The player walks through the door and back: just before it, just past it, far beyond,
		// then back the same way and out the far side.
		foreach (float z in new[] { -0.8f, 0.8f, 3f, 0.8f, -0.8f, -3f })
		{
			player.transform.position = new Vector3(0, 1.05f, z);
			Run(0.1f);
			states.Add((door.roomPrevious.gameObject.active ? "P" : "-") + (door.roomNext.gameObject.active ? "N" : "-"));
		}
		// Entering from the front shows the next room, and moving on hides the previous one.
		// Returning shows both again, and leaving back out hides the next room.
		Assert.Equal(new[] { "PN", "PN", "-N", "PN", "PN", "P-" }, states);
	}

	static MovieEvent Event(movieEventType type, float start, GameObject listener = null)
	{
		// Every event gets a duration of 0.5, which the fade and switch events use.
		return new MovieEvent { type = type, start = start, listener = listener, duration = 0.5f };
	}

	static CameraMover Mover(string name, float x)
	{
		CameraMover mover = Obj(name).AddComponent<CameraMover>();
		mover.moveDuration = 2;
		mover.path = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// Three waypoints: (x, 1, 0), (x, 1, 10) and (x + 10, 1, 10). The last two face +x.
			mover.path[i] = Obj(name + i, new Vector3(x + (i == 2 ? 10 : 0), 1, i == 0 ? 0 : 10)).transform;
			mover.path[i].rotation = Quaternion.Euler(0, i == 0 ? 0 : 90, 0);
			mover.path[i].gameObject.AddComponent<WaypointCamera>();
		}
		return mover;
	}

	[Fact]
	public void J44_Cut_scene_plays_its_events_in_time_moves_the_camera_and_a_key_skips_to_the_end()
	{
		Transform camera = Obj("MovieCamera").transform;
		CameraMover shotB = Mover("Shot B", 20), mover = Mover("Mover", 0);
		CameraManager manager = Obj("Movie").AddComponent<CameraManager>();
		manager.movieCamera = camera;
		MovieEvent call = Event(movieEventType.callScript, 0.5f);
		// The call event names a static method as "Class.Method" and passes the integer 2.
		call.receiver.method = "Game.SetDifficulty"; call.receiver.argument = Listener.Argument.aInt; call.receiver.intArgument = 2;
		manager.events = new[] { Event(movieEventType.fadeIn, 0), Event(movieEventType.cameraSwitch, 0.2f, mover.gameObject), call,
			Event(movieEventType.fadeOut, 4), Event(movieEventType.cameraSwitch, 5, shotB.gameObject) };
		WaypointCamera look = Obj("Look").AddComponent<WaypointCamera>();
		look.target = Obj("Target", new Vector3(5, 0, 0)).transform;
		Run(0.4f);
		// At 0.4 s the 0.5 s call has not fired yet, and the camera is near the start of its path
		// after the 0.2 s switch.
		Assert.NotEqual(2, Game.GetDifficulty());
		Near(new Vector3(0, 1, 2), camera.position, 0.5f);
		Run(0.8f);
		Assert.Equal(2, Game.GetDifficulty());
		Near(0.5f, Overlay().a);
		Near(new Vector3(0, 1, 10), camera.position, 0.5f);
		// A WaypointCamera at the origin with a target at (5, 0, 0) faces +x.
		Near(Vector3.right, look.transform.forward);
		// Skipped during the first shot: the camera ends at the last switch's last waypoint and stays.
		Press(KeyCode.Space);
		Run(5);
		// After the skip the camera sits at shot B's last waypoint, (20 + 10, 1, 10), facing +x,
		// and the manager turns itself off.
		Near(new Vector3(30, 1, 10), camera.position, 0.01f);
		Near(Vector3.right, camera.forward);
		Near(0.5f, Overlay().a);
		Assert.False(manager.enabled);
	}

	static GUITexture Gui(string name, bool active = true)
	{
		GameObject go = Obj(name);
		// An inactive object gets its component before it becomes active, so ResizeToScreen can be
		// set up before it runs.
		go.active = active;
		return go.AddComponent<GUITexture>();
	}

	[Fact]
	public void J45_Fades_of_the_overlay_objects_and_gui_textures()
	{
		Fader.FadeOut();
		Run(1.1f);
		Near(0.5f, Overlay().a);
		Fader.FadeIn();
		// FadeIn first sets the overlay fully opaque, then fades it to clear.
		Assert.Equal(1f, Overlay().a);
		Run(1.1f);
		Near(0f, Overlay().a);
		Fader.FadeFromTo(Color.red, Color.blue, 0.5f);
		// FadeFromTo applies the start colour at once and ends exactly on the end colour.
		Assert.Equal(Color.red, Overlay());
		Run(0.6f);
		Assert.Equal(Color.blue, Overlay());
		GameObject cube = Box("Cube", Vector3.zero, Vector3.one);
		Fader.FadeTo(cube, Color.green, 0.5f);
		Run(0.6f);
		Assert.Equal(Color.green, cube.renderer.material.color);

		FadeScript fade = Gui("Fade").gameObject.AddComponent<FadeScript>();
		fade.colorFinish = Color.yellow;
		// A listener with no target object calls the named static method at the end of the fade.
		fade.fadeins = new[] { new Listener { method = "Game.SetDifficulty", argument = Listener.Argument.aInt, intArgument = 1 } };
		fade.ToStart();
		fade.FadeIn(0.5f);
		Run(0.4f);
		// Not yet at 0.4 s of a 0.5 s fade, but done by 0.6 s, with the final colour applied.
		Assert.Equal(0, Game.GetDifficulty());
		Run(0.2f);
		Assert.Equal(Color.yellow, fade.guiTexture.color);
		Assert.Equal(1, Game.GetDifficulty());

		GUITexture screen = Gui("Screen");
		ScreenFader screenFader = screen.gameObject.AddComponent<ScreenFader>();
		screenFader.TimeToFade = 3;
		// The keypad starts a fade that takes the given 3 s. The private flag is true while it
		// runs and false after, and the alpha settles at 0.6.
		Press(KeyCode.Keypad4);
		Run(2f);
		Assert.True(Field<bool>(screenFader, "fading"));
		Run(1.1f);
		Assert.False(Field<bool>(screenFader, "fading"));
		Near(0.6f, screen.color.a);
		Press(KeyCode.Keypad6);
		Run(1.1f);
		Near(0f, screen.color.a);

		GUITexture fit = Gui("Fit", false);
		fit.texture = new Texture2D(1024, 512);
		fit.gameObject.AddComponent<ResizeToScreen>().mode = ResizeToScreen.Mode.FitWidth;
		fit.gameObject.active = true;
		// FitWidth makes the inset two pixels wider than the screen, keeps the texture's 2:1 ratio
		// and centres it with negative half offsets. At 800 wide that gives 802 × 401 at (-401,
		// -200.5).
		Assert.Equal(new Rect(-641, -320.5f, 1282, 641), fit.pixelInset);
		Screen.SetResolution(800, 600, false);
		Frames(2);
		Assert.Equal(new Rect(-401, -200.5f, 802, 401), fit.pixelInset);
	}

	[Fact]
	public void J46_Camera_effects_shake_trail_and_punch()
	{
		CameraShake shake = Obj("Camera", new Vector3(1, 2, 3)).AddComponent<CameraShake>();
		shake.duration = 1;
		shake.offsetY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		Frames();
		// The y curve peaks at 1 halfway through. Shake(2) doubles it, so at 0.5 s y = 2 + 2 = 4.
		shake.SendMessage("Shake", 2f);
		Run(0.5f);
		Near(new Vector3(1, 4, 3), shake.transform.position);
		// Without an argument the peak offset is 1, so y = 3. After the run the camera is back at
		// its start and shaking is false.
		shake.SendMessage("Shake");
		Run(0.5f);
		Near(new Vector3(1, 3, 3), shake.transform.position);
		Run(0.6f);
		Assert.False(shake.shaking);
		Near(new Vector3(1, 2, 3), shake.transform.position, 0.001f);

		Transform target = Obj("Target").transform, parent = Obj("Parent").transform;
		DelayedCamera delayed = Obj("Delayed", new Vector3(0, 1, -2)).AddComponent<DelayedCamera>();
		delayed.parentTarget = target; delayed.delay = 5;
		Transform trailing = Obj("Trailing", Vector3.zero, parent).transform;
		trailing.gameObject.AddComponent<DelayRotation>();
		Frames();
		target.position = new Vector3(5, 0, 0);
		target.rotation = parent.rotation = Quaternion.Euler(0, 90, 0);
		Frames();
		// DelayedCamera keeps its offset of (0, 1, -2) from the target at once, while its rotation
		// lags 60–89° behind the 90° turn.
		Near(new Vector3(5, 1, -2), delayed.transform.position, 0.001f);
		Assert.InRange(Quaternion.Angle(delayed.transform.rotation, target.rotation), 60f, 89f);
		Assert.InRange(Quaternion.Angle(trailing.rotation, parent.rotation), 30f, 89f);
		Run(2);
		Assert.True(Quaternion.Angle(delayed.transform.rotation, target.rotation) < 0.5f);
		Assert.True(Quaternion.Angle(trailing.rotation, parent.rotation) < 0.5f);

		GameObject punched = Obj("Punched");
		punched.AddComponent<ShakeObject>().shakePeriod = 0.5f;
		Run(1);
		float max = 0;
		// Samples the shaken object over 30 frames and keeps the largest distance from the origin.
		for (int i = 0; i < 30; i++, Frames()) max = Mathf.Max(max, punched.transform.position.magnitude);
		Assert.InRange(max, 0.3f, 1.8f);
	}

	static AnimationClip Slide(float from, float to)
	{
		var clip = new AnimationClip();
		// The clip moves the root's local x linearly from from to to over one second.
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, from, 1, to));
		return clip;
	}

	[Fact]
	public void J47_Runtime_animation_of_material_values_and_clips()
	{
		GameObject cube = Box("Cube", Vector3.zero, Vector3.one);
		cube.renderer.material = Mat();
		Animator.Float(cube, "Material", "_Cutoff", 1, 1);
		Run(0.5f);
		// Halfway through a one-second tween from its start to 1, the cutoff is near 0.5.
		Near(0.5f, cube.renderer.material.GetFloat("_Cutoff"), 0.05f);
		Run(0.6f);
		Assert.Equal(1f, cube.renderer.material.GetFloat("_Cutoff"));
		Assert.Null(cube.GetComponent<Animator>());
		// The runtime tween leaves neither an Animator nor an Animation component behind.
		Assert.Null(cube.animation);
		Animator.MaterialColor(cube, "_Color", Color.black, 0.5f);
		Run(0.6f);
		Assert.Equal(Color.black, cube.renderer.material.color);
		cube.AnimateFloat("Material", "_Glow", 2, 0.5f);
		Run(0.6f);
		Assert.Equal(2f, cube.renderer.material.GetFloat("_Glow"));
		GameObject tagged = Box("Tagged", Vector3.zero, Vector3.one);
		tagged.tag = "EditorOnly";
		Obj("Test").AddComponent<TestAnimator>();
		Run(5);
		Near(0.5f, tagged.renderer.material.color.r, 0.05f);

		GameObject door = Obj("Door");
		door.AddComponent<MeshRenderer>().material = Mat();
		door.AddComponent<SwitchColor>().targetColor = Color.red;
		Animation anim = door.AddComponent<Animation>();
		AnimationClip open = Slide(0, 2);
		anim.AddClip(open, "open"); anim.AddClip(Slide(2, 0), "close");
		// The event at time 1, the end of "open", calls Switch, which turns the colour to red.
		Animator.AddEvent(open, 1, "Switch");
		Assert.Equal(1f, Animator.GetClipLength(door, "open"));
		Animator.Play(door, "open");
		Run(1.1f);
		Assert.Equal(2f, door.transform.position.x);
		Assert.Equal(Color.red, door.renderer.material.color);
		Animator.CrossFade(door, "close");
		Run(1.1f);
		Assert.Equal(0f, door.transform.position.x);
		// The Hashtable form starts "open" at 0.5 s into the clip, which gives x = 1.
		Animator.Play(new Hashtable { { "target", door }, { "name", "open" }, { "time", 0.5f } });
		Frames();
		Near(1f, door.transform.position.x, 0.05f);
		// With the third argument true, playing continues from x = 1, and 0.25 s later it is at
		// 1.5 instead of restarting from 0.
		Animator.Play(door, "open", true);
		Run(0.25f);
		Near(1.5f, door.transform.position.x, 0.05f);
		// Stop freezes the door where it is.
		Animator.Stop(door);
		Run(0.5f);
		Near(1.5f, door.transform.position.x, 0.05f);
		Assert.Same(anim, door.animation);
	}

	static Renderer Rend(string name)
	{
		Renderer r = Obj(name).AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat();
		return r;
	}

	[Fact]
	public void J48_Material_animation_drives_floats_offsets_sprites_colours_and_seeds()
	{
		Renderer glow = Rend("Glow"), tex = Rend("Tex"), linear = Rend("Linear"), sprite = Rend("Sprite"), smooth = Rend("Smooth"), scroll = Rend("Scroll"), bolt = Rend("Bolt");
		FloatParameterAnimator floats = glow.gameObject.AddComponent<FloatParameterAnimator>();
		// Curves are sampled at elapsed time over animationTime, so at 1.1 s of 2 the linear curve
		// gives 0.55.
		floats.animationTime = 2; floats.fParameter.value = AnimationCurve.Linear(0, 0, 1, 1);
		// A copy loads the fields it was given.
		floats.fParameter.floatName = "_Rim"; Object.Instantiate(glow.gameObject); floats.fParameter.floatName = "_Glow";
		Material texShared = tex.sharedMaterial;
		tex.gameObject.active = false;
		TextureParameterAnimator scales = tex.gameObject.AddComponent<TextureParameterAnimator>();
		scales.useSharedMaterial = false; scales.animationTime = 2;
		scales.textureParameter.tparameter = TextureParameterAnimator.CTexture.TextureParameter.Scale;
		// Scale x goes from 1 to 3, so at 0.55 it is 1 + 2 × 0.55 = 2.1.
		scales.textureParameter.x = AnimationCurve.Linear(0, 1, 1, 3); scales.textureParameter.y = AnimationCurve.Linear(0, 1, 1, 1);
		tex.gameObject.active = true;
		LinearAnimator frames = linear.gameObject.AddComponent<LinearAnimator>();
		frames.totalFrames = 4; frames.speed = 4;
		sprite.gameObject.AddComponent<SpriteAnimator>();
		smooth.gameObject.AddComponent<SmoothAnimator>().offsetSpeed = new Vector2(1, 0);
		scroll.gameObject.AddComponent<TextureScroll>().speed = new Vector2(0, 0.5f);
		Renderer bolt2 = Obj("Bolt2").AddComponent<MeshRenderer>();
		bolt2.sharedMaterial = bolt.sharedMaterial;
		Material shared = bolt.sharedMaterial;
		bolt.gameObject.AddComponent<LightningBolt>(); bolt2.gameObject.AddComponent<LightningBolt>();
		Run(1.1f);
		Near(0.55f, glow.sharedMaterial.GetFloat("_Glow")); Near(0.55f, glow.sharedMaterial.GetFloat("_Rim"));
		Near(2.1f, tex.material.GetTextureScale("_MainTex").x, 0.05f);
		// With useSharedMaterial false, the original shared material keeps its scale of 1.
		Assert.Equal(Vector2.one, texShared.GetTextureScale("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0), linear.material.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0.5f), sprite.material.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0.25f), sprite.material.GetTextureScale("_MainTex"));
		Near(1.1f, smooth.sharedMaterial.GetTextureOffset("_MainTex").x);
		// Scroll speed 0.5 for 1.1 s gives an offset of 0.55.
		Near(0.55f, scroll.sharedMaterial.GetTextureOffset("_MainTex").y);
		// Each bolt gets its own material with a nonzero random seed. The seeds differ and the
		// original shared material keeps 0.
		Assert.NotSame(bolt.sharedMaterial, bolt2.sharedMaterial);
		Assert.InRange(bolt.sharedMaterial.GetFloat("_StartSeed"), 0.001f, 1000f);
		Assert.NotEqual(bolt.sharedMaterial.GetFloat("_StartSeed"), bolt2.sharedMaterial.GetFloat("_StartSeed"));
		Assert.Equal(0f, shared.GetFloat("_StartSeed"));

		SwitchColor switcher = Rend("Switch").gameObject.AddComponent<SwitchColor>();
		switcher.targetColor = Color.red;
		Frames();
		switcher.SendMessage("Switch");
		Assert.Equal(Color.red, switcher.renderer.material.color);
		switcher.SendMessage("Switch");
		// A second Switch returns the colour to white.
		Assert.Equal(Color.white, switcher.renderer.material.color);
	}

	[Fact]
	public void J49_Tweener_reaches_its_end_values_in_time_removes_itself_and_stops()
	{
		GameObject panel = Obj("Panel");
		GUITexture child = Gui("Child"), from = Gui("From");
		child.transform.parent = panel.transform;
		Color grey = from.color;
		GameObject mover = Obj("Mover");
		AudioSource music = Obj("Music").AddComponent<AudioSource>();
		music.gameObject.AddComponent<AudioPlayer>();
		// A colour tween on the parent also reaches the child's GUITexture.
		Tweener.ColorTo(panel, Color.red, 0.5f);
		Tweener.ColorFrom(from.gameObject, Color.blue, 0.5f);
		Tweener.MoveTo(mover, new Vector3(3, 0, 0), 0.5f);
		Tweener.ValueTo(music.gameObject, 1, 0.2f, "SetVolume", 0.5f);
		Run(0.3f);
		Assert.InRange(mover.transform.position.x, 1f, 2f);
		Assert.InRange(music.volume, 0.4f, 0.8f);
		Run(0.3f);
		Assert.Equal(Color.red, child.color);
		// ColorFrom starts at blue and ends on the texture's own grey.
		Assert.Equal(grey, from.color);
		Assert.Equal(new Vector3(3, 0, 0), mover.transform.position);
		Assert.Equal(0.2f, music.volume);
		// Each finished tween removes its own component.
		Assert.Empty(Object.FindObjectsOfType(typeof(Tweener)));
		Tweener.MoveTo(mover, Vector3.zero, 0.5f);
		Run(0.3f);
		Tweener.Stop(mover);
		Vector3 stopped = mover.transform.position;
		Run(0.5f);
		// Stop halts the move halfway, and the object does not move afterward.
		Assert.Equal(stopped, mover.transform.position);
		Assert.InRange(stopped.x, 1f, 2f);
	}

	[Fact]
	public void Tweener_stacked_tweens_each_finish_and_remove_only_themselves_and_a_moved_body_is_kinematic_meanwhile()
	{
		GUITexture gui = Gui("Gui");
		Tweener.MoveTo(gui.gameObject, new Vector3(2, 0, 0), 1);
		Tweener.ColorTo(gui.gameObject, Color.red, 0.5f);
		Run(0.6f);
		Assert.Equal(Color.red, gui.color);
		// The 0.5 s colour tween has removed only itself, leaving the 1 s move running.
		Assert.Single(gui.GetComponents<Tweener>());
		Run(0.5f);
		Assert.Equal(new Vector3(2, 0, 0), gui.transform.position);
		Assert.Empty(gui.GetComponents<Tweener>());
		Rigidbody body = Obj("Body").AddComponent<Rigidbody>();
		Tweener.MoveTo(body.gameObject, new Vector3(0, 5, 0), 0.5f);
		Run(0.3f);
		// The body is kinematic during the move and no longer kinematic after it ends.
		Assert.True(body.isKinematic);
		Run(0.4f);
		Assert.False(body.isKinematic);
		Assert.InRange(body.position.y, 4.5f, 5f);
	}

	[Fact]
	public void Cut_scene_skips_only_on_its_key_to_its_last_event_and_a_camera_switch_stops_the_last_switched_mover()
	{
		Transform camera = Obj("MovieCamera").transform;
		CameraMover first = Mover("First", 0), second = Mover("Second", 50);
		CameraManager manager = Obj("Movie").AddComponent<CameraManager>();
		manager.movieCamera = camera;
		// With Selected, only the chosen key skips, so Space below is ignored.
		manager.escapeKey = CameraManager.KeyToEscape.Selected; manager.key = KeyCode.Escape;
		manager.events = new[] { Event(movieEventType.cameraSwitch, 0, first.gameObject), Event(movieEventType.fadeOut, 0.5f),
			Event(movieEventType.cameraSwitch, 1, second.gameObject),
			Event(movieEventType.fadeIn, 9) };
		Run(0.5f);
		Press(KeyCode.Space);
		Assert.True(manager.enabled);
		Near(new Vector3(0, 1, 5.3f), camera.position, 0.5f);
		Run(1);
		// Switching to the second mover clears the first mover's moved object.
		Assert.Null(first.objectToMove);
		Near(new Vector3(50, 1, 5.3f), camera.position, 0.5f);
		Press(KeyCode.Escape);
		// Escape skips, turning the manager off.
		Assert.False(manager.enabled);
		Run(1);
		Near(0.5f, Overlay().a);
		// The second mover still carries the camera toward its end near (55, 1, 10).
		Near(new Vector3(55, 1, 10), camera.position, 1);
	}

	[Fact]
	public void Teleport_needs_both_pads_on_and_the_arrival_pad_waits_until_the_player_steps_off()
	{
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Teleport a = Pad("A", new Vector3(-10, 1, 0), true, null), b = Pad("B", new Vector3(10, 1, 0), true, a);
		a.TeleportTo = b;
		Frames();
		b.SendMessage("Enable", false);
		// Turning off the destination pad clears the link from a and stops the effects on both
		// pads.
		Assert.Null(a.TeleportTo);
		Assert.False(a.effect.isPlaying || b.effect.isPlaying || a.meshEffect.renderer.enabled);
		foreach (float x in new[] { 10f, 0f, -10f, 0f })
		{
			player.transform.position = new Vector3(x, 1.05f, 0);
			Run(1);
			// With the pads off the player can stand on either pad without being moved.
			Near(new Vector3(x, 1, 0), player.transform.position, 0.1f);
		}
		b.SendMessage("Enable", true);
		player.transform.position = new Vector3(-10, 1.05f, 0);
		Run(2);
		// Pad b faces +z, so arrival puts the player one unit in front of it, at (10, 1, 1).
		Near(new Vector3(10, 1, 1), player.transform.position, 0.1f);
		player.transform.position = new Vector3(0, 1.05f, 0);
		// The player must step off the arrival pad before that pad can send them back.
		Frames(2);
		player.transform.position = new Vector3(10, 1.05f, 0);
		Run(1);
		Near(new Vector3(-10, 1, 1), player.transform.position, 0.1f);
	}

	[Fact]
	public void Animator_keeps_an_animation_the_object_had()
	{
		GameObject door = Obj("Door");
		door.AddComponent<MeshRenderer>().material = Mat();
		Animation anim = door.AddComponent<Animation>();
		anim.AddClip(Slide(0, 2), "open");
		// A material tween on an object that already has an Animation keeps that component and
		// adds no Animator.
		Animator.MaterialFloat(door, "_Glow", 1, 0.5f);
		Run(0.6f);
		Assert.Equal(1f, door.renderer.material.GetFloat("_Glow"));
		Assert.Null(door.GetComponent<Animator>());
		Assert.Same(anim, door.animation);
		Animator.Play(door, "open");
		Run(1.1f);
		Assert.Equal(2f, door.transform.position.x);
	}

	[Fact]
	public void Fader_skips_a_fade_the_overlay_already_shows()
	{
		Fader.FadeIn();
		// FadeIn on an overlay that is already clear starts no tween.
		Assert.Equal(0, iTween.Count(GameObject.Find("iTween Camera Fade")));
		Fader.FadeOut();
		Run(1.1f);
		Fader.FadeOut();
		// A second FadeOut once the overlay shows 0.5 starts no tween either.
		Assert.Equal(0, iTween.Count(GameObject.Find("iTween Camera Fade")));
		Near(0.5f, Overlay().a);
	}
}
