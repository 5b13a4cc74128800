/*
 * A lobby menu tab for the skill page. LobbyMgr.MenuSelected marks it selected with a pink tint or
 * plain white. A click on an unselected tab asks LobbyMgr to show the skill content and plays the
 * menu sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMenuSkill : MonoBehaviour {

	// ロビーマネージャー
	private LobbyMgr lobbyMgr;

	// 状態
	public bool isSelected = false;

	// ロビーマネージャー
	void Awake() {
		this.lobbyMgr = FindObjectOfType<LobbyMgr>();
	}

	// メニュー表示変更
	private void DisplayChange() {
		Button component = this.gameObject.GetComponent<Button>();
		// ColorBlock is a struct, so the changed copy only takes effect when it is assigned back
		// to the button.
		ColorBlock colorBlock = component.colors;
		if (this.isSelected) {
			// Setting the highlighted colour as well keeps the tint the same while the pointer is
			// over the tab.
			colorBlock.normalColor = new Color(1.0f, 0.7529412f, 0.7529412f, 1.0f);
			colorBlock.highlightedColor = new Color(1.0f, 0.7529412f, 0.7529412f, 1.0f);
		} else {
			colorBlock.normalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			colorBlock.highlightedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		component.colors = colorBlock;
	}

	// メニュー選択
	public void Selected(bool flag) {
		this.isSelected = flag;
		DisplayChange();
	}

	// クリック時
	public void OnClick() {
		// 同一だったら何もしない
		if (!this.isSelected) {
			// スキルモードへ
			this.lobbyMgr.ShowLobbySkill();

			// タッチ音
			Sound.PlaySe("se_menu", 2);
		}
	}
}
