/*
 * Sends a button click to BattleMgr.ExecEscape, using the manager found once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMenuExit : MonoBehaviour {

	//--------------------------------------------------
	// protectedメンバ変数
	BattleMgr battleMgr;

	//================================================== init
	private void Awake() {
		battleMgr = FindObjectOfType<BattleMgr>();
	}

	public void OnClick() {
		battleMgr.ExecEscape();
	}
}
