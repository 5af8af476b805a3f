/*
 * Tests the game's trigger and event components in a simulated engine. The covered parts are
 * listener, sender and receiver dispatch, zone, input and collision triggers, show and hide,
 * damage zones, GUI messages, level finish and static command dispatch. Each test builds its scene
 * with the GameTest helpers and points receivers at a Probe that records every call reaching it.
 * It then advances time with Frames, Run or Put and compares the recorded strings, in order.
 * Receivers must be assigned before the frames in which the contact or key press happens, or those
 * frames send nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;
using Xunit;

public class TriggerTests : GameTest
{
	/// <summary>Records the messages, invokes and sends that reach it.</summary>
	public class Probe : MonoBehaviour
	{
		/// <summary>
		/// Entries are kept in arrival order, and most tests compare the whole list with
		/// Assert.Equal, so one extra, missing or reordered call fails them.
		/// </summary>
		public List<string> got = new List<string>();
		void Ping() { got.Add("ping"); }
		/// <summary>
		/// Receives calls that carry no value; J12 expects one such "none" entry ahead of the
		/// valued ones.
		/// </summary>
		void Got() { got.Add("none"); }
		/// <summary>
		/// A GameObject is recorded by its name, so a goArgument of the probe's own object shows as
		/// "Probe". Other values use ToString, so true becomes "True" and 1.5f becomes "1.5".
		/// </summary>
		void Got(object v) { got.Add(v is GameObject g ? g.name : v.ToString()); }
		/// <summary>
		/// J16 expects exactly one "crashed" on the Hero's probe after the anvil lands on it.
		/// </summary>
		void CrashedTest(Collision c) { got.Add("crashed"); }
	}

	/// <summary>
	/// The listener calls Got with text on the probe's GameObject, so the probe records that text
	/// after delay seconds (zero by default).
	/// </summary>
	static Listener Say(Probe p, string text, float delay = 0)
	{
		return new Listener { listener = p.gameObject, method = "Got", argument = Listener.Argument.aString, stringArgument = text, delay = delay };
	}

	/// <summary>
	/// Targets the Probe component itself, not its GameObject, and records "ping".
	/// </summary>
	static Receiver Ping(Probe p) { return new Receiver { listener = p, method = "Ping" }; }

	/// <summary>
	/// Gravity is off by default, so a body stays where a test puts it. With collider false, a test
	/// can put the collider on a child instead.
	/// </summary>
	static GameObject Body(string name, Vector3 at, string tag = "Untagged", bool gravity = false, bool collider = true)
	{
		GameObject go = Obj(name, at);
		go.tag = tag;
		if (collider) go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>().useGravity = gravity;
		return go;
	}

	/// <summary>A component whose fields are set before its Awake and OnEnable, as a scene's are.</summary>
	static T Loaded<T>(string name, Action<T> setup) where T : Component
	{
		GameObject go = Obj(name);
		// Deactivating the object first holds back Awake and OnEnable until it is activated again.
		// That way setup's values are in place when they run; added to an active object, the
		// component would run them with its defaults.
		go.active = false;
		T c = go.AddComponent<T>();
		setup(c);
		go.active = true;
		return c;
	}

	static Probe NewProbe() { return Obj("Probe").AddComponent<Probe>(); }

	/// <summary>
	/// Teleports the object and waits two frames, so physics has reported any enter or exit before
	/// the next assertion. By default y is 1.05, the height at which the tests spawn the player
	/// above the floor.
	/// </summary>
	static void Put(GameObject go, float x, float y = 1.05f, float z = 0)
	{
		go.transform.position = new Vector3(x, y, z);
		Frames(2);
	}

	/// <summary>
	/// A 30 by 30 slab centred half a unit down, so its top face is at y = 0.
	/// </summary>
	static GameObject Floor() { return Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(30, 1, 30)); }

	[Fact]
	public void J12_Listener_Sender_Receiver_and_Command()
	{
		Probe p = NewProbe();
		// Makes one listener for each Argument kind, each with every value field set. The expected
		// list therefore checks, in enum order, which value each kind passes.
		var kinds = (Listener.Argument[])Enum.GetValues(typeof(Listener.Argument));
		var once = new Sender { once = true, receivers = Array.ConvertAll(kinds, k => new Listener { listener = p.gameObject, method = "Got", argument = k,
			boolArgument = true, intArgument = 2, floatArgument = 1.5f, stringArgument = "s", vectorArgument = Vector3.up, goArgument = p.gameObject }) };
		var later = new Sender { receivers = new[] { Say(p, "later", 0.5f),
			new Listener { method = "Game.SetDifficulty", argument = Listener.Argument.aInt, intArgument = 2 },
			new Listener { method = "GUIManager.ShowDebugMessage", argument = Listener.Argument.aString, stringArgument = "dbg", delay = 0.5f } } };
		// once sends only on its first Send, so the second adds nothing. later's listeners without
		// a target run static "Class.Method" commands, and the undelayed SetDifficulty runs at
		// once.
		once.Send(p); once.Send(p); later.Send(p);
		Assert.Equal(new[] { "none", "True", "2", "1.5", "s", "Probe", Vector3.up.ToString() }, p.got);
		Assert.Equal(2, Game.GetDifficulty());
		// At 0.4 s the two 0.5 s listeners have not fired; by 0.6 s both have.
		Run(0.4f);
		Assert.Equal(7, p.got.Count);
		Run(0.2f);
		Assert.Equal("later", p.got[7]);
		Assert.Equal("dbg", GUIManager.Instance.DebugText);

		// A Receiver call and Command.Execute also honour their delay: neither has acted at 0.4 s,
		// and both have by 0.6 s.
		new Receiver { listener = p, method = "Ping", delay = 0.5f }.Call();
		Library.Command.Execute("Game.Save", 0.5f, p);
		Run(0.4f);
		Assert.False(PlayerPrefs.HasKey("SavedLevel") || p.got.Contains("ping"));
		Run(0.2f);
		Assert.True(PlayerPrefs.HasKey("SavedLevel") && p.got.Contains("ping"));
	}

	[Fact]
	public void J13_Trigger_zones_react_to_the_live_player()
	{
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Probe p = NewProbe();
		Trigger zone = Box("Zone", new Vector3(5, 1, 0), new Vector3(2, 2, 4), true).AddComponent<Trigger>();
		zone.triggerOnce = true;
		zone.enterListeners = new[] { Say(p, "legacy") };
		zone.onEnter.receivers = new[] { Say(p, "in") };
		zone.onExit.receivers = new[] { Say(p, "out") };
		Trigger any = Box("Any", new Vector3(5, 1, 1.4f), Vector3.one, true).AddComponent<Trigger>();
		any.playerOnly = false;
		any.onEnter.receivers = new[] { Say(p, "any") };
		// Its collider sits on a child, as the player's does: Trigger names the parent of what enters.
		Obj("Box", new Vector3(5, 1, 1.4f), Body("Crate", new Vector3(5, 1, 1.4f), collider: false).transform).AddComponent<BoxCollider>();
		Frames(2);
		// Makes two round trips. With triggerOnce the zone reports only the first enter and exit,
		// and its legacy enterListeners come before onEnter. "any" is already first because the
		// crate's child collider sits inside Any from the start and playerOnly is off.
		Put(player, 5); Put(player, 0); Put(player, 5); Put(player, 0);
		Assert.Equal(new[] { "any", "legacy", "in", "out" }, p.got);

		// TriggerBase.TriggerEvent calls the legacy listeners before onTrigger. The pair is at
		// index 4 because the zone test left four entries.
		TriggerBase tb = Obj("Base").AddComponent<TriggerBase>();
		tb.listeners = new[] { Say(p, "base legacy") };
		tb.onTrigger.receivers = new[] { Say(p, "base") };
		tb.TriggerEvent();
		Assert.Equal(new[] { "base legacy", "base" }, p.got.GetRange(4, 2));
	}

	[Fact]
	public void J14_Enter_exit_start_loaded_and_gravity_triggers()
	{
		Floor();
		GameObject hero = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Probe p = NewProbe();
		GameObject zone = Box("Zone", new Vector3(5, 1, 0), new Vector3(4, 2, 4), true);
		EnterTrigger enter = zone.AddComponent<EnterTrigger>();
		enter.useOnce = true;
		enter.objects = new[] { Say(p, "enter") };
		enter.listeners = new[] { Ping(p) };
		zone.AddComponent<ExitTrigger>().listeners = new[] { Ping(p) };
		TriggerScript script = zone.AddComponent<TriggerScript>();
		script.useOnce = true;
		script.onEnterListeners = new[] { Say(p, "script in") };
		script.onExitListeners = new[] { Say(p, "script out") };
		// This non-player body starts inside the zone. The list after the first two frames has no
		// zone entries, so these triggers ignored it.
		Body("Crate", new Vector3(5, 1, 1.2f));
		Obj("Start").AddComponent<StartTrigger>().listeners = new[] { Ping(p) };
		Obj("Loaded").AddComponent<LevelLoadedTrigger>().onTrigger.receivers = new[] { Say(p, "loaded") };
		GravityChangedTrigger gravity = Obj("Gravity").AddComponent<GravityChangedTrigger>();
		gravity.onTrigger.receivers = new[] { Say(p, "gravity") };
		Frames(2);
		Assert.Contains("Start starting", Engine.log);
		// Exactly one "gravity" is expected: the change fires once, and after the component is
		// disabled ResetGravity adds nothing.
		Game.SetGravity(Vector3.left);
		gravity.enabled = false;
		Game.ResetGravity();
		Assert.Equal(new[] { "loaded", "ping", "gravity" }, p.got);
		p.got.Clear();
		// The sequence is enter, leave, enter. The first entry gives EnterTrigger's and the
		// script's messages plus one ping, and leaving gives the script's exit and ExitTrigger's
		// ping. With useOnce on both, the second entry adds nothing.
		Put(hero, 5, 1.05f, -1.2f); Put(hero, 0); Put(hero, 5, 1.05f, -1.2f);
		Assert.Equal(new[] { "enter", "script in", "ping", "script out", "ping" }, p.got);
	}

	[Fact]
	public void J15_Input_trigger_sends_on_down_up_and_hold()
	{
		Probe p = NewProbe();
		InputTrigger press = Obj("Press").AddComponent<InputTrigger>();
		press.key = KeyCode.F;
		press.listeners.receivers = new[] { Say(p, "edge") };
		InputTrigger hold = Obj("Hold").AddComponent<InputTrigger>();
		hold.key = KeyCode.F;
		hold.triggerOnDown = hold.triggerOnUp = false;
		hold.triggerOnHold = true;
		hold.listeners.receivers = new[] { Say(p, "hold") };
		Frames(1);
		// The key is held for three frames. The default trigger sends "edge" on the press and on
		// the release, and the hold-only trigger sends once on each held frame.
		Input.SetKey(KeyCode.F, true); Frames(3);
		Input.SetKey(KeyCode.F, false); Frames(2);
		Assert.Equal(new[] { "edge", "hold", "hold", "hold", "edge" }, p.got);
	}

	[Fact]
	public void J16_Collision_triggers()
	{
		Probe p = NewProbe();
		GameObject floor = Floor();
		GameObject ball = Body("Ball", new Vector3(0, 3, 0), gravity: true);
		CollisionTrigger once = ball.AddComponent<CollisionTrigger>();
		once.onCollisionWith = floor.collider;
		once.sender.receivers = new[] { Say(p, "hit") };
		CollisionTriggerEx byName = ball.AddComponent<CollisionTriggerEx>();
		byName.colliderObject = floor;
		byName.listener = new[] { p.gameObject };
		byName.method = new[] { "Ping" };
		// GUISceneScript is given the ball before its Awake runs. Space later lifts the ball back
		// toward its start, as the y > 2 check shows.
		Loaded<GUISceneScript>("Scene", s => s.rigids = new[] { ball.transform });
		Body("Hero", new Vector3(5, 0.5f, 0), "Player").AddComponent<Probe>();
		// The anvil starts three units above the Player-tagged hero and falls onto it.
		Body("Anvil", new Vector3(5, 3, 0), gravity: true).AddComponent<HeavyObject>();
		HitTrigger target = Obj("Target").AddComponent<HitTrigger>();
		target.onHit.receivers = new[] { Say(p, "shot") };
		Run(1.5f);
		// HitTrigger reacts to an OnHit message carrying a HitInfo; the test sends it directly
		// instead of firing a weapon.
		target.SendMessage("OnHit", new HitInfo(1));
		Assert.Equal(new[] { "hit", "ping", "shot" }, p.got);
		Assert.Equal(new[] { "crashed" }, GameObject.Find("Hero").GetComponent<Probe>().got);
		Press(KeyCode.Space);
		Assert.True(ball.transform.position.y > 2);
		// Reset while falling and turned, it starts again at rest and upright.
		Run(0.3f); ball.transform.rotation = Quaternion.Euler(0, 0, 30);
		Press(KeyCode.Space);
		// The second reset must clear the fall speed and the 30 degree tilt, not only the
		// position.
		Assert.Equal(Vector3.zero, ball.rigidbody.velocity); Assert.Equal(Quaternion.identity, ball.transform.rotation);
		Run(1.5f);
		// The second landing repeats "hit" but adds no ping: after the reset only CollisionTrigger
		// fires again.
		Assert.Equal(new[] { "hit", "ping", "shot", "hit" }, p.got);
	}

	[Fact]
	public void J17_Show_hide_enable_hide_on_time_and_transition_zone()
	{
		Floor();
		Probe p = NewProbe();
		GameObject target = Box("Target", new Vector3(10, 3, 0), Vector3.one);
		target.AddComponent<AudioSource>();
		Obj("Part", default(Vector3), target.transform).AddComponent<MeshRenderer>();
		// The target starts hidden, so the first entry must switch on its renderer, collider,
		// audio and the child's renderer.
		target.Show(false);
		Box("Zone", new Vector3(-5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<ShowHideTrigger>().target = target;
		GameObject crate = Body("Crate", new Vector3(-5, 1, 5));
		Frames(2);
		Put(crate, -5, 1);
		Renderer part = target.transform.Find("Part").renderer;
		Assert.True(target.renderer.enabled && target.collider.enabled && target.audio.enabled && part.enabled);
		Put(crate, -5, 1, 5);
		Assert.False(target.renderer.enabled || target.collider.enabled || target.audio.enabled || part.enabled);

		EnableTrigger device = Obj("Device").AddComponent<EnableTrigger>();
		device.onEnable.receivers = new[] { Say(p, "on") };
		device.onDisable.receivers = new[] { Say(p, "off") };
		// Disable and Enable each fire their own receivers in call order, giving "off" before
		// "on".
		device.Disable();
		Assert.False(device.enabled);
		device.Enable();
		Assert.True(device.enabled);
		Assert.Equal(new[] { "off", "on" }, p.got);

		// HideOn is set before Awake. The note is still active at 0.4 s and deactivated by 0.6 s.
		GameObject note = Loaded<HideOnTime>("Note", h => h.HideOn = 0.5f).gameObject;
		Run(0.4f);
		Assert.True(note.active);
		Run(0.2f);
		Assert.False(note.active);

		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Box("Transition", new Vector3(5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<TransitionZoneTrigger>();
		Weapon weapon = player.GetComponentInChildren<Weapon>();
		Assert.False(weapon.hidden);
		// The gravity is sideways before entry. After entry the weapon is hidden and gravity
		// points straight down.
		Game.SetGravity(Vector3.right);
		Put(player, 5);
		Assert.True(weapon.hidden);
		Assert.Equal(Vector3.down, Physics.gravity.normalized);
	}

	[Fact]
	public void J18_Damage_zone_fogs_and_hurts_until_exit()
	{
		Floor();
		Obj("Damage").AddComponent<GUITexture>();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		PlayerLogic logic = player.GetComponent<PlayerLogic>();
		DamageTrigger gas = Box("Gas", new Vector3(5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<DamageTrigger>();
		gas.triggerFog = new DamageTrigger.FogSettings { fog = true, color = Color.green, density = 0.2f, mode = FogMode.Linear };
		Color before = RenderSettings.fogColor;
		// Entering turns fog on with the zone's settings; the colour before entry is kept so the
		// exit check can compare against it.
		Put(player, 5);
		Assert.True(RenderSettings.fog);
		Assert.Equal(Color.green, RenderSettings.fogColor);
		Assert.Equal(100, Field<int>(logic, "health"));
		Run(0.5f);
		// With default settings the first 10 points are lost by 0.5 s and the next 10 by 1.5 s.
		Assert.Equal(90, Field<int>(logic, "health"));
		Run(1f);
		Assert.Equal(80, Field<int>(logic, "health"));
		Put(player, 0);
		Run(2f);
		// After leaving, two more seconds cost no health, and fog and its colour return to the
		// values from before entry.
		Assert.Equal(80, Field<int>(logic, "health"));
		Assert.False(RenderSettings.fog);
		Assert.Equal(before, RenderSettings.fogColor);
	}

	/// <summary>
	/// Builds the GUIMainObject hierarchy the message tests use. It has crosshair text, a message
	/// with a TextMesh and renderer that starts inactive, and a restart node deactivated together
	/// with its background.
	/// </summary>
	static GUIMainObject Gui()
	{
		GUIMainObject gui = Obj("GUI").AddComponent<GUIMainObject>();
		gui.crosshairMessage = Obj("CrosshairText", default(Vector3), gui.transform).AddComponent<GUIText>().transform;
		GameObject message = Obj("Message", default(Vector3), gui.transform);
		gui.message = message.AddComponent<GUIMessage>();
		gui.message.mesh = message.AddComponent<TextMesh>();
		message.AddComponent<MeshRenderer>();
		message.active = false;
		gui.mouseRestart = Obj("Restart", default(Vector3), gui.transform).transform;
		Obj("Background", default(Vector3), gui.mouseRestart).AddComponent<MeshRenderer>();
		gui.mouseRestart.gameObject.SetActiveRecursively(false);
		return gui;
	}

	[Fact]
	public void J19_Messages_pop_up_fade_and_hide()
	{
		GUIMainObject gui = Gui();
		GUIMessage message = gui.message;
		message.showFor = 2;
		TriggerMessage sign = Box("Sign", new Vector3(5, 0, 0), new Vector3(2, 2, 2), true).AddComponent<TriggerMessage>();
		sign.playerOnly = false;
		sign.gui = gui;
		sign.message = message.transform;
		sign.delay = 0.5f;
		sign.messageText = "Hello";
		GameObject crate = Body("Crate", Vector3.zero);
		Frames(1);
		// The crate enters the sign's zone. Because the sign's delay is 0.5 s, the message is
		// still inactive at 0.4 s and active at 0.6 s.
		Put(crate, 5, 0);
		Run(0.4f);
		Assert.False(message.gameObject.active);
		Run(0.2f);
		Assert.True(message.gameObject.active);
		Assert.Equal("Hello", message.mesh.text);
		// Just after appearing, the message is part way through fading in; by 1.6 s it is Visible
		// with alpha 1.
		Assert.InRange(message.renderer.material.color.a, 0.1f, 0.9f);
		Run(1f);
		Assert.Equal(GUIMessage.States.Visible, message.state);
		Assert.Equal(1f, message.renderer.material.color.a);
		// At 3.7 s the 2 s showFor has passed and the message is fading out; a second later it is
		// Hidden and its object inactive.
		Run(2.1f);
		Assert.Equal(GUIMessage.States.FadingOut, message.state);
		Run(1f);
		Assert.Equal(GUIMessage.States.Hidden, message.state);
		Assert.False(message.gameObject.active);

		Game.ShowMessage("Again");
		Assert.True(message.gameObject.active);
		Assert.Equal("Again", message.GetText());
		// Shown again while visible, it hides showFor after the last Show.
		Run(1.1f);
		message.Show(); Run(1); message.Show(); Run(1.5f);
		Assert.Equal(GUIMessage.States.Visible, message.state);
		// The last Show is at 2.1 s, so with showFor 2 the fade starts at 4.1 s: the message is
		// still Visible at 3.6 s and FadingOut at 4.2 s.
		Run(0.6f);
		Assert.Equal(GUIMessage.States.FadingOut, message.state);

		GUIMainObject.SetCrosshairText("Aim");
		Assert.Equal("Aim", gui.crosshairMessage.guiText.text);
		// Crosshair text lasts one frame and is blank again on the next.
		Frames(1);
		Assert.Equal("", gui.crosshairMessage.guiText.text);

		GUIManager.ShowDebugMessage("Debug");
		Frames(1);
		Assert.Contains("Debug", GUI.texts);
	}

	[Fact]
	public void J20_Finish_locks_fades_and_loads_the_next_level()
	{
		// Registers the level names so the finish can load "Second" by name, and loadedLevel
		// starts at 0.
		Engine.levels.AddRange(new[] { "First", "Second" });
		Floor();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		Box("Finish", new Vector3(5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<FinishTrigger>().nextLevel = "Second";
		Put(player, 5);
		Assert.True(player.GetComponent<PlayerInputController>().locked);
		Assert.False(player.GetComponentInChildren<MouseLookLerp>().enabled);
		// At 0.9 s the camera fade is under way but the level has not changed; by 2.1 s "Second"
		// is loaded.
		Run(0.9f);
		Assert.True(GameObject.Find("iTween Camera Fade").guiTexture.color.a > 0.4f);
		Assert.Equal(0, Application.loadedLevel);
		Run(1.2f);
		Assert.Equal("Second", Application.loadedLevelName);
	}

	[Fact]
	public void Damage_zone_branches_and_a_dead_player_until_the_checkpoint_restart()
	{
		Floor();
		Gui();
		Obj("Damage").AddComponent<GUITexture>();
		GameObject player = SpawnPlayer(new Vector3(0, 1.05f, 0));
		PlayerLogic logic = player.GetComponent<PlayerLogic>();
		DamageTrigger sting = Box("Sting", new Vector3(5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<DamageTrigger>();
		// With delay 0, a two-second stay costs only 10 points in total.
		sting.delay = 0;
		Put(player, 5);
		Run(2f);
		Assert.Equal(90, Field<int>(logic, "health"));
		Put(player, 0);
		DamageTrigger gas = Box("Gas", new Vector3(-5, 1, 0), new Vector3(2, 2, 2), true).AddComponent<DamageTrigger>();
		gas.period = 0;
		// Ninety health minus 95 is below zero, so one hit from this zone kills the player.
		gas.damage = 95;
		gas.triggerFog.fog = true;
		Probe p = NewProbe();
		Trigger zone = Box("Zone", new Vector3(0, 1, 5), new Vector3(2, 2, 2), true).AddComponent<Trigger>();
		zone.onEnter.receivers = new[] { Say(p, "in") };
		Put(player, -5);
		Run(2f);
		Assert.False(logic.IsAlive());
		Assert.True(player.GetComponent<PlayerInputController>().locked);
		// A dead player entering a zone makes it send nothing, and the fog from the gas stays on
		// until the restart.
		Put(player, 0, 1.05f, 5);
		Assert.Empty(p.got);
		Assert.True(RenderSettings.fog);
		// Within 1.2 s of restarting from the checkpoint the player is alive and the fog is off.
		Game.RestartCheckpoint();
		Run(1.2f);
		Assert.True(logic.IsAlive());
		Assert.False(RenderSettings.fog);
	}

	[Fact]
	public void Static_listeners_warn_on_unknown_or_malformed_commands()
	{
		// An unknown class and an unknown method each log "not found" with the unknown name. A
		// three-part name logs "execute failed" with the full string.
		new Listener { method = "Nope.Run", argument = Listener.Argument.aInt }.Call();
		new Listener { method = "Game.Nope", argument = Listener.Argument.aString }.Call();
		new Listener { method = "Game.Save.Now", argument = Listener.Argument.aBool }.Call();
		// Command.Execute with an unknown name adds no line, which is why the log holds only three
		// warnings.
		Library.Command.Execute("Game.Nope");
		Assert.Equal(new[] { "Warning: Nope: not found!", "Warning: Nope: not found!", "Warning: Game.Save.Now: execute failed!" }, Engine.log);
		new Listener { method = "Game.Save" }.Call();
		// Game.LoadLevel with an int argument changes the level only after a delay; it has taken
		// effect by 1.1 s.
		new Listener { method = "Game.LoadLevel", argument = Listener.Argument.aInt, intArgument = 1 }.Call();
		Assert.True(PlayerPrefs.HasKey("SavedLevel"));
		Run(1.1f);
		Assert.Equal(1, Application.loadedLevel);
	}
}
