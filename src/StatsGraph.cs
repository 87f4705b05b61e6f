/*
 * Builds a bar chart of category progress once on Start. It adds one bar and one rotated label for
 * each category among six fixed IDs, then sizes the axis arrow and scroll content after the sixth
 * bar. Update keeps horizontal scrolling in step with whether the horizontal scrollbar object is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsGraph : MonoBehaviour 
{
	public GameObject bar;
	public GameObject cat;
	public Transform barsParent;
	public Transform labelsParent;
	public RectTransform arrowH;
	public RectTransform arrowV;
	public RectTransform scrollView;
	public RectTransform content;
	public GameObject scrollBar_horizontal;

	private ScrollRect scrollRect;

	private float barOffsetX = 15;

	// Use this for initialization
	void Start () 
	{
		GenerateBars();
		scrollRect = scrollView.GetComponent<ScrollRect>();
	}

	void Update ()
	{
		if(scrollRect.horizontal != this.scrollBar_horizontal.activeSelf)
		{
			Debug.Log("change scroll stat");
			scrollRect.horizontal = this.scrollBar_horizontal.activeSelf;
		}
	}

	void OnEnable()
	{
		
	}

	void GenerateBars()
	{
		List<DBCategory> listCategories = DBManager.Instance.getCategoriesFullList<DBCategory>();
		// Must equal the number of IDs the filter below accepts, because the arrow and content are
		// resized only when j reaches nbQuizz - 1.
		int nbQuizz = 6;//6 pour panel stats et 7 pour panel résultats

		int j = 0;
		for(int i = 0; i < listCategories.Count; i++)
		{
			if(listCategories[i].CategoryID == 17
			   || listCategories[i].CategoryID == 1
			   || listCategories[i].CategoryID == 10
			   || listCategories[i].CategoryID == 3
			   || listCategories[i].CategoryID == 2
				|| listCategories[i].CategoryID == 12)
			{
				GameObject go = Instantiate(bar, Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.SetParent(barsParent.transform);

				RectTransform rectT = go.GetComponent<Image>().rectTransform;
				// With a gap of 15 and bar width w, bar j sits at -(15(j+1) + w·j): bar 0 at -15,
				// bar 1 at -(30 + w).
				rectT.anchoredPosition3D = new Vector3(0, -(barOffsetX * (j + 1) + rectT.sizeDelta.x * j), 1);
				rectT.localScale = Vector3.one;

				go.GetComponent<AnimGraph>().initSize = bar.GetComponent<RectTransform>().sizeDelta.y;
				// Indexed by i, the position in the full category list, not by the bar counter j;
				// 3 validated out of 12 gives 25.
				go.GetComponent<AnimGraph>().targetPercent = (((float)Prefs.Instance.pref_questionCatValidate[i])/((float)Prefs.Instance.allQuestions[i])) * 100f;
				go.name = "bar" + j;

				GameObject goLbl = Instantiate(cat, Vector3.zero, Quaternion.identity) as GameObject;
				goLbl.transform.SetParent(labelsParent.transform);

				RectTransform rectL = goLbl.GetComponent<Text>().rectTransform;
				rectL.localScale = Vector3.one;
				rectL.anchoredPosition3D = new Vector3(-rectT.anchoredPosition3D.y, -10, 1);
				rectL.eulerAngles += new Vector3(0, 0, 90);
				goLbl.GetComponent<Text>().text = listCategories[i].Category;

				if(j == nbQuizz -1)
				{
					// For j = 5, y = -(90 + 5w), so the arrow spans 90 + 5w + 30 + w = 120 + 6w;
					// the content then adds twice the vertical arrow's x offset.
					arrowH.sizeDelta = new Vector2(-rectT.anchoredPosition.y + barOffsetX*2 + rectT.sizeDelta.x, arrowH.sizeDelta.y);
					content.sizeDelta = new Vector2(arrowH.sizeDelta.x + arrowV.anchoredPosition.x*2, content.sizeDelta.y);
				}

				j++;
			}
		}
	}

	public void OnClick()
	{
		
	}
}
