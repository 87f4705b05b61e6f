/*
 * Each frame forces the rect's width to the public width field, which starts at the rect's own
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAnimPanelStats : MonoBehaviour
{
	public float width;
	private RectTransform rect;

	void Awake()
	{
	}

	void Start () 
	{
		rect = GetComponent<RectTransform>();
		width = rect.sizeDelta.x;
	}
	
	void Update () 
	{
		rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
	}
}
