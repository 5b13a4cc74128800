/*
 * Ending-screen button that returns to the lobby through EndingMgr.GoLobby. It destroys itself in
 * Awake while MainMgr.flag[3] is still 0.
 */
using UnityEngine;

public class ButtonEndingExit : MonoBehaviour
{
	// MainMgr
	private MainMgr mainMgr;

	// EndingMgr
	private EndingMgr endingMgr;

	void Awake()
	{
		mainMgr = FindObjectOfType<MainMgr>();
		endingMgr = FindObjectOfType<EndingMgr>();

		// 初回エンディング終了後
		if (mainMgr.flag[3] == 0) {
			Destroy(gameObject);
		}
	}

	// ロビーに戻る
	public void OnClick()
	{
		Sound.PlaySe("se_menu", 2);

		endingMgr.GoLobby();
	}
}
