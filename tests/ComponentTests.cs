using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The small components, on the objects the example builds (or on a small object of their own
/// where the scenes hold no such case).
/// </summary>
public class ComponentTests
{
	// Any object of that name, shown or not.
	static GameObject Any(string name)
	{
		// Throws when no object has that name, so a renamed scene object fails here rather than
		// later on a null.
		return Engine.AllObjects.First(go => go.name == name);
	}

	static void Near(float expected, float actual)
	{
		// Compares after rounding both values to three decimals, so eased and per-frame values
		// still match.
		Assert.Equal(expected, actual, 3);
	}

	[Fact]
	public void TweenWaitsItsDelayThenLoopsPongsOrPlaysReversed()
	{
		Play.Start();
		UITweenPosition tp = null;
		Engine.Build(() => tp = new GameObject("Tween").AddComponent<UITweenPosition>());
		RectTransform rt = tp.GetComponent<RectTransform>();
		tp.to = new Vector3(100, 0, 0);
		tp.delay = 0.5f;
		tp.Play();
		// Only the 0.5 s delay has passed, so the tween must not have moved yet.
		Engine.Run(0.5f);
		Near(0, rt.anchoredPosition3D.x);
		// With the delay spent, 1.1 s more must bring x to its `to` of 100 and end the tween.
		Engine.Run(1.1f);
		Near(100, rt.anchoredPosition3D.x);
		Assert.False(tp.isPlaying);

		tp.delay = 0;
		tp.PlayReverse();
		// PlayReverse starts from the `to` end at once, before any frame runs.
		Near(100, rt.anchoredPosition3D.x);
		Engine.Run(1.1f);
		Near(0, rt.anchoredPosition3D.x);

		tp.effect = Tween.Effect.Loop;
		tp.Play();
		Engine.Run(1.3f);
		// At 1.3 s the first pass is over and the loop is about 0.3 into the next, near 30 of 100,
		// not held at 100.
		Assert.InRange(rt.anchoredPosition3D.x, 10, 40);
		tp.effect = Tween.Effect.Pong;
		// Each effect is started from a stop, so its 1.3 s is counted from the start.
		tp.Stop();
		tp.Play();
		Engine.Run(1.3f);
		// Here, 0.3 s after reaching 100, the pong is coming back, near 70.
		Assert.InRange(rt.anchoredPosition3D.x, 60, 90);
		Assert.True(tp.isPlaying);
		// a loop started reversed keeps going in reverse
		tp.effect = Tween.Effect.Loop;
		tp.Stop();
		tp.PlayReverse();
		Engine.Run(1.3f);
		// Reversed, a loop at 0.3 into its second pass is near 70, going down.
		Assert.InRange(rt.anchoredPosition3D.x, 60, 90);
	}

	[Fact]
	public void TweensMoveWhatTheGameAnimates()
	{
		Play.Start();
		Play.Do("ButtonPlay");
		Assert.Equal(0f, Any("PanelHome").GetComponent<CanvasGroup>().alpha);	// UITweenAlpha
		Play.Do("TabEasy", "Culture");
		Play.Do("ButtonPause");
		Assert.True(Play.Get<RectTransform>("PagePause").anchoredPosition3D == Vector3.zero);	// UITweenPosition
		Near(0.7f, Play.Get<Image>("BackPause").color.a);	// UITweenColor
		Near(90, Play.Get<RectTransform>("ButtonPause").localEulerAngles.z);	// UITweenRotation
	}

	[Fact]
	public void ButtonTweenGrowsOnOverAndPressPopsAndFollowsDisabled()
	{
		Play.Start();
		ButtonTween bt = null, pop = null;
		Engine.Build(() =>
		{
			bt = Button("B");
			pop = Button("Pop");
			pop.usePop = true;
		});
		Engine.Step();
		Transform t = bt.transform;
		bt.OnPointerEnter(null);
		Engine.Run(0.2f);
		// Over grows to 1.05 and press to 1.1; release goes back to the over size, and exit goes
		// back to 1.
		Near(1.05f, t.localScale.x);
		bt.OnPointerDown(null);
		Engine.Run(0.2f);
		Near(1.1f, t.localScale.x);
		bt.OnPointerUp(null);
		Engine.Run(0.5f);
		Near(1.05f, t.localScale.x);
		bt.OnPointerExit(null);
		Engine.Run(0.2f);
		Near(1, t.localScale.x);
		// the pop keeps growing to 105 % and starting again
		float min = 2, max = 0;
		for (int i = 0; i < 30; i++)
		{
			Engine.Step();
			min = System.Math.Min(min, pop.transform.localScale.x);
			max = System.Math.Max(max, pop.transform.localScale.x);
		}
		// Over 30 frames the pop must both restart near 1 and come close to its 1.05 top.
		Assert.InRange(min, 1f, 1.01f);
		Assert.InRange(max, 1.04f, 1.05f);

		bt.disabled = true;
		Engine.Step();
		Assert.False(bt.GetComponent<Button>().interactable);
		// Click is expected to fail while the button is not interactable.
		Assert.False(Engine.Click(bt.gameObject));
		bt.disabled = false;
		Engine.Step();
		Assert.True(Engine.Click(bt.gameObject));
	}

	static ButtonTween Button(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		ButtonTween bt = go.AddComponent<ButtonTween>();
		// Linear curves make the scale follow time directly, so the values above can be asserted
		// exactly.
		bt.curvePress = bt.curveOver = bt.curvePop = AnimationCurve.Linear(0, 0, 1, 1);
		return bt;
	}

	[Fact]
	public void DifficultyTabsKeepOneActiveTab()
	{
		Play.Start();
		Play.Do("ButtonPlay");
		// The Random tab starts as the active one, at 1.1.
		Near(1.1f, Play.Get<Transform>("TabRandom").localScale.x);
		Near(1, Play.Get<Transform>("TabEasy").localScale.x);
		Play.Do("TabEasy");
		Assert.True(Play.Get<ButtonTween>("TabEasy").isActif);
		Assert.False(Play.Get<ButtonTween>("TabRandom").isActif);
		Near(1, Play.Get<Transform>("TabRandom").localScale.x);
		Assert.True(Play.Get<Transform>("TabEasy").localScale.x > 1.01f);
	}

	[Fact]
	public void PopupSlidesInFrom900AndItsHideTurnsThePanelOff()
	{
		Play.Start();
		GameObject panel = Any("PanelLevels");
		Transform popup = Any("Levels").transform;
		panel.SetActive(true);
		Assert.True(popup.localPosition == new Vector3(0, 900, 0));
		Engine.Run(0.5f);
		Assert.True(popup.localPosition == Vector3.zero);
		popup.GetComponent<AnimPopup>().hidePopup();
		Engine.Run(0.5f);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void AnswerPanelsReplayTheirAnimationsAndTheIllustrationHidesAndComesBack()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "Culture");
		var answers = Play.Answers();
		Transform illustration = Play.Get<Transform>("Illustration");
		Transform cross = Any("Cross").transform;
		Image check = Any("Check").GetComponent<Image>();

		Engine.Click(answers[1].gameObject);
		Assert.True(cross.localScale == Vector3.zero);	// TweenResetEnabled
		Play.Do("wait 1");
		Assert.True(cross.localScale == Vector3.one);
		Assert.True(illustration.localScale == Vector3.zero);	// hideMe
		Play.Do("wait 1.5");
		Assert.True(illustration.localScale == Vector3.one);	// showMe after the bad panel

		Engine.Click(answers[0].gameObject);
		Assert.Equal(0f, check.fillAmount);	// AnimCheck plays the fill
		Play.Do("wait 0.5");
		Assert.Equal(1f, check.fillAmount);
		Assert.True(illustration.localScale == Vector3.zero);
		Play.Do("ButtonNext");
		Assert.True(illustration.localScale == Vector3.one);	// showMeNow
	}

	[Fact]
	public void BackgroundZoomsBehindPanelsAndCategoriesMakeRoomForTheAd()
	{
		Play.Start();
		RectTransform bg = Play.Get<RectTransform>("Background");
		Near(400, bg.anchoredPosition.y);
		Near(800, bg.sizeDelta.y);
		Play.Do("ButtonPlay");
		Near(600, bg.anchoredPosition.y);
		Near(1200, bg.sizeDelta.y);
		// The grid's top edge is expected 10 above the ad banner's height below the top.
		Near(-Play.Get<RectTransform>("AdBanner").sizeDelta.y + 10, Play.Get<RectTransform>("GridCategories").offsetMax.y);
		Play.Do("back");
		Near(400, bg.anchoredPosition.y);
		Near(800, bg.sizeDelta.y);
	}

	[Fact]
	public void StatsPageTurnsWithItsFillKeepsTheTableWidthAndShowsThePieOnClick()
	{
		Play.Start();
		Play.Do("ButtonPlay", "ButtonStats");
		// At 0.5 fill the mask turns by 45 and the page by 90 degrees, while the content ends at
		// 315, that is −45.
		Near(270, Play.Get<RectTransform>("StatsMask").eulerAngles.z);
		Near(180, Play.Get<RectTransform>("StatsPage").eulerAngles.z);
		Near(0, Play.Get<RectTransform>("StatsPageContent").eulerAngles.z);
		Play.Get<Image>("PanelStatsFill").fillAmount = 0.5f;
		Engine.Run(0.1f);	// the content follows its page a frame later
		Near(315, Play.Get<RectTransform>("StatsMask").eulerAngles.z);
		Near(270, Play.Get<RectTransform>("StatsPage").eulerAngles.z);
		Near(315, Play.Get<RectTransform>("StatsPageContent").eulerAngles.z);

		Assert.Null(Driver.Find("PieChart"));
		Play.Do("ButtonPieChart");
		PieChartMesh pie = Play.Get<PieChartMesh>("PieChart");
		float[] first = pie.data;
		Assert.Equal(4, first.Length);
		Play.Do("key a");
		// A key press is expected to build a new array, not refill the old one.
		Assert.NotSame(first, pie.data);
		Assert.Equal(4, pie.data.Length);

		Play.Do("TabArray");
		RectTransform content = Play.Get<RectTransform>("ArrayContent");
		float width = content.sizeDelta.x;
		content.sizeDelta = new Vector2(width + 50, content.sizeDelta.y);
		Engine.Step();
		// The table keeps its width: a change is undone on the next frame.
		Assert.Equal(width, content.sizeDelta.x);
	}

	[Fact]
	public void StarLightSpins30DegreesASecond()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "Culture");
		Play.PlaySeries();
		Transform star = Play.Get<Transform>("StarLight");
		float z = star.localEulerAngles.z;
		Engine.Run(1);
		// Euler angles come back in [0, 360), so the expected angle wraps the same way.
		Near((z + 30) % 360, star.localEulerAngles.z);
	}

	[Fact]
	public void GameCameraFillsTheScreenForOnePlayerAndHalvesForTwo()
	{
		Play.Start();
		Play.StartSeries("TabEasy", "Culture");
		Camera cam = Play.Get<Camera>("Camera");
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
		Assert.Equal(1f, cam.orthographicSize);

		UIRootGame one = null, two = null, lone = null;
		Engine.Build(() =>
		{
			one = Root(true, 1);
			two = Root(true, 2);
			lone = Root(false, 2);
		});
		Engine.Step();
		// Player 1 gets the bottom half at half the size; player 2 gets the top half with the size
		// negated.
		Assert.Equal(new Rect(0, 0, 1, 0.5f), one.currentCamera.rect);
		Assert.Equal(0.5f, one.currentCamera.orthographicSize);
		Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), two.currentCamera.rect);
		Assert.Equal(-0.5f, two.currentCamera.orthographicSize);
		// Unity compares a destroyed object equal to null, so a player 2 root outside two-player
		// mode is expected to remove itself.
		Assert.True(lone == null);
	}

	static UIRootGame Root(bool twoPlayers, int player)
	{
		UIRootGame root = new GameObject("UIRootGame").AddComponent<UIRootGame>();
		root.TwoPlayerMode = twoPlayers;
		root.playerNum = player;
		root.currentCamera = new GameObject("Camera").AddComponent<Camera>();
		return root;
	}

	[Fact]
	public void AudioManagerStaysOneAndLoopsTheMusicOfEachScene()
	{
		Play.Start();
		AudioManager am = AudioManager.Instance;
		AudioSource source = am.GetComponent<AudioSource>();
		Assert.Equal("music_home", source.clip.name);
		Assert.True(source.loop && source.isPlaying);

		AudioManager copy = null;
		Engine.Build(() =>
		{
			GameObject go = new GameObject("AudioManager");
			go.AddComponent<AudioSource>();
			copy = go.AddComponent<AudioManager>();
		});
		Engine.Step();
		// A second AudioManager is expected to remove itself, leaving the first as Instance.
		Assert.True(copy == null);
		Play.StartSeries("TabEasy", "Culture");
		Assert.Same(am, AudioManager.Instance);
		Assert.Equal("music_game", source.clip.name);
		Assert.True(source.loop && source.isPlaying);
	}
}
