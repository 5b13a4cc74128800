/*
 * Destroys its object when OnAnimationFinish is called, so a one-shot effect removes itself.
 */
using UnityEngine;

public class Slash : MonoBehaviour
{
	public void OnAnimationFinish()
	{
		Destroy(gameObject);
	}
}
