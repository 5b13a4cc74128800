/*
 * Title screen: Awake applies the saved sound setting. GoMain starts a sequence in FixedUpdate
 * that flashes the start text and then loads the Main scene.
 */
using UnityEngine;

public class TitleMgr : MonoBehaviour {
	private int		timer = 0;
	private int		state = 0;
	private GameObject objTextStart; 
	private bool 	isTextStartShown;

	
	//-----------------------------------------------
	void Awake () {
		// set sound
		bool is_sound = (PlayerPrefs.GetInt("settingSound", 1)==1);

		if( is_sound ) {
			AudioListener.volume = 1;
		}
		else {
			AudioListener.volume = 0;
		}
	}
	
	
	//-----------------------------------------------
	// Use this for initialization
	void Start () {
		objTextStart = GameObject.Find("Canvas/Panel/TextStart");
		Sound.LoadSe("se_start","se_start");

		timer = 0;
		state = 0;
		isTextStartShown = true;
	}
	
	
	//-----------------------------------------------
	// Update is called once per frame
	void Update () {
	
	}
	
	
	//-----------------------------------------------
	void FixedUpdate () {
		// オブジェクト登場後の処理
		if( state == 0 ) {
		}
		else		// ゲーム開始
		if( state == 100 ) {
			// Ten toggles over the first 20 steps, an even count, so the text ends visible as
			// LogoMoveFinish left it.
			if( timer < 20 && (timer % 2) == 0 ) {
				isTextStartShown = !isTextStartShown;
				objTextStart.SetActive(isTextStartShown);
			}
			else
			if( timer > 40 ) {
				// Steps 20 to 40 change nothing, leaving a pause before the scene loads.
				Application.LoadLevel("Main");
			}
		}
		timer++;
	}


	//-----------------------------------------------
	public void LogoMoveFinish() {
		objTextStart.SetActive(true);
	}
	
	
	//-----------------------------------------------
	public void GoMain (){
		// 待機中のものがあったら強制終了
		LogoMoveFinish ();

		// timer restarts so the flash sequence counts from this call.
		state = 100;
		timer = 0;

		Sound.PlaySe("se_start", 1);
	}


}
