using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An int kept in PlayerPrefs under key; defaultValue until it is set.
/// </summary>
public class PrefInt
{
	private string key;
	private int defaultValue;

	public PrefInt(string key, int defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public int val
	{
		get { return PlayerPrefs.GetInt(key, defaultValue); }
		set { PlayerPrefs.SetInt(key, value); }
	}

	public void reset() { val = defaultValue; }
}

/// <summary>
/// A bool kept in PlayerPrefs as 0/1.
/// </summary>
public class PrefBool
{
	private string key;
	private bool defaultValue;

	public PrefBool(string key, bool defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public bool val
	{
		get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		set { PlayerPrefs.SetInt(key, value ? 1 : 0); }
	}
}

/// <summary>
/// Ints kept in PlayerPrefs under "key_index" (any index, -1 too).
/// </summary>
public class PrefIntArray
{
	private string key;
	private int defaultValue;

	public PrefIntArray(string key, int defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public int this[int i]
	{
		get { return PlayerPrefs.GetInt(key + "_" + i, defaultValue); }
		set { PlayerPrefs.SetInt(key + "_" + i, value); }
	}

	// Indexes 0 to count-1 back to the default value.
	public void reset(int count)
	{
		for (int i = 0; i < count; i++)
			this[i] = defaultValue;
	}
}

/// <summary>
/// Persistent records and counters of the player. M… prefs are this month's, Y… this year's,
/// G… all time; records are -1 ("N/A") until set. Per-category prefs are indexed by catID.
/// </summary>
public class Prefs : MonoBehaviour
{
	static Prefs instance = null;
	public static Prefs Instance { get { return instance; } }

	// Ratings from lowest to highest, one per score band.
	public static string[] appreciations = { "Cancre", "Débutant", "Apprenti", "Élève", "Bon élève",
		"Élève brillant", "Érudit", "Savant", "Génie" };
	public static string appreciation = "N/A";

	// Ask for a rating every 5 games and every 5 launches.
	public const int numGameForA4R = 5;
	public const int numLaunchForA4R = 5;

	// Clicks are ignored while set (see OnClickButton).
	public static bool isWaitingForEvent = false;

	// Category ids shown in the game (as in UIRootHome).
	static readonly int[] shownCategories = { 17, 1, 10, 3, 2, 12 };

	// catID[CategoryID-1]: position of the category in getCategoriesFullList (-1: no such id).
	public int[] catID;
	// Questions per category, by position.
	public int[] allQuestions;
	// Ids of the playable categories, and their questions.
	public List<int> catIDvalidate;
	public static int numTotalQuestions = 0;

	// Records (-1 : N/A)
	public PrefInt pref_MconsecutiveAnswers = rec("pref_MconsecutiveAnswers");
	public PrefInt pref_YconsecutiveAnswers = rec("pref_YconsecutiveAnswers");
	public PrefInt pref_GconsecutiveAnswers = rec("pref_GconsecutiveAnswers");
	public PrefInt pref_MnbPlayed = rec("pref_MnbPlayed");
	public PrefInt pref_YnbPlayed = rec("pref_YnbPlayed");
	public PrefInt pref_GnbPlayed = rec("pref_GnbPlayed");
	public PrefInt pref_MgoodAnswers = rec("pref_MgoodAnswers");
	public PrefInt pref_YgoodAnswers = rec("pref_YgoodAnswers");
	public PrefInt pref_GgoodAnswers = rec("pref_GgoodAnswers");
	public PrefInt pref_MbestSerie = rec("pref_MbestSerie");
	public PrefInt pref_YbestSerie = rec("pref_YbestSerie");
	public PrefInt pref_GbestSerie = rec("pref_GbestSerie");
	public PrefInt pref_MworstSerie = rec("pref_MworstSerie");
	public PrefInt pref_YworstSerie = rec("pref_YworstSerie");
	public PrefInt pref_GworstSerie = rec("pref_GworstSerie");
	public PrefInt pref_MbestCategory = rec("pref_MbestCategory");
	public PrefInt pref_YbestCategory = rec("pref_YbestCategory");
	public PrefInt pref_GbestCategory = rec("pref_GbestCategory");
	public PrefInt pref_MworstCategory = rec("pref_MworstCategory");
	public PrefInt pref_YworstCategory = rec("pref_YworstCategory");
	public PrefInt pref_GworstCategory = rec("pref_GworstCategory");

	// Counters
	public PrefInt pref_MnumSerieValidate = new PrefInt("pref_MnumSerieValidate", 0);
	public PrefInt pref_YnumSerieValidate = new PrefInt("pref_YnumSerieValidate", 0);
	public PrefInt pref_GnumSerieValidate = new PrefInt("pref_GnumSerieValidate", 0);
	public PrefInt pref_numQuestionValidate = new PrefInt("pref_numQuestionValidate", 0);
	public PrefInt pref_finishedGames = new PrefInt("pref_finishedGames", 0);
	public PrefInt pref_finishedCategories = new PrefInt("pref_finishedCategories", 0);
	public PrefInt pref_numberGame = new PrefInt("pref_numberGame", 0);
	public PrefInt pref_numberLaunch = new PrefInt("pref_numberLaunch", 0);

	public PrefBool pref_FirstCheckGS = new PrefBool("pref_FirstCheckGS", true);
	public PrefBool pref_noAsk = new PrefBool("pref_noAsk", false);

	// 1 once the question (QuizzID-1) was validated
	public PrefIntArray pref_questionValidate = new PrefIntArray("pref_questionValidate", 0);
	// Validated questions per category position
	public PrefIntArray pref_questionCatValidate = new PrefIntArray("pref_questionCatValidate", 0);
	public PrefIntArray pref_MquestionCatValidate = new PrefIntArray("pref_MquestionCatValidate", 0);
	public PrefIntArray pref_YquestionCatValidate = new PrefIntArray("pref_YquestionCatValidate", 0);
	// Best rating index per category id (-1 : random)
	public PrefIntArray pref_bestAppreciations = new PrefIntArray("pref_bestAppreciations", -1);

	// Month and year the M and Y records belong to
	PrefInt pref_recordsMonth = new PrefInt("pref_recordsMonth", 0);
	PrefInt pref_recordsYear = new PrefInt("pref_recordsYear", 0);

	static PrefInt rec(string key) { return new PrefInt(key, -1); }

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// A duplicate takes its whole GameObject with it.
			DestroyImmediate(this.gameObject);
			Debug.Log("Destroy Prefs instance !");
			return;
		}

		instance = this;
		DontDestroyOnLoad(this);
		isWaitingForEvent = false;

		// DBManager must exist already.
		initCategories();
		checkPeriod();
	}

	void initCategories()
	{
		List<DBCategory> list = DBManager.Instance.getCategoriesFullList<DBCategory>();

		int maxID = 0;
		foreach (DBCategory c in list)
			maxID = Mathf.Max(maxID, c.CategoryID);

		catID = new int[maxID];
		for (int i = 0; i < maxID; i++)
			catID[i] = -1;
		allQuestions = new int[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			catID[list[i].CategoryID - 1] = i;
			allQuestions[i] = list[i].Count;
		}

		catIDvalidate = new List<int>();
		numTotalQuestions = 0;
		foreach (int id in shownCategories)
		{
			if (id <= maxID && catID[id - 1] != -1)
			{
				catIDvalidate.Add(id);
				numTotalQuestions += allQuestions[catID[id - 1]];
			}
		}
	}

	// A new year starts the Y and M records again, a new month the M ones.
	void checkPeriod()
	{
		DateTime now = DateTime.Now;
		bool newYear = pref_recordsYear.val != now.Year;
		if (newYear)
			resetPeriod(pref_YquestionCatValidate, pref_YconsecutiveAnswers, pref_YnbPlayed, pref_YgoodAnswers,
				pref_YbestSerie, pref_YworstSerie, pref_YbestCategory, pref_YworstCategory, pref_YnumSerieValidate);
		if (newYear || pref_recordsMonth.val != now.Month)
			resetPeriod(pref_MquestionCatValidate, pref_MconsecutiveAnswers, pref_MnbPlayed, pref_MgoodAnswers,
				pref_MbestSerie, pref_MworstSerie, pref_MbestCategory, pref_MworstCategory, pref_MnumSerieValidate);
		pref_recordsYear.val = now.Year;
		pref_recordsMonth.val = now.Month;
	}

	// Puts the records and the per-category counters back to their defaults.
	void resetPeriod(PrefIntArray perCategory, params PrefInt[] records)
	{
		foreach (PrefInt r in records)
			r.reset();
		perCategory.reset(allQuestions.Length);
	}

	/// <summary>
	/// Holds clicks off for seconds.
	/// </summary>
	public void OnClickButton(float seconds)
	{
		isWaitingForEvent = true;
		StopCoroutine("waitForEvent");
		StartCoroutine("waitForEvent", seconds);
	}

	IEnumerator waitForEvent(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		isWaitingForEvent = false;
	}
}
