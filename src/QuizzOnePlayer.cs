/*
 * Drives the single-player question screen: it toggles an animated pause panel from the back key,
 * a system pause or UI calls, shows four or six answer buttons by difficulty, and loads each
 * question's illustration from an empty URL, a local cache or the network, fitting it into a
 * 189-unit box. switchPause and its two delayed coroutines share PauseIsPlayingReverse and
 * isPaused, and each toggle cancels whichever coroutine is still pending. loadImg records
 * lastImageUrl before any wait so an older download that finishes late is dropped, and it saves
 * each valid download to the cache for later calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class QuizzOnePlayer : MonoBehaviour {
    public UnityEngine.UI.Image tex;
    public RectTransform question;

    public Text LabelQuestion;
    public Text LabelCategory;
    public Text LabelScore;
    public Text LabelImageSource;

    public QuizzButton Button1;
    public QuizzButton Button2;
    public QuizzButton Button3;
    public QuizzButton Button4;
    public QuizzButton Button5;
    public QuizzButton Button6;

    public GameObject panelAnswers;
    public GameObject panelNext;
    public GameObject panelGoodAnswer;
    public GameObject panelBadAnswer;

    public GameObject panelPause;
    public UITweenPosition pauseAnim;
    public UITweenColor BackPauseAnim;

    public GlobalEnums.enumDifficulty difficulty;
    public UnityEngine.UI.Image AnswerLock;
    public Texture defaultTexture;

    //Pause menu :
    [Header("Pause")]
    public Text Pause_LBLcategory;
    public Text Pause_LBLscore;

    /// <summary>
    /// Set at the start of every loadImg call and compared after the download to tell whether that
    /// request is still the latest one.
    /// </summary>
    private string lastImageUrl = string.Empty;

    bool isPaused = false;
    /// <summary>
    /// Set only by the Escape path so switchPause plays the back sound; switchPause clears it on
    /// every call, so toggles from other callers stay silent.
    /// </summary>
    private bool backPhoneButton = false;
    /// <summary>
    /// True from the start of the close tween until delay_hidePause deactivates the panel; while
    /// true, switchPause neither reopens nor closes it again.
    /// </summary>
    private bool PauseIsPlayingReverse = false;

    /// <summary>
    /// Makes the same PluginScript calls that closing the pause makes, and starts with the panel
    /// inactive, which the opening branch of switchPause needs.
    /// </summary>
    void Start() {
        PluginScript.Instance.hidePub(1);
        PluginScript.Instance.showPub(0, 0, 0);
        isPaused = false;
        panelPause.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the pause panel when the app goes to the background, unless it already counts as
    /// paused; resuming does not close it, so the player comes back to the pause menu.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (!isPaused)
                switchPause();
        }
    }
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) //Quand on appuie sur le bouton Back du périphérique Android
        {
            // While the share panel is open, Escape first shrinks an enlarged screenshot preview,
            // and a later press closes the panel once the preview is back at its initial scale;
            // while its scale tween is playing, the press only plays the sound.
            if (MainManager.Instance.panelFakeShare.activeSelf)
            {
                if (SoundManager.Instance.pref_sound.val)
                    SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);
                if (MainManager.Instance.buttonPicture.GetComponent<TakePicture>().screen.transform.localScale != MainManager.Instance.buttonPicture.GetComponent<TakePicture>().initScale && !MainManager.Instance.buttonPicture.GetComponent<TakePicture>().ts.isPlaying)
                {
                    MainManager.Instance.buttonPicture.GetComponent<TakePicture>().sizeDown();
                }
                else if (MainManager.Instance.buttonPicture.GetComponent<TakePicture>().screen.transform.localScale == MainManager.Instance.buttonPicture.GetComponent<TakePicture>().initScale && !MainManager.Instance.buttonPicture.GetComponent<TakePicture>().ts.isPlaying)
                {
                    MainManager.Instance.panelFakeShare.SetActive(false);
                }
            }
            else
            {
                // Marks this toggle as coming from the back key so switchPause plays the back
                // sound.
                backPhoneButton = true;
                switchPause();
            }
        }
    }

    public void switchPause() {
        if (panelPause.activeSelf && !PauseIsPlayingReverse) { //On Fait disparaitre la pause
            if (backPhoneButton && SoundManager.Instance.pref_sound.val)
                SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);

			// Input is cut at once, before the slide-out, so the pause buttons cannot fire during
			// the tween.
			panelPause.GetComponent<CanvasGroup> ().interactable = false;
			PluginScript.Instance.hidePub (1);
            // The tween runs from x = -1000 to the current position and is played in reverse, so
            // the panel slides from where it is to x = -1000; a panel at (0, 0, 0) ends at (-1000,
            // 0, 0).
            pauseAnim.to = pauseAnim.GetComponent<RectTransform>().anchoredPosition3D;
            pauseAnim.from = new Vector3(-1000, pauseAnim.GetComponent<RectTransform>().anchoredPosition3D.y, pauseAnim.GetComponent<RectTransform>().anchoredPosition3D.z);
            pauseAnim.PlayReverse();
            // Reverse play fades the backdrop from its current color to transparent white.
            BackPauseAnim.to = BackPauseAnim.GetComponent<Image>().color;
            BackPauseAnim.from = new Color(1f, 1f, 1f, 0);
            BackPauseAnim.PlayReverse();
            // Both coroutines are stopped first so a pending delay_showPause cannot make the panel
            // interactable again after the close has begun.
            StopCoroutine("delay_hidePause");
            StopCoroutine("delay_showPause");
            // Started by name with the tween time as argument, so the StopCoroutine calls by name
            // can cancel it.
            StartCoroutine("delay_hidePause", pauseAnim.time);

            PauseIsPlayingReverse = true;
		}
		else if (!panelPause.activeSelf) { //On Fait apparaitre la pause
            if (backPhoneButton && SoundManager.Instance.pref_sound.val)
                SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back);
                
			PluginScript.Instance.hidePub(0);
			panelPause.GetComponent<CanvasGroup> ().interactable = false;
			// The panel is activated before its tween starts and stays non-interactable until
			// delay_showPause runs after pauseAnim.time.
			panelPause.gameObject.SetActive(true);
			// Slides from wherever the panel sits now, for example x = -1000 after a close, to the
			// origin.
			pauseAnim.from = pauseAnim.GetComponent<RectTransform>().anchoredPosition3D;
			pauseAnim.to = Vector3.zero;
			pauseAnim.Play ();
			BackPauseAnim.from = BackPauseAnim.GetComponent<Image>().color;
			// The backdrop fades to white at alpha 0.7.
			BackPauseAnim.to = new Color (1f, 1f, 1f, .7f);
			BackPauseAnim.Play ();

			StopCoroutine ("delay_showPause");
			StopCoroutine ("delay_hidePause");
			StartCoroutine ("delay_showPause", pauseAnim.time);
		}
        backPhoneButton = false;
		// The panel counts as paused until its close tween starts, also when a call arrives while
		// that tween is still playing and neither branch ran.
		isPaused = panelPause.activeSelf && !PauseIsPlayingReverse;
    }
	/// <summary>
	/// Runs after the open tween's duration, then calls showPub(1) and lets the pause buttons take
	/// input.
	/// </summary>
	IEnumerator delay_showPause(float delay) {
		yield return new WaitForSeconds (delay);
		PluginScript.Instance.showPub (1);
		panelPause.GetComponent<CanvasGroup> ().interactable = true;
	}
	/// <summary>
	/// Runs after the close tween's duration, deactivates the panel and clears
	/// PauseIsPlayingReverse, which is what lets switchPause open the pause again.
	/// </summary>
	IEnumerator delay_hidePause(float delay) {
		yield return new WaitForSeconds (delay);
		PluginScript.Instance.showPub (0);
		panelPause.gameObject.SetActive(false);
        PauseIsPlayingReverse = false;
    }
    /// <summary>
    /// Resets all six buttons, including 5 and 6 even when setDifficulty has hidden them.
    /// </summary>
    public void resetButtons() {
        Button1.resetButton();
        Button2.resetButton();
        Button3.resetButton();
        Button4.resetButton();
        Button5.resetButton();
        Button6.resetButton();
    }

    /// <summary>
    /// Normal hides the fifth and sixth answer buttons and Hard shows them; any other enum value
    /// leaves their visibility as it was.
    /// </summary>
    public void setDifficulty(GlobalEnums.enumDifficulty __difficulty) {
        difficulty = __difficulty;

        switch (difficulty) {
            case GlobalEnums.enumDifficulty.Normal:
                Button5.gameObject.SetActive(false);
                Button6.gameObject.SetActive(false);
                break;
            case GlobalEnums.enumDifficulty.Hard:
                Button5.gameObject.SetActive(true);
                Button6.gameObject.SetActive(true);
                break;
        }
    }

    public void hideIllustration() {
        tex.gameObject.SetActive(false);
    }

    public void showIllustration(){
        tex.gameObject.SetActive(true);
    }

    /// <summary>
    /// Calls are not queued: each starts its own coroutine, and a later call with a different URL
    /// makes an earlier download drop its result.
    /// </summary>
    public void loadImage(string url, string author, string imgSourceUrl)
    {
        StartCoroutine(loadImg(url, author, imgSourceUrl));
    }

    IEnumerator loadImg(string url, string author, string imgSourceUrl)
    {
        // Each load starts with the credit label hidden and the image at 200 x 200; only a cached
        // image or a valid download shows the label again.
        LabelImageSource.gameObject.SetActive(false);
        tex.rectTransform.sizeDelta = new Vector2(200, 200);

        lastImageUrl = url;

        // An empty URL goes straight to the default texture without touching the cache or the
        // network.
        if (url == string.Empty)
        {
            // AUCUN TEXTURE !
            LabelImageSource.gameObject.SetActive(false);
            tex.sprite = Sprite.Create((Texture2D)defaultTexture, new Rect(0, 0, defaultTexture.width, defaultTexture.height), new Vector2(0, 0), 1);
            tex.preserveAspect = true;

            // The size is still 200 x 200 here, so the width test always passes and the image is
            // scaled by width to 189, keeping its aspect; a 400 x 300 texture gives 189 x 141.75.
            int maxW = 189;
            int maxH = 189;
            if (tex.rectTransform.sizeDelta.x > maxW)
            {
                tex.rectTransform.sizeDelta = new Vector2(maxW, defaultTexture.height / ((float)defaultTexture.width / (float)maxW));
            }
            // For a 300 x 600 texture the width step gives 189 x 378, so this step rescales by
            // height to 94.5 x 189, which fits the 189 x 189 box.
            if (tex.rectTransform.sizeDelta.y > maxH)
            {
                tex.rectTransform.sizeDelta = new Vector2(defaultTexture.width / ((float)defaultTexture.height / (float)maxH), maxH);
            }
            MainManager.Instance.projoManager.setTweenPostion(GlobalEnums.enumProjoDirection.ToTop);
            showIllustration();
            yield break;
        }

        // A cached image is decoded from the bytes getImageCache returns; LoadImage resizes the
        // 512 x 512 texture to the image's own dimensions.
        if (ImageCacheManager.Instance.isUrlInCache(url))
        {
            Texture2D t2 = new Texture2D(512, 512, TextureFormat.RGBA32, false);
            t2.LoadImage(ImageCacheManager.Instance.getImageCache(url, this.gameObject, "setTexture"));

            tex.sprite = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0, 0), 1);
            // Alpha is forced to 1 for a real image; the default-texture paths leave the color as
            // it is.
            tex.color = new Color(tex.color.r, tex.color.g, tex.color.b, 1);
            tex.preserveAspect = true;
            // Unlike the empty-URL path, the size starts at the image's pixel size, so a 150 x 100
            // image stays 150 x 100 and only larger ones are fitted into 189 x 189.
            tex.rectTransform.sizeDelta = new Vector2(t2.width, t2.height);

            int maxW = 189;
            int maxH = 189;

            if (tex.rectTransform.sizeDelta.x > maxW)
            {
                tex.rectTransform.sizeDelta = new Vector2(maxW, t2.height / ((float)t2.width / (float)maxW));
            }
            if (tex.rectTransform.sizeDelta.y > maxH)
            {
                tex.rectTransform.sizeDelta = new Vector2(t2.width / ((float)t2.height / (float)maxH), maxH);
            }

            MainManager.Instance.projoManager.setTweenPostion(GlobalEnums.enumProjoDirection.ToTop);
            showIllustration();
            LabelImageSource.text = "Source image Flickr : " + author;
            LabelImageSource.GetComponent<FlickrLabel>().flickrURL = imgSourceUrl;
            LabelImageSource.gameObject.SetActive(true);
        }
        else
        {
            using WWW www = new WWW(url);
            yield return www;

            // A newer loadImage call has replaced this one, so its result, image or error, is
            // dropped and cannot overwrite the current illustration.
            if (lastImageUrl != url)
                yield break;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D t = www.texture;

                Debug.Log("Img Url 2 get : " + url);

                string urlVal = string.Empty;
                // A 302 Found status is only logged; the image still goes through the checks
                // below.
                if (www.responseHeaders.TryGetValue("STATUS", out urlVal))
                {
                    if (urlVal.Contains("302") && urlVal.Contains("Found"))
                        Debug.Log("l'url n'est plus bonne");
                }

                bool urlExpired = false;
                if (www.responseHeaders.TryGetValue("EXPIRES", out urlVal))
                {
                    // Reads an RFC 1123 date such as "Sun, 06 Nov 1994 08:49:37 GMT": the day is
                    // at 5–6, the month name at 8–10, and the year at 12–15. Any other value, such
                    // as "0" or "-1", counts as already expired, as HTTP reads an invalid date.
                    bool rfc1123 = urlVal.Length >= 16;
                    string month = rfc1123 ? urlVal.Substring(8, 3) : string.Empty;
                    string intMonth = string.Empty;
                    switch (month)
                    {
                        case "Jan": intMonth = "01"; break;
                        case "Feb": intMonth = "02"; break;
                        case "Mar": intMonth = "03"; break;
                        case "Apr": intMonth = "04"; break;
                        case "May": intMonth = "05"; break;
                        case "Jun": intMonth = "06"; break;
                        case "Jul": intMonth = "07"; break;
                        case "Aug": intMonth = "08"; break;
                        case "Sep": intMonth = "09"; break;
                        case "Oct": intMonth = "10"; break;
                        case "Nov": intMonth = "11"; break;
                        case "Dec": intMonth = "12"; break;
                    }
                    // For the example date this builds "06 11 1994", matching the "dd MM yyyy"
                    // format; an unknown month name leaves the month empty, the parse fails and
                    // the URL counts as expired.
                    string date = rfc1123 ? urlVal.Substring(5, 2) + " " + intMonth + " " + urlVal.Substring(12, 4) : string.Empty;
                    System.DateTime expireDate;
                    // The parsed date has no time of day, so it is midnight; an expiry later on
                    // the current day already compares as past and counts as expired.
                    if (!System.DateTime.TryParseExact(date, "dd MM yyyy", null, System.Globalization.DateTimeStyles.None, out expireDate) || expireDate <= System.DateTime.Now)
                    {
                        Debug.Log("l'url a expiré le " + urlVal);
                        urlExpired = true;
                    }
                }

                // A redirect whose target contains both "photo" and "unavailable", or an expired
                // URL, shows the default texture and skips the cache; any other redirect falls
                // through and the downloaded texture is used.
                if (www.responseHeaders.ContainsKey("LOCATION") || urlExpired)
                {
                    if (www.responseHeaders.TryGetValue("LOCATION", out urlVal) || urlExpired)
                    {
                        Debug.Log("url val : " + urlVal);
                        // && binds tighter than ||, so urlExpired alone is enough whatever urlVal
                        // holds.
                        if (!string.IsNullOrEmpty(urlVal) && urlVal.Contains("photo") && urlVal.Contains("unavailable") || urlExpired)
                        {
                            Debug.Log("PHOTO UNAVAILABLE : " + url);
                            LabelImageSource.gameObject.SetActive(false);
                            tex.sprite = Sprite.Create((Texture2D)defaultTexture, new Rect(0, 0, defaultTexture.width, defaultTexture.height), new Vector2(0, 0), 1);
                            tex.preserveAspect = true;

                            int maxWtmp = 189;
                            int maxHtmp = 189;
                            if (tex.rectTransform.sizeDelta.x > maxWtmp)
                            {
                                tex.rectTransform.sizeDelta = new Vector2(maxWtmp, defaultTexture.height / ((float)defaultTexture.width / (float)maxWtmp));
                            }
                            if (tex.rectTransform.sizeDelta.y > maxHtmp)
                            {
                                tex.rectTransform.sizeDelta = new Vector2(defaultTexture.width / ((float)defaultTexture.height / (float)maxHtmp), maxHtmp);
                            }
                            MainManager.Instance.projoManager.setTweenPostion(GlobalEnums.enumProjoDirection.ToTop);
                            showIllustration();
                            yield break;

                        }
                    }
                }

                // COOOL ON EST DANS LE CAS DE L'IMAGE VALIDE !
                ImageCacheManager.Instance.saveImageCache(url, www.texture.EncodeToJPG());

                // With the JPG copy now cached under the request URL, so later loads of it take
                // the cache branch, the downloaded texture is shown at its pixel size and fitted
                // like the cached one.
                tex.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0, 0), 1);
                tex.color = new Color(tex.color.r, tex.color.g, tex.color.b, 1);
                tex.preserveAspect = true;
                tex.rectTransform.sizeDelta = new Vector2(t.width, t.height);

                int maxW = 189;
                int maxH = 189;

                if (tex.rectTransform.sizeDelta.x > maxW)
                {
                    tex.rectTransform.sizeDelta = new Vector2(maxW, t.height / ((float)t.width / (float)maxW));
                }
                if (tex.rectTransform.sizeDelta.y > maxH)
                {
                    tex.rectTransform.sizeDelta = new Vector2(t.width / ((float)t.height / (float)maxH), maxH);
                }

                MainManager.Instance.projoManager.setTweenPostion(GlobalEnums.enumProjoDirection.ToTop);
                showIllustration();
                LabelImageSource.text = "Source image Flickr : " + author;
                LabelImageSource.GetComponent<FlickrLabel>().flickrURL = imgSourceUrl;
                LabelImageSource.gameObject.SetActive(true);
            }
            else
            {
                // On a network error the default texture is shown without resizing or
                // preserveAspect, so it keeps the 200 x 200 size set at the start, and the credit
                // label stays hidden.
                Debug.Log("Erreur réseau, pas d'image !");
                tex.sprite = Sprite.Create((Texture2D)defaultTexture, new Rect(0, 0, defaultTexture.width, defaultTexture.height), new Vector2(0, 0), 1);

                MainManager.Instance.projoManager.setTweenPostion(GlobalEnums.enumProjoDirection.ToTop);
                showIllustration();
            }
        }
    }

    public void setTexture(Texture2D tex) {
    }

    public void updateScoreLabel() {
        // Fills %1s with QuestionCount and %2s with totalQuestionsCount in two translated
        // templates, for example 3 and 10, one for the game label and one for the pause label.
        LabelScore.text = TextManager.translate["res_quizz"].Replace("%1s", MainManager.Instance.QuestionCount.ToString()).Replace("%2s", MainManager.Instance.totalQuestionsCount.ToString());
		Pause_LBLscore.text = TextManager.translate ["res_question"].Replace ("%1s", MainManager.Instance.QuestionCount.ToString ()).Replace ("%2s", MainManager.Instance.totalQuestionsCount.ToString ());
    }
}
