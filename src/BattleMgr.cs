/*
 * Runs one battle scene. On start it reads the current stage's enemy from the database to label
 * and draw a header portrait, spawns a fighter for each fighter slot with a positive level, spawns
 * the listed count of each stage enemy, and keeps a rest counter for each side. Enemies and
 * players report their deaths through DeadEnemy and DeadPlayer; when a side's count reaches zero
 * the mode moves from "main" to "clear" or "lose", and the escape button moves it to "exit". Every
 * Exec method returns early unless the mode is "main", and FixedUpdate waits a set number of ticks
 * in each end mode before returning to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMgr : MonoBehaviour {

	//--------------------------------------------------
	// publicメンバ変数
	public Text TextMessagePlayer;
	public Text TextMessageEnemy;
	public Text TextParams;
	public Text TextRestPlayer;
	public Text TextRestEnemy;

	//--------------------------------------------------
	// privateメンバ変数
	private ButtonMenuAttack buttonMenuAttack;
	private ButtonMenuExit buttonMenuExit;

	//--------------------------------------------------
	// protectedメンバ変数
	protected MainMgr mainMgr;

	//--------------------------------------------------
	// publicメンバ変数(外部管理)
	[System.NonSerialized]
	public string mode_local = string.Empty;
	/// <summary>
	/// Parent for every spawned fighter, enemy and end-of-battle text; it is looked up in Start, so
	/// anything that parents to it must run after Start.
	/// </summary>
	private GameObject battleParts;
	private GameObject battleHeader;
	/// <summary>
	/// World position shared by the header portrait and the slash effect of a click attack.
	/// </summary>
	private Vector3 headerEnemyPosition = new Vector3(1.8f, 5.09f, 0f);
	[System.NonSerialized]
	public int get_gold;

	/// <summary>
	/// Counts FixedUpdate ticks since the last end mode began; ExecEscape, ExecClear and ExecLose
	/// reset it to 0.
	/// </summary>
	private int timer;
	private int player_cnt;
	private int enemy_cnt;

	[System.NonSerialized]
	public bool isSeAttack;
	[System.NonSerialized]
	public bool isSeDead;

   	//================================================== init
	private void Awake() {
		// インスタンス（１つ）
		mainMgr = FindObjectOfType<MainMgr>();
		mode_local = "main";
		RefreshParams();
	}

	private void Start () {
		// タイトルbgm
		Sound.PlayBgm("bgm_battle", true);
		buttonMenuAttack = FindObjectOfType<ButtonMenuAttack>();
		buttonMenuExit = FindObjectOfType<ButtonMenuExit>();
		battleParts = GameObject.Find("Battle/BattleBox/Parts");
		battleHeader = GameObject.Find("Battle/BattleHeader");
		string enemy_name_local = "enemy";
		string enemy_code_local = "Tofu01";
		// If the stage query returns several rows the last one wins; if it returns none, the
		// defaults "enemy" and "Tofu01" stay.
		DataTable dt1 = Tool.mainDB.ExecuteQuery("SELECT * FROM stage WHERE stage_id = '" + mainMgr.stage_id.ToString() + "'");
		foreach (DataRow dr in dt1.Rows) {
			enemy_code_local = (string)dr["enemy_code"];
			DataTable dt2 = Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = '" + enemy_code_local.Replace("'", "''") + "'");
			foreach (DataRow dr2 in dt2.Rows) {
				// A Japanese system language reads the name column; every other language reads
				// name_en.
				if (Application.systemLanguage == SystemLanguage.Japanese) {
					enemy_name_local = (string)dr2["name"];
				} else {
					enemy_name_local = (string)dr2["name_en"];
				}
			}
		}
		TextMessageEnemy.text = enemy_name_local;
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			TextMessagePlayer.text = "とうふぐん";
		} else {
			TextMessagePlayer.text = "TOFU";
		}
		GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Enemy/" + enemy_code_local);
		// A missing prefab only skips the header portrait; the battle still starts.
		if (prefabObj) {
			GameObject obj = Instantiate(prefabObj);
			obj.name = "HeaderEnemy";
			obj.transform.parent = battleHeader.transform;
			// Untagged, so the portrait is not found by this class's searches for "enemy" and
			// never receives click damage or end-of-battle calls.
			obj.tag = "Untagged";
			obj.transform.position = headerEnemyPosition;
			// Enemy codes containing "Boss" are drawn at half scale in the header.
			if (enemy_code_local.Contains("Boss")) {
				obj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			}
			SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
			sr.sortingLayerName = "dim";
		}
		// Units are spawned before RefreshParams so the rest counters show the spawned totals.
		InitPlayer();
		InitEnemy();
		RefreshParams();
	}

	//================================================== sub
	public void RefreshParams() {
		TextParams.text = "CLEAR BONUS GOLD " + Tool.GetIntToDispString(get_gold);
		TextRestPlayer.text = "REST " + player_cnt.ToString();
		TextRestEnemy.text = "REST " + enemy_cnt.ToString();
	}

	//================================================== update
	private void Update () {
		// メインSE再生
		if (isSeAttack) {
			isSeAttack = false;
			Sound.PlaySe("se_attack", 5);
		}
		if (isSeDead) {
			isSeDead = false;
			Sound.PlaySe("se_dead", 6);
		}
	}

	private void FixedUpdate () {
		timer++;
		if (mode_local == "exit") {
			// End modes wait 50 ticks for exit, 70 for clear and 150 for lose before leaving.
			if (timer > 50) {
				GoLobby();
			}
		} else if (mode_local == "clear") {
			if (timer > 70) {
				// Gold is paid only on this path, so an escape or a loss earns none of get_gold.
				mainMgr.AddGold(get_gold);
				GoLobby();
			}
		} else if (mode_local == "lose") {
			if (timer > 150) {
				GoLobby();
			}
		}
	}

	public void GoLobby() {
		// ローカル変数保存
		mainMgr.SavePlayerPrefs(true);
		// 戦闘消去
		mainMgr.RemoveBattle();
		// lobby読み込み
		mainMgr.LoadLobby();
	}

	private void InitPlayer() {
		// Slot 0 is never spawned. Each slot i with a positive level and an existing Fighter_i
		// prefab adds one fighter and one to player_cnt.
		for (int i = 1; i < mainMgr.fighter_level.Length; i++) {
			if (mainMgr.fighter_level[i] <= 0) {
				continue;
			}
			GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Fighter/Fighter_" + i.ToString());
			if (prefabObj) {
				player_cnt++;
				GameObject obj = Instantiate(prefabObj);
				Player p = obj.GetComponent<Player>();
				obj.name = "Fighter_" + i.ToString();
				obj.transform.parent = battleParts.transform;
				p.InitParams(i);
			}
		}
	}

	private void InitEnemy() {
		// Each stage_enemy row names an enemy code and a count; a count of "3" spawns Enemy_1 to
		// Enemy_3, and names restart for each row.
		DataTable dt1 = Tool.mainDB.ExecuteQuery("SELECT * FROM stage_enemy WHERE stage_id = '" + mainMgr.stage_id.ToString() + "'");
		foreach (DataRow dr1 in dt1.Rows) {
			for (int i = 1; i <= int.Parse((string)dr1["cnt"]); i++) {
				GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Enemy/" + (string)dr1["enemy_code"]);
				if (prefabObj) {
					GameObject obj = Instantiate(prefabObj);
					Enemy e = obj.GetComponent<Enemy>();
					obj.name = "Enemy_" + i.ToString();
					obj.transform.parent = battleParts.transform;
					// Stats come from the enemy table; if no row matches, the Enemy keeps its
					// default of 1 for each stat.
					DataTable dt2 = Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = '" + ((string)dr1["enemy_code"]).Replace("'", "''") + "'");
					foreach (DataRow dr2 in dt2.Rows) {
						e.hp_max = int.Parse((string)dr2["hp"]);
						e.hp = int.Parse((string)dr2["hp"]);
						e.str = int.Parse((string)dr2["str"]);
						e.def = int.Parse((string)dr2["def"]);
						e.speed = int.Parse((string)dr2["speed"]);
						e.acceleration = int.Parse((string)dr2["acceleration"]);
						e.luck = int.Parse((string)dr2["luck"]);
						e.weight = int.Parse((string)dr2["weight"]);
						e.power = int.Parse((string)dr2["power"]);
						e.gold = int.Parse((string)dr2["gold"]);
					}
					// SetInit must follow the stat assignment because it randomizes around these
					// values.
					e.SetInit();
					enemy_cnt++;
				}
			}
		}
	}

	/// <summary>
	/// Called by Enemy.SetDead with that enemy's gold. Example: get_gold 100 and gold 30 give 130
	/// and one fewer enemy.
	/// </summary>
	public void DeadEnemy(int gold = 0) {
		enemy_cnt--;
		get_gold += gold;
		if (get_gold > Tool.max_int) {
			get_gold = Tool.max_int;
		}
		RefreshParams();
		// The battle ends only while in "main", so deaths after an escape or a loss only change
		// the counters.
		if (enemy_cnt <= 0) {
			if (mode_local == "main") {
				enemy_cnt = 0;
				BattleEndParts();
				ExecClear();
			}
		}
	}

	public void DeadPlayer() {
		player_cnt--;
		RefreshParams();
		if (player_cnt <= 0) {
			if (mode_local == "main") {
				BattleEndParts();
				ExecLose();
			}
		}
	}

	/// <summary>
	/// Stops every object tagged "player" or "enemy"; each one must carry the matching component.
	/// </summary>
	private void BattleEndParts() {
		GameObject[] players = GameObject.FindGameObjectsWithTag("player");
		foreach (GameObject o in players) {
			Player p = o.GetComponent<Player>();
			p.BattleEnd();
		}
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("enemy");
		foreach (GameObject o in enemys) {
			Enemy e = o.GetComponent<Enemy>();
			e.BattleEnd();
		}
	}

	//================================================== ボタン
	public void ExecClickDamage() {
		if (mode_local != "main") {
			return;
		}
		isSeAttack = true;
		// Example: skill[2] = 4 gives 5 damage to every enemy at once, wherever it stands.
		int damage = 1 + mainMgr.skill[2];
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("enemy");
		foreach (GameObject o in enemys) {
			Enemy e = o.GetComponent<Enemy>();
			e.SetClickDamage(damage);
		}
		GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Common/Slash");
		if (prefabObj) {
			GameObject obj = Instantiate(prefabObj);
			obj.transform.position = headerEnemyPosition;
			obj.transform.localScale = new Vector3(2f, 2f, 1f);
		}
	}

	/// <summary>
	/// Fighters are sent off the field and the mode becomes "exit", leading to the lobby after 50
	/// ticks with no gold paid.
	/// </summary>
	public void ExecEscape() {
		if (mode_local != "main") {
			return;
		}
		Sound.PlayBgm("bgm_battle_escape", false);
		BattleEndParts();
		GameObject[] players = GameObject.FindGameObjectsWithTag("player");
		foreach (GameObject o in players) {
			Player p = o.GetComponent<Player>();
			p.GoExit();
		}
		GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Common/TextEscape");
		if (prefabObj) {
			GameObject obj = Instantiate(prefabObj);
			obj.transform.parent = battleParts.transform;
		}
		mode_local = "exit";
		timer = 0;
	}

	/// <summary>
	/// Each enemy takes damage equal to its hp_max with no knock-back. The mode stays "main", so
	/// the last resulting DeadEnemy call reaches ExecClear.
	/// </summary>
	public void ExecEscapeFinish() {
		if (mode_local != "main") {
			return;
		}
		Sound.PlayBgm("bgm_battle_escape", false);
		BattleEndParts();
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("enemy");
		foreach (GameObject o in enemys) {
			Enemy e = o.GetComponent<Enemy>();
			e.SetDamage(e.hp_max, 0f, 0f);
		}
	}

	/// <summary>
	/// Also reached from CastleEnemy.SetDead. The flag update raises the progress record: with
	/// flag[1] 3, stage_id 4 and max_stage_id 10 it becomes 4, while the last stage itself is never
	/// recorded.
	/// </summary>
	public void ExecClear() {
		if (mode_local != "main") {
			return;
		}
		Sound.PlayBgm("bgm_battle_win", false);
		BattleEndParts();
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("enemy");
		foreach (GameObject o in enemys) {
			Enemy e = o.GetComponent<Enemy>();
			e.SetDead();
		}
		GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Common/TextClear");
		if (prefabObj) {
			GameObject obj = Instantiate(prefabObj);
			obj.transform.parent = battleParts.transform;
		}
		mode_local = "clear";
		timer = 0;
		if (mainMgr.flag[1] < mainMgr.stage_id && mainMgr.stage_id < mainMgr.max_stage_id) {
			mainMgr.flag[1] = mainMgr.stage_id;
		}
	}

	/// <summary>
	/// Reached from DeadPlayer and from CastlePlayer.SetDead; every fighter is killed and the lobby
	/// follows after 150 ticks.
	/// </summary>
	public void ExecLose() {
		if (mode_local != "main") {
			return;
		}
		Sound.PlayBgm("bgm_battle_lose", false);
		BattleEndParts();
		GameObject[] players = GameObject.FindGameObjectsWithTag("player");
		foreach (GameObject o in players) {
			Player p = o.GetComponent<Player>();
			p.SetDead();
		}
		GameObject prefabObj = (GameObject)Resources.Load("Prefabs/Common/TextLose");
		if (prefabObj) {
			GameObject obj = Instantiate(prefabObj);
			obj.transform.parent = battleParts.transform;
		}
		mode_local = "lose";
		timer = 0;
	}
}
