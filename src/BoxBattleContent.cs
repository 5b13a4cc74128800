/*
 * Fills a lobby stage board with one enemy's stage number, name, message and sprite when
 * RefreshParams is called. Nothing happens in Awake or Start, so the public fields must be set
 * first. TextTitle, TextMessage and ImageEnemy are looked up by name as direct children of this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

// 同梱されてるStageデータを編集するスクリプトです
// 取扱注意です。

// データセットして、最後にRefreshParams呼ばないと反映されません
// セーブデータ消して、再起動すると反映されます

// 大変使ってみたいという方だけお使いください
public class BoxBattleContent : MonoBehaviour
{
	public int stage_id = 1;
	public string enemy_code = string.Empty;
	public string enemy_name = string.Empty;
	public string enemy_name_en = string.Empty;
	public string enemy_message = string.Empty;
	public string enemy_message_en = string.Empty;

	void Awake ()
	{
	}

	void Start ()
	{
	}

	public void RefreshParams()
	{
		// On non-Japanese systems the English fields overwrite the Japanese ones, so any later
		// call also shows the English text.
		if (Application.systemLanguage != SystemLanguage.Japanese)
		{
			enemy_name = enemy_name_en;
			enemy_message = enemy_message_en;
		}

		// Text
		Text textTitle = transform.Find("TextTitle").GetComponent<Text>();
		// D3 zero-pads to three digits, so stage_id 7 gives "[007] " before the name.
		textTitle.text = "[" + stage_id.ToString("D3") + "] " + enemy_name;
		Text textMessage = transform.Find("TextMessage").GetComponent<Text>();
		textMessage.text = enemy_message;


		// Image
		string enemyPath = "Prefabs/Enemy/" + enemy_code;
		GameObject enemyPrefab = (GameObject)Resources.Load(enemyPath);
		if (enemyPrefab) {
			// A temporary instance is created only to read its SpriteRenderer's sprite and is then
			// destroyed. If the prefab is missing, the image stays unchanged.
			GameObject enemyGo = Instantiate(enemyPrefab);
			SpriteRenderer enemySr = enemyGo.GetComponent<SpriteRenderer>();

			Image imageEnemy = transform.Find("ImageEnemy").GetComponent<Image>();
			imageEnemy.sprite = enemySr.sprite;
			Destroy(enemyGo);
		}
	}
}
