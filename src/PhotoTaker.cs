using UnityEngine;
using System.Collections;

/// <summary>
/// Takes the screenshots that the fake-share panels show. On the home stats share button it runs
/// ButtonHome's own capture (corPicture), which shows the picture itself. On the in-game picture
/// buttons it captures the screen into rt when a question or the good-job screen appears, and
/// ClickShare shows that capture through the TakePicture on the same object.
/// </summary>
public class PhotoTaker : MonoBehaviour {

	public Texture2D rt;	// the last in-game capture

	/// <summary>
	/// where is "Home" (home stats share) or "InGame".
	/// </summary>
	public void StartShooting(string where)
	{
		if (where == "Home")
			GetComponent<ButtonHome>().StartCoroutine("corPicture");
		else
			StartCoroutine(shoot());
	}

	IEnumerator shoot()
	{
		// Pixels are read once the frame is finished.
		yield return new WaitForEndOfFrame();
		rt = new Texture2D(Screen.width, Screen.height);
		rt.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		rt.Apply();
	}

	/// <summary>
	/// Opens the fake-share panel with the last capture. TakePicture shows its screen (and the
	/// panel) at once, then merges the capture into it at the end of the frame.
	/// </summary>
	public void ClickShare()
	{
		TakePicture tp = GetComponent<TakePicture>();
		// Both ad slots are hidden while the panel is open, as on the home share; closing it
		// shows the banner again.
		PluginScript.Instance.hidePub(0);
		PluginScript.Instance.hidePub(1);
		tp.UpdateScreen();
		if (rt != null)
		{
			// Without a polaroid background the capture is merged onto a screen of its own size.
			if (tp.bgScreen == null)
				tp.bgScreen = rt;
			tp.StartCoroutine("Merge");
		}
	}
}
