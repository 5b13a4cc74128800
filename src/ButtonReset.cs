/*
 * Plays the purchase sound and then asks MainMgr to run its reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonReset : MonoBehaviour {

	// メインマネージャー
	protected MainMgr mainMgr;

	void Awake() {
		this.mainMgr = FindObjectOfType<MainMgr>();
	}

	public void OnClick() {
		// 効果音再生
		Sound.PlaySe("se_buy", 4);

		this.mainMgr.ExecReset();
	}
}
