/*
 * Stage-board button that reads stage_id from the BoxBattleContent on its direct parent and asks
 * LobbyMgr to start that battle.
 */
using UnityEngine;

public class ButtonGoBattle : MonoBehaviour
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
		GameObject board = this.gameObject.transform.parent.gameObject;
		BoxBattleContent boardBattle = board.GetComponent<BoxBattleContent>();

		int stage_id = boardBattle.stage_id;

		lobbyMgr.GoBattle(stage_id);
	}
}
