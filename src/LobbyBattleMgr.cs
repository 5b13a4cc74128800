/*
 * Fills the lobby battle list one stage per fixed step. The stage ids run from the highest reached
 * (flag[1] + 1) down to 1, so the highest stage is added first. Each stage row picks a prefab by
 * its type. A Battle box is filled from the matching enemy row, and a Kami box from the stage
 * row's own columns. After stage 1 the status becomes finish and the step does nothing more.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyBattleMgr : MonoBehaviour {

	// メインマネージャー
	private MainMgr mainMgr;

	// 初期化用
	private int timer;
	private int init_stage_id;

	// ロビー戦闘コンテンツ
	private GameObject lobbyBattleContent;

	// 状態
	private string status = "init";

	// 初期化
	void Awake() {
		this.mainMgr = FindObjectOfType<MainMgr>();
		// Example: flag[1] = 4 builds stages 5, 4, 3, 2 and 1, in that order.
		this.init_stage_id = mainMgr.flag[1] + 1;
	}

	// 開始時
	void Start() {
		// Start runs before the first FixedUpdate, so this parent exists when the boxes are
		// attached.
		this.lobbyBattleContent = GameObject.Find("LobbyBattle/Canvas/Panel/Scroll View/Viewport/Content");
	}

	// 更新
	void Update() {
	}

	void FixedUpdate() {
		if (this.status == "init") {
			// Spreading the work over fixed steps runs one database query per step, not all of
			// them in one frame.
			DataTable result = Tool.mainDB.ExecuteQuery("SELECT * FROM stage WHERE stage_id = '" + this.init_stage_id + "'");
			foreach (DataRow row in result.Rows)  {

				// プレハブ読み込み
				string prefab_path = "Prefabs/Common/LobbyBattle" + (string) row["type"];
				GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
				if (prefabObj) {
					// 敵のコンテンツボックス
					GameObject obj = Instantiate(prefabObj);
					// Both box types are named by stage id; false keeps the box's local layout
					// when it is reparented.
					obj.name = "Battle_" + this.init_stage_id;
					obj.transform.SetParent(this.lobbyBattleContent.transform, false);

					if ((string) row["type"] == "Battle") {
						// 敵DBから情報取得
						DataTable result_enemy = Tool.mainDB.ExecuteQuery("SELECT * FROM enemy WHERE enemy_code = '" + ((string) row["enemy_code"]).Replace("'", "''") + "'");
						foreach (DataRow row_enemy in result_enemy.Rows)  {
							BoxBattleContent boxBattleContent = obj.GetComponent<BoxBattleContent>();
							boxBattleContent.stage_id = int.Parse((string) row["stage_id"]);
							boxBattleContent.enemy_code = (string) row["enemy_code"];
							boxBattleContent.enemy_name = (string) row_enemy["name"];
							boxBattleContent.enemy_name_en = (string) row_enemy["name_en"];
							boxBattleContent.enemy_message = (string) row_enemy["message"];
							boxBattleContent.enemy_message_en = (string) row_enemy["message_en"];
							boxBattleContent.RefreshParams();
						}

					} else if ((string) row["type"] == "Kami") {
						// 神コンテンツ
						BoxKamiContent boxKamiContent = obj.GetComponent<BoxKamiContent>();
						boxKamiContent.stage_id = int.Parse((string) row["stage_id"]);
						boxKamiContent.kami_code = (string) row["kami_code"];
						boxKamiContent.title = (string) row["kami_title"];
						boxKamiContent.title_en = (string) row["kami_title_en"];
						boxKamiContent.message = (string) row["kami_message"];
						boxKamiContent.message_en = (string) row["kami_message_en"];
						boxKamiContent.RefreshParams();
					}
				}

				// Only the first matching stage row is used, even if the query returns more.
				break;
			}

			// The counter goes down even when the query returns no row, so a missing stage is
			// skipped, not retried.
			this.init_stage_id --;
			if (this.init_stage_id <= 0) {
				this.status = "finish";
			}
		}
	}
}
