using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on: the ad reward, stats and prices, and the ends of
/// a battle.
/// </summary>
public class RuleTests : GameTest {
	[Fact]
	public void AdRewardTakesTheNearestBossWhenItPaysMoreAndIsCapped() {
		PlayerPrefs.SetInt("flag_1", 7);
		Boot();
		// Stage 7 pays 3 x 10; the boss stage 5 pays 200 + 2 x 10, which wins, times 10.
		Assert.Equal(2200, Main.AdsGetGold());
		int cap = Tool.max_int;
		try {
			Tool.max_int = 1000;
			Assert.Equal(1000, Main.AdsGetGold());
		} finally {
			Tool.max_int = cap;
		}
		Main.flag[1] = 0;
		Assert.Equal(0, Main.AdsGetGold());
	}

	[Fact]
	public void SkillsAddATenthOfTheStatPerLevel() {
		PlayerPrefs.SetInt("skill_3", 3);
		PlayerPrefs.SetInt("skill_10", 1);
		Boot();
		Click("Lobby/Canvas/ButtonMenuFighter");
		Step(2);
		Click(Fighters + "Fighter_1/ImageFighter");
		// HP 35 + 10 and POWER 21 + 2; the rest as with no skills.
		Assert.Equal("Lv.1 Tofu Soldier\nHP: 45 / STR: 13 / DEF: 7\nSPEED: 300 / ACCELERATION: 300\nLUCK: 11 / WEIGHT: 11 / POWER: 23", Text("Lobby/Canvas/TextMessage"));
	}

	[Fact]
	public void LevelUpsStopAtTheCap() {
		PlayerPrefs.SetInt("gold", 100000);
		Boot();
		Click("Lobby/Canvas/ButtonMenuFighter");
		Step(2);
		int cap = Tool.max_int;
		try {
			Tool.max_int = 3;
			Hold(Fighters + "Fighter_1/Button", 125);
			Assert.Equal(3, Main.fighter_level[1]);
			// The price is capped as well: 3 for each level.
			Assert.Equal(100000 - 3 - 3, Main.gold);
		} finally {
			Tool.max_int = cap;
		}
	}

	[Fact]
	public void ClearGoldComesOnlyAfterTheDelayAndProgressStaysBelowTheLastStage() {
		PlayerPrefs.SetInt("flag_1", 141);
		Boot();
		Step(145);
		Click(Stages + "Battle_142/Button");
		Step(3);
		EngineHost.Call("Battle", "BattleMgr", "ExecEscapeFinish");
		Step(70);
		Assert.Equal(0, Main.gold);
		Step(2);
		Assert.Equal(23000, Main.gold);
		Assert.Equal(141, Main.flag[1]);

		// An old stage cleared again keeps the progress.
		Step(145);
		Fight(1);
		Assert.Equal(141, Main.flag[1]);
	}

	[Fact]
	public void LosingReturnsToTheLobbyWithNoGoldOrProgress() {
		PlayerPrefs.SetInt("flag_1", 49);
		Boot();
		Step(55);
		Click(Stages + "Battle_50/Button");
		Step(3);
		BattleMgr battle = GameObject.Find("Battle").GetComponent<BattleMgr>();
		for (int i = 0; i < 1000 && battle.mode_local == "main"; i++) {
			Step(1);
		}
		Assert.Equal("lose", battle.mode_local);
		Assert.NotNull(GameObject.Find("Battle/BattleBox/Parts/TextLose(Clone)"));
		Step(152);
		Assert.NotNull(GameObject.Find("Lobby"));
		Assert.Equal(0, Main.gold);
		Assert.Equal(49, Main.flag[1]);
	}

	[Fact]
	public void DataRowsReadAMissingColumnAsNullAndRowsMustFitTheColumns() {
		Boot();
		DataTable table = Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = 'Tofu01'");
		Assert.Equal("5", table[0]["hp"]);
		Assert.Null(table[0]["missing"]);
		Assert.Throws<System.IndexOutOfRangeException>(() => table.AddRow(new object[] { "1" }));
	}
}
