/*
 * Defines the enemy castle, whose stats scale with the stage. Start sets its level to
 * mainMgr.stage_id, derives hp and power, and attaches an HP bar above the sprite. SetDamage
 * lowers hp and updates the bar. At zero, SetDead runs only once: it requests the death sound,
 * disables the collider and ends the battle as a clear, and FixedUpdate then flings the castle up
 * and to the right, spinning, until it leaves the view and is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleEnemy : MonoBehaviour {

	//--------------------------------------------------
	// publicメンバ変数(外部管理)
	[System.NonSerialized]
	public int level = 1;
	[System.NonSerialized]
	public int hp_max = 1;
	public int hp = 1;
	[System.NonSerialized]
	public int power = 1;
	public int bs_hp = 10;
	public int bs_power = 10;
	public int up_hp = 1;
	public int up_power = 1;
	private string status = string.Empty;

	private float mx;
	private float my;
	private int timer;
	private HpBar hpBar;
	private bool isEnd;

	private BattleMgr battleMgr;
	private MainMgr mainMgr;

	//================================================== init
	private void Awake () {
		// インスタンス検索
		battleMgr = FindObjectOfType<BattleMgr>();
		mainMgr = FindObjectOfType<MainMgr>();
	}

	private void Start () {
		SetLevel(mainMgr.stage_id);
	}
	
	//================================================== update
	private void FixedUpdate () {
		timer++;
		if (status == "dead") {
			transform.position += new Vector3(mx, my, 0f);
			transform.Rotate(new Vector3(0f, 0f, 25f));
			if (transform.position.x < -4.4f || transform.position.y > 7f) {
				Destroy(this.gameObject);
			}
		}
	}
	
	public void SetLevel(int v) {
		level = v;
		// Example: bs_hp 10, up_hp 1 and level 5 give hp_max 15, and the same power values give
		// power 15.
		hp_max = up_hp * level + bs_hp;
		hp = hp_max;
		power = up_power * level + bs_power;
    	Vector3 pos =transform.position;
		GameObject barPrefab = (GameObject)Resources.Load("Prefabs/HpBar");
		if (barPrefab) {
			GameObject obj = Instantiate(barPrefab);
			hpBar = obj.GetComponent<HpBar>();
			obj.name = "HpBar";
			Vector3 objPos = obj.transform.position;
			float sizeY = gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
			objPos.x = pos.x;
			// The bar sits half the sprite height plus 0.02 above the castle's centre, added to
			// the prefab's own position.
			objPos.y = objPos.y + pos.y + sizeY / 2f + 0.02f;
			obj.transform.position += objPos;
			obj.transform.parent = transform;
		}
	}

	public void SetDamage(int dhp) {
		hp -= dhp;
		if (hp <= 0) {
			hp = 0;
			SetDead();
		}
		// The bar is updated after SetDead too, so a destroyed castle shows an empty bar.
		hpBar.SetBar((float)hp / hp_max);
	}

	public void SetDead() {
		if (status == "dead") {
			return;
		}
		battleMgr.isSeDead = true;
		status = "dead";
		GetComponent<BoxCollider2D>().enabled = false;
		mx = 0.1f;
		my = 0.1f;
		timer = 0;
		battleMgr.ExecClear();
	}
}
