/*
 * Fills a stats table once on Start. For each row label in stats it sets a translated heading,
 * then for each column in cats it spawns a cell anchored to that column's horizontal span and that
 * row's vertical span. Rows 0 to 4 show numbers from Prefs. Rows 5 and 6 show a category name,
 * with a font size chosen from its longest word. Columns 0 to 2 each read their own Prefs counter,
 * and -1 shows as N/A. Finally it sets the appreciation text and grows the scroll content to fit
 * the table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsPanelArray : MonoBehaviour 
{
	public GameObject p_stat;
	public Transform parent;
	/// <summary>
	/// Rect of the table parent, read in Start and used only to size the scroll content at the end.
	/// </summary>
	private RectTransform array;
	public RectTransform content;
	public RectTransform scrollView;//scrollView

	/// <summary>
	/// Row label rects in display order; each one's vertical anchors bound the cells of its row,
	/// and its index decides which heading and values are shown.
	/// </summary>
	public List<RectTransform> stats;
	private List<Text> lbl_stats;

	/// <summary>
	/// Column header rects; each one's horizontal anchors bound the cells of its column, and only
	/// indexes 0 to 2 receive values.
	/// </summary>
	public List<RectTransform> cats;

	public Text appreciation;

	// Use this for initialization
	void Start () 
	{
		array = parent.GetComponent<Image>().rectTransform;
		lbl_stats = new List<Text>();
		// Fetched once here because the category rows use Prefs values as indexes into this list,
		// by list position rather than by CategoryID.
		List<DBCategory> listCategories = DBManager.Instance.getCategoriesFullList<DBCategory>();

		for(int i = 0; i < stats.Count; i++)
		{
			lbl_stats.Add(stats[i].GetComponent<Text>());
			// Rows beyond index 6 keep whatever text their Text component already had.
			if(i == 0)
				lbl_stats[i].text = TextManager.translate["res_consecutiveAnswers"];
			else if(i == 1)
				lbl_stats[i].text = TextManager.translate["res_nbPlayed"];
			else if(i == 2)
				lbl_stats[i].text = TextManager.translate["res_goodAnswers"];
			else if(i == 3)
				lbl_stats[i].text = TextManager.translate["res_bestSerie"];
			else if(i == 4)
				lbl_stats[i].text = TextManager.translate["res_worstSerie"];
			else if(i == 5)
				lbl_stats[i].text = TextManager.translate["res_bestCategory"];
			else if (i == 6)
				lbl_stats[i].text = TextManager.translate["res_worstCategory"];
				
			// Every row gets a cell for every column, including combinations with no value branch,
			// which keep the prefab's default text.
			for(int j = 0; j < cats.Count; j++)
			{
				GameObject go = Instantiate(p_stat, Vector3.zero, Quaternion.identity) as GameObject;
				Text lbl = go.GetComponent<Text>();
				go.transform.SetParent(parent);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				// Cell names are 1-based, so row 0, column 2 becomes Stat1-3.
				go.name = "Stat" + (i+1) + "-" + (j+1);

				//ratio
				lbl.rectTransform.anchorMax = new Vector2(cats[j].anchorMax.x, stats[i].anchorMax.y);
				// Anchoring to both spans makes the cell follow its row and column when the table
				// resizes; the 5-unit offsets give every cell the same inset.
				lbl.rectTransform.anchorMin = new Vector2(cats[j].anchorMin.x, stats[i].anchorMin.y);
				lbl.rectTransform.offsetMin = new Vector2(5, 5);
				lbl.rectTransform.offsetMax = new Vector2(-5, -5);

				// Rows 0 to 4 follow one pattern: columns 0, 1 and 2 read the M, Y and G variants
				// of the same counter.
				if(i == 0)
				{
					if(j == 0)
					{
						// -1 marks a counter with nothing recorded and shows as N/A; any other
						// value, including 0, is printed as a number.
						if(Prefs.Instance.pref_MconsecutiveAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_MconsecutiveAnswers.val.ToString();
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YconsecutiveAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_YconsecutiveAnswers.val.ToString();
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GconsecutiveAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_GconsecutiveAnswers.val.ToString();
					}
				}
				else if(i == 1)
				{
					if(j == 0)
					{
						if(Prefs.Instance.pref_MnbPlayed.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_MnbPlayed.val.ToString();
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YnbPlayed.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_YnbPlayed.val.ToString();
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GnbPlayed.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_GnbPlayed.val.ToString();
					}
				}
				else if(i == 2)
				{
					if(j == 0)
					{
						if(Prefs.Instance.pref_MgoodAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_MgoodAnswers.val.ToString();
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YgoodAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_YgoodAnswers.val.ToString();
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GgoodAnswers.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_GgoodAnswers.val.ToString();
					}
				}
				else if(i == 3)
				{
					if(j == 0)
					{
						if(Prefs.Instance.pref_MbestSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_MbestSerie.val.ToString();
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YbestSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_YbestSerie.val.ToString();
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GbestSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_GbestSerie.val.ToString();
					}
				}
				else if(i == 4)
				{
					if(j == 0)
					{
						if(Prefs.Instance.pref_MworstSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_MworstSerie.val.ToString();
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YworstSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_YworstSerie.val.ToString();
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GworstSerie.val == -1)
							lbl.text = "N/A";
						else
							lbl.text = Prefs.Instance.pref_GworstSerie.val.ToString();
					}
				}
				else if(i == 5)//best cat
				{
					// Default maximum font size for names whose longest word is 8 or 9 characters;
					// the checks below override it otherwise.
					lbl.resizeTextMaxSize = 19;
					if(j == 0)
					{
						if(Prefs.Instance.pref_MbestCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							// The font size is judged from the longest word, because a single word
							// cannot be wrapped across lines.
							string[] split = listCategories[Prefs.Instance.pref_MbestCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							// A one-word name skips the scan and is measured whole, which gives
							// the same result.
							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_MbestCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									// The strict comparison keeps the first of several equally
									// long words.
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_MbestCategory.val].Category;

							// Example: a name split into Music, and, film has Music as its longest
							// word at 5 characters, so the cap rises to 25; a 12-character word
							// drops it to 15.
							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							// The full name is still shown; only the size cap came from the single
							// word.
							lbl.text = listCategories[Prefs.Instance.pref_MbestCategory.val].Category;
						}
					}
					else if(j == 1)
					{
						// Same sizing as column 0, using this column's best-category index.
						if(Prefs.Instance.pref_YbestCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							string[] split = listCategories[Prefs.Instance.pref_YbestCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_YbestCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_YbestCategory.val].Category;

							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							lbl.text = listCategories[Prefs.Instance.pref_YbestCategory.val].Category;
						}
					}
					else if(j == 2)
					{
						// Same sizing again, using this column's index.
						if(Prefs.Instance.pref_GbestCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							string[] split = listCategories[Prefs.Instance.pref_GbestCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_GbestCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_GbestCategory.val].Category;

							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							lbl.text = listCategories[Prefs.Instance.pref_GbestCategory.val].Category;
						}
					}
				}
				else if(i == 6)//worst cat
				{
					// The worst-category row uses the same default cap and longest-word sizing as
					// the best-category row.
					lbl.resizeTextMaxSize = 19;
					if(j == 0)
					{
						// -1 means no worst category yet; any other value is used directly as a
						// position in listCategories.
						if(Prefs.Instance.pref_MworstCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							string[] split = listCategories[Prefs.Instance.pref_MworstCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_MworstCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_MworstCategory.val].Category;

							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							lbl.text = listCategories[Prefs.Instance.pref_MworstCategory.val].Category;
						}
					}
					else if(j == 1)
					{
						if(Prefs.Instance.pref_YworstCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							string[] split = listCategories[Prefs.Instance.pref_YworstCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_YworstCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_YworstCategory.val].Category;

							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							lbl.text = listCategories[Prefs.Instance.pref_YworstCategory.val].Category;
						}
					}
					else if(j == 2)
					{
						if(Prefs.Instance.pref_GworstCategory.val == -1)
							lbl.text = "N/A";
						else
						{
							string[] split = listCategories[Prefs.Instance.pref_GworstCategory.val].Category.Split(' ');
							string finalString = string.Empty;

							if(split.Length > 1)
							{
								Debug.Log(listCategories[Prefs.Instance.pref_GworstCategory.val].Category + " = " + split.Length + " words");
								foreach(string s in split)
								{
									if(s.Length > finalString.Length)
									{
										finalString = s;
									}
								}
							}else
								finalString = listCategories[Prefs.Instance.pref_GworstCategory.val].Category;

							if(finalString.Length <= 7)
								lbl.resizeTextMaxSize = 25;
							if (finalString.Length > 9)
								lbl.resizeTextMaxSize = 15;
							lbl.text = listCategories[Prefs.Instance.pref_GworstCategory.val].Category;
						}
					}
				}
			}
		}

		// The appreciation depends only on pref_GnbPlayed: while that counter is -1, N/A replaces
		// Prefs.appreciation.
		if(Prefs.Instance.pref_GnbPlayed.val == -1)
			appreciation.text = "N/A";
		else
			appreciation.text = Prefs.appreciation;

		// Content height becomes the table height plus twice its anchored y; a height of 600 with
		// an anchored y of 20 gives 640.
		content.sizeDelta = new Vector2(content.sizeDelta.x, array.sizeDelta.y + array.anchoredPosition.y*2);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
