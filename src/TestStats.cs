/*
 * Hides the stats panel at start and shows it again on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestStats : MonoBehaviour
{
	public GameObject panelStats;

	void Start ()
	{
		panelStats.SetActive(false);
	}
	
	void Update ()
	{
	
	}

	public void OnClick()
	{
		panelStats.SetActive(true);
	}
}
