/*
 * Stats tab: a click plays the menu sound if sound is on, moves the shared banners under this
 * tab's axis, recolours them and shows the panel that matches the tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchStat : MonoBehaviour
{
	public enum Stats
	{
		Graph = 0,
		Array = 1,
		Friends = 2,
	}

	public RectTransform banner;
	public RectTransform topBanner;
	public Transform targetAxe;
	private TestAnimPanelStats anim;

	public Stats targetStat;

	private Color panelColor;

	public GameObject panelGraph;
	public GameObject panelArray;
	public GameObject panelFriends;

	void Start () 
	{
		panelColor = GetComponent<Image>().color;
		// Only the Graph tab applies itself on Start, so the graph panel is the one shown first;
		// panelColor must be read before this call.
		if(targetStat == Stats.Graph)
			switchPanel(targetStat);
	}

	void Update ()
	{
	
	}

	public void OnClick()
	{
		if(SoundManager.Instance.pref_sound.val)
			SoundEventManager.I.PlayMulti(SoundManager.Instance.sfx_menu);

		switchPanel(targetStat);
	}

	void switchPanel(Stats goStat)
	{
		banner.transform.SetParent(targetAxe);
		topBanner.transform.SetParent(targetAxe);

		topBanner.anchorMax = topBanner.anchorMin = new Vector2(targetAxe.GetComponent<RectTransform>().pivot.x, topBanner.anchorMin.y);
		topBanner.anchoredPosition = new Vector2(0, topBanner.anchoredPosition.y);


		banner.GetComponent<Image>().color = panelColor;
		topBanner.GetComponent<Image>().color = panelColor;
		
		banner.localScale = Vector3.one;

		// Each case leaves exactly one of the three panels active; any other value changes only
		// the banners.
		switch (goStat)
		{
		case Stats.Graph:
			panelGraph.SetActive(true);
			panelArray.SetActive(false);
			panelFriends.SetActive(false);
			break;
		case Stats.Array:
			panelGraph.SetActive(false);
			panelArray.SetActive(true);
			panelFriends.SetActive(false);
			break;
		case Stats.Friends:
			panelGraph.SetActive(false);
			panelArray.SetActive(false);
			panelFriends.SetActive(true);
			break;
		default:
			break;
		}
	}
}
