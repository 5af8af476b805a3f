using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh world on the engine stand-in, builds its scene and steps frames.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Engine.output = null;
		Engine.Reset();
		ResetStatics();
	}

	public virtual void Dispose()
	{
		Assert.Empty(Engine.exceptions);
		Engine.Reset();
	}

	/// <summary>The game keeps some state in statics that a new start of the program would clear.</summary>
	static void ResetStatics()
	{
		Set(typeof(Game), "_player", null); Set(typeof(Game), "_gui", null); Set(typeof(Game), "_pause", false);
		Game.killer = null;
		GUIMainObject.paused = false;
		GameStats.menuId = 0;
		GravitySurface.surfaces = new GravitySurface[0];
		Set(typeof(GravitySurface), "group", -1);
		Set(typeof(ShotHandler), "frameId", -1);
		Set(typeof(Sound), "isMuted", false); Set(typeof(Sound), "oldVolume", 0f);
		Get<System.Collections.IDictionary>(typeof(ObjectPool), "pools").Clear();
	}

	protected static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static T Get<T>(Type type, string field)
	{
		return (T)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
	}

	protected static T Field<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>A scene object, optionally under a parent and at a position.</summary>
	protected static GameObject Obj(string name, Vector3 position = default(Vector3), Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A static box collider (a floor or a wall), with a renderer.</summary>
	protected static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false)
	{
		GameObject go = Obj(name, position);
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	protected static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	protected static void Frames(int count = 1)
	{
		for (int i = 0; i < count; i++) Engine.Step();
	}

	protected static void Run(float seconds) { Engine.Run(seconds); }

	protected static void Press(KeyCode key)
	{
		Input.SetKey(key, true); Engine.Step();
		Input.SetKey(key, false); Engine.Step();
	}

	protected static void Click(int button = 0)
	{
		Input.SetMouseButton(button, true); Engine.Step();
		Input.SetMouseButton(button, false); Engine.Step();
	}

	/// <summary>
	/// The game's player (the prefab the example level assembles) spawned by a start SpawnPoint at a
	/// checkpoint, with its input released after the spawn's second. Build the floor first.
	/// </summary>
	protected static GameObject SpawnPlayer(Vector3 at, bool showWeapon = true)
	{
		SpawnPoint spawnPoint = Obj("SpawnPoint").AddComponent<SpawnPoint>();
		spawnPoint.startPoint = spawnPoint.playerSpawn = true;
		spawnPoint.showPlayerWeapon = showWeapon;
		spawnPoint.checkpoints = new[] { Obj("Checkpoint", at).transform };
		spawnPoint.spawn = Level.PlayerPrefab();
		Run(1.2f);
		return Game.player;
	}

	/// <summary>A main camera at a position looking along a direction.</summary>
	protected static Camera MainCamera(Vector3 position, Vector3 forward)
	{
		GameObject go = Obj("Main Camera", position);
		go.tag = "MainCamera";
		go.transform.forward = forward;
		return go.AddComponent<Camera>();
	}
}
