/*
 * Opens the developer's page in the Android store. On iPhone it opens the Apple store instead, and
 * every other platform also gets the Android store.
 */
using UnityEngine;

public class ButtonOtherGame : MonoBehaviour {

	public void OnClick() {

		// 端末判定
		if (Application.platform == RuntimePlatform.Android) {
			// アンドロイド
			Application.OpenURL("https://play.google.com/store/apps/developer?id=examplestudio");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// アイフォン
			Application.OpenURL("https://itunes.apple.com/jp/developer/example-studio/id0000000000");
		} else {
			// それ以外はアンドロイド優先
			Application.OpenURL("https://play.google.com/store/apps/developer?id=examplestudio");
		}
	}
}
