/*
 * Destroys its object on the 21st physics step, about 0.42 s at the default fixed timestep.
 */
using UnityEngine;

public class TextGo : MonoBehaviour
{
	// タイマ
	private int timer = 0;

	void FixedUpdate()
	{
		timer++;
		if (timer > 20) {
			Destroy (gameObject);
		}
	}
}
