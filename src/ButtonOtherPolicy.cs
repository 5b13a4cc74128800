/*
 * Opens the policy web page when clicked.
 */
using UnityEngine;

public class ButtonOtherPolicy : MonoBehaviour {

	public void OnClick() {
		Application.OpenURL("https://www.studio-site.example/page/policy/");
	}
}
