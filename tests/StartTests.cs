using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunCopiesTheQuizDataAndShowsHome()
	{
		string data = Play.Start();
		Assert.True(File.Exists(Path.Combine(data, "db11.box")));
		Assert.Equal(1, Prefs.Instance.pref_numberLaunch.val);
		string cats = Play.Do("ButtonPlay");
		Assert.Contains("Category: Aléatoire", cats);
	}
}
