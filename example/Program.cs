using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: creates what the game's first scene holds (the main camera and the start object), runs the
/// frame loop at 30 frames a second and passes the device's input, typed on standard input, to the engine:
///   touch X Y | move X Y | release     a finger on the screen, in pixels (1024 x 768, origin bottom left)
///   tilt X Y Z                         the device's acceleration
///   wait SECONDS                       runs the game for that long
/// Then it runs the number of seconds given as its argument (default 8) and stops.
/// </summary>
public static class Program
{
	private const float FRAME = 1f / 30f;

	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? Parse(args[0]) : 8f;
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.GetComponent<Camera>().orthographicSize = Engine.ScreenHeight / 2f;
		new GameObject("GameStart", typeof(GameStart));

		if (Console.IsInputRedirected)
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] word = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (word.Length == 0)
				{
					continue;
				}
				switch (word[0])
				{
					case "touch":
					case "move":
						Engine.SetTouch(new Vector2(Parse(word[1]), Parse(word[2])), true);
						Engine.Step(FRAME);
						break;
					case "release":
						Engine.SetTouch(Engine.TouchPosition, false);
						Engine.Step(FRAME);
						break;
					case "tilt":
						Engine.Acceleration = new Vector3(Parse(word[1]), Parse(word[2]), Parse(word[3]));
						break;
					case "wait":
						Engine.Run(Parse(word[1]), FRAME);
						break;
					default:
						Console.WriteLine("Unknown input: " + line);
						break;
				}
			}
		}
		Engine.Run(seconds, FRAME);
	}

	private static float Parse(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
