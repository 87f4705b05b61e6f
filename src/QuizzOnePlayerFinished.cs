/*
 * Runs the end-of-quiz results screen: when updateScore is called it fills the result labels,
 * grades the share of good answers into an appreciation level, plays applause, and writes best
 * levels, best and worst series, the game count and rating prompts to Prefs. The Escape key
 * closes, in order, the share panel, the rating prompt, or else ends the game through MainManager.
 * Each enable also starts PhotoTaker shooting after the results animation time, as updateScore
 * does at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QuizzOnePlayerFinished : MonoBehaviour {
    
    //GoodJob menu :
    [Header("GoodJob")]
    public Text GJ_LBLcategory;
    public Text GJ_LBLquestionsValidates;
    public Text GJ_LBLquestionsValidatesResult;
    public Text GJ_LBLconsecutivesAnswers;
    public Text GJ_LBLconsecutivesAnswersResult;
    public Text GJ_LBLappreciation;
    public Text GJ_LBLappreciationResult;
    public Text GJ_LBLbestAppreciation;

    void Start() {
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) //Quand on appuie sur le bouton Back du périphérique Android
        {
            // Escape handles only the topmost overlay: the share panel, acted on only while the
            // picture button's parent is active, then the rating prompt, and last leaving the
            // results.
            if (MainManager.Instance.panelFakeShare.activeSelf)
            {
                if (SoundManager.Instance.pref_sound.val)
                    SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);
				if(MainManager.Instance.GJbuttonPicture.transform.parent.gameObject.activeSelf){
					// As in the game screen: shrink an enlarged preview first, close the panel
					// once it is back at its initial scale, and ignore the press while the tween
					// plays.
					if (MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().screen.transform.localScale != MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().initScale && !MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().ts.isPlaying)
					{
						MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().sizeDown();
					}
					else if (MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().screen.transform.localScale == MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().initScale && !MainManager.Instance.GJbuttonPicture.GetComponent<TakePicture>().ts.isPlaying)
					{
						MainManager.Instance.panelFakeShare.SetActive(false);
					}
				}
            }
            else if (MainManager.Instance.panelAsk4Rate.activeSelf)
            {
                if (SoundManager.Instance.pref_sound.val)
                    SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);
                MainManager.Instance.switchAsk4Rate();
            }
            else
            {
                if (SoundManager.Instance.pref_sound.val)
                    SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);
                MainManager.Instance.gameFinished();
            }
        }
    }


    void OnEnable()
    {
        // Waits GJAnim.time so shooting starts only once the results animation has had time to
        // play.
        StartCoroutine(delay_GJappear(MainManager.Instance.GJAnim.time));
    }

    public void updateScore() {
        PluginScript.Instance.hidePub(1);
        PluginScript.Instance.showPub(0, 0, 0);


        // Category id -1 stands for a random quiz, shown with the translated random label instead
        // of a database name.
        if (GlobalManager.Instance.categoryId == -1)
            GJ_LBLcategory.text = TextManager.translate["res_random"];
        else
            GJ_LBLcategory.text = DBManager.Instance.getCategoryFromID<QuizzCategory>(GlobalManager.Instance.categoryId).Category;

        GJ_LBLquestionsValidates.text = TextManager.translate["res_questionsValidate"];
        GJ_LBLquestionsValidatesResult.text = MainManager.Instance.GoodAnswerCount.ToString() + "/" + MainManager.Instance.totalQuestionsCount.ToString();

        GJ_LBLconsecutivesAnswers.text = TextManager.translate["res_GJconsecutiveAnswers"];
        GJ_LBLconsecutivesAnswersResult.text = MainManager.Instance.bestCombo.ToString();

        GJ_LBLappreciation.text = TextManager.translate["res_appreciation"];
        // Percentage of good answers, e.g. 7 of 10 gives 70; with totalQuestionsCount 0 the float
        // division does not throw, and 0/0 gives NaN, which fails every band test and leaves index
        // 0.
        float ratioScore = (float)MainManager.Instance.GoodAnswerCount / (float)MainManager.Instance.totalQuestionsCount * 100f;

        // Bands map the percentage to levels 0 to 8: exactly 0 is 0, under 15 is 1, up to 100
        // which is 8; 70 falls in 70 to 80, level 6. Only a perfect random quiz submits
        // achievement 8.
        int index = 0;
        if (ratioScore == 0) index = 0;
        else if (ratioScore > 0 && ratioScore < 15) index = 1;
        else if (ratioScore >= 15 && ratioScore < 30) index = 2;
        else if (ratioScore >= 30 && ratioScore < 50) index = 3;
        else if (ratioScore >= 50 && ratioScore < 60) index = 4;
        else if (ratioScore >= 60 && ratioScore < 70) index = 5;
        else if (ratioScore >= 70 && ratioScore < 80) index = 6;
        else if (ratioScore >= 80 && ratioScore < 100) index = 7;
        else if (ratioScore >= 100) { index = 8; if(GlobalManager.Instance.categoryId == -1) PluginScript.Instance.submitAchievement(8); }

        // CategoryID is 1-based: catID[CategoryID - 1] gives the key for the validated and total
        // question counts, so e.g. 40 of 40 reaches 100 and adds one to the finished categories
        // count.
        if (MainManager.newValidate) //Si des nouvelles questions ont été validées
        {
            if (((float)Prefs.Instance.pref_questionCatValidate[Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1]]/(float)Prefs.Instance.allQuestions[Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1]]*100f)>=100f)
            {
                Debug.Log("CATEGORIE " + Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1] + " FINIE A 100% !!!!");
                Prefs.Instance.pref_finishedCategories.val++;
            }
            else
            {
                Debug.Log("CATEGORIE " + Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1] + " FINIE A " + (float)Prefs.Instance.pref_questionCatValidate[Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1]] / (float)Prefs.Instance.allQuestions[Prefs.Instance.catID[MainManager.Instance.currentQuizz.CategoryID - 1]] * 100f + " % !!!!");

            }
        }

        if (SoundManager.Instance.pref_sound.val)
        {
            // Below 33 percent there is no applause, 33 to under 66 gets the small one, 66 and up
            // the big one, all only when sound is on.
            if (ratioScore >= 33 && ratioScore < 66)
                SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_smallApplause);
            else if (ratioScore >= 66)
                SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_bigApplause);
        }

        GJ_LBLappreciationResult.text = Prefs.appreciations[index];
        // The stored best level per category id only rises; the best label then shows the stored
        // value, which equals index after an improvement.
        if (index > Prefs.Instance.pref_bestAppreciations[GlobalManager.Instance.categoryId])
            Prefs.Instance.pref_bestAppreciations[GlobalManager.Instance.categoryId] = index;
        GJ_LBLbestAppreciation.text = TextManager.translate["res_bestAppreciation"] + Prefs.appreciations[Prefs.Instance.pref_bestAppreciations[GlobalManager.Instance.categoryId]];

        //Mise à jour des best et worst Serie
        int tmpSb = -1;
        int tmpSy = -1;
        int tmpSg = -1;
        // tmpSb, tmpSy and tmpSg stay -1 unless their best series is beaten, and then hold the
        // previous best; the three best and worst pairs follow the same rules.
        if (MainManager.Instance.GoodAnswerCount > Prefs.Instance.pref_MbestSerie.val)
        {
            tmpSb = Prefs.Instance.pref_MbestSerie.val;
            Prefs.Instance.pref_MbestSerie.val = MainManager.Instance.GoodAnswerCount;
        }
        if (MainManager.Instance.GoodAnswerCount > Prefs.Instance.pref_YbestSerie.val)
        {
            tmpSy = Prefs.Instance.pref_YbestSerie.val;
            Prefs.Instance.pref_YbestSerie.val = MainManager.Instance.GoodAnswerCount;
        }
        if (MainManager.Instance.GoodAnswerCount > Prefs.Instance.pref_GbestSerie.val)
        {
            tmpSg = Prefs.Instance.pref_GbestSerie.val;
            Prefs.Instance.pref_GbestSerie.val = MainManager.Instance.GoodAnswerCount;
        }

        // E.g. with best 4 and worst -1, a score of 7 makes best 7 and seeds worst with 4.
        if (Prefs.Instance.pref_MworstSerie.val==-1 && tmpSb != -1 && tmpSb != Prefs.Instance.pref_MbestSerie.val) //S'il n'y avait pas de worst et que l'avant best Serie n'est pas égal à 0 et à la nouvelle best serie
        {
            Prefs.Instance.pref_MworstSerie.val = tmpSb; //On met la worstSerie au score precedent de bestSerie
        }
        // A later score of 3 then lowers worst to 3; while worst is still -1, a score that differs
        // from the best sets it directly, and a score equal to the best leaves it unset.
        if (MainManager.Instance.GoodAnswerCount <= Prefs.Instance.pref_MworstSerie.val || (Prefs.Instance.pref_MworstSerie.val == -1 && MainManager.Instance.GoodAnswerCount != Prefs.Instance.pref_MbestSerie.val)) //Si il y a un nouveau worst Score OU si c'est le premier worst ET que worstSerie! = bestserie
        {
            Prefs.Instance.pref_MworstSerie.val = MainManager.Instance.GoodAnswerCount;
        }
        if (Prefs.Instance.pref_YworstSerie.val == -1 && tmpSy != -1 && tmpSy != Prefs.Instance.pref_YbestSerie.val)
        {
            Prefs.Instance.pref_YworstSerie.val = tmpSy;
        }
        if (MainManager.Instance.GoodAnswerCount <= Prefs.Instance.pref_YworstSerie.val || (Prefs.Instance.pref_YworstSerie.val == -1 && MainManager.Instance.GoodAnswerCount != Prefs.Instance.pref_YbestSerie.val))
        {
            Prefs.Instance.pref_YworstSerie.val = MainManager.Instance.GoodAnswerCount;
        }
        if (Prefs.Instance.pref_GworstSerie.val == -1 && tmpSg != -1 && tmpSg != Prefs.Instance.pref_GbestSerie.val)
        {
            Prefs.Instance.pref_GworstSerie.val = tmpSg;
        }
        if (MainManager.Instance.GoodAnswerCount <= Prefs.Instance.pref_GworstSerie.val || (Prefs.Instance.pref_GworstSerie.val == -1 && MainManager.Instance.GoodAnswerCount != Prefs.Instance.pref_GbestSerie.val))
        {
            Prefs.Instance.pref_GworstSerie.val = MainManager.Instance.GoodAnswerCount;
        }

        // Starts shooting right away, besides the delayed start from OnEnable.
        MainManager.Instance.GJbuttonPicture.GetComponent<PhotoTaker>().StartShooting("InGame");
        Prefs.Instance.pref_numberGame.val++;
        // pref_numberGame counts finished games; every numGameForA4R-th game, e.g. the 5th and
        // 10th if it is 5, opens the rating prompt unless pref_noAsk is set.
        if (Prefs.Instance.pref_numberGame.val % Prefs.numGameForA4R == 0) //Tous les x parties
        {
            if (!Prefs.Instance.pref_noAsk.val)
                MainManager.Instance.switchAsk4Rate();
        }
    }

    IEnumerator delay_GJappear(float delay) {
        yield return new WaitForSeconds(delay);
        MainManager.Instance.GJbuttonPicture.GetComponent<PhotoTaker>().StartShooting("InGame");
    }
}
