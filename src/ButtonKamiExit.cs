/*
 * Button that hands the exit from the kami screen to KamiMgr.ExecExit.
 */
using UnityEngine;

public class ButtonKamiExit : MonoBehaviour
{
	// KamiMgr
	private KamiMgr kamiMgr;

	void Awake()
	{
		kamiMgr = FindObjectOfType<KamiMgr>();
	}


	// ロビーにシェイクする
	public void OnClick()
	{
		kamiMgr.ExecExit();
	}
}
