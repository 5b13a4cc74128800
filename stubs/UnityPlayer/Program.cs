// Stand-in for the Unity player, the program's start: loads the Title scene, then takes one command
// a line from standard input, as the player and the editor would deliver them, and saves
// PlayerPrefs at the end. -screen-width and -screen-height set the screen, as in Unity's player.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		int i = Array.IndexOf(args, "-screen-width");
		int j = Array.IndexOf(args, "-screen-height");
		Screen.SetResolution(i < 0 ? Screen.width : int.Parse(args[i + 1]), j < 0 ? Screen.height : int.Parse(args[j + 1]), true);
		EngineHost.LoadScene("Title");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			try {
				string answer = Run(line.Trim());
				if (answer != null) {
					Console.WriteLine(answer);
				}
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		EngineHost.Quit();
	}

	private static string Run(string line) {
		Match m;
		if ((m = Regex.Match(line, @"^step (\d+)$")).Success) {
			for (int n = int.Parse(m.Groups[1].Value); n > 0; n--) {
				EngineHost.Frame();
			}
			return null;
		}
		if ((m = Regex.Match(line, @"^(click|down|up) (.+)$")).Success) {
			string path = m.Groups[2].Value;
			return m.Groups[1].Value == "click" ? EngineHost.Click(path) : EngineHost.Pointer(path, m.Groups[1].Value == "down");
		}
		if ((m = Regex.Match(line, @"^key (\w+)$")).Success) {
			EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), m.Groups[1].Value, true));
			return null;
		}
		if ((m = Regex.Match(line, @"^set (.+?) (\w+)\.(\w+) (.*)$")).Success) {
			return EngineHost.Set(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
		}
		if ((m = Regex.Match(line, @"^call (.+?) (\w+)\.(\w+)$")).Success) {
			return EngineHost.Call(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
		}
		if (line == "show") {
			return EngineHost.Show().TrimEnd('\n');
		}
		return line.Length == 0 ? null : "unknown command: " + line;
	}
}
