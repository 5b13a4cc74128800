/*
 * Shows the current sound setting and changes it. ButtonOtherSound passes 1 or another value to
 * ChangeParam. That stores it in MainMgr, redraws the text and applies the volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxOtherSound : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// メインマネージャー
	private MainMgr mainMgr;

	// コンテンツ系
	public GameObject buttonOn;
	public GameObject buttonOff;
	public Text textMessage;

	// ロビーマネージャー
	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
		this.mainMgr = FindObjectOfType<MainMgr>();
	}

	// 開始時
	void Start() {
		// 初期化
		RefreshParams();
	}

	// 表示情報更新
	public void RefreshParams() {
		string value = "現在の設定：";
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			// 英語対応
			value = "Currently set of : ";
		}
		// Only the value 1 shows ON; any other value shows OFF.
		if (this.mainMgr.settingSound == 1) {
			value += "ON";
		} else {
			value += "OFF";
		}
		this.textMessage.text = value;
	}

	// 変更処理
	public void ChangeParam(int v = 1) {
		// The setting is stored before RefreshParams and changeVolume, because both of them read
		// it from MainMgr.
		this.mainMgr.settingSound = v;
		Sound.PlaySe("se_buy", 4);
		RefreshParams();

		// 音量調整を反映
		this.mainMgr.changeVolume();
	}
}
