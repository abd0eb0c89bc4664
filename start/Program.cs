/*
 * Runs the game without a player: Main points PROGRAM_ROOT at the Data folder beside the binary
 * unless it is already set, builds the first scene, runs one frame, then feeds each input line to
 * Command. The loop stops at end of input, on quit, or once the engine asks to quit. Input
 * commands run one frame after acting, so their effect shows before the next line is read.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: does the engine's part. It sets up what the first scene holds, then runs frames and reads one command a
// line from standard input (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		if (Environment.GetEnvironmentVariable("PROGRAM_ROOT") == null)
			Environment.SetEnvironmentVariable("PROGRAM_ROOT", System.IO.Path.Combine(AppContext.BaseDirectory, "Data"));
		Scenes.Setup();
		Engine.RunFrames(1);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Command(line.Trim()))
				break;
		}
		// Ten more frames run only when input or quit ended the loop, not the engine.
		if (!Engine.QuitRequested)
			Engine.RunFrames(10);
		return 0;
	}

	// Runs one command; false ends the program.
	public static bool Command(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		// Splits once, so "axis Horizontal 0.5" gives the verb "axis" and the rest "Horizontal
		// 0.5".
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
		case "frames":
			Engine.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "click":
			if (!Ui.Click(rest))
				Console.WriteLine((Ui.Find(rest) == null ? "click: no active object " : "click: outside the modal popup ") + rest);
			Engine.RunFrames(1);
			break;
		case "key":
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
			Engine.RunFrames(1);
			break;
		case "button":
			Engine.PressButton(rest);
			Engine.RunFrames(1);
			break;
		case "axis":
			string[] axis = rest.Split(' ');
			Engine.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
			Engine.RunFrames(1);
			break;
		case "type":
			if (!Ui.Type(rest))
				Console.WriteLine("type: no selected input");
			Engine.RunFrames(1);
			break;
		case "screen":
			Console.Write(Ui.Screen());
			break;
		case "answer":
			Ui.Answer(rest);
			break;
		case "log":
			// Any argument but "off", including none, turns logging on.
			Engine.LogEnabled = rest != "off";
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
		return true;
	}
}
