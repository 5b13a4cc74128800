/*
 * Moves the object right by 0.08 each physics step and wraps it from past x = 6 back to x = -4.
 */
using UnityEngine;

public class KamiMoveRight : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	void FixedUpdate()
	{
		// リミットを越えたら反対側に移動
		Vector3 v = transform.position;
		v.x = v.x + 0.08f;
		if (v.x > 6) {
			v.x = -4;
		}
		transform.position = v;
	}
}
