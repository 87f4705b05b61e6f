/*
 * Fills a static dictionary from the strings asset on the first read of translate, then returns
 * that same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts, read once from Resources/strings.txt ("key=value" lines, # for comments).
/// </summary>
public static class TextManager
{
	private static Dictionary<string, string> strings = null;

	public static Dictionary<string, string> translate
	{
		get
		{
			if (strings == null)
				load();
			return strings;
		}
	}

	static void load()
	{
		strings = new Dictionary<string, string>();

		TextAsset asset = (TextAsset)Resources.Load("strings", typeof(TextAsset));
		if (asset == null)
		{
			Debug.LogError("NO STRINGS !!!!");
			// The empty dictionary stays set, so later reads return it without loading again.
			return;
		}

		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			// An '=' at index 0 means an empty key, so such lines are skipped.
			if (line.StartsWith("#") || eq <= 0)
				continue;
			// Only the key is trimmed; a repeated key keeps its last value, e.g. "a=1" then "a=2"
			// leaves "2".
			strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
		}
	}
}
