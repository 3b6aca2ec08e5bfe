// The start: loads the menu, then reads commands from standard input, a line each, and prints the
// status line after each (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using pumpkin.events;

static class Program
{
	const string usage = "commands: frames N, click NAME, press NAME, release NAME, axis V";

	static void Main(string[] args)
	{
		// Any argument equal to --keyboard makes the Player steer by the Horizontal axis; without
		// one, the touch arrows steer.
		Levels.Start(!args.Contains("--keyboard"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Runs of spaces count as one separator.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames;
			// The axis value is parsed with the invariant culture and clamped to -1..1 before it
			// is set.
			float axis;
			// Stays true for frames and axis; only the mouse commands clear it.
			bool taken = true;
			if (words.Length != 2)
			{
				// A blank line is skipped without the usage or status line.
				if (words.Length > 0) Console.WriteLine(usage);
				continue;
			}
			else if (words[0] == "frames" && int.TryParse(words[1], out frames)) Levels.Frames(frames);
			else if (words[0] == "click") taken = Levels.Mouse(words[1], MouseEvent.MOUSE_DOWN, MouseEvent.MOUSE_UP);
			else if (words[0] == "press") taken = Levels.Mouse(words[1], MouseEvent.MOUSE_DOWN);
			else if (words[0] == "release") taken = Levels.Mouse(words[1], MouseEvent.MOUSE_UP);
			else if (words[0] == "axis" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out axis))
				Input.SetAxis("Horizontal", Math.Clamp(axis, -1f, 1f));
			else
			{
				// An unknown word, or a count or value that doesn't parse, prints the usage and no
				// status.
				Console.WriteLine(usage);
				continue;
			}
			if (!taken) Console.WriteLine(words[1] + " can't take mouse events");
			Console.WriteLine(Levels.Status());
		}
	}
}
