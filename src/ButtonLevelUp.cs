/*
 * Turns a press on a fighter's level-up button into purchases. The press buys once, and holding it
 * speeds up to repeated buys and then to buy-all on the parent BoxFighterContent.
 */
using UnityEngine;

public class ButtonLevelUp : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// ボックス
	private BoxFighterContent boxFighterContent;

	// 押下中
	private bool isDown;

	// タイマー
	private int timer;

	// ロビーマネージャー
	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
	}

	// 開始時
	void Start() {
		// ボックス
		this.boxFighterContent = this.transform.parent.GetComponent<BoxFighterContent>();
	}

	// 更新時一定時間毎
	void FixedUpdate() {
		if (this.isDown) {
			// The timer counts fixed steps since the press. Steps 31 to 60 buy on even counts, 61
			// to 120 buy every step, and above 120 buy-all every step.
			if (this.timer > 120) {
				ExecBuyAll();
			} else if (this.timer > 60) {
				ExecBuy();
			} else if (this.timer > 30 && (this.timer) % 2 == 0) {
				ExecBuy();
			}
		}
		// This counts even when not pressed; OnPointerDown resets it to 0.
		++ this.timer;
	}

	// クリック時
	public void OnClick() {
	}

	// 押下開始時
	public void OnPointerDown() {
		// Resetting first makes every press start the hold timing from the beginning.
		this.timer = 0;
		this.isDown = true;

		ExecBuy();
	}

	// 押下解除時
	public void OnPointerUp() {
		this.isDown = false;
	}

	// 購入処理
	private void ExecBuy() {
		if (this.boxFighterContent.IsBuy()) {
			this.boxFighterContent.ExecBuy();
		} else {
			// A failed purchase ends the hold, so no further buys repeat until the next press.
			this.isDown = false;
		}
	}

	// 一括購入処理
	private void ExecBuyAll() {
		if (this.boxFighterContent.IsBuy()) {
			this.boxFighterContent.ExecBuyAll();
		} else {
			this.isDown = false;
		}
	}
}
