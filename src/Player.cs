/*
 * Controls one player fighter in battle. InitParams loads the fighter's base and growth stats from
 * the fighter table and calls SetLevel, which derives the stats, applies skill bonuses, places the
 * fighter at the left edge, attaches an HP bar and starts it moving. FixedUpdate then steps a
 * state machine on status ("move", "damage", "dead", "exit"). OnTriggerEnter2D resolves each clash
 * with an enemy or the enemy castle. BattleMgr is told about hits and deaths through its flags and
 * DeadPlayer.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	// インスペクタに表示される項目
	// 現在のレベル
	[System.NonSerialized]
	public int fighter_id  = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int level       = 1; // インスペクタには現れません

	// レベルに応じる初期ステータス
	[System.NonSerialized]
	public int hp_max      = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int hp          = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int str         = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int def         = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int speed       = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int acceleration= 1; // インスペクタには現れません
	[System.NonSerialized]
	public int luck        = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int weight      = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int power       = 1; // インスペクタには現れません
	// レベルに応じる累積ステータスの開始値
	[System.NonSerialized]
	public int bs_hp       = 10; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_str      = 10; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_def      = 10; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_speed    = 100; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_acceleration= 100; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_luck     = 10; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_weight   = 10; // インスペクタには現れません
	[System.NonSerialized]
	public int bs_power    = 10; // インスペクタには現れません
	// レベルに応じる累積値
	[System.NonSerialized]
	public int up_hp       = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_str      = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_def      = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_speed    = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_acceleration = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_luck     = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_weight   = 1; // インスペクタには現れません
	[System.NonSerialized]
	public int up_power    = 1; // インスペクタには現れません

	// 状態
	private string status = string.Empty;

	// 動く速度
	private float mx = 0f;
	private float my = 0f;
	/// <summary>
	/// max_mx caps forward speed at 0.12 per step. base_y is the ground line, shifted in Awake by
	/// the BattleBox height.
	/// </summary>
	private float max_mx = 0.12f;
	private float base_y = -0.96f;

	// タイマ
	private int timer = 0;

	// HpBar
	private HpBar hpBar;

	// BattleEnd終了後か
	private bool isEnd = false;

	// BattleMgr, MainMgr
	private BattleMgr battleMgr;
	private MainMgr mainMgr;

	void Awake ()
	{
		battleMgr = FindObjectOfType<BattleMgr>();
		mainMgr = FindObjectOfType<MainMgr>();

		// 場所により、初期位置を調整
		GameObject battleBox = GameObject.Find("Battle/BattleBox");
		// With a BattleBox at y = 2 the ground is at 1.04; without the box, base_y stays -0.96.
		if (battleBox) {
			Vector3 v = battleBox.transform.position;
			base_y = base_y + v.y;
		}
	}

    // fighterIDを指定
    public void InitParams(int fighter_id_val)
    {
        fighter_id = fighter_id_val;

		// fighter テーブルから該当する added パラメータのみを取得
		DataTable addedRows = Tool.mainDB.ExecuteQuery(
			"SELECT * FROM fighter WHERE fighter_id = '" + fighter_id.ToString() + "'");

		// Each value is cast to string before int.Parse, so the table must return text. A missing
		// column yields null from DataRow, and int.Parse then throws. If no row matches, the
		// default bs_ and up_ values stay; if several match, the last row wins.
		foreach (DataRow row in addedRows.Rows)
		{
			bs_hp = int.Parse((string)(row["bs_hp"]));
			bs_str = int.Parse((string)(row["bs_str"]));
			bs_def = int.Parse((string)(row["bs_def"]));
			bs_speed = int.Parse((string)(row["bs_speed"]));
			bs_acceleration = int.Parse((string)(row["bs_acceleration"]));
			bs_luck = int.Parse((string)(row["bs_luck"]));
			bs_weight = int.Parse((string)(row["bs_weight"]));
			bs_power = int.Parse((string)(row["bs_power"]));
			up_hp = int.Parse((string)(row["up_hp"]));
			up_str = int.Parse((string)(row["up_str"]));
			up_def = int.Parse((string)(row["up_def"]));
			up_speed = int.Parse((string)(row["up_speed"]));
			up_acceleration = int.Parse((string)(row["up_acceleration"]));
			up_luck = int.Parse((string)(row["up_luck"]));
			up_weight = int.Parse((string)(row["up_weight"]));
			up_power = int.Parse((string)(row["up_power"]));
		}

        // fighter_id indexes MainMgr.fighter_level directly, so it must be within that array.
        SetLevel(mainMgr.fighter_level[fighter_id]);

    }

	void FixedUpdate()
	{
		timer++;
		// timer is reset only in SetDead, so this check holds back forward motion only for about
		// the first ten steps after spawn.
		if (status == "move" && timer > 10) {
			if (!isEnd) {
				// Speed grows by 0.00001 * acceleration per step, capped at max_mx and then at
				// 0.0001 * speed. With the default acceleration of 101 it gains about 0.001 per
				// step, and a speed of 101 caps it near 0.0101.
				mx = mx + 0.000010f*acceleration;
				if (mx > max_mx) {
					mx = max_mx;
				}

				if (mx > 0.0001f*speed) {
					mx = 0.0001f*speed;
				}
				// 画面の右方向に移動
				gameObject.transform.position
					= gameObject.transform.position + new Vector3(mx, 0.0f, 0.0f);
			}
		// damage
		} else if (status == "damage") {
			// my falls by 0.03 per step while mx keeps the push. On dropping below base_y the
			// fighter snaps to the ground, both speeds are zeroed and "move" resumes, so forward
			// speed ramps up again from 0.
			my = my - 0.03f;
			Vector3 v = gameObject.transform.position;
			v.x = v.x + mx;
			v.y = v.y + my;

			if (v.y < base_y) {
				mx = 0;
				my = 0;
				v.y = base_y;
				status = "move";
			}
			gameObject.transform.position = v;
		} else if (status == "dead") {
			// 画面外に出ていく
			gameObject.transform.position
					= gameObject.transform.position + new Vector3(mx, my, 0.0f);

			// 右斜め上に回転しながら
			gameObject.transform.Rotate(new Vector3(0, 0, 25));

			// 左端に到達したら破壊
			if (transform.position.x < -4.0f || transform.position.y > 7.0f) {
				// Dead or exiting fighters are destroyed once they pass x = -4 or rise above y =
				// 7. A dead fighter drifts by (-0.1, 0.1) per step from SetDead while spinning.
				Destroy(gameObject);
			}
		} else if (status == "exit") {
			// 画面外に出ていく
			gameObject.transform.position
					= gameObject.transform.position + new Vector3(mx, my, 0.0f);

			// 左端に到達したら破壊
			if (transform.position.x < -4.0f || transform.position.y > 7.0f) {
				Destroy(gameObject);
			}
		}
	}

	public void BattleEnd()
	{
		// isEnd stops only forward movement in "move"; the damage, dead and exit motion still run.
		// Disabling the collider stops further clashes.
		isEnd = true;
		// 当たり判定なくなる
		GetComponent<BoxCollider2D> ().enabled = false;
	}

	public void GoExit()
	{
		if (status == "dead") {
			return;
		}

		// Exit sends the fighter left at 0.32 per step; a dead fighter keeps its death motion
		// instead.
		status = "exit";
		mx = -0.32f;
		my = 0.0f;
	}

	// レベルに応じるパラメータ設定
	public void SetLevel(int v)
	{
		level = v;

		// Each stat is up * level + base. With the default values, level 5 gives hp_max 1 * 5 + 10
		// = 15 and speed 1 * 5 + 100 = 105.
		hp_max 			   = up_hp * level + bs_hp;
		hp 				   = hp_max;
		str 			   = up_str * level + bs_str;
		def 			   = up_def * level + bs_def;
		speed 			   = up_speed * level + bs_speed;
		acceleration 	   = up_acceleration * level + bs_acceleration;
		luck 			   = up_luck * level + bs_luck;
		weight 			   = up_weight * level + bs_weight;
		power 			   = up_power * level + bs_power;

		// もし、スキルがあったら、追加分計算
		if (mainMgr.skill[3] > 0) {
			hp_max += (int)(hp_max * ((float)mainMgr.skill[3] / 10));
			hp 				   = hp_max;
		}
		if (mainMgr.skill[4] > 0) {
			str += (int)(str * ((float)mainMgr.skill[4] / 10));
		}
		if (mainMgr.skill[5] > 0) {
			def += (int)(def * ((float)mainMgr.skill[5] / 10));
		}
		if (mainMgr.skill[6] > 0) {
			speed += (int)(speed * ((float)mainMgr.skill[6] / 10));
		}
		if (mainMgr.skill[7] > 0) {
			acceleration += (int)(acceleration * ((float)mainMgr.skill[7] / 10));
		}
		if (mainMgr.skill[8] > 0) {
			luck += (int)(luck * ((float)mainMgr.skill[8] / 10));
		}
		if (mainMgr.skill[9] > 0) {
			weight += (int)(weight * ((float)mainMgr.skill[9] / 10));
		}
		if (mainMgr.skill[10] > 0) {
			power += (int)(power * ((float)mainMgr.skill[10] / 10));
		}

		// 念のため、確認
		if (hp_max > Tool.max_int) {
			hp_max = Tool.max_int;
		}
		if (hp > Tool.max_int) {
			hp = Tool.max_int;
		}
		if (str > Tool.max_int) {
			str = Tool.max_int;
		}
		if (def > Tool.max_int) {
			def = Tool.max_int;
		}
		if (speed > Tool.max_int) {
			speed = Tool.max_int;
		}
		if (acceleration > Tool.max_int) {
			acceleration = Tool.max_int;
		}
		if (luck > Tool.max_int) {
			luck = Tool.max_int;
		}
		if (weight > Tool.max_int) {
			weight = Tool.max_int;
		}
		if (power > Tool.max_int) {
			power = Tool.max_int;
		}


		// The fighter is drawn at half scale and placed at a random x between -5 and -4, on the
		// ground line.
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Vector3 v2 = transform.position;
		v2.x = -4.0f;
		v2.x = v2.x - Random.Range(0.0f, 1.0f);

		v2.y = base_y;
		transform.position = v2;

		// HpBar
		GameObject barPrefab = (GameObject)Resources.Load("Prefabs/HpBar");
		// The bar's offset from its prefab position is built from the spawn point, half the
		// sprite's height and 0.02. Parenting the bar to the fighter makes it follow the fighter.
		if (barPrefab) {
			GameObject obj = Instantiate(barPrefab);
			hpBar = obj.GetComponent<HpBar>();
			obj.name = "HpBar";
			Vector3 objPos = obj.transform.position;
			float sizeY = gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
			
			objPos.x = v2.x;
			objPos.y = objPos.y + v2.y + sizeY/2 + 0.02f;
			obj.transform.position = obj.transform.position + objPos;
			obj.transform.parent = gameObject.transform;
		}

		// status is first set here, so FixedUpdate does nothing until SetLevel has run.
		status = "move";
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (status == "dead") {
			return;
		}

		if (other.tag == "enemy") {
			if (status == "move") {
				mx = 0;
			}

			battleMgr.isSeAttack = true;

			status = "damage";

			// 受けるノックバック計算
			float tMass = 0; // 体格差
			float tmx = 0; // x方向移動
			float tmy = 0; // y方向移動
			int damage = 0;
			int kakusei_num = 0;
			string striking_type = string.Empty;

			// 攻撃力で初速が変わる(相手の攻撃力が高い方が飛ぶ)
			Enemy eny = other.GetComponent<Enemy>();
			// Knockback grows with how far the enemy's power exceeds this fighter's weight. Power
			// 30 against weight 11 gives tMass 19, so mx = -0.039 and my = 0.169. mx is floored at
			// -0.12 and my is capped at 0.4.
			tMass = eny.power - weight;
			if (tMass < 0) {
				tMass = 0;
			}
			mx = -(0.02f + tMass * 0.001f);
			if (mx < -0.12f) {
				mx = -0.12f;
			}
			my = 0.15f + tMass * 0.001f;
			if (my > 0.4f) {
				my = 0.4f;
			}

			// デフォルト斬撃
			striking_type = "Slash";
			
			// ダメージ計算
			damage = eny.str / 2 - def / 2;
			// Both halves are rounded down before subtracting, so enemy str 25 against def 11
			// gives 12 - 5 = 7. Any result of zero or less becomes 1, so every clash costs at
			// least 1 hp.
			if (damage <= 0) {
				damage = 1;
			}
			hp = hp - damage;
			if (hp <= 0) {
				hp = 0;
				SetDead();
			}
			hpBar.SetBar((float)hp / hp_max);

			// Playerのここの計算は、敵への反動
			// 攻撃力で初速が変わる(相手の体格が大きければ反動は小さい)
			tMass = power - eny.weight;
			if (tMass < 0) {
				tMass = 0;
			}

			// The enemy's recoil mirrors the calculation above with the roles swapped. It is
			// capped at 0.12 across and 0.50 up and passed as positive values to Enemy.SetDamage.
			tmx = 0.02f + tMass * 0.0010f;
			if (tmx > 0.12f) {
				tmx = 0.12f;
			}
			tmy = 0.15f + tMass * 0.0010f;
			if (tmy > 0.50f) {
				tmy = 0.50f;
			}

			// ダメージ計算
			damage = str / 2 - eny.def / 2;
			if (damage <= 0) {
				damage = 1;
			}

			// The roll runs from 1 up to luck, and reaches luck + 1 only when Random.value is
			// exactly 1. With luck 11 against enemy luck 6, rolls of 6 or more double the damage
			// and switch the effect to SlashB, about 55% of the time.
			kakusei_num = (int)(UnityEngine.Random.value * luck) + 1;

			if (kakusei_num >= eny.luck) {
				damage *= 2;
				striking_type = "SlashB";
			}

			if (damage <= 0) {
				damage = 1;
			}

			// 相手にダメージと吹っ飛びベクトルを与える
			eny.SetDamage(damage, tmx, tmy);

			// 斬撃エフェクトを表示
			GameObject slashPrefab = (GameObject)Resources.Load("Prefabs/Common/" + striking_type);
			// The effect prefab is chosen by striking_type and placed midway between the two
			// objects' positions.
			if (slashPrefab) {
				GameObject obj = Instantiate(slashPrefab);
				Vector3 playerPos = gameObject.transform.position;
				Vector3 enemyPos = other.transform.position;
				Vector3 pos = new Vector3(0, 0, 0);
				pos.x = (playerPos.x + enemyPos.x)/2;
				pos.y = (playerPos.y + enemyPos.y)/2;
				obj.transform.position=pos;
			}
		
		} else if (other.tag == "enemy_castle") {
			if (status == "move") {
				mx = 0;
			}

			battleMgr.isSeAttack = true;

			status = "damage";

			// 受けるノックバック計算
			float tMass = 0; // 体格差
			int damage = 0;
			string striking_type = string.Empty;

			// 攻撃力で初速が変わる(相手の攻撃力が高い方が飛ぶ)
			CastleEnemy eny = other.GetComponent<CastleEnemy>();
			tMass = eny.power - weight;
			if (tMass < 0) {
				tMass = 0;
			}
			mx = -(0.02f + tMass * 0.001f);
			if (mx < -0.12f) {
				mx = -0.12f;
			}
			my = 0.15f + tMass * 0.001f;
			if (my > 0.4f) {
				my = 0.4f;
			}

			// デフォルト斬撃
			striking_type = "Slash";
			
			// 城は、ダメージを１回の攻撃で攻撃回数の5分の1受ける
			damage = str / 5;

			// Castle damage ignores defence and luck: str 52 gives 10, and str below 5 gives 0,
			// which is raised to 1. The castle gets no recoil vector.
			if (damage <= 0) {
				damage = 1;
			}

			// 相手にダメージを与える
			eny.SetDamage(damage);

			// 斬撃エフェクトを表示
			GameObject slashPrefab = (GameObject)Resources.Load("Prefabs/Common/" + striking_type);
			if (slashPrefab) {
				GameObject obj = Instantiate(slashPrefab);
				Vector3 playerPos = gameObject.transform.position;
				Vector3 enemyPos = other.transform.position;
				Vector3 pos = new Vector3(0, 0, 0);
				pos.x = (playerPos.x + enemyPos.x)/2;
				pos.y = (playerPos.y + enemyPos.y)/2;
				obj.transform.position=pos;
			}			
		}
	}

	// Deadに遷移
	public void SetDead()
	{
		// This early return lets SetDead act only once, so isSeDead and DeadPlayer are triggered
		// once per fighter.
		if (status == "dead") {
			return;
		}

		battleMgr.isSeDead = true;
		status = "dead";

		// 当たり判定なくなる
		GetComponent<BoxCollider2D> ().enabled = false;

		mx = -0.1f;
		my = 0.1f;
		timer = 0;
		battleMgr.DeadPlayer();
	}
}
