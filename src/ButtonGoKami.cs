/*
 * Kami-board button that passes its parent's BoxKamiContent stage_id and kami_code to
 * LobbyMgr.GoKami.
 */
using UnityEngine;

public class ButtonGoKami : MonoBehaviour
{
	// LobbyMgr
	private LobbyMgr lobbyMgr;

	void Awake()
	{
		lobbyMgr = FindObjectOfType<LobbyMgr>();
	}

	void Start()
	{
	}
	
	// ロビーにシェイクする
	public void OnClick()
	{
		// The button must sit directly under the object that holds BoxKamiContent.
		GameObject board = this.gameObject.transform.parent.gameObject;
		BoxKamiContent kami = board.GetComponent<BoxKamiContent>();

		int stage_id = kami.stage_id;
        string kami_code = kami.kami_code;

        lobbyMgr.GoKami(stage_id, kami_code);
	}
}
