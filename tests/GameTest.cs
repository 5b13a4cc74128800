using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh on an empty save, in English on a 9:16 screen, and drives
/// the game as a player does.
/// </summary>
public abstract class GameTest {
	protected const string Stages = "LobbyBattle/Canvas/Panel/Scroll View/Viewport/Content/";
	protected const string Fighters = "LobbyFighter/Canvas/Panel/Scroll View/Viewport/Content/";
	protected const string Other = "LobbyOther/Canvas/Panel/";

	protected GameTest() {
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		Screen.SetResolution(1080, 1920, true);
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	protected static MainMgr Main { get { return UnityEngine.Object.FindObjectOfType<MainMgr>(); } }

	// From the title's start button to the lobby, on what is saved.
	protected static void Boot() {
		EngineHost.LoadScene("Title");
		Click("Canvas/Panel/ButtonStart");
		Step(50);
	}

	// The player quits and starts again.
	protected static void Restart() {
		EngineHost.Quit();
		EngineHost.Reset();
		Boot();
	}

	protected static void Step(int frames) {
		for (int i = 0; i < frames; i++) {
			EngineHost.Frame();
		}
	}

	protected static void Click(string path) {
		Assert.Null(EngineHost.Click(path));
	}

	protected static void Hold(string path, int frames) {
		Assert.Null(EngineHost.Pointer(path, true));
		Step(frames);
		Assert.Null(EngineHost.Pointer(path, false));
	}

	protected static string Text(string path) {
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	protected static bool Tinted(string path) {
		return !GameObject.Find(path).GetComponent<Button>().colors.normalColor.Equals(Color.white);
	}

	// Fights the stage from the battle tab until the lobby is back.
	protected static void Fight(int stage) {
		Click(Stages + "Battle_" + stage + "/Button");
		Step(2);
		for (int i = 0; i < 3000 && !GameObject.Find("Lobby"); i++) {
			Step(1);
		}
		Step(2);
	}

	// What the game prints while the action runs.
	protected static string Output(Action action) {
		TextWriter old = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try {
			action();
		} finally {
			Console.SetOut(old);
		}
		return writer.ToString();
	}
}
