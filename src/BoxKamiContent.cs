/*
 * Sets a kami board's title and message text when RefreshParams is called, after the public fields
 * are filled in. The title is prefixed with the stage number padded to three digits, and on
 * non-Japanese systems the English fields replace the Japanese ones first. TextTitle and
 * TextMessage are found by name under this object.
 */
using UnityEngine;
using UnityEngine.UI;

// 同梱されてるStageデータを編集するスクリプトです
// 取扱注意です。

// データセットして、最後にRefreshParams呼ばないと反映されません
// セーブデータ消して、再起動すると反映されます

// 大変使ってみたいという方だけお使いください
public class BoxKamiContent : MonoBehaviour
{
	public int stage_id = 1;
    public string kami_code = string.Empty;
    public string title = string.Empty;
    public string title_en = string.Empty;
	public string message = string.Empty;
	public string message_en = string.Empty;

	void Awake ()
	{
	}

	public void RefreshParams()
	{
		if (Application.systemLanguage != SystemLanguage.Japanese)
		{
			title = title_en;
			message = message_en;
		}

		// Text
		Text textTitle = transform.Find("TextTitle").GetComponent<Text>();
		textTitle.text = "[" + stage_id.ToString("D3") + "] " + title;
		Text textMessage = transform.Find("TextMessage").GetComponent<Text>();
		textMessage.text = message;
	}
}
