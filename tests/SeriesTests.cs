/*
 * Plays question series through the game scene and checks how questions are drawn, how answers are
 * scored, and the records, counters and rate prompts kept in Prefs. Some tests skip the screens
 * and set MainManager fields before calling createQuizzList or updateScore directly. Restart boots
 * again on the same data folder and runs a frame, so launch-time work such as the rate prompt and
 * the month and year resets has run. Within fails a test whose draw or series does not finish in
 * time instead of letting it hang.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SeriesTests
{
	[Fact]
	public void DifficultyTabAndCategoryStartThatCategorysSeriesAtThatLevelThroughTheLoadingScene()
	{
		Play.Start();
		Play.Do("ButtonPlay");
		// The categories screen opens on the random tab with a level already drawn from 1 to 3.
		Assert.Equal(0, GlobalManager.Instance.selectedDif); // random tab by default
		Assert.InRange(GlobalManager.Instance.quizzLevel, 1, 3);
		Play.Do("TabMedium");
		// Clicks through the frames instead of using StartSeries, so the test fails if the loading
		// scene never appears.
		ClickThroughLoading("France");
		string shown = Play.Do("");
		Assert.Contains("LabelCategory: France", shown);
		Assert.Contains("LabelScore: 1/3", shown);
		// The series is exactly the level-2 questions of category 1, compared by sorted ID.
		var expected = DBManager.Instance.getQuizzFullList<DBQuizz>().Where(q => q.CategoryID == 1 && q.QuizzLevel == 2);
		Assert.Equal(expected.Select(q => q.QuizzID).OrderBy(i => i), Series().Select(q => q.QuizzID).OrderBy(i => i));
	}

	[Fact]
	public void RandomButtonPlaysEighteenQuestionsOfSeveralPlayableCategoriesNoneTwice()
	{
		Play.Start();
		// Bounded in time because the random draw repeats until it has enough distinct questions.
		string shown = Within(30, () => Play.StartSeries("TabRandom", "Aléatoire"));
		Assert.Contains("LabelScore: 1/18", shown);
		List<Quizz> series = Series();
		Assert.Equal(18, series.Count);
		Assert.Equal(18, series.Select(q => q.QuizzID).Distinct().Count());
		Assert.True(series.Select(q => q.CategoryID).Distinct().Count() > 1);
		// Every drawn question belongs to a category listed in catIDvalidate.
		Assert.All(series, q => Assert.Contains(q.CategoryID, Prefs.Instance.catIDvalidate));
		string end = Within(60, Play.PlaySeries);
		Assert.Contains("GJCategory: Aléatoire", end);
		Assert.Contains("GJGoodAnswersResult: 18/18", end);
	}

	[Fact]
	public void AnsweringShowsGoodAndBadAnswersAndTheScore()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "France");
		List<QuizzButton> a = Play.Answers();
		string good = Play.Do(a[0].name);
		Assert.Contains("LabelGood: Bonne réponse !", good);
		Assert.Contains("ButtonNext: Suivant", good);
		Assert.Equal(new Color(0, 1, 0), a[0].GetComponent<Image>().color);
		// This pref starts at -1, so the first good answer moves it to 1.
		Assert.Equal(1, Prefs.Instance.pref_GgoodAnswers.val);
		Assert.Contains("LabelScore: 2/3", Play.Do("ButtonNext"));
		a = Play.Answers();
		string bad = Play.Do(a[1].name);
		Assert.Contains("LabelBad: Mauvaise réponse…", bad);
		// A bad answer offers no Next; the player has to answer again.
		Assert.DoesNotContain("ButtonNext", bad);
		Assert.Equal(new Color(1, 0, 0), a[1].GetComponent<Image>().color);
		// Still shown 1.9 s after the click and gone 0.2 s later.
		Assert.Contains("LabelBad", Play.Do("wait 0.4")); // 1.9 s after the click
		Assert.DoesNotContain("LabelBad", Play.Do("wait 0.2"));
		Assert.Contains("LabelGood: Bonne réponse !", Play.Do(a[0].name));
		string pause = Play.Do("ButtonPause");
		Assert.Contains("PauseCategory: France", pause);
		// The pause menu shows the question number in its own "Question n/m" form.
		Assert.Contains("PauseScore: Question 2/3", pause);
	}

	[Fact]
	public void EndOfSeriesShowsTheGoodJobScreenAndSavesResultRecordsAndCounters()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "France");
		for (int i = 0; i < 2; i++)
			Play.Do(Play.Answers()[0].name, "ButtonNext");
		List<QuizzButton> a = Play.Answers();
		// The last question is answered wrong and then right, so the series ends at 2 of 3.
		string end = Play.Do(a[1].name, a[0].name, "ButtonNext"); // the last one at the second try
		foreach (string line in new[] { "GJCategory: France", "GJGoodAnswersResult: 2/3", "GJConsecutiveResult: 2",
			"GJAppreciationResult: Élève brillant", "GJBestAppreciation: Meilleure appréciation : Élève brillant" })
			Assert.Contains(line, end);
		DBQuizzResult r = DBStatsManager.Instance.getQuizzResultStats<DBQuizzResult>(-1, -1).Single();
		// One result row: category 1 at level 1, 3 questions, 2 good and 1 bad.
		Assert.Equal((1, 1, 3, 2, 1), (r.CategoryID, r.QuizzLevel, r.QuizzTotalCount, r.QuizzGoodCount, r.QuizzBadCount));
		var used = DBManager.Instance.getQuizzFullList<DBQuizz>().Select(q => DBStatsManager.Instance.getQuizzUsedItemFromID<DBQuizzUsedItem>(q.QuizzID)).Where(u => u != null);
		// Three used-question rows, each used once, with 2 good and 1 bad answers in total.
		Assert.Equal((3, 3, 2, 1), (used.Count(), used.Sum(u => u.UsedCount), used.Sum(u => u.GoodAnswerCount), used.Sum(u => u.BadAnswerCount)));
		Prefs p = Prefs.Instance;
		Assert.Equal((1, 1, 1, 1), (p.pref_finishedGames.val, p.pref_numberGame.val, p.pref_GnumSerieValidate.val, p.pref_MnumSerieValidate.val));
		// 2 of 3 is 66.7 %, which gives rating 5 (Élève brillant) at level 1. The worst series
		// stays -1 after this first series.
		Assert.Equal((2, -1, 2, 5), (p.pref_GbestSerie.val, p.pref_GworstSerie.val, p.pref_GconsecutiveAnswers.val, p.pref_bestAppreciations[1]));
		Assert.Equal(3, p.pref_questionCatValidate[p.catID[0]]);
	}

	[Fact]
	public void AskForRateEveryFifthLaunchAndEveryFifthGame()
	{
		string data = Play.Start();
		// Launches 2 to 4 show no prompt. The fifth launch shows it, and Yes sends the rate
		// request.
		for (int launch = 2; launch <= 4; launch++)
			Assert.DoesNotContain("LabelAsk4Rate", Restart(data));
		Assert.Contains("LabelAsk4Rate: Tu aimes Quiz Culture ?", Restart(data));
		string yes = Play.Do("ButtonRateYes");
		Assert.Contains("* rate", yes);
		Assert.DoesNotContain("LabelAsk4Rate", yes);

		Play.StartSeries("TabEasy", "France");
		// Each retried series is another game. The prompt appears on the good-job screen of game
		// numGameForA4R, and No leaves that screen in place.
		for (int game = 1; game < Prefs.numGameForA4R; game++)
			Assert.DoesNotContain("LabelAsk4Rate", Play.PlaySeries() + Play.Do("ButtonGJRetry"));
		Assert.Contains("LabelAsk4Rate: Tu aimes Quiz Culture ?", Play.PlaySeries());
		string no = Play.Do("ButtonRateNo");
		Assert.DoesNotContain("* rate", no);
		Assert.DoesNotContain("LabelAsk4Rate", no);
		Assert.Contains("GJCategory: France", no);

		// Going home counts as launch 6, the restarts make 7 to 9, and launch 10 prompts again.
		Play.Do("ButtonFinished"); // home again: launch 6
		for (int launch = 7; launch < 10; launch++)
			Restart(data);
		Assert.Contains("LabelAsk4Rate", Restart(data));
		// Back closes the prompt without opening the quit dialog.
		string back = Play.Do("back");
		Assert.DoesNotContain("LabelAsk4Rate", back);
		Assert.DoesNotContain("LabelQuit", back);
	}

	[Fact]
	public void SeriesDrawTakesEachQuestionOfTheCategoryAndLevelOrDistinctOnesAcrossCategories()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "France");
		MainManager mm = MainManager.Instance;
		for (int level = 1; level <= 3; level++)
		{
			int total = 0;
			foreach (int cat in Prefs.Instance.catIDvalidate)
			{
				// A fresh list for each draw so createQuizzList adds to an empty series.
				mm.quizzList = new List<Quizz>();
				mm.createQuizzList(cat, level);
				int count = DBManager.Instance.getCategoryCount(cat, level);
				total += count;
				Assert.Equal(count, mm.quizzList.Select(q => q.QuizzID).Distinct().Count());
				Assert.All(mm.quizzList, q => Assert.Equal((cat, level), (q.CategoryID, q.QuizzLevel)));
			}
			mm.quizzList = new List<Quizz>();
			Within(30, () => { mm.createQuizzList(-1, level); return ""; });
			// The random draw (-1) takes distinct questions from the playable categories at that
			// level, up to 20.
			Assert.Equal(Math.Min(20, total), mm.quizzList.Select(q => q.QuizzID).Distinct().Count());
			Assert.True(mm.quizzList.Select(q => q.CategoryID).Distinct().Count() > 1);
			Assert.All(mm.quizzList, q => Assert.True(Prefs.Instance.catIDvalidate.Contains(q.CategoryID) && q.QuizzLevel == level));
		}
	}

	[Fact]
	public void AGoodAnswerCountsOnlyAtTheFirstTry()
	{
		Play.Start();
		Play.StartSeries("TabRandom", "Aléatoire");
		MainManager mm = MainManager.Instance;
		Prefs p = Prefs.Instance;
		// -1 is the value before any answer has been recorded.
		Assert.Equal((-1, -1, -1), (p.pref_MgoodAnswers.val, p.pref_YgoodAnswers.val, p.pref_GgoodAnswers.val));
		int first = mm.currentQuizz.QuizzID;
		Play.Do(Play.Answers()[0].name);
		Assert.Equal((1, 0, 1, 1), (mm.GoodAnswerCount, mm.BadAnswerCount, mm.combo, mm.bestCombo));
		Assert.Equal((1, 1, 1), (p.pref_MgoodAnswers.val, p.pref_YgoodAnswers.val, p.pref_GgoodAnswers.val));
		Assert.Equal(1, DBStatsManager.Instance.getQuizzUsedItemFromID<DBQuizzUsedItem>(first).GoodAnswerCount);

		Play.Do("ButtonNext");
		Play.Do(Play.Answers()[0].name, "ButtonNext");
		int third = mm.currentQuizz.QuizzID;
		List<QuizzButton> a = Play.Answers();
		// Wrong then right on the third question: it does not add a good answer, the combo drops
		// to 0, and its used row records one bad answer. Its pref_questionValidate entry, indexed
		// by ID minus 1, is still 1.
		Play.Do(a[1].name, a[0].name);
		Assert.Equal((2, 1, 0, 2), (mm.GoodAnswerCount, mm.BadAnswerCount, mm.combo, mm.bestCombo));
		Assert.Equal((2, 2, 2, 2), (p.pref_GgoodAnswers.val, p.pref_numQuestionValidate.val, p.pref_GconsecutiveAnswers.val, p.pref_MconsecutiveAnswers.val));
		DBQuizzUsedItem used = DBStatsManager.Instance.getQuizzUsedItemFromID<DBQuizzUsedItem>(third);
		Assert.Equal((1, 0, 1), (used.UsedCount, used.GoodAnswerCount, used.BadAnswerCount));
		Assert.Equal(1, p.pref_questionValidate[third - 1]);

		Play.Do("ButtonNext");
		Play.Do(Play.Answers()[0].name);
		Assert.Equal((3, 1, 1, 2), (mm.GoodAnswerCount, mm.BadAnswerCount, mm.combo, mm.bestCombo));
		// GnbPlayed is 4 after four answered questions, and the good answer made on the first try
		// counts again.
		Assert.Equal((4, 3, 2), (p.pref_GnbPlayed.val, p.pref_GgoodAnswers.val, p.pref_GconsecutiveAnswers.val));
	}

	[Fact]
	public void ANewMonthOrYearStartsItsRecordsAgain()
	{
		string data = Play.Start();
		Play.StartSeries("TabEasy", "France");
		Play.PlaySeries();
		Prefs p = Prefs.Instance;
		int pos = p.catID[0];
		// Month % 12 + 1 is always a different month (December, 12, becomes 1), so the restart
		// sees a new month.
		PlayerPrefs.SetInt("pref_recordsMonth", DateTime.Now.Month % 12 + 1);
		Restart(data);
		// The month records go back to -1 or 0, while the year and global records keep the series'
		// 3.
		Assert.Equal((-1, -1, -1, 0, 0), (p.pref_MbestSerie.val, p.pref_MgoodAnswers.val, p.pref_MconsecutiveAnswers.val, p.pref_MnumSerieValidate.val, p.pref_MquestionCatValidate[pos]));
		Assert.Equal((3, 3, 3, 1, 3), (p.pref_YbestSerie.val, p.pref_YgoodAnswers.val, p.pref_YconsecutiveAnswers.val, p.pref_YnumSerieValidate.val, p.pref_YquestionCatValidate[pos]));
		Assert.Equal((3, 3, 3, 3), (p.pref_GbestSerie.val, p.pref_GgoodAnswers.val, p.pref_GconsecutiveAnswers.val, p.pref_questionCatValidate[pos]));

		Play.StartSeries("TabEasy", "France");
		Play.PlaySeries();
		Restart(data); // the same month: kept
		Assert.Equal((3, 3, 1), (p.pref_MbestSerie.val, p.pref_MgoodAnswers.val, p.pref_MnumSerieValidate.val));

		// A stored year one behind resets both the year and the month records. The global total
		// reaches 6 good answers over two series.
		PlayerPrefs.SetInt("pref_recordsYear", DateTime.Now.Year - 1);
		Restart(data);
		Assert.Equal((-1, -1, 0, 0), (p.pref_YbestSerie.val, p.pref_YgoodAnswers.val, p.pref_YnumSerieValidate.val, p.pref_YquestionCatValidate[pos]));
		Assert.Equal((-1, -1, 0), (p.pref_MbestSerie.val, p.pref_MgoodAnswers.val, p.pref_MnumSerieValidate.val));
		Assert.Equal((3, 6, 2), (p.pref_GbestSerie.val, p.pref_GgoodAnswers.val, p.pref_GnumSerieValidate.val));

		// the month's and year's best categories go by their own counts
		Play.StartSeries("TabEasy", "Culture");
		Play.PlaySeries();
		// catID[2] is Culture's position. After a Culture series, one medium France answer leaves
		// Culture as the best category of both the month and the year.
		int culture = p.catID[2];
		Restart(data);
		Play.StartSeries("TabMedium", "France");
		Play.Do(Play.Answers()[0].name);
		Assert.Equal((culture, culture), (p.pref_MbestCategory.val, p.pref_YbestCategory.val));
		// a series that validates nothing new in a new month still sets the worst category
		Play.Do("ButtonPause", "ButtonBackHome");
		PlayerPrefs.SetInt("pref_recordsMonth", DateTime.Now.Month % 12 + 1);
		Restart(data);
		Play.StartSeries("TabEasy", "Culture");
		Play.PlaySeries();
		Assert.Equal(culture, p.pref_GworstCategory.val);
	}

	[Fact]
	public void RatingBandsOfTheGoodJobScreenAndTheStatsPanel()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "France");
		// Rating bands for good answers out of 20 in 5 % steps; for example 5/20 is 25 %, which
		// gives band 2 (Apprenti).
		int[] band = { 0, 1, 1, 2, 2, 2, 3, 3, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 7, 7, 8 }; // 0, 5 %, 10 %, ... 100 %
		for (int good = 0; good <= 20; good++)
			Assert.Equal(Prefs.appreciations[band[good]], Score(good, 20).GJ_LBLappreciationResult.text);
		QuizzOnePlayerFinished gj = Score(5, 20);
		Assert.Equal("Apprenti", gj.GJ_LBLappreciationResult.text);
		// The loop reached 20/20, so the best rating shown is still Génie after a lower score.
		Assert.Equal("Meilleure appréciation : Génie", gj.GJ_LBLbestAppreciation.text);
		Assert.Equal(-1, Prefs.Instance.pref_bestAppreciations[-1]);

		string data = Play.Start();
		Assert.Equal(54, Prefs.numTotalQuestions);
		// With played at -1 the stats rating reads N/A.
		Assert.Equal("N/A", StatsAppreciation(data, 0, -1));
		// Each count is the lowest of its band as a share of 54, so entry i must give rating i.
		int[] validated = { 0, 1, 9, 17, 27, 33, 38, 44, 54 }; // 0, 1.9, 16.7, 31.5, 50, 61.1, 70.4, 81.5, 100 %
		for (int i = 0; i < validated.Length; i++)
			Assert.Equal(Prefs.appreciations[i], StatsAppreciation(data, validated[i], 1));
	}

	[Fact]
	public void BestAndWorstSeriesRecords()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "France");
		Prefs p = Prefs.Instance;
		// good answers of a series, then the best and worst records after it
		foreach (var (good, best, worst) in new[] { (2, 2, -1), (2, 2, -1), (3, 3, 2), (1, 3, 1), (2, 3, 1), (0, 3, 0) })
		{
			Score(good, 3);
			Assert.Equal((best, worst), (p.pref_MbestSerie.val, p.pref_MworstSerie.val));
			Assert.Equal((best, worst), (p.pref_YbestSerie.val, p.pref_YworstSerie.val));
			Assert.Equal((best, worst), (p.pref_GbestSerie.val, p.pref_GworstSerie.val));
		}
	}

	// --- helpers ---

	static string Restart(string data)
	{
		Play.Start(data);
		return Play.Do("");
	}

	// The question shown and those still to come.
	static List<Quizz> Series()
	{
		// quizzList holds the questions still to come, so the shown question is appended to get
		// the whole series.
		return MainManager.Instance.quizzList.Append(MainManager.Instance.currentQuizz).ToList();
	}

	static string Within(int seconds, Func<string> run)
	{
		Task<string> task = Task.Run(run);
		// Task.Wait returns false when the time runs out, and the assert reports the timeout.
		Assert.True(task.Wait(seconds * 1000), "still running after " + seconds + " s");
		return task.Result;
	}

	// Clicks the category by its label and runs the frames up to the game; fails unless the
	// loading scene came between.
	static void ClickThroughLoading(string category)
	{
		// Finds the active label showing the category name and clicks its parent, which is the
		// button.
		GameObject label = Engine.AllObjects.First(go => go.activeInHierarchy && go.GetComponent<Text>() != null && go.GetComponent<Text>().text == category);
		Assert.True(Engine.Click(label.transform.parent.gameObject));
		bool loading = false;
		// Steps up to 90 frames until a question shows, noting whether the loading label appeared
		// along the way.
		for (int i = 0; i < 90 && Driver.Find("Question") == null; i++)
		{
			Engine.Step();
			loading |= Driver.Find("LabelLoading") != null;
		}
		Assert.True(loading, "no loading scene");
	}

	// The good-job screen for that score (the rest of the series as it is).
	static QuizzOnePlayerFinished Score(int good, int total)
	{
		// Sets the counts directly, and updateScore fills the good-job screen and updates the
		// series records from them.
		MainManager.Instance.GoodAnswerCount = good;
		MainManager.Instance.totalQuestionsCount = total;
		MainManager.Instance.quizzOnePlayerFinished.updateScore();
		return MainManager.Instance.quizzOnePlayerFinished;
	}

	// The rating on the stats records tab after a restart with that many validated questions.
	static string StatsAppreciation(string data, int validated, int played)
	{
		// Written before the restart so the prefs are loaded with these values.
		PlayerPrefs.SetInt("pref_numQuestionValidate", validated);
		PlayerPrefs.SetInt("pref_GnbPlayed", played);
		Restart(data);
		Play.Do("ButtonPlay", "ButtonStats", "TabArray");
		return Play.Get<Text>("Appreciation").text;
	}
}
