/*
 * Checks the gravity-switching features by building small scenes in code, driving frames and input
 * through the GameTest helpers, and asserting on positions, materials and the listeners' records.
 * Probe is the shared observer: it records the "OnGravityChanged" broadcasts and the messages sent
 * to its object by name, and other tests read its list and counts. Panel, Make, To, Player and
 * Hold build the scenes and drive input so each test can stay short. Tests assume a fresh scene
 * with default gravity. Panels, hammers and the walker all answer to GravitySurface.SetGravity and
 * ResetGravity.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GravityTests : GameTest
{
	/// <summary>
	/// Records every message it gets in arrival order, so a test can assert both which messages
	/// came and how many.
	/// </summary>
	class Probe : MonoBehaviour
	{
		public List<string> got = new List<string>();
		/// <summary>
		/// Subscribing in OnEnable and unsubscribing in OnDisable ties the subscription to the
		/// component's life, so a destroyed or disabled probe stops counting gravity changes.
		/// </summary>
		void OnEnable() { Messenger.AddListener("OnGravityChanged", Changed); }
		void OnDisable() { Messenger.RemoveListener("OnGravityChanged", Changed); }
		void Changed() { got.Add("Gravity"); }
		/// <summary>
		/// Keeps the last fall height so a test can check that a landing came from a real drop.
		/// </summary>
		void OnLand(float fall) { got.Add("Land"); this.fall = fall; }
		/// <summary>
		/// Keeps the largest distance seen, because several collision messages may arrive for one
		/// impact.
		/// </summary>
		void OnCollided(float distance) { got.Add("Collided"); this.fall = Mathf.Max(this.fall, distance); }
		/// <summary>
		/// Named so that the Listener entries built by To can reach it by method name with the
		/// string argument, which becomes the recorded word.
		/// </summary>
		void Hammered(string who) { got.Add(who); }
		void Shake() { got.Add("Shake"); }
		public float fall;
		/// <summary>
		/// Counts exact matches, so "Gravity" and "Land" entries never count for each other.
		/// </summary>
		public int Count(string what) { return got.FindAll(s => s == what).Count; }
	}

	/// <summary>
	/// Builds a gravity panel with both materials and a child light object, so Lit can compare the
	/// renderer's material and the light's active flag.
	/// </summary>
	static GravitySurface Panel(string name, Vector3 at, Vector3 size, int group)
	{
		GameObject go = Obj(name, at);
		go.transform.localScale = size;
		go.AddComponent<MeshRenderer>();
		var panel = go.AddComponent<GravitySurface>();
		panel.groupId = group;
		panel.defaultMaterial = new Material(Shader.Find("Diffuse"));
		panel.glowMaterial = new Material(Shader.Find("Self-Illumin/Diffuse"));
		panel.lightSource = Obj(name + " light", at, go.transform);
		return panel;
	}

	static bool Lit(GravitySurface panel)
	{
		// Lit fails the test on the spot if the light and the glow material disagree, so every
		// call also checks that the two stay in step.
		bool glows = panel.renderer.sharedMaterial == panel.glowMaterial;
		Assert.Equal(glows, panel.lightSource.active);
		return glows;
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		// Compares by distance rather than per axis, so the tolerance bounds the whole error
		// vector.
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}

	/// <summary>A component whose fields are set before its Awake, as a scene's would be.</summary>
	static T Make<T>(string name, Vector3 at, System.Action<T> set, bool box = false) where T : Component
	{
		// With box set, the object also gets a collider, which the hammers need for collider
		// tracking and for the anvil's collision messages.
		GameObject go = box ? Box(name, at, Vector3.one) : Obj(name, at);
		// Unity runs Awake only once the object is active, so deactivating first lets set fill the
		// fields before Awake reads them.
		go.active = false;
		T component = go.AddComponent<T>();
		set(component);
		go.active = true;
		return component;
	}

	static Listener[] To(Probe probe, string who)
	{
		// One receiver entry that calls Probe.Hammered on the probe's object with who as its
		// string, so each hammer's messages can be told apart in probe.got.
		return new[] { new Listener { listener = probe.gameObject, method = "Hammered", argument = Listener.Argument.aString, stringArgument = who } };
	}

	static GameObject Player()
	{
		// The 40×40 floor's top face is at y = 0, and the player spawns 1.05 above it.
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		return SpawnPlayer(new Vector3(0, 1.05f, 0));
	}

	/// <summary>Holds the keys, lets go and waits for the walker to stop; gives how far it went.</summary>
	static Vector3 Hold(GameObject player, float seconds, params KeyCode[] keys)
	{
		Vector3 start = player.transform.position;
		// Keys stay down for the whole run. They are then released and half a second more lets the
		// walker come to rest, so the returned offset is the full travel.
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		Run(seconds);
		foreach (KeyCode key in keys) Input.SetKey(key, false);
		Run(0.5f);
		return player.transform.position - start;
	}

	[Fact]
	public void J21_Gravity_gun_shot_turns_gravity_to_the_panel_and_lights_its_group()
	{
		GravitySurface floor = Panel("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), 0);
		GravitySurface wall = Panel("Wall", new Vector3(0, 5, 10), new Vector3(20, 10, 1), 5), twin = Panel("Twin", new Vector3(0, 5, 14), Vector3.one, 5);
		Probe probe = Obj("Probe").AddComponent<Probe>();
		// Tilts the view a little off level so the shot hits the wall panel at z = 10 rather than
		// the floor.
		SpawnPlayer(new Vector3(0, 1.05f, 0)).GetComponentInChildren<MouseLookLerp>().SetAngles(3, 0);
		Assert.False(Lit(floor) || Lit(wall));
		Click();
		Run(0.2f);
		// Gravity points toward the panel that was hit, here +z, and keeps the 9.8 magnitude.
		Near(Vector3.forward * 9.8f, Gravity.gravity);
		Assert.True(Lit(wall) && Lit(twin) && !Lit(floor));
		// Exactly one broadcast for one shot.
		Assert.Equal(new[] { "Gravity" }, probe.got);

		GravitySurface.ResetGravity();
		Near(Vector3.down * 9.8f, Physics.gravity);
		// Resetting makes the floor's group the lit one again, because the floor lies against the
		// down direction.
		Assert.True(Lit(floor) && !Lit(wall) && !Lit(twin));
		Obj("Keypad").AddComponent<GravityTest>();
		Press(KeyCode.Keypad6);
		Near(Vector3.right * 9.8f, Physics.gravity);
		// Three broadcasts: the shot, the reset and the keypad press.
		Assert.Equal(3, probe.Count("Gravity"));
	}

	[Fact]
	public void J21_Panel_rules()
	{
		GravitySurface right = Panel("Right", new Vector3(10, 0, 0), Vector3.one, 2), front = Panel("Front", new Vector3(0, 0, 10), Vector3.one, 5);
		// A destroyed panel in group 2 must not stop the other group 2 panels from lighting.
		Object.Destroy(Panel("Gone", Vector3.zero, Vector3.one, 2).gameObject);
		Probe probe = Obj("Probe").AddComponent<Probe>();
		Frames(2);
		GravitySurface.ResetGravity();
		// Resetting while gravity is already default sends no broadcast.
		Assert.Empty(probe.got);
		GravitySurface.SetGravity(Vector3.right);
		GravitySurface.SetGravity(Vector3.right);
		Assert.True(Lit(right) && !Lit(front));
		// Setting the same direction twice sends only one broadcast.
		Assert.Single(probe.got);
		GravitySurface.SetGravity(Vector3.forward, 7);
		// Group 7 has no panel here, so an explicit group that matches nothing leaves every panel
		// dark.
		Assert.False(Lit(right) || Lit(front));
	}

	[Fact]
	public void J21_A_plain_wall_or_locked_input_leaves_gravity()
	{
		Box("Plain", new Vector3(0, 5, 12), new Vector3(20, 10, 1));
		GameObject player = Player();
		player.GetComponentInChildren<MouseLookLerp>().SetAngles(3, 0);
		Click();
		// The first shot hits a wall with no GravitySurface, and the panel is added afterward, so
		// only the locked shot could have reached it.
		Run(0.7f);
		Panel("Panel", new Vector3(0, 5, 10), new Vector3(20, 10, 1), 5);
		player.GetComponent<PlayerInputController>().locked = true;
		Click();
		Run(0.2f);
		// Expects Unity's default (0, -9.81, 0), so neither shot changed gravity.
		Near(new Vector3(0, -9.81f, 0), Physics.gravity);
	}

	[Fact]
	public void J22_Objects_follow_gravity_inside_their_limits()
	{
		GravitySurface.SetGravity(Vector3.right);
		GameObject panel = Box("Panel", new Vector3(0, 3, -4), Vector3.one), arrow = Obj("Arrow", panel.transform.position);
		// The panel's up is set along the gravity direction so that AlignToGravity reports it as
		// matching and switches to materialOn.
		panel.transform.up = Vector3.left;
		Material on = new Material(Shader.Find("On")), off = new Material(Shader.Find("Off"));
		AlignToGravity align = arrow.AddComponent<AlignToGravity>();
		align.parent = panel.transform; align.me = arrow.transform; align.materialOn = on; align.materialOff = off; align.alignSpeed = 20;

		GravityAffectedObject affected = Obj("Affected").AddComponent<GravityAffectedObject>();
		// Rotated 90° about y, so the limit is checked along world x whatever the object faces.
		affected.speed = 1; affected.limit = new Vector3(2, 0, 0); affected.transform.rotation = Quaternion.Euler(0, 90, 0);
		Mover mover = Obj("Mover", new Vector3(0, 0, 2)).AddComponent<Mover>();
		mover.speed = 5; mover.LimitMin = Obj("Min", new Vector3(-1, 0, 2)).transform; mover.LimitMax = Obj("Max", new Vector3(1.5f, 0, 2)).transform;
		Translate translate = Obj("Translate", new Vector3(0, 0, 4)).AddComponent<Translate>();
		translate.speed = 5; translate.LimitMin = new Vector3(-1, 0, 4); translate.LimitMax = new Vector3(1.5f, 0, 4);
		// TranslateEx is built through Make because its limit, relative to its start, must be set
		// before Awake.
		TranslateEx translateEx = Make<TranslateEx>("TranslateEx", new Vector3(0, 0, 6), t => { t.speed = 5; t.limit = new Vector3(1.5f, 0, 0); });
		PhysicalObject drifting = Obj("Drifting", new Vector3(0, 0, 8)).AddComponent<PhysicalObject>();
		drifting.mass = 0.2f; drifting.allowedOffset = 1;
		Box("Wall", new Vector3(10, 0, 5), new Vector3(1, 10, 20));
		Obj("Platform", new Vector3(7.5f, 0, 10)).AddComponent<FloatingPlatform>().speed = 2;
		Rigidbody registered = Obj("Registered").AddComponent<Rigidbody>(), awake = Obj("Awake").AddComponent<Rigidbody>();
		registered.gameObject.AddComponent<RegisterRigidbody>(); awake.gameObject.AddComponent<KeepRigidbodyAwake>();
		registered.isKinematic = awake.isKinematic = true;

		Frames(1);
		Assert.Same(off, panel.renderer.sharedMaterial);
		registered.Sleep(); awake.Sleep();
		Run(1f);
		// After one second the arrow has turned to the panel's up, and the panel shows the on
		// material.
		Near(Vector3.left, arrow.transform.up);
		Assert.Same(on, panel.renderer.sharedMaterial);
		// Speed 1 for one second reaches the 2-unit limit along +x, and it may overshoot by at
		// most 0.2.
		Assert.InRange(affected.transform.position.x, 2, 2.2f);
		// Mover and Translate stop exactly at their 1.5 maximum, not at the speed-limited distance
		// of 5.
		Near(new Vector3(1.5f, 0, 2), mover.transform.position, 0.001f);
		Near(new Vector3(1.5f, 0, 4), translate.transform.position);
		Near(new Vector3(1.5f, 0, 6), translateEx.transform.position);
		// allowedOffset 1 lets the light body drift at most 1 unit (plus 0.05) from its start
		// along gravity.
		Assert.InRange(drifting.transform.position.x, 1, 1.05f);
		Assert.InRange(GameObject.Find("Platform").transform.position.x, 8.4f, 8.6f);
		// RegisterRigidbody leaves a sleeping body asleep until gravity changes, and
		// KeepRigidbodyAwake keeps its body awake throughout.
		Assert.True(registered.IsSleeping() && !awake.IsSleeping());
		GravitySurface.SetGravity(Vector3.up);
		Assert.False(registered.IsSleeping());
	}

	[Fact]
	public void J22_Followers_turn_back_from_their_limits()
	{
		Mover mover = Obj("Mover").AddComponent<Mover>();
		mover.speed = 5; mover.LimitMin = Obj("Min", new Vector3(0, -2, 0)).transform; mover.LimitMax = Obj("Max", new Vector3(0, 1, 0)).transform;
		Translate translate = Obj("Translate", new Vector3(0, 0, 2)).AddComponent<Translate>();
		translate.speed = 5; translate.LimitMin = new Vector3(0, -2, 2); translate.LimitMax = new Vector3(0, 1, 2);
		TranslateEx translateEx = Make<TranslateEx>("TranslateEx", new Vector3(0, 0, 4), t => { t.speed = 5; t.limit = new Vector3(0, -2, 0); });
		GravityAffectedObject affected = Obj("Affected", new Vector3(0, 0, 6)).AddComponent<GravityAffectedObject>();
		affected.speed = 1; affected.limit = new Vector3(0, -2, 0);
		Run(0.6f);
		Assert.InRange(affected.transform.position.y, -2.2f, -2f);
		// Under default gravity all three followers stop at y = -2: Mover and Translate at their
		// lower limit, and TranslateEx at its start plus its relative limit.
		Assert.Equal(new[] { -2f, -2f, -2f }, new[] { mover.transform.position.y, translate.transform.position.y, translateEx.transform.position.y }, new FloatNear());
		GravitySurface.SetGravity(Vector3.up);
		Run(0.7f);
		// Reversing gravity sends Mover and Translate to their upper limit of 1, while TranslateEx
		// only goes back to its start at 0, because its single limit is relative and lies one way
		// only.
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { mover.transform.position.y, translate.transform.position.y, translateEx.transform.position.y }, new FloatNear());
	}

	class FloatNear : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.001f; }
		/// <summary>
		/// A constant hash puts every float in one bucket, so values within 0.001 of each other are
		/// never split apart by hashing before Equals runs.
		/// </summary>
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void J23_Hammers_slam_along_gravity_and_tell_their_listeners()
	{
		Probe probe = Obj("Probe").AddComponent<Probe>(), anvil = Box("Anvil", new Vector3(3, 1.5f, 0), Vector3.one, true).AddComponent<Probe>();
		HammerScript hammer = Make<HammerScript>("Hammer", new Vector3(0, 5, 0), h => { h.speed = 7; h.limit = new Vector3(0, -3, 0); h.hammerListeners.receivers = To(probe, "Script"); }, true);
		HammerBase hammerBase = Make<HammerBase>("HammerBase", new Vector3(3, 5, 0), h => { h.speed = 7; h.limit = new Vector3(0, -3, 0); h.hammerListeners.receivers = To(probe, "Base"); h.collidersToTrack = new[] { anvil.collider }; }, true);
		Run(0.7f);
		// Both hammers start at y = 5 with a limit of -3, so they stop at y = 2. At speed 7 the 3
		// units take about 0.43 s, inside the 0.7 s run.
		Assert.Equal(new[] { 2f, 2f }, new[] { hammer.transform.position.y, hammerBase.transform.position.y });
		Assert.True(probe.Count("Script") == 1 && probe.Count("Base") == 1);
		// The anvil is a tracked collider, so it is told of the impact with a distance above 2.
		Assert.True(anvil.Count("Collided") > 0 && anvil.fall > 2);
		GravitySurface.SetGravity(Vector3.up);
		Run(0.7f);
		Assert.Equal(new[] { 5f, 5f }, new[] { hammer.transform.position.y, hammerBase.transform.position.y });
		// The return trip to y = 5 sends each listener a second message.
		Assert.True(probe.Count("Script") == 2 && probe.Count("Base") == 2);

		Box("Wall", new Vector3(2, 1, 10), new Vector3(1, 2, 20));
		Probe camera = MainCamera(new Vector3(0, 1, 0), Vector3.forward).gameObject.AddComponent<Probe>();
		GameObject crate = Box("Crate", new Vector3(0, 1, 10), Vector3.one);
		crate.AddComponent<Rigidbody>().useGravity = false;
		RigidbodyHammer pusher = crate.AddComponent<RigidbodyHammer>();
		pusher.initialForce = 0.3f; pusher.mode = ForceMode.Impulse; pusher.collisionSound = Clip("bang", 1);
		GameObject piece = Obj("Piece", new Vector3(0, 5, 20));
		BreakableConstruction construction = Obj("Construction").AddComponent<BreakableConstruction>();
		construction.breakables = new Joint[] { piece.AddComponent<FixedJoint>() };
		construction.addForce = 1; construction.mode = ForceMode.VelocityChange;
		Frames(2);
		GravitySurface.SetGravity(Vector3.right);
		Frames(2);
		// The crate's impulse is 0.3 along the new gravity. With default mass 1 that gives 0.3 ×
		// 9.8 = 2.94 along +x.
		Near(new Vector3(2.94f, 0, 0), crate.rigidbody.velocity);
		Run(0.5f);
		// The crate hits the wall face at x = 1.5. The test expects one Shake message to the main
		// camera and the collision clip to be playing.
		Assert.Equal(1, camera.Count("Shake"));
		Assert.True(crate.audio.isPlaying && crate.audio.clip == pusher.collisionSound);
		// The jointed piece holds its place under the new gravity until BreakAll removes its
		// joint.
		Near(new Vector3(0, 5, 20), piece.transform.position);
		construction.BreakAll();
		Frames(2);
		Assert.Null(piece.GetComponent<Joint>());
		Assert.True(piece.rigidbody.velocity.x > 9.8f && piece.transform.position.x > 0);
	}

	[Fact]
	public void J23_A_hammer_moves_at_its_speed_and_stops_at_a_tracked_collider()
	{
		GameObject anvil = Box("Anvil", new Vector3(0, 2, 0), Vector3.one);
		HammerScript hammer = Make<HammerScript>("Hammer", new Vector3(0, 5, 0), h => { h.speed = 1; h.limit = new Vector3(0, -10, 0); h.collidersToTrack = new[] { anvil.collider }; }, true);
		Run(1);
		// With speed 1 for one second the hammer goes from y = 5 to about 4.
		Assert.InRange(hammer.transform.position.y, 3.95f, 4.05f);
		GravitySurface.SetGravity(Vector3.up);
		Run(0.5f);
		Assert.InRange(hammer.transform.position.y, 4.45f, 4.55f);
		GravitySurface.SetGravity(Vector3.down);
		Run(2);
		// The anvil's top is at 2.5 and the hammer's half-height is 0.5, so the tracked collider
		// stops the hammer at y = 3 instead of at its -10 limit.
		Assert.InRange(hammer.transform.position.y, 2.95f, 3f);
	}

	[Fact]
	public void J23_Short_or_resting_hammers_stay_silent()
	{
		Probe probe = Obj("Probe").AddComponent<Probe>();
		// A stroke of 0.8 is short enough that no message is sent.
		Make<HammerScript>("Short", Vector3.zero, h => { h.speed = 7; h.limit = new Vector3(0, -0.8f, 0); h.hammerListeners.receivers = To(probe, "Short"); }, true);
		Make<HammerBase>("ShortBase", new Vector3(3, 0, 0), h => { h.speed = 7; h.limit = new Vector3(0, -0.8f, 0); h.hammerListeners.receivers = To(probe, "Short"); }, true);
		// Its limit points up, against default gravity, so it starts already at rest.
		Make<HammerBase>("Resting", new Vector3(6, 0, 0), h => { h.speed = 7; h.limit = new Vector3(0, 3, 0); h.hammerListeners.receivers = To(probe, "Resting"); }, true);
		Run(0.5f);
		GravitySurface.SetGravity(Vector3.left);
		Run(0.5f);
		// After the gravity change only the probe's own gravity broadcast is recorded, and no
		// hammer message.
		Assert.Equal(new[] { "Gravity" }, probe.got);
	}

	[Fact]
	public void J24_Walk_run_crouch_and_jump()
	{
		GameObject player = Player();
		Probe probe = player.AddComponent<Probe>();
		PhysicalWalker walker = player.GetComponent<PhysicalWalker>();
		// Yaw 90 turns the view toward +x, so W moves the player along x only.
		player.GetComponentInChildren<MouseLookLerp>().SetAngles(20, 90);
		Vector3 walk = Hold(player, 0.5f, KeyCode.W), run = Hold(player, 0.5f, KeyCode.W, KeyCode.LeftShift);
		Assert.InRange(walk.x, 0.4f, 1f);
		Assert.True(Mathf.Abs(walk.y) < 0.02f && Mathf.Abs(walk.z) < 0.02f, walk.ToString());
		// Running covers at least 1.3 times the walking distance.
		Assert.InRange(run.x, walk.x * 1.3f, 2f);
		Input.SetKey(KeyCode.LeftControl, true);
		// Control stays held through Hold, so this is a crouched walk and must cover less than 0.7
		// of the walk.
		Assert.InRange(Hold(player, 0.5f, KeyCode.W).x, 0.05f, walk.x * 0.7f);
		Assert.True(walker.cameraObject.localPosition.y < 0.5f && walker.crouchingControl.collider.enabled && !walker.movementControl.collider.enabled);
		Input.SetKey(KeyCode.LeftControl, false);
		walker.jumpingControl.jumpForce = 0.6f;
		Input.SetKey(KeyCode.Space, true);
		Run(0.3f);
		Input.SetKey(KeyCode.Space, false);
		// At 0.6 jump force the player rises more than a unit above its standing height of 1.05.
		Assert.True(player.transform.position.y > 2f && !walker.isGrounded);
		Run(1f);
		Assert.True(walker.isGrounded);
		Assert.Equal(new[] { "Land" }, probe.got);
		// One landing message, with a fall of more than 1.5 recorded by the probe.
		Assert.True(probe.fall > 1.5f);
		walker.jumpingControl.jumpForce = 0.1f;
		Input.SetKey(KeyCode.Space, true);
		Run(0.3f);
		Input.SetKey(KeyCode.Space, false);
		// After a 0.3 s press at 0.1 jump force the walker is expected to be grounded again.
		Assert.True(walker.isGrounded, "a held jump jumps once");
		player.GetComponent<PlayerInputController>().locked = true;
		Input.SetKey(KeyCode.Space, true);
		// A locked input controller ignores both the held jump and W, so the player does not move.
		Assert.Equal(Vector3.zero, Hold(player, 0.5f, KeyCode.W));
	}

	[Fact]
	public void J24_Small_drops_stay_quiet_and_a_low_ceiling_keeps_the_player_crouched()
	{
		GameObject player = Player();
		Probe probe = player.AddComponent<Probe>();
		PhysicalWalker walker = player.GetComponent<PhysicalWalker>();
		player.transform.position = new Vector3(0, 2.05f, 0);
		Run(0.7f);
		// A one-unit drop sends no landing message.
		Assert.Empty(probe.got);
		player.transform.position = new Vector3(0, 3.05f, 0);
		Run(0.8f);
		// A two-unit drop does.
		Assert.Equal(new[] { "Land" }, probe.got);

		Input.SetKey(KeyCode.LeftControl, true);
		Run(0.5f);
		Input.SetKey(KeyCode.LeftControl, false);
		// The ceiling's underside is at y = 1.6, which leaves room for a crouched player but not a
		// standing one, so the walker must stay crouched after control is released.
		GameObject ceiling = Box("Ceiling", new Vector3(0, 2.1f, 0), new Vector3(4, 1, 4));
		Run(0.5f);
		Assert.True(walker.crouchingControl.isCrouching);
		Object.Destroy(ceiling);
		Run(0.2f);
		Assert.True(!walker.crouchingControl.isCrouching && walker.movementControl.collider.enabled);
		player.rigidbody.useGravity = false;
		player.transform.position = new Vector3(0, 6.05f, 0);
		Run(0.5f);
		// The drop from 6.05 ends between 4.5 and 5.5 even with the body's own gravity switched
		// off.
		Assert.InRange(player.transform.position.y, 4.5f, 5.5f);
	}

	[Fact]
	public void J25_Walker_turns_its_up_against_the_new_gravity()
	{
		// The wall's face at x = 2.5 becomes the floor once gravity points along +x.
		Box("Wall", new Vector3(3, 5, 0), new Vector3(1, 10, 20));
		GameObject player = Player();
		GravitySurface.SetGravity(Vector3.right);
		Run(0.8f);
		// A short jump press while the player is still turning toward the wall must barely change
		// x.
		Assert.InRange(Hold(player, 0.1f, KeyCode.Space).x, -0.1f, 0.1f);
		Run(3f);
		// Within 5° the player's up points opposite the new gravity, and it stands grounded on the
		// wall.
		Assert.InRange(Vector3.Angle(player.transform.up, Vector3.left), 0, 5);
		Assert.True(player.GetComponent<PhysicalWalker>().isGrounded);
	}
}
