/*
 * Fills the lobby fighter list one fighter per fixed step. It counts down from a start id that
 * Awake derives from fighter_level, and builds a BoxFighterContent from each fighter table row.
 * InitParams is called only after all the fields are set. When the counter passes 1 the status
 * becomes finish.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyFighterMgr : MonoBehaviour {

	// メインマネージャー
	private MainMgr mainMgr;

	// 初期化用
	private int timer;
	private int init_fighter_id;

	// ロビーファイターコンテンツ
	private GameObject lobbyFighterContent;

	// 状態
	private string status = "init";

	// 初期化
	void Awake() {
		this.mainMgr = FindObjectOfType<MainMgr>();

		// 初期化対象の選出
		for (int i = 0; i < mainMgr.fighter_level.Length; i++) {
			// ファイター一覧から最大のファイターIDを取得
			if (this.mainMgr.fighter_level[i] > 0) {
				// This ends as the highest index with a level above zero, plus one. Example:
				// levels {0, 3, 0} give 2, so fighter 2 and then fighter 1 are built. With no
				// level above zero it stays 0: one query for id 0 runs and then the status becomes
				// finish.
				this.init_fighter_id = i + 1;
			}
		}
	}

	// 開始時
	void Start() {
		this.lobbyFighterContent = GameObject.Find("LobbyFighter/Canvas/Panel/Scroll View/Viewport/Content");
	}

	// 更新
	void Update() {
	}

	void FixedUpdate() {
		if (this.status == "init") {
			// Every matching row gets its own box, so duplicate rows would add duplicate boxes.
			DataTable result = Tool.mainDB.ExecuteQuery("SELECT * FROM fighter WHERE fighter_id = '" + this.init_fighter_id + "'");
			foreach (DataRow row in result.Rows)  {

				// プレハブ読み込み
				string prefab_path = "Prefabs/Common/LobbyFighterContent";
				GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
				if (prefabObj) {

					// ファイターのコンテンツボックス
					GameObject obj = Instantiate(prefabObj);
					obj.name = "Fighter_" + this.init_fighter_id;
					obj.transform.SetParent(this.lobbyFighterContent.transform, false);
					BoxFighterContent fighterContent = obj.GetComponent<BoxFighterContent>();

					// The table values are read as strings; int.Parse throws if a numeric column
					// holds text that is not an integer.
					fighterContent.fighter_id = int.Parse((string) row["fighter_id"]);

					fighterContent.fighter_name = (string) row["name"];
					fighterContent.fighter_name_en = (string) row["name_en"];
					fighterContent.fighter_message = (string) row["message"];
					fighterContent.fighter_message_en = (string) row["message_en"];
					fighterContent.fighter_code = (string) row["fighter_code"];
					fighterContent.price_base = int.Parse((string) row["price_base"]);
					fighterContent.price_up = int.Parse((string) row["price_up"]);

					// This runs after the assignments because it reads fighter_id, the English
					// text and fighter_code.
					fighterContent.InitParams();
				}
			}

			// The counter goes down even when the query returns no row, so a missing fighter is
			// skipped.
			this.init_fighter_id --;
			if (this.init_fighter_id <= 0) {
				this.status = "finish";
			}
		}
	}
}
