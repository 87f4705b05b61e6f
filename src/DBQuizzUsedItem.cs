/*
 * Per-question usage record, stored keyed by QuizzID; the two-argument constructor starts both
 * answer tallies at zero.
 */
using UnityEngine;

public class DBQuizzUsedItem
{
    public int QuizzID;
    public int UsedCount;
    public int GoodAnswerCount;
    public int BadAnswerCount;

    public DBQuizzUsedItem()
    {

    }

    public DBQuizzUsedItem(int _quizzId, int _usedCount)
    {
        this.QuizzID = _quizzId;
        this.UsedCount = _usedCount;
        this.GoodAnswerCount = 0;
        this.BadAnswerCount = 0;
    }
        
}
