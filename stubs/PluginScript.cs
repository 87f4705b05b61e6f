// Stand-in for the platform plugin (ads, analytics, store rating, sharing, game-services sign-in,
// achievements, leaderboards). None of these services is rebuilt: each call only reports what was
// asked through Engine.Report, and the sign-in keeps a plain signed-in flag.
using UnityEngine;

public class PluginScript : MonoBehaviour
{
	public enum enumAchievement { MoreGames, FollowFacebook, Share, Newsletter }

	private static PluginScript instance = null;
	public static PluginScript Instance { get { return instance; } }

	public string versionCode = "1.0";
	public string googlshare = "https://example.org/quiz";
	public string newsletterURl = "https://example.org/newsletter";
	public bool inAppAndroid = true;
	public bool gameCenter = true;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		AndroidPlugin.GameServices.signedIn = false;
		DontDestroyOnLoad(this);
	}

	public void showPub(int slot = 0, int x = 0, int y = 0) { Engine.Report("ad shown " + slot); }
	public void hidePub(int slot = 0) { Engine.Report("ad hidden " + slot); }
	public void track(string eventName) { Engine.Report("track " + eventName); }
	public void showMoreGames() { Engine.Report("more games"); }
	public void showOtherGames() { Engine.Report("other games"); }
	public void showMagmaFacebook() { Engine.Report("facebook page"); }
	public void showPromo() { Engine.Report("promo"); }
	public void share(string text, string subject, string title, string url) { Engine.Report("share \"" + text + "\" (" + subject + " / " + title + ") " + url); }
	public void rate() { Engine.Report("rate"); }
	public void OnPrivacy() { Engine.Report("privacy page"); }
	public void submitAchievement(enumAchievement achievement) { Engine.Report("achievement " + achievement); }
	public void submitAchievement(int achievement) { Engine.Report("achievement " + achievement); }
	public bool isSignedIn() { return AndroidPlugin.GameServices.isSignedIn(); }
	public void showAchievements() { Engine.Report("achievements"); }
	public void showLeaderboards() { Engine.Report("leaderboards"); }

	public void GPGSLogin()
	{
		AndroidPlugin.GameServices.signedIn = true;
		Engine.Report("signed in");
		CollectionEventManager.SignInSucceeded();
	}

	public void GPGSLogout()
	{
		AndroidPlugin.GameServices.signedIn = false;
		Engine.Report("signed out");
		// The sign-out reuses the sign-in events: their handlers re-read the sign-in state.
		CollectionEventManager.SignInCanceled();
	}
}
