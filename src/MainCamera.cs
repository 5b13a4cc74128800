/*
 * Enlarges the orthographic camera size on screens narrower than 9:16 so the width fits; wider
 * screens keep their size.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
	// カメラサイズの補正を行う
	void Awake () {
		float targetAspect = 9.0f / 16.0f;
		float windowAspect = (float)Screen.width / Screen.height;
		float scale = windowAspect / targetAspect;
		
		if (targetAspect >= windowAspect) {
			scale = windowAspect / targetAspect;
		}else{
			scale = 1f;
		}
		
		Camera camera = Camera.main;
		camera.orthographicSize *= 1.0f/scale;
	}
}
