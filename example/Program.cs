// The start: does the engine's part for the game's scripts. It builds each scene in code (Scenes.cs), runs one second of
// frames after start-up, then one second for every line read from standard input (the line names the keys pressed, e.g. "Return" or "UpArrow"; an empty
// line presses nothing), then prints the screen: every Text that can be seen. It ends when input ends or the game quits.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static int Main(string[] args) {
		Engine.SceneBuilder = Scenes.Build;
		Engine.Start(args.Length > 0 ? args[0] : Scenes.LOADER);
		Engine.Run(1f);	// the start-up second, before anyone can press a key
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			foreach (string key in line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (Enum.TryParse(key, true, out KeyCode code))
					Engine.Press(code);
				else
					Console.Error.WriteLine("Unknown key: " + key);
			}
			Engine.Run(1f);
			Console.WriteLine("==== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (string text in Screen())
				Console.WriteLine(text);
		}
		return 0;
	}

	// Every active Text whose alpha, with its canvas groups', is above zero, in hierarchy order.
	public static List<string> Screen() {
		var texts = new List<string>();
		foreach (GameObject go in Engine.SceneObjects)
			if (go.transform.parent == null)
				CollectTexts(go.transform, 1f, texts);
		return texts;
	}

	private static void CollectTexts(Transform t, float alpha, List<string> texts) {
		if (!t.gameObject.activeSelf)
			return;
		CanvasGroup group = t.GetComponent<CanvasGroup>();
		if (group != null)
			alpha *= group.alpha;
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled && alpha * text.color.a > 0f && !string.IsNullOrEmpty(text.text))
			texts.Add(text.text);
		for (int i = 0; i < t.childCount; i++)
			CollectTexts(t.GetChild(i), alpha, texts);
	}
}
