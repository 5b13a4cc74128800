/*
 * Runs the lobby screen. It shows gold and a message, swaps among the four content prefabs behind
 * the menu tabs, and sends the player to a battle or to a kami stage. Only one content root exists
 * at a time: each Show method destroys the others through ClearMenu, names the new root so it can
 * be found later, and marks its tab. A battle start is deferred to the next fixed step through
 * next_action, while GoKami leaves at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyMgr : MonoBehaviour {

	// テキスト
	public Text TextMessage; // メッセージ
	public Text TextParams; // パラメーター

	// メニュー
	private ButtonMenuBattle buttonMenuBattle;
	private ButtonMenuFighter buttonMenuFighter;
	private ButtonMenuSkill buttonMenuSkill;
	private ButtonMenuOther buttonMenuOther;

	// メインマネージャー
	protected MainMgr mainMgr;

	// モード
	[System.NonSerialized]
	public string mode_local = string.Empty;

	// ロビーメッセージ
	private string lobby_message = "メッセージです";

	// 次処理
	private string next_action = string.Empty;

	// 開始時
	void Awake() {
		this.mainMgr = FindObjectOfType<MainMgr>();

		// The message depends on progress flag[1]. RefreshParams writes it back over any fighter
		// info shown earlier, for example after every fighter purchase.
		this.lobby_message = Tool.GetLobbyMessage(this.mainMgr.flag[1]);

		// 所持金更新
		RefreshParams();
	}

	// 開始時
	void Start() {
		// メニュー系クラス読み込み
		this.buttonMenuBattle = FindObjectOfType<ButtonMenuBattle>();
		this.buttonMenuFighter = FindObjectOfType<ButtonMenuFighter>();
		this.buttonMenuSkill = FindObjectOfType<ButtonMenuSkill>();
		this.buttonMenuOther = FindObjectOfType<ButtonMenuOther>();

		// mode_local is still empty at this point, so the battle content is always built on entry.
		ShowLobbyBattle();
		MenuSelected("battle");

		// BGM再生
		Sound.PlayBgm("bgm_lobby", true);
	}

	// 更新
	void Update() {
	}

	void FixedUpdate() {
		// GoBattle sets this flag and the switch happens here on the next fixed step. The flag is
		// cleared afterwards so the switch runs once.
		if (this.next_action == "go_battle") {
			// バトルへ進む処理

			// サブメニュークリア
			ClearMenu();

			// ロビー削除
			this.mainMgr.RemoveLobby();
			this.mainMgr.LoadBattle();

			next_action = string.Empty;
		}
	}

////////////////////////////////////////////////////////

	// パラメーター表示更新
	public void RefreshParams() {
		// BoxFighterContent calls this after each purchase to redraw the gold total.
		this.TextParams.text = "GOLD " + Tool.GetIntToDispString(this.mainMgr.gold);
		this.TextMessage.text = lobby_message;
	}

	// ファイター情報
	public void SetFighterInfo(int fighter_id = 1, string fighter_name = "") {
		// Level 0 means locked. fighter_level is indexed by fighter_id, as in BoxFighterContent,
		// where fighter_id - 1 is the fighter before.
		if (mainMgr.fighter_level[fighter_id] == 0) {
			// 開放されていない
			string text = "まだ未開放です。";
			// Only level 0 counts as locked here; any other level goes on to the stats branch.
			if (Application.systemLanguage != SystemLanguage.Japanese) {
				// 英語対応
				text = "It is still unopened.";
			}
			this.TextMessage.text = text;
		} else {
			// プレハブ読み込み
			string prefab_path = "Prefabs/Fighter/Fighter_" + fighter_id;
			// The path uses Fighter_ plus the id, not the fighter_code that BoxFighterContent uses
			// for its picture.
			GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
			if (prefabObj) {
				// プレイヤー
				GameObject player = Instantiate(prefabObj);
				player.name = "DummyFighter";
				Player playerObj = player.GetComponent<Player>();
				// The stats come from Player.InitParams on a temporary instance, which is
				// destroyed once the text is built.
				playerObj.InitParams(fighter_id);

				// The text has four lines: level and name, then HP/STR/DEF, then
				// SPEED/ACCELERATION, then LUCK/WEIGHT/POWER.
				string message = "Lv." + this.mainMgr.fighter_level[fighter_id] + " " + fighter_name + "\n";
				message += "HP: " + Tool.GetIntToDispString(playerObj.hp_max) + " / ";
				message += "STR: " + Tool.GetIntToDispString(playerObj.str) + " / ";
				message += "DEF: " + Tool.GetIntToDispString(playerObj.def) + "\n";
				message += "SPEED: " + Tool.GetIntToDispString(playerObj.speed) + " / ";
				message += "ACCELERATION: " + Tool.GetIntToDispString(playerObj.acceleration) + "\n";
				message += "LUCK: " + Tool.GetIntToDispString(playerObj.luck) + " / ";
				message += "WEIGHT: " + Tool.GetIntToDispString(playerObj.weight) + " / ";
				message += "POWER: " + Tool.GetIntToDispString(playerObj.power);
				this.TextMessage.text = message;

				Destroy(player);
			}
		}
	}

	// メニュー選択
	private void MenuSelected(string kind = "battle") {
		// An unknown kind still sets mode_local, but it leaves every tab colour as it was.
		this.mode_local = kind;
		
		// メニューの色
		if (this.mode_local == "battle") {
			this.buttonMenuBattle.Selected(true);
			this.buttonMenuFighter.Selected(false);
			this.buttonMenuSkill.Selected(false);
			this.buttonMenuOther.Selected(false);
		} else if (this.mode_local == "fighter") {
			this.buttonMenuBattle.Selected(false);
			this.buttonMenuFighter.Selected(true);
			this.buttonMenuSkill.Selected(false);
			this.buttonMenuOther.Selected(false);
		} else if (this.mode_local == "skill") {
			this.buttonMenuBattle.Selected(false);
			this.buttonMenuFighter.Selected(false);
			this.buttonMenuSkill.Selected(true);
			this.buttonMenuOther.Selected(false);
		} else if (this.mode_local == "other") {
			this.buttonMenuBattle.Selected(false);
			this.buttonMenuFighter.Selected(false);
			this.buttonMenuSkill.Selected(false);
			this.buttonMenuOther.Selected(true);
		}
	}

	// ///////////////////////////////// 表示コンテンツ切り替え

	// バトル
	public void GoBattle(int stage_id) {
		// Unlike GoKami, this only stores the stage and sets next_action; FixedUpdate does the
		// teardown.
		if (stage_id <= 0) {
			// 開放されていない場合は何もしない
			return;
		}
		// BGM停止
		Sound.StopBgm();

		// タッチ音
		Sound.PlaySe("se_decision", 3);

		// ステージ情報を反映
		this.mainMgr.stage_id = stage_id;
		this.mainMgr.SavePlayerPrefs(false);

		// 次処理実行
		this.next_action = "go_battle";
	}

	// 神
	public void GoKami(int stage_id, string kami_code) {
		if (stage_id <= 0) {
			// 開放されていない場合は何もしない
			return;
		}

		// ステージ情報を反映
		this.mainMgr.stage_id = stage_id;
		this.mainMgr.kami_code = kami_code;
		this.mainMgr.SavePlayerPrefs(false);

		// サブメニュークリア
		ClearMenu();

		// ロビー削除
		this.mainMgr.RemoveLobby();
		// The lobby is removed here at once, with no deferral through next_action.
		this.mainMgr.LoadKami();

	}

	// ロビー画面クリア
	public void ClearMenu() {
		// The roots are found by the exact names the Show methods give them. Destroy takes effect
		// at the end of the frame.
		GameObject obj = GameObject.Find("LobbyBattle");
		if (obj) {
			Destroy(obj);
		}
		obj = GameObject.Find("LobbyFighter");
		if (obj) {
			Destroy(obj);
		}
		obj = GameObject.Find("LobbySkill");
		if (obj) {
			Destroy(obj);
		}
		obj = GameObject.Find("LobbyOther");
		if (obj) {
			Destroy(obj);
		}
	}

	// バトル
	public void ShowLobbyBattle() {
		// Clicking the active tab again does not rebuild its content.
		if (this.mode_local != "battle") {
			// バトルモード
			ClearMenu();

			// プレハブ読み込み
			string prefab_path = "Prefabs/LobbyBattle";
			GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
			if (prefabObj) {
				// コンテンツ
				GameObject obj = Instantiate(prefabObj);
				// The rename replaces the default clone name so ClearMenu can find this root by
				// name.
				obj.name = "LobbyBattle";
			}

			// モードを設定
			MenuSelected("battle");

			// The save happens on every tab switch, after the mode is set.
			this.mainMgr.SavePlayerPrefs(false);
		}
	}

	// ファイター
	public void ShowLobbyFighter() {
		if (this.mode_local != "fighter") {
			// ファイターモード
			ClearMenu();

			// プレハブ読み込み
			string prefab_path = "Prefabs/LobbyFighter";
			GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
			if (prefabObj) {
				// コンテンツ
				GameObject obj = Instantiate(prefabObj);
				obj.name = "LobbyFighter";
			}

			// モードを設定
			MenuSelected("fighter");

			this.mainMgr.SavePlayerPrefs(false);
		}
	}

	// スキル
	public void ShowLobbySkill() {
		if (this.mode_local != "skill") {
			// スキルモード
			ClearMenu();

			// プレハブ読み込み
			string prefab_path = "Prefabs/LobbySkill";
			GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
			if (prefabObj) {
				// コンテンツ
				GameObject obj = Instantiate(prefabObj);
				obj.name = "LobbySkill";
			}

			// モードを設定
			MenuSelected("skill");

			this.mainMgr.SavePlayerPrefs(false);
		}
	}

	// その他
	public void ShowLobbyOther() {
		if (this.mode_local != "other") {
			// その他モード
			ClearMenu();

			// プレハブ読み込み
			string prefab_path = "Prefabs/LobbyOther";
			GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
			if (prefabObj) {
				// コンテンツ
				GameObject obj = Instantiate(prefabObj);
				obj.name = "LobbyOther";
			}

			// モードを設定
			MenuSelected("other");

			this.mainMgr.SavePlayerPrefs(false);
		}
	}
}
