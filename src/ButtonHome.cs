/*
 * Drives the home-menu buttons. Each instance is given a button type in the inspector, and OnClick
 * dispatches on that type. Depending on the type, it switches panels, sets the quiz level or
 * category on GlobalManager, loads the loading scene, or calls PluginScript for tracking, sharing,
 * achievements and game-services sign-in. Clicks are dropped while Prefs.isWaitingForEvent is set,
 * and a click can delay its action until FeedbackSFX has finished. For game-services buttons,
 * Start caches colours and subscribes to sign-in events, and SwitchGSState restyles the button
 * each time the sign-in state is re-read. A captured screenshot can be grown to the centre and
 * shrunk back by ClickShare.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ButtonHome : MonoBehaviour {

	public Text label;
	public Image icn;
	public string Name=string.Empty;
	/// <summary>
	/// Id is formatted with "D2" in the HomeCategory tracking key, so 7 becomes "07" and the
	/// default -1 becomes "-01".
	/// </summary>
	public int Id = -1;
	public GlobalEnums.enumButtonHomeType buttonType;

	public RefAudioClip FeedbackSFX;
	
	/// <summary>
	/// Text labels whose parent object carries a ButtonHome; SwitchFBState reads each parent's
	/// buttonType to pick the text.
	/// </summary>
	public List<Text> FBbuttons;
	/// <summary>
	/// Only buttons with this set, and with CheckAmazon.is_Amazon false, get bt, image and the
	/// colours in Start, which SwitchGSState relies on.
	/// </summary>
	public bool isGSButtons;
	private bool playSFX=true;
	
	//screenshot
	public Image screen;
	public Texture2D rt = null;
	public Vector3 initScale;
	public Transform initPos0;
	/// <summary>
	/// Rest position of the screenshot, recorded in Start; ClickShare compares against it to choose
	/// between growing and shrinking.
	/// </summary>
	public Vector3 initPos;
	/// <summary>
	/// True for 0.5 s after a resize starts, which outlasts the 0.2 s tweens, so ClickShare ignores
	/// taps until they finish.
	/// </summary>
	private bool inTransition = false;
	private UITweenPosition tp;
	public UITweenScale ts;
	private Image image ;
	private ButtonTween bt;
	private Color initColor;
	private Color connectColor;
	private Color disconnectColor;
	
	/// <summary>
	/// Stores the name and id and shows the name; the three level arguments are not read.
	/// </summary>
	public void setCategoryLabel (string cat, int catid,int level1,int level2,int level3){
		Name = cat;
		Id = catid;
		
		if (Id==-1){
			label.text = Name;
		}else
			label.text = Name;
	}

	/// <summary>
	/// Waits the clip length plus 0.1 s, then reruns OnClick without delay; playSFX is false by
	/// then, so the clip is not played a second time.
	/// </summary>
	IEnumerator delayClick(float delay){
		yield return new WaitForSeconds(delay+.1f);
		OnClick();
	}
	public void OnClick(bool needDelay=false)
	{
		// Applies to every click, including the deferred one that delayClick makes.
		if (Prefs.isWaitingForEvent)
			return;
	
		// With sound on, a delayed click passes the clip's length to Prefs.OnClickButton, plays
		// the clip now and defers the action. With sound off, needDelay is ignored and the action
		// runs at once.
		if (needDelay && SoundManager.Instance.pref_sound.val){
			Prefs.Instance.OnClickButton(SoundEventManager.I.findcfg(FeedbackSFX).length);
			playSFX = false;
			SoundEventManager.I.PlayMulti(FeedbackSFX);
			StartCoroutine(delayClick(SoundEventManager.I.findcfg(FeedbackSFX).length));
			return;
		}
		
		Prefs.Instance.OnClickButton(2);
		
		// playSFX is false only for the click that follows a delayed one, whose sound has played.
		if(playSFX && SoundManager.Instance.pref_sound.val)
		    SoundEventManager.I.PlayMulti(FeedbackSFX);
		// Reset here so the next direct click plays its sound again.
		playSFX = true;

		switch(buttonType)
		{
			case GlobalEnums.enumButtonHomeType.Play:
				PluginScript.Instance.track("Home/Play");
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Categories);
				break;
			case GlobalEnums.enumButtonHomeType.MoreGames:
				PluginScript.Instance.showMoreGames();
				PluginScript.Instance.track("Home/MoreGames");
				PluginScript.Instance.submitAchievement(PluginScript.enumAchievement.MoreGames);
                break;
			case GlobalEnums.enumButtonHomeType.OtherGames:
				PluginScript.Instance.track("Quit/OtherGames");
				PluginScript.Instance.showOtherGames();
				PluginScript.Instance.submitAchievement(PluginScript.enumAchievement.MoreGames);
                break;
			case GlobalEnums.enumButtonHomeType.HomeCategory:
				// For example, id 7 tracks "StartLevel/07/" followed by selectedDif.
				PluginScript.Instance.track("StartLevel/"+Id.ToString("D2")+"/"+GlobalManager.Instance.selectedDif);
				// The target scene and category are stored on GlobalManager before the loading
				// scene is requested.
				GlobalManager.Instance.scene2Load = "GameScene";
				GlobalManager.Instance.categoryId = Id;

                Application.LoadLevelAsync("LoadingScene");
				break;
			case GlobalEnums.enumButtonHomeType.QuitYes:
				PluginScript.Instance.track("Quit/Yes");
				Application.Quit();
				break;
			case GlobalEnums.enumButtonHomeType.QuitNo:
				PluginScript.Instance.track("Quit/No");
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Home);
				break;
			case GlobalEnums.enumButtonHomeType.SelectLevel1:
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Categories);
				GlobalManager.Instance.quizzLevel=1;
				break;
			case GlobalEnums.enumButtonHomeType.SelectLevel2:
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Categories);
				GlobalManager.Instance.quizzLevel=2;
				break;
			case GlobalEnums.enumButtonHomeType.SelectLevel3:
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Categories);
				GlobalManager.Instance.quizzLevel=3;
				break;
			case GlobalEnums.enumButtonHomeType.SelectLevelRandom:
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Categories);
				// The int overload of Random.Range excludes the upper bound, so this yields 1, 2
				// or 3, the same values the three fixed level buttons set.
				GlobalManager.Instance.quizzLevel=Random.Range(1,4);
				break;
			case GlobalEnums.enumButtonHomeType.GameServices:
				// Opens only when CheckAmazon.is_Amazon is false, the services panel is not
				// already active, and either there is no current panel or the current one is
				// interactable. Because of this, repeated taps do not replay the slide-in.
				if (!CheckAmazon.is_Amazon && !UIRootHome.Instance.panelGameServices.activeSelf && (UIRootHome.Instance.currentPanel == null || UIRootHome.Instance.currentPanel.interactable)){
					PluginScript.Instance.showPub(0);
					PluginScript.Instance.track("Home/GPGS");
					UIRootHome.Instance.panelGameServices.SetActive(true);
					
					// The page slides from wherever it currently sits to the origin, while the
					// backdrop fades from its current colour to white at alpha 0.7.
					UIRootHome.Instance.pageGameServices.from = UIRootHome.Instance.pageGameServices.GetComponent<RectTransform>().anchoredPosition3D;
					UIRootHome.Instance.pageGameServices.to = Vector3.zero;
					UIRootHome.Instance.pageGameServices.Play();
		
					UIRootHome.Instance.backPageGameServices.from = UIRootHome.Instance.backPageGameServices.GetComponent<Image>().color;
					UIRootHome.Instance.backPageGameServices.to = new Color(1,1,1,.7f);
					UIRootHome.Instance.backPageGameServices.Play();

				}
				break;
			case GlobalEnums.enumButtonHomeType.Facebook:
				PluginScript.Instance.track("Home/Facebook");
				PluginScript.Instance.showMagmaFacebook();
				PluginScript.Instance.submitAchievement(PluginScript.enumAchievement.FollowFacebook);
				break;
			case GlobalEnums.enumButtonHomeType.Share:
				PluginScript.Instance.track("Home/Share");
				// Each translated template gets the app name in place of %1s. The message also
				// gets googlshare in place of %2s, and googlshare is passed again as the last
				// argument.
				PluginScript.Instance.share(
					TextManager.translate["res_share"].Replace("%1s",TextManager.translate["app_name"]).Replace("%2s",PluginScript.Instance.googlshare),
					TextManager.translate["share_subject"].Replace("%1s",TextManager.translate["app_name"]), 
					TextManager.translate["share_title"].Replace("%1s",TextManager.translate["app_name"]), PluginScript.Instance.googlshare);
				PluginScript.Instance.submitAchievement(PluginScript.enumAchievement.Share);
                break;
            case GlobalEnums.enumButtonHomeType.Newsletters:
                PluginScript.Instance.track("Home/Newsletter");
                Application.OpenURL(PluginScript.Instance.newsletterURl);
				PluginScript.Instance.submitAchievement(PluginScript.enumAchievement.Newsletter);
				break;
			case GlobalEnums.enumButtonHomeType.Settings:
				PluginScript.Instance.track("Home/Settings");
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Settings);
				break;
			case GlobalEnums.enumButtonHomeType.Stats:
				PluginScript.Instance.track("Home/Stats");
				UIRootHome.Instance.switchPanel(GlobalEnums.enumHomePanels.Stats);
				break;
			case GlobalEnums.enumButtonHomeType.PrivacyPolicy:
				PluginScript.Instance.track("Setting/PrivacyPolicy");
				PluginScript.Instance.OnPrivacy();
				break;
			case GlobalEnums.enumButtonHomeType.SharePicture:
				PluginScript.Instance.track("Home/Stats/ShareScreenshot");
				picture();
				break;
           
			// Toggles between logout and login depending on isSignedIn; the label itself changes
			// only through SwitchGSState.
			case GlobalEnums.enumButtonHomeType.GSconnect:
				if (!CheckAmazon.is_Amazon){
					if (PluginScript.Instance.isSignedIn())
					{
						PluginScript.Instance.track("GPGS/Logout");
						PluginScript.Instance.GPGSLogout();
					}else
					{
						PluginScript.Instance.track("GPGS/Login");
						PluginScript.Instance.GPGSLogin();
					}
				}
				break;
			// Achievements and Leaderboard act only when signed in, which matches the disabled,
			// faded look that SwitchGSState gives them when signed out.
			case GlobalEnums.enumButtonHomeType.Achievements:
				if (!CheckAmazon.is_Amazon && PluginScript.Instance.isSignedIn())
				{
					PluginScript.Instance.track("GPGS/Achievements");
					PluginScript.Instance.showAchievements();
				}
				break;
			case GlobalEnums.enumButtonHomeType.Leaderboard:
				if (!CheckAmazon.is_Amazon && PluginScript.Instance.isSignedIn())
				{
					PluginScript.Instance.track("GPGS/Leaderboards");
					PluginScript.Instance.showLeaderboards();
				}
				break;
			case GlobalEnums.enumButtonHomeType.ResetCloud:
				AndroidPlugin.GameServices.AppState.updateImmediate(0,new byte[]{});
				break;
			case GlobalEnums.enumButtonHomeType.A4Ryes:
				PluginScript.Instance.track("Home/Ask4Rate/ClickYes");
				PluginScript.Instance.rate();
				// Both answers track the choice and call switchAsk4Rate; only the yes answer also
				// calls rate.
				UIRootHome.Instance.switchAsk4Rate();
				break;
			case GlobalEnums.enumButtonHomeType.A4Rno:
				PluginScript.Instance.track("Home/Ask4Rate/ClickNo");
				UIRootHome.Instance.switchAsk4Rate();
				break;
		}
	}
	
	private void logInSuccess(string reponse){
		
	}
	

	
	/// <summary>
	/// When connected, an FBconnect label shows the disconnect text and an FBconnectLevelSelector
	/// label shows the invite text, while other types keep their text. When disconnected, every
	/// label gets the connect text. The FB panel is then initialised with the same state.
	/// </summary>
	private void SwitchFBState(bool isConnect){
		Debug.Log("FB switch state : "+isConnect);
		foreach (var item in FBbuttons) {
			if (isConnect){
				if (item.transform.parent.GetComponent<ButtonHome>().buttonType == GlobalEnums.enumButtonHomeType.FBconnect)
					item.text = TextManager.translate["res_google_disconnect"];
				if (item.transform.parent.GetComponent<ButtonHome>().buttonType == GlobalEnums.enumButtonHomeType.FBconnectLevelSelector)
					item.text = TextManager.translate["inviteFB"];
			}else{
				item.text = TextManager.translate["res_google_connect"]; 
			}
		}
		UIRootHome.Instance.FBmanager.InitFBpanel(isConnect);
	}

	/// <summary>
	/// GSconnect swaps its label. Achievements and Leaderboard are disabled and drawn at alpha 0.5
	/// when signed out. GameServices tints its icon green when signed in and grey otherwise.
	/// </summary>
	private void SwitchGSState(bool isConnect)
	{
		if (!CheckAmazon.is_Amazon)
		{
			Debug.Log("GS switch state : "+isConnect);
			switch (buttonType)
			{
				case GlobalEnums.enumButtonHomeType.GSconnect:
					if (isConnect)
						label.text = TextManager.translate["res_google_disconnect"];
					else
						label.text = TextManager.translate["res_google_connect"];
					break;
				case GlobalEnums.enumButtonHomeType.Achievements:
					
					if (isConnect){
						bt.disabled = false;
						image.color = initColor;
					}else{
						bt.disabled = true;
						image.color = disconnectColor;
					}
					break;
				case GlobalEnums.enumButtonHomeType.Leaderboard:
					
					if (isConnect){
						bt.disabled = false;
						image.color = initColor;
					}else{
						bt.disabled = true;
						image.color = disconnectColor;
					}
					break;
				case GlobalEnums.enumButtonHomeType.GameServices:
					
					if (isConnect){
						image.color = connectColor;
					}else{
						image.color = initColor;
					}
					break;
			}
		}
	}

	#region picture
	private void picture(){
		// Hands the capture to the PhotoTaker on the same object, passing "Home".
		GetComponent<PhotoTaker>().StartShooting("Home");
	}

    /// <summary>
    /// Waits for end of frame so that ReadPixels copies the fully rendered screen into a
    /// screen-sized RGB24 texture. The texture is then shown as a sprite with its pivot at the
    /// bottom-left corner and one pixel per unit.
    /// </summary>
    IEnumerator corPicture()
    {
        Texture2D mTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        yield return new WaitForEndOfFrame();
        mTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        mTexture.Apply();
        rt = mTexture;

        this.GetComponent<Image>().enabled = true;
        this.transform.GetChild(0).GetComponent<Image>().enabled = true;
        screen.enabled = true;
        rt.name = "screenshot";
        screen.sprite = Sprite.Create(rt, new Rect(0, 0, rt.width, rt.height), new Vector2(0, 0), 1);
        if (screen.sprite != null)
        {

            // The tween components are added only when the screen object is first activated, so
            // later captures reuse the same tp and ts that sizeUp and sizeDown drive.
            if (!screen.gameObject.activeSelf)
            {
                screen.gameObject.SetActive(true);
                ts = screen.gameObject.AddComponent<UITweenScale>();
                tp = screen.gameObject.AddComponent<UITweenPosition>();
            }
        }
        PluginScript.Instance.hidePub(0);
        PluginScript.Instance.hidePub(1);
        UIRootHome.Instance.panelFakeShare.SetActive(true);
    }

	public void ClickShare(){
		if (!inTransition){
			// Uses exact vector equality, so only a screenshot resting at initPos grows and any
			// other position shrinks.
			if (screen.rectTransform.anchoredPosition3D == initPos)
				sizeUp();
			else 
				sizeDown();
		}
	}

	/// <summary>
	/// Over 0.2 s, moves the screenshot from its rest position to the origin and scales it from
	/// initScale to 10 on each axis.
	/// </summary>
	public void sizeUp(){
		StartCoroutine(delayTransition(.5f));
		tp.from = initPos;
		tp.to = new Vector3(0,0,0);
		tp.time = .2f;
		ts.from = initScale;
		ts.to = new Vector3(10,10,10);
		ts.time = .2f;
		tp.Play();
		ts.Play();
	}
	
	/// <summary>
	/// Starts from the current position and scale rather than fixed values, so the screenshot
	/// returns to initPos and initScale from wherever it is.
	/// </summary>
	public void sizeDown(){
		StartCoroutine(delayTransition(.5f));
		tp.from = screen.rectTransform.anchoredPosition3D;
		tp.to = initPos;
		tp.time = .2f;
		ts.from = screen.transform.localScale;
		ts.to = initScale;
		ts.time = .2f;
		tp.Play();
		ts.Play();
	}
	
	/// <summary>
	/// Sets the lock before the wait and clears it after, so it covers the whole delay.
	/// </summary>
	IEnumerator delayTransition(float delay){
		inTransition = true;
		yield return new WaitForSeconds(delay);
		inTransition = false;
	}
	#endregion
	
	void Start() {
		if (buttonType == GlobalEnums.enumButtonHomeType.ResetCloud)
			Destroy(this.gameObject);
		
		if (screen != null) {
			// The screenshot is moved to initPos0 first, so that initPos records the anchored
			// position after the move.
			screen.transform.position = initPos0.position;
			initScale = screen.transform.localScale;
			initPos =screen.rectTransform.anchoredPosition3D;
		}

		
			if (!CheckAmazon.is_Amazon && isGSButtons) {
				bt = GetComponent<ButtonTween>();	
				// The GameServices button tints its ICN_GS child between a fixed grey and a fixed
				// green. Other game-services buttons keep their own image colour and fade it to
				// alpha 0.5 when signed out.
				if (buttonType == GlobalEnums.enumButtonHomeType.GameServices) {
					image = transform.FindChild ("ICN_GS").GetComponent<Image> ();
					initColor = new Color (0.75f, 0.75f, 0.75f, 1);
					connectColor = new Color (0.694f, 0.8f, 0.2275f, 1);
				} else {
					image = GetComponent<Image> ();
					initColor = image.color;
					disconnectColor = new Color (initColor.r, initColor.g, initColor.b, 0.5f);
				}
					
				// Every outcome, failed or cancelled as well as successful, re-reads the real
				// sign-in state, so labels follow it. OnDestroy removes these handlers.
				CollectionEventManager.eventGameServices_onSignInSucceeded += onSignInEvent;
				CollectionEventManager.eventGameServices_onSignInFailed += onSignInEvent;
				CollectionEventManager.eventGameServices_onSignInCanceled += onSignInEvent;
			
				// Tries one automatic sign-in when the pref is set, then clears the pref so later
				// starts only show the current state.
				if (!PluginScript.Instance.isSignedIn() && Prefs.Instance.pref_FirstCheckGS.val)
				{
					PluginScript.Instance.GPGSLogin();
					Prefs.Instance.pref_FirstCheckGS.val = false;
				}
						
				// Applies the state read now, without waiting for a sign-in event.
				SwitchGSState (AndroidPlugin.GameServices.isSignedIn ());
			}
	}

	/// <summary>
	/// Ignores which of the three events fired and re-reads isSignedIn directly.
	/// </summary>
	void onSignInEvent() {
		SwitchGSState (AndroidPlugin.GameServices.isSignedIn ());
	}

	/// <summary>
	/// Detaches the handlers so the events no longer call this destroyed button. In C#, removing a
	/// handler that was never added, as on buttons that skipped the subscription, has no effect.
	/// </summary>
	void OnDestroy() {
		CollectionEventManager.eventGameServices_onSignInSucceeded -= onSignInEvent;
		CollectionEventManager.eventGameServices_onSignInFailed -= onSignInEvent;
		CollectionEventManager.eventGameServices_onSignInCanceled -= onSignInEvent;
	}
}
