/*
 * Checks the quiz data layer by booting the game with Play and calling DBManager and
 * DBStatsManager directly. Play.Start returns the data folder it booted on, and passing that
 * folder back restarts the game on the same files, so anything written before the restart has to
 * be read back from disk. The first test ties the stored "version" pref to recopying the bundled
 * quiz database. The others compare the managers' filtered, sorted, limited and counted queries
 * with the same filters done in LINQ over the full question list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void HomeShowsVersionMusicAndCategoriesAndANewVersionCopiesTheQuizDataAgain()
	{
		// Subscribes before Start so the report lines printed while the home scene loads, such as
		// its music, are recorded.
		List<string> heard = new List<string>();
		Action<string> listen = heard.Add;
		Engine.Reported += listen;
		string data;
		// The finally removes the handler even when Start throws, so later tests do not keep
		// writing into this list.
		try { data = Play.Start(); }
		finally { Engine.Reported -= listen; }
		Assert.Contains("plays music_home", heard);
		Assert.Equal(1, Prefs.Instance.pref_numberLaunch.val);
		Assert.Contains("LabelVersion: v " + PluginScript.Instance.versionCode, Play.Do("ButtonSettings"));
		// "back" leaves settings for home before opening the categories. The screen shows six
		// named categories and then the random one, while the database lists seven categories
		// including Cinéma, so the screen does not show every row.
		string[] cats = Play.Do("back", "ButtonPlay").Split('\n').Where(l => l.StartsWith("Category: ")).ToArray();
		Assert.Equal(new[] { "Culture", "France", "Monde", "Objets", "Pointu", "Sport", "Aléatoire" }.Select(c => "Category: " + c), cats);

		// Edits question 1 and restarts on the same folder. The edit must survive, which shows the
		// stored quiz data is not recopied while the version pref is unchanged.
		DBQuizz q = DBManager.Instance.getQuizzFromID<DBQuizz>(1);
		string question = q.Question;
		q.Question = "Changée ?";
		DBManager.Instance.updateDBQuizz(q);
		Play.Start(data);
		Assert.Equal("Changée ?", DBManager.Instance.getQuizzFromID<DBQuizz>(1).Question);
		// Setting "version" to 0 makes the next start copy the bundled data again. The original
		// question comes back and the pref is written back to the version read here.
		int version = PlayerPrefs.GetInt("version");
		PlayerPrefs.SetInt("version", 0);
		Play.Start(data);
		Assert.Equal(question, DBManager.Instance.getQuizzFromID<DBQuizz>(1).Question);
		Assert.Equal(version, PlayerPrefs.GetInt("version"));
	}

	[Fact]
	public void QuizAndStatsDatabaseCallsAreReadBackAfterARestart()
	{
		string data = Play.Start();
		int total = DBManager.Instance.totalQuizzCount();
		DBQuizz q = DBManager.Instance.getQuizzFromID<DBQuizz>(1);
		// Reuses a fetched row with the next free ID, so the count rises by exactly one after the
		// restart.
		q.QuizzID = total + 1;
		Assert.True(DBManager.Instance.insertDBQuizz(q));
		q.GoodAnswer = "Oui";
		Assert.True(DBManager.Instance.updateDBQuizz(q));
		DBStatsManager stats = DBStatsManager.Instance;
		Assert.True(stats.AddQuizzResult(3, 1, 10, 7, 3, 70));
		Assert.True(stats.AddQuizzResult(3, 2, 2, 0, 2, 0));
		// Item 1 is used twice with one good and one bad answer. Item 2 only gets a good answer
		// and still reads back as used once.
		stats.AddQuizzUsedItem(1);
		stats.AddQuizzUsedItemGoodOrBad(1, true);
		stats.AddQuizzUsedItem(1);
		stats.AddQuizzUsedItemGoodOrBad(1, false);
		stats.AddQuizzUsedItemGoodOrBad(2, true);

		Play.Start(data);
		Assert.True(DBManager.Instance.isQuizzExists(total + 1));
		Assert.Equal("Oui", DBManager.Instance.getQuizzFromID<DBQuizz>(total + 1).GoodAnswer);
		Assert.Equal(total + 1, DBManager.Instance.totalQuizzCount());
		DBQuizzUsedItem used = DBStatsManager.Instance.getQuizzUsedItemFromID<DBQuizzUsedItem>(1);
		Assert.Equal((2, 1, 1), (used.UsedCount, used.GoodAnswerCount, used.BadAnswerCount));
		used = DBStatsManager.Instance.getQuizzUsedItemFromID<DBQuizzUsedItem>(2);
		Assert.Equal((1, 1, 0), (used.UsedCount, used.GoodAnswerCount, used.BadAnswerCount));
		DBQuizzResult all = DBStatsManager.Instance.getQuizzResultStatsGlobal(-1, -1);
		// Traced sums: total 10+2=12, good 7+0=7, bad 3+2=5. The percent 7/12 = 58.3 is stored as
		// 58.
		Assert.Equal((12, 7, 5, 58f), (all.QuizzTotalCount, all.QuizzGoodCount, all.QuizzBadCount, all.QuizzResultPercent));
		// The first argument filters the level and the second the category, with -1 meaning any.
		// Category 1 has no rows, giving 0, and level 1 of category 3 gives the first result's 10.
		Assert.Equal(0, DBStatsManager.Instance.getQuizzResultStatsGlobal(-1, 1).QuizzTotalCount);
		Assert.Equal(10, DBStatsManager.Instance.getQuizzResultStatsGlobal(1, 3).QuizzTotalCount);
		DBManager.Instance.deleteAllQuizz();
		Assert.Equal(0, DBManager.Instance.totalQuizzCount());
		Assert.False(DBManager.Instance.isQuizzExists(1));
	}

	[Fact]
	public void DatabaseQueryFormsFilterSortLimitAndCount()
	{
		Play.Start();
		DBManager db = DBManager.Instance;
		List<DBQuizz> all = db.getQuizzFullList<DBQuizz>();
		// where F==? & F==? order by QuizzID limit s,1: the rows of one category and level in turn
		int[] ids = all.Where(q => q.CategoryID == 3 && q.QuizzLevel == 2).Select(q => q.QuizzID).OrderBy(i => i).ToArray();
		// Offsets 0 to n-1 with a limit of 1 walk the IDs of category 3 at level 2 in ID order.
		// Offset n is past the end and gives null, and a limit of 2 also gives null instead of a
		// row.
		Assert.Equal(ids, Enumerable.Range(0, ids.Length).Select(s => db.getQuizzCategoryFromLimit<DBQuizz>(s, 1, 3, 2).QuizzID));
		Assert.Null(db.getQuizzCategoryFromLimit<DBQuizz>(ids.Length, 1, 3, 2));
		Assert.Null(db.getQuizzCategoryFromLimit<DBQuizz>(0, 2, 3, 2));
		// Without a filter, offset 4 is the fifth row, which has ID 5, so IDs start at 1 in row
		// order.
		Assert.Equal(5, db.getQuizzFromLimit<DBQuizz>(4, 1).QuizzID);
		// order by Category: by name
		Assert.Equal(new[] { "Cinéma", "Culture", "France", "Monde", "Objets", "Pointu", "Sport" },
			db.getCategoriesFullList<DBCategory>().Select(c => c.Category));
		// getCategoryCount: levels 1-3, the total for -1 or another level, -1 for an unknown category
		DBCategory cat = db.getCategoryFromID<DBCategory>(3);
		// Gives the category distinct counts so each level can be told apart. Level -1 and the
		// unknown level 9 both return Count (7), and levels 1 to 3 return 1, 2 and 4.
		cat.Count = 7; cat.Level1Count = 1; cat.Level2Count = 2; cat.Level3Count = 4;
		db.updateDBCategory(cat);
		Assert.Equal(new[] { 7, 1, 2, 4, 7 }, new[] { -1, 1, 2, 3, 9 }.Select(l => db.getCategoryCount(3, l)));
		Assert.Equal(-1, db.getCategoryCount(99, 1));
		// SelectCount with and without where
		Assert.Equal(all.Count, db.totalQuizzCount());
		Assert.Equal(all.Count(q => q.QuizzLevel == 3), db.totalQuizzByLevelCount(3));
		// The where form of the count must agree with a LINQ count over the same rows.
		Assert.Equal(all.Count(q => q.CategoryID == 12), db.totalQuizzCategoryCountFromQuizzDB(12));
		Assert.Equal(7, db.totalCategoriesCount());
		// The second argument is the level. QuizzResultCount gives 2 for any level (-1), 1 for
		// level 2 and 0 for level 3.
		DBStatsManager.Instance.AddQuizzResult(3, 1, 3, 3, 0, 100);
		DBStatsManager.Instance.AddQuizzResult(3, 2, 3, 1, 2, 33);
		Assert.Equal(new[] { 2, 1, 0 }, new[] { -1, 2, 3 }.Select(DBStatsManager.Instance.QuizzResultCount));
	}
}
