using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
	static GameObject Panel(Vector3 at)
	{
		GameObject panel = Box("Panel", at, new Vector3(4, 4, 1));
		panel.AddComponent<GravitySurface>();
		return panel;
	}

	static Animation Clips(GameObject go, params string[] names)
	{
		Animation animation = go.animation ?? go.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.SetLength(0.5f);
			animation.AddClip(clip, name);
			if (animation.clip == null) animation.clip = clip;
		}
		return animation;
	}

	static BasicAI Droid<T>(Vector3 at, float facing) where T : AttackController
	{
		GameObject droid = Obj("Droid", at);
		droid.active = false;
		droid.transform.rotation = Quaternion.Euler(0, facing, 0);
		droid.AddComponent<Rigidbody>().isKinematic = true;
		Clips(droid, "close", "open", "hit", "die", "revive");
		BasicAI ai = droid.AddComponent<BasicAI>();
		ai.hitCollider = droid.AddComponent<BoxCollider>();
		GameObject sensor = Box("Sensor", at, new Vector3(10, 4, 10), true);
		sensor.transform.parent = droid.transform;
		Trigger trigger = sensor.AddComponent<Trigger>();
		trigger.onEnter.receivers = new[] { new Listener { listener = droid, method = "Attack" } };
		trigger.onExit.receivers = new[] { new Listener { listener = droid, method = "Idle" } };
		ai.playerTrigger = sensor.collider;
		ai.headTransform = Obj("Head", at, droid.transform).transform;
		ai.headTransform.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Rim"));
		ai.healthScript = droid.AddComponent<HealthController>();
		ai.idleScript = droid.AddComponent<IdleController>();
		ai.dieScript = droid.AddComponent<DyingController>();
		ai.voiceScript = droid.AddComponent<VoiceController>();
		ai.voiceScript.attackSounds = new[] { Clip("growl", 1) };
		AttackController attack = droid.AddComponent<T>();
		ai.attackScript = attack;
		Transform aim = Obj("Aim", at + Vector3.up, droid.transform).transform;
		aim.rotation = droid.transform.rotation;
		Obj("Muzzle", aim.position, aim).AddComponent<LineRenderer>();
		attack.weaponScript = droid.AddComponent<WeaponAIController>();
		attack.weaponScript.positions = new[] { aim.GetChild(0) };
		attack.weaponScript.forward = aim;
		return ai;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field).SetValue(target, value);
	}

	static Transform Wheel(Transform parent)
	{
		GameObject wheel = Obj("Wheel", parent.position, parent);
		wheel.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 0.6f) };
		return wheel.transform;
	}

	static bool Within(float seconds, System.Func<bool> condition)
	{
		for (float t = 0; t < seconds && !condition(); t += 1f / 60) Frames();
		return condition();
	}

	static GameObject Player(bool showWeapon = true)
	{
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		return SpawnPlayer(new Vector3(0, 1.05f, 0), showWeapon);
	}

	[Fact]
	public void J34_Weapon_pickup_show_hide_fire_crosshair_and_HUD()
	{
		GameObject panel = Panel(new Vector3(0, 1.7f, 6));
		GameObject player = Player(false);
		Weapon weapon = player.GetComponentInChildren<Weapon>();
		WeaponAnimation anim = weapon.weaponAnimator;
		Texture2D ok = new Texture2D(1, 1), denied = new Texture2D(1, 1);
		weapon.crosshair.crosshairTexture = ok; weapon.crosshair.deniedTexture = denied;
		Assert.True(weapon.hidden); Assert.False(anim.graphics.enabled);

		WeaponPickup pickup = Box("Pickup", player.transform.position, Vector3.one * 2, true).AddComponent<WeaponPickup>();
		pickup.item = Obj("GunModel");
		Frames(2);
		Assert.False(pickup.item.active);
		Assert.True(player.GetComponent<PlayerLogic>().hasGun);
		Assert.True(anim.graphics.enabled); Assert.True(anim.target.IsPlaying("show"));
		Run(0.6f);
		Assert.False(weapon.hidden); Assert.True(anim.target.IsPlaying("idle"));
		Assert.Equal(0.1f, anim.target["idle"].speed, 3);
		Assert.Same(ok, weapon.crosshair.crosshair.guiTexture.texture);

		GameObject hudObject = Obj("HUD");
		hudObject.active = false;
		GravityGun gun = hudObject.AddComponent<GravityGun>();
		gun.weaponAnimator = anim;
		HUD hud = hudObject.AddComponent<HUD>();
		hud.gun = gun; hud.crosshair = Obj("HudCrosshair").AddComponent<GUITexture>();
		hudObject.active = true;
		Frames(2);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), hud.crosshair.transform.position);
		Object.Destroy(hudObject);

		panel.active = false; Frames();
		Assert.Same(denied, weapon.crosshair.crosshair.guiTexture.texture);

		Input.SetMouseButton(0, true); Frames(3);
		Assert.True(weapon.primaryFireBehaviour.enabled); Assert.True(anim.target.IsPlaying("fire"));
		Input.SetMouseButton(0, false); Frames();
		Assert.False(weapon.primaryFireBehaviour.enabled);

		Press(KeyCode.H);
		Assert.True(weapon.hidden); Assert.True(anim.target.IsPlaying("hide"));
		Run(0.6f);
		Assert.False(anim.graphics.enabled);
		Press(KeyCode.H); Run(0.6f);
		Assert.False(weapon.hidden); Assert.True(anim.graphics.enabled);

		GunSmoothPosition smooth = weapon.gameObject.AddComponent<GunSmoothPosition>();
		smooth.moveDelay = 10;
		Vector3 rest = weapon.transform.localPosition;
		Input.SetAxis("Horizontal", 1); Frames();
		Assert.True(weapon.transform.localPosition.x > rest.x + 0.5f);
		Input.SetAxis("Horizontal", 0); Run(1);
		Assert.Equal(rest.x, weapon.transform.localPosition.x, 2);

		GameObject tester = Obj("AnimationTest");
		tester.active = false;
		WeaponAnimation testAnim = tester.AddComponent<WeaponAnimation>();
		testAnim.target = Clips(tester, "idle", "show", "hide", "fire");
		testAnim.graphics = tester.AddComponent<MeshRenderer>();
		tester.AddComponent<AnimationTest>();
		tester.active = true;
		Frames();
		Assert.True(testAnim.target.IsPlaying("idle"));
		Press(KeyCode.H); Run(0.6f); Click();
		Assert.False(testAnim.graphics.enabled); Assert.False(testAnim.target.IsPlaying("fire"));
		Press(KeyCode.H); Click();
		Assert.True(testAnim.graphics.enabled); Assert.True(testAnim.target.IsPlaying("fire"));
		Press(KeyCode.K);
		Assert.False(testAnim.graphics.enabled);
		Press(KeyCode.J);
		Assert.True(testAnim.graphics.enabled);
	}

	[Fact]
	public void J35_Zoom_is_the_weapons_secondary_fire()
	{
		GameObject player = Player();
		Weapon weapon = player.GetComponentInChildren<Weapon>();
		GameObject scope = Obj("Scope");
		GameObject zoomObject = Obj("Zoom");
		zoomObject.active = false;
		ZoomController zoom = zoomObject.AddComponent<ZoomController>();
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
		Camera playerCamera = Utility.GetPlayerCamera();
		Assert.False(scope.active);

		Input.SetMouseButton(1, true); Frames();
		Assert.True(weapon.animation.IsPlaying("zoom"));
		Frames(30);
		Assert.Equal(40, zoom.WeaponCamera.fov, 2); Assert.Equal(40, playerCamera.fov, 2);
		Assert.False(scope.active); Assert.True(zoom.gunRenderer.enabled);
		Run(0.35f);
		Assert.True(scope.active); Assert.False(zoom.gunRenderer.enabled); Assert.True(weapon.zoom);
		Run(0.3f);
		Assert.Equal(20, playerCamera.fov);

		Input.SetMouseButton(1, false); Run(0.35f);
		Assert.True(weapon.animation.IsPlaying("unzoom"));
		Assert.False(scope.active); Assert.True(zoom.gunRenderer.enabled); Assert.False(weapon.zoom);
		Run(0.8f);
		Assert.Equal(60, playerCamera.fov); Assert.False(zoom.enabled);
	}

	[Fact]
	public void J36_Gravity_gun_shot_phases_laser_pooled_hit_effects_and_rays()
	{
		PhysicMaterial metal = new PhysicMaterial("Metal");
		GameObject sparks = Engine.MakePrefab(new GameObject("Sparks", typeof(ParticleSystem)));
		Obj("SystemObject").AddComponent<ShotHandler>().hitInfos = new[] { new ShotHandler.ShotInfo { material = metal, particles = sparks.particleSystem } };
		GameObject wall = Box("Wall", new Vector3(0, 1.7f, 8), new Vector3(6, 6, 1));
		wall.collider.sharedMaterial = metal;
		GameObject player = Player();
		GravityGunPrimary gun = player.GetComponentInChildren<GravityGunPrimary>();
		gun.delay.time = 0.2f;
		gun.delay.sound = Clip("charge", 1); gun.shot.sound = Clip("shot", 1); gun.cooldown.sound = Clip("cool", 1);
		LaserRayController laser = gun.forward.GetComponent<LaserRayController>();
		LineRenderer line = gun.positions[0].GetComponent<LineRenderer>();
		Assert.False(line.enabled);

		Input.SetMouseButton(0, true); Frames(2);
		Assert.Equal("charge", gun.audio.clip.name); Assert.False(laser.enabled);
		Run(0.2f);
		Assert.Equal("shot", gun.audio.clip.name); Assert.True(line.enabled);
		Assert.Equal(gun.positions[0].position, line.GetPosition(0));
		Assert.Equal(7.5f, line.GetPosition(1).z, 3);
		ParticleSystem fx = (ParticleSystem)Object.FindObjectOfType(typeof(ParticleSystem));
		Assert.Equal(7.5f, fx.transform.position.z, 3); Assert.Equal(Vector3.back, fx.transform.forward);
		Assert.True(fx.isPlaying);
		Run(0.1f);
		Assert.Equal("cool", gun.audio.clip.name); Assert.False(line.enabled);
		Input.SetMouseButton(0, false); Frames();
		Assert.False(gun.enabled);
		ObjectPool.Hide(fx.gameObject);
		Run(0.5f); Click(); Run(0.3f);
		Assert.True(fx.gameObject.active);
		Assert.Single(Object.FindObjectsOfType(typeof(ParticleSystem)));

		laser.enabled = true;
		wall.transform.position = new Vector3(0, 1.7f, 2); Frames();
		Assert.Equal(1.5f + 3, line.GetPosition(1).z, 3);
		wall.transform.position = new Vector3(0, 1.7f, 30); Frames();
		Assert.Equal(gun.forward.position.z + 15, line.GetPosition(1).z, 3);

		GameObject beam = Obj("Beam");
		LaserRay ray = new LaserRay(Vector3.up, Vector3.forward, beam.transform);
		Assert.Equal(new Vector3(0, 1, 29.5f), beam.GetComponent<LineRenderer>().GetPosition(1));
		ray.Update(new Vector3(0, 2, 0), Vector3.forward);
		Assert.Equal(new Vector3(0, 2, 0), beam.GetComponent<LineRenderer>().GetPosition(0));
		Assert.Equal(new Vector3(0, 2, 29.5f), ray.end);

		GameObject rays = Obj("Rays", new Vector3(0, 5, 0));
		rays.active = false;
		RayController rayController = rays.AddComponent<RayController>();
		rayController.rays = new[] { rays.transform };
		rays.AddComponent<LineRenderer>().useWorldSpace = false;
		rayController.hit = Obj("Hit").transform;
		rayController.target = Obj("Target", new Vector3(0, 5, 4), rays.transform).transform;
		RayHitController hitLight = rays.AddComponent<RayHitController>();
		hitLight.lightSource = Obj("Light", default(Vector3), rays.transform).AddComponent<Light>();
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
	public void J37_Droid_idles_attacks_takes_hits_dies_and_revives()
	{
		GameObject player = Player();
		BasicAI ai = Droid<DroidAttack>(new Vector3(0, 0.5f, 20), 180);
		DroidAttack attack = (DroidAttack)ai.attackScript;
		attack.aimHelper = ai.transform.Find("Aim");
		Transform wheel = Wheel(ai.transform);
		attack.wheels = new[] { wheel };
		ai.dieScript.reviveTimeout = 1;
		ai.gameObject.active = true;
		Material head = ai.headTransform.renderer.material;
		LineRenderer laser = attack.aimHelper.GetChild(0).GetComponent<LineRenderer>();
		Run(0.6f);
		Assert.Equal(BasicAI.AIState.Idle, ai.state);
		Assert.False(ai.hitCollider.enabled); Assert.True(ai.playerTrigger.enabled);
		Assert.Equal(1, head.GetFloat("_RimScale"), 3);

		player.transform.position = new Vector3(0, 1.05f, 17); Frames(2);
		Assert.Equal(BasicAI.AIState.Opening, ai.state);
		Assert.True(attack.enabled); Assert.False(ai.idleScript.enabled);
		Assert.Equal("growl", ai.audio.clip.name);
		Run(0.7f);
		Assert.Equal(BasicAI.AIState.Attack, ai.state);
		Assert.True(ai.hitCollider.enabled); Assert.True(attack.weaponScript.enabled);
		Assert.Equal(9, head.GetFloat("_RimScale"), 3);
		Assert.True(attack.weaponScript.doFire); Assert.True(laser.enabled);
		Assert.True(ai.transform.position.z < 20);
		Assert.NotEqual(Quaternion.identity, wheel.localRotation);

		ai.SendMessage("OnHit", 40);
		Assert.Equal(60, ai.healthScript.health); Assert.True(ai.animation.IsPlaying("hit"));
		ai.SendMessage("OnHit", 60);
		Assert.Equal(BasicAI.AIState.Dead, ai.state);
		Assert.False(ai.playerTrigger.enabled); Assert.False(attack.weaponScript.enabled);
		Assert.True(ai.animation.IsPlaying("die"));
		Run(1.6f);
		Assert.True(ai.animation.IsPlaying("revive"));
		Run(1);
		Assert.Equal(100, ai.healthScript.health); Assert.False(ai.dieScript.enabled);
		Assert.True(ai.playerTrigger.enabled); Assert.Equal(BasicAI.AIState.Opening, ai.state);

		player.transform.position = new Vector3(0, 1.05f, 0); Frames(2);
		Assert.Equal(BasicAI.AIState.Closing, ai.state); Assert.True(ai.animation.IsPlaying("close"));
		Run(1);
		Assert.Equal(BasicAI.AIState.Idle, ai.state); Assert.False(ai.hitCollider.enabled);
		Assert.Equal(1, head.GetFloat("_RimScale"), 3);

		BasicAI floor = Droid<FloorDroidAttack>(new Vector3(-20, 0.5f, 0), 90), wall = Droid<WallDroidAttack>(new Vector3(20, 1, 0), -90);
		foreach (BasicAI droid in new[] { floor, wall }) Set(droid.attackScript, "aimHelper", droid.transform.Find("Aim"));
		((FloorDroidAttack)floor.attackScript).sensorArea = floor.playerTrigger;
		Object.DestroyImmediate(wall.idleScript);
		wall.idleScript = wall.gameObject.AddComponent<RetreatController>();
		floor.gameObject.active = wall.gameObject.active = true;
		foreach (BasicAI droid in new[] { floor, wall })
		{
			player.transform.position = droid.transform.position + droid.transform.forward * 3; Run(0.7f);
			Assert.Equal(BasicAI.AIState.Attack, droid.state); Assert.True(droid.attackScript.weaponScript.doFire);
		}
		player.transform.position = new Vector3(0, 1.05f, 0); Run(1);
		Assert.False(wall.hitCollider.enabled); Assert.Equal(BasicAI.AIState.Closing, wall.state);

		GameObject cart = Obj("Cart", new Vector3(10, 0.5f, 0));
		cart.AddComponent<Rigidbody>().isKinematic = true;
		WheelsAnimation wheels = cart.AddComponent<WheelsAnimation>();
		wheels.wheels = new[] { Wheel(cart.transform) }; wheels.target = player.transform;
		Run(1);
		Assert.True(cart.transform.position.x < 9.5f);
		Assert.NotEqual(Quaternion.identity, wheels.wheels[0].localRotation);
	}

	[Fact]
	public void J38_Turrets_open_fire_track_and_close_Pulse_and_LookAt()
	{
		Obj("Damage").AddComponent<GUITexture>();
		GameObject player = Player();
		GameObject xy = Box("TurretXY", new Vector3(-2, 1, 8), new Vector3(10, 4, 10), true), xyz = Box("TurretXYZ", new Vector3(2, 1, 8), new Vector3(10, 4, 10), true);
		Clips(xy, "close", "open", "fire");
		TurretXY turret = xy.AddComponent<TurretXY>();
		turret.laser = Obj("LaserXY", xy.transform.position, xy.transform);
		turret.rroot = Obj("Root", xy.transform.position, xy.transform).transform;
		TurretXYZ turret3 = xyz.AddComponent<TurretXYZ>();
		turret3.laser = Obj("LaserXYZ", xyz.transform.position, xyz.transform);
		turret3.hRotator = Obj("H", xyz.transform.position, xyz.transform).transform;
		Animation doors = Clips(Obj("Doors", xyz.transform.position, turret3.hRotator), "close", "open");
		turret3.vRotator = Obj("V", xyz.transform.position, turret3.hRotator).transform;
		Animation gun = Clips(Obj("Gun", xyz.transform.position, turret3.vRotator), "fire");
		Run(0.6f);
		Assert.False(turret.laser.active); Assert.False(turret3.laser.active);

		player.transform.position = new Vector3(0, 1.05f, 5); Frames(2);
		Assert.True(xy.animation.IsPlaying("open")); Assert.True(doors.IsPlaying("open"));
		Assert.False(turret.laser.active); 
		Run(0.6f);
		Assert.True(turret.laser.active); Assert.True(xy.animation.IsPlaying("fire"));
		Assert.True(turret3.laser.active); Assert.True(gun.IsPlaying("fire"));
		Assert.Equal(new Vector3(2, 0, -3).normalized, turret.rroot.forward);
		Assert.Equal(new Vector3(-2, 0, -3).normalized, turret3.hRotator.forward);

		player.transform.position = new Vector3(0, 1.05f, -8); Frames(2);
		Assert.False(turret.laser.active); Assert.False(turret3.laser.active);
		Assert.True(Within(0.6f, () => xy.animation.IsPlaying("close"))); Assert.True(doors.IsPlaying("close"));

		Pulse pulse = Obj("Beam", new Vector3(0, 1, -12)).AddComponent<Pulse>();
		GameObject ray = Obj("Ray", pulse.transform.position, pulse.transform);
		pulse.period = 0.5f;
		LookAtController look = Obj("Head").AddComponent<LookAtController>();
		look.bone = Obj("Bone", new Vector3(5, 3, -8), look.transform).transform; look.player = player.transform; look.smooth = 10;
		Run(0.55f);
		Assert.False(ray.active); Assert.Equal(90, Field<int>(player.GetComponent<PlayerLogic>(), "health"));
		Run(0.55f);
		Assert.True(ray.active);
		Assert.True(Vector3.Angle(Vector3.left, look.bone.forward) < 1);
	}

	static LiftAgent Doors(string name, Vector3 at, Transform parent = null)
	{
		GameObject doors = Obj(name, at, parent);
		Clips(doors, "open", "close");
		return doors.AddComponent<LiftAgent>();
	}

	[Fact]
	public void J39_Lifts_move_floor_to_floor_and_work_their_doors()
	{
		GameObject player = Player();
		LiftAgent cabin = Doors("Cabin", new Vector3(0, 0, 30));
		Box("CabinFloor", new Vector3(0, -0.5f, 30), new Vector3(4, 1, 4)).transform.parent = cabin.transform;
		LiftSystem lift = Obj("Lift").AddComponent<LiftSystem>();
		lift.liftObject = cabin.transform; lift.liftSpeed = 6; lift.waitTime = 2;
		lift.trigger = Box("Inside", new Vector3(0, 1.5f, 30), new Vector3(4, 3, 4), true).GetComponent<BoxCollider>();
		lift.trigger.transform.parent = cabin.transform;
		Frames();
		Assert.Equal(LiftSystem.States.Inactive, lift.currentState);

		lift.inputFloor = 1; lift.SendMessage("Signal", "move"); Frames(30);
		Assert.Equal(LiftSystem.States.Moving, lift.currentState); Assert.Equal(3, cabin.transform.position.y, 1);
		Run(0.6f);
		Assert.Equal(6, cabin.transform.position.y, 3);
		Assert.Equal(1, lift.currentFloor); Assert.Equal(-1, lift.inputFloor);
		Assert.Equal(LiftSystem.States.Arrived, lift.currentState); Assert.Equal(DoorScript.States.opening, cabin.GetState());
		Run(2.5f);
		Assert.Equal(DoorScript.States.opened, cabin.GetState());
		player.transform.position = new Vector3(0, 7.05f, 30); Run(2);
		Assert.True(lift.isUserInside); Assert.Equal(DoorScript.States.closed, cabin.GetState());
		Run(2.1f);
		Assert.Equal(LiftSystem.States.Moving, lift.currentState);
		Run(2.1f);
		Assert.Equal(3, lift.currentFloor); Assert.Equal(18, cabin.transform.position.y, 3);

		LiftSystemTest system = Obj("LiftSystemTest").AddComponent<LiftSystemTest>();
		LiftAgent car = Doors("Car", new Vector3(10, 0, 0));
		car.gameObject.AddComponent<AudioSource>().clip = Clip("hum", 10);
		system.lift = car.transform; system.hasLiftDoors = true; system.liftSpeed = 6;
		system.floors = new[] { Obj("F0", car.transform.position).transform, Obj("F1", new Vector3(10, 6, 0)).transform };
		LiftAgent[] shaft = { Doors("LiftDoors", car.transform.position, system.floors[0]), Doors("LiftDoors", new Vector3(10, 6, 0), system.floors[1]) };
		system.SendMessage("OnLiftCalled", system.floors[1].gameObject); Run(2.5f);
		Assert.True(car.audio.isPlaying); Assert.InRange(car.transform.position.y, 2, 4);
		Run(0.6f);
		Assert.False(car.audio.isPlaying); Assert.Equal(6, car.transform.position.y, 3);
		Assert.Equal(DoorScript.States.opening, car.GetState()); Assert.Equal(DoorScript.States.opening, shaft[1].GetState());
		system.SendMessage("OnPlayerLeft"); Run(2.1f);
		Assert.Equal(DoorScript.States.closing, car.GetState()); Assert.Equal(DoorScript.States.closing, shaft[1].GetState());
		system.SendMessage("OnPlayerEntered"); Run(3.1f);
		Assert.Equal(0, car.transform.position.y, 3); Assert.Equal(DoorScript.States.opening, shaft[0].GetState());
	}

	[Fact]
	public void J40_Circuit_hubs_light_in_order_connect_and_cut()
	{
		GameObject player = Player();
		Material off = new Material(Shader.Find("Off")), on = new Material(Shader.Find("On"));
		CircuitHubController[] hubs = new CircuitHubController[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject hub = Box("Hub" + i, new Vector3(i * 5, 1.7f, 6), Vector3.one);
			Box("Line" + i, hub.transform.position + Vector3.right * 2, Vector3.one).AddComponent<CircuitLineController>().transform.parent = hub.transform;
			hub.active = false;
			hubs[i] = hub.AddComponent<CircuitHubController>();
			hubs[i].materialOff = off; hubs[i].materialOn = on;
			hub.active = true;
		}
		GameObject lamp = Obj("Lamp");
		lamp.AddComponent<MeshRenderer>(); lamp.AddComponent<CircuitLineController>();
		GameObject circuitObject = Obj("Circuit");
		circuitObject.active = false;
		CircuitController circuit = circuitObject.AddComponent<CircuitController>();
		circuit.connectTo = lamp.transform; circuit.hubs = hubs; circuit.soundConnect = Clip("connect", 1);
		System.Func<int, bool> lit = i => hubs[i].renderer.sharedMaterial == on && hubs[i].segments[0].renderer.material.GetFloat("_Power") == 1;
		circuitObject.active = true;
		Frames();
		Assert.False(circuit.connected); Assert.False(lit(0)); Assert.Equal(0, lamp.renderer.material.GetFloat("_Power"));

		hubs[1].SendMessage("OnHit", new HitInfo());
		Assert.False(lit(1));
		Click(); Run(0.2f);
		Assert.True(lit(0));
		hubs[1].SendMessage("OnHit", new HitInfo()); hubs[2].SendMessage("OnHit", new HitInfo());
		Assert.True(lit(1)); Assert.True(lit(2)); Assert.True(circuit.connected);
		Assert.Equal(1, lamp.renderer.material.GetFloat("_Power")); Assert.Equal("connect", lamp.audio.clip.name);

		hubs[1].SendMessage("OnHit", new HitInfo());
		Assert.True(lit(0)); Assert.False(lit(1)); Assert.False(lit(2)); Assert.False(circuit.connected);
		Assert.Equal(0, lamp.renderer.material.GetFloat("_Power"));
	}
}
