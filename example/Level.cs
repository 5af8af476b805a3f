/*
 * Assembles the example scene in code: a system object carrying Game, a floor and a wall with
 * gravity surfaces, a GUI tree with the crosshair text, a vignette and a hidden options menu, and
 * a spawn point whose spawn is a player prefab. Build is the entry and calls the other methods as
 * helpers. Every new child goes through Child, which sets the parent before the local position.
 * The player prefab links its walker, weapon, animation and fire behaviour to each other by direct
 * references. Names matter where other code looks objects up by name, as the host does with
 * CrosshairText.
 */
using UnityEngine;

/// <summary>
/// Builds in code what the game's scene would hold: the SystemObject with Game, gravity panels, the
/// player prefab with its gravity gun, a spawn point and the GUI object for the crosshair text and the
/// pause: the in-game menu scene, the vignette and the options.
/// </summary>
public static class Level
{
	public static void Build()
	{
		new GameObject("SystemObject").AddComponent<Game>();

		// Both materials are created once and shared by every panel. Each panel's renderer shows
		// the plain one, and its GravitySurface keeps both.
		Material plain = new Material(Shader.Find("Diffuse")), glow = new Material(Shader.Find("Self-Illumin/Diffuse"));
		// Treating the scale as the size of a unit box, the floor is 1 thick and centred at y
		// -0.5, so its top face lies at y 0. The wall is 10 high and centred at y 5 and z 10, so
		// it rises from y 0 to 10 with its near side at z 9.5.
		Panel("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), 0, plain, glow);
		Panel("Wall", new Vector3(0, 5, 10), new Vector3(20, 10, 1), 5, plain, glow);

		GameObject gui = new GameObject("GUI");
		// GUIMainObject reaches this GUIText through crosshairMessage, and the host's state
		// command finds it by the name CrosshairText, so renaming it breaks that lookup.
		GameObject crosshairText = new GameObject("CrosshairText", typeof(GUIText));
		crosshairText.transform.parent = gui.transform;
		GUIMainObject main = gui.AddComponent<GUIMainObject>();
		main.crosshairMessage = crosshairText.transform;
		main.canPause = true;
		// IngameMenu and the options hang under HUDCamera, while the vignette sits directly under
		// GUI.
		Transform hud = Child("HUDCamera", gui.transform, Vector3.zero).transform;
		Child("IngameMenu", hud, Vector3.zero).active = false;
		main.vignette = Child("Vignette", gui.transform, Vector3.zero);
		main.vignette.AddComponent<GUITexture>();
		// The vignette gets its GUITexture before it is switched off, so the component is already
		// there whenever it is shown again.
		main.vignette.active = false;
		main.options = OptionsMenu(hud);

		GameObject checkpoint = new GameObject("Checkpoint");
		// A player origin placed here puts the standing capsule (y -1 to 1 around the origin) with
		// its bottom at 1.05 - 1 = 0.05, just above the floor's top at 0.
		checkpoint.transform.position = new Vector3(0, 1.05f, 0);
		SpawnPoint spawnPoint = new GameObject("SpawnPoint").AddComponent<SpawnPoint>();
		spawnPoint.startPoint = true;
		spawnPoint.playerSpawn = true;
		spawnPoint.showPlayerWeapon = true;
		spawnPoint.checkpoints = new Transform[] { checkpoint.transform };
		spawnPoint.spawn = PlayerPrefab();
	}

	/// <summary>
	/// Makes one panel at a world position, with size as its scale. The renderer starts on the
	/// plain material, and the GravitySurface records the group id and both materials.
	/// </summary>
	static void Panel(string name, Vector3 position, Vector3 size, int groupId, Material plain, Material glow)
	{
		GameObject panel = new GameObject(name);
		panel.transform.position = position;
		panel.transform.localScale = size;
		panel.AddComponent<MeshRenderer>().sharedMaterial = plain;
		GravitySurface surface = panel.AddComponent<GravitySurface>();
		surface.groupId = groupId;
		surface.defaultMaterial = plain;
		surface.glowMaterial = glow;
	}

	/// <summary>The player as the game assembles it, kept out of the scene until the spawn point instantiates it.</summary>
	public static GameObject PlayerPrefab()
	{
		GameObject player = Engine.MakePrefab(new GameObject("Player"));
		player.tag = "Player";
		// freezeRotation keeps the physics engine from turning the body, so only scripts rotate
		// the player.
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.freezeRotation = true;

		GameObject colliders = Child("Collider", player.transform, Vector3.zero);
		// The colliders live on this child, so it carries the Player tag too, and a hit on either
		// capsule reports that tag.
		colliders.tag = "Player";
		// With the default centre, the standing capsule spans y -1 to 1 around the player's
		// origin.
		CapsuleCollider stand = colliders.AddComponent<CapsuleCollider>();
		stand.radius = 0.5f;
		stand.height = 2f;
		// The crouching capsule spans -0.4 ± 0.6, that is y -1.0 to 0.2, so it keeps the standing
		// capsule's bottom. It starts disabled, and the walker holds both capsules.
		CapsuleCollider crouch = colliders.AddComponent<CapsuleCollider>();
		crouch.radius = 0.5f;
		crouch.height = 1.2f;
		crouch.center = new Vector3(0, -0.4f, 0);
		crouch.enabled = false;

		GameObject spine = Child("Spine", player.transform, Vector3.zero);
		// The spine sits at the player's origin, so the camera is 0.65 above it, 0.35 below the
		// top of the standing capsule.
		GameObject cameraObject = Child("Main Camera", spine.transform, new Vector3(0, 0.65f, 0));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<MouseLookLerp>().verticalMin = -80f;

		PhysicalWalker walker = player.AddComponent<PhysicalWalker>();
		walker.movementControl.collider = stand;
		walker.crouchingControl.collider = crouch;
		player.AddComponent<PlayerLogic>();
		PlayerInputController input = player.AddComponent<PlayerInputController>();
		player.AddComponent<DragRigidbody>();
		player.AddComponent<Lander>();

		GameObject gun = Child("GravityGun", cameraObject.transform, new Vector3(0.3f, -0.3f, 0.5f));
		Animation clips = gun.AddComponent<Animation>();
		// These clips have no curves or events, so SetLength is what gives them a duration: 2 for
		// idle and 0.5 for show, hide and fire. Without it, their length would come out as 0.
		foreach (string clip in new[] { "idle", "show", "hide", "fire" })
		{
			var placeholder = new AnimationClip();
			placeholder.SetLength(clip == "idle" ? 2f : 0.5f);
			clips.AddClip(placeholder, clip);
		}
		WeaponAnimation animator = gun.AddComponent<WeaponAnimation>();
		animator.target = clips;
		animator.graphics = gun.AddComponent<MeshRenderer>();
		animator.player = walker;
		Weapon weapon = gun.AddComponent<Weapon>();
		weapon.weaponAnimator = animator;
		// The gun has unit scale and no rotation, so the muzzle sits at (0.3, -0.3, 0.9) in the
		// camera's space.
		GameObject muzzle = Child("Muzzle", gun.transform, new Vector3(0, 0, 0.4f));
		muzzle.AddComponent<LineRenderer>();
		GravityGunPrimary primary = gun.AddComponent<GravityGunPrimary>();
		primary.weapon = weapon;
		primary.positions = new Transform[] { muzzle.transform };
		primary.forward = cameraObject.transform;
		primary.shot.time = 0.1f;
		primary.cooldown.time = 0.5f;
		primary.enabled = false;
		weapon.primaryFireBehaviour = primary;
		// The input controller gets the gun last, after the weapon, its animator and its disabled
		// primary fire are attached.
		input.weaponObject = gun;
		return player;
	}

	/// <summary>The options as the in-game menu holds them: the options and accept windows, kept hidden, with their texts, sliders and toggles.</summary>
	static Options OptionsMenu(Transform hud)
	{
		Options options = Child("Options", hud, Vector3.zero).AddComponent<Options>();
		GameObject window = Child("WindowOptions", options.transform, Vector3.zero);
		options.windowOptions = window;
		options.windowAccept = Child("WindowAccept", options.transform, Vector3.zero);
		options.resolutionText = Child("Resolution", window.transform, Vector3.zero).AddComponent<TextMesh>();
		options.qualityText = Child("Quality", window.transform, Vector3.zero).AddComponent<TextMesh>();
		options.difficultyText = Child("Difficulty", window.transform, Vector3.zero).AddComponent<TextMesh>();
		// The sliders and toggles are rows one unit apart in the window: y 0, -1, -2 and -3.
		options.volumeSlider = Slider("Volume", window.transform, 0);
		options.sensitivitySlider = Slider("Sensitivity", window.transform, -1);
		options.fullscreenToggle = Toggle("Fullscreen", window.transform, -2);
		options.muteToggle = Toggle("Mute", window.transform, -3);
		// The chained assignment hides the accept window and then the options window, after all
		// their children exist.
		window.active = options.windowAccept.active = false;
		return options;
	}

	static GUISliderBase Slider(string name, Transform window, float y)
	{
		GUISliderBase slider = Child(name, window, new Vector3(0, y, 0)).AddComponent<GUISliderBase>();
		// Each slider adds its own Start and End to the window, so those names repeat there. The
		// slider keeps direct references instead of looking them up.
		slider.startPosition = Child("Start", window, new Vector3(-1, y, 0)).transform;
		slider.endPosition = Child("End", window, new Vector3(1, y, 0)).transform;
		return slider;
	}

	static GUIToggleBase Toggle(string name, Transform window, float y)
	{
		GUIToggleBase toggle = Child(name, window, new Vector3(0, y, 0)).AddComponent<GUIToggleBase>();
		toggle.checker = Child("Check", toggle.transform, Vector3.zero).transform;
		toggle.checker.gameObject.AddComponent<MeshRenderer>();
		return toggle;
	}

	static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// The parent is set first, so the local position is taken relative to it. Setting it
		// before parenting would let the reparenting keep the world position and shift the local
		// one.
		child.transform.parent = parent;
		child.transform.localPosition = localPosition;
		return child;
	}
}
