/*
 * Difficulty tab: a click plays the menu sound if sound is on, moves the shared banners under this
 * tab's axis, recolours them and stores the chosen level in GlobalManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchDifficulty : MonoBehaviour
{
	public enum Difficulty
	{
		Easy = 0,
		Medium = 1,
		Hard = 2,
		Rand = 3,
	}

	public RectTransform banner;
	public Image bannerBot;
	public RectTransform topBanner;
	public Transform targetAxe;

	public Difficulty targetDif;

	private Color panelColor;

	public Text FBbutton;

	void Start () 
	{
		panelColor = GetComponent<Image>().color;
		// Only the Rand tab applies itself on Start, so random is selected before any click;
		// panelColor is read first because switchPanel uses it.
		if(targetDif == Difficulty.Rand)
			switchPanel(targetDif);
	}

	void OnEnable()
	{
		
	}
	
	void Update ()
	{
	
	}

	public void OnClick()
	{
		if(SoundManager.Instance.pref_sound.val)
			SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_menu);

		switchPanel(targetDif);
	}

	void switchPanel(Difficulty goDif)
	{
		banner.transform.SetParent(targetAxe);
		topBanner.transform.SetParent(targetAxe);

		// Setting both anchors to the axis pivot's x and zeroing the x position centres the top
		// banner horizontally on its new parent.
		topBanner.anchorMax = topBanner.anchorMin = new Vector2(targetAxe.GetComponent<RectTransform>().pivot.x, topBanner.anchorMin.y);
		topBanner.anchoredPosition = new Vector2(0, topBanner.anchoredPosition.y);


		banner.GetComponent<Image>().color = panelColor;
		bannerBot.color = panelColor;
		topBanner.GetComponent<Image>().color = panelColor;

		banner.localScale = Vector3.one;

		switch (goDif)
		{
		case Difficulty.Easy:
			GlobalManager.Instance.quizzLevel = 1;
			GlobalManager.Instance.selectedDif = 1;
			break;
		case Difficulty.Medium:
			GlobalManager.Instance.quizzLevel = 2;
			GlobalManager.Instance.selectedDif = 2;
			break;
		case Difficulty.Hard:
			GlobalManager.Instance.quizzLevel = 3;
			GlobalManager.Instance.selectedDif = 3;
			break;
		case Difficulty.Rand:
			// Integer Random.Range excludes its maximum, so quizzLevel becomes 1, 2 or 3, while
			// selectedDif is set to 0 rather than to that level.
			GlobalManager.Instance.quizzLevel = Random.Range(1,4);
			GlobalManager.Instance.selectedDif = 0;
			break;
		default:
			break;
		}
	}
}
