// Stand-in for Unity's UI module (Text, Image, Button) and its ads module (Advertisement): the
// video is always ready, is "played" as a printed line and reports Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public struct ColorBlock {
		public Color normalColor;
		public Color highlightedColor;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white };
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	// The listeners of a button, named in its view.
	public class ButtonClickedEvent {
		private readonly List<Action> listeners = new List<Action>();

		public ButtonClickedEvent() {
		}

		internal ButtonClickedEvent(string target, Dictionary<string, GameObject> byPath, GameObject self) {
			listeners.Add(EngineHost.Listener(target, byPath, self));
		}

		public void Invoke() {
			listeners.ForEach(l => l());
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show(string placementId, ShowOptions options) {
			Console.WriteLine("[ad] " + placementId + " played to the end");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
