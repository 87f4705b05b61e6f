/*
 * Walks the game's menus with typed lines and checks the printed screen, where labels appear as
 * "Name: text" and effects as lines starting with "* ". Restarts on the same data folder check
 * which switches, sign-in state and ratings are kept in the prefs. A few tests set prefs directly
 * or count handlers on a private static event through reflection, to reach state the screens do
 * not print.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home panels, the pause menu and the good-job screen, played through the typed lines.
/// </summary>
public class ScreenTests
{
	/// <summary>
	/// The title label that marks the home screen in the printed output.
	/// </summary>
	const string Home = "Title: Quiz Culture";

	[Fact]
	public void PauseOpensFromButtonBackKeyAndBackgroundThenResumesRetriesAndQuits()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "Culture");
		// The pause button, the back key and the app going to the background each open the pause
		// menu, and each time it is closed by Resume.
		foreach (string open in new[] { "ButtonPause", "back", "pause" })
		{
			Assert.Contains("PauseCategory: Culture", Play.Do(open));
			Assert.DoesNotContain("LabelPause", Play.Do("ButtonResume"));
		}
		// the app going to the background again does not close an open pause
		Play.Do("ButtonPause");
		Assert.Contains("LabelPause", Play.Do("pause"));

		// After one good answer and Next, retry reloads the game scene. Unity's == null shows the
		// old MainManager was destroyed, and the score is back to 1/3.
		Play.Do("ButtonResume", Play.Answers()[0].name, "ButtonNext", "ButtonPause");
		MainManager first = MainManager.Instance;
		string retry = Play.Do("ButtonPauseRetry");
		Assert.True(first == null);
		Assert.Contains("LabelScore: 1/3", retry);
		Assert.DoesNotContain("LabelPause", retry);
		Assert.Contains(Home, Play.Do("ButtonPause", "ButtonBackHome"));
	}

	[Fact]
	public void GoodJobRetryStartsANewSeriesAndFinishOrBackGoHome()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "Culture");
		Assert.Contains("GJGoodAnswersResult: 3/3", Play.PlaySeries());
		string retry = Play.Do("ButtonGJRetry");
		Assert.Contains("LabelCategory: Culture", retry);
		Assert.Contains("LabelScore: 1/3", retry);
		Assert.DoesNotContain("LabelGoodJob", retry);
		Play.PlaySeries();
		Assert.Contains(Home, Play.Do("ButtonFinished"));
		Play.StartSeries("TabEasy", "Culture");
		Play.PlaySeries();
		Assert.Contains(Home, Play.Do("back"));
	}

	[Fact]
	public void SettingsSwitchesAreKeptAcrossRunsWithVersionAndPrivacy()
	{
		string data = Play.Start();
		Assert.Contains("LabelVersion: v " + PluginScript.Instance.versionCode, Play.Do("ButtonSettings"));
		// Switching music off prints a stop report. Switching sound off prints no click because
		// the click is already muted.
		Assert.Contains("* stops music_home", Play.Do("ButtonMusic"));
		// switching the sound off is silent, switching it on plays the click
		Assert.DoesNotContain("* plays", Play.Do("ButtonSound"));
		Assert.Contains("* privacy page", Play.Do("ButtonPrivacy"));

		// After a restart both switches stay off: the buttons are grey, the music icon uses its
		// off sprite, and turning them back on plays music and the click again.
		Play.Start(data);
		Assert.False(SoundManager.Instance.pref_music.val);
		Assert.False(SoundManager.Instance.pref_sound.val);
		Assert.False(AudioManager.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.DoesNotContain("* plays", Play.Do("ButtonSettings"));
		Assert.Equal(Color.grey, Play.Get<Image>("ButtonMusic").color);
		Assert.Equal(Color.grey, Play.Get<Image>("ButtonSound").color);
		Assert.Same(Play.Get<ButtonGame>("ButtonMusic").spriteOFF, Play.Get<Image>("ButtonMusicIcon").sprite);
		Assert.Contains("* plays music_home", Play.Do("ButtonMusic"));
		Assert.Contains("* plays menu", Play.Do("ButtonSound"));
		Assert.NotEqual(Color.grey, Play.Get<Image>("ButtonSound").color);
	}

	[Fact]
	public void StatsShowTheGraphTheRecordsTableAndFriends()
	{
		Play.Start();
		// Before any game every records cell and the rating read N/A.
		string empty = Play.Do("ButtonPlay", "ButtonStats", "TabArray");
		Assert.Contains("Stat1-1: N/A", empty);
		Assert.Contains("Stat6-3: N/A", empty);
		Assert.Contains("Appreciation: N/A", empty);

		// one Sport question, then a whole Culture series (3 of its 9 questions)
		Play.Do("back", "back");
		Play.StartSeries("TabEasy", "Sport");
		Play.Do(Play.Answers()[0].name, "ButtonPause", "ButtonBackHome");
		Play.StartSeries("TabEasy", "Culture");
		Play.PlaySeries();
		Play.Do("ButtonFinished");

		string graph = Play.Do("ButtonPlay", "ButtonStats");
		Assert.Contains("GraphLabel(Clone): Sport", graph);
		// Each bar is the share of a category's validated questions on a 300-unit scale: Culture's
		// 3 of its 9 give 100, and Sport's single answer gives 100/3.
		float[] heights = { 100, 0, 0, 0, 0, 100f / 3 };	// Culture ... Sport, of a 300 high bar
		for (int i = 0; i < 6; i++)
			Assert.Equal(heights[i], Play.Get<RectTransform>("bar" + i).sizeDelta.y, 3);
		// There are six bars, bar0 to bar5.
		Assert.Null(Driver.Find("bar6"));

		string table = Play.Do("TabArray");
		foreach (string cell in new[] { "Stat1-1: 3", "Stat1-2: 3", "Stat1-3: 3", "Stat2-3: 4", "Stat4-3: 3",
			"Stat5-3: N/A", "Stat6-1: Culture", "Stat6-3: Culture", "Stat7-2: Sport", "Stat7-3: Sport", "Appreciation: Débutant" })
			Assert.Contains(cell, table);

		string friends = Play.Do("TabFriends");
		// The friends tab shows its empty label and hides the records table.
		Assert.Contains("FriendsEmpty: ", friends);
		Assert.DoesNotContain("Stat1-1", friends);
	}

	[Theory]
	[InlineData(0, "Cancre")]
	[InlineData(26, "Élève")]
	[InlineData(27, "Bon élève")]
	[InlineData(53, "Savant")]
	[InlineData(54, "Génie")]
	public void HomeRatingFollowsTheShareOfValidatedQuestions(int validated, string rating)
	{
		Play.Start();
		// Bands over 54 questions: 26 is 48.1 % (Élève), 27 is 50 % (Bon élève), 53 is 98.1 %
		// (Savant) and 54 is 100 % (Génie). One played question keeps the rating from showing N/A.
		Assert.Equal(54, Prefs.numTotalQuestions);
		Prefs.Instance.pref_GnbPlayed.val = 1;
		Prefs.Instance.pref_numQuestionValidate.val = validated;
		// Removes carriage returns so the "\n" after the rating matches on every platform.
		Assert.Contains("Appreciation: " + rating + "\n", Play.Do("ButtonPlay", "ButtonStats", "TabArray").Replace("\r", ""));
	}

	[Fact]
	public void HomeServiceButtonsReachTheirServices()
	{
		Play.Start();
		Assert.Contains("* more games", Play.Do("ButtonMoreGames"));
		Assert.Contains("* facebook page", Play.Do("ButtonFacebook"));
		Assert.Contains("* share \"Je joue à Quiz Culture, viens tester ta culture générale ! " + PluginScript.Instance.googlshare + "\"",
			Play.Do("ButtonShare"));
		Assert.Contains("* opens URL " + PluginScript.Instance.newsletterURl, Play.Do("ButtonNewsletters"));
		Assert.Contains("* other games", Play.Do("back", "ButtonOtherGames"));
	}

	[Fact]
	public void GameServicesPageFollowsTheSignIn()
	{
		string data = Play.Start();
		Assert.True(PluginScript.Instance.isSignedIn());	// the first launch signs in
		Assert.Contains("ButtonGSConnect: Se déconnecter", Play.Do("ButtonGameServices"));
		Assert.Contains("* achievements", Play.Do("ButtonAchievements"));
		Assert.Contains("* leaderboards", Play.Do("ButtonLeaderboard"));
		// Signing out grays out achievements and leaderboards: their clicks are refused and print
		// no service report.
		Assert.Contains("ButtonGSConnect: Se connecter", Play.Do("ButtonGSConnect"));
		string off = Play.Do("ButtonAchievements", "ButtonLeaderboard");
		Assert.Contains("ButtonAchievements can't be clicked now", off);
		Assert.DoesNotContain("* achievements", off);
		Assert.DoesNotContain("* leaderboards", off);
		Assert.DoesNotContain("LabelGameServices", Play.Do("ButtonCloseGS"));
		Assert.Contains("LabelGameServices", Play.Do("ButtonGameServices"));
		// Back closes the game services panel without opening the quit dialog.
		string back = Play.Do("back");
		Assert.DoesNotContain("LabelGameServices", back);
		Assert.DoesNotContain("LabelQuit", back);

		// the home buttons' sign-in handlers go with them when the scene is left
		int handlers = SignInHandlers();
		Play.StartSeries("TabEasy", "Culture");
		Play.Do("ButtonPause", "ButtonBackHome", "ButtonGameServices");
		Assert.Equal(handlers, SignInHandlers());

		Play.Start(data);
		// The sign-out is kept, so this restart is not signed in.
		Assert.False(PluginScript.Instance.isSignedIn());
		Assert.Contains("ButtonGSConnect: Se connecter", Play.Do("ButtonGameServices"));
		Assert.Contains("ButtonGSConnect: Se déconnecter", Play.Do("ButtonGSConnect"));
	}

	static int SignInHandlers()
	{
		// Reads the private static delegate field and counts its subscribed handlers.
		var field = typeof(CollectionEventManager).GetField("eventGameServices_onSignInSucceeded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		return ((System.Delegate)field.GetValue(null)).GetInvocationList().Length;
	}

	[Fact]
	public void BackOnHomeAsksToQuitNoReturnsYesQuits()
	{
		Play.Start();
		// Back on home opens the quit dialog, No closes it, a second back reopens it and a third
		// closes it. Only Yes requests the quit.
		Assert.Contains("LabelQuit: Veux-tu vraiment quitter ?", Play.Do("back"));
		Assert.Contains(Home, Play.Do("ButtonQuitNo"));
		Play.Do("back");
		Assert.Contains(Home, Play.Do("back"));
		Assert.False(Engine.QuitRequested);
		Assert.Contains("* quit", Play.Do("back", "ButtonQuitYes"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BackGoesFromCategoriesAndSettingsHomeAndFromStatsToCategories()
	{
		Play.Start();
		Play.Do("ButtonPlay");
		Assert.Contains(Home, Play.Do("back"));
		Play.Do("ButtonSettings");
		Assert.Contains(Home, Play.Do("ButtonBackSettings"));
		Play.Do("ButtonPlay", "ButtonStats");
		// Back from stats lands on the categories, not home, and the stats tabs are gone.
		string cats = Play.Do("back");
		Assert.Contains("Category: Aléatoire", cats);
		Assert.DoesNotContain("TabGraph", cats);
		Assert.Contains(Home, Play.Do("ButtonBackCategories"));
	}
}
