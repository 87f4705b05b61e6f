using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed input: one line clicks a button (by its name or the text on it), presses a key, sends the
/// app to the background or waits; then the screen is printed.
/// </summary>
public static class Driver
{
	static List<string> heard = new List<string>();
	static bool listening;

	/// <summary>
	/// Runs one line and returns what it printed: what the stand-ins reported meanwhile ("* ..."),
	/// then every visible Text as "Name: text".
	/// </summary>
	public static string Do(string line)
	{
		if (!listening)
		{
			Engine.Reported += m => heard.Add(m);
			listening = true;
		}
		heard.Clear();
		line = line.Trim();
		string said = null;
		float seconds;

		if (line == "back")
			Engine.PressKey(KeyCode.Escape);
		else if (line.StartsWith("key "))
		{
			try { Engine.PressKey(line.Substring(4).Trim()); }
			catch (System.ArgumentException) { said = "no such key: " + line.Substring(4).Trim(); }
		}
		else if (line == "pause" || line == "resume")
			Engine.SetApplicationPause(line == "pause");
		else if (line.StartsWith("wait "))
		{
			if (float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				Engine.Run(seconds);
			else
				said = "wait how long? (wait 2)";
		}
		else if (line != "")
		{
			GameObject go = Clickable(line);
			if (go == null)
				said = "no such button: " + line;
			else if (!Engine.Click(go))
				said = go.name + " can't be clicked now";
		}
		if (said == null && !line.StartsWith("wait "))
			Settle();

		StringBuilder sb = new StringBuilder();
		if (said != null)
			sb.AppendLine(said);
		foreach (string m in heard)
			sb.AppendLine("* " + m);
		if (said == null)
			foreach (string t in Texts())
				sb.AppendLine(t);
		return sb.ToString();
	}

	// The transitions: at least 1.5 s, then while clicks are held off (at most 10 s more).
	static void Settle()
	{
		Engine.Run(1.5f);
		for (int i = 0; i < 300 && Prefs.isWaitingForEvent && !Engine.QuitRequested; i++)
			Engine.Step();
	}

	/// <summary>The active object of that name, or null.</summary>
	public static GameObject Find(string name)
	{
		foreach (GameObject go in Engine.AllObjects)
			if (go.name == name && go.activeInHierarchy)
				return go;
		return null;
	}

	/// <summary>Every visible Text as "Name: text", in creation order.</summary>
	public static List<string> Texts()
	{
		List<string> texts = new List<string>();
		foreach (GameObject go in Engine.AllObjects)
		{
			Text t = go.GetComponent<Text>();
			if (t != null && t.enabled && go.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				texts.Add(go.name + ": " + t.text);
		}
		return texts;
	}

	// An active button of that name, else the button that shows that text (on itself or a child).
	static GameObject Clickable(string line)
	{
		foreach (GameObject go in Engine.AllObjects)
			if (go.name == line && go.activeInHierarchy && go.GetComponent<Button>() != null)
				return go;
		foreach (GameObject go in Engine.AllObjects)
		{
			Text t = go.GetComponent<Text>();
			if (t == null || !t.enabled || !go.activeInHierarchy || t.text != line)
				continue;
			if (go.GetComponent<Button>() != null)
				return go;
			Transform parent = go.transform.parent;
			if (parent != null && parent.GetComponent<Button>() != null)
				return parent.gameObject;
		}
		return null;
	}
}
