using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in: a boot object (kept over scene loads) with the game's boot manager, the frames
/// stepped (20 ms each), the input file's lines applied at their frames, the log printed as it
/// comes and the screen at the end.
/// Input lines: "&lt;frame&gt; key &lt;KeyCode&gt; down|up", "&lt;frame&gt; move &lt;x&gt; &lt;y&gt;",
/// "&lt;frame&gt; click &lt;x&gt; &lt;y&gt;" (pressed at the frame, let go at the next) and
/// "&lt;frame&gt; focus true|false"; screen points in pixels from the bottom left; # starts a comment.
/// </summary>
public static class Start
{
	public static int Main(string[] args)
	{
		int frames = 300;
		string inputFile = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames" && i + 1 < args.Length)
				frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--input" && i + 1 < args.Length)
				inputFile = args[++i];
			else
			{
				Console.Error.WriteLine("usage: start [--frames N] [--input FILE]");
				return 2;
			}
		}
		SortedDictionary<int, List<string[]>> input = new SortedDictionary<int, List<string[]>>();
		if (inputFile != null)
			foreach (string raw in File.ReadAllLines(inputFile))
			{
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0)
					continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int frame = int.Parse(parts[0], CultureInfo.InvariantCulture);
				if (!input.ContainsKey(frame))
					input.Add(frame, new List<string[]>());
				input[frame].Add(parts);
			}

		EngineHost.reset();
		GameObject boot = new GameObject("Boot");
		UnityEngine.Object.DontDestroyOnLoad(boot);
		boot.AddComponent<rescueteam.RescueTeamBootManager>();
		for (int frame = 0; frame < frames; frame++)
		{
			if (myReleases.Remove(frame))
				EngineHost.setKey(KeyCode.Mouse0, false);
			List<string[]> lines;
			if (input.TryGetValue(frame, out lines))
				foreach (string[] line in lines)
					apply(line, frame);
			EngineHost.step();
		}
		Console.Write(EngineHost.printScreen());
		return 0;
	}

	private static readonly List<int> myReleases = new List<int>();

	private static void apply(string[] line, int frame)
	{
		switch (line[1])
		{
			case "key":
				EngineHost.setKey((KeyCode)Enum.Parse(typeof(KeyCode), line[2]), line[3] == "down");
				break;
			case "move":
				EngineHost.setMousePosition(number(line[2]), number(line[3]));
				break;
			case "click":
				EngineHost.setMousePosition(number(line[2]), number(line[3]));
				EngineHost.setKey(KeyCode.Mouse0, true);
				myReleases.Add(frame + 1);
				break;
			case "focus":
				EngineHost.broadcast("OnApplicationFocus", line[2] == "true");
				break;
			default:
				throw new FormatException("unknown input at frame " + frame + ": " + string.Join(" ", line));
		}
	}

	private static float number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
