/*
 * Play-mode tests that build weapon, enemy, lift and circuit scenes from code, drive them with
 * simulated input and frame stepping, and assert on animation, state and geometry. The static
 * helpers build the shared pieces: a floor and player, animated objects, fully wired droids and
 * lift door agents. Most of them leave objects inactive until every field is set, because the
 * components read their references once they become active. Timings in the tests follow from Clips
 * giving every clip a length of 0.5 seconds, so a wait of 0.6 seconds always passes the end of one
 * clip.
 */
using UnityEngine;
using Xunit;
using S = BasicAI.AIState;
using D = DoorScript.States;
using L = LiftSystem.States;

public class WeaponTests : GameTest
{
	/// <summary>
	/// Creates an object through Obj and deactivates it at once, so components added later do not
	/// start until the test has wired their fields and sets the object active.
	/// </summary>
	static GameObject Off(string name, Vector3 at = default(Vector3), Transform parent = null)
	{
		var go = Obj(name, at, parent);
		go.active = false;
		return go;
	}

	/// <summary>
	/// Reuses the object's Animation or adds one, then registers an empty 0.5-second clip under
	/// each name. The first clip added becomes the default clip, and an existing default is kept.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		var animation = go.animation ?? go.AddComponent<Animation>();
		foreach (string name in names)
		{
			var clip = new AnimationClip();
			clip.SetLength(0.5f);
			animation.AddClip(clip, name);
			if (animation.clip == null) animation.clip = clip;
		}
		return animation;
	}

	/// <summary>
	/// The floor is 40 by 40 with its top face at y 0, so a player spawned at y 1.05 stands on it.
	/// Passing false spawns the player with the weapon hidden.
	/// </summary>
	static GameObject Player(bool showWeapon = true)
	{
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		return SpawnPlayer(new Vector3(0, 1.05f, 0), showWeapon);
	}

	/// <summary>
	/// Teleports the player on the xz plane at the standing height used by Player, then lets the
	/// scene run so triggers can react to the new position.
	/// </summary>
	static void Move(GameObject player, float x, float z, float seconds)
	{
		player.transform.position = new Vector3(x, 1.05f, z);
		Run(seconds);
	}

	/// <summary>
	/// Steps one frame at a time, counting each frame as 1/60 second, until the condition holds or
	/// the time runs out. The condition is checked again at the end, so the result is also correct
	/// when the budget ends on the frame that satisfied it.
	/// </summary>
	static bool Within(float seconds, System.Func<bool> condition)
	{
		for (float t = 0; t < seconds && !condition(); t += 1f / 60) Frames();
		return condition();
	}

	/// <summary>
	/// Gives the wheel a mesh whose bounds are a 0.6 cube, so the wheel has a size for code that
	/// turns it.
	/// </summary>
	static Transform Wheel(Transform parent)
	{
		var wheel = Obj("Wheel", parent.position, parent);
		wheel.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 0.6f) };
		return wheel.transform;
	}

	/// <summary>
	/// Builds an inactive droid at the given position and yaw, with an attack script of type T. The
	/// 10 by 4 by 10 sensor trigger is parented to the droid; entering it sends Attack to the droid
	/// and leaving it sends Idle. The droid revives after one second. aimHelper is set by
	/// reflection because it is a public field of the concrete T, not of AttackController. The
	/// muzzle is the aim's first child, so it has to exist before the weapon reads GetChild(0).
	/// </summary>
	static BasicAI Droid<T>(Vector3 at, float facing) where T : AttackController
	{
		var droid = Off("Droid", at);
		droid.transform.rotation = Quaternion.Euler(0, facing, 0);
		droid.AddComponent<Rigidbody>().isKinematic = true;
		Clips(droid, "close", "open", "hit", "die", "revive");
		var ai = droid.AddComponent<BasicAI>();
		ai.hitCollider = droid.AddComponent<BoxCollider>();
		var sensor = Box("Sensor", at, new Vector3(10, 4, 10), true);
		sensor.transform.parent = droid.transform;
		var trigger = sensor.AddComponent<Trigger>();
		trigger.onEnter.receivers = new[] { new Listener { listener = droid, method = "Attack" } };
		trigger.onExit.receivers = new[] { new Listener { listener = droid, method = "Idle" } };
		ai.playerTrigger = sensor.collider;
		ai.headTransform = Obj("Head", at, droid.transform).transform;
		ai.headTransform.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Rim"));
		ai.healthScript = droid.AddComponent<HealthController>();
		ai.idleScript = droid.AddComponent<IdleController>();
		ai.dieScript = droid.AddComponent<DyingController>();
		ai.dieScript.reviveTimeout = 1;
		ai.voiceScript = droid.AddComponent<VoiceController>();
		ai.voiceScript.attackSounds = new[] { Clip("growl", 1) }; ai.voiceScript.idleSounds = new[] { Clip("hum", 1) };
		ai.attackScript = droid.AddComponent<T>();
		var aim = Obj("Aim", at + Vector3.up * 0.5f, droid.transform).transform;
		aim.rotation = droid.transform.rotation;
		typeof(T).GetField("aimHelper").SetValue(ai.attackScript, aim);
		Obj("Muzzle", aim.position, aim).AddComponent<LineRenderer>();
		var weapon = ai.attackScript.weaponScript = droid.AddComponent<WeaponAIController>();
		weapon.positions = new[] { aim.GetChild(0) };
		weapon.forward = aim;
		return ai;
	}

	/// <summary>
	/// A lift door agent is any object with open and close clips and a LiftAgent. It is used both
	/// for cabins and for the doors in a shaft.
	/// </summary>
	static LiftAgent Doors(string name, Vector3 at, Transform parent = null)
	{
		var doors = Obj(name, at, parent);
		Clips(doors, "open", "close");
		return doors.AddComponent<LiftAgent>();
	}

	[Fact]
	public void J34_Weapon_pickup_show_hide_fire_crosshair_and_HUD()
	{
		// A GravitySurface panel in front of the player selects the normal crosshair. Deactivating
		// the panel later is what switches the crosshair to the denied texture.
		var panel = Box("Panel", new Vector3(0, 1.7f, 6), new Vector3(4, 4, 1));
		panel.AddComponent<GravitySurface>();
		var player = Player(false);
		var weapon = player.GetComponentInChildren<Weapon>();
		var anim = weapon.weaponAnimator;
		Texture2D ok = weapon.crosshair.crosshairTexture = new Texture2D(1, 1), denied = weapon.crosshair.deniedTexture = new Texture2D(1, 1);
		Assert.True(weapon.hidden); Assert.False(anim.graphics.enabled);

		// The pickup trigger is centred on the player, so it overlaps within two frames. It hides
		// the model, sets hasGun and starts the show clip.
		var pickup = Box("Pickup", player.transform.position, Vector3.one * 2, true).AddComponent<WeaponPickup>();
		pickup.item = Obj("GunModel");
		Frames(2);
		Assert.False(pickup.item.active); Assert.True(player.GetComponent<PlayerLogic>().hasGun);
		Assert.True(anim.graphics.enabled); Assert.True(anim.target.IsPlaying("show"));
		// 0.6 seconds passes the 0.5-second show clip, after which the weapon idles at a speed of
		// 0.1.
		Run(0.6f);
		Assert.False(weapon.hidden); Assert.True(anim.target.IsPlaying("idle"));
		Assert.Equal(0.1f, anim.target["idle"].speed, 3);
		Assert.Same(ok, weapon.crosshair.crosshair.guiTexture.texture);

		// The HUD is configured while inactive, and once active it puts its crosshair at the
		// screen centre, 0.5, 0.5, at depth 1.
		var hudObject = Off("HUD");
		var hud = hudObject.AddComponent<HUD>();
		hud.gun = hudObject.AddComponent<GravityGun>();
		hud.gun.weaponAnimator = anim;
		hud.crosshair = Obj("HudCrosshair").AddComponent<GUITexture>();
		hudObject.active = true; Frames(2);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), hud.crosshair.transform.position);
		Object.Destroy(hudObject);
		panel.active = false; Frames();
		Assert.Same(denied, weapon.crosshair.crosshair.guiTexture.texture);

		// Holding the left button enables primary fire and plays the fire clip. Releasing it
		// switches primary fire off again.
		Input.SetMouseButton(0, true); Frames(3);
		Assert.True(weapon.primaryFireBehaviour.enabled); Assert.True(anim.target.IsPlaying("fire"));
		Input.SetMouseButton(0, false); Frames();
		Assert.False(weapon.primaryFireBehaviour.enabled);

		// H toggles the weapon. The renderer is only disabled after the hide clip has finished.
		Press(KeyCode.H);
		Assert.True(weapon.hidden); Assert.True(anim.target.IsPlaying("hide"));
		Run(0.6f);
		Assert.False(anim.graphics.enabled);
		Press(KeyCode.H); Run(0.6f);
		Assert.False(weapon.hidden); Assert.True(anim.graphics.enabled);

		// A move delay of 10 makes the gun lag more than 0.5 units sideways on the first frame of
		// horizontal input, and it settles back to its rest x within one second.
		weapon.gameObject.AddComponent<GunSmoothPosition>().moveDelay = 10;
		var rest = weapon.transform.localPosition;
		Input.SetAxis("Horizontal", 1); Frames();
		Assert.True(weapon.transform.localPosition.x > rest.x + 0.5f);
		Input.SetAxis("Horizontal", 0); Run(1);
		Assert.Equal(rest.x, weapon.transform.localPosition.x, 2);

		// AnimationTest works on its own WeaponAnimation. Clicks play fire only while the graphics
		// are shown, and K hides the weapon without returning to idle.
		var tester = Off("AnimationTest");
		var test = tester.AddComponent<WeaponAnimation>();
		test.target = Clips(tester, "idle", "show", "hide", "fire");
		test.graphics = tester.AddComponent<MeshRenderer>();
		tester.AddComponent<AnimationTest>();
		tester.active = true; Frames();
		Assert.True(test.target.IsPlaying("idle"));
		Press(KeyCode.H); Run(0.6f); Click();
		Assert.False(test.graphics.enabled); Assert.False(test.target.IsPlaying("fire"));
		Press(KeyCode.H); Click();
		Assert.True(test.graphics.enabled); Assert.True(test.target.IsPlaying("fire"));
		Press(KeyCode.K); Run(0.6f);
		Assert.False(test.graphics.enabled); Assert.False(test.target.IsPlaying("idle"));
		Press(KeyCode.J);
		Assert.True(test.graphics.enabled);
		// Pressing H and then J in the same frame still leaves the graphics enabled after the hide
		// time has passed.
		Press(KeyCode.H); Press(KeyCode.J); Run(0.6f);
		Assert.True(test.graphics.enabled);
	}

	[Fact]
	public void J34_A_hidden_gun_does_not_fire_a_held_fire_stops_and_a_pickup_works_once()
	{
		// Player(false) spawns the weapon hidden, and fire held while hidden must not enable
		// primary fire.
		var player = Player(false);
		var weapon = player.GetComponentInChildren<Weapon>();
		Input.SetMouseButton(0, true); Frames(2);
		Assert.False(weapon.primaryFireBehaviour.enabled);
		Input.SetMouseButton(0, false);
		// The pickup is placed 8 units behind the spawn point so the player only touches it after
		// a Move.
		Box("Pickup", new Vector3(0, 1, -8), Vector3.one * 2, true).AddComponent<WeaponPickup>().item = Obj("GunModel");
		Move(player, 0, -8, 0.6f);
		// Fire is held while H hides the gun, and it must be off once the button is released.
		Input.SetMouseButton(0, true); Frames();
		Press(KeyCode.H);
		Input.SetMouseButton(0, false); Frames();
		Assert.True(weapon.hidden); Assert.False(weapon.primaryFireBehaviour.enabled);
		// Leaving the pickup and entering it again does not show the gun, because a pickup works
		// only once.
		Move(player, 0, 0, 0.6f); Move(player, 0, -8, 0.6f);
		Assert.True(weapon.hidden);
	}

	[Fact]
	public void J35_Zoom_is_the_weapons_secondary_fire()
	{
		var weapon = Player().GetComponentInChildren<Weapon>();
		// The zoom controller stays inactive until the cameras, the scope, the gun renderer, the
		// clips and the weapon link are set. After that, secondary fire on the weapon routes to
		// it.
		GameObject scope = Obj("Scope"), zoomObject = Off("Zoom");
		var zoom = zoomObject.AddComponent<ZoomController>();
		zoom.WeaponCamera = Obj("WeaponCamera").AddComponent<Camera>();
		zoom.ZoomCamera = Obj("ZoomCamera").AddComponent<Camera>();
		zoom.ZoomCamera.fov = 20;
		zoom.scopeObject = scope;
		zoom.gunRenderer = weapon.weaponAnimator.graphics;
		zoom.animationTarget = weapon.gameObject;
		Clips(weapon.gameObject, "zoom", "unzoom");
		zoom.mainScript = weapon;
		weapon.secondaryFireBehaviour = zoom;
		zoomObject.active = true;
		var playerCamera = Utility.GetPlayerCamera();
		Assert.False(scope.active);

		Input.SetMouseButton(1, true); Frames();
		Assert.True(weapon.animation.IsPlaying("zoom"));
		// After 30 more frames both cameras are at 40, halfway between the player camera's rest
		// value of 60 and the zoom camera's 20. The scope is still off at that point.
		Frames(30);
		Assert.Equal(40, zoom.WeaponCamera.fov, 2); Assert.Equal(40, playerCamera.fov, 2);
		Assert.False(scope.active); Assert.True(zoom.gunRenderer.enabled);
		// The scope appears and the gun model is hidden only after a further 0.35 seconds, and the
		// player camera reaches the full 20 after another 0.3 seconds.
		Run(0.35f);
		Assert.True(scope.active); Assert.False(zoom.gunRenderer.enabled); Assert.True(weapon.zoom);
		Run(0.3f);
		Assert.Equal(20, playerCamera.fov);

		// On release, unzoom plays and the scope and gun swap back. The field of view returns to
		// 60, and the controller disables itself.
		Input.SetMouseButton(1, false); Run(0.35f);
		Assert.True(weapon.animation.IsPlaying("unzoom"));
		Assert.False(scope.active); Assert.True(zoom.gunRenderer.enabled); Assert.False(weapon.zoom);
		Run(0.8f);
		Assert.Equal(60, playerCamera.fov); Assert.False(zoom.enabled);
	}

	[Fact]
	public void J36_Gravity_gun_shot_phases_laser_pooled_hit_effects_and_rays()
	{
		// Only hits on this exact PhysicMaterial instance spawn sparks, because ShotHandler is
		// given a mapping from material to particles.
		var metal = new PhysicMaterial("Metal");
		var sparks = Engine.MakePrefab(new GameObject("Sparks", typeof(ParticleSystem)));
		Obj("SystemObject").AddComponent<ShotHandler>().hitInfos = new[] { new ShotHandler.ShotInfo { material = metal, particles = sparks.particleSystem } };
		// The wall is 1 deep and centred at z 8, so its front face at z 7.5 is where the shot line
		// ends and where the sparks are placed, facing back along -z.
		var wall = Box("Wall", new Vector3(0, 1.7f, 8), new Vector3(6, 6, 1));
		wall.collider.sharedMaterial = metal;
		var gun = Player().GetComponentInChildren<GravityGunPrimary>();
		// With a 0.2-second delay the sounds play in order: charge while the delay runs, shot when
		// the line appears, and cool once it hides.
		gun.delay.time = 0.2f;
		gun.delay.sound = Clip("charge", 1); gun.shot.sound = Clip("shot", 1); gun.cooldown.sound = Clip("cool", 1);
		var laser = gun.forward.GetComponent<LaserRayController>();
		var line = gun.positions[0].GetComponent<LineRenderer>();
		var glow = Obj("Glow", default(Vector3), gun.positions[0]);
		Assert.False(line.enabled);

		Input.SetMouseButton(0, true); Frames(2);
		Assert.Equal("charge", gun.audio.clip.name); Assert.False(laser.enabled);
		Run(0.2f);
		Assert.Equal("shot", gun.audio.clip.name); Assert.True(line.enabled); Assert.True(glow.active);
		Assert.Equal(gun.positions[0].position, line.GetPosition(0)); Assert.Equal(7.5f, line.GetPosition(1).z, 3);
		var fx = (ParticleSystem)Object.FindObjectOfType(typeof(ParticleSystem));
		Assert.Equal(7.5f, fx.transform.position.z, 3); Assert.Equal(Vector3.back, fx.transform.forward); Assert.True(fx.isPlaying);
		Run(0.1f);
		Assert.Equal("cool", gun.audio.clip.name); Assert.False(line.enabled);
		Input.SetMouseButton(0, false); Frames();
		Assert.False(gun.enabled);
		// The effect is returned to the pool, and a later shot shows that same instance again, so
		// only one ParticleSystem exists afterwards.
		ObjectPool.Hide(fx.gameObject);
		Run(0.5f); Click(); Run(0.3f);
		Assert.True(fx.gameObject.active); Assert.Single(Object.FindObjectsOfType(typeof(ParticleSystem)));

		// The laser beam is checked at three wall positions. With no wall in the way its end lies
		// 3 units along forward, and with the wall at z 30 it ends 15 units past the gun on z.
		laser.enabled = true;
		wall.transform.position = new Vector3(0, 1.7f, 2); Frames();
		Assert.Equal(gun.forward.position.z + 3, line.GetPosition(1).z, 3);
		wall.transform.position = new Vector3(0, 50, 0); Frames();
		Assert.Equal(gun.forward.position + gun.forward.forward * 3, line.GetPosition(1));
		wall.transform.position = new Vector3(0, 1.7f, 30); Frames();
		Assert.Equal(gun.forward.position.z + 15, line.GetPosition(1).z, 3);

		var beam = Obj("Beam");
		// The wall is now at z 30, so its face is at 29.5. A ray from y 1 or y 2 along +z hits
		// that face, because the wall spans y -1.3 to 4.7.
		var ray = new LaserRay(Vector3.up, Vector3.forward, beam.transform);
		Assert.Equal(new Vector3(0, 1, 29.5f), beam.GetComponent<LineRenderer>().GetPosition(1));
		ray.Update(new Vector3(0, 2, 0), Vector3.forward);
		Assert.Equal(new Vector3(0, 2, 0), beam.GetComponent<LineRenderer>().GetPosition(0));
		Assert.Equal(new Vector3(0, 2, 29.5f), ray.end);

		// The rays object sits at y 5 with a local-space line. The target at world (0, 5, 4)
		// therefore gives a local end point of (0, 0, 4), and the hit marker is placed on the
		// target.
		var rays = Off("Rays", new Vector3(0, 5, 0));
		var rayController = rays.AddComponent<RayController>();
		rayController.rays = new[] { rays.transform };
		rays.AddComponent<LineRenderer>().useWorldSpace = false;
		rayController.hit = Obj("Hit").transform;
		rayController.target = Obj("Target", new Vector3(0, 5, 4), rays.transform).transform;
		var hitLight = rays.AddComponent<RayHitController>();
		hitLight.lightSource = Obj("Light", default(Vector3), rays.transform).AddComponent<Light>();
		// The light hides after 0.5 seconds, and at the later check the whole rays object is
		// inactive.
		hitLight.showLightFor = 0.5f; rayController.hideIn = 2;
		rays.active = true; Frames();
		Assert.Equal(new Vector3(0, 0, 4), rays.GetComponent<LineRenderer>().GetPosition(1));
		Assert.Equal(new Vector3(0, 5, 4), rayController.hit.position);
		Run(0.6f);
		Assert.False(hitLight.lightSource.gameObject.active); Assert.True(rays.active);
		Run(0.5f);
		Assert.False(rays.active);
	}

	[Fact]
	public void J36_Held_fire_waits_out_the_cooldown_the_camera_casts_once_a_frame_and_other_surfaces_make_no_effect()
	{
		var sparks = Engine.MakePrefab(new GameObject("Sparks", typeof(ParticleSystem)));
		// The wall gets a new PhysicMaterial instance that differs from the one registered, so
		// shots at it must create no particles.
		Obj("SystemObject").AddComponent<ShotHandler>().hitInfos = new[] { new ShotHandler.ShotInfo { material = new PhysicMaterial(), particles = sparks.particleSystem } };
		var wall = Box("Wall", new Vector3(0, 1.7f, 8), new Vector3(6, 6, 1));
		wall.collider.sharedMaterial = new PhysicMaterial();
		var gun = Player().GetComponentInChildren<GravityGunPrimary>();
		var line = gun.positions[0].GetComponent<LineRenderer>();
		// Counts each frame on which the line turns on, so every shot counts once even though the
		// line stays visible for several frames. Holding fire for 120 frames gives exactly 4
		// shots.
		int shots = 0;
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 120; i++)
		{
			bool was = line.enabled;
			Frames();
			if (line.enabled && !was) shots++;
		}
		Assert.Equal(4, shots);
		Assert.Null(Object.FindObjectOfType(typeof(ParticleSystem)));

		// CameraHit is computed once a frame. Moving the wall and calling Hit in the same frame
		// still returns the old point, and after one frame the point is the new face at z 8.5.
		var hit = ShotHandler.CameraHit();
		wall.transform.position += Vector3.forward; ShotHandler.Hit(new Vector3(3, 1, 0), Vector3.down);
		Assert.Equal(hit.point, ShotHandler.CameraHit().point);
		Frames();
		Assert.Equal(8.5f, ShotHandler.CameraHit().point.z, 3);
	}

	[Fact]
	public void J37_Droid_idles_attacks_takes_hits_dies_and_revives()
	{
		var player = Player();
		// The droid faces 180 degrees, toward -z and the player. Its sensor covers z 15 to 25, so
		// a player at z 17 is inside and a player at z 0 is outside.
		var ai = Droid<DroidAttack>(new Vector3(0, 0.5f, 20), 180);
		var wheel = Wheel(ai.transform);
		Quaternion still = wheel.localRotation;
		((DroidAttack)ai.attackScript).wheels = new[] { wheel };
		ai.gameObject.active = true;
		var head = ai.headTransform.renderer.material;
		Run(0.6f);
		Assert.Equal(S.Idle, ai.state);
		Assert.False(ai.hitCollider.enabled); Assert.True(ai.playerTrigger.enabled);
		Assert.Equal(1, head.GetFloat("_RimScale"), 3);

		// Entering the sensor switches the droid from idle to attack scripts and plays the growl
		// sound. It reaches Attack once the 0.5-second open clip has ended, and then the hit
		// collider turns on and the rim scale goes from 1 to 9.
		Move(player, 0, 17, 0.03f);
		Assert.Equal(S.Opening, ai.state);
		Assert.True(ai.attackScript.enabled); Assert.False(ai.idleScript.enabled);
		Assert.Equal("growl", ai.audio.clip.name);
		Run(0.7f);
		Assert.Equal(S.Attack, ai.state);
		Assert.True(ai.hitCollider.enabled); Assert.True(ai.attackScript.weaponScript.enabled);
		Assert.Equal(9, head.GetFloat("_RimScale"), 3);
		// Between its min and max distance it holds its place with still wheels while it aims and fires; it closes in beyond max and backs away inside min.
		Assert.True(Within(1.5f, () => ai.attackScript.weaponScript.doFire && ai.GetComponentInChildren<LineRenderer>().enabled));
		Assert.Equal(20, ai.transform.position.z, 3); Assert.Equal(still, wheel.localRotation);
		var attack = (DroidAttack)ai.attackScript;
		// The player stands 3 units away. A max distance of 2.5 makes the droid drive closer and
		// turn its wheels, and a min distance of 4 then makes it back off.
		attack.maxTargetDistance = 2.5f; Run(0.5f);
		float closer = ai.transform.position.z;
		Assert.True(closer < 19.95f); Assert.NotEqual(still, wheel.localRotation);
		attack.maxTargetDistance = 5; attack.minTargetDistance = 4; Run(0.5f);
		Assert.True(ai.transform.position.z > closer + 0.05f);

		// Health starts at 100, so a hit of 40 leaves 60 and a further 60 kills the droid. Death
		// turns off its sensor and weapon.
		ai.SendMessage("OnHit", 40);
		Assert.Equal(60, ai.healthScript.health); Assert.True(ai.animation.IsPlaying("hit"));
		ai.SendMessage("OnHit", 60);
		Assert.Equal(S.Dead, ai.state);
		Assert.False(ai.playerTrigger.enabled); Assert.False(ai.attackScript.weaponScript.enabled);
		Assert.True(ai.animation.IsPlaying("die"));
		// The revive clip plays after the die clip and the one-second revive timeout. Because the
		// player is still inside, the revived droid goes straight back to Opening.
		Run(1.6f);
		Assert.True(ai.animation.IsPlaying("revive"));
		Run(1);
		Assert.Equal(100, ai.healthScript.health); Assert.False(ai.dieScript.enabled);
		Assert.True(ai.playerTrigger.enabled); Assert.Equal(S.Opening, ai.state);

		Move(player, 0, 0, 0.03f);
		Assert.Equal(S.Closing, ai.state); Assert.True(ai.animation.IsPlaying("close")); Assert.Equal("hum", ai.audio.clip.name);
		Run(1);
		Assert.Equal(S.Idle, ai.state); Assert.False(ai.hitCollider.enabled);
		Assert.Equal(1, head.GetFloat("_RimScale"), 3);

		// The floor droid at x -20 faces +x and the wall droid at x 20 faces -x. Placing the
		// player at 0.85 of each x, that is 17 units out, puts the player inside each sensor.
		BasicAI floor = Droid<FloorDroidAttack>(new Vector3(-20, 0.5f, 0), 90), wall = Droid<WallDroidAttack>(new Vector3(20, 1, 0), -90);
		((FloorDroidAttack)floor.attackScript).sensorArea = floor.playerTrigger;
		// The wall droid idles with a RetreatController instead of the default, and after the
		// player leaves it ends in Idle with its hit collider off.
		Object.DestroyImmediate(wall.idleScript);
		wall.idleScript = wall.gameObject.AddComponent<RetreatController>();
		floor.gameObject.active = wall.gameObject.active = true;
		foreach (BasicAI droid in new[] { floor, wall })
		{
			Move(player, droid.transform.position.x * 0.85f, 0, 0.7f);
			Assert.Equal(S.Attack, droid.state); Assert.True(droid.attackScript.weaponScript.doFire);
		}
		Move(player, 0, 0, 1.1f);
		Assert.False(wall.hitCollider.enabled); Assert.Equal(S.Idle, wall.state);

		// The cart at x 10 wheels toward the player at x 0, so its x drops below 9.5 within one
		// second and its wheel turns.
		var cart = Obj("Cart", new Vector3(10, 0.5f, 0));
		cart.AddComponent<Rigidbody>().isKinematic = true;
		var wheels = cart.AddComponent<WheelsAnimation>();
		wheels.wheels = new[] { Wheel(cart.transform) }; wheels.target = player.transform;
		Run(1);
		Assert.True(cart.transform.position.x < 9.5f); Assert.NotEqual(Quaternion.identity, wheels.wheels[0].localRotation);

		// Destroyed while it attacks: its scripts switch off with all of its components still there.
		Move(player, 0, 17, 0.03f); Run(0.7f);
		// The droid is destroyed during Attack. The test passes if the next frame runs without
		// errors.
		Assert.Equal(S.Attack, ai.state);
		Object.Destroy(ai.gameObject); Frames();
	}

	[Fact]
	public void J37_A_droid_dies_while_opening_and_cannot_be_hit_or_woken_while_dead_nor_open_after_it_closes()
	{
		var player = Player();
		var ai = Droid<DroidAttack>(new Vector3(0, 0.5f, 20), 180);
		((DroidAttack)ai.attackScript).wheels = new[] { Wheel(ai.transform) };
		ai.gameObject.active = true;
		// The player enters and leaves so the droid opens and closes back to Idle. Entering again
		// starts the next opening, during which a single hit of 100 kills the droid.
		Run(0.6f); Move(player, 0, 17, 0.03f);
		Move(player, 0, 0, 0.03f); Run(0.6f);
		Assert.Equal(S.Idle, ai.state); Assert.False(ai.hitCollider.enabled); Assert.False(ai.attackScript.weaponScript.enabled);
		Move(player, 0, 17, 0.03f);
		ai.SendMessage("OnHit", 100);
		Assert.Equal(S.Dead, ai.state);
		Run(0.6f);
		// Once dead, further hits and Attack messages are ignored: health stays at 0 and every
		// attack part stays off.
		ai.SendMessage("OnHit", 10); ai.SendMessage("Attack");
		Assert.Equal(0, ai.healthScript.health); Assert.Equal(S.Dead, ai.state); Assert.False(ai.attackScript.enabled);
		Assert.False(ai.hitCollider.enabled); Assert.False(ai.attackScript.weaponScript.enabled);
	}

	[Fact]
	public void J38_Turrets_open_fire_track_and_close_Pulse_and_LookAt()
	{
		// A GUITexture named Damage exists for the player's damage display. The player's health of
		// 90 is checked later.
		Obj("Damage").AddComponent<GUITexture>();
		var player = Player();
		// Both turret triggers are 10 by 4 by 10 and are centred 4 units apart at z 8, so a player
		// at (0, 5) is inside both.
		GameObject xy = Box("TurretXY", new Vector3(-2, 1, 8), new Vector3(10, 4, 10), true), xyz = Box("TurretXYZ", new Vector3(2, 1, 8), new Vector3(10, 4, 10), true);
		Clips(xy, "close", "open", "fire");
		var turret = xy.AddComponent<TurretXY>();
		turret.laser = Obj("LaserXY", xy.transform.position, xy.transform);
		turret.rroot = Obj("Root", xy.transform.position, xy.transform).transform;
		var turret3 = xyz.AddComponent<TurretXYZ>();
		turret3.laser = Obj("LaserXYZ", xyz.transform.position, xyz.transform);
		turret3.hRotator = Obj("H", xyz.transform.position, xyz.transform).transform;
		var doors = Clips(Obj("Doors", xyz.transform.position, turret3.hRotator), "close", "open");
		turret3.vRotator = Obj("V", xyz.transform.position, turret3.hRotator).transform;
		var gun = Clips(Obj("Gun", xyz.transform.position, turret3.vRotator), "fire");
		Run(0.6f);
		Assert.False(turret.laser.active); Assert.False(turret3.laser.active);

		Move(player, 0, 5, 0.03f);
		Assert.True(xy.animation.IsPlaying("open")); Assert.True(doors.IsPlaying("open")); Assert.False(turret.laser.active);
		Run(0.3f);
		Assert.True(doors.IsPlaying("open")); Assert.False(turret3.laser.active);
		// The lasers turn on only after the 0.5-second open clip. The aim is horizontal: from (-2,
		// 8) to the player at (0, 5) the direction is (2, 0, -3), and from (2, 8) it is (-2, 0,
		// -3).
		Run(0.3f);
		Assert.True(turret.laser.active); Assert.True(xy.animation.IsPlaying("fire"));
		Assert.True(turret3.laser.active); Assert.True(gun.IsPlaying("fire"));
		Assert.Equal(new Vector3(2, 0, -3).normalized, turret.rroot.forward);
		Assert.Equal(new Vector3(-2, 0, -3).normalized, turret3.hRotator.forward);

		// At z -8 the player is outside both triggers. The lasers go off at once, and the close
		// clips follow within 0.6 seconds.
		Move(player, 0, -8, 0.03f);
		Assert.False(turret.laser.active); Assert.False(turret3.laser.active);
		Assert.True(Within(0.6f, () => xy.animation.IsPlaying("close"))); Assert.True(doors.IsPlaying("close"));

		var pulse = Obj("Beam", new Vector3(0, 1, -12)).AddComponent<Pulse>();
		var ray = Obj("Ray", pulse.transform.position, pulse.transform);
		// With a period of 0.5 seconds the child ray is off at 0.55 seconds and on again at 1.1
		// seconds.
		pulse.period = 0.5f;
		var look = Obj("Head").AddComponent<LookAtController>();
		// The bone is at x 5 on the player's z, so after 1.1 seconds with smoothing of 10 it faces
		// world left to within 1 degree.
		look.bone = Obj("Bone", new Vector3(5, 3, -8), look.transform).transform; look.player = player.transform; look.smooth = 10;
		Run(0.55f);
		Assert.False(ray.active); Assert.Equal(90, Field<int>(player.GetComponent<PlayerLogic>(), "health"));
		Run(0.55f);
		Assert.True(ray.active);
		Assert.True(Vector3.Angle(Vector3.left, look.bone.forward) < 1);
	}

	[Fact]
	public void J39_Lifts_move_floor_to_floor_and_work_their_doors()
	{
		var player = Player();
		// The cabin is a door agent at z 30. Floors are 6 units apart, so floor 1 is at y 6 and
		// floor 2 at y 12.
		var cabin = Doors("Cabin", new Vector3(0, 0, 30));
		Box("CabinFloor", new Vector3(0, -0.5f, 30), new Vector3(4, 1, 4)).transform.parent = cabin.transform;
		var lift = Obj("Lift").AddComponent<LiftSystem>();
		lift.liftObject = cabin.transform; lift.liftSpeed = 6; lift.waitTime = 2;
		lift.trigger = Box("Inside", new Vector3(0, 1.5f, 30), new Vector3(4, 3, 4), true).GetComponent<BoxCollider>();
		lift.trigger.transform.parent = cabin.transform;
		Frames();
		// At speed 6, thirty frames bring the cabin halfway up to y 3. On arrival inputFloor is
		// reset to -1 and the doors start opening.
		lift.inputFloor = 1; lift.SendMessage("Signal", "move"); Frames(30);
		Assert.Equal(L.Moving, lift.currentState); Assert.Equal(3, cabin.transform.position.y, 1);
		Run(0.6f);
		Assert.Equal(6, cabin.transform.position.y, 3); Assert.Equal(1, lift.currentFloor); Assert.Equal(-1, lift.inputFloor);
		Assert.Equal(L.Arrived, lift.currentState); Assert.Equal(D.opening, cabin.GetState());
		Run(2.5f);
		Assert.Equal(D.opened, cabin.GetState());
		// The player is placed on the cabin floor at y 6. After the 2-second wait the doors close
		// with the user inside, and the lift stays at floor 1 instead of moving on.
		player.transform.position = new Vector3(0, 7.05f, 30); Run(2);
		Assert.True(lift.isUserInside); Assert.Equal(D.closed, cabin.GetState());
		Run(4.2f);
		Assert.Equal(L.Arrived, lift.currentState); Assert.Equal(6, cabin.transform.position.y, 3);
		lift.SendMessage("SetFloor", (object)0); Run(3.2f);
		Assert.Equal(0, lift.currentFloor); Assert.Equal(0, cabin.transform.position.y, 3);
		// A move signalled while the cabin travels, back to the floor it left or on to another.
		player.transform.position = new Vector3(0, 1.05f, 0);
		// A move back to the floor it left, signalled mid-travel, returns the cabin to y 0.
		// Changing from floor 1 to floor 2 mid-travel goes on to y 12.
		lift.inputFloor = 2; lift.SendMessage("Signal", "move"); Run(0.5f);
		lift.inputFloor = 0; lift.SendMessage("Signal", "move"); Run(0.6f);
		Assert.Equal(0, lift.currentFloor); Assert.Equal(0, cabin.transform.position.y, 3);
		lift.inputFloor = 1; lift.SendMessage("Signal", "move"); Run(0.5f);
		lift.inputFloor = 2; lift.SendMessage("Signal", "move"); Run(2.6f);
		Assert.Equal(2, lift.currentFloor); Assert.Equal(12, cabin.transform.position.y, 3);
		// Opened again, the doors wait the full time from then, not from the first opening.
		lift.SendMessage("Signal", "open"); player.transform.position = new Vector3(0, 13.05f, 30); Run(1.5f);
		Assert.Equal(D.opened, cabin.GetState());

		// LiftSystemTest moves a car with a 10-second hum between two floor transforms 6 units
		// apart. Each floor has its own doors in the shaft.
		var system = Obj("LiftSystemTest").AddComponent<LiftSystemTest>();
		var car = Doors("Car", new Vector3(10, 0, 0));
		car.gameObject.AddComponent<AudioSource>().clip = Clip("hum", 10);
		system.lift = car.transform; system.hasLiftDoors = true; system.liftSpeed = 6;
		system.floors = new[] { Obj("F0", car.transform.position).transform, Obj("F1", new Vector3(10, 6, 0)).transform };
		LiftAgent[] shaft = { Doors("LiftDoors", car.transform.position, system.floors[0]), Doors("LiftDoors", new Vector3(10, 6, 0), system.floors[1]) };
		// Called to floor 1, the car is between y 2 and 4 after 2.5 seconds with the hum playing.
		// It then stops at y 6, and the car doors and the floor-1 doors open together.
		system.SendMessage("OnLiftCalled", system.floors[1].gameObject); Run(2.5f);
		Assert.True(car.audio.isPlaying); Assert.InRange(car.transform.position.y, 2, 4);
		Run(0.6f);
		Assert.False(car.audio.isPlaying); Assert.Equal(6, car.transform.position.y, 3);
		Assert.Equal(D.opening, car.GetState()); Assert.Equal(D.opening, shaft[1].GetState());
		system.SendMessage("OnPlayerLeft"); Run(2.1f);
		Assert.Equal(D.closing, car.GetState()); Assert.Equal(D.closing, shaft[1].GetState());
		// When the player enters, the car returns to y 0 and the floor-0 doors open.
		system.SendMessage("OnPlayerEntered"); Run(3.1f);
		Assert.Equal(0, car.transform.position.y, 3); Assert.Equal(D.opening, shaft[0].GetState());
	}

	[Fact]
	public void J39_A_lift_sent_to_no_floor_stays_and_one_sent_to_its_own_floor_only_opens()
	{
		Player();
		var cabin = Doors("Cabin", new Vector3(0, 0, 30));
		var lift = Obj("Lift").AddComponent<LiftSystem>();
		lift.liftObject = cabin.transform;
		lift.trigger = Box("Inside", cabin.transform.position, Vector3.one * 4, true).GetComponent<BoxCollider>();
		Frames();
		// inputFloor has not been set, so a move signal leaves the lift inactive with its doors
		// closed. A move to floor 0, its current floor, only opens the doors.
		lift.SendMessage("Signal", "move"); Run(1);
		Assert.Equal(D.closed, cabin.GetState()); Assert.Equal(L.Inactive, lift.currentState);
		lift.inputFloor = 0; lift.SendMessage("Signal", "move"); Run(1);
		Assert.Equal(D.opened, cabin.GetState()); Assert.Equal(L.Inactive, lift.currentState); Assert.Equal(0, cabin.transform.position.y);
	}

	[Fact]
	public void J40_Circuit_hubs_light_in_order_connect_and_cut()
	{
		Player();
		Material off = new Material(Shader.Find("Off")), on = new Material(Shader.Find("On"));
		// The fourth hub is outside the circuit and set on in the inspector.
		var hubs = new CircuitHubController[4];
		// Each hub is configured while inactive and gets a line segment as a child. Only hub 3
		// starts on.
		for (int i = 0; i < 4; i++)
		{
			var hub = Box("Hub" + i, new Vector3(i * 5, 1.7f, 6), Vector3.one);
			Box("Line", hub.transform.position + Vector3.right * 2, Vector3.one).AddComponent<CircuitLineController>().transform.parent = hub.transform;
			hub.active = false;
			hubs[i] = hub.AddComponent<CircuitHubController>();
			hubs[i].materialOff = off; hubs[i].materialOn = on; hubs[i].isOn = i == 3;
			hub.active = true;
		}
		GameObject lamp = Obj("Lamp"), circuitObject = Off("Circuit");
		lamp.AddComponent<MeshRenderer>(); lamp.AddComponent<CircuitLineController>();
		var circuit = circuitObject.AddComponent<CircuitController>();
		circuit.connectTo = lamp.transform; circuit.hubs = new[] { hubs[0], hubs[1], hubs[2] };
		circuit.soundConnect = Clip("connect", 1); circuit.soundDisable = Clip("cut", 1);
		// A hub counts as lit when it uses the on material and its first segment has _Power 1.
		System.Func<int, bool> lit = i => hubs[i].renderer.sharedMaterial == on && hubs[i].segments[0].renderer.material.GetFloat("_Power") == 1;
		System.Action<int> hit = i => hubs[i].SendMessage("OnHit", new HitInfo());
		circuitObject.active = true; Frames();
		Assert.False(circuit.connected); Assert.False(lit(0)); Assert.Equal(0, lamp.renderer.material.GetFloat("_Power"));
		Assert.True(lit(3));

		// Hub 1 ignores a hit before hub 0 is lit, so the order is enforced. Clicking shoots hub
		// 0, which sits straight ahead of the player at (0, 1.7, 6).
		hit(1);
		Assert.False(lit(1));
		Click(); Run(0.2f);
		Assert.True(lit(0));
		hit(1); hit(2);
		Assert.True(lit(1)); Assert.True(lit(2)); Assert.True(circuit.connected);
		Assert.Equal(1, lamp.renderer.material.GetFloat("_Power")); Assert.Equal("connect", lamp.audio.clip.name);

		// Hitting hub 1 again cuts the circuit. It turns off hub 1 and every hub after it, keeps
		// hub 0 lit, drops the lamp's power to 0 and plays the cut sound.
		hit(1);
		Assert.True(lit(0)); Assert.False(lit(1)); Assert.False(lit(2)); Assert.False(circuit.connected);
		Assert.Equal(0, lamp.renderer.material.GetFloat("_Power")); Assert.Equal("cut", lamp.audio.clip.name);
	}
}
