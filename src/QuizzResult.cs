using Nix.Maths;

/// <summary>
/// A result read from the stats (a DBQuizzResult), ready to show.
/// </summary>
public class QuizzResult : DBQuizzResult
{
	public QuizzResult(DBQuizzResult r)
	{
		QuizzResultID = r.QuizzResultID;
		CategoryID = r.CategoryID;
		QuizzLevel = r.QuizzLevel;
		QuizzTotalCount = r.QuizzTotalCount;
		QuizzGoodCount = r.QuizzGoodCount;
		QuizzBadCount = r.QuizzBadCount;
		QuizzResultPercent = r.QuizzResultPercent;
		QuizzResultDate = r.QuizzResultDate;
	}

	// The percent of good answers is recomputed from the counts (0 without any).
	public void quizzResultSetup()
	{
		QuizzResultPercent = Utils.getPercent(QuizzTotalCount, QuizzGoodCount, 0);
	}
}
