/*
 * Runs one single-player quiz session. Start reads the chosen category and level from
 * GlobalManager, fills quizzList through createQuizzList, and shows the first question with
 * nextQuestion. Each question is drawn at random and removed from quizzList, and its answers are
 * put on the buttons. QuizzButton clicks call validAnswer or badAnswer, which update the session
 * counters, the combo and the persistent Prefs statistics for month (M), year (Y) and global (G).
 * When a new question is requested after the list has run out, nextQuestionWhenReady stores the
 * session result and recomputes each period's worst category.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Nix;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{

	/// <summary>
	/// Gameplay panel with the question label, answer buttons and result panels. Start takes its
	/// question RectTransform size as the base height for resizing.
	/// </summary>
	public QuizzOnePlayer quizzOnePlayer;
	/// <summary>
	/// End-of-session panel. Start hides it, and it is shown only when the question list has run
	/// out.
	/// </summary>
	public QuizzOnePlayerFinished quizzOnePlayerFinished;
	/// <summary>
	/// Played together with backGJAnim each time the finished panel appears.
	/// </summary>
	public UITweenPosition GJAnim;
	public UITweenColor backGJAnim;

	/// <summary>
	/// Hidden on every answer click. It is shown again by DisableMeInBadBuddy after a wrong answer,
	/// and by showMeNow when a new question is drawn.
	/// </summary>
	public TextureIllustration textureIllustration;

	/// <summary>
	/// Stays null until the first draw, so an empty quizzList with a non-null currentQuizz means a
	/// finished series, not a session that never started.
	/// </summary>
	public Quizz currentQuizz = null;
	/// <summary>
	/// Incremented once per pass through the draw path of nextQuestionWhenReady.
	/// </summary>
	public int QuestionCount = 0;
	/// <summary>
	/// GoodAnswerCount and BadAnswerCount change only in validAnswer, so each question is counted
	/// once, when its correct answer is finally clicked. It is counted as bad if a wrong click came
	/// first.
	/// </summary>
	public int GoodAnswerCount = 0;
	public int BadAnswerCount = 0;
	/// <summary>
	/// Size of quizzList right after it is built, used as the session denominator: 14 good out of
	/// 20 stores 70 percent.
	/// </summary>
	public int totalQuestionsCount = 0;
	/// <summary>
	/// Reset to Hard before every draw in nextQuestionWhenReady, so six answers are requested.
	/// Normal would request four.
	/// </summary>
	public GlobalEnums.enumDifficulty currentDifficulty = GlobalEnums.enumDifficulty.Hard;
	/// <summary>
	/// Questions not yet shown. Each drawn entry is removed, so no question repeats within a
	/// session.
	/// </summary>
	public List<Quizz> quizzList = new List<Quizz> ();
	/// <summary>
	/// Set by any wrong click and cleared when the next question is drawn. It decides the good or
	/// bad count and whether the combo grows.
	/// </summary>
	private bool hadBadAnswer = false;
	public AudioClip SfxGoodAnswer;
	public AudioClip SfxBadAnswer;
	public ProjoManager projoManager;


	//QUESTION RESIZE//
	Vector2 baseSizeDelta_Question;

	/////////////////

	public bool canPlay = false;

	public GameObject panelFakeShare;

	//Bouton Picture

	public GameObject buttonPicture;
	public GameObject GJbuttonPicture;

	//Ask 4 Rate
	public GameObject panelAsk4Rate;
	/// <summary>
	/// Refilled on every opening with the translated prompt, with each "%1s" replaced by the
	/// translated app name.
	/// </summary>
	public Text contentAsk4Rate;
	/// <summary>
	/// A4RAnim slides the rating panel and BackA4RAnim fades its background. Both have their
	/// endpoints set on each toggle.
	/// </summary>
	public UITweenPosition A4RAnim;
	public UITweenColor BackA4RAnim;
	/// <summary>
	/// Set in Awake by the first MainManager. Any later one removes its own component.
	/// </summary>
	private static MainManager instance;
	/// <summary>
	/// True from the start of the hide tween until delay_hideA4R runs. During that time
	/// switchAsk4Rate does nothing, because the panel is still active.
	/// </summary>
	private bool A4RisPlayingReverse = false;


	public static MainManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Set to true whenever a correct answer validates a question for the first time across
	/// sessions.
	/// </summary>
	public static bool newValidate = false;

	/// <summary>
	/// Count of consecutive first-try correct answers. badAnswer resets it to 0. bestCombo keeps
	/// the highest value reached this session.
	/// </summary>
	public int combo = 0;
	public int bestCombo = 0;

	/// <summary>
	/// Filled in Start. Only its Count is used, as the number of category indexes scanned when
	/// searching for the worst category.
	/// </summary>
	private List<DBCategory> cat;

	[Header ("Cheat")]
	public bool useCheat;
	public int catIdNeedToLoad;
	public int levelIdNeedToLoad;
	public int quizzIdNeedToLoad;
	public Text debugQuizzID;

	/// <summary>
	/// The value -1 means a mix over the categories in Prefs.catIDvalidate. Both ids are copied
	/// from GlobalManager and passed to createQuizzList and to the stored result.
	/// </summary>
	public int currentCategoryId = -1;
	public int currentQuizzLevel = -1;

	/// <summary>
	/// Destroy(this) removes only this duplicate component, not its GameObject, so the existing
	/// instance stays the singleton.
	/// </summary>
	void Awake ()
	{ 
		if (MainManager.instance != null && MainManager.instance != this) {
			GameObject.Destroy (this);
			Debug.Log ("Destroy MainManager instance !");
		} else {
			MainManager.instance = this;
		}

	}

	// Use this for initialization
	void Start ()
	{
		SoundManager.Instance.SwitchMusic ("Game");
		// Captured before the first question can resize the label, so every resize works from the
		// original height.
		baseSizeDelta_Question = quizzOnePlayer.question.sizeDelta;

		projoManager.StartPosition ();
		quizzOnePlayer.LabelQuestion.text = string.Empty;

		quizzOnePlayer.hideIllustration ();

		currentCategoryId = GlobalManager.Instance.categoryId;
		currentQuizzLevel = GlobalManager.Instance.quizzLevel;

		GlobalManager.Instance.scene2Load = string.Empty;
		quizzOnePlayerFinished.gameObject.SetActive (false);
		quizzOnePlayer.gameObject.SetActive (true);
		quizzOnePlayer.panelAnswers.gameObject.SetActive (false);

		

		quizzList = new List<Quizz> ();

		createQuizzList (currentCategoryId, currentQuizzLevel);

		// Measured before nextQuestion removes the first drawn entry.
		totalQuestionsCount = quizzList.Count;

		// Must be loaded before a session can end, because the worst-category search reads
		// cat.Count.
		cat = DBManager.Instance.getCategoriesFullList<DBCategory> ();

		nextQuestion ();

		//Stats##

		List<QuizzCategory> Category2Test = DBManager.Instance.getCategoriesFullList<QuizzCategory> ();
		// Only builds result objects for each category at levels -1, 1, 2 and 3, then across all
		// categories, and passes them to Nix.Dbg.DebugMe. No session state changes.
		for (int i = 0; i < Category2Test.Count; i++) {
			QuizzResult quizzResult = new QuizzResult (DBStatsManager.Instance.getQuizzResultStatsGlobal (-1, Category2Test [i].CategoryID));
			quizzResult.quizzResultSetup ();
			Nix.Dbg.DebugMe (quizzResult);
			Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (1, Category2Test [i].CategoryID));
			Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (2, Category2Test [i].CategoryID));
			Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (3, Category2Test [i].CategoryID));
		}
		Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (-1, -1));
		Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (1, -1));
		Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (2, -1));
		Nix.Dbg.DebugMe (DBStatsManager.Instance.getQuizzResultStatsGlobal (3, -1));

		// Guarded because the list is empty when the category had no questions.
		if (quizzList.Count > 0) {
			Nix.Dbg.DebugMe (quizzList [0], false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void switchAsk4Rate ()
	{
		// Hide branch. It blocks input, calls showPub, and plays the tweens in reverse from the
		// current position toward y 1000 and alpha 0. The pending coroutines are stopped so a late
		// delay_showA4R cannot re-enable input, and the panel is deactivated after A4RAnim.time.
		if (panelAsk4Rate.activeSelf && !A4RisPlayingReverse) {
			panelAsk4Rate.GetComponent<CanvasGroup> ().interactable = false;
			PluginScript.Instance.showPub ();
			A4RAnim.to = A4RAnim.GetComponent<RectTransform> ().anchoredPosition3D;
			A4RAnim.from = new Vector3 (A4RAnim.GetComponent<RectTransform> ().anchoredPosition3D.x, 1000f, A4RAnim.GetComponent<RectTransform> ().anchoredPosition3D.z);
			A4RAnim.PlayReverse ();
			BackA4RAnim.to = BackA4RAnim.GetComponent<Image> ().color;
			BackA4RAnim.from = new Color (1f, 1f, 1f, 0f);
			BackA4RAnim.PlayReverse ();
			// String-based StopCoroutine matches only coroutines started by name, which is how
			// both delays are started here.
			StopCoroutine ("delay_hideA4R");
			StopCoroutine ("delay_showA4R");
			StartCoroutine ("delay_hideA4R", A4RAnim.time);
			A4RisPlayingReverse = true;
		} else if (!panelAsk4Rate.activeSelf) {
			// Show branch. The panel is activated but not interactive, slides to the origin while
			// the background fades to alpha 0.7, and accepts input only after A4RAnim.time.
			contentAsk4Rate.text = TextManager.translate ["res_ask4rate"].Replace ("%1s", TextManager.translate ["app_name"]);
			PluginScript.Instance.hidePub ();
			panelAsk4Rate.GetComponent<CanvasGroup> ().interactable = false;
			panelAsk4Rate.gameObject.SetActive (true);
			A4RAnim.from = A4RAnim.GetComponent<RectTransform> ().anchoredPosition3D;
			A4RAnim.to = Vector3.zero;
			A4RAnim.Play ();
			BackA4RAnim.from = BackA4RAnim.GetComponent<Image> ().color;
			BackA4RAnim.to = new Color (1f, 1f, 1f, 0.7f);
			BackA4RAnim.Play ();
			StopCoroutine ("delay_showA4R");
			StopCoroutine ("delay_hideA4R");
			StartCoroutine ("delay_showA4R", A4RAnim.time);
		}
	}

	/// <summary>
	/// Input is enabled only after the slide-in has finished, so taps during the animation are
	/// ignored.
	/// </summary>
	private IEnumerator delay_showA4R (float delay)
	{
		yield return new WaitForSeconds (delay);
		panelAsk4Rate.GetComponent<CanvasGroup> ().interactable = true;
	}

	/// <summary>
	/// Deactivates the panel and clears A4RisPlayingReverse, which allows the next switchAsk4Rate
	/// call to show the panel again.
	/// </summary>
	private IEnumerator delay_hideA4R (float delay)
	{
		yield return new WaitForSeconds (delay);
		PluginScript.Instance.showPub ();
		panelAsk4Rate.SetActive (false);
		A4RisPlayingReverse = false;
	}

	/// <summary>
	/// Called by QuizzButton when the correct answer is clicked, including after earlier wrong
	/// clicks. The lock and next panels stop further answers until nextQuestion.
	/// </summary>
	public void validAnswer ()
	{
		quizzOnePlayer.AnswerLock.gameObject.SetActive (true);
		quizzOnePlayer.panelNext.gameObject.SetActive (true);
		if (hadBadAnswer) {
			BadAnswerCount++;
			DBStatsManager.Instance.AddQuizzUsedItemGoodOrBad (currentQuizz.QuizzID, false);
		} else {
			GoodAnswerCount++;
			DBStatsManager.Instance.AddQuizzUsedItemGoodOrBad (currentQuizz.QuizzID, true);
			// A stored -1 means the value is unset. It is set to 0 first, so the first good answer
			// stores 1 instead of 0.
			if (Prefs.Instance.pref_MgoodAnswers.val == -1) {
				Prefs.Instance.pref_MgoodAnswers.val = 0;
			}
			if (Prefs.Instance.pref_YgoodAnswers.val == -1) {
				Prefs.Instance.pref_YgoodAnswers.val = 0;
			}
			if (Prefs.Instance.pref_GgoodAnswers.val == -1) {
				Prefs.Instance.pref_GgoodAnswers.val = 0;
			}
			Prefs.Instance.pref_MgoodAnswers.val++;
			Prefs.Instance.pref_YgoodAnswers.val++; // Year
			Prefs.Instance.pref_GgoodAnswers.val++;
		}

		// Cancels the pending bad-answer timer, which would otherwise show the illustration again
		// over the good-answer panel.
		StopCoroutine ("DisableMeInBadBuddy");
		textureIllustration.hideMe ();
		quizzOnePlayer.panelGoodAnswer.gameObject.SetActive (true);
		quizzOnePlayer.panelBadAnswer.gameObject.SetActive (false);
		if (SoundManager.Instance.pref_sound.val) {
			SoundEventManager.I.PlayMulti (SoundManager.Instance.sfx_good, 0);
		}

		Debug.Log ("current quizz id : " + currentQuizz.QuizzID + " | done ? " + Prefs.Instance.pref_questionValidate [currentQuizz.QuizzID - 1]);
		// The array is indexed by QuizzID - 1, so QuizzID 1 uses slot 0. Slot value 0 means never
		// validated, so this block runs at most once per question across all sessions, even when a
		// wrong click came first this time.
		if (Prefs.Instance.pref_questionValidate [currentQuizz.QuizzID - 1] == 0) {
			Debug.Log ("question " + (currentQuizz.QuizzID - 1) + " validée");


			// Total pour cat : Cat0+1
			int questionCount = Prefs.Instance.pref_questionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] + 1;
			// catID maps CategoryID - 1 to the index in the per-category arrays. The new counts
			// are computed before anything is written, so the best-category checks compare this
			// category's new count with the stored best's current count.
			int MquestionCount = Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] + 1;
			int YquestionCount = Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] + 1;
			// question validate true
			Prefs.Instance.pref_questionValidate [currentQuizz.QuizzID - 1] = 1;
			// ajouter un au nombre de bonne reponses validees
			if (!hadBadAnswer) {
				// Grows only when the validation came on the first try.
				Prefs.Instance.pref_numQuestionValidate.val++;
			}



// check best cat

			if (Prefs.Instance.pref_MbestCategory.val == -1 || (MquestionCount / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] * 100) > (Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.pref_MbestCategory.val] / (float)Prefs.Instance.allQuestions [Prefs.Instance.pref_MbestCategory.val] * 100)) {
				// Reached when no month best exists (-1) or this category's new percentage beats
				// the stored best's. For example, 6 of 20 (30) beats 5 of 25 (20). If this
				// category already is the best, its new count beats its old one, and the same
				// index is written again.
				Debug.Log ("new high score");
				Prefs.Instance.pref_MbestCategory.val = Prefs.Instance.catID [currentQuizz.CategoryID - 1];	
			}
			// Same rule as for the month, using the year counters.
			if (Prefs.Instance.pref_YbestCategory.val == -1 || (YquestionCount / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] * 100) > (Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.pref_YbestCategory.val] / (float)Prefs.Instance.allQuestions [Prefs.Instance.pref_YbestCategory.val] * 100)) {
				Debug.Log ("new high score");
				Prefs.Instance.pref_YbestCategory.val = Prefs.Instance.catID [currentQuizz.CategoryID - 1];	
			}
			// Same rule again, using the global counters.
			if (Prefs.Instance.pref_GbestCategory.val == -1 || (questionCount / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] * 100) > (Prefs.Instance.pref_questionCatValidate [Prefs.Instance.pref_GbestCategory.val] / (float)Prefs.Instance.allQuestions [Prefs.Instance.pref_GbestCategory.val] * 100)) {
				Debug.Log ("new high score");
				Prefs.Instance.pref_GbestCategory.val = Prefs.Instance.catID [currentQuizz.CategoryID - 1];	
			}
			// Written only after the three comparisons, so those comparisons read the old values.
			Prefs.Instance.pref_questionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] = questionCount;
			Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] = MquestionCount;
			Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.catID [currentQuizz.CategoryID - 1]] = YquestionCount;
			newValidate = true;
		}


		// After a wrong click, badAnswer has already set combo to 0, and it stays 0 here. The
		// record checks below still run.
		if (!hadBadAnswer) {
			combo++;
		}
		// Per-period records of consecutive correct answers are raised whenever the current combo
		// passes them.
		if (combo > Prefs.Instance.pref_MconsecutiveAnswers.val) {
			Prefs.Instance.pref_MconsecutiveAnswers.val = combo;

		}
		if (combo > Prefs.Instance.pref_YconsecutiveAnswers.val) {
			Prefs.Instance.pref_YconsecutiveAnswers.val = combo;

		}
		if (combo > Prefs.Instance.pref_GconsecutiveAnswers.val) {
			Prefs.Instance.pref_GconsecutiveAnswers.val = combo;

		}
		// Counts every question answered, good or bad. The -1 "unset" value is turned into 0
		// first.
		if (Prefs.Instance.pref_MnbPlayed.val == -1) {
			Prefs.Instance.pref_MnbPlayed.val = 0;
		}
		if (Prefs.Instance.pref_YnbPlayed.val == -1) {
			Prefs.Instance.pref_YnbPlayed.val = 0;
		}
		if (Prefs.Instance.pref_GnbPlayed.val == -1) {
			Prefs.Instance.pref_GnbPlayed.val = 0;
		}
		Prefs.Instance.pref_MnbPlayed.val++;
		Prefs.Instance.pref_YnbPlayed.val++;
		Prefs.Instance.pref_GnbPlayed.val++;

		if (combo > bestCombo) {
			bestCombo = combo;
		}
	}

	/// <summary>
	/// Called for each wrong click. The question stays open, so later clicks on other buttons are
	/// still accepted.
	/// </summary>
	public void badAnswer ()
	{
		
		hadBadAnswer = true;
		// Deactivating the panel first makes a repeated wrong click re-activate it from scratch.
		if (quizzOnePlayer.panelBadAnswer.gameObject.activeSelf) {
			quizzOnePlayer.panelBadAnswer.gameObject.SetActive (false); 

		} 
		quizzOnePlayer.panelBadAnswer.gameObject.SetActive (true); 
		// Restarting the timer makes the 2-second delay count from the latest wrong click.
		StopCoroutine ("DisableMeInBadBuddy");
		StartCoroutine ("DisableMeInBadBuddy");

		textureIllustration.hideMe ();
		if (SoundManager.Instance.pref_sound.val) {
			SoundEventManager.I.PlayMulti (SoundManager.Instance.sfx_wrong, 0);
		}
		combo = 0;
	}

	/// <summary>
	/// Deactivates the given object after the given number of seconds.
	/// </summary>
	private IEnumerator DisableMeIn (GameObject go, float sec)
	{
		yield return new WaitForSeconds (sec);
		go.SetActive (false);
	}

	/// <summary>
	/// After 2 seconds, hides the bad-answer panel and shows the illustration again.
	/// </summary>
	private IEnumerator DisableMeInBadBuddy ()
	{
		yield return new WaitForSeconds (2f);
		quizzOnePlayer.panelBadAnswer.gameObject.SetActive (false); 

		textureIllustration.showMe ();
	}

	/// <summary>
	/// Called from Start and from the next button. Panels and buttons reset at once, and the
	/// question change waits in nextQuestionWhenReady.
	/// </summary>
	public void nextQuestion ()
	{
		projoManager.diplayProjoFull ();
		quizzOnePlayer.panelNext.gameObject.SetActive (false);
		quizzOnePlayer.panelGoodAnswer.gameObject.SetActive (false);
		quizzOnePlayer.panelBadAnswer.gameObject.SetActive (false);
		quizzOnePlayer.resetButtons ();
		StartCoroutine ("nextQuestionWhenReady");
	}

	private IEnumerator nextQuestionWhenReady ()
	{
		// Waits for the projo tween delay plus 0.3 s before changing anything. A 0.5 s delay gives
		// 0.8 s.
		yield return new WaitForSeconds (projoManager.projoTween.delay + 0.3f);
		projoManager.setTweenPostion (GlobalEnums.enumProjoDirection.ToUpQuestion);
		currentDifficulty = GlobalEnums.enumDifficulty.Hard;
		// Series finished: no questions are left and at least one was shown.
		if (quizzList.Count == 0 && currentQuizz != null) {
			Prefs.Instance.pref_finishedGames.val++;
			Prefs.Instance.pref_MnumSerieValidate.val = Prefs.Instance.pref_MnumSerieValidate.val + 1;
			Prefs.Instance.pref_YnumSerieValidate.val = Prefs.Instance.pref_YnumSerieValidate.val + 1;
			Prefs.Instance.pref_GnumSerieValidate.val = Prefs.Instance.pref_GnumSerieValidate.val + 1;

			SoundEventManager.I.StopLoopNow (SoundManager.Instance.music_ingame);
			if (SoundManager.Instance.pref_music.val) {
				SoundEventManager.I.PlayMulti (SoundManager.Instance.jingle_victory, 0);
			}
			// The tracked path uses two-digit counts. Category 3 with 7 good answers gives
			// "InGame/GoodJob/03/<difficulty>/07".
			PluginScript.Instance.track ("InGame/GoodJob/" + GlobalManager.Instance.categoryId.ToString ("D2") + "/" + GlobalManager.Instance.selectedDif + "/" + GoodAnswerCount.ToString ("D2"));
			quizzOnePlayerFinished.gameObject.SetActive (true);
			GJAnim.Play ();
			backGJAnim.Play ();
			quizzOnePlayer.gameObject.SetActive (false);
			quizzOnePlayerFinished.updateScore ();
			// The session result is stored next, with bad answers taken as total minus good: 14
			// good of 20 stores 6 bad and 70 percent.
			projoManager.setTweenPostion (GlobalEnums.enumProjoDirection.ToTop);

			//Stats
			DBStatsManager.Instance.AddQuizzResult (currentCategoryId, currentQuizzLevel, totalQuestionsCount, 
			                                        GoodAnswerCount, totalQuestionsCount - GoodAnswerCount, (float)Instance.GoodAnswerCount / (float)Instance.totalQuestionsCount * 100f);

		
			// For each category in catIDvalidate, collects its validated percentage per period and
			// skips categories with none. For example, 12 of 40 gives 30.
			List<float> MvalidCat = new List<float> ();
			List<float> YvalidCat = new List<float> ();
			List<float> GvalidCat = new List<float> ();
			for (int k = 0; k < Prefs.Instance.catIDvalidate.Count; k++) { 
				if (Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] > 0) {
					Debug.Log ("List M validCat : " + Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]]);
					MvalidCat.Add ((float)Prefs.Instance.pref_MquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] * 100f);
				}
				if (Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] > 0) {
					Debug.Log ("List Y validCat : " + Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]]);
					YvalidCat.Add ((float)Prefs.Instance.pref_YquestionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] * 100f);
				}
				if (Prefs.Instance.pref_questionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] > 0) {
					Debug.Log ("List G validCat : " + Prefs.Instance.pref_questionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]]);
					GvalidCat.Add ((float)Prefs.Instance.pref_questionCatValidate [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] / (float)Prefs.Instance.allQuestions [Prefs.Instance.catID [Prefs.Instance.catIDvalidate [k] - 1]] * 100f);
				}
			}

			// MvalidCat, YvalidCat and GvalidCat only hold categories with at least one validated
			// question, so a list is empty in a month or year with none yet; its worst stays as is.
			float Mworst = MvalidCat.Count > 0 ? MvalidCat [0] : 0;
			float Yworst = YvalidCat.Count > 0 ? YvalidCat [0] : 0;
			float Gworst = GvalidCat.Count > 0 ? GvalidCat [0] : 0;
			// The worst category is searched only when at least two categories have progress. The
			// scan covers every raw index below cat.Count and compares percentages as five-decimal
			// strings to avoid float mismatches. Categories at 0 never match, because the minimum
			// is above 0, and on a tie the last matching index wins.
			if (MvalidCat.Count > 1) {
				foreach (float current in MvalidCat) {
					Mworst = Mathf.Min (Mworst, current);
				}
				//get index worst
				for (int i = 0; i < cat.Count; i++) {
					Debug.Log ("% Month validate cat " + (i + 1) + " : " + ((float)Prefs.Instance.pref_MquestionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5"));
					if (((float)Prefs.Instance.pref_MquestionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5") == Mworst.ToString ("F5")) {
						Debug.Log ("new Month worst score : cat " + (i + 1));	
						Prefs.Instance.pref_MworstCategory.val = i;
					}	
				}

			}
			Debug.LogError ("Month worst score = " + Mworst.ToString ("F5"));
			// Same search for the year counters.
			if (YvalidCat.Count > 1) {
				foreach (float current in YvalidCat) {
					Yworst = Mathf.Min (Yworst, current);
				}
				for (int i = 0; i < cat.Count; i++) {
					Debug.Log ("% Year validate cat " + (i + 1) + " : " + ((float)Prefs.Instance.pref_YquestionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5"));
					if (((float)Prefs.Instance.pref_YquestionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5") == Yworst.ToString ("F5")) {
						Debug.Log ("new Year worst score : cat " + (i + 1));	
						Prefs.Instance.pref_YworstCategory.val = i;
					}
				}

			}
			Debug.LogError ("Year worst score = " + Yworst.ToString ("F5"));
			// Same search for the global counters.
			if (GvalidCat.Count > 1) {
				foreach (float current in GvalidCat) {
					Gworst = Mathf.Min (Gworst, current);
				}
				for (int i = 0; i < cat.Count; i++) {
					Debug.Log ("% Global validate cat " + (i + 1) + " : " + ((float)Prefs.Instance.pref_questionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5"));
					if (((float)Prefs.Instance.pref_questionCatValidate [i] / (float)Prefs.Instance.allQuestions [i] * 100f).ToString ("F5") == Gworst.ToString ("F5")) {
						Debug.Log ("new Global worst score : cat " + (i + 1));	
						Prefs.Instance.pref_GworstCategory.val = i;
					}
				}

			}
			Debug.LogError ("Global worst score = " + Gworst.ToString ("F5"));

			// Ends the coroutine with the finished panel left on screen, until gameFinished is
			// called.
			yield break;

		}

		quizzOnePlayer.tex.sprite = null;
		QuestionCount++;
		hadBadAnswer = false;
		quizzOnePlayer.resetButtons ();
		// Reached only when the list was empty from the start. The finished panel is shown, but no
		// result is stored.
		if (quizzList.Count == 0) {

			quizzOnePlayerFinished.gameObject.SetActive (true);
			GJAnim.Play ();
			backGJAnim.Play ();
			quizzOnePlayer.gameObject.SetActive (false);
			quizzOnePlayerFinished.updateScore ();
			projoManager.setTweenPostion (GlobalEnums.enumProjoDirection.ToTop);
			yield return null;
			yield break;

		} else {
			
			// Random.Range with integers excludes the upper bound, so the index is in 0..Count-1.
			// Removing the entry prevents repeats.
			int randId = UnityEngine.Random.Range (0, quizzList.Count);
			currentQuizz = quizzList [randId];
			Debug.Log ("rand id : " + randId + " | quizz id ? " + currentQuizz.QuizzID);
			debugQuizzID.gameObject.SetActive (false);
			quizzList.RemoveAt (randId);
		}
		quizzOnePlayer.LabelQuestion.text = currentQuizz.Question; 


		//Question Resize
		float minChar = 160f;
		// Questions up to 160 characters keep the base height. Longer ones scale linearly, capped
		// at 220: with a base height of 100, 200 characters give 125 and 400 characters give 220.
		float maxSizeH = 220f;
		float charCount = currentQuizz.Question.Length;
		if (charCount > minChar) {
			float targetSize = charCount * baseSizeDelta_Question.y / minChar;
			if (targetSize > maxSizeH) {
				quizzOnePlayer.question.sizeDelta = new Vector2 (baseSizeDelta_Question.x, maxSizeH);
			} else {
				quizzOnePlayer.question.sizeDelta = new Vector2 (baseSizeDelta_Question.x, targetSize);
			}
		} else {
			quizzOnePlayer.question.sizeDelta = baseSizeDelta_Question;
		}


		// The category label shows the question's own category. The pause label shows the "random"
		// text when the session mixes categories.
		quizzOnePlayer.LabelCategory.text = DBManager.Instance.getCategoryFromID<QuizzCategory> (currentQuizz.CategoryID).Category;
		if (GlobalManager.Instance.categoryId == - 1) {
			quizzOnePlayer.Pause_LBLcategory.text = TextManager.translate ["res_random"];
		} else {
			quizzOnePlayer.Pause_LBLcategory.text = DBManager.Instance.getCategoryFromID<QuizzCategory> (GlobalManager.Instance.categoryId).Category;
		}
		quizzOnePlayer.loadImage (currentQuizz.ImgURL, currentQuizz.AuthorName,
		currentQuizz.ImgSourceURL);

		// Since currentDifficulty was just set to Hard, six answers are requested. Buttons 5 and 6
		// are filled only for Hard.
		List<Quizz.Answer> l = null;
		switch (currentDifficulty) {
		case GlobalEnums.enumDifficulty.Normal:
			l = currentQuizz.getAnswers (4);
			break;
		case GlobalEnums.enumDifficulty.Hard:
			l = currentQuizz.getAnswers (6);
			break;
		}
		quizzOnePlayer.Button1.setText (l [0].answerText, l [0].isGood, 1);
		quizzOnePlayer.Button2.setText (l [1].answerText, l [1].isGood, 1);
		quizzOnePlayer.Button3.setText (l [2].answerText, l [2].isGood, 1);
		quizzOnePlayer.Button4.setText (l [3].answerText, l [3].isGood, 1);
		if (currentDifficulty == GlobalEnums.enumDifficulty.Hard) {
			quizzOnePlayer.Button5.setText (l [4].answerText, l [4].isGood, 1);
			quizzOnePlayer.Button6.setText (l [5].answerText, l [5].isGood, 1);


		}
		resizeButtonLabels ();
		quizzOnePlayer.setDifficulty (currentDifficulty);
		quizzOnePlayer.updateScoreLabel ();
		quizzOnePlayer.panelAnswers.gameObject.SetActive (true);
		// Each question is recorded as used once, when it is displayed.
		DBStatsManager.Instance.AddQuizzUsedItem (currentQuizz.QuizzID);
		textureIllustration.showMeNow ();



	}

	private void resizeButtonLabels ()
	{
	}


	/// <summary>
	/// In mixed mode (-1), maxCount sums the question counts of all categories in catIDvalidate at
	/// this level. The length of ids then sets how many questions are loaded. In single-category
	/// mode, each id is an offset read with a limit of 1.
	/// </summary>
	public void createQuizzList (int categoryId, int level)
	{
		int maxCount = 0;
		if (categoryId == -1) {
			Debug.Log ("category ID " + categoryId);
			for (int i = 0; i < Prefs.Instance.catIDvalidate.Count; i++) {
				maxCount += DBManager.Instance.getCategoryCount (Prefs.Instance.catIDvalidate [i], level);
			}
		} else {
			Debug.Log ("category ID " + categoryId);
			maxCount = DBManager.Instance.getCategoryCount (categoryId, level);
		}
		List<int> ids = DBManager.Instance.buildRandomInts (20, maxCount);

		List<List<int>> idsCATS = new List<List<int>> ();
		if (categoryId == -1) {

			for (int i = 0; i < Prefs.Instance.catIDvalidate.Count; i++) {
				// Mixed mode keeps a separate random offset list per category, and entries are
				// consumed from its front.
				idsCATS.Add (DBManager.Instance.buildRandomInts (20, DBManager.Instance.getCategoryCount (Prefs.Instance.catIDvalidate [i], level)));
			}

		}
		for (int i = 0; i < ids.Count; i++) {
			Quizz quizz;
			if (categoryId == -1) {
				// Picks a category uniformly among catIDvalidate, whatever its size.
				int randcatToUse = UnityEngine.Random.Range (0, Prefs.Instance.catIDvalidate.Count);
				// The chosen category is redrawn until it still has an unused question; each draw
				// takes the next entry of that category's random list, so no question comes twice.
				while (idsCATS [randcatToUse].Count == 0) {
					randcatToUse = UnityEngine.Random.Range (0, Prefs.Instance.catIDvalidate.Count);
				}
				// Loads the question at the chosen category's next random offset.
				quizz = DBManager.Instance.getQuizzCategoryFromLimit<Quizz> (idsCATS [randcatToUse] [0], 1, Prefs.Instance.catIDvalidate [randcatToUse], level);
				idsCATS [randcatToUse].RemoveAt (0);
			} else {
				quizz = DBManager.Instance.getQuizzCategoryFromLimit<Quizz> (ids [i], 1, categoryId, level);
			}
			// quizzSetup runs before the question enters the list, so nextQuestionWhenReady gets
			// questions that are already set up.
			quizz.quizzSetup ();
			quizzList.Add (quizz);
		}
	}

	public void gameFinished ()
	{
		// Leaves the session by loading the scene named "LoadingScene".
		Application.LoadLevel ("LoadingScene");
	}
}
