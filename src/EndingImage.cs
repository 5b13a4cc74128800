/*
 * Drives one ending page. It starts transparent at y = -0.2, then fades in and rises each physics
 * step until it reaches y = 0, where it waits at status 100. When status is set from outside to
 * any value other than 0 or 100, it rises again, fades out and destroys itself.
 */
using UnityEngine;

public class EndingImage : MonoBehaviour
{
	public int status = 0;
	private SpriteRenderer spRenderer;
	private float alpha;
	public float aliveTimer = 5.0f;

	void Awake ()
	{
		status = 0;
		// 初期位置調整
		Vector3 v = transform.position;
		v.y = -0.2f;
		transform.position = v;

		spRenderer = GetComponent<SpriteRenderer>();
		alpha = 0;
		
		Color color = spRenderer.color;
		color.a = alpha;
		spRenderer.color = color;
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	void FixedUpdate()
	{
		// フェードイン
		if (status == 0) {
		 	alpha += 0.05f;
			Color color = spRenderer.color;
			color.a = alpha;
			if (alpha >= 1.0f) {
				alpha = 1.0f;
			}
			spRenderer.color = color;
			
			// アイキャッチを表示
			Vector3 v = transform.position;
			v.y += 0.01f;
			// Rising 0.01 per step from -0.2 takes about 20 steps, and 20 steps of 0.05 also bring
			// alpha to about 1.
			if (v.y >= 0) {
				status = 100;
			}
			transform.position = v;

		// フェードアウト
		} else {
			if (status == 100) {
				return;
			}

			// アイキャッチを表示
			Vector3 v = transform.position;
			v.y += 0.01f;
			transform.position = v;

			alpha -= 0.05f;
			
			Color color = spRenderer.color;
			color.a = alpha;

			if (alpha < 0.0f) {
				Destroy(gameObject);
			} else {
				spRenderer.color = color;
			}
		}
	}
}
