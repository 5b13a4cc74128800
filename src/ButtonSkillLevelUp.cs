/*
 * Drives buying from a held button: a press buys once, and while held FixedUpdate repeats
 * purchases at a rising rate through the parent BoxSkillContent, stopping once IsBuy says no.
 */
using UnityEngine;

public class ButtonSkillLevelUp : MonoBehaviour {
	// 使用ゲームオブジェクト
	private LobbyMgr lobbyMgr = null;
	private BoxSkillContent boxSkillContent = null;

	// 使用変数
	private bool isDown = false;
	private int timer = 0;


	//-------------------------------------------------------------
	void Awake () {
		// find game object
		lobbyMgr = FindObjectOfType<LobbyMgr>();
	}


	//-------------------------------------------------------------
	void Start () {
		// get component
		boxSkillContent = transform.parent.GetComponent<BoxSkillContent>();
	}


	//-------------------------------------------------------------
	void FixedUpdate () {
		// 押し続し
		if( isDown ) {
			// Timer counts fixed steps since the press: steps 31 to 60 buy every other step, 61 to
			// 120 every step, and after 120 as many as gold allows each step.
			if( timer > 120 ) {
				ExecBuyAll ();
			}
			else
			if( timer > 60 ) {
				ExecBuy ();
			}
			else
			if( timer > 30 && (timer % 2) == 0 ) {
				ExecBuy ();
			}
		}
		timer++;
	}
	
	
	//-------------------------------------------------------------
	public void OnClick () {
	}
	public void OnPointerDown () {
		timer = 0;
		isDown = true;
		ExecBuy();
	}
	public void OnPointerUp () {
		isDown = false;
	}
	
	private void ExecBuy() {
		if( boxSkillContent.IsBuy() ) {
			boxSkillContent.ExecBuy();
		}
		else {
			isDown = false;
		}
	}
	
	private void ExecBuyAll() {
		if( boxSkillContent.IsBuy() ) {
			boxSkillContent.ExecBuyAll();
		}
		else {
			isDown = false;
		}
	}
}
