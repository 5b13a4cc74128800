/*
 * Passes this button's param value to the BoxOtherSound on its parent, which stores it as the
 * sound setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOtherSound : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// Boxサウンド
	private BoxOtherSound boxOtherSound;

	// パラメーター
	public int param = 1;

	// ロビーマネージャー
	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
	}

	// 開始時
	void Start() {
		// Boxサウンド
		this.boxOtherSound = this.transform.parent.GetComponent<BoxOtherSound>();
	}

	// クリック時
	public void OnClick() {
		this.boxOtherSound.ChangeParam(this.param);
	}
}
