/*
 * Opens the studio web site when clicked.
 */
using UnityEngine;

public class ButtonOtherSite : MonoBehaviour {

	public void OnClick() {
		Application.OpenURL("http://www.studio-site.example/");
	}
}
