using UnityEngine;
using UnityEngine.UI;

public class TextLang : MonoBehaviour {
	public string text_en = string.Empty;

	// Use this for initialization
	void Start () {
		// set title
		Text txt = this.gameObject.GetComponent<Text>();
		// Any non-Japanese system language shows text_en. Otherwise the Text keeps its own
		// content.
		if( Application.systemLanguage != SystemLanguage.Japanese ) {
			txt.text = text_en;
		}
	}
}
