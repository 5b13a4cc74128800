/*
 * Sends both an on-screen button click and a Z or X key press to BattleMgr.ExecClickDamage, so
 * each press is one click attack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMenuAttack : MonoBehaviour {

	//--------------------------------------------------
	// protectedメンバ変数
	BattleMgr battleMgr;

	//================================================== init
	private void Awake() {
		battleMgr = FindObjectOfType<BattleMgr>();
	}

	//================================================== update
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.X)) {
			OnClick();
		}
	}

	public void OnClick() {
		battleMgr.ExecClickDamage();
	}
}
