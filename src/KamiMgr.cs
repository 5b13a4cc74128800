/*
 * Runs the kami screen. On Start it plays the kami music and shows the message of the prefab named
 * by MainMgr.kami_code. On exit it raises flag[1] to the current stage and saves, then goes to the
 * ending if this is the ending stage, otherwise back to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class KamiMgr : MonoBehaviour
{
	// Text
	public Text TextMessage;

	// かみシェイクボタン
	public ButtonKamiExit buttonKamiExit;

	protected MainMgr mainMgr;

	void Awake()
	{
		mainMgr = FindObjectOfType<MainMgr>();
	}

	void Start () {
		Sound.PlayBgm("bgm_kami", true);

		// 現在のかみを探して表示
		string path = "Prefabs/Kamis/" + mainMgr.kami_code;
		GameObject kamiPrefab = (GameObject)Resources.Load(path);

		if (kamiPrefab) {
			GameObject obj = Instantiate(kamiPrefab);
			Kami kami = obj.GetComponent<Kami>();
			TextMessage.text = kami.GetMessage();
			obj.transform.parent = transform;
		}
	}

	public void ExecExit()
	{
		// 進めるようフラグ上げる
		if (mainMgr.flag[1] < mainMgr.stage_id) {
			mainMgr.flag[1] = mainMgr.stage_id;
		}

		if (mainMgr.stage_id == mainMgr.ending_stage_id) {
			// 最後ならエンディングに飛ぶ
			mainMgr.SavePlayerPrefs(false);
			mainMgr.RemoveKami();
			mainMgr.LoadEnding();
		} else {
			// ロビーに戻る
			mainMgr.SavePlayerPrefs(false);
			mainMgr.RemoveKami();
			mainMgr.LoadLobby();
		}
	}
}
