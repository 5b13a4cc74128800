/*
 * Play-through tests that drive the game the way a player would, using the GameTest helpers (Boot,
 * Click, Hold, Step and Fight) and the stub engine. Each test seeds the save with PlayerPrefs
 * before booting, then checks objects found by path, the contents of Text components, fields on
 * MainMgr and printed console output. The GameTest constructor resets the static engine and
 * empties the save, so tests cannot see each other's progress. Many Step counts are set so that a
 * check lands just before or just after a timed change, so changing them can move a check to the
 * other side of that change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, from the start, as a player plays it.
/// </summary>
public class PlayTests : GameTest {
	[Fact]
	public void TitleBlinksTheStartTextThenOpensMainWithTheSavedVolume() {
		// The save is seeded before the scene loads so that the title reads it on its first frame;
		// a sound setting of 0 is expected to become an AudioListener volume of 0.
		PlayerPrefs.SetInt("settingSound", 0);
		EngineHost.LoadScene("Title");
		Step(1);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("TAP TO START", Text("Canvas/Panel/TextStart"));

		Click("Canvas/Panel/ButtonStart");
		// The start text is expected to be hidden one frame after the tap and shown again two
		// frames later, so these steps have to match the blink's phase.
		Step(1);
		Assert.Null(GameObject.Find("Canvas/Panel/TextStart"));
		Step(2);
		Assert.NotNull(GameObject.Find("Canvas/Panel/TextStart"));
		Step(40);
		Assert.Null(GameObject.Find("TitleMgr"));
		Assert.NotNull(Main);
	}

	[Fact]
	public void MainLoadsTheSaveTheSoundsAndOpensTheLobby() {
		// Only gold is seeded, so the level of 1 for fighter 1 is the value the game gives a
		// fighter on an empty save.
		PlayerPrefs.SetInt("gold", 5);
		Boot();
		Assert.Equal(1, Main.fighter_level[1]);
		Assert.Equal(5, Main.gold);
		Assert.NotNull(GameObject.Find("Lobby"));
		AudioSource bgm = GameObject.Find("Sound").GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		// The clip name comes from the Resources stub, which loads a file named after the path.
		Assert.Equal("bgm_lobby", bgm.clip.name);
	}

	[Fact]
	public void LobbyShowsGoldProgressAndTintsTheChosenTab() {
		PlayerPrefs.SetInt("gold", 1234567);
		PlayerPrefs.SetInt("flag_1", 3);
		Boot();
		// The invariant-style grouping is expected because the constructor sets LANG to en_US.
		Assert.Equal("GOLD 1,234,567", Text("Lobby/Canvas/TextParams"));
		Assert.Equal("Cleared up to stage 3. Next is stage 4.", Text("Lobby/Canvas/TextMessage"));
		string[] tabs = { "Battle", "Fighter", "Skill", "Other" };
		foreach (string tab in tabs.Reverse()) {
			Click("Lobby/Canvas/ButtonMenu" + tab);
			Step(1);
			Assert.NotNull(GameObject.Find("Lobby" + tab));
			// Tinted means the button's normal colour is not white, so each pass requires exactly
			// the clicked tab to be coloured.
			Assert.Equal(new[] { tab }, tabs.Where(t => Tinted("Lobby/Canvas/ButtonMenu" + t)));
		}
	}

	[Fact]
	public void StageListRunsFromTheNewestOpenStageDownToOne() {
		// With 10 stages cleared, 11 rows are expected, starting with the next open stage,
		// Battle_11, and ending at Battle_1.
		PlayerPrefs.SetInt("flag_1", 10);
		Boot();
		// The extra frames give the stage list time to fill in before its children are read.
		Step(15);
		Transform content = GameObject.Find(Stages.TrimEnd('/')).transform;
		Assert.Equal(Enumerable.Range(1, 11).Reverse().Select(i => "Battle_" + i), content.Cast<Transform>().Select(c => c.gameObject.name));
		Assert.Equal("[011] Firm Tofu", Text(Stages + "Battle_11/TextTitle"));
		Assert.Equal("Firm and serious.", Text(Stages + "Battle_11/TextMessage"));
		Assert.Equal("Tofu01", GameObject.Find(Stages + "Battle_11/ImageEnemy").GetComponent<Image>().sprite.name);
		Assert.Equal("[010] Word of the god", Text(Stages + "Battle_10/TextTitle"));
		// Stage 10 is expected to be a god stage, which carries BoxKamiContent instead of an
		// enemy.
		Assert.NotNull(GameObject.Find(Stages + "Battle_10").GetComponent<BoxKamiContent>());
	}

	[Fact]
	public void BattleMarchesHitsAndClearsStageOneForGoldAndProgress() {
		Boot();
		Click(Stages + "Battle_1/Button");
		Step(3);
		Assert.Equal("REST 1", Text("Battle/BattleHeader/TextRestPlayer"));
		Assert.Equal("Firm Tofu", Text("Battle/BattleHeader/TextMessageEnemy"));
		GameObject fighter = GameObject.Find("Battle/BattleBox/Parts/Fighter_1");
		float start = fighter.transform.position.x;
		Step(50);
		Assert.True(fighter.transform.position.x > start);

		// The loop is capped at 500 frames, so a battle that never ends fails the assertion below
		// instead of hanging the test run.
		for (int i = 0; i < 500 && Main.flag[1] == 0; i++) {
			Step(1);
		}
		Assert.Equal(1, Main.flag[1]);
		Assert.Equal("REST 0", Text("Battle/BattleHeader/TextRestEnemy"));
		Assert.True(fighter.transform.Find("HpBar").Find("HpBarBar").localScale.x < 1f);
		Assert.NotNull(GameObject.Find("Battle/BattleBox/Parts/TextClear(Clone)"));
		// Gold and the lobby only come after a delay once the stage is cleared.
		Step(80);
		Assert.Equal(10, Main.gold);
		Assert.Equal("GOLD 10", Text("Lobby/Canvas/TextParams"));
	}

	[Fact]
	public void AttackButtonAndZXKeysDamageEveryEnemy() {
		// Opening stage 3 needs 2 cleared stages; that stage is expected to have two enemies.
		PlayerPrefs.SetInt("flag_1", 2);
		Boot();
		Click(Stages + "Battle_3/Button");
		Step(3);
		Enemy[] enemies = GameObject.FindGameObjectsWithTag("enemy").Select(o => o.GetComponent<Enemy>()).ToArray();
		Assert.Equal(2, enemies.Length);
		Click("Battle/ButtonMenuAttack");
		Assert.All(enemies, e => Assert.Equal(e.hp_max - 1, e.hp));
		// Input.GetKeyDown only holds during the frame after EngineHost.Key, so each key is
		// followed by one step, and each key does 1 more damage: 1 + 1 + 1 = 3.
		EngineHost.Key(KeyCode.Z);
		Step(1);
		EngineHost.Key(KeyCode.X);
		Step(1);
		Assert.All(enemies, e => Assert.Equal(e.hp_max - 3, e.hp));
	}

	[Fact]
	public void EscapeButtonLeavesTheBattleWithNoGold() {
		Boot();
		Click(Stages + "Battle_1/Button");
		Step(20);
		Click("Battle/ButtonMenuExit");
		Assert.NotNull(GameObject.Find("Battle/BattleBox/Parts/TextEscape(Clone)"));
		Step(55);
		Assert.NotNull(GameObject.Find("Lobby"));
		Assert.Null(GameObject.Find("Battle"));
		Assert.Equal(0, Main.gold);
		// Escaping pays nothing and marks no progress.
		Assert.Equal(0, Main.flag[1]);
	}

	[Fact]
	public void ExecEscapeFinishEndsTheBattleAtOnceAsAClear() {
		Boot();
		Click(Stages + "Battle_1/Button");
		Step(3);
		// A null result means the call succeeded, in the same way that Click asserts null.
		Assert.Null(EngineHost.Call("Battle", "BattleMgr", "ExecEscapeFinish"));
		Assert.Equal("clear", GameObject.Find("Battle").GetComponent<BattleMgr>().mode_local);
		Step(75);
		Assert.Equal(10, Main.gold);
		Assert.Equal(1, Main.flag[1]);
	}

	[Fact]
	public void FighterTabLevelsUpByPressAndHoldAndOpensTheNextFighter() {
		PlayerPrefs.SetInt("gold", 100);
		Boot();
		Click("Lobby/Canvas/ButtonMenuFighter");
		Step(3);
		Assert.Null(GameObject.Find(Fighters + "Fighter_3"));
		Assert.Equal("Lv.1 Tofu Soldier", Text(Fighters + "Fighter_1/TextTitle"));
		Assert.Equal("15", Text(Fighters + "Fighter_1/TextCost"));

		// One level on press, then buy-all after a long hold: 15 + 20 + 25 + 30 of the 100.
		Hold(Fighters + "Fighter_1/Button", 125);
		Assert.Equal(5, Main.fighter_level[1]);
		Assert.Equal(10, Main.gold);
		Assert.Equal("Lv.5 Tofu Soldier", Text(Fighters + "Fighter_1/TextTitle"));
		Assert.Equal("GOLD 10", Text("Lobby/Canvas/TextParams"));

		// The gold is reset directly on MainMgr, and a one-frame hold counts as a single press,
		// which buys one level.
		Main.gold = 100;
		Hold(Fighters + "Fighter_2/Button", 1);
		Assert.Equal(1, Main.fighter_level[2]);
		// Switching tabs away and back rebuilds the fighter list, and that is what makes Fighter_3
		// appear now that fighter 2 is open.
		Click("Lobby/Canvas/ButtonMenuBattle");
		Click("Lobby/Canvas/ButtonMenuFighter");
		Step(4);
		Assert.Equal("Lv.0 Tofu Mage", Text(Fighters + "Fighter_3/TextTitle"));
	}

	[Fact]
	public void FighterImageShowsThatFightersStatsOrThatItIsLocked() {
		PlayerPrefs.SetInt("fighter_level_2", 2);
		Boot();
		Click("Lobby/Canvas/ButtonMenuFighter");
		Step(4);
		Click(Fighters + "Fighter_1/ImageFighter");
		// Level 1 values for fighter 1 with no skills; the RuleTests skill test adds to these same
		// numbers.
		Assert.Equal("Lv.1 Tofu Soldier\nHP: 35 / STR: 13 / DEF: 7\nSPEED: 300 / ACCELERATION: 300\nLUCK: 11 / WEIGHT: 11 / POWER: 21", Text("Lobby/Canvas/TextMessage"));
		Click(Fighters + "Fighter_2/ImageFighter");
		Assert.Equal("Lv.2 Tofu Knight\nHP: 80 / STR: 30 / DEF: 16\nSPEED: 250 / ACCELERATION: 250\nLUCK: 22 / WEIGHT: 24 / POWER: 34", Text("Lobby/Canvas/TextMessage"));
		Click(Fighters + "Fighter_3/ImageFighter");
		Assert.Equal("It is still unopened.", Text("Lobby/Canvas/TextMessage"));
		// Inspecting fighters is expected to leave no DummyFighter object in the scene.
		Assert.Null(GameObject.Find("DummyFighter"));
	}

	[Fact]
	public void SkillTabLevelsUpByPressAndHold() {
		PlayerPrefs.SetInt("gold", 100);
		Boot();
		Click("Lobby/Canvas/ButtonMenuSkill");
		Step(1);
		Assert.Equal("Lv.0 Click damage", Text("LobbySkill/Canvas/Panel/Skill_2/TextTitle"));
		Hold("LobbySkill/Canvas/Panel/Skill_2/Button", 40);
		// 20 on press, then 40 two steps after the first 30.
		Assert.Equal(2, Main.skill[2]);
		Assert.Equal(40, Main.gold);
		Assert.Equal("Lv.2 Click damage", Text("LobbySkill/Canvas/Panel/Skill_2/TextTitle"));
		Assert.Equal("60", Text("LobbySkill/Canvas/Panel/Skill_2/TextCost"));
		// The Skill_1 button is expected to stay disabled.
		Assert.False(GameObject.Find("LobbySkill/Canvas/Panel/Skill_1/Button").GetComponent<Button>().interactable);
	}

	[Fact]
	public void SoundCanBeTurnedOffAndOn() {
		Boot();
		Click("Lobby/Canvas/ButtonMenuOther");
		Step(1);
		Assert.Equal("Currently set of : ON", Text(Other + "BoxOtherSound/TextMessage"));
		Click(Other + "BoxOtherSound/ButtonOff");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("Currently set of : OFF", Text(Other + "BoxOtherSound/TextMessage"));
		Click(Other + "BoxOtherSound/ButtonOn");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, Main.settingSound);
	}

	[Fact]
	public void AdRewardPaysTheShownGoldThenWaits() {
		PlayerPrefs.SetInt("flag_1", 3);
		Boot();
		Click("Lobby/Canvas/ButtonMenuOther");
		Step(1);
		// With 3 stages cleared, 200 gold is offered; RuleTests covers how that number is worked
		// out.
		Assert.Equal("You get the GOLD 200", Text(Other + "BoxOtherAds/TextMessage"));
		// Output catches the dialog text that the game prints to the console.
		string printed = Output(() => Click(Other + "BoxOtherAds/ButtonOtherAds"));
		Assert.Contains("[dialog] GET GOLD 200", printed);
		Assert.Equal(200, Main.gold);
		// flag[2] holds the waiting time after a reward, and the box is then expected to stay
		// hidden.
		Assert.Equal(3600, Main.flag[2]);
		Assert.NotNull(GameObject.Find("LobbyBattle"));

		Click("Lobby/Canvas/ButtonMenuOther");
		Step(1);
		Assert.Null(GameObject.Find(Other + "BoxOtherAds"));
	}

	[Fact]
	public void ResetDeletesTheSave() {
		PlayerPrefs.SetInt("gold", 500);
		Boot();
		Click("Lobby/Canvas/ButtonMenuOther");
		Click(Other + "ButtonReset");
		// The reset is only expected to take effect on the next start; until then MainMgr keeps
		// the gold it holds in memory.
		Assert.Equal(500, Main.gold);
		// Restart quits, which saves PlayerPrefs the same way the player program does, and then
		// boots from that save.
		Restart();
		Assert.Equal(0, Main.gold);
	}

	[Fact]
	public void LinksOpenTheirPages() {
		Boot();
		Click("Lobby/Canvas/ButtonMenuOther");
		string printed = Output(() => {
			foreach (string link in new[] { "Game", "Policy", "Review", "Site" }) {
				// Each button prints one OpenURL line, and the lines are compared in the order of
				// the clicks.
				Click(Other + "ButtonOther" + link);
			}
		});
		Assert.Equal(new[] {
			"OpenURL https://play.google.com/store/apps/developer?id=examplestudio",
			"OpenURL https://www.studio-site.example/page/policy/",
			"OpenURL https://play.google.com/store/apps/details?id=com.example.game",
			"OpenURL http://www.studio-site.example/" }, printed.Trim().Split('\n'));
	}

	[Fact]
	public void KamiStageTellsItsStoryThenOpensTheNextStage() {
		PlayerPrefs.SetInt("flag_1", 9);
		Boot();
		Click(Stages + "Battle_10/Button");
		Step(1);
		Assert.Equal("Welcome, tofu army.\nStrong tofu wait ahead.", Text("Kami/Canvas/TextMessage"));
		Click("Kami/Canvas/ButtonKamiExit");
		Step(1);
		Assert.Null(GameObject.Find("Kami"));
		Assert.Equal(10, Main.flag[1]);
		// The value read back from PlayerPrefs shows that the progress was written to the save,
		// not only kept in MainMgr.
		Assert.Equal(10, PlayerPrefs.GetInt("flag_1"));
		Assert.NotNull(GameObject.Find("Lobby"));
	}

	[Fact]
	public void EndingShowsThePagesInTurnThenTheLobbyAndLaterCanBeSkipped() {
		PlayerPrefs.SetInt("flag_1", 139);
		Boot();
		// The Step counts before clicking a high stage grow with its number, giving the list time
		// to reach that row.
		Step(141);
		Click(Stages + "Battle_140/Button");
		Click("Kami/Canvas/ButtonKamiExit");
		// The skip button is absent the first time the ending is seen.
		Assert.Null(GameObject.Find("Ending/Canvas/ButtonEndingExit"));
		Step(52);
		Assert.NotNull(GameObject.Find("EndingImage1(Clone)"));
		Step(200);
		Assert.Null(GameObject.Find("EndingImage1(Clone)"));
		Assert.NotNull(GameObject.Find("EndingImage2(Clone)"));
		for (int i = 0; i < 3000 && !GameObject.Find("Lobby"); i++) {
			Step(1);
		}
		Assert.Null(GameObject.Find("Ending"));
		// flag[3] records that the ending was seen, and the second run through below depends on it
		// to show the skip button.
		Assert.Equal(1, Main.flag[3]);

		Step(141);
		Click(Stages + "Battle_140/Button");
		Click("Kami/Canvas/ButtonKamiExit");
		Click("Ending/Canvas/ButtonEndingExit");
		Assert.NotNull(GameObject.Find("Lobby"));
		Assert.Null(GameObject.Find("Ending"));
	}

	[Fact]
	public void ProgressIsKeptAcrossRestarts() {
		Boot();
		// Fight waits at most 3000 frames for the lobby to return.
		Fight(1);
		Restart();
		Assert.Equal(10, Main.gold);
		Assert.Equal(1, Main.flag[1]);
		Assert.Equal("GOLD 10", Text("Lobby/Canvas/TextParams"));
	}

	[Fact]
	public void SaveTextIsExportedAndImportedFromTheInspector() {
		PlayerPrefs.SetInt("gold", 42);
		Boot();
		Step(60);
		string exported = Main.text_export;
		// 98 fields: 1 for sound, 32 fighter levels, 32 skills, 32 flags and 1 for gold. For
		// example, "1:0:1:0" is sound on, fighter 0 at level 0, fighter 1 at level 1 and fighter 2
		// at level 0.
		Assert.Equal(98, exported.Split(':').Length);
		Assert.StartsWith("1:0:1:0", exported);
		Assert.EndsWith(":42", exported);

		// Sound, 32 fighter levels, 32 skills, 32 flags and gold, in that order.
		string[] fields = Enumerable.Repeat("0", 98).ToArray();
		// Field 2 is fighter_level[1] (1 + 1), field 35 is skill[2] (33 + 2), field 66 is flag[1]
		// (65 + 1) and field 97 is gold.
		fields[2] = "5";
		fields[35] = "3";
		fields[66] = "4";
		fields[97] = "777";
		// The import goes through EngineHost.Set, just as an edit from the inspector would, and
		// the steps after it let MainMgr pick up the text and clear it.
		Assert.Null(EngineHost.Set("MainMgr", "MainMgr", "text_import", string.Join(":", fields)));
		Step(60);
		Assert.Equal(0, Main.settingSound);
		Assert.Equal(5, Main.fighter_level[1]);
		Assert.Equal(3, Main.skill[2]);
		Assert.Equal(4, Main.flag[1]);
		Assert.Equal(777, Main.gold);
		Assert.Equal(string.Empty, Main.text_import);

		// A text with too few fields, or with two separators in a row, is dropped whole, once.
		fields[2] = "9";
		// An empty field puts two separators next to each other; level 9 must not be applied.
		fields[50] = string.Empty;
		foreach (string text in new[] { "1:0:9", string.Join(":", fields) }) {
			Main.text_import = text;
			Step(60);
			Assert.Equal(string.Empty, Main.text_import);
			Assert.Equal(5, Main.fighter_level[1]);
		}
	}

	[Fact]
	public void CameraWidensOnScreensNarrowerThanNineBySixteen() {
		Boot();
		// A 1080 x 1920 screen is exactly 9:16, so the size stays at 5.
		Assert.Equal(5f, Camera.main.orthographicSize);
		Screen.SetResolution(1080, 2160, true);
		EngineHost.Reset();
		Boot();
		// A taller screen widens the view: 5 x 2160 / 1920 = 5.625, compared to 3 decimal places.
		Assert.Equal(5.625f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void TextIsJapaneseOnAJapaneseSystem() {
		// The Application stub reads LANG on every access, so setting it here switches the
		// language before the title loads.
		System.Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		EngineHost.LoadScene("Title");
		Step(1);
		Assert.Equal("タップしてスタート", Text("Canvas/Panel/TextStart"));
		Click("Canvas/Panel/ButtonStart");
		Step(55);
		Assert.Equal("ようこそ、とうふぐんへ。まずはステージ1に挑戦しよう。", Text("Lobby/Canvas/TextMessage"));
		Assert.Equal("[001] もめんとうふ", Text(Stages + "Battle_1/TextTitle"));
		Assert.Equal("バトル", Text("Lobby/Canvas/ButtonMenuBattle/Text"));
	}

	[Fact]
	public void EffectsAppearAndGo() {
		Boot();
		Click(Stages + "Battle_1/Button");
		Step(2);
		// The GO text and the slash effect are both expected to be gone within 20 frames.
		Assert.NotNull(GameObject.Find("Battle/TextGo"));
		Click("Battle/ButtonMenuAttack");
		Assert.NotNull(GameObject.Find("Slash(Clone)"));
		Step(20);
		Assert.Null(GameObject.Find("Slash(Clone)"));
		Assert.Null(GameObject.Find("Battle/TextGo"));
	}
}
