/*
 * Drives the game from standard input. It registers and builds the level and runs half a second of
 * 60 Hz frames. Then it reads one command per line and turns it into held keys, mouse axes or
 * extra frames, until input ends or a quit is requested. Malformed commands are reported and
 * skipped.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: builds the level, runs frames and turns typed commands into input on the engine
/// stand-in's device. See README.md for the commands.
/// </summary>
public static class Program
{
	const float Frame = 1f / 60f;

	public static void Main()
	{
		Engine.levels.Add("Example");
		Level.Build();
		Engine.Run(0.5f, Frame);

		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				switch (words[0].ToLowerInvariant())
				{
					case "hold":
						// Key names parse case-insensitively. A missing name throws
						// IndexOutOfRangeException, which is reported below.
						Hold((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), Number(words, 2, 0.1f));
						break;
					case "click":
						// The number counts up from Mouse0: "click 1 0.2" holds Mouse1 for 0.2
						// seconds.
						Hold(KeyCode.Mouse0 + (int)Number(words, 1, 0), Number(words, 2, 0.1f));
						break;
					case "look":
						// Mouse axes are cleared at the end of each frame, so a single step
						// applies the movement once.
						Input.SetAxis("Mouse X", Number(words, 1, 0));
						Input.SetAxis("Mouse Y", Number(words, 2, 0));
						Engine.Step(Frame);
						break;
					case "wait":
						Engine.Run(Number(words, 1, 1), Frame);
						break;
					case "state":
						PrintState();
						break;
					case "quit":
						Application.Quit();
						break;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
		}
	}

	/// <summary>Holds a key or mouse button down while time runs, then lets it go for a frame.</summary>
	static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Engine.Run(seconds, Frame);
		Input.SetKey(key, false);
		Engine.Step(Frame);
	}

	static float Number(string[] words, int index, float fallback)
	{
		// InvariantCulture makes "0.5" parse the same under every locale.
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
	}

	static void PrintState()
	{
		GameObject player = Game.player;
		// health is private. If PlayerLogic renames it, GetField gives null, and the resulting
		// NullReferenceException is not among the exceptions the command loop catches.
		object health = typeof(PlayerLogic).GetField("health", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player.GetComponent<PlayerLogic>());
		Console.WriteLine("position " + player.transform.position + "  up " + player.transform.up);
		Console.WriteLine("gravity " + Physics.gravity);
		Console.WriteLine("health " + health);
		Console.WriteLine("crosshair \"" + GameObject.Find("CrosshairText").guiText.text + "\"");
		Console.WriteLine("paused " + Game.pause);
	}
}
