/*
 * Starts a video ad through MainMgr.StartUnityAds when clicked.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ButtonOtherAds : MonoBehaviour {

	// メインマネージャー
	protected MainMgr mainMgr;

	void Awake() {
		this.mainMgr = FindObjectOfType<MainMgr>();
	}

	public void OnClick() {
		this.mainMgr.StartUnityAds();
	}
}
