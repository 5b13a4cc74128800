using UnityEngine;
using System.Globalization;

/// <summary>
/// Common values and helpers: the cap on gold, levels and stats, the game database, number display
/// and the lobby message.
/// </summary>
public class Tool {
	// ゴールド、レベル、ステータスの上限
	public static int max_int = 999999999;

	// ゲームデータ
	public static SqliteDatabase mainDB = null;


	//-----------------------------------------------
	// 共通パラメーター設定
	public static void SetCommonParams() {
		mainDB = new SqliteDatabase("data.db");
	}


	//-----------------------------------------------
	// 3桁区切りの表示文字列。Example: 1234567 gives "1,234,567".
	public static string GetIntToDispString(int v) {
		return v.ToString("#,0", CultureInfo.InvariantCulture);
	}


	//-----------------------------------------------
	// ロビーメッセージ。progress is flag[1], the last cleared stage.
	public static string GetLobbyMessage(int progress) {
		if( Application.systemLanguage == SystemLanguage.Japanese ) {
			if( progress <= 0 ) {
				return "ようこそ、とうふぐんへ。まずはステージ1に挑戦しよう。";
			}
			return "ステージ" + progress.ToString() + "までクリア。次はステージ" + (progress + 1).ToString() + "です。";
		}
		if( progress <= 0 ) {
			return "Welcome to the tofu army. Try stage 1 first.";
		}
		return "Cleared up to stage " + progress.ToString() + ". Next is stage " + (progress + 1).ToString() + ".";
	}
}
