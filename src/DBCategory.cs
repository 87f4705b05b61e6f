/// <summary>
/// Categories table row keyed by CategoryID, holding total and per-level quizz counts.
/// </summary>
public class DBCategory
{
	public int CategoryID;
	public string Category;
	public int Count;
    public int Level1Count;
    public int Level2Count;
    public int Level3Count;
}
