/*
 * Runs a UI button whose click action is picked by buttonType: OnClick plays a feedback sound,
 * sends a tracking event, then pauses, quits, retries, shares, rates or toggles audio. For Music
 * and Sound buttons, Start reads the button Image and its first child's icon and sets on/off
 * colors and sprites from the stored preference; OnClick flips that preference and updates the
 * same visuals. With needDelay and sound on, OnClick plays the sound and returns, and delayClick
 * calls it again later with playSFX cleared so the sound is not repeated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class ButtonGame : MonoBehaviour {
	public GlobalEnums.enumButtonGameType buttonType;
	Image btn;
	Image icn;
	/// <summary>
	/// spriteOFF must come from the inspector; for Music and Sound buttons Start overwrites
	/// spriteON with the icon's current sprite.
	/// </summary>
	public Sprite spriteON, spriteOFF;
	/// <summary>
	/// colorON is the button's color as read in Start; colorOFF is grey.
	/// </summary>
	Color colorON, colorOFF;
	public UITweenRotation tr;

	public RefAudioClip FeedbackSFX;
	
	void Start () {
		if (buttonType == GlobalEnums.enumButtonGameType.Share && name == "ButtonPicture") {
			// Only the share button named ButtonPicture fetches its tween here; the Share case in
			// OnClick checks for it.
			tr = gameObject.GetComponent<UITweenRotation>();
		}
		if (buttonType == GlobalEnums.enumButtonGameType.Music || buttonType == GlobalEnums.enumButtonGameType.Sound) {
			btn = gameObject.GetComponent<Image> ();
			// Expects the first child to hold the icon Image.
			icn = transform.GetChild (0).GetComponent<Image> ();
			spriteON = icn.sprite;

			colorON = btn.color;
			colorOFF = Color.grey;	//grey

			if (buttonType == GlobalEnums.enumButtonGameType.Music) {
				if (SoundManager.Instance.pref_music.val) {
					btn.color = colorON;
					icn.sprite = spriteON;
				} else {
					btn.color = colorOFF;
					icn.sprite = spriteOFF;
				}
			} else if (buttonType == GlobalEnums.enumButtonGameType.Sound) {
				if (SoundManager.Instance.pref_sound.val) {
					btn.color = colorON;
					icn.sprite = spriteON;
				} else {
					btn.color = colorOFF;
					icn.sprite = spriteOFF;
				}
			}
		}
	}
	
	void Update () {
	
	}
	
	
	IEnumerator delayClick(float delay){
		// Waits 0.1 s past the given delay before clicking again.
		yield return new WaitForSeconds (delay + 0.1f);
		OnClick ();
	}
	// playSFX default use true, only turns to false if delay soundFB is played
	bool playSFX = true;

	public void OnClick (bool needDelay = false) {
		if (Prefs.isWaitingForEvent) {
			return;
		}

		// Sound buttons skip this block; their feedback plays only in the Sound case, when sound
		// is switched on.
		if (buttonType != GlobalEnums.enumButtonGameType.Sound) {
			if (needDelay && SoundManager.Instance.pref_sound.val) {
				// For a 0.5 s clip, 0.5 is passed here and delayClick re-enters OnClick after 0.6
				// s, when the else branch runs without replaying the sound.
				Prefs.Instance.OnClickButton(SoundEventManager.I.findcfg (FeedbackSFX).length);
				playSFX = false;
				SoundEventManager.I.PlayMulti (FeedbackSFX);
				StartCoroutine(delayClick(SoundEventManager.I.findcfg (FeedbackSFX).length));
				return;
			} else {
				Prefs.Instance.OnClickButton(2);
				if (playSFX && SoundManager.Instance.pref_sound.val) {
					SoundEventManager.I.PlayMulti (FeedbackSFX);
				}
				// Re-arms the sound for the next normal click.
				playSFX = true;
			}
		}
		switch (buttonType) {
			case GlobalEnums.enumButtonGameType.Finished:
				// D2 pads the category id to two digits, so 7 becomes "07".
				PluginScript.Instance.track("GoodJob/Quit/" + GlobalManager.Instance.categoryId.ToString("D2") + " / " + GlobalManager.Instance.selectedDif);
				MainManager.Instance.gameFinished ();
				break;
			case GlobalEnums.enumButtonGameType.Resume:
				PluginScript.Instance.track("Pause/Continue");
				MainManager.Instance.quizzOnePlayer.switchPause ();
				break;
			case GlobalEnums.enumButtonGameType.OtherGames:
				break;
			case GlobalEnums.enumButtonGameType.BackHome:
				PluginScript.Instance.track("Pause/Quit/" + GlobalManager.Instance.categoryId.ToString("D2") + " / " + GlobalManager.Instance.selectedDif);
				Application.LoadLevel ("HomeScene");
				break;
			case GlobalEnums.enumButtonGameType.Pause:
				PluginScript.Instance.track("InGame/Pause");
				MainManager.Instance.quizzOnePlayer.switchPause ();
				// Needs a UITweenRotation on this object; unlike Share, it does not go through tr.
				gameObject.GetComponent<UITweenRotation>().Play();
				break;
			case GlobalEnums.enumButtonGameType.Share:
				if (name == "ButtonPicture" && tr != null) {
					PluginScript.Instance.track("InGame/ShareScreenShot");
					tr.Play();
					// Shares only after the tween's duration has elapsed.
					StartCoroutine(delayAnim(tr.time));
				} else {
					PluginScript.Instance.track("GoodJob/ShareScreenShot");
					gameObject.GetComponent<PhotoTaker>().ClickShare();
				}
				break;
			case GlobalEnums.enumButtonGameType.Retry:
				// The tracking event depends on the object's name; other names send none but still
				// reload.
				if (name == "ButtonGJRetry") {
					PluginScript.Instance.track("GoodJob/Retry/" + GlobalManager.Instance.categoryId.ToString("D2") + " / " + GlobalManager.Instance.selectedDif);
				} else if (name == "ButtonPauseRetry") {
					PluginScript.Instance.track("Pause/Retry/" + GlobalManager.Instance.categoryId.ToString("D2") + " / " + GlobalManager.Instance.selectedDif);
				}
				// The loading scene is loaded with scene2Load set to the game scene.
				GlobalManager.Instance.scene2Load = "GameScene";
				Application.LoadLevelAsync("LoadingScene");
				break;
			case GlobalEnums.enumButtonGameType.CloseFakeShare:
				MainManager.Instance.panelFakeShare.SetActive(false);
				PluginScript.Instance.showPub(0, 0, 0);
				break;
			case GlobalEnums.enumButtonGameType.Music:
				// Visuals follow the new preference before Switch_MusicState runs.
				SoundManager.Instance.pref_music.val = !SoundManager.Instance.pref_music.val;
				if (SoundManager.Instance.pref_music.val) {
					btn.color = colorON;
					icn.sprite = spriteON;
				} else {
					btn.color = colorOFF;
					icn.sprite = spriteOFF;
				}
				SoundManager.Instance.Switch_MusicState();
				break;
			case GlobalEnums.enumButtonGameType.Sound:
				SoundManager.Instance.pref_sound.val = !SoundManager.Instance.pref_sound.val;
				if (SoundManager.Instance.pref_sound.val) {
					// Played only after the preference becomes true, so turning sound on is
					// audible and turning it off is silent.
					SoundEventManager.I.PlayMulti (FeedbackSFX);
					btn.color = colorON;
					icn.sprite = spriteON;
				} else {
					btn.color = colorOFF;
					icn.sprite = spriteOFF;
				}
				break;
			case GlobalEnums.enumButtonGameType.A4Ryes:
				PluginScript.Instance.track("InGame/GoodJob/Ask4Rate/ClickYes");
				PluginScript.Instance.rate ();
				MainManager.Instance.switchAsk4Rate();
				break;
			case GlobalEnums.enumButtonGameType.A4Rno:
				PluginScript.Instance.track("InGame/GoodJob/Ask4Rate/ClickNo");
				MainManager.Instance.switchAsk4Rate();
				break;
		}
	}
	IEnumerator delayAnim(float delay){
		yield return new WaitForSeconds(delay);

		gameObject.GetComponent<PhotoTaker>().ClickShare();
	}
}
