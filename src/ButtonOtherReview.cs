/*
 * On a click, every platform except iPhone opens this app's Android store page; on iPhone nothing
 * is opened.
 */
using UnityEngine;

public class ButtonOtherReview : MonoBehaviour {

	public void OnClick() {

		// 端末判定
		if (Application.platform == RuntimePlatform.Android) {
			// アンドロイド
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
		} else if (Application.platform != RuntimePlatform.IPhonePlayer) {
			// アイフォン以外
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
		}
	}
}
