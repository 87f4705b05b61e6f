using UnityEngine;
using System;

/// <summary>
/// Row of table QuizzResult keyed by QuizzResultID, and summaries from getQuizzResultStatsGlobal
/// carry ID -1.
/// </summary>
public class DBQuizzResult {
    /// <summary>
    /// We use int in object, but we got refresh it in Data Base using long ID.
    /// See DBStatsManager -> AddQuizzResult()
    /// </summary>
    public int QuizzResultID;
    public int CategoryID;
    public int QuizzLevel;
    public int QuizzTotalCount;
    public int QuizzGoodCount;
    public int QuizzBadCount;
    public float QuizzResultPercent;
    public DateTime QuizzResultDate;
}
