/*
 * Defines the player castle, whose level is mainMgr.skill[1] and sets hp and power the same way as
 * the enemy castle. An enemy that enters its trigger hurts the castle, is knocked back according
 * to how far the castle's power exceeds the enemy's weight, and spawns a slash effect between the
 * two. At zero hp, SetDead runs once, ends the battle as a loss and flies the castle up and to the
 * left until it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastlePlayer : MonoBehaviour {

	//--------------------------------------------------
	// publicメンバ変数(外部管理)
	[System.NonSerialized]
	public int level = 1;
	[System.NonSerialized]
	public int hp_max = 1;
	[System.NonSerialized]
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
		SetLevel(mainMgr.skill[1]);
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
		// Example: bs_hp 10, up_hp 1 and skill level 3 give hp_max 13.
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
			objPos.y = objPos.y + pos.y + sizeY / 2f + 0.02f;
			obj.transform.position += objPos;
			obj.transform.parent = transform;
		}
	}

	//================================================== func
	private void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "enemy") {
			// Castle power minus enemy weight, floored at 0; power 20 against weight 5 gives 15,
			// so tmx 0.035 and tmy 0.265.
			float tMass = power - other.GetComponent<Enemy>().weight;
			if (tMass < 0f) {
				tMass = 0f;
			}
			Enemy e = other.GetComponent<Enemy>();
			battleMgr.isSeAttack = true;
			// Integer division: str 12 gives 2, while str 4 gives 0 and is raised to 1.
			int damage = (e.str / 5);
			if (damage <= 0) {
				damage = 1;
			}
			hp -= damage;
			if (hp <= 0) {
				hp = 0;
				SetDead();
			}
			hpBar.SetBar((float)hp / hp_max);
			// Knock-back grows 0.001 per point and is capped; tMass = 300 gives x 0.12 (capped
			// from 0.32) and y 0.5 (capped from 0.55).
			float tmx = 0.02f + tMass * 0.001f;
			if (tmx > 0.12f) {
				tmx = 0.12f;
			}
			float tmy = 0.25f + tMass * 0.001f;
			if (tmy > 0.5f) {
				tmy = 0.5f;
			}
			// Zero hp damage: contact only knocks the enemy back into its "damage" arc and does
			// not hurt it.
			e.SetDamage(0, tmx, tmy);
			GameObject slashPrefab = (GameObject)Resources.Load("Prefabs/Common/Slash");
			if (slashPrefab) {
				GameObject obj = Instantiate(slashPrefab);
				Vector3 castlePos = transform.position;
				Vector3 enemyPos = other.transform.position;
				Vector3 pos = new Vector3(0f, 0f, 0f);
				// The effect is placed at the midpoint of the two objects, with z fixed at 0.
				pos.x = (castlePos.x + enemyPos.x) / 2f;
				pos.y = (castlePos.y + enemyPos.y) / 2f;
				obj.transform.position = pos;
			}
		}
	}

	public void SetDead() {
		if (status == "dead") {
			return;
		}
		battleMgr.isSeDead = true;
		status = "dead";
		GetComponent<BoxCollider2D>().enabled = false;
		// Negative mx sends the castle left; FixedUpdate destroys it past x -4.4 or y 7.
		mx = -0.1f;
		my = 0.1f;
		timer = 0;
		battleMgr.ExecLose();
	}
}
