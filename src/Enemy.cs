/*
 * Defines an enemy unit. BattleMgr fills in its stats and calls SetInit, which places it at the
 * right edge, varies each stat by up to 10% and starts it in "move". FixedUpdate runs three
 * states: "move" speeds the enemy leftward, "damage" follows a knock-back arc until it lands back
 * on base_y, and "dead" flies it up and to the right, spinning, until it is destroyed. SetDamage
 * and SetClickDamage lower hp; SetDead runs once and reports the enemy's gold to
 * BattleMgr.DeadEnemy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {

	//--------------------------------------------------
	// publicメンバ変数
	[System.NonSerialized]
	public int hp_max = 1;
	[System.NonSerialized]
	public int hp = 1;
	[System.NonSerialized]
	public int str = 1;
	[System.NonSerialized]
	public int def = 1;
	[System.NonSerialized]
	public int speed = 1;
	[System.NonSerialized]
	public int acceleration = 1;
	[System.NonSerialized]
	public int luck = 1;
	[System.NonSerialized]
	public int weight = 1;
	[System.NonSerialized]
	public int power = 1;
	[System.NonSerialized]
	public int gold = 1;
	private string status = string.Empty;

	//--------------------------------------------------
	// privateメンバ変数
	private float mx;
	private float my;
	private int timer;
	private HpBar hpBar;
	private bool isEnd;
	private float max_mx = -0.12f;
	private float base_y = -0.96f;

	//--------------------------------------------------
	// protectedメンバ変数
	protected BattleMgr battleMgr;

   	//================================================== init
	private void Awake () {
		battleMgr = FindObjectOfType<BattleMgr>();
		GameObject battleBox = GameObject.Find("Battle/BattleBox");
		if (battleBox) {
			Vector3 pos =battleBox.transform.position;
			// base_y is the ground line relative to BattleBox. Awake runs inside Instantiate
			// before BattleMgr renames the object, so the "Boss" check sees the clone's
			// prefab-based name.
			base_y += pos.y;
			if (transform.name.Contains("Boss")) {
				base_y += 0.32f;
				transform.position += new Vector3(0f, 0.32f, 0f);
			}
		}
	}

	private void Start () {
	}

	//================================================== update
	private void Update () {
	}

	private void FixedUpdate () {
		timer++;
		if (status == "move") {
			if (timer > 10) {
				// After BattleEnd, walking stops, but the damage arc and the death flight still
				// play.
				if (!isEnd) {
					// Example: acceleration 10 adds -0.0001 per tick. Speed is capped by both
					// max_mx and -(0.0001 * speed), so speed 500 limits it to -0.05.
					mx -= (0.00001f * acceleration);
					if (mx < max_mx) {
						mx = max_mx;
					}
					if (mx < -(0.0001f * speed)) {
						mx = -(0.0001f * speed);						
					}
					transform.position += new Vector3(mx, 0f, 0f);
				}
			}
		} else if (status == "damage") {
			my -= 0.03f;
			Vector3 pos = transform.position;
			pos.x += mx;
			pos.y += my;
			// Landing clears the velocity, so walking restarts its acceleration from zero.
			if (pos.y < base_y) {
				mx = 0f;
				my = 0f;
				pos.y = base_y;
				status = "move";
			}
			transform.position = pos;
		} else if (status == "dead") {
			transform.position += new Vector3(mx, my, 0f);
			transform.Rotate(new Vector3(0f, 0f, -25f));
			if (transform.position.x > 4f || transform.position.y > 7f) {
				Destroy(this.gameObject);				
			}
		}
	}

	public void BattleEnd() {
		isEnd = true;
		GetComponent<BoxCollider2D>().enabled = false;
	}

	public void SetInit() {
		Vector3 pos = transform.position;
		pos.x = 4f;
		pos.x += Random.Range(0f, 1f);
		pos.y = base_y;
		transform.position = pos;
		// hp and hp_max hold the same table value here, so 100 becomes about 90 to 110 after
		// truncation.
		hp_max = hp + (int)Random.Range(hp_max * -0.1f, hp_max * 0.1f);
		hp = hp_max;
		// Each shift is truncated toward zero, so a stat below 10, such as str 9 (range -0.9 to
		// 0.9), keeps its value.
		str += (int)Random.Range(str * -0.1f, str * 0.1f);
		def += (int)Random.Range(def * -0.1f, def * 0.1f);
		speed += (int)Random.Range(speed * -0.1f, speed * 0.1f);
		acceleration += (int)Random.Range(acceleration * -0.1f, acceleration * 0.1f);
		luck += (int)Random.Range(luck * -0.1f, luck * 0.1f);
		weight += (int)Random.Range(weight * -0.1f, weight * 0.1f);
		power += (int)Random.Range(power * -0.1f, power * 0.1f);
		// Scale is set before the sprite bounds are read below, so the bar offset uses the halved
		// height.
		transform.localScale = new Vector3(0.5f, 0.5f, 1f);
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
		status = "move";
	}

	public void SetDamage(int dhp, float dmx, float dmy) {
		if (status == "dead") {
			return;
		}
		hp -= dhp;
		if (status == "move") {
			mx = 0f;
		}
		mx = dmx;
		my = dmy;
		// Every hit on a living enemy restarts the arc with the new velocity, even one made
		// mid-air.
		status = "damage";
		if (hp <= 0) {
			hp = 0;
			SetDead();
		}
		hpBar.SetBar((float)hp / hp_max);
	}
	/// <summary>
	/// Click damage leaves the status and position unchanged, so there is no knock-back.
	/// </summary>
	public void SetClickDamage(int dhp) {
		if (status == "dead") {
			return;
		}
		hp -= dhp;
		if (hp <= 0) {
			hp = 0;
			SetDead();
		}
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
		// The dead-status check above ensures each enemy is counted and pays gold only once.
		battleMgr.DeadEnemy(gold);
	}
}
