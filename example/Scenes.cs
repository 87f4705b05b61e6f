/*
 * Builds the game's object tree in code and wires the game's components to it. Boot resets the
 * engine, registers the three scene builders under the names the scripts load, builds the
 * persistent managers, then loads HomeScene and steps once. Each scene builder creates GameObjects
 * through the helpers at the bottom (Obj, Img, Label, Btn and the typed button makers) and fills
 * the public fields of UIRootHome, MainManager and the other scripts with the children they use.
 * Clicks are wired through Listen onto each Button's onClick. HomeBtn, GameBtn, Toggle and Game
 * read SoundManager.Instance, and Home reads DBManager.Instance, so the managers must exist before
 * any scene is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GlobalEnums;

/// <summary>
/// The engine's part: the persistent managers and the three scenes that the scripts load by name,
/// built in code with blank placeholder art.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// dataPath is handed to Engine.Reset unchanged; null is the default. The call order matters:
	/// the scenes are registered before LoadLevel names one, and Managers is built before the first
	/// scene reads the manager instances.
	/// </summary>
	public static void Boot(string dataPath = null)
	{
		Engine.Reset(dataPath);
		Engine.RegisterScene("HomeScene", Home);
		Engine.RegisterScene("LoadingScene", Loading);
		Engine.RegisterScene("GameScene", Game);
		Engine.Build(Managers);
		Application.LoadLevel("HomeScene");
		// One step after the load request; Program.Main then prints the first screen through
		// Driver.Do(""), which settles further because an empty line clicks nothing and is not a
		// wait.
		Engine.Step();
	}

	// In the order their Awake needs: Prefs reads the database, SoundManager's prefs and the
	// scenes' scripts read the others.
	static void Managers()
	{
		// Each manager sits on its own root object (no parent) named after its component.
		Obj("GlobalManager", null).AddComponent<GlobalManager>();
		Obj("DBManager", null).AddComponent<DBManager>();
		Obj("DBStatsManager", null).AddComponent<DBStatsManager>();
		Obj("ImageCacheManager", null).AddComponent<ImageCacheManager>();
		Obj("Prefs", null).AddComponent<Prefs>();

		GameObject sound = Obj("SoundManager", null);
		SoundManager sm = sound.AddComponent<SoundManager>();
		// Sfx turns seconds into mono samples at 44100 Hz: 60 s gives 2,646,000 samples, 0.2 s
		// gives 8,820.
		sm.music_home = Sfx("music_home", 60);
		sm.music_ingame = Sfx("music_game", 60);
		sm.jingle_victory = Sfx("victory", 2);
		sm.sfx_menu = Sfx("menu", 0.2f);
		sm.sfx_back = Sfx("back", 0.2f);
		sm.sfx_good = Sfx("good", 0.5f);
		sm.sfx_wrong = Sfx("wrong", 0.5f);
		sm.sfx_smallApplause = Sfx("applause", 2);
		sm.sfx_bigApplause = Sfx("big_applause", 3);
		// SoundEventManager shares the SoundManager object.
		sound.AddComponent<SoundEventManager>();

		GameObject plugin = Obj("PluginScript", null);
		plugin.AddComponent<PluginScript>();
		// CheckAmazon shares the object that carries PluginScript.
		plugin.AddComponent<CheckAmazon>();

		GameObject audio = Obj("AudioManager", null);
		// The AudioSource is added before AudioManager, so it is already on the object when
		// AudioManager is attached.
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioManager>();
	}

	static void Home()
	{
		GameObject rootObj = Obj("UIRootHome", null);
		Transform root = rootObj.transform;
		UIRootHome ui = rootObj.AddComponent<UIRootHome>();
		ui.useFill = true;

		// background: zooms in behind every panel but the home one
		GameObject bg = Img("Background", root).gameObject;
		bg.AddComponent<UITweenPosition>().time = 0.5f;
		bg.AddComponent<UITweenSize>().time = 0.5f;
		BackgroundAnim bgAnim = bg.AddComponent<BackgroundAnim>();
		bgAnim.targetPos = 600;
		bgAnim.targetHeight = 1200;
		ui.BG_anim = bgAnim;

		// home
		GameObject home = Panel("PanelHome", root, false);
		UITweenAlpha homeAlpha = home.AddComponent<UITweenAlpha>();
		homeAlpha.time = 0.5f;
		ui.panelHome = home;
		Label("Title", home.transform, "Quiz Culture");
		HomeBtn("ButtonPlay", home.transform, "Jouer", enumButtonHomeType.Play);
		// Rt(Component) returns the button's RectTransform, so AotD, GS, FB, Share, Newsletters
		// and Settings hold RectTransforms, not ButtonHome components.
		ui.AotD = Rt(HomeBtn("ButtonMoreGames", home.transform, "Appli du jour", enumButtonHomeType.MoreGames));
		ButtonHome gs = HomeBtn("ButtonGameServices", home.transform, "Services de jeux", enumButtonHomeType.GameServices);
		gs.isGSButtons = true;
		// The icon is added after HomeBtn has already taken child 0 as the label, so the label
		// stays the first child.
		Img("ICN_GS", gs.transform);
		ui.GS = Rt(gs);
		ui.FB = Rt(HomeBtn("ButtonFacebook", home.transform, "Facebook", enumButtonHomeType.Facebook));
		ui.Share = Rt(HomeBtn("ButtonShare", home.transform, "Partager", enumButtonHomeType.Share));
		ui.Newsletters = Rt(HomeBtn("ButtonNewsletters", home.transform, "Newsletter", enumButtonHomeType.Newsletters));
		ui.Settings = Rt(HomeBtn("ButtonSettings", home.transform, "Paramètres", enumButtonHomeType.Settings));

		// categories: difficulty tabs, the category grid (filled by UIRootHome), stats
		GameObject cats = Panel("PanelCategories", root, true);
		ui.panelCategories = cats;
		Image difBanner = Img("DifBanner", cats.transform);
		Image difBannerBot = Img("DifBannerBot", cats.transform);
		Image difTop = Img("DifTopBanner", cats.transform);
		var tabs = new List<ButtonTween>();
		string[] difNames = { "TabEasy", "TabMedium", "TabHard", "TabRandom" };
		string[] difTexts = { "Facile", "Moyen", "Difficile", "Au hasard" };
		// Tab i maps to the enum value at the same position; TabRandom (i == 3) starts selected.
		// Tab links each new tab with those already in the list: tab 1 links with tab 0, tab 2
		// with tabs 0 and 1, so after four each tab knows the three others.
		for (int i = 0; i < 4; i++)
		{
			GameObject tab = Btn(difNames[i], cats.transform, difTexts[i]);
			SwitchDifficulty sd = tab.AddComponent<SwitchDifficulty>();
			sd.targetDif = (SwitchDifficulty.Difficulty)i;
			sd.banner = difBanner.rectTransform;
			sd.bannerBot = difBannerBot;
			sd.topBanner = difTop.rectTransform;
			sd.targetAxe = tab.transform;
			// Listen is called before Tab; both only need the Button and ButtonTween that Btn
			// already added.
			Listen(tab, sd.OnClick);
			tabs.Add(Tab(tab, tabs, i == 3));
		}
		// Left empty here; only its Transform is handed to UIRootHome.
		GameObject grid = Obj("GridCategories", cats.transform);
		ui.gridCategories = grid.transform;
		HomeBtn("ButtonStats", cats.transform, "Statistiques", enumButtonHomeType.Stats);
		BackBtn("ButtonBackCategories", cats.transform);
		GameObject ad = Obj("AdBanner", cats.transform);
		Rt(ad).sizeDelta = new Vector2(0, 100);
		ad.AddComponent<AdsSprite>();
		// AdsSpriteCheckUI is given the category grid's RectTransform.
		ad.AddComponent<AdsSpriteCheckUI>().panel = Rt(grid);

		// category button prefab: UIRootHome clones it for each category and sets its label
		ButtonHome catBtn = HomeBtn("ButtonCategory", root, null, enumButtonHomeType.HomeCategory, true);
		catBtn.icn = Img("CategoryIcon", catBtn.transform);
		catBtn.label = Label("Category", catBtn.transform, "");
		Rt(catBtn).sizeDelta = new Vector2(400, 80);
		// Inactive, so Driver neither prints nor clicks the template.
		catBtn.gameObject.SetActive(false);
		ui.prefabCatButton = catBtn.gameObject;
		ui.catIcones = new List<Sprite>();
		int nCats = DBManager.Instance.getCategoriesFullList<DBCategory>().Count;
		// The loop runs to i <= nCats, so one sprite more than the category count is added: 12
		// categories give 13 icons.
		for (int i = 0; i <= nCats; i++)
			ui.catIcones.Add(Blank());

		// levels popup (the difficulty tabs replaced it; nothing opens it)
		GameObject levels = Obj("PanelLevels", root);
		ui.panelLevels = levels;
		GameObject popup = Obj("Levels", levels.transform);
		popup.AddComponent<UITweenPosition>().time = 0.3f;
		ui.levels = popup.AddComponent<AnimPopup>();
		HomeBtn("ButtonLevel1", popup.transform, "Niveau 1", enumButtonHomeType.SelectLevel1);
		HomeBtn("ButtonLevel2", popup.transform, "Niveau 2", enumButtonHomeType.SelectLevel2);
		HomeBtn("ButtonLevel3", popup.transform, "Niveau 3", enumButtonHomeType.SelectLevel3);
		HomeBtn("ButtonLevelRandom", popup.transform, "Niveau au hasard", enumButtonHomeType.SelectLevelRandom);
		levels.SetActive(false);

		// quit
		GameObject quit = Panel("PanelQuit", root, true);
		ui.panelQuit = quit;
		Label("LabelQuit", quit.transform, "Veux-tu vraiment quitter ?");
		// needDelay is true here, so the click sound plays before the quit action.
		HomeBtn("ButtonQuitYes", quit.transform, "Oui", enumButtonHomeType.QuitYes, true);
		HomeBtn("ButtonQuitNo", quit.transform, "Non", enumButtonHomeType.QuitNo);
		HomeBtn("ButtonOtherGames", quit.transform, "Nos autres jeux", enumButtonHomeType.OtherGames);

		// settings
		GameObject settings = Panel("PanelSettings", root, true);
		ui.panelSettings = settings;
		// The settings switches use the game's button type even on the home scene.
		Toggle("ButtonMusic", settings.transform, "Musique", enumButtonGameType.Music);
		Toggle("ButtonSound", settings.transform, "Sons", enumButtonGameType.Sound);
		HomeBtn("ButtonPrivacy", settings.transform, "Confidentialité", enumButtonHomeType.PrivacyPolicy);
		ui.lbl_version = Label("LabelVersion", settings.transform, "");
		BackBtn("ButtonBackSettings", settings.transform);

		// stats: three tabs over the graph, the records table and the friends
		GameObject stats = Panel("PanelStats", root, true);
		ui.panelStats = stats;
		// GetChild(0) is PanelStatsFill, the image Panel created first because fill is true.
		testAnimPage page = stats.transform.GetChild(0).gameObject.AddComponent<testAnimPage>();
		page.otherMask = Img("StatsMask", stats.transform);
		page.page = Img("StatsPage", stats.transform);
		page.child = Rt(Obj("StatsPageContent", page.page.transform));
		Image statBanner = Img("StatBanner", stats.transform);
		Image statTop = Img("StatTopBanner", stats.transform);

		GameObject graph = Obj("PanelGraph", stats.transform);
		StatsGraph sg = graph.AddComponent<StatsGraph>();
		GameObject scroll = Obj("GraphScroll", graph.transform);
		scroll.AddComponent<ScrollRect>();
		sg.scrollView = Rt(scroll);
		sg.content = Rt(Obj("GraphContent", scroll.transform));
		// sg.content is a RectTransform, which is a Transform, so it can be passed as the parent.
		sg.barsParent = Obj("Bars", sg.content).transform;
		sg.labelsParent = Obj("BarLabels", sg.content).transform;
		sg.arrowH = Img("ArrowH", sg.content).rectTransform;
		sg.arrowV = Img("ArrowV", sg.content).rectTransform;
		sg.arrowV.anchoredPosition = new Vector2(20, 0);
		sg.scrollBar_horizontal = Obj("GraphScrollbar", graph.transform);
		// The bar template is sized 40 by 300 and kept inactive, out of Driver's reach.
		sg.bar = Img("Bar", graph.transform).gameObject;
		Rt(sg.bar).sizeDelta = new Vector2(40, 300);
		sg.bar.AddComponent<AnimGraph>();
		sg.bar.SetActive(false);
		sg.cat = Label("GraphLabel", graph.transform, "").gameObject;
		sg.cat.SetActive(false);
		GameObject pie = Obj("PieChart", graph.transform);
		pie.AddComponent<PieChartMeshController>();
		Label("PieChartTitle", pie.transform, "Répartition des réponses");
		GameObject pieBtn = Btn("ButtonPieChart", graph.transform, "Camembert");
		// TestStats is given the pie chart object as its panelStats.
		TestStats ts = pieBtn.AddComponent<TestStats>();
		ts.panelStats = pie;
		Listen(pieBtn, ts.OnClick);

		GameObject array = Obj("PanelArray", stats.transform);
		StatsPanelArray spa = array.AddComponent<StatsPanelArray>();
		GameObject arrayScroll = Obj("ArrayScroll", array.transform);
		arrayScroll.AddComponent<ScrollRect>();
		spa.scrollView = Rt(arrayScroll);
		spa.content = Rt(Obj("ArrayContent", arrayScroll.transform));
		spa.content.gameObject.AddComponent<TestAnimPanelStats>();
		Image table = Img("Array", spa.content);
		spa.parent = table.transform;
		spa.stats = new List<RectTransform>();
		// Seven empty rows, StatRow1 to StatRow7; empty Text is not printed by Driver until
		// filled.
		for (int i = 1; i <= 7; i++)
			spa.stats.Add(Label("StatRow" + i, table.transform, "").rectTransform);
		spa.cats = new List<RectTransform>();
		string[] periods = { "Ce mois", "Cette année", "Toujours" };
		// Three columns, one per period label, named StatColumn1 to StatColumn3.
		for (int j = 0; j < 3; j++)
			spa.cats.Add(Label("StatColumn" + (j + 1), table.transform, periods[j]).rectTransform);
		spa.appreciation = Label("Appreciation", array.transform, "");
		spa.p_stat = Label("StatCell", array.transform, "").gameObject;
		// The cell template is kept inactive.
		spa.p_stat.SetActive(false);

		GameObject friends = Obj("PanelFriends", stats.transform);
		StatsFriends sf = friends.AddComponent<StatsFriends>();
		sf.empty = Label("FriendsEmpty", friends.transform, "Connecte-toi pour comparer tes scores avec tes amis.");
		// The field takes the GameObject, not the ButtonHome component.
		sf.btnConnectStats = HomeBtn("ButtonFacebookStats", friends.transform, "Connexion Facebook", enumButtonHomeType.FBconnectStats).gameObject;
		sf.content = Rt(Obj("FriendsContent", friends.transform));
		sf.friendList = new List<GameObject>();
		ui.FBmanager = sf;

		var statTabs = new List<ButtonTween>();
		string[] statNames = { "TabGraph", "TabArray", "TabFriends" };
		string[] statTexts = { "Graphique", "Records", "Amis" };
		// TabGraph (i == 0) starts selected, matching the graph panel being the only one left
		// active once array and friends are hidden below.
		for (int i = 0; i < 3; i++)
		{
			GameObject tab = Btn(statNames[i], stats.transform, statTexts[i]);
			SwitchStat st = tab.AddComponent<SwitchStat>();
			st.targetStat = (SwitchStat.Stats)i;
			st.banner = statBanner.rectTransform;
			st.topBanner = statTop.rectTransform;
			st.targetAxe = tab.transform;
			st.panelGraph = graph;
			st.panelArray = array;
			st.panelFriends = friends;
			Listen(tab, st.OnClick);
			statTabs.Add(Tab(tab, statTabs, i == 0));
		}
		// Hidden after the tabs are wired, since each SwitchStat keeps a reference to all three
		// panels.
		array.SetActive(false);
		friends.SetActive(false);

		// No text is passed, so the icon becomes child 0 and label stays unset on the ButtonHome.
		ButtonHome sharePic = HomeBtn("ButtonSharePicture", stats.transform, null, enumButtonHomeType.SharePicture);
		Img("SharePictureIcon", sharePic.transform);
		// The label carries the button's own name, so Driver prints it as ButtonSharePicture and
		// typing that name finds the Button first.
		Label("ButtonSharePicture", sharePic.transform, "Partager mes stats");
		sharePic.gameObject.AddComponent<PhotoTaker>();
		ui.btnShare = sharePic;
		BackBtn("ButtonBackStats", stats.transform);

		// game services page, slides in from the left
		GameObject gsPanel = Obj("PanelGameServices", root);
		ui.panelGameServices = gsPanel;
		// Fader returns a fully transparent image that the scripts fade.
		ui.backPageGameServices = Fader("BackGameServices", gsPanel.transform);
		// The page waits 1000 units to the left.
		ui.pageGameServices = Slider("PageGameServices", gsPanel.transform, new Vector3(-1000, 0, 0));
		Transform gsPage = ui.pageGameServices.transform;
		Label("LabelGameServices", gsPage, "Services de jeux");
		HomeBtn("ButtonGSConnect", gsPage, "Se connecter", enumButtonHomeType.GSconnect).isGSButtons = true;
		HomeBtn("ButtonAchievements", gsPage, "Succès", enumButtonHomeType.Achievements).isGSButtons = true;
		HomeBtn("ButtonLeaderboard", gsPage, "Classements", enumButtonHomeType.Leaderboard).isGSButtons = true;
		GameObject gsClose = Btn("ButtonCloseGS", gsPage, "Fermer");
		// The lambda reads UIRootHome.Instance at click time, as BackBtn does, not while the scene
		// is being built.
		Listen(gsClose, () => UIRootHome.Instance.Back());
		gsPanel.SetActive(false);

		// ask for rate popup, drops from the top
		GameObject a4r = Obj("PanelAsk4Rate", root);
		a4r.AddComponent<CanvasGroup>();
		ui.panelAsk4Rate = a4r;
		ui.BackA4RAnim = Fader("BackAsk4Rate", a4r.transform);
		// This popup page waits 1000 units above instead.
		ui.A4RAnim = Slider("PageAsk4Rate", a4r.transform, new Vector3(0, 1000, 0));
		ui.contentAsk4Rate = Label("LabelAsk4Rate", ui.A4RAnim.transform, "");
		HomeBtn("ButtonRateYes", ui.A4RAnim.transform, "Noter", enumButtonHomeType.A4Ryes, true);
		HomeBtn("ButtonRateNo", ui.A4RAnim.transform, "Plus tard", enumButtonHomeType.A4Rno);
		a4r.SetActive(false);

		// fake share: the screenshot of the stats, a click zooms it
		GameObject share = Obj("PanelFakeShare", root);
		ui.panelFakeShare = share;
		Label("LabelFakeShare", share.transform, "Capture d'écran");
		// the picture rests below the centre, where a click zooms it
		sharePic.initPos0 = Obj("FakeSharePos", share.transform).transform;
		// The zoom's resting point sits 200 units below the panel's centre.
		Rt(sharePic.initPos0).anchoredPosition = new Vector2(0, -200);
		sharePic.screen = Img("FakeShareScreen", share.transform);
		// The Button must be added before Listen, which fetches it with GetComponent.
		sharePic.screen.gameObject.AddComponent<Button>();
		Listen(sharePic.screen.gameObject, sharePic.ClickShare);
		// hidden until the first capture, which shows it and gives it its tweens
		sharePic.screen.gameObject.SetActive(false);
		share.SetActive(false);
	}

	/// <summary>
	/// The loading scene is a single root object with its script and one label.
	/// </summary>
	static void Loading()
	{
		GameObject loading = Obj("LoadingScene", null);
		loading.AddComponent<LoadingScene>();
		Label("LabelLoading", loading.transform, "Chargement…");
	}

	static void Game()
	{
		GameObject rootObj = Obj("UIRootGame", null);
		Transform root = rootObj.transform;
		UIRootGame uiGame = rootObj.AddComponent<UIRootGame>();
		// The camera is a child of UIRootGame and is handed to it directly.
		uiGame.currentCamera = Obj("Camera", root).AddComponent<Camera>();

		MainManager mm = Obj("MainManager", root).AddComponent<MainManager>();
		// The answer sounds are the clips Managers built, read through SoundManager.Instance.
		mm.SfxGoodAnswer = SoundManager.Instance.sfx_good.clip;
		mm.SfxBadAnswer = SoundManager.Instance.sfx_wrong.clip;
		mm.debugQuizzID = Label("DebugQuizzID", root, "");

		// projector: the screen drops between questions and rises to show the next one
		ProjoManager projo = Obj("Projo", root).AddComponent<ProjoManager>();
		projo.panelProjo = Obj("PanelProjo", projo.transform);
		projo.projoTexture = Img("ProjoTexture", projo.panelProjo.transform);
		projo.projoTween = projo.projoTexture.gameObject.AddComponent<UITweenPosition>();
		projo.projoTween.time = 0.5f;
		// The lamp rotates to 10 degrees on z over 0.3 s.
		projo.ProjoTweenBitognio = Img("ProjoLamp", projo.panelProjo.transform).gameObject.AddComponent<UITweenRotation>();
		projo.ProjoTweenBitognio.to = new Vector3(0, 0, 10);
		projo.ProjoTweenBitognio.time = 0.3f;
		mm.projoManager = projo;

		// the question screen
		GameObject qObj = Obj("QuizzOnePlayer", root);
		QuizzOnePlayer q = qObj.AddComponent<QuizzOnePlayer>();
		mm.quizzOnePlayer = q;
		Transform qt = qObj.transform;
		q.LabelCategory = Label("LabelCategory", qt, "");
		q.LabelScore = Label("LabelScore", qt, "");
		q.LabelQuestion = Label("Question", qt, "");
		// The question's RectTransform is sized 600 by 120.
		q.question = q.LabelQuestion.rectTransform;
		q.question.sizeDelta = new Vector2(600, 120);
		q.tex = Img("Illustration", qt);
		UITweenScale texScale = q.tex.gameObject.AddComponent<UITweenScale>();
		// The illustration shrinks from full scale to zero over 0.3 s.
		texScale.from = Vector3.one;
		texScale.to = Vector3.zero;
		texScale.time = 0.3f;
		mm.textureIllustration = q.tex.gameObject.AddComponent<TextureIllustration>();
		q.defaultTexture = new Texture2D(400, 300);
		q.LabelImageSource = Label("ImageSource", qt, "");
		// The source label gets a Button so it can be clicked; it must exist before Listen.
		q.LabelImageSource.gameObject.AddComponent<Button>();
		FlickrLabel flickr = q.LabelImageSource.gameObject.AddComponent<FlickrLabel>();
		Listen(q.LabelImageSource.gameObject, flickr.OnClick);

		q.panelAnswers = Obj("PanelAnswers", qt);
		var answers = new List<QuizzButton>();
		for (int i = 1; i <= 6; i++)
		{
			// The text is "" rather than null, so Btn still adds a label, which becomes child 0
			// and is taken as qb.label.
			GameObject b = Btn("Answer" + i, q.panelAnswers.transform, "");
			QuizzButton qb = b.AddComponent<QuizzButton>();
			qb.label = b.transform.GetChild(0).GetComponent<Text>();
			Listen(b, qb.OnClick);
			answers.Add(qb);
		}
		// A second pass is needed because every answer must exist first: each one ends with the
		// ButtonTweens of the five others.
		foreach (QuizzButton qb in answers)
		{
			qb.othersButtons = new List<ButtonTween>();
			foreach (QuizzButton other in answers)
				if (other != qb)
					qb.othersButtons.Add(other.GetComponent<ButtonTween>());
		}
		q.Button1 = answers[0];
		q.Button2 = answers[1];
		q.Button3 = answers[2];
		q.Button4 = answers[3];
		q.Button5 = answers[4];
		q.Button6 = answers[5];
		q.AnswerLock = Img("AnswerLock", qt);

		q.panelNext = Obj("PanelNext", qt);
		GameObject next = Btn("ButtonNext", q.panelNext.transform, "Suivant");
		// NextButton is added to the button and its OnClick wired in one line.
		Listen(next, next.AddComponent<NextButton>().OnClick);
		q.panelGoodAnswer = Obj("PanelGood", qt);
		Label("LabelGood", q.panelGoodAnswer.transform, "Bonne réponse !");
		GameObject check = Img("Check", q.panelGoodAnswer.transform).gameObject;
		check.AddComponent<UITweenFill>().time = 0.3f;
		check.AddComponent<AnimCheck>();
		q.panelBadAnswer = Obj("PanelBad", qt);
		Label("LabelBad", q.panelBadAnswer.transform, "Mauvaise réponse…");
		GameObject cross = Img("Cross", q.panelBadAnswer.transform).gameObject;
		UITweenScale crossScale = cross.AddComponent<UITweenScale>();
		// The cross grows from zero to full scale over 0.3 s, the reverse of the illustration.
		crossScale.from = Vector3.zero;
		crossScale.to = Vector3.one;
		crossScale.time = 0.3f;
		cross.AddComponent<TweenResetEnabled>();

		// The pause button rotates to 90 degrees on z.
		GameBtn("ButtonPause", qt, "Pause", enumButtonGameType.Pause).gameObject.AddComponent<UITweenRotation>().to = new Vector3(0, 0, 90);
		ButtonGame picture = GameBtn("ButtonPicture", qt, "Photo", enumButtonGameType.Share);
		UITweenRotation pictureTurn = picture.gameObject.AddComponent<UITweenRotation>();
		pictureTurn.to = new Vector3(0, 0, 360);
		pictureTurn.time = 0.3f;
		mm.buttonPicture = picture.gameObject;

		// pause menu, slides in from the left
		q.panelPause = Obj("PanelPause", qt);
		q.panelPause.AddComponent<CanvasGroup>();
		q.BackPauseAnim = Fader("BackPause", q.panelPause.transform);
		q.pauseAnim = Slider("PagePause", q.panelPause.transform, new Vector3(-1000, 0, 0));
		Transform pause = q.pauseAnim.transform;
		Label("LabelPause", pause, "Pause");
		q.Pause_LBLcategory = Label("PauseCategory", pause, "");
		q.Pause_LBLscore = Label("PauseScore", pause, "");
		GameBtn("ButtonResume", pause, "Reprendre", enumButtonGameType.Resume);
		// needDelay is true on the buttons that leave the game or restart it.
		GameBtn("ButtonPauseRetry", pause, "Recommencer", enumButtonGameType.Retry, true);
		GameBtn("ButtonBackHome", pause, "Accueil", enumButtonGameType.BackHome, true);

		// good job screen
		GameObject gjObj = Obj("GoodJob", root);
		QuizzOnePlayerFinished gj = gjObj.AddComponent<QuizzOnePlayerFinished>();
		mm.quizzOnePlayerFinished = gj;
		mm.backGJAnim = Fader("BackGoodJob", gjObj.transform);
		mm.GJAnim = Slider("PageGoodJob", gjObj.transform, new Vector3(0, 1000, 0));
		Transform gjt = mm.GJAnim.transform;
		Img("StarLight", gjt).gameObject.AddComponent<StarLightRotation>();
		Label("LabelGoodJob", gjt, "Bravo !");
		gj.GJ_LBLcategory = Label("GJCategory", gjt, "");
		gj.GJ_LBLquestionsValidates = Label("GJGoodAnswers", gjt, "");
		gj.GJ_LBLquestionsValidatesResult = Label("GJGoodAnswersResult", gjt, "");
		gj.GJ_LBLconsecutivesAnswers = Label("GJConsecutive", gjt, "");
		gj.GJ_LBLconsecutivesAnswersResult = Label("GJConsecutiveResult", gjt, "");
		gj.GJ_LBLappreciation = Label("GJAppreciation", gjt, "");
		gj.GJ_LBLappreciationResult = Label("GJAppreciationResult", gjt, "");
		gj.GJ_LBLbestAppreciation = Label("GJBestAppreciation", gjt, "");
		GameBtn("ButtonGJRetry", gjt, "Rejouer", enumButtonGameType.Retry, true);
		GameBtn("ButtonFinished", gjt, "Terminer", enumButtonGameType.Finished, true);
		ButtonGame gjPicture = GameBtn("ButtonGJPicture", gjt, "Partager", enumButtonGameType.Share);
		mm.GJbuttonPicture = gjPicture.gameObject;
		// The good-job screen starts hidden.
		gjObj.SetActive(false);

		// fake share: the last screenshot, a click zooms it
		GameObject share = Obj("PanelFakeShare", root);
		mm.panelFakeShare = share;
		Label("LabelFakeShare", share.transform, "Capture d'écran");
		Transform sharePos = Obj("FakeSharePos", share.transform).transform;
		Rt(sharePos).anchoredPosition = new Vector2(0, -200);
		// Unlike on the home scene, the screen is left active here; only the panel is hidden.
		Image screen = Img("FakeShareScreen", share.transform);
		screen.gameObject.AddComponent<Button>();
		GameBtn("ButtonCloseShare", share.transform, "Fermer", enumButtonGameType.CloseFakeShare);
		// Both picture buttons share the one FakeShareScreen and resting point, so the screen's
		// Button gets two listeners.
		foreach (ButtonGame b in new[] { picture, gjPicture })
		{
			b.gameObject.AddComponent<PhotoTaker>();
			TakePicture tp = b.gameObject.AddComponent<TakePicture>();
			tp.screen = screen;
			tp.initPos0 = sharePos;
			// only the one whose screen is shown zooms (TakePicture checks its parent)
			Listen(screen.gameObject, tp.OnClick);
		}
		// The panel is hidden only after both TakePicture components are wired to its children.
		share.SetActive(false);

		// ask for rate popup, drops from the top
		GameObject a4r = Obj("PanelAsk4Rate", root);
		a4r.AddComponent<CanvasGroup>();
		mm.panelAsk4Rate = a4r;
		mm.BackA4RAnim = Fader("BackAsk4Rate", a4r.transform);
		mm.A4RAnim = Slider("PageAsk4Rate", a4r.transform, new Vector3(0, 1000, 0));
		mm.contentAsk4Rate = Label("LabelAsk4Rate", mm.A4RAnim.transform, "");
		GameBtn("ButtonRateYes", mm.A4RAnim.transform, "Noter", enumButtonGameType.A4Ryes, true);
		GameBtn("ButtonRateNo", mm.A4RAnim.transform, "Plus tard", enumButtonGameType.A4Rno);
		a4r.SetActive(false);
	}

	// --- helpers ---

	static GameObject Obj(string name, Transform parent)
	{
		// With a null parent the object stays at the root.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		return go;
	}

	/// <summary>
	/// Two overloads so both GameObjects and components (Button, ButtonHome, Text) can be passed.
	/// </summary>
	static RectTransform Rt(GameObject go) { return go.GetComponent<RectTransform>(); }
	static RectTransform Rt(Component c) { return c.GetComponent<RectTransform>(); }

	static Sprite Blank()
	{
		Texture2D tex = new Texture2D(4, 4);
		// The sprite covers the whole 4 by 4 texture with a centred pivot.
		return Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	static Image Img(string name, Transform parent)
	{
		Image image = Obj(name, parent).AddComponent<Image>();
		// Every image gets its own new blank sprite.
		image.sprite = Blank();
		return image;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Obj(name, parent).AddComponent<Text>();
		// An empty text is kept; Driver skips empty Text when printing.
		label.text = text;
		return label;
	}

	static RefAudioClip Sfx(string name, float seconds)
	{
		RefAudioClip sfx = new RefAudioClip();
		// The clip is mono at 44100 Hz and not streamed; the sample count is truncated, not
		// rounded.
		sfx.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		return sfx;
	}

	/// <summary>
	/// The object must already carry a Button.
	/// </summary>
	static void Listen(GameObject go, Action click) { go.GetComponent<Button>().onClick.AddListener(click); }

	// A button as the game has them: Image, Button, ButtonTween, and its label (named like the
	// button, so the printed screen shows what to type).
	static GameObject Btn(string name, Transform parent, string text)
	{
		GameObject go = Img(name, parent).gameObject;
		go.AddComponent<Button>();
		ButtonTween bt = go.AddComponent<ButtonTween>();
		// The chained assignment gives all three curves one shared linear curve from (0,0) to
		// (1,1).
		bt.curvePress = bt.curveOver = bt.curvePop = AnimationCurve.Linear(0, 0, 1, 1);
		if (text != null)
			Label(name, go.transform, text);
		return go;
	}

	// needDelay: the click sound plays before the action (buttons that leave the scene or the app).
	static ButtonHome HomeBtn(string name, Transform parent, string text, enumButtonHomeType type, bool needDelay = false)
	{
		GameObject go = Btn(name, parent, text);
		ButtonHome b = go.AddComponent<ButtonHome>();
		b.buttonType = type;
		b.FeedbackSFX = SoundManager.Instance.sfx_menu;
		// Only with a text is child 0 a label; with null it would be whatever the caller adds
		// first.
		if (text != null)
			b.label = go.transform.GetChild(0).GetComponent<Text>();
		// The lambda keeps needDelay, so each button passes its own flag at click time.
		Listen(go, () => b.OnClick(needDelay));
		return b;
	}

	/// <summary>
	/// Unlike HomeBtn, no label field is set.
	/// </summary>
	static ButtonGame GameBtn(string name, Transform parent, string text, enumButtonGameType type, bool needDelay = false)
	{
		GameObject go = Btn(name, parent, text);
		ButtonGame b = go.AddComponent<ButtonGame>();
		b.buttonType = type;
		b.FeedbackSFX = SoundManager.Instance.sfx_menu;
		Listen(go, () => b.OnClick(needDelay));
		return b;
	}

	// Music and sound switches: the icon is the first child, ButtonGame swaps its sprite.
	static void Toggle(string name, Transform parent, string text, enumButtonGameType type)
	{
		GameObject go = Btn(name, parent, null);
		// With a null text Btn adds nothing, so the icon becomes child 0 and the label child 1.
		Img(name + "Icon", go.transform);
		Label(name, go.transform, text);
		ButtonGame b = go.AddComponent<ButtonGame>();
		b.buttonType = type;
		// The off sprite is a blank sprite.
		b.spriteOFF = Blank();
		b.FeedbackSFX = SoundManager.Instance.sfx_menu;
		Listen(go, () => b.OnClick());
	}

	static void BackBtn(string name, Transform parent)
	{
		GameObject go = Btn(name, parent, "Retour");
		Listen(go, () => UIRootHome.Instance.Back());
	}

	// A tab of a group: grows while it is the selected one.
	static ButtonTween Tab(GameObject tab, List<ButtonTween> group, bool selected)
	{
		// The ButtonTween was added by Btn; a tab must be built with Btn first.
		ButtonTween bt = tab.GetComponent<ButtonTween>();
		bt.useActifScale = true;
		bt.dependsOnOthersButtons = true;
		bt.isActif = selected;
		bt.otherButtons = new List<GameObject>();
		// The new tab's list gets every earlier tab and each earlier tab's list gets the new one,
		// so the links stay mutual.
		foreach (ButtonTween other in group)
		{
			other.otherButtons.Add(tab);
			bt.otherButtons.Add(other.gameObject);
		}
		return bt;
	}

	// A home panel: a CanvasGroup and, for switchPanel's fill transition, a first child with UITweenFill.
	static GameObject Panel(string name, Transform parent, bool fill)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<CanvasGroup>();
		if (fill)
			Img(name + "Fill", go.transform).gameObject.AddComponent<UITweenFill>();
		return go;
	}

	// The see-through background of a popup, faded by the scripts.
	static UITweenColor Fader(string name, Transform parent)
	{
		UITweenColor tc = Img(name, parent).gameObject.AddComponent<UITweenColor>();
		// White with alpha 0, so the background starts invisible.
		tc.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		tc.time = 0.3f;
		return tc;
	}

	// The sliding page of a popup, waiting off screen.
	static UITweenPosition Slider(string name, Transform parent, Vector3 offScreen)
	{
		GameObject go = Obj(name, parent);
		// The page is placed off screen before its tween is added.
		Rt(go).anchoredPosition3D = offScreen;
		UITweenPosition tp = go.AddComponent<UITweenPosition>();
		tp.time = 0.3f;
		return tp;
	}
}
