using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, each time on a data folder of its own, and plays it with
/// the example's typed lines.
/// </summary>
static class Play
{
	public static string DataPath;

	/// <summary>A first run on a new data folder (or a restart on the given one).</summary>
	public static string Start(string dataPath = null)
	{
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "quiz-tests", Guid.NewGuid().ToString("N"));
		Scenes.Boot(DataPath);
		Driver.Do("");
		return DataPath;
	}

	/// <summary>Runs the lines one after the other and returns all that they printed.</summary>
	public static string Do(params string[] lines)
	{
		return string.Concat(lines.Select(Driver.Do));
	}

	public static T Get<T>(string name) where T : Component
	{
		GameObject go = Driver.Find(name);
		Assert.True(go != null, name + " is not shown");
		return go.GetComponent<T>();
	}

	/// <summary>The answer buttons that are shown, the good one first.</summary>
	public static List<QuizzButton> Answers()
	{
		return Enumerable.Range(1, 6).Select(i => Driver.Find("Answer" + i)).Where(go => go != null)
			.Select(go => go.GetComponent<QuizzButton>()).OrderBy(b => b.isGoodAnswer ? 0 : 1).ToList();
	}

	/// <summary>From home: the categories, the difficulty tab, then the category (by its label).</summary>
	public static string StartSeries(string tab, string category)
	{
		return Do("ButtonPlay", tab, category);
	}

	/// <summary>Answers every question of the series right, up to the good-job screen.</summary>
	public static string PlaySeries()
	{
		string said = "";
		while (Driver.Find("ButtonNext") != null || Driver.Find("Answer1") != null)
		{
			if (Driver.Find("ButtonNext") == null)
				said += Do(Answers()[0].name);
			said += Do("ButtonNext");
		}
		return said;
	}
}
