using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to the lobby and its parent fighter box; the click does nothing.
/// </summary>
public class ImgFighter : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// ボックス
	private BoxFighterContent boxFighterContent;

	// ロビーマネージャー
	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
	}

	// 開始時
	void Start() {
		// ボックス
		this.boxFighterContent = this.transform.parent.GetComponent<BoxFighterContent>();
	}

	// クリック時
	public void OnClick() {
	}
}
