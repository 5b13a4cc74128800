/*
 * Holds the persistent play state: sound setting, fighter levels, skill levels, flags and gold. On
 * Start it loads that state from PlayerPrefs, loads shared sounds and opens the lobby. Every 60
 * fixed steps FixedUpdate writes the state into text_export and, if text_import is set, overwrites
 * the state from it. Screens are prefabs instantiated and destroyed by name. Rewarded ads grant
 * gold sized by AdsGetGold from the stage and enemy tables in Tool.mainDB.
 */
using UnityEngine;
using System;

public class MainMgr : MonoBehaviour {
	[NonSerialized]
	public int stage_id = 0;		// 現在のステージ番号
	/// <summary>
	/// Counts fixed steps; only its multiples of 60 matter, for export and import.
	/// </summary>
	private int timer = 0;			// 経過した時間
	
	[NonSerialized]
	public int[] fighter_level = new int[32]; // 戦闘員のレベル
	public int gold = 0;			// 所持金
	[NonSerialized]
	public int[] skill = new int[32];		// スキル
	/// <summary>
	/// In this class only flag[1] and flag[2] are read: flag[1] bounds the stage ids AdsGetGold
	/// considers, and flag[2] is a countdown.
	/// </summary>
	public int[] flag = new int[32];		// 各種フラグ

	[NonSerialized]
	public int max_stage_id = 142;		// ステージの最大数
	[NonSerialized]
	public int ending_stage_id = 140; // エンディングのステージ

	[NonSerialized]
	public string kami_code = string.Empty; // かみのコード
	/// <summary>
	/// Consumed by FixedUpdate on the next 60-step tick and then cleared, including when it is
	/// rejected.
	/// </summary>
	public string text_import = string.Empty;	// インポート情報
	/// <summary>
	/// Rebuilt every 60 fixed steps from settingSound, 32 fighter levels, 32 skill levels, 32 flags
	/// and gold, joined by colons: 98 fields.
	/// </summary>
	public string text_export = string.Empty;	// エキスポート情報
	[NonSerialized]
	public string bgmKind = string.Empty; // 現在のBGM

	[NonSerialized]
	public int settingSound = 1;
	string unityAdsMode = "gold";

	
	//-----------------------------------------------
	public void Awake() {
		// Read in Awake so the volume is set before Start loads the rest of the save.
		settingSound = PlayerPrefs.GetInt("settingSound",1);
		changeVolume();
	}


	//-----------------------------------------------
	// Use this for initialization
	void Start () {
		Tool.SetCommonParams();
			
		// セーブデータ
		LoadPlayerPrefs ();
		
		// A fresh save loads every level as 0, so fighter 1 is raised to at least level 1.
		if( fighter_level[1] < 1 ) {
			fighter_level[1] = 1;
		}

		// サウンドデータ
		Sound.LoadSe("se_menu","se_menu");
		Sound.LoadSe("se_decision","se_decision");
		Sound.LoadSe("se_buy","se_buy");
		Sound.LoadSe("se_attack","se_attack");
		Sound.LoadSe("se_dead","se_dead");
		Sound.LoadBgm("bgm_lobby","bgm_lobby");
		Sound.LoadBgm("bgm_battle","bgm_battle");
		Sound.LoadBgm("bgm_battle_win","bgm_battle_win");
		Sound.LoadBgm("bgm_battle_lose","bgm_battle_lose");
		Sound.LoadBgm("bgm_battle_escape","bgm_battle_escape");
		Sound.LoadBgm("bgm_kami","bgm_kami");
		Sound.LoadBgm("bgm_ending","bgm_ending");

		// ロビー読み込み
		LoadLobby ();
	}
	
	
	//-----------------------------------------------
	void FixedUpdate () {
		if( flag[2] > 0 ) {
			// Counts down by one per fixed step until zero; CompleteUnityAds sets it to 3600.
			flag[2]--;
		}

		timer++;
		// Export and import share this tick, so after an import text_export still shows the old
		// values until the next multiple of 60.
		if( timer % 60 == 0 ) {
			string textBack = string.Empty;
			textBack += settingSound.ToString()+":";
			for( int i=0; i<fighter_level.Length; i++ ) {
				textBack += fighter_level[i].ToString() + ":";
			}
			for( int i=0; i<skill.Length; i++ ) {
				textBack += skill[i].ToString() + ":";
			}
			for( int i=0; i<flag.Length; i++ ) {
				textBack += flag[i].ToString() + ":";
			}
			textBack += gold.ToString();
			text_export = textBack;

			// importがあれば読み込む
			if( text_import != string.Empty ) {
				// An import needs at least 98 numeric fields, in export order, split by space,
				// comma, period, colon or tab. Two separators in a row leave an empty field. A text
				// that falls short is dropped and changes nothing.
				char[] delimiterChars = { ' ', ',', '.', ':', '\t' };
				string[] textArry = text_import.Split(delimiterChars);
				int fields = 2 + fighter_level.Length + skill.Length + flag.Length;
				// The TryParse pass over exactly the first 98 fields means the int.Parse calls
				// below cannot throw; fields after the 98th are ignored.
				if( textArry.Length < fields || Array.FindIndex( textArry, 0, fields, s => !int.TryParse( s, out _ ) ) >= 0 ) {
					text_import = string.Empty;
					return;
				}
				int cnt = 0;
				// Fields are read in the order the export writes them, so an exported text imports
				// back unchanged.
				settingSound = int.Parse ( textArry[cnt] ); cnt++;
				for( int i=0; i<fighter_level.Length; i++ ) {
					fighter_level[i] = int.Parse ( textArry[cnt] ); cnt++;
				}
				for( int i=0; i<skill.Length; i++ ) {
					skill[i] = int.Parse ( textArry[cnt] ); cnt++;
				}
				for( int i=0; i<flag.Length; i++ ) {
					flag[i] = int.Parse ( textArry[cnt] ); cnt++;
				}
				gold = int.Parse( textArry[cnt] );
				text_import = string.Empty;
			}
		}
	}
	

	//-----------------------------------------------
	public void changeVolume() {
		if( settingSound == 1 ) {
			AudioListener.volume = 1;
		}
		else {
			AudioListener.volume = 0;
		}
	}

	
	//-----------------------------------------------
	// リセット
	public void ExecReset() {
		// Erases every PlayerPrefs key, not only those written by SavePlayerPrefs; the values held
		// in memory stay as they are.
		PlayerPrefs.DeleteAll();
	}
	

	//-----------------------------------------------
	// プレイデータ セーブ
	public void SavePlayerPrefs(bool isSave=false) {
		// Keys are the array name plus index, such as skill_5, matching what LoadPlayerPrefs
		// reads.
		PlayerPrefs.SetInt("settingSound",settingSound);
		for( int i=0; i<fighter_level.Length; i++ ) {
			PlayerPrefs.SetInt("fighter_level_"+i.ToString(),fighter_level[i]);
		}
		for( int i=0; i<skill.Length; i++ ) {
			PlayerPrefs.SetInt("skill_"+i.ToString(),skill[i]);
		}
		for( int i=0; i<flag.Length; i++ ) {
			PlayerPrefs.SetInt("flag_"+i.ToString(),flag[i]);
		}
		PlayerPrefs.SetInt("gold",gold);

		// フォアグランドのとき
		if( isSave ) {
			// Without isSave the values are only set in PlayerPrefs; Save writes them to disk at
			// once.
			PlayerPrefs.Save();
		}
	}

	
	//-----------------------------------------------
	// プレイデータ ロード
	public void LoadPlayerPrefs() {
		// Missing keys fall back to sound on (1) and to zero for levels, flags and gold.
		settingSound = PlayerPrefs.GetInt("settingSound",1);

		for( int i=0; i<fighter_level.Length; i++ ) {
			fighter_level[i] = PlayerPrefs.GetInt("fighter_level_"+i.ToString(),0);
		}
		for( int i=0; i<skill.Length; i++ ) {
			skill[i] = PlayerPrefs.GetInt("skill_"+i.ToString(),0);
		}
		for( int i=0; i<flag.Length; i++ ) {
			flag[i] = PlayerPrefs.GetInt("flag_"+i.ToString(),0);
		}
		gold = PlayerPrefs.GetInt("gold",0);
	}
	

	//-----------------------------------------------
	public void AddGold( int v ) {
		// add
		gold += v;

		// over
		if( gold > Tool.max_int ) {
			// Gold is held to 0 through Tool.max_int, so a negative v can spend down to zero but
			// not below.
			gold = Tool.max_int;
		}

		// err
		if( gold < 0 ) {
			gold = 0;
		}
	}

	
	//-----------------------------------------------
	public void LoadLobby() {
		GameObject prefab = (GameObject)Resources.Load ("Prefabs/Lobby");
		if ( prefab ) {
			GameObject obj = Instantiate(prefab);
			// RemoveLobby finds the instance by this fixed name with GameObject.Find, which sees
			// only active objects; the other screen pairs use the same scheme.
			obj.name = "Lobby";
		}
	}
	
	
	//-----------------------------------------------
	public void RemoveLobby () {
		GameObject obj = GameObject.Find ("Lobby");
		if( obj ) {
			Destroy(obj);
		}
	}
	
	
	//-----------------------------------------------
	public void LoadBattle() {
		GameObject prefab = (GameObject)Resources.Load ("Prefabs/Battle");
		if ( prefab ) {
			GameObject obj = Instantiate(prefab);
			obj.name = "Battle";
		}
	}
	
	
	//-----------------------------------------------
	public void RemoveBattle () {
		GameObject obj = GameObject.Find ("Battle");
		if( obj ) {
			Destroy(obj);
		}
	}
	

	//-----------------------------------------------
	public void LoadKami() {
		GameObject prefab = (GameObject)Resources.Load ("Prefabs/Kami");
		if ( prefab ) {
			GameObject obj = Instantiate(prefab);
			obj.name = "Kami";
		}
	}
	
	
	//-----------------------------------------------
	public void RemoveKami () {
		GameObject obj = GameObject.Find ("Kami");
		if( obj ) {
			Destroy(obj);
		}
	}

	
	//-----------------------------------------------
	public void LoadEnding() {
		GameObject prefab = (GameObject)Resources.Load ("Prefabs/Ending");
		if ( prefab ) {
			GameObject obj = Instantiate(prefab);
			obj.name = "Ending";
		}
	}
	
	
	//-----------------------------------------------
	public void RemoveEnding () {
		GameObject obj = GameObject.Find ("Ending");
		if( obj ) {
			Destroy(obj);
		}
	}

	
	//-----------------------------------------------
	public void StartUnityAds() {
		Debug.Log("start unity ads");
		// HandleShowResult receives the outcome; when no ad is ready, a notice dialog is shown
		// instead.
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")) {
			var options = new UnityEngine.Advertisements.ShowOptions {
				resultCallback = HandleShowResult
			};
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		}
		else {
			DialogManager.Instance.SetLabel ("Yes", "No", "Close");
			string text = "It could not be started.";
			if( Application.systemLanguage == SystemLanguage.Japanese ) {
				text = "起動できませんでした。時間を空けるかアプリを再起動する必要があります。";
			}
			DialogManager.Instance.ShowSubmitDialog (text, (bool res) => {
				// do nothing
			});
		}
	}

	
	//-----------------------------------------------
	void HandleShowResult (UnityEngine.Advertisements.ShowResult result)
	{
		switch (result){
		case UnityEngine.Advertisements.ShowResult.Finished:
			DialogManager.Instance.SetLabel ("Yes", "No", "Close");
			Debug.Log ("complete");
			// unityAdsMode is private and is only set where it is declared, so a finished ad
			// grants gold.
			if( unityAdsMode == "gold" ) {
				CompleteUnityAds();
			}
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			string text = "Skip...";
			if( Application.systemLanguage == SystemLanguage.Japanese ) {
				text = "動画がスキップされました。";
			}
			DialogManager.Instance.SetLabel ("Yes", "No", "Close");
			DialogManager.Instance.ShowSubmitDialog (text, (bool res) => {
				// do nothing
			});
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			// This text is the variable declared in the Skipped section, since a switch shares one
			// scope; it is assigned here before use.
			text = "Error...";
			if( Application.systemLanguage == SystemLanguage.Japanese ) {
				text = "動画が読み込めませんでした。時間を空けるかアプリを再起動する必要があります。";
			}
			DialogManager.Instance.SetLabel ("Yes", "No", "Close");
			DialogManager.Instance.ShowSubmitDialog (text, (bool res) => {
				// do nothing
			});
			break;
		}
	}

	
	//-----------------------------------------------
	public void CompleteUnityAds() {
		// ゴールド
		int cnt = AdsGetGold ();
		gold += cnt;
		if( gold > Tool.max_int || cnt < 0 ) {
			gold = Tool.max_int;
		}

		// タイマー
		flag[2] = 60 * 60;

		// ロビー画面を更新
		LobbyMgr lobbyMgr = FindObjectOfType<LobbyMgr>();
		// A LobbyMgr must exist in the scene; the gold and countdown are set before the lobby
		// refreshes, so it shows the new values.
		lobbyMgr.RefreshParams ();
		lobbyMgr.ShowLobbyBattle();

		// メッセージ
		string text = "GET GOLD " + Tool.GetIntToDispString(cnt);
		if( Application.systemLanguage == SystemLanguage.Japanese ) {
			text = "GOLD " + Tool.GetIntToDispString(cnt) + " を取得しました。";
		}
		DialogManager.Instance.SetLabel ("Yes", "No", "Close");
		DialogManager.Instance.ShowSubmitDialog (text, (bool res) => {
			// do nothing
		});
	}

	
	//-----------------------------------------------
	// 現在のゴールドがどのくらいか
	public int AdsGetGold() {
		// Estimates a reward from the highest battle stage reached (flag[1]) and the nearest boss
		// stage at or below it. It keeps the larger gold total of the two and multiplies it by
		// ten.
		int max=0, tmp=0;
		DataTable dTable,dTable2;
		string enemy_code;
		int stage_id = 0;
		bool isMain = false;


		// Rows come newest first, so the first row is the highest battle stage reached.
		dTable = Tool.mainDB.ExecuteQuery ("SELECT * FROM stage WHERE stage_id <= '"+flag[1]+"' AND type = 'Battle' ORDER BY stage_id DESC;");
		// foreach reads dTable.Rows once, so reassigning dTable inside the loop does not change
		// which rows this loop visits.
		foreach (DataRow dr in dTable.Rows) {
			stage_id = int.Parse((string)dr["stage_id"]);

			// メインクエストだけで見れば考えない。それ以前は見てない場合がありうる。
			if( stage_id > flag[1] ) {
				continue;
			}
			// 一つ前のステージの経験値とくらべる
			enemy_code = (string)dr["enemy_code"];
			// Only the first stage (while max is still 0) and boss stages are totalled; other rows
			// are passed over.
			if( max==0 || enemy_code.Contains("Boss") ) {
				// 一つ前のステージ
				dTable2 = Tool.mainDB.ExecuteQuery ("SELECT * FROM stage_enemy WHERE stage_id = '"+stage_id.ToString()+"'");
				GameObject go;
				GameObject enemyGo;
				Enemy enemy;
				foreach (DataRow dr2 in dTable2.Rows) {
					go = (GameObject)Resources.Load("Prefabs/Enemy/"+(string)dr2["enemy_code"]);
					if( go ) {
						enemyGo = Instantiate(go);
						enemy = enemyGo.GetComponent<Enemy>();

						// このステージで取得できるゴールド
						dTable = Tool.mainDB.ExecuteQuery ("SELECT * FROM enemy WHERE enemy_code = '"+((string)dr2["enemy_code"]).Replace("'", "''")+"'");
						foreach (DataRow dr3 in dTable.Rows) {
							// A stage's gold is the sum of count times each enemy's gold: 3 of an
							// enemy worth 40 gives 120.
							tmp += int.Parse((string)dr2["cnt"]) * int.Parse((string)dr3["gold"]);
						}
						Destroy(enemyGo);
					}
				}
				if( tmp>max ) {
					max = tmp;
				}
				// A boss stage ends the scan, keeping the larger of its total and the earlier one;
				// a non-boss total replaces max and tmp restarts at 0.
				if( enemy_code.Contains("Boss") ) {
					break;
				}
				max = tmp;
				tmp = 0;
			}
		}

		// 0 の場合
		if( stage_id == 0 ) return 0;

		// 途中の場合の処理
		if( max < Tool.max_int ) {
			// Example: the top stage totals 120 and the boss stage below it 200, so max becomes
			// 200 and the reward 2000.
			max *= 10;
		}
		if( max > Tool.max_int || max < 0 ) {
			max = Tool.max_int;
		}

		return max;
	}
}
