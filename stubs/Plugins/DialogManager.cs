// Stand-in for the native dialog plug-in: prints the message with its button label and answers the
// callback as if the player pressed it.
using System;

public class DialogManager {
	private static readonly DialogManager instance = new DialogManager();
	private string labelClose = string.Empty;

	public static DialogManager Instance { get { return instance; } }

	public void SetLabel(string decide, string cancel, string close) {
		labelClose = close;
	}

	public void ShowSubmitDialog(string message, Action<bool> del) {
		Console.WriteLine("[dialog] " + message + " [" + labelClose + "]");
		del(true);
	}
}
