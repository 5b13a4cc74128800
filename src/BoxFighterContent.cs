/*
 * Shows one buyable fighter in the lobby fighter list and levels it up. LobbyFighterMgr fills the
 * public fields from the fighter table and then calls InitParams, which binds the child UI, sets
 * the button state and copies the prefab sprite. The purchase methods read and write gold and
 * fighter_level on the shared MainMgr, then refresh the lobby gold display and every other box,
 * because one purchase changes what the others can afford. ButtonLevelUp calls IsBuy before each
 * ExecBuy or ExecBuyAll.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxFighterContent : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// メインマネージャー
	private MainMgr mainMgr;

	// ボタンオブジェクト
	private GameObject buttonLevelUp;

	// 名前
	public int fighter_id;
	/// <summary>
	/// InitParams copies the _en name and message over these two when the system language is not
	/// Japanese.
	/// </summary>
	public string fighter_name = string.Empty;
	public string fighter_name_en = string.Empty;
	public string fighter_message = string.Empty;
	public string fighter_message_en = string.Empty;
	/// <summary>
	/// Picks the prefab under Prefabs/Fighter whose sprite becomes this box's picture.
	/// </summary>
	public string fighter_code = string.Empty;
	/// <summary>
	/// Cost of the next level is price_base + current level * price_up.
	/// </summary>
	public int price_base = 10;
	public int price_up = 2;

	public Text textCost;
	public Text textTitle;
	public Text textMessage;

	// 初期化
	void Awake() {
		// MainMgr holds the gold and fighter_level values that all fighter boxes share.
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
		this.mainMgr = FindObjectOfType<MainMgr>();

		// 未開放は無表示
		if (this.fighter_id > 1 && this.mainMgr.fighter_level[this.fighter_id - 1] <= 0) {
			// A fighter_id above 1 is hidden while the fighter with the next lower id has level 0
			// or less; ids 1 and below are never hidden here.
			this.gameObject.SetActive(false);
		}
	}

	// 開始時
	void Start() {
	}

	// 初期化
	public void InitParams() {
		// Must run after LobbyFighterMgr has set the fields, because the language swap and the
		// prefab path read them.
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			this.fighter_name = this.fighter_name_en;
			this.fighter_message = this.fighter_message_en;
		}
		// The children are found by name. They must be bound before CheckBuy and RefreshParams,
		// which use them.
		this.textTitle = this.transform.Find("TextTitle").GetComponent<Text>();
		this.textCost = this.transform.Find("TextCost").GetComponent<Text>();
		this.textMessage = this.transform.Find("TextMessage").GetComponent<Text>();
		this.buttonLevelUp = this.transform.Find("Button").gameObject;

		// ボタン判定
		CheckBuy();

		// 更新
		RefreshParams();

		// 画像
		string prefab_path = "Prefabs/Fighter/" + this.fighter_code;
		// The prefab is instantiated only to read its SpriteRenderer sprite, then destroyed. If it
		// is missing, the image keeps its current sprite.
		GameObject prefabObj = (GameObject) Resources.Load(prefab_path);
		if (prefabObj) {
			GameObject player = Instantiate(prefabObj);
			SpriteRenderer renderer = player.GetComponent<SpriteRenderer>();
			Image image = this.transform.Find("ImageFighter").GetComponent<Image>();
			image.sprite = renderer.sprite;
			Destroy(player);
		}
	}

	// 更新
	void Update() {
	}

	// コスト取得
	public int GetPrice() {
		// Example: price_base 10, price_up 2, level 3 gives 10 + 3 * 2 = 16.
		int price = this.price_base + this.mainMgr.fighter_level[this.fighter_id] * this.price_up;
		if (price > Tool.max_int) {
			price = Tool.max_int;
		}

		return price;
	}

	// 更新
	public void RefreshParams() {
		// コスト
		int price = GetPrice();
		this.textCost.text = Tool.GetIntToDispString(price);

		// 名前
		this.textTitle.text = "Lv." + this.mainMgr.fighter_level[this.fighter_id] + " " + this.fighter_name;

		// メッセージ
		this.textMessage.text = this.fighter_message;
	}

	// ボタン判定
	public bool CheckBuy() {
		// Enables the button only when the price fits the gold and the level is below
		// Tool.max_int, and returns the same result.
		Button button = this.buttonLevelUp.GetComponent<Button>();

		int price = GetPrice();
		if (price <= this.mainMgr.gold && this.mainMgr.fighter_level[this.fighter_id] < Tool.max_int) {
			button.interactable = true;

			return true;
		} else {
			button.interactable = false;

			return false;
		}
	}

	// 購入判定
	public bool IsBuy() {
		// Same test as CheckBuy, but it leaves the button unchanged.
		if (this.mainMgr.fighter_level[this.fighter_id] >= Tool.max_int) {
			return false;
		}
		int price = GetPrice();
		if (price <= this.mainMgr.gold) {
			return true;
		}

		return false;
	}

	// 購入処理
	public void ExecBuy() {
		// There is no affordability check here; callers test IsBuy first. Gold is clamped so it
		// never stays below zero.
		int price = GetPrice();
		this.mainMgr.gold -= price;
		if (this.mainMgr.gold < 0) {
			this.mainMgr.gold = 0;
		}

		// The lobby refresh redraws the gold total, and this box's refresh redraws its cost and
		// level.
		++ this.mainMgr.fighter_level[this.fighter_id];
		this.lobbyMgr.RefreshParams();
		RefreshParams();

		Sound.PlaySe("se_buy", 4);

		// Gold has dropped, so every tagged box, this one included, rechecks whether its button
		// can stay enabled.
		GameObject[] obj = GameObject.FindGameObjectsWithTag("box_fighter_content");
		foreach (GameObject o in obj) {
			BoxFighterContent script = o.GetComponent<BoxFighterContent>();
			script.CheckBuy();
		}
	}

	// 一括購入処理
	public void ExecBuyAll() {
		// Example: gold 40, base 10, up 2, level 0 pays 10, then 12, then 14, leaving gold 4 and
		// level 3; the next price, 16, stops the loop.
		while (true) { 
			int price = GetPrice();
			if (price > this.mainMgr.gold) {
				break;
			}

			this.mainMgr.gold -= price;
			++ this.mainMgr.fighter_level[this.fighter_id];

			if (this.mainMgr.gold < 0) {
				this.mainMgr.gold = 0;
				break;
			}
			if (this.mainMgr.fighter_level[this.fighter_id] >= Tool.max_int) {
				break;
			}
		}
		this.lobbyMgr.RefreshParams();
		RefreshParams();

		Sound.PlaySe("se_buy", 4);

		GameObject[] obj = GameObject.FindGameObjectsWithTag("box_fighter_content");
		foreach (GameObject o in obj) {
			BoxFighterContent script = o.GetComponent<BoxFighterContent>();
			script.CheckBuy();
		}
	}
}
