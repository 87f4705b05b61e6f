/*
 * Drives the home scene's menus as a singleton: it lays out the home buttons, builds the category
 * list from the database, and switches between the home, categories, quit, settings and stats
 * panels with fade or fill tweens. switchPanel records which panel to show next and hides the
 * visible one. That hide's coroutine deactivates it after its tween, moves the background through
 * BG_anim, and then shows the pending panel, so panelToShow is state shared across those steps.
 * The Escape key and the back button both go through Back, which also closes the game services
 * page, the rate prompt and the share preview.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIRootHome : MonoBehaviour {

	public	GameObject	panelHome;
	public	GameObject	panelCategories;

	public	GameObject	panelLevels;
	public  AnimPopup	levels;

	public	GameObject	panelQuit;
	public	GameObject	panelSettings;
	public	GameObject	panelStats;
	public	GameObject	panelFakeShare;
	public 	GameObject	panelGameServices;
	public	UITweenPosition	pageGameServices;
	public	UITweenColor	backPageGameServices;

	public	GlobalEnums.enumHomePanels	currentHomePanel;

	/// <summary>
	/// The CanvasGroup last passed to delay_ShowPanel; switchPanel treats its interactable flag as
	/// a busy lock.
	/// </summary>
	public	CanvasGroup	currentPanel;
	public	Transform		gridCategories;
	public	GameObject	prefabCatButton;
	/// <summary>
	/// Indexed by position in the database category list, with the final entry reserved for the
	/// random button.
	/// </summary>
	public	List<Sprite>	catIcones;
	
	
	
	public BackgroundAnim BG_anim;

	private	static	UIRootHome	instance =	null;
	public	static	UIRootHome	Instance 	{ get { return instance; }}

	void	Awake()
	{
        // Destroy takes effect at the end of the frame, so the version label and button layout
        // below still run on a duplicate.
        if (instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
            Debug.Log("Destroy UIRootHome instance !");
        }
        else
        {
            instance = this;
        }

        // PluginScript.Instance must already exist when this Awake runs.
        lbl_version.text = "v " + PluginScript.Instance.versionCode;


        InitButtonsPos();
	}


    [Header("Buttons Home")]
    public RectTransform AotD;
    public RectTransform GS;
    public RectTransform FB;
    public RectTransform Share;
    public RectTransform Newsletters;
    public RectTransform Settings;

    /// <summary>
    /// Transform anchors to its new position according to device device.
    /// Amazon version : the 2 first button move to the second line
    /// </summary>
    void InitButtonsPos()
    {
        // Each button is centred in one of nbrRows equal columns, with x anchor indexPos / (2 *
        // nbrRows) for odd indexPos; with six columns AotD gets 1/12, GS 3/12, FB 5/12, and so on
        // up to Settings at 11/12.
        float nbrRows = 6;  // base nbr row : 1 * 6
        float offsetY = 0f;  // offset for second and 3rd rows
        int indexPos = 1;

        if (!CheckAmazon.is_Amazon)
        {
            AotD.anchorMax = AotD.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, AotD.anchorMax.y + offsetY);
            // Unlike the other buttons, AotD keeps its anchored y and has only its x offset
            // zeroed.
            AotD.anchoredPosition = new Vector2(0, AotD.anchoredPosition.y);    // vertical position is not related anchors. Reset it.
            indexPos += 2;

            GS.anchorMax = GS.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, GS.anchorMax.y + offsetY);
            GS.anchoredPosition = Vector2.zero;    // vertical position is not related anchors. Reset it.
            indexPos += 2;
        }
        else
        {
            // When CheckAmazon.is_Amazon is set, AotD and GS keep their positions. The other four
            // use four columns, from FB at 1/8 to Settings at 7/8, each raised by 0.05 in anchor
            // y.
            nbrRows = 4;
            offsetY = 0.05f;
        }

        FB.anchorMax = FB.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, FB.anchorMax.y + offsetY);
        FB.anchoredPosition = Vector2.zero;    // vertical position is not related anchors. Reset it.

        indexPos += 2;
        Share.anchorMax = Share.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, Share.anchorMax.y + offsetY);
        Share.anchoredPosition = Vector2.zero;    // vertical position is not related anchors. Reset it.

        indexPos += 2;
        Newsletters.anchorMax = Newsletters.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, Newsletters.anchorMax.y + offsetY);
        Newsletters.anchoredPosition = Vector2.zero;    // vertical position is not related anchors. Reset it.

        indexPos += 2;
        Settings.anchorMax = Settings.anchorMin = new Vector2(1f / (nbrRows * 2) * indexPos, Settings.anchorMax.y + offsetY);
        Settings.anchoredPosition = Vector2.zero;    // vertical position is not related anchors. Reset it.
    }



    [Header("Settings")]
    public StatsFriends FBmanager;
    public Text lbl_version;

    /// <summary>
    /// Update appreciation : "élève > 50% > élève argumenté > etc"
    /// </summary>
    void	updateAppreciation()
    {
		string	app = string.Empty;
        // Percentage of validated questions over the total; casting the count to float keeps the
        // division from truncating. For example, 90 of 200 gives 45, which falls in the 30–50 band
        // and picks appreciations[3].
        float res = (float)Prefs.Instance.pref_numQuestionValidate.val / Prefs.numTotalQuestions * 100;
        // Bands are half-open, from the lower bound up to the next, with 0 and 100-or-more as
        // their own entries. A total of zero with some validated questions gives infinity and the
        // last entry, while 0 of 0 gives NaN, matches no band and leaves the text empty.
        if (res == 0)
        {
            app = Prefs.appreciations[0];
        }
        else if (res > 0 && res < 15)
        {
            app = Prefs.appreciations[1];
        }
        else if (res >= 15 && res < 30)
        {
            app = Prefs.appreciations[2];
        }
        else if (res >= 30 && res < 50)
        {
            app = Prefs.appreciations[3];
        }
        else if (res >= 50 && res < 60)
        {
            app = Prefs.appreciations[4];
        }
        else if (res >= 60 && res < 70)
        {
            app = Prefs.appreciations[5];
        }
        else if (res >= 70 && res < 80)
        {
            app = Prefs.appreciations[6];
        }
        else if (res >= 80 && res < 100)
        {
            app = Prefs.appreciations[7];
        }
        else if (res >= 100)
        {
            app = Prefs.appreciations[8];
        }

        // Stored statically on Prefs rather than returned; Start and the Stats switch both refresh
        // it.
        Prefs.appreciation = app;
    }


    [Header("Ask4Rate")]
    public GameObject panelAsk4Rate;    //! the ask4rate panel
    public Text contentAsk4Rate;        //! text (with link)
    public UITweenPosition A4RAnim;     //! translate the short panel
    public UITweenColor BackA4RAnim;    //! alpha the background behind the panel

    /// <summary>
    /// True while the hide animation runs, so a call during it neither restarts the hide nor shows
    /// the panel again.
    /// </summary>
    private bool A4RisPlayingReverse = false;
    //! switch ask4rate view - set to null or play to_a4rview animation
    public void switchAsk4Rate()
    {
        // hide question
        if (panelAsk4Rate.activeSelf && !A4RisPlayingReverse)
        {
            // Interaction is cut before the slide starts so taps cannot land mid-animation.
            panelAsk4Rate.GetComponent<CanvasGroup>().interactable = false;

            // hide panel
            A4RAnim.to = A4RAnim.GetComponent<RectTransform>().anchoredPosition3D;
            // With to set to the current position and from set to y 1000, playing in reverse
            // slides the panel from where it is toward 1000.
            A4RAnim.from = new Vector3(A4RAnim.GetComponent<RectTransform>().anchoredPosition3D.x, 1000, A4RAnim.GetComponent<RectTransform>().anchoredPosition3D.z);
            A4RAnim.PlayReverse();

            // hide bg
            BackA4RAnim.to = BackA4RAnim.GetComponent<Image>().color;
            BackA4RAnim.from = new Color(1, 1, 1, 0);
            BackA4RAnim.PlayReverse();

            // Both delay coroutines are stopped by name so a pending show cannot re-enable input,
            // nor a pending hide deactivate the panel, after the direction changes; stopping by
            // name works because they are also started by name.
            StopCoroutine("delay_hideA4R");
            StopCoroutine("delay_showA4R");
            StartCoroutine("delay_hideA4R", A4RAnim.time);

            A4RisPlayingReverse = true;
        }
        // show this question
        else if (!panelAsk4Rate.activeSelf)
        {
            // The prompt text comes from TextManager, with its %1s placeholder replaced by the app
            // name.
            contentAsk4Rate.text = TextManager.translate["res_ask4rate"].Replace("%1s", TextManager.translate["app_name"]);
            // The panel is activated without input, and delay_showA4R enables input once the
            // slide-in time has passed.
            panelAsk4Rate.GetComponent<CanvasGroup>().interactable = false;
            panelAsk4Rate.gameObject.SetActive(true);

            // show panel
            A4RAnim.from = A4RAnim.GetComponent<RectTransform>().anchoredPosition3D;
            A4RAnim.to = Vector3.zero;
            A4RAnim.Play();

            // show bg
            BackA4RAnim.from = BackA4RAnim.GetComponent<Image>().color;
            BackA4RAnim.to = new Color(1, 1, 1, 0.7f);
            BackA4RAnim.Play();

            StopCoroutine("delay_showA4R");
            StopCoroutine("delay_hideA4R");
            StartCoroutine("delay_showA4R", A4RAnim.time);
        }
    }

    //! wait anim end before allows interaction
    IEnumerator delay_showA4R(float delay)
    {
        yield return new WaitForSeconds(delay);
        panelAsk4Rate.GetComponent<CanvasGroup>().interactable = true;
    }
    IEnumerator delay_hideA4R(float delay)
    {
        // Deactivating after the tween and then clearing the flag lets the next call take the show
        // branch again.
        yield return new WaitForSeconds(delay);
        panelAsk4Rate.gameObject.SetActive(false);

        A4RisPlayingReverse = false;
    }
    
    // Use this for initialization
	void Start () {
        PluginScript.Instance.showPromo();

        // The prompt opens when the launch count is a multiple of numLaunchForA4R and the player
        // has not opted out; if that constant were 5, it would open on launches 5, 10 and 15.
        Prefs.Instance.pref_numberLaunch.val++;

        if((Prefs.Instance.pref_numberLaunch.val % Prefs.numLaunchForA4R == 0) && !Prefs.Instance.pref_noAsk.val)
        {
            switchAsk4Rate();
        }

		
		// update globals
		updateAppreciation();
	
		// play home music
		SoundManager.Instance.SwitchMusic("Home");

        // Init deactivates every panel, stores the home fade tween in ta and fades home in. Later
        // hidePanel and switchPanel calls rely on ta having been set here.
        switchPanel(GlobalEnums.enumHomePanels.Init);
        
        int level1 = 0, level2 = 0, level3 = 0;
        int maxRow = 6;

		// fill - get from DB
		List<DBCategory>	tmpList = DBManager.Instance.getCategoriesFullList<DBCategory>();

        // fit drawer height
        float adaptHeight = (prefabCatButton.GetComponent<RectTransform>().sizeDelta.y * (maxRow + 1)) + 20;
        // The grid height is maxRow + 1 button heights plus 20, then another 20: a 100-unit button
        // with maxRow 6 gives 7 * 100 + 20 + 20 = 740.
        gridCategories.GetComponent<RectTransform>().sizeDelta = new Vector2(gridCategories.GetComponent<RectTransform>().sizeDelta.x, adaptHeight + 20);

        int rowIndex = 0;


        // alternate version : 14/12/2015 : hide some categories
        for (int i = 0; i < tmpList.Count; i++)
        {
            // Only the six listed category IDs get a button, in database order; other rows are
            // skipped.
            if (tmpList[i].CategoryID == 17 /*Things*/ || tmpList[i].CategoryID == 1    // France
                || tmpList[i].CategoryID == 10 /*Monde*/ || tmpList[i].CategoryID == 3 // Culture
                || tmpList[i].CategoryID == 2   // Sport
                || tmpList[i].CategoryID == 12  // Pointes
                )
            {
                GameObject tmp = Instantiate(prefabCatButton, Vector3.zero, Quaternion.identity) as GameObject;
                tmp.transform.SetParent(gridCategories);
                tmp.transform.localScale = Vector3.one;

                // The icon is picked by the database index i, not rowIndex, so catIcones must line
                // up with the full category list, skipped entries included.
                tmp.GetComponent<ButtonHome>().icn.sprite = catIcones[i];

                RectTransform tmpRect = tmp.GetComponent<Image>().rectTransform;
                // Buttons are centred horizontally and step down by 1/(maxRow + 1) per row: row 0
                // sits at anchor y 1, row 1 at about 0.857 and row 6 at 1/7.
                tmpRect.anchorMax = tmpRect.anchorMin = new Vector2(0.5f, 1f - ((1f / (maxRow + 1)) * rowIndex));
                tmpRect.anchoredPosition3D = Vector3.zero;

                // Only shown categories add to the totals that the random button receives.
                level1 += tmpList[i].Level1Count;
                level2 += tmpList[i].Level2Count;
                level3 += tmpList[i].Level3Count;

                tmp.GetComponent<ButtonHome>().setCategoryLabel(tmpList[i].Category, tmpList[i].CategoryID, tmpList[i].Level1Count, tmpList[i].Level2Count, tmpList[i].Level3Count);
                rowIndex++;
            }
        }

        // Add random button
        GameObject random = Instantiate(prefabCatButton, Vector3.zero, Quaternion.identity) as GameObject;
        // The random button takes the last icon and the row after the last category; with all six
        // categories present it lands on row 6, at anchor y 1/7.
        random.GetComponent<ButtonHome>().icn.sprite = catIcones[catIcones.Count - 1];
        random.transform.SetParent(gridCategories);
        random.transform.localScale = Vector3.one;

        RectTransform randomRect = random.GetComponent<Image>().rectTransform;
        randomRect.anchorMax = randomRect.anchorMin = new Vector2(0.5f, 1f - ((1f / (maxRow + 1) * rowIndex)));
        randomRect.anchoredPosition3D = Vector3.zero;

        // It gets ID -1 and the summed level counts of the shown categories.
        random.GetComponent<ButtonHome>().setCategoryLabel("Aléatoire", -1, level1, level2, level3);



        Debug.Log("level 1 : " + DBManager.Instance.totalQuizzByLevelCount(1));
        Debug.Log("level 2 : " + DBManager.Instance.totalQuizzByLevelCount(2));
        Debug.Log("level 3 : " + DBManager.Instance.totalQuizzByLevelCount(3));
	}

    void Update()
    {
        // quit current
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape follows the same path as the on-screen back button.
            Back();
        }
    }

    IEnumerator delay_panelGS(float delay)
    {
        // Waits out the slide-out, then deactivates the page and clears GSplayingReverse so Back
        // can close the page again next time.
        yield return new WaitForSeconds(delay);
        panelGameServices.SetActive(false);

        GSplayingReverse = false;
    }

	//! recalled by btn Back
    bool GSplayingReverse = false;
 	public	void	Back()
	{
        // The back sound plays only when the sound preference is on.
        if (SoundManager.Instance.pref_sound.val)
        {
            SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_back, 0f);
        }

        // Back moves up one level. From Home it closes the game services page, or otherwise the
        // rate prompt, and asks to quit only when neither is open. Quit, Categories and Settings
        // return to Home, and Stats returns to Categories unless the share preview is open.
        switch (currentHomePanel)
		{
            case GlobalEnums.enumHomePanels.Home:

                // hide game services
                if (panelGameServices.activeSelf && !GSplayingReverse && !panelAsk4Rate.activeSelf)
                {
                    PluginScript.Instance.hidePub(0);

                    pageGameServices.to = pageGameServices.GetComponent<RectTransform>().anchoredPosition3D;
                    // The page slides toward x -1000 and keeps its y and z.
                    pageGameServices.from = new Vector3(-1000, pageGameServices.GetComponent<RectTransform>().anchoredPosition3D.y, pageGameServices.GetComponent<RectTransform>().anchoredPosition3D.z);
                    pageGameServices.PlayReverse();

                    backPageGameServices.to = backPageGameServices.GetComponent<Image>().color;
                    backPageGameServices.from = new Color(1, 1, 1, 0);
                    backPageGameServices.PlayReverse();

                    StopCoroutine("delay_panelGS");
                    StartCoroutine("delay_panelGS", pageGameServices.time);

                    GSplayingReverse = true;
                }
                else if (panelAsk4Rate.activeSelf && !panelGameServices.activeSelf)
                {
                    PluginScript.Instance.track("Home/Ask4Rate/ClickNo");
                    switchAsk4Rate();
                }
                else if(!panelGameServices.activeSelf && !panelAsk4Rate.activeSelf)
                    switchPanel(GlobalEnums.enumHomePanels.Quit);
				break;
            case GlobalEnums.enumHomePanels.Quit:
                switchPanel(GlobalEnums.enumHomePanels.Home);
                break;
            case GlobalEnums.enumHomePanels.Categories:
                switchPanel(GlobalEnums.enumHomePanels.Home);
                break;
		    case GlobalEnums.enumHomePanels.Settings:
			    switchPanel(GlobalEnums.enumHomePanels.Home);
				break;
		
		    case GlobalEnums.enumHomePanels.Stats:
                if (panelFakeShare.activeSelf)
                {
                    // With the share preview open, the first Back shrinks an enlarged screenshot
                    // and a later one closes the preview; presses made while ts is playing do
                    // nothing.
                    if (btnShare.screen.transform.localScale != btnShare.initScale && !btnShare.ts.isPlaying)
                    {
                        btnShare.sizeDown();
                    }
                    else if (btnShare.screen.transform.localScale == btnShare.initScale && !btnShare.ts.isPlaying)
                    {
                        PluginScript.Instance.hidePub(1);
                        PluginScript.Instance.showPub(0, 0, 0);
                        panelFakeShare.SetActive(false);
                    }
                }
                else
                {
                    switchPanel(GlobalEnums.enumHomePanels.Categories);
                }
				break;
		}
	}
	

    /// <summary>
    /// useAlpha and useFill choose the transition for every panel except home, which always fades.
    /// With both on, each hide and each show starts two delay coroutines.
    /// </summary>
    public bool useAlpha = false;
    public bool useFill = false;
    /// <summary>
    /// The home panel's alpha tween, assigned only by the Init switch; hidePanel and the Home
    /// switch both set its time.
    /// </summary>
    private UITweenAlpha ta;

    /// <summary>
    /// The panel that the hide coroutines reveal after their delay; the latest switchPanel call
    /// decides it.
    /// </summary>
    private GameObject panelToShow;

    public ButtonHome btnShare;     //! fake share : hide btn Share when in share mode

	/// <summary>
	/// Bascule l'affiche de l'un des panels
	/// </summary>
	public	void	switchPanel(GlobalEnums.enumHomePanels panel)
	{
        // Both pub slots are hidden before the guard, so even a refused switch hides them.
        PluginScript.Instance.hidePub(0);
        PluginScript.Instance.hidePub(1);
            
	    // A panel stays non-interactive while it is fading in, so switches are ignored until
	    // delay_ShowPanel turns input back on.
	    if(currentPanel != null && !currentPanel.interactable)
			return;

        switch (panel)
		{
            case GlobalEnums.enumHomePanels.Home:
                // Home shortens the fade to 0.25 s. hidePanel sets the same value, so the 0.5 s
                // from Init only applies to the first fade-in.
                ta.time = 0.25f;
                
                // The target panel is not hidden. A hide only schedules showPanel(panelToShow)
                // after its tween when its panel is active. showPanel skips a panel that is
                // already active, so extra hides cause no double show.
                hidePanel(panelStats);
                hidePanel(panelSettings);
                panelToShow = panelHome;
                hidePanel(panelCategories);
				hidePanel(panelQuit);

                break;
            case GlobalEnums.enumHomePanels.Categories:

				hidePanel(panelStats);
				hidePanel(panelSettings);
                hidePanel(panelHome);
                panelToShow = panelCategories;
                hidePanel(panelQuit);

                break;
            case GlobalEnums.enumHomePanels.Quit:
                
                hidePanel(panelStats);
                hidePanel(panelSettings);
                hidePanel(panelHome);
                hidePanel(panelCategories);
                panelToShow = panelQuit;

                break;
			case GlobalEnums.enumHomePanels.Settings:

                hidePanel(panelStats);
                panelToShow = panelSettings;
                hidePanel(panelHome);
                hidePanel(panelCategories);
				hidePanel(panelQuit);

                break;
            case GlobalEnums.enumHomePanels.Stats:

                panelToShow = panelStats;
                hidePanel(panelSettings);
                hidePanel(panelHome);
                hidePanel(panelCategories);
				hidePanel(panelQuit);

                // Stats refreshes the appreciation before its panel appears.
                updateAppreciation();

                break;
            case GlobalEnums.enumHomePanels.Init:
                
                // Init deactivates panels directly, with no tweens or coroutines, so no background
                // switch is started.
                panelStats.SetActive(false);
                panelSettings.SetActive(false);
                panelHome.SetActive(false);
                panelCategories.SetActive(false);
                panelQuit.SetActive(false);

                ta = panelHome.GetComponent<UITweenAlpha>();
                ta.time = 0.5f;

                panelToShow = panelHome;
                showPanel(panelToShow);

                // Init is recorded as Home, so Back and delay_HidePanel treat the starting state
                // as the home screen.
                panel = GlobalEnums.enumHomePanels.Home;

                break;
            default : 
                break;
		}

		currentHomePanel = panel;
	}

	void	showPanel(GameObject panel)
	{
			// Active panels are left alone, which is why several delay_HidePanel calls for one
			// switch cause only one show.
			if(!panel.activeSelf)
			{
				panel.SetActive(true);

                // show home panel
                if (panel == panelHome)
                {
                    Debug.Log("show panel home");

                    panel.GetComponent<UITweenAlpha>().Play();

                    // The CanvasGroup stays non-interactive until the fade time has passed.
                    StartCoroutine(delay_ShowPanel(panel.GetComponent<UITweenAlpha>().time, panel.GetComponent<CanvasGroup>()));
                }
                else
			    {
                    // To Categories and / or Settings panels
                    if (panel == panelQuit)
                        PluginScript.Instance.showPub(1, 0, 0);
                    else
                        PluginScript.Instance.showPub(0, 0, 0);
				    	
				    // Non-home panels show pub slot 1 for the quit panel and slot 0 for the
				    // others, then run whichever transitions are enabled.
				    if(useAlpha)
				    {
				        panel.GetComponent<UITweenAlpha>().Play();
				    	StartCoroutine( delay_ShowPanel(panel.GetComponent<UITweenAlpha>().time, panel.GetComponent<CanvasGroup>()) );
				    }
				    if(useFill)
				    {
						// The fill tween is taken from the first child, or from the second when
						// the first has none, so one of those two children must carry it.
						UITweenFill tf = panel.transform.GetChild(0).GetComponent<UITweenFill>();
						if(panel.transform.GetChild(0).GetComponent<UITweenFill>() == null)
							tf = panel.transform.GetChild(1).GetComponent<UITweenFill>();
                        // Showing fills horizontally over 0.5 s, while hidePanel uses a 0.25 s
                        // radial fill.
                        tf.time = 0.5f;
                        tf.delay = 0;
                        tf.FillMethod = Image.FillMethod.Horizontal;
				        tf.Play();
				        StartCoroutine( delay_ShowPanel(tf.time, panel.GetComponent<CanvasGroup>()) );
				    }
			    }
			}
	}

	void	hidePanel(GameObject panel)
	{
        // Resets the home fade to 0.25 s on every call, including calls for other panels.
        ta.time = 0.25f;

		// Inactive panels start no tween or coroutine, so only the panel currently visible drives
		// the move to panelToShow.
		if(panel.activeSelf)
		{
            if (panel == panelHome)
            {
                panel.GetComponent<UITweenAlpha>().delay = 0;
                panel.GetComponent<UITweenAlpha>().PlayReverse();

                StartCoroutine(delay_HidePanel(panel.GetComponent<UITweenAlpha>().time, panel));
            }
            else
            {
                if (useAlpha)
                {
                    panel.GetComponent<UITweenAlpha>().delay = 0;
                    panel.GetComponent<UITweenAlpha>().PlayReverse();

                    StartCoroutine(delay_HidePanel(panel.GetComponent<UITweenAlpha>().time, panel));
                }
                if (useFill)
                {
                    UITweenFill tf = panel.transform.GetChild(0).GetComponent<UITweenFill>();
                    if (panel.transform.GetChild(0).GetComponent<UITweenFill>() == null)
                        tf = panel.transform.GetChild(1).GetComponent<UITweenFill>();
                    tf.time = 0.25f;
                    tf.delay = 0;
                    tf.FillMethod = Image.FillMethod.Radial90;
                    tf.PlayReverse();
                    StartCoroutine(delay_HidePanel(tf.time, panel));
                }
            }

            
		}

        // The CanvasGroup loses input even when the panel was already inactive.
        panel.GetComponent<CanvasGroup>().interactable = false;
	}
    

	IEnumerator	delay_ShowPanel(float delay, CanvasGroup panel)
	{
        // currentPanel is set at once, so switchPanel's guard blocks switches during the fade-in.
        currentPanel = panel;

        panel.interactable = false;
		yield return new WaitForSeconds(delay);
		panel.interactable = true;
	}

	IEnumerator	delay_HidePanel(float delay, GameObject panel)
	{
		yield return new WaitForSeconds(delay);
		panel.SetActive(false);


        // The background zooms out when the new target is Home and zooms in for any other panel.
        // currentHomePanel already holds that target, because switchPanel assigns it before this
        // wait can end.
        if (currentHomePanel == GlobalEnums.enumHomePanels.Home)
        {
            BG_anim.SwitchView(false);
        }
        else
        {
            BG_anim.SwitchView(true);
        }

        // A fixed half-second gap lets the background tween run before the next panel appears.
        yield return new WaitForSeconds(0.5f);

        showPanel(panelToShow);
    }
    /// <summary>
    /// delay_HideHome and delay_HideCategories each deactivate one panel after a delay, without
    /// touching the background or panelToShow.
    /// </summary>
    IEnumerator delay_HideHome(float delay)
    {
        yield return new WaitForSeconds(delay);
        panelHome.SetActive(false);
    }
    IEnumerator delay_HideCategories(float delay)
    {
        yield return new WaitForSeconds(delay);
        panelCategories.SetActive(false);
    }

	public void	Switch_MusicState()
	{
        SoundManager.Instance.Switch_MusicState();
    }
}
