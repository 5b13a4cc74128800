using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The image of a fighter box: a click shows that fighter's level and stats in the lobby message.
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
		this.lobbyMgr.SetFighterInfo(this.boxFighterContent.fighter_id, this.boxFighterContent.fighter_name);
	}
}
