/// <summary>
/// A category of the Categories table, as the game reads it.
/// </summary>
public class QuizzCategory : DBCategory
{
}
