/*
 * Scales the child "HpBarBar" horizontally to the given fraction, raising negatives to 0; the
 * child is found in Start, so SetBar depends on Start having run.
 */
using UnityEngine;

public class HpBar : MonoBehaviour {

	//--------------------------------------------------
	// privateメンバ変数
	private GameObject hpBarBar;

	//==================================================
	// init

	private void Start () {
		hpBarBar = transform.Find("HpBarBar").gameObject;
	}
	
	public void SetBar(float v) {
		if (v < 0f) {
			v = 0f;
		}
		hpBarBar.transform.localScale = new Vector3(v, 1f, 1f);
	}
}
