using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part for the game. It loads the project settings, the
/// prefabs and scene 0, then runs frames with the keys typed on standard input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Run(args, Console.In, Console.Out);
	}

	/// <summary>
	/// Each input line names the keys to hold, then a frame count; a count alone waits. Whenever
	/// the screen text changes it is printed with the frame's number. The run ends at the end of
	/// the input or when the game quits.
	/// </summary>
	public static void Run(string[] args, TextReader input, TextWriter output)
	{
		int? iSeed = null;
		int iWave = 0;
		bool bAfk = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed")
				iSeed = int.Parse(args[++i]);
			else if (args[i] == "--wave")
				iWave = int.Parse(args[++i]);
			else if (args[i] == "--afk")
				bAfk = true;
			else
				throw new ArgumentException("unknown option " + args[i] + "; use [--seed N] [--wave N] [--afk]");
		}
		Game.Load(iSeed, iWave, bAfk);

		string strShown = null;
		string strLine;
		while (!Application.hasQuit && (strLine = input.ReadLine()) != null)
		{
			List<KeyCode> keys = new List<KeyCode>();
			int iFrames = 1;
			foreach (string strWord in strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				KeyCode key;
				if (int.TryParse(strWord, out iFrames))
					break;
				iFrames = 1;
				if (Enum.TryParse(strWord, out key))
					keys.Add(key);
				else
					output.WriteLine("unknown key " + strWord + "; keys are " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
			}
			for (int i = 0; i < iFrames && !Application.hasQuit; i++)
			{
				Engine.Frame(keys);
				string strScreen = Game.ScreenLine;
				if (strScreen != strShown)
					output.WriteLine("frame " + Engine.FrameCount + ": " + strScreen);
				strShown = strScreen;
			}
		}
	}
}
