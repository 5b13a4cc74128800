/*
 * Each instance is one buyable skill row. Its price rises with the skill's level in MainMgr.skill,
 * and its text shows that level and the cost. Its level-up button is enabled only while the player
 * can pay. A purchase spends MainMgr.gold, raises the level and refreshes the lobby and this row.
 * It then rechecks every object tagged box_skill_content, so other rows disable once gold runs
 * short.
 */
using UnityEngine;

public class BoxSkillContent : MonoBehaviour {
	// 初期設定
	public string skill_name = string.Empty;
	public string skill_name_en = string.Empty;
	/// <summary>
	/// Index into MainMgr.skill, so it must stay below that array's length of 32.
	/// </summary>
	public int skill_id = 0;
	public int price_base = 10;
	public int price_up = 2;

	// 使用ゲームオブジェクト
	private LobbyMgr lobbyMgr = null;
	private MainMgr mainMgr = null;
	private GameObject buttonLevelUp = null;

	// 使用コンポーネント
	public UnityEngine.UI.Text textCost;
	public UnityEngine.UI.Text textTitle;


	//-------------------------------------------------------------
	void Awake () {
		// find game object
		lobbyMgr = FindObjectOfType<LobbyMgr>();
		mainMgr = FindObjectOfType<MainMgr>();

		// language
		if( Application.systemLanguage != SystemLanguage.Japanese ) {
			// Non-Japanese systems show the English name; it replaces skill_name once, before any
			// text is built from it.
			skill_name = skill_name_en;
		}
	}


	//-------------------------------------------------------------
	void Start () {
		// get components
		buttonLevelUp = transform.Find("Button").gameObject;
		
		// check& set
		CheckBuy ();
		
		// refresh
		RefreshParams ();
	}
	
	
	//-------------------------------------------------------------
	void Update () {
	
	}
	
	
	//-------------------------------------------------------------
	public int GetPrice() {
		// Linear price: with price_base 10, price_up 2 and level 3 the cost is 10 + 3 * 2 = 16.
		int ret = price_base + mainMgr.skill[skill_id] * price_up;
		if( ret > Tool.max_int ) {
			ret = Tool.max_int;
		}
		return ret;
	}

	
	//-------------------------------------------------------------
	public void RefreshParams() {
		// set param
		int price = GetPrice();
		textCost.text = Tool.GetIntToDispString( price );
		textTitle.text = "Lv." + mainMgr.skill[skill_id].ToString() + " " + skill_name;
	}
	
	
	//-------------------------------------------------------------
	public bool CheckBuy() {
		// decision button active false
		UnityEngine.UI.Button btn = buttonLevelUp.GetComponent<UnityEngine.UI.Button>();

		// is active
		int price = GetPrice();
		// CheckBuy gives the same answer as IsBuy but also sets the button state; Start calls it
		// after buttonLevelUp is found, which it needs.
		if( price <= mainMgr.gold && mainMgr.skill[skill_id] < Tool.max_int ) {
			btn.interactable = true;
			return true;
		}
		
		// not active
		btn.interactable = false;
		return false;
	}
	
	
	//-------------------------------------------------------------
	public bool IsBuy() {
		// max price
		if( mainMgr.skill[skill_id] >= Tool.max_int ) {
			return false;
		}

		// is active
		int price = GetPrice();
		if( price <= mainMgr.gold ) {
			return true;
		}
		return false;
	}
	
	
	//-------------------------------------------------------------
	public void ExecBuy () {
		// subtract cost
		int price = GetPrice();
		// ExecBuy does not check affordability itself, so callers check IsBuy first; the clamp
		// only keeps gold from staying below zero.
		mainMgr.gold -= price;
		if( mainMgr.gold < 0 ) {
			mainMgr.gold = 0;
		}

		// add params
		mainMgr.skill[skill_id]++;
		
		// refresh
		lobbyMgr.RefreshParams ();
		RefreshParams ();
		
		// sound
		Sound.PlaySe("se_buy", 4);

		// other button check
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("box_skill_content");
		// Gold changed, so every tagged row, this one included, re-evaluates whether its button
		// may stay enabled.
		foreach( GameObject obj in objs ) {
			BoxSkillContent boxSkillContent = obj.GetComponent<BoxSkillContent>();
			boxSkillContent.CheckBuy ();
		}
	}
	
	
	//-------------------------------------------------------------
	public void ExecBuyAll () {
		// Buys at the rising price until gold is short or the level reaches Tool.max_int. With
		// gold 50 from level 0 it pays 10, 12 and 14, leaving 14 gold at level 3, then stops
		// because 16 exceeds 14.
		while( true ) {
			// is active
			int price = GetPrice();
			if( price > mainMgr.gold ) {
				break;
			}

			// subtract cost
			mainMgr.gold -= price;

			// add params
			mainMgr.skill[skill_id]++;

			// max over
			if( mainMgr.gold < 0 ) {
				mainMgr.gold = 0;
				break;
			}

			// max price
			if( mainMgr.skill[skill_id] >= Tool.max_int ) {
				break;
			}
		}
		
		// refresh
		lobbyMgr.RefreshParams ();
		RefreshParams ();
		
		// sound
		Sound.PlaySe("se_buy", 4);
		
		// other button check
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("box_skill_content");
		foreach( GameObject obj in objs ) {
			BoxSkillContent boxSkillContent = obj.GetComponent<BoxSkillContent>();
			boxSkillContent.CheckBuy ();
		}
	}
}
