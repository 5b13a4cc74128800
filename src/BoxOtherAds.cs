/*
 * Offers gold for watching a video ad. It shows the amount MainMgr.AdsGetGold returns, and Awake
 * destroys the box when flag[1] is at most 1 or flag[2] is above 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxOtherAds : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// メインマネージャー
	private MainMgr mainMgr;

	public Text textMessage;

	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
		this.mainMgr = FindObjectOfType<MainMgr>();

		// 表示条件を満たさない場合は削除
		if (this.mainMgr.flag[1] <= 1 || this.mainMgr.flag[2] > 0) {
			Destroy(this.gameObject);
		}
	}

	void Start() {
		// 初期化
		RefreshParams();
	}

	// 表示情報更新
	public void RefreshParams() {
		// The amount is read once, from Start, so the text shows the value at that moment.
		int addgold = this.mainMgr.AdsGetGold();
		string value = "動画を視聴することで、" + Tool.GetIntToDispString(addgold) + " GOLD を取得できます。";
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			// 英語対応
			value = "You get the GOLD " + Tool.GetIntToDispString(addgold);
		}
		this.textMessage.text = value;
	}
}
